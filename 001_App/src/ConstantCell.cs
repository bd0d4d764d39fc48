using System;
using Dialogs;

/// <summary>
/// A value cell holding a fixed value of any type (a text, a flag, a number, a key's default until the user sets one):
/// it evaluates to that value on every host and can be typed over. Layouts leave a key alone while its source is such a
/// cell (DimensionLayout, ArcModel, CalculatedColumn). NumericCell and DefaultCell are its other names.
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
