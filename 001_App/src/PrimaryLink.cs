using Dialogs;
using System;

/// <summary>
/// The owner link of a measure set (MeasureSetBase.OwnerKey): the element whose cell holds the set (the set's owner is the cell, a SensitivityReport's RiskCell, and the cell's owner is the report).
/// </summary>
[Serializable]
internal sealed class PrimaryLink : ValueSourceBase
{
    private readonly SensitivityMeasureSet measureSet;

    internal PrimaryLink(CalcerNode slot, CalcerKey key, SensitivityMeasureSet set) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        measureSet = set;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        CalcerNode cell = measureSet.GetOwnerNode();
        value = cell != null ? cell.GetOwnerNode() : null;
        return value != null;
    }
}
