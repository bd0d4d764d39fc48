using System.Collections.Generic;
using System.Linq;

[System.Serializable]
internal abstract class SimpleCalcerBase : CalcerBase
{
    /// <summary>
    /// Registers one host, taken from the command's GetKey01, with the base calculator.
    /// </summary>
    internal SimpleCalcerBase(CalcerSession b, AnnotationToolCommand e) : base(b, e, [e.GetKey01()]) { }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsActive() => true;
    protected override void RegisterItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.RegisterItems(b);
        // The default item is added after the base class has registered its items, so it comes
        // after them.
        AddItem(CreateDefaultItem());
        return;
    }
}
[System.Serializable]
internal abstract class SolidCalcerBase : CalcerBase
{
    internal abstract void ApplyState(RefreshTarget p0);
    internal abstract void UpdateSegment(int p0, SegmentProfile p1, bool p2);
    internal abstract void CollectEdges(int p0, SegmentProfile p1, System.Collections.Generic.List<(devDept.Geometry.Point3D, devDept.Geometry.Point3D, int)> p2, System.Collections.Generic.List<int> p3);
    /// <summary>
    /// The host array starts with the command's GetKey06 host, followed by the extra hosts. Union
    /// drops duplicates and keeps the first occurrence, so passing the GetKey06 host again adds
    /// nothing.
    /// </summary>
    internal SolidCalcerBase(CalcerSession b, AnnotationToolCommand e, params CalcerInterop.ICalcerHost[] i) : base(b, e, [.. new CalcerInterop.ICalcerHost[]{e.GetKey06()}.Union(i)]) { }
    protected override void RegisterItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b) => base.RegisterItems(b);
    /// <summary>
    /// Reads the corner's X, Y and Z from the analysis node states. When the flag is set, it
    /// returns the result of SolveStressState for the corner's cached head instead of the raw
    /// coordinates.
    /// </summary>
    protected (double, double, double) GetPointCoordinates(CornerPoint b, FrameAnalysis e, bool i)
    {
        (double, double, double) m = (e.GetNodeStates()[b].GetX(), e.GetNodeStates()[b].GetY(), e.GetNodeStates()[b].GetZ());
        (double, double, double) p = m;
        if (i)
        {
            p = e.SolveStressState(b.GetCachedHead(), m.Item1, m.Item2, m.Item3);
        }
        return p;
    }
    /// <summary>
    /// Splits the profile edges of segment b and segment b+1 into two lists of at most two edges
    /// each. Edges are grouped by the exact Z of their start point.
    /// </summary>
    internal static void CollectBoundaryEdges(int b, System.Collections.Generic.List<(devDept.Geometry.Point3D, devDept.Geometry.Point3D, int)> e, System.Collections.Generic.List<(devDept.Geometry.Point3D, devDept.Geometry.Point3D, int)> i, SegmentProfile m)
    {
        double p = 0d;
        double r = 0d;
        foreach ((devDept.Geometry.Point3D, devDept.Geometry.Point3D, int) x in m.Profile)
        {
            if (x.Item3 == b)
            {
                // The first edge of segment b fixes the reference Z in p. Only a second edge with
                // that same Z joins the first list.
                if (e.Count == 0)
                {
                    p = x.Item1.Z;
                    e.Add(x);
                }
                else if (x.Item1.Z == p && e.Count == 1)
                {
                    e.Add(x);
                }
                else if (i.Count == 0)
                {
                    r = x.Item1.Z;
                    i.Add(x);
                }
            }
            else if (x.Item3 == b + 1)
            {
                // When the next segment's first edge starts at the same Z as the first list, the
                // first list's last edge is put in front of the second list. Example: a segment-b
                // edge at Z=0, then a segment-b+1 edge at Z=0, gives a second list holding both
                // edges.
                if (i.Count == 0)
                {
                    r = x.Item1.Z;
                    if (e.Count > 0 && p == r)
                    {
                        i.Add(e.Last());
                    }
                    i.Add(x);
                }
                else if (x.Item1.Z == r && i.Count == 1)
                {
                    i.Add(x);
                }
            }
        }
        // The first list keeps its earliest two entries and the second list keeps its latest two,
        // even when the caller passed in lists that already had entries.
        while (e.Count > 2)
        {
            e.RemoveAt(e.Count - 1);
        }
        while (i.Count > 2)
        {
            i.RemoveAt(0);
        }
        return;
    }
}
[System.Serializable]
internal class GridRow : CalcerBase
{
    protected LayoutBase Owner;
    /// <summary>
    /// Hosts are the command's GetKey05 host followed by the extra hosts, with duplicates removed.
    /// </summary>
    internal GridRow(CalcerSession b, AnnotationToolCommand e, LayoutBase i, string m, bool p, AggregateMode r, params CalcerInterop.ICalcerHost[] s) : base(b, e, [.. new CalcerInterop.ICalcerHost[]{e.GetKey05()}.Union(s)])
    {
        Owner = i;
        // A null text is stored as an empty string, so the text editor and later reads never see
        // null under ItemCountKey.
        if (m == null)
        {
            m = string.Empty;
        }
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, (object)m);
        SetCalcerLiteral(EnabledKey, false, (object)p);
        SetCalcerLiteral(KindKey, false, (object)new CutSettings(r));
        // The stored color is (flag true, 255, 249, 0, 249). GetHighlightColor reads the bytes as
        // A, R, G, B, which gives opaque ARGB(255, 249, 0, 249).
        SetCalcerLiteral(CalcerKeys2.ColorKey, false, (object)(true, (byte)255, (byte)249, (byte)0, (byte)249));
    }
    internal static readonly CalcerKey EnabledKey = new(typeof(GridRow), new(new(11, StringDecoder.GetString(994608536)), StringDecoder.GetString(994761230), StringDecoder.GetString(994608205), StringDecoder.GetString(994621855), null), typeof(bool), null, false, false);
    internal static readonly CalcerKey KindKey = new(typeof(GridRow), new(new(11, StringDecoder.GetString(994608210)), StringDecoder.GetString(994608135), StringDecoder.GetString(994608150), StringDecoder.GetString(994621855), null), typeof(CutSettings), null, false, false);
    internal LayoutBase GetOwner() => Owner;
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsActive() => true;
    protected override void RegisterItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b)
    {
        // Editors appear after the base items, in the order text, toggle, selector, then default.
        base.RegisterItems(b);
        AddItem(CreateTextEditor());
        AddItem(CreateToggleEditor());
        AddItem(CreateSelectorField());
        AddItem(CreateDefaultItem());
        return;
    }
    internal AlignmentProperty CreateTextEditor() => AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    /// <summary>
    /// The selector offers the choices from CutSettings.GetOptions() in a wide column.
    /// </summary>
    internal CalcItem<CutSettings> CreateSelectorField() => CalcItem<CutSettings>.GetOrCreate(false, KindKey, KindKey, this, false, true, CutSettings.GetOptions(), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    internal AlignmentProperty CreateToggleEditor() => AlignmentProperty.GetOrCreate(EnabledKey, EnabledKey, this, false, true, ColumnMode.Default, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    internal CutSettings GetKind() => GetCalcerValue(KindKey);
    /// <summary>
    /// Returns Black when no color is stored or the stored flag is false. Otherwise it builds the
    /// color from the four stored bytes.
    /// </summary>
    internal System.Nullable<System.Drawing.Color> GetHighlightColor()
    {
        (bool, byte, byte, byte, byte)? b = GetCalcerValue(CalcerKeys2.ColorKey);
        if (!b.HasValue)
        {
            return System.Drawing.Color.Black;
        }
        if (b.Value.Item1)
        {
            return System.Drawing.Color.FromArgb(b.Value.Item2, b.Value.Item3, b.Value.Item4, b.Value.Item5);
        }
        return System.Drawing.Color.Black;
    }
    internal bool GetIsEnabled() => GetCalcerValue(EnabledKey);
}
