/*
 * Defines a grouped calculation element and builds its editable columns, footer rows and a legend
 * entry. It stores a diameter, a discharge value, an enabled flag, a pattern, four Rebar
 * references and four double values, one paired with each reference. The constructor gives every
 * value a default and links the GroupsInfo and TotalColumnInfo members to helper objects.
 * RegisterMembers then adds one column per stored value, plus header, label, list and summary
 * inputs. GetFooterItems reads the stored values back through ValuePair lookups and turns them
 * into PropertyBag rows. BuildLegend turns the label, diameter and total into a ProfileItem.
 */
using static PrilaFens.WinMain;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Drawing;

[Serializable]
internal sealed class Contour : ElementGroupCalcer
{
    /// <summary>
    /// The name and group go only to the base constructor, and the diameter argument is stored
    /// under Diameter. Every other value starts from a fixed default, so a new instance already has
    /// a value for each key that GetFooterItems and BuildLegend read.
    /// </summary>
    internal Contour(CalcerNode parent, AnnotationToolCommand command, string name, double diameter, CalculatedColumn group) : base(parent, command, name, group)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString2(994660158));
        SetCalcerLiteral(Diameter, false, diameter);
        // Neither new object is kept in a variable, so these lines matter only for what their
        // constructors do with the member they receive. MultiplyExpression also receives this
        // instance. TotalColumnInfo is read back in BuildLegend.
        new RowExporter2(GetMember(GroupsInfo, false), GroupsInfo);
        new MultiplyExpression(GetMember(TotalColumnInfo, false), TotalColumnInfo, this);
        SetCalcerLiteral(Discharge, false, 7d);
        // GetWindow() is called once for each of the four Rebar slots, not once for all four.
        SetCalcerLiteral(UpstreamNode, false, GetCommand().GetWindow());
        SetCalcerLiteral(DownstreamNode, false, GetCommand().GetWindow());
        SetCalcerLiteral(LeftNode, false, GetCommand().GetWindow());
        SetCalcerLiteral(RightNode, false, GetCommand().GetWindow());
        // Depth, Roughness, Slope and Bend start at 20. GetFooterItems divides by them, so with
        // these defaults each node row's first figure is 1 / 20 = 0.05.
        SetCalcerLiteral(Depth, false, 20d);
        SetCalcerLiteral(Roughness, false, 20d);
        SetCalcerLiteral(Slope, false, 20d);
        SetCalcerLiteral(Bend, false, 20d);
        SetCalcerLiteral(IsEnabled, false, true);
        SetCalcerLiteral(Kind, false, new PatternSpec(PatternKind.Solid));
    }

    /// <summary>
    /// These static keys are shared by every instance. The same key objects identify a value in
    /// SetCalcerLiteral, in TryGet lookups and in the column factories below.
    /// </summary>
    internal static readonly TypedValueNode Diameter = new TypedValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994660309)), StringDecoder.GetString2(994810866), StringDecoder.GetString2(994749112), StringDecoder.GetString2(994659609), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// GetFooterItems pairs each Rebar key with one spacing key: UpstreamNode with Depth,
    /// DownstreamNode with Roughness, LeftNode with Slope and RightNode with Bend.
    /// </summary>
    internal static readonly ValueNode UpstreamNode = new ValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994660238)), StringDecoder.GetString2(994660259), StringDecoder.GetString2(994659911), StringDecoder.GetString2(994659958), null), typeof(Rebar), null, false, false);
    internal static readonly ValueNode DownstreamNode = new ValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994659883)), StringDecoder.GetString2(994660060), StringDecoder.GetString2(994660093), StringDecoder.GetString2(994659958), null), typeof(Rebar), null, false, false);
    internal static readonly ValueNode LeftNode = new ValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994659970)), StringDecoder.GetString2(994660023), StringDecoder.GetString2(994659911), StringDecoder.GetString2(994660696), null), typeof(Rebar), null, false, false);
    internal static readonly ValueNode RightNode = new ValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994660621)), StringDecoder.GetString2(994660646), StringDecoder.GetString2(994660804), StringDecoder.GetString2(994660696), null), typeof(Rebar), null, false, false);
    internal static readonly TypedValueNode Depth = new TypedValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994660855)), StringDecoder.GetString2(994660776), StringDecoder.GetString2(994660425), StringDecoder.GetString2(994659958), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Roughness = new TypedValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994660474)), StringDecoder.GetString2(994660399), StringDecoder.GetString2(994660553), StringDecoder.GetString2(994659958), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Slope = new TypedValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994660602)), StringDecoder.GetString2(994660527), StringDecoder.GetString2(994660425), StringDecoder.GetString2(994660696), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Bend = new TypedValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994661197)), StringDecoder.GetString2(994661222), StringDecoder.GetString2(994660553), StringDecoder.GetString2(994660696), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Discharge = new TypedValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString2(994661121)), StringDecoder.GetString2(994676716), StringDecoder.GetString2(994661178), StringDecoder.GetString2(994659609), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly ValueNode IsEnabled = new ValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994661375)), StringDecoder.GetString2(994661264), StringDecoder.GetString2(994661281), StringDecoder.GetString2(994659609), null), typeof(bool), null, false, false);
    internal static readonly ValueNode Kind = new ValueNode(typeof(Contour), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString2(994660982)), StringDecoder.GetString2(994660907), StringDecoder.GetString2(994660916), StringDecoder.GetString2(994659609), null), typeof(PatternSpec), null, false, false);

    /// <summary>
    /// Returns true for every instance, whatever its values.
    /// </summary>
    public override bool IsGrouped() => true;

    protected override void RegisterMembers(Dictionary<object, IPropertyItem> members)
    {
        // Inputs are added in exactly this sequence, so reordering these calls changes the order
        // in which the inputs are registered.
        AddInput(CreateHeaderField());
        AddInput(CreateLabelField());
        AddInput(CreateKindColumn());
        AddInput(CreateFilteredList());
        AddInput(CreateDiameterColumn());
        AddInput(CreateIsEnabledColumn());
        AddInput(CreateDischargeColumn());
        AddInput(CreateSummaryView());
        AddInput(CreateUpstreamNodeColumn());
        AddInput(CreateDownstreamNodeColumn());
        AddInput(CreateDepthColumn());
        AddInput(CreateRoughnessColumn());
        AddInput(CreateLeftNodeColumn());
        AddInput(CreateRightNodeColumn());
        AddInput(CreateSlopeColumn());
        AddInput(CreateBendColumn());
    }

    internal string GetLabel()
    {
        // Reads ItemCountKey, not Label2. This is the value that CreateLabelField edits and that
        // BuildLegend compares and displays.
        return GetLiteral(CalcerKeys2.ItemCountKey);
    }

    internal void SetLabel2(string label)
    {
        // Writes the same ItemCountKey that GetLabel reads, so a value set here is what
        // BuildLegend later uses.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, label);
    }

    internal CalcItem<PatternSpec> CreateKindColumn()
    {
        // The choices offered are the set returned by PatternSpec.GetAll().
        return CalcItem<PatternSpec>.CreateItem(false, Kind, Kind, this, false, true, PatternSpec.GetAll(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString2(994812518), ButtonStyle.None, null, false, null);
    }

    /// <summary>The header row edits Label2, the caption the constructor sets.</summary>
    internal AlignmentProperty CreateHeaderField()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.Label2, CalcerKeys2.Label2, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateLabelField()
    {
        // The header and label fields use ColumnMode.Fixed, while the value columns below use
        // ColumnMode.Fill.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Fixed, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateDiameterColumn()
    {
        return DoublePropertyItem.GetOrCreate(Diameter, Diameter, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal CalcItem<Rebar> CreateUpstreamNodeColumn()
    {
        // The candidate list comes from a fresh GetCommand().CreateLoopList() call each time a
        // node column is created, and all four node columns build their list the same way.
        return CalcItem<Rebar>.CreateItem(false, UpstreamNode, UpstreamNode, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString2(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<Rebar> CreateDownstreamNodeColumn()
    {
        return CalcItem<Rebar>.CreateItem(false, DownstreamNode, DownstreamNode, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString2(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<Rebar> CreateLeftNodeColumn()
    {
        return CalcItem<Rebar>.CreateItem(false, LeftNode, LeftNode, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString2(994812518), ButtonStyle.None, null, false, null);
    }

    internal CalcItem<Rebar> CreateRightNodeColumn()
    {
        return CalcItem<Rebar>.CreateItem(false, RightNode, RightNode, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString2(994812518), ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateDepthColumn()
    {
        return DoublePropertyItem.GetOrCreate(Depth, Depth, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateRoughnessColumn()
    {
        return DoublePropertyItem.GetOrCreate(Roughness, Roughness, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateSlopeColumn()
    {
        return DoublePropertyItem.GetOrCreate(Slope, Slope, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateBendColumn()
    {
        return DoublePropertyItem.GetOrCreate(Bend, Bend, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal DoublePropertyItem CreateDischargeColumn()
    {
        return DoublePropertyItem.GetOrCreate(Discharge, Discharge, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal AlignmentProperty CreateIsEnabledColumn()
    {
        return AlignmentProperty.GetOrCreate(IsEnabled, IsEnabled, this, false, true, ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Each failed lookup of Element, Diameter or the element's SecondaryProperty returns an empty
    /// array, which drops the base rows too. After the diameter row is added, a missing node or
    /// spacing value instead returns the rows gathered so far. A node whose own lookups fail
    /// empties the result again.
    /// </summary>
    internal override IEnumerable<PropertyBag> GetFooterItems(ICalcerHost host)
    {
        // The ValuePair couples the host with this instance, so every TryGet on it reads one of
        // this element's stored values.
        var values = new ValuePair(host, this);
        var items = new List<PropertyBag>(base.GetFooterItems(host));

        if (!values.TryGet(Element, out dynamic elementValue)) return new PropertyBag[0];
        // The dynamic value is converted to OperatorKind at run time. A stored value of another
        // type fails at this conversion; it does not take the empty-result path.
        OperatorKind component = elementValue;

        if (!values.TryGet(Diameter, out dynamic diameterValue)) return new PropertyBag[0];
        double diameter = diameterValue;

        var componentValues = new ValuePair(host, component);
        if (!componentValues.TryGet(OperatorKind.SecondaryProperty, out dynamic heightValue)) return new PropertyBag[0];
        double height = heightValue;

        // The row carries the diameter and diameter × height. For example, a diameter of 12 and a
        // height of 3 give 12 and 36.
        items.Add(new PropertyBag(StringDecoder.GetString2(994821724), diameter, diameter * height, new (string, string)[]
        {
            (StringDecoder.GetString2(994810521), StringDecoder.GetString2(994795787)),
            (StringDecoder.GetString2(994796004), component.ToString())
        }));

        // From here a missing value returns the list itself, holding the base rows and the
        // diameter row.
        if (!values.TryGet(UpstreamNode, out dynamic upstreamValue)) return items;
        Rebar upstream = upstreamValue;
        if (!values.TryGet(DownstreamNode, out dynamic downstreamValue)) return items;
        Rebar downstream = downstreamValue;
        if (!values.TryGet(LeftNode, out dynamic leftValue)) return items;
        Rebar left = leftValue;
        if (!values.TryGet(RightNode, out dynamic rightValue)) return items;
        Rebar right = rightValue;

        if (!values.TryGet(Depth, out dynamic depthValue)) return items;
        double depth = depthValue;
        if (!values.TryGet(Roughness, out dynamic roughnessValue)) return items;
        double roughness = roughnessValue;
        if (!values.TryGet(Slope, out dynamic slopeValue)) return items;
        double slope = slopeValue;
        if (!values.TryGet(Bend, out dynamic bendValue)) return items;
        double bend = bendValue;

        // Computes the area as π × size² / 4 × count. Then it divides both 1 and the area by the
        // paired spacing value. For example, size 10, count 2 and spacing 20 give an area of about
        // 157.08 and row figures of 0.05 and about 7.854. Because this is double division, a
        // spacing of 0 yields Infinity or NaN rather than an exception.
        PropertyBag CreateNodeItem(Rebar node, double spacing)
        {
            // Lookups go through two steps: first the node's own Label2 and Value, then the
            // SecondaryProperty of that OperatorKind. Returning null tells the caller that a
            // lookup failed.
            var nodeValues = new ValuePair(host, node);
            if (!nodeValues.TryGet(Rebar.Label2, out dynamic kindValue)) return null;
            OperatorKind nodeKind = kindValue;
            if (!nodeValues.TryGet(Rebar.Value, out dynamic sizeValue)) return null;
            double size = sizeValue;

            var kindValues = new ValuePair(host, nodeKind);
            if (!kindValues.TryGet(OperatorKind.SecondaryProperty, out dynamic countValue)) return null;
            double count = countValue;

            double area = Math.PI * size * size / 4d * count;
            return new PropertyBag(StringDecoder.GetString2(994661085), 1d / spacing, area / spacing, new (string, string)[]
            {
                (StringDecoder.GetString2(994810521), StringDecoder.GetString2(994795802)),
                (StringDecoder.GetString2(994795802), node.GetLabel()),
                (StringDecoder.GetString2(994661072), StringDecoder.GetString2(994661091))
            });
        }

        // Nodes are processed in a fixed order: upstream, downstream, left, right. A null from any
        // one of them discards every row built so far, including the base rows.
        var upstreamItem = CreateNodeItem(upstream, depth);
        if (upstreamItem == null) return new PropertyBag[0];
        items.Add(upstreamItem);

        var downstreamItem = CreateNodeItem(downstream, roughness);
        if (downstreamItem == null) return new PropertyBag[0];
        items.Add(downstreamItem);

        var leftItem = CreateNodeItem(left, slope);
        if (leftItem == null) return new PropertyBag[0];
        items.Add(leftItem);

        var rightItem = CreateNodeItem(right, bend);
        if (rightItem == null) return new PropertyBag[0];
        items.Add(rightItem);

        // Only a run where every lookup succeeds reaches this point. It returns an array copy of
        // the list.
        return items.ToArray();
    }

    internal ProfileItem BuildLegend()
    {
        string label = GetLabel();
        // Both sides are lowered before comparing, so either of the two special labels matches
        // regardless of case. A match returns early with a fixed size of 20, Color.Empty and the
        // raw label. That early result skips the display name, diameter and total.
        if (label.ToLower() == StringDecoder.GetString2(994825198).ToLower() || label.ToLower() == StringDecoder.GetString2(994825215).ToLower())
        {
            return new ProfileItem(0d, StringDecoder.GetString2(994661004) + label, 20d, -1d, -1d, Color.Empty);
        }

        string displayName = GetDisplayName();
        // A null or empty display name keeps the stored label.
        if (!string.IsNullOrEmpty(displayName))
        {
            label = displayName;
        }

        // The diameter and the total are read through MBuilding.ReadValue with a single key each.
        double diameter = MBuilding.ReadValue(this, new ValueNode[] { Diameter });
        double total = MBuilding.ReadValue(this, new ValueNode[] { TotalColumnInfo });
        Color color = Color.FromArgb(255, 150, 150, 150);
        // The total is scaled by 10000, so a total of 0.0012 becomes 12. The color is a fixed
        // opaque grey. The two -1 arguments are the same as in the special-label case.
        return new ProfileItem(0d, StringDecoder.GetString2(994661004) + label, diameter, -1d, total * 10000d, color);
    }
}
