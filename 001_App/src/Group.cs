using System;
using devDept.Geometry;

/// <summary>
/// A bar group of a wall strip in plan: its axis, the width it covers and the gap kept from the
/// wall face, the bars it holds (start and end bars, the rebar it is drawn with, their count and
/// divisions), the margin and depth of the bars, whether it is braced or closed, and the key and
/// texts its drawn shapes carry. The plan section draws it (SectionEntity: a rounded rectangle
/// along the axis, a dimension for an open group of more than two divisions) and the strip pass
/// places one column design per group (CodeFilters). Nothing makes groups,
/// so it is a plain record of the values its users read.
/// </summary>
[Serializable]
internal sealed class Group
{
    internal Group(object key, Segment2D axis, double width, double gap, Rebar target, Rebar startValue, Rebar endValue, double count, double divisions, double margin, double depth, bool isBraced, bool isClosed, bool options, string text, object tag)
    {
        Key = key;
        Axis = axis;
        Width = width;
        Gap = gap;
        Target = target;
        StartValue = startValue;
        EndValue = endValue;
        Count = count;
        this.divisions = divisions;
        Margin = margin;
        Depth = depth;
        IsBraced = isBraced;
        closed = isClosed;
        this.options = options;
        Text = text;
        Tag = tag;
    }

    private readonly double divisions;
    private readonly bool closed;
    private readonly bool options;

    /// <summary>What the group's shapes resolve to when picked.</summary>
    internal object Key { get; }

    /// <summary>The group's axis in plan.</summary>
    internal Segment2D Axis { get; }

    internal double Width { get; }

    internal double Gap { get; }

    /// <summary>The rebar the group is drawn with; a group without one is not drawn.</summary>
    internal Rebar Target { get; }

    internal Rebar StartValue { get; }

    internal Rebar EndValue { get; }

    internal double Count { get; }

    internal double Margin { get; }

    internal double Depth { get; }

    internal bool IsBraced { get; }

    internal string Text { get; }

    internal object Tag { get; }

    /// <summary>The group's axis (the strip pass places its design along it).</summary>
    internal Segment2D GetSegment() => Axis;

    internal double GetDivisions() => divisions;

    /// <summary>The number of divisions the group's dimension shows.</summary>
    internal double GetMeasure() => divisions;

    internal bool IsClosed() => closed;

    /// <summary>The last option of the group's column design.</summary>
    internal bool GetOptions() => options;
}
