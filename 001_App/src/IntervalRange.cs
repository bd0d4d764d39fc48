/// <summary>
/// The range DynamicValue.ApplyInterval cuts out of the parameter ranges: ranges wholly at or below its lower limit or
/// at or above its upper limit are kept, and a range crossing a limit is cut there.
/// </summary>
internal sealed class IntervalRange
{
    internal double LowerLimit;
    internal double UpperLimit;

    internal bool EndsAtOrBelow((double, double) range) => range.Item2 <= LowerLimit;

    internal bool SpansLower((double, double) range) => range.Item1 < LowerLimit && range.Item2 > LowerLimit;

    internal bool SpansUpper((double, double) range) => range.Item1 < UpperLimit && range.Item2 > UpperLimit;

    internal bool StartsAtOrAbove((double, double) range) => range.Item1 >= UpperLimit;
}
