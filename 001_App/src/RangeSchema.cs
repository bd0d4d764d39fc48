using System;

/// <summary>
/// The range of levels a load law applies to: PowerLawLoad reads StartKey and EndKey off the law as
/// level indices (StartKey counted from the top, EndKey from the bottom) and off the report's
/// measure set as distances. ElementSchema starts both at 0 (every level).
/// </summary>
internal static class RangeSchema
{
    internal static readonly CalcerKey StartKey = CalcerKey.Framework(typeof(RangeSchema), "Start", typeof(double));

    internal static readonly CalcerKey EndKey = CalcerKey.Framework(typeof(RangeSchema), "End", typeof(double));
}
