using Dialogs;
using System;

/// <summary>
/// The region link of a measure set (MeasureSetBase.RegionKey): the region of the set's command, which the set's tenor input also resolves from.
/// </summary>
[Serializable]
internal sealed class SecondaryLink : ValueSourceBase
{
    private readonly SensitivityMeasureSet measureSet;

    internal SecondaryLink(CalcerNode slot, CalcerKey key, SensitivityMeasureSet set) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        measureSet = set;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        value = measureSet.GetToolCommand().GetRegion();
        return value != null;
    }
}
