using System;
using Dialogs;

/// <summary>
/// An edge of a hatched region: the segment between two of its corner points, in order; the
/// region makes one per pair of neighbouring corners.
/// </summary>
[Serializable]
internal sealed class SectionEdge : CalcerBase
{
    internal static readonly CalcerKey SheetKey = CalcerKey.Framework(typeof(SectionEdge), "Sheet", typeof(object));
    internal static readonly CalcerKey ValueKey = CalcerKey.Framework(typeof(SectionEdge), "Value", typeof(double));

    private readonly CalcerBase region;
    private readonly PlacementCalcer start;
    private readonly PlacementCalcer end;
    private readonly int index;

    internal SectionEdge(CalcerNode owner, AnnotationToolCommand command, CalcerBase region, PlacementCalcer start, PlacementCalcer end, int index, double value, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        this.region = region;
        this.start = start;
        this.end = end;
        this.index = index;
        SetCalcerLiteral(SheetKey, false, region);
        SetCalcerLiteral(ValueKey, false, value);
    }

    internal PlacementCalcer GetStart() => start;

    internal PlacementCalcer GetEnd() => end;

    internal int GetIndex() => index;

    internal CalcerBase GetRegion() => region;

    /// <summary>The plan length of the edge.</summary>
    internal double GetLength()
    {
        double dx = end.GetX() - start.GetX();
        double dy = end.GetY() - start.GetY();
        return Math.Sqrt(dx * dx + dy * dy);
    }
}
