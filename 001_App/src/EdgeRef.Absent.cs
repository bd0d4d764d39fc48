using System;

/// <summary>The load case an edge reference takes its load from, and how it is drawn.</summary>
internal sealed partial class EdgeRef
{
    /// <summary>How the edge is drawn (a dimension unless set otherwise).</summary>
    internal static readonly CalcerKey StyleKey = CalcerKey.Framework(typeof(EdgeRef), "Style", typeof(EdgeStyle));

    /// <summary>The load case the reference holds (ChildItem2.Descriptor, as ConvertToUnit reads it).</summary>
    internal LoadCaseElement GetSource() => ConvertToUnit();

    internal EdgeStyle GetStyle() => GetValue(StyleKey) as EdgeStyle ?? new EdgeStyle(EdgeStyleKind.Dimension);
}
