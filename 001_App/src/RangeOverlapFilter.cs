using System;
using System.Linq;

/// <summary>
/// The height spans of a wall (its first two and its last two points) that FrameAnalysis.ApplyWallRegions
/// tests the drawn bodies against: a body is a candidate when its height range meets the first span.
/// </summary>
internal sealed class RangeOverlapFilter
{
    internal double FirstMin;
    internal double FirstMax;
    internal double SecondMin;
    internal double SecondMax;

    /// <summary>The tolerance the same method uses for its intersections (1.0).</summary>
    private const double Tolerance = 1.0;

    internal bool IsWithinFirstRange(DynamicValue body)
    {
        var points = body.GetPointList();
        if (points == null || points.Count == 0)
        {
            return false;
        }
        double min = points.Min(p => p.Z);
        double max = points.Max(p => p.Z);
        return min <= FirstMax + Tolerance && max >= FirstMin - Tolerance;
    }
}
