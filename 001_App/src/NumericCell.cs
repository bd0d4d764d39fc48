using System;
using Dialogs;

/// <summary>
/// A value cell holding a fixed number (a material's default density, the constant 1 of a formula):
/// it evaluates to that number on every host and can be typed over. Layouts leave a key alone while
/// its source is such a cell (DimensionLayout, ArcModel, CalculatedColumn).
/// </summary>
[Serializable]
internal sealed class NumericCell : ValueEvaluator
{
    private readonly double value;

    internal NumericCell(CalcerOwner owner, CalcerKey key, double value)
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
