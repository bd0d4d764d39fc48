using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Members of the frame that its callers name and no partial file holds: the other names the
/// decompiler gave to its two end points and its story, and the result slots the checks write.
/// </summary>
internal sealed partial class NodeMerger
{
    // The end points under the callers' names (all are GetStartEndpoint / GetEndEndpoint).
    internal PlacementCalcer GetStart() => GetStartEndpoint();
    internal PlacementCalcer GetEnd() => GetEndEndpoint();
    internal PlacementCalcer GetStartNode() => GetStartEndpoint();
    internal PlacementCalcer GetEndNode() => GetEndEndpoint();
    internal PlacementCalcer GetStartJoint() => GetStartEndpoint();
    internal PlacementCalcer GetEndJoint() => GetEndEndpoint();

    /// <summary>A proxy has no end points of its own (FramePlanItem then reads the scene object's).</summary>
    internal bool IsProxy() => PrimaryOperand == null || SecondaryOperand == null;

    /// <summary>True once the frame is removed from the model.</summary>
    internal bool IsRemoved() => IsVerified();
    internal bool IsDeleted() => IsVerified();

    /// <summary>The model history the frame lives in (ComJoin compares its step count with the tool's).</summary>
    internal CalcerContext GetContainer() => GetHistory();

    /// <summary>The reports written for the frame, by report name; null until a check makes the dictionary.</summary>
    [NonSerialized]
    internal Dictionary<string, ReportExportBase> Reports;

    internal IEnumerable<KeyValuePair<string, ReportExportBase>> SafeList => Reports ?? new Dictionary<string, ReportExportBase>();

    /// <summary>
    /// The seven result slots of the design checks, reset to -1 (no result) before a run
    /// (ArgumentPairReader, WinMain.ColumnDesign); a negative value shows nothing.
    /// </summary>
    [NonSerialized]
    internal double awws = -1d, awwt = -1d, awwu = -1d, awwv = -1d, awww = -1d, awwx = -1d, awwy = -1d;

    internal double ResultValue1 { get => awws; set => awws = value; }
    internal double ResultValue2 { get => awwt; set => awwt = value; }
    internal double ResultValue3 { get => awwu; set => awwu = value; }
    internal double ResultValue4 { get => awwv; set => awwv = value; }
    internal double ResultValue5 { get => awww; set => awww = value; }
    internal double ResultValue6 { get => awwx; set => awwx = value; }
    internal double ResultValue7 { get => awwy; set => awwy = value; }

    // The three column results (P-M-M ratio, major and minor shear): the imported bounds of
    // ArgumentPairReader and the maxima of WinMain's column results; SolidStressResult shows the largest.
    internal double MaxPmmRatio { get => awwu; set => awwu = value; }
    internal double MaxMajorShear { get => awwv; set => awwv = value; }
    internal double MaxMinorShear { get => awww; set => awww = value; }
    internal double xMin => awwu;
    internal double xMax => awwv;
    internal double xMaxAbs => awww;

    // The two ratios along X and Y: the beam/column capacity ratios (EtabsData2) and the storey
    // ratios (WinMain.ResponseSpectrum.Torsion).
    internal double FactorX { get => awws; set => awws = value; }
    internal double FactorY { get => awwt; set => awwt = value; }
    internal double ValueA => awws;
    internal double ValueB => awwt;
    internal double FirstValue => awwx;
    internal double SecondValue => awwy;

    /// <summary>
    /// The frame's twelve bar slots (a count and a diameter per group, as an ArrayValue) that the
    /// rebar sizing fills (RebarSizingCommand) and the wall edges read back (WinMain.ShearHelpers GetArea).
    /// </summary>
    internal static readonly CalcerKey BarArray = CalcerKey.Framework(typeof(NodeMerger), "awwb", typeof(DaDB.UI.ArrayValue));

    // The list settings that MergeFrom copies besides the base Children: they hold lists (as
    // Choice and SceneObject.ChildrenProperty do), so they are merged by MergeList.
    internal static readonly CalcerProperty ItemsProperty = CalcerKey.Framework(typeof(NodeMerger), "Items", typeof(IList));
    internal static readonly CalcerProperty LinksProperty = CalcerKey.Framework(typeof(NodeMerger), "Links", typeof(IList));
    internal static readonly CalcerProperty ResourcesProperty = CalcerKey.Framework(typeof(NodeMerger), "Resources", typeof(IList));

    // The two number settings MergeFrom copies after Header (shown by CreateDataItem/CreateFormatItem in the same place
    // and form as the Spacing and Header rows).
    internal static readonly TypedValueNode DataProperty = CalcerKey.FrameworkValue(typeof(NodeMerger), "Data", AnnotationToolCommand.Standard);
    internal static readonly TypedValueNode FormatProperty = CalcerKey.FrameworkValue(typeof(NodeMerger), "Format", AnnotationToolCommand.Standard);

    /// <summary>
    /// Copies a list setting onto b as MergeFrom copies Choice: a filter on the key takes over the
    /// copy; otherwise the items go into a new array of the list's item type, so b never shares
    /// this node's list. An unset list leaves b's value as it is (as MergeValue does).
    /// </summary>
    private void MergeList(CalcerKey key, SceneObject b)
    {
        FilterContext filter = FindValue(key);
        if (filter != null)
        {
            filter.WriteTo(b, key);
            return;
        }
        IList list = GetValue(key) as IList;
        if (list == null)
        {
            return;
        }
        Type itemType = list.GetType().IsArray
            ? list.GetType().GetElementType()
            : list.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).Select(i => i.GetGenericArguments()[0]).FirstOrDefault() ?? typeof(object);
        Array items = Array.CreateInstance(itemType, list.Count);
        list.CopyTo(items, 0);
        b.SetCalcerLiteral(key, false, items);
    }

    // The matching pair shows the Data row, any other pair the Format row (in the form of the
    // Spacing and Header rows).
    internal DoublePropertyItem CreateDataItem()
    {
        return DoublePropertyItem.GetOrCreate(DataProperty, DataProperty, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateFormatItem()
    {
        return DoublePropertyItem.GetOrCreate(FormatProperty, FormatProperty, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    /// <summary>The cached predicate of the constructor's default scale.</summary>
    private sealed class PredicateHolder
    {
        internal static readonly PredicateHolder Instance = new PredicateHolder();

        // A new frame is drawn straight (its Display default is CurveKind.Straight), so the scale
        // taken is the first whose alignment mode is Straight.
        internal bool MatchesKind(DynamicResult16 b)
        {
            return b.GetValue(DynamicResult16.Alignment) is DynamicResult17 alignment && alignment.Mode == LoadMode.Straight;
        }
    }

    // The two extensions of a wall beyond its faces that BuildWallPolygons reads with the offset
    // reference (Direction): the two length settings of Direction's category (994802098) that no
    // other row shows (Spacing, Header and Glyph have their rows), Pattern and Color. Left before
    // right follows their declaration and rows (CreatePatternItem, CreateColorItem); nothing else tells the two apart.
    internal static TypedValueNode LeftExtensionKey => Pattern;
    internal static TypedValueNode RightExtensionKey => Color;

    // The member's own height that FramePlanItem takes for the one section named 994825198: the
    // setting whose row (the Weight row) BuildItems shows only for a source of that name.
    internal static TypedValueNode HeightProperty => Weight;
}
