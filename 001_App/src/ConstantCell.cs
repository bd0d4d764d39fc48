using System;
using Dialogs;

/// <summary>
/// A value cell holding a fixed value of any type (a text, a flag, an item): it evaluates to that value on every host. DimensionLayout leaves a candle's value alone while its source is such a cell.
/// </summary>
[Serializable]
internal sealed class ConstantCell : ValueEvaluator
{
    private readonly object value;

    internal ConstantCell(CalcerOwner owner, CalcerKey key, object value)
        : base(owner, key, recalc: false, string.Empty)
    {
        this.value = value;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        result = value;
        return true;
    }

    internal override bool IsReadOnly() => false;
}
