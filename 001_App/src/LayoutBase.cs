using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// A grid system of the model (a set of grid lines, e.g. DimensionLayout): a named calculated
/// object that cuts the model's members into grid segments, finds the grid crossing nearest a
/// point, draws its contours and sheet lines, and writes its lines as text tokens. The defaults do
/// nothing, so a system without lines adds nothing.
/// </summary>
[Serializable]
internal abstract class LayoutBase : CalcerBase
{
    /// <summary>The rotation of the system (degrees).</summary>
    internal static readonly CalcerKey DescriptionDescriptor = CalcerKey.Framework(typeof(LayoutBase), "Angle", typeof(double));

    internal static readonly CalcerKey akhs = DescriptionDescriptor;

    /// <summary>Whether the system's lines are shown.</summary>
    internal static readonly CalcerKey IsVisibleDescriptor = CalcerKey.Framework(typeof(LayoutBase), "Visible", typeof(bool));

    /// <summary>The first and second series of line positions (X and Y lines).</summary>
    internal static readonly CalcerKey akht = CalcerKey.Framework(typeof(LayoutBase), "FirstSeries", typeof(double));

    internal static readonly CalcerKey akhu = CalcerKey.Framework(typeof(LayoutBase), "SecondSeries", typeof(double));

    internal static readonly CalcerKey akhq = CalcerKey.Framework(typeof(LayoutBase), "Offset", typeof(double));

    protected LayoutBase(CalcerNode parent, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(parent, command, name, hosts)
    {
    }

    internal string Name => GetName();

    internal string __n8cdb06f69e5e6d68c21a84f8() => GetName();

    internal virtual void GetSegments(FrameAnalysis analysis, out IEnumerable<ContourPath> crossings, out IEnumerable<Segment2D> segments)
    {
        crossings = new ContourPath[0];
        segments = new Segment2D[0];
    }

    /// <summary>The grid crossing nearest (x, y), as a dimension owned by owner; null if none.</summary>
    internal virtual CalcerBase FindClosestIntersection(FrameAnalysis analysis, DrawingLayer owner, CalcerBase source, double x, double y)
    {
        return null;
    }

    internal virtual void ResetState()
    {
    }

    internal virtual void BuildContours(RegionBuilder2 builder)
    {
    }

    internal virtual void ProjectSheetLines(RegionBuilder2 region, Point2D[] boundary)
    {
    }

    internal virtual void FormatTokens(FrameAnalysis analysis, string[] columns, out int rows, out string[] tokens, double scale)
    {
        rows = 0;
        tokens = new string[0];
    }

    internal virtual void FormatItemTokens(FrameAnalysis analysis, string[] columns, out int rows, out string[] tokens, double scale)
    {
        rows = 0;
        tokens = new string[0];
    }

    internal virtual void ResetCollections()
    {
    }

    internal virtual DescriptorNode[] GetDescriptors()
    {
        return new DescriptorNode[0];
    }

    internal virtual IEnumerable<object> GetLinks()
    {
        return new object[0];
    }

    internal virtual void ContributeBlocks(BuildOptions options)
    {
    }
}
