using System;

internal abstract partial class FeatureCalcer
{
    /// <summary>
    /// The feature's placed point, which ValueTripleSolver computes for it (RectangleCalcer makes the solver on this key):
    /// an (x, y, elevation) triple, the point raised onto the dome where one is given.
    /// </summary>
    internal static readonly CalcerKey RegionKey = CalcerKey.Framework(typeof(FeatureCalcer), "Region", typeof(ValueTuple<double, double, double>));
}
