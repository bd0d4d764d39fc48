using System;
using System.Linq;

internal sealed partial class DimensionLayout
{
    /// <summary>
    /// The grid system a grid-adjustment model stands for (GridSystemOption is this layout): the layout itself, which the
    /// update-to-columns command keeps as its current grid system.
    /// </summary>
    internal DimensionLayout GetGridSystem() => this;

    /// <summary>
    /// Where the two grid lines cross on the level: the first crossing of their paths, found as FindClosestIntersection
    /// finds crossings (the level's contours of this layout, their paths on the level's spec); (0, 0) when the level has no
    /// contours of this layout or the lines do not cross.
    /// </summary>
    internal ValueTuple<double, double> ComputeRange(FrameAnalysis analysis, GridRow xRow, GridRow yRow)
    {
        if (analysis == null || xRow == null || yRow == null || !analysis.SampleGroups.ContainsKey(this))
        {
            return (0d, 0d);
        }
        foreach (var first in analysis.SampleGroups[this].Where(path => ReferenceEquals(path.GetContour(), xRow)))
        {
            foreach (var second in analysis.SampleGroups[this].Where(path => ReferenceEquals(path.GetContour(), yRow)))
            {
                foreach (var point in first.GetPaths()[analysis.Spec].IntersectWith(second.GetPaths()[analysis.Spec]))
                {
                    if (point != null)
                    {
                        return (point.X, point.Y);
                    }
                }
            }
        }
        return (0d, 0d);
    }
}
