using System;
using Dialogs;

/// <summary>
/// A value cell holding the default a grid model gives a key (a scale, an angle) until the user sets one: it evaluates to that value on every host. ArcModel leaves the key alone while its source is such a cell.
/// </summary>
[Serializable]
internal sealed class DefaultCell : ValueEvaluator
{
    private readonly object value;

    internal DefaultCell(CalcerOwner owner, CalcerKey key, object value)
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
