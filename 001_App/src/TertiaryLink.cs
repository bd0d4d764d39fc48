using Dialogs;
using System;

/// <summary>
/// The result link of a measure set (MeasureSetBase.ResultKey), attached after the phase: the result the block it is linked to gives (the data source of the lookup pair, as the row bindings read theirs).
/// </summary>
[Serializable]
internal sealed class TertiaryLink : ValueSourceBase
{
    private readonly SensitivityMeasureSet measureSet;

    internal TertiaryLink(CalcerNode slot, CalcerKey key, SensitivityMeasureSet set) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        measureSet = set;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        ICalcerHost source = host is ValuePair pair ? pair.First() : new EmptyDataSource(Array.Empty<ICalcerHost>());
        return source.TryGetValue2(MeasureSetBase.ResultKey, out value);
    }
}
