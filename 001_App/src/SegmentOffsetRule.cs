/*
 * Defines a segment rule whose nineteen settings, each a static node given a default in the
 * constructor, are shown as property items and read back through model.ResolveCached(this, node)
 * when geometry is built. UpdateSegment takes the boundary edges of one profile segment and,
 * following those settings, adds vertical line items, four-corner regions and level line items to
 * both model.Elements and the profile's collections. CollectEdges rewrites a segment's point list,
 * moving points shared with neighbouring segments onto offset copies of their edges, and records
 * which segment indices were extended. ApplyState copies every setting into a new instance bound
 * to another topic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using devDept.Geometry;

[Serializable]
internal sealed partial class SegmentOffsetRule : SolidCalcerBase
{
    /// <summary>
    /// The host list always starts with the command's GetKey06 host. Union then appends the extra
    /// hosts and drops duplicates, so passing that host again does not register it twice. Each
    /// setting then gets its default: booleans off, the two extension lengths 70, and the two label
    /// offsets, LeaderLength and TextMargin 100.
    /// </summary>
    internal SegmentOffsetRule(CalcerScope owner, AnnotationToolCommand command, params Dialogs.ICalcerHost[] hosts)
        : base(owner, command, new Dialogs.ICalcerHost[] { command.GetKey06() }.Union(hosts).ToArray())
    {
        // Each node declared below appears once here, once in RegisterItems and once in
        // ApplyState, and has its own Create method. A new node needs an entry in all four places.
        SetCalcerLiteral(ShowStartDimension, false, (object)false);
        SetCalcerLiteral(ShowEndDimension, false, (object)false);
        SetCalcerLiteral(UseReversedSegments, false, (object)false);
        SetCalcerLiteral(ShowStartExtension, false, (object)false);
        SetCalcerLiteral(ShowEndExtension, false, (object)false);
        SetCalcerLiteral(StartExtensionLength, false, (object)70);
        SetCalcerLiteral(EndExtensionLength, false, (object)70);
        SetCalcerLiteral(ExtendFirstSegment, false, (object)false);
        SetCalcerLiteral(ExtendSecondSegment, false, (object)false);
        SetCalcerLiteral(ShowFirstLabel, false, (object)false);
        SetCalcerLiteral(ShowSecondLabel, false, (object)false);
        SetCalcerLiteral(FirstLabelOffset, false, (object)100);
        SetCalcerLiteral(SecondLabelOffset, false, (object)100);
        SetCalcerLiteral(ReverseLabels, false, (object)false);
        SetCalcerLiteral(ShowLabelLeaders, false, (object)false);
        SetCalcerLiteral(ShowTextBorder, false, (object)false);
        SetCalcerLiteral(CenterTextOnLine, false, (object)false);
        SetCalcerLiteral(LeaderLength, false, (object)100);
        SetCalcerLiteral(TextMargin, false, (object)100);
    }
    /// <summary>
    /// Boolean settings use resource key kind 11 and type bool. Numeric settings are TypedValueNode
    /// with kind 12 and AnnotationToolCommand.Standard3. The fourth descriptor argument is shared
    /// within groups: the two dimension toggles and UseReversedSegments share one, the extension
    /// settings a second, the label settings a third, and the text and leader settings a fourth.
    /// </summary>
    internal static readonly ValueNode ShowStartDimension = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994617363)), StringDecoder.GetString(994617540), StringDecoder.GetString(994617581), StringDecoder.GetString(994617482), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowEndDimension = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994617495)), StringDecoder.GetString(994618184), StringDecoder.GetString(994618193), StringDecoder.GetString(994617482), default), typeof(bool), null, false, false);
    internal static readonly ValueNode UseReversedSegments = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618122)), StringDecoder.GetString(994618175), StringDecoder.GetString(994618319), StringDecoder.GetString(994617482), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowStartExtension = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618354)), StringDecoder.GetString(994618279), StringDecoder.GetString(994618288), StringDecoder.GetString(994617963), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowEndExtension = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994617978)), StringDecoder.GetString(994617903), StringDecoder.GetString(994617912), StringDecoder.GetString(994617963), default), typeof(bool), null, false, false);
    /// <summary>
    /// Numeric node with a constructor default of 70. UpdateSegment reads it as a double and passes
    /// its negative to ExtendBy at the P0 end of the start edge.
    /// </summary>
    internal static readonly TypedValueNode StartExtensionLength = new TypedValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994618067)), StringDecoder.GetString(994617988), StringDecoder.GetString(994635148), StringDecoder.GetString(994617963), default), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode EndExtensionLength = new TypedValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994618007)), StringDecoder.GetString(994618696), StringDecoder.GetString(994618715), StringDecoder.GetString(994617963), default), AnnotationToolCommand.Standard3, null, null);
    internal static readonly ValueNode ExtendFirstSegment = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618740)), StringDecoder.GetString(994618665), StringDecoder.GetString(994618683), StringDecoder.GetString(994617963), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ExtendSecondSegment = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618876)), StringDecoder.GetString(994618769), StringDecoder.GetString(994618787), StringDecoder.GetString(994617963), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowFirstLabel = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618468)), StringDecoder.GetString(994618279), StringDecoder.GetString(994618393), StringDecoder.GetString(994618418), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowSecondLabel = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618591)), StringDecoder.GetString(994617903), StringDecoder.GetString(994618608), StringDecoder.GetString(994618418), default), typeof(bool), null, false, false);
    /// <summary>
    /// Used only when nonzero. UpdateSegment then resizes the first label's base segment to exactly
    /// this length, keeping P0 fixed.
    /// </summary>
    internal static readonly TypedValueNode FirstLabelOffset = new TypedValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994618533)), StringDecoder.GetString(994619230), StringDecoder.GetString(994619247), StringDecoder.GetString(994618418), default), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode SecondLabelOffset = new TypedValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994619148)), StringDecoder.GetString(994619169), StringDecoder.GetString(994619190), StringDecoder.GetString(994618418), default), AnnotationToolCommand.Standard3, null, null);
    /// <summary>
    /// Chooses the heights of the first label region only. The second region's heights follow
    /// ShowLabelLeaders instead.
    /// </summary>
    internal static readonly ValueNode ReverseLabels = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994619351)), StringDecoder.GetString(994618665), StringDecoder.GetString(994619272), StringDecoder.GetString(994618418), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowLabelLeaders = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618959)), StringDecoder.GetString(994618769), StringDecoder.GetString(994618976), StringDecoder.GetString(994618418), default), typeof(bool), null, false, false);
    internal static readonly ValueNode ShowTextBorder = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994618919)), StringDecoder.GetString(994618279), StringDecoder.GetString(994619096), StringDecoder.GetString(994619133), default), typeof(bool), null, false, false);
    internal static readonly ValueNode CenterTextOnLine = new ValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994619122)), StringDecoder.GetString(994617903), StringDecoder.GetString(994619096), StringDecoder.GetString(994619133), default), typeof(bool), null, false, false);
    internal static readonly TypedValueNode LeaderLength = new TypedValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994619047)), StringDecoder.GetString(994619230), StringDecoder.GetString(994619247), StringDecoder.GetString(994619133), default), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode TextMargin = new TypedValueNode(typeof(SolidCalcerBase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994619736)), StringDecoder.GetString(994619169), StringDecoder.GetString(994619190), StringDecoder.GetString(994619133), default), AnnotationToolCommand.Standard3, null, null);
    /// <summary>
    /// Base items are registered first. The settings follow in an order that differs from
    /// declaration order: each extension toggle is followed by its length and extend flag, and each
    /// label toggle by its offset and one more flag.
    /// </summary>
    protected override void RegisterItems(Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.RegisterItems(items);
        AddItem(CreateShowStartDimension());
        AddItem(CreateShowEndDimension());
        AddItem(CreateUseReversedSegments());
        AddItem(CreateShowStartExtension());
        AddItem(CreateStartExtensionLength());
        AddItem(CreateExtendFirstSegment());
        AddItem(CreateShowEndExtension());
        AddItem(CreateEndExtensionLength());
        AddItem(CreateExtendSecondSegment());
        AddItem(CreateShowFirstLabel());
        AddItem(CreateFirstLabelOffset());
        AddItem(CreateReverseLabels());
        AddItem(CreateShowSecondLabel());
        AddItem(CreateSecondLabelOffset());
        AddItem(CreateShowLabelLeaders());
        AddItem(CreateShowTextBorder());
        AddItem(CreateLeaderLength());
        AddItem(CreateCenterTextOnLine());
        AddItem(CreateTextMargin());
    }
    /// <summary>
    /// Each boolean setting goes through AlignmentProperty.GetOrCreate, with the node in both of
    /// its first two arguments. It uses the same full-column, compact, left-aligned layout
    /// arguments as every other toggle.
    /// </summary>
    internal AlignmentProperty CreateShowStartDimension()
    {
        return AlignmentProperty.GetOrCreate(ShowStartDimension, ShowStartDimension, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowEndDimension()
    {
        return AlignmentProperty.GetOrCreate(ShowEndDimension, ShowEndDimension, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowStartExtension()
    {
        return AlignmentProperty.GetOrCreate(ShowStartExtension, ShowStartExtension, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowEndExtension()
    {
        return AlignmentProperty.GetOrCreate(ShowEndExtension, ShowEndExtension, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// Numeric settings go through DoublePropertyItem.GetOrCreate with the same layout arguments as
    /// the toggles, minus the trailing alignment pair.
    /// </summary>
    internal DoublePropertyItem CreateStartExtensionLength()
    {
        return DoublePropertyItem.GetOrCreate(StartExtensionLength, StartExtensionLength, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal DoublePropertyItem CreateEndExtensionLength()
    {
        return DoublePropertyItem.GetOrCreate(EndExtensionLength, EndExtensionLength, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal AlignmentProperty CreateExtendFirstSegment()
    {
        return AlignmentProperty.GetOrCreate(ExtendFirstSegment, ExtendFirstSegment, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateExtendSecondSegment()
    {
        return AlignmentProperty.GetOrCreate(ExtendSecondSegment, ExtendSecondSegment, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateUseReversedSegments()
    {
        return AlignmentProperty.GetOrCreate(UseReversedSegments, UseReversedSegments, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowFirstLabel()
    {
        return AlignmentProperty.GetOrCreate(ShowFirstLabel, ShowFirstLabel, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowSecondLabel()
    {
        return AlignmentProperty.GetOrCreate(ShowSecondLabel, ShowSecondLabel, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal DoublePropertyItem CreateFirstLabelOffset()
    {
        return DoublePropertyItem.GetOrCreate(FirstLabelOffset, FirstLabelOffset, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal DoublePropertyItem CreateSecondLabelOffset()
    {
        return DoublePropertyItem.GetOrCreate(SecondLabelOffset, SecondLabelOffset, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal AlignmentProperty CreateReverseLabels()
    {
        return AlignmentProperty.GetOrCreate(ReverseLabels, ReverseLabels, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowLabelLeaders()
    {
        return AlignmentProperty.GetOrCreate(ShowLabelLeaders, ShowLabelLeaders, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateShowTextBorder()
    {
        return AlignmentProperty.GetOrCreate(ShowTextBorder, ShowTextBorder, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateCenterTextOnLine()
    {
        return AlignmentProperty.GetOrCreate(CenterTextOnLine, CenterTextOnLine, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }
    /// <summary>
    /// LeaderLength and TextMargin feed only the level line items that are built when
    /// ShowStartDimension is off.
    /// </summary>
    internal DoublePropertyItem CreateLeaderLength()
    {
        return DoublePropertyItem.GetOrCreate(LeaderLength, LeaderLength, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    internal DoublePropertyItem CreateTextMargin()
    {
        return DoublePropertyItem.GetOrCreate(TextMargin, TextMargin, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
    /// <summary>
    /// Builds a fresh rule bound to target.Topic with only the command's GetKey06 host, since no
    /// extra hosts are passed, so it starts from constructor defaults. Each CopyLiteral then
    /// carries one setting from this instance into it, covering all nineteen nodes.
    /// </summary>
    internal override void ApplyState(RefreshTarget target)
    {
        SegmentOffsetRule copy = new SegmentOffsetRule(target.Topic, GetCommand(), Array.Empty<Dialogs.ICalcerHost>());
        CopyLiteral(ShowStartDimension, copy);
        CopyLiteral(ShowEndDimension, copy);
        CopyLiteral(UseReversedSegments, copy);
        CopyLiteral(ShowStartExtension, copy);
        CopyLiteral(ShowEndExtension, copy);
        CopyLiteral(StartExtensionLength, copy);
        CopyLiteral(EndExtensionLength, copy);
        CopyLiteral(ExtendFirstSegment, copy);
        CopyLiteral(ExtendSecondSegment, copy);
        CopyLiteral(ShowFirstLabel, copy);
        CopyLiteral(ShowSecondLabel, copy);
        CopyLiteral(FirstLabelOffset, copy);
        CopyLiteral(SecondLabelOffset, copy);
        CopyLiteral(ReverseLabels, copy);
        CopyLiteral(ShowLabelLeaders, copy);
        CopyLiteral(ShowTextBorder, copy);
        CopyLiteral(CenterTextOnLine, copy);
        CopyLiteral(LeaderLength, copy);
        CopyLiteral(TextMargin, copy);
    }
    /// <summary>
    /// Reads three styles and three numeric values resolved for the profile's primary key and finds
    /// the segment's boundary edges. It then adds up to six items: two vertical lines, either two
    /// label regions or one spanning region, and either two level lines or one spanning level line.
    /// Each kept item goes into model.Elements and into the matching profile collection.
    /// </summary>
    internal override void UpdateSegment(int segmentIndex, SegmentProfile profile, bool flag)
    {
        FrameAnalysis model = profile.GetOwnerModel();
        // These casts throw InvalidCastException if the model resolves a key to another type.
        // lineStyle is used for the vertical lines, arcStyle for the level lines and regionLoad
        // for the regions.
        NamedItem3 lineStyle = (NamedItem3)model.ResolveCached(profile.GetPrimaryKey(), ConstraintKind.StartStyle);
        NamedItem3 arcStyle = (NamedItem3)model.ResolveCached(profile.GetPrimaryKey(), ConstraintKind.EndStyle);
        BeamLoad regionLoad = (BeamLoad)model.ResolveCached(profile.GetPrimaryKey(), ConstraintKind.Label);
        // These values are passed on to the items. lineValue is passed twice for each vertical
        // line, while level lines pair arcValue with a fixed 1.0.
        double arcValue = (double)model.ResolveCached(profile.GetPrimaryKey(), ConstraintKind.InnerRatio);
        double lineValue = (double)model.ResolveCached(profile.GetPrimaryKey(), ConstraintKind.MiddleRatio);
        double regionValue = (double)model.ResolveCached(profile.GetPrimaryKey(), ConstraintKind.OuterRatio);
        // First and Last throw InvalidOperationException when the primary key has no child
        // objects. The third coordinates of these two points, taken from GetPointCoordinates with
        // flag, supply heights for the vertical items.
        CornerPoint firstPoint = (CornerPoint)profile.GetPrimaryKey().GetChildObjects().First();
        CornerPoint lastPoint = (CornerPoint)profile.GetPrimaryKey().GetChildObjects().Last();
        _ = (CornerPoint)profile.GetPrimaryKey().GetChildObjects().ToArray()[segmentIndex];
        _ = (CornerPoint)profile.GetPrimaryKey().GetChildObjects().ToArray()[segmentIndex + 1];
        (double, double, double) firstCoords = GetPointCoordinates(firstPoint, model, flag);
        (double, double, double) lastCoords = GetPointCoordinates(lastPoint, model, flag);
        // CollectBoundaryEdges fills these lists with the segment's start and end edges. Only the
        // first point (Item1) of each entry is used below, so a side needs two entries to give a
        // direction.
        List<(Point3D, Point3D, int)> startEdges = new List<(Point3D, Point3D, int)>();
        List<(Point3D, Point3D, int)> endEdges = new List<(Point3D, Point3D, int)>();
        CollectBoundaryEdges(segmentIndex, startEdges, endEdges, profile);
        // Settings are read through model.ResolveCached with this rule and the node, not from
        // fields of this instance.
        bool showStart = (bool)model.ResolveCached(this, ShowStartDimension);
        bool showEnd = (bool)model.ResolveCached(this, ShowEndDimension);
        bool showStartExtension = (bool)model.ResolveCached(this, ShowStartExtension);
        bool showEndExtension = (bool)model.ResolveCached(this, ShowEndExtension);
        double startExtensionLength = (double)model.ResolveCached(this, StartExtensionLength);
        double endExtensionLength = (double)model.ResolveCached(this, EndExtensionLength);
        bool extendFirst = (bool)model.ResolveCached(this, ExtendFirstSegment);
        bool extendSecond = (bool)model.ResolveCached(this, ExtendSecondSegment);
        // With fewer than two start edges there is no direction, so the line is skipped whatever
        // the toggle.
        if (startEdges.Count >= 2 & showStartExtension)
        {
            // Only the XY of the first two start edge points define this 2D segment. Z values are
            // supplied separately when the 3D line is built.
            Segment2D startSegment = new Segment2D(startEdges[0].Item1.X, startEdges[0].Item1.Y, startEdges[1].Item1.X, startEdges[1].Item1.Y);
            // ExtendBy takes amounts for the P0 and P1 ends. A negative P0 amount moves P0 along
            // the edge toward P1, so with the default 70 the line stands 70 units in from the
            // first edge point.
            startSegment.ExtendBy(-startExtensionLength, 0);
            double startX = startSegment.P0.X;
            double startY = startSegment.P0.Y;
            // The line is vertical because both ends share XY. With ExtendFirstSegment off it runs
            // from the first child point's height to the edge height; with it on, from the edge
            // height to the last child point's height.
            FramePlanItem startLine = new FramePlanItem(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), null, lineStyle, model, StringDecoder.GetString(994619661), new Point3D(startX, startY, extendFirst ? startEdges[0].Item1.Z : firstCoords.Item3), new Point3D(startX, startY, extendFirst ? lastCoords.Item3 : startEdges[0].Item1.Z), lineValue, lineValue, 0.5, profile);
            if (!startLine.IsDegenerate())
            {
                // Rotation follows the edge direction in degrees. For example, an edge from (0,0)
                // to (10,10) gives Atan2(10,10)*180/π = 45.
                startLine.SetRotationDegrees(Math.Atan2(startEdges[1].Item1.Y - startEdges[0].Item1.Y, startEdges[1].Item1.X - startEdges[0].Item1.X) * 180 / Math.PI);
                model.Elements.Add(startLine);
                profile.Lines.Add(startLine);
            }
        }
        if (endEdges.Count >= 2 & showEndExtension)
        {
            Segment2D endSegment = new Segment2D(endEdges[0].Item1.X, endEdges[0].Item1.Y, endEdges[1].Item1.X, endEdges[1].Item1.Y);
            // Mirrors the start case at the other end: the P1 end is pulled back by
            // EndExtensionLength and P1 becomes the line's position. ExtendSecondSegment picks the
            // height span the same way ExtendFirstSegment does.
            endSegment.ExtendBy(0, -endExtensionLength);
            double endX = endSegment.P1.X;
            double endY = endSegment.P1.Y;
            FramePlanItem endLine = new FramePlanItem(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), null, lineStyle, model, StringDecoder.GetString(994619661), new Point3D(endX, endY, extendSecond ? endEdges[0].Item1.Z : firstCoords.Item3), new Point3D(endX, endY, extendSecond ? lastCoords.Item3 : endEdges[0].Item1.Z), lineValue, lineValue, 0.5, profile);
            if (!endLine.IsDegenerate())
            {
                endLine.SetRotationDegrees(Math.Atan2(endEdges[1].Item1.Y - endEdges[0].Item1.Y, endEdges[1].Item1.X - endEdges[0].Item1.X) * 180 / Math.PI);
                profile.Lines.Add(endLine);
                model.Elements.Add(endLine);
            }
        }
        // With ShowEndDimension off, each side may get its own region. With it on, a single region
        // spans from the first start edge point to the second end edge point instead.
        if (!showEnd)
        {
            bool showFirstLabel = (bool)model.ResolveCached(this, ShowFirstLabel);
            bool showSecondLabel = (bool)model.ResolveCached(this, ShowSecondLabel);
            double firstLabelOffset = (double)model.ResolveCached(this, FirstLabelOffset);
            double secondLabelOffset = (double)model.ResolveCached(this, SecondLabelOffset);
            bool reverseLabels = (bool)model.ResolveCached(this, ReverseLabels);
            bool showLabelLeaders = (bool)model.ResolveCached(this, ShowLabelLeaders);
            if (startEdges.Count >= 2 & showFirstLabel)
            {
                Segment2D firstSegment = new Segment2D(startEdges[0].Item1.X, startEdges[0].Item1.Y, startEdges[1].Item1.X, startEdges[1].Item1.Y);
                if (firstLabelOffset != 0.0)
                {
                    // Sets the segment's length to the offset by moving P1 only. A 40-unit edge
                    // with offset 100 is extended by 60 at P1, giving 100; an offset below the
                    // length shortens it. An offset of zero leaves the edge length unchanged.
                    firstSegment.ExtendBy(0, firstLabelOffset - firstSegment.Length);
                }
                // The first two corners (P0, P1) share one height and the last two (P1, P0) share
                // another, so the corners run around the quad in order. With ReverseLabels off the
                // heights are the edge height, then the first point height. With it on they are
                // the last point height, then the edge height.
                DynamicValue firstRegion = new DynamicValue(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), profile.GetPrimaryKey(), regionLoad, model, StringDecoder.GetString(994619684), new Point3D[] { new Point3D(firstSegment.P0.X, firstSegment.P0.Y, reverseLabels ? lastCoords.Item3 : startEdges[0].Item1.Z), new Point3D(firstSegment.P1.X, firstSegment.P1.Y, reverseLabels ? lastCoords.Item3 : startEdges[0].Item1.Z), new Point3D(firstSegment.P1.X, firstSegment.P1.Y, reverseLabels ? startEdges[0].Item1.Z : firstCoords.Item3), new Point3D(firstSegment.P0.X, firstSegment.P0.Y, reverseLabels ? startEdges[0].Item1.Z : firstCoords.Item3) }, regionValue, profile);
                // The region is added only when HasInteriorPoint returns false.
                if (!firstRegion.HasInteriorPoint())
                {
                    model.Elements.Add(firstRegion);
                    profile.Regions.Add(firstRegion);
                }
            }
            if (endEdges.Count >= 2 & showSecondLabel)
            {
                Segment2D secondSegment = new Segment2D(endEdges[0].Item1.X, endEdges[0].Item1.Y, endEdges[1].Item1.X, endEdges[1].Item1.Y);
                if (secondLabelOffset != 0.0)
                {
                    // Here the P0 end moves instead, so the segment keeps P1 and ends up
                    // SecondLabelOffset long.
                    secondSegment.ExtendBy(secondLabelOffset - secondSegment.Length, 0);
                }
                // Uses the same corner pattern as the first region, with endEdges[0]'s height in
                // place of the start edge height. The height choice here follows ShowLabelLeaders.
                DynamicValue secondRegion = new DynamicValue(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), profile.GetPrimaryKey(), regionLoad, model, StringDecoder.GetString(994619684), new Point3D[] { new Point3D(secondSegment.P0.X, secondSegment.P0.Y, showLabelLeaders ? lastCoords.Item3 : endEdges[0].Item1.Z), new Point3D(secondSegment.P1.X, secondSegment.P1.Y, showLabelLeaders ? lastCoords.Item3 : endEdges[0].Item1.Z), new Point3D(secondSegment.P1.X, secondSegment.P1.Y, showLabelLeaders ? endEdges[0].Item1.Z : firstCoords.Item3), new Point3D(secondSegment.P0.X, secondSegment.P0.Y, showLabelLeaders ? endEdges[0].Item1.Z : firstCoords.Item3) }, regionValue, profile);
                if (!secondRegion.HasInteriorPoint())
                {
                    model.Elements.Add(secondRegion);
                    profile.Regions.Add(secondRegion);
                }
            }
        }
        else
        {
            bool useReversed = (bool)model.ResolveCached(this, UseReversedSegments);
            // This branch indexes startEdges[0] and endEdges[1] without a count check. It relies
            // on the start list having at least one entry and the end list two; fewer throws
            // ArgumentOutOfRangeException.
            Segment2D spanSegment = new Segment2D(startEdges[0].Item1.X, startEdges[0].Item1.Y, endEdges[1].Item1.X, endEdges[1].Item1.Y);
            // UseReversedSegments picks the heights the same way ReverseLabels does for the first
            // label region, using endEdges[0]'s height as the edge height.
            DynamicValue spanRegion = new DynamicValue(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), profile.GetPrimaryKey(), regionLoad, model, StringDecoder.GetString(994619684), new Point3D[] { new Point3D(spanSegment.P0.X, spanSegment.P0.Y, useReversed ? lastCoords.Item3 : endEdges[0].Item1.Z), new Point3D(spanSegment.P1.X, spanSegment.P1.Y, useReversed ? lastCoords.Item3 : endEdges[0].Item1.Z), new Point3D(spanSegment.P1.X, spanSegment.P1.Y, useReversed ? endEdges[0].Item1.Z : firstCoords.Item3), new Point3D(spanSegment.P0.X, spanSegment.P0.Y, useReversed ? endEdges[0].Item1.Z : firstCoords.Item3) }, regionValue, profile);
            if (!spanRegion.HasInteriorPoint())
            {
                model.Elements.Add(spanRegion);
                profile.Regions.Add(spanRegion);
            }
        }
        // With ShowStartDimension off, per-side level lines are controlled by ShowTextBorder and
        // CenterTextOnLine. With it on, one level line spans the segment from startEdges[0] to
        // endEdges[1].
        if (!showStart)
        {
            bool showTextBorder = (bool)model.ResolveCached(this, ShowTextBorder);
            bool centerText = (bool)model.ResolveCached(this, CenterTextOnLine);
            double leaderLength = (double)model.ResolveCached(this, LeaderLength);
            double textMargin = (double)model.ResolveCached(this, TextMargin);
            if (startEdges.Count >= 2 & showTextBorder)
            {
                Segment2D firstArcSegment = new Segment2D(startEdges[0].Item1.X, startEdges[0].Item1.Y, startEdges[1].Item1.X, startEdges[1].Item1.Y);
                if (leaderLength != 0.0)
                {
                    // Follows the same length rule as the label offsets: LeaderLength, when
                    // nonzero, becomes the segment's length with P0 fixed.
                    firstArcSegment.ExtendBy(0, leaderLength - firstArcSegment.Length);
                }
                // Both ends sit at the first start edge's height, so this item is level. It pairs
                // arcValue with a fixed 1.0 and is kept only if it is not degenerate.
                FramePlanItem firstArc = new FramePlanItem(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), null, arcStyle, model, StringDecoder.GetString(994619661), new Point3D(firstArcSegment.P0.X, firstArcSegment.P0.Y, startEdges[0].Item1.Z), new Point3D(firstArcSegment.P1.X, firstArcSegment.P1.Y, startEdges[0].Item1.Z), arcValue, 1.0, 0.5, profile);
                if (!firstArc.IsDegenerate())
                {
                    model.Elements.Add(firstArc);
                    profile.Arcs.Add(firstArc);
                }
            }
            if (endEdges.Count >= 2 & centerText)
            {
                Segment2D secondArcSegment = new Segment2D(endEdges[0].Item1.X, endEdges[0].Item1.Y, endEdges[1].Item1.X, endEdges[1].Item1.Y);
                if (textMargin != 0.0)
                {
                    // TextMargin keeps P1 fixed and moves P0 so that the length equals the margin.
                    secondArcSegment.ExtendBy(textMargin - secondArcSegment.Length, 0);
                }
                // This level line uses endEdges[1]'s height, not endEdges[0]'s.
                FramePlanItem secondArc = new FramePlanItem(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), null, arcStyle, model, StringDecoder.GetString(994619661), new Point3D(secondArcSegment.P0.X, secondArcSegment.P0.Y, endEdges[1].Item1.Z), new Point3D(secondArcSegment.P1.X, secondArcSegment.P1.Y, endEdges[1].Item1.Z), arcValue, 1.0, 0.5, profile);
                if (!secondArc.IsDegenerate())
                {
                    model.Elements.Add(secondArc);
                    profile.Arcs.Add(secondArc);
                }
            }
        }
        else
        {
            // Like the spanning region, this relies on startEdges and endEdges holding enough
            // entries. The item lies at the first start edge's height.
            Segment2D spanArcSegment = new Segment2D(startEdges[0].Item1.X, startEdges[0].Item1.Y, endEdges[1].Item1.X, endEdges[1].Item1.Y);
            FramePlanItem spanArc = new FramePlanItem(model.GetSource(), model.GetFallback(), profile.GetPrimaryKey(), null, arcStyle, model, StringDecoder.GetString(994619661), new Point3D(spanArcSegment.P0.X, spanArcSegment.P0.Y, startEdges[0].Item1.Z), new Point3D(spanArcSegment.P1.X, spanArcSegment.P1.Y, startEdges[0].Item1.Z), arcValue, 1.0, 0.5, profile);
            if (!spanArc.IsDegenerate())
            {
                model.Elements.Add(spanArc);
                profile.Arcs.Add(spanArc);
            }
        }
    }
    /// <summary>
    /// Rewrites points in place so that each entry yields exactly one output in the same order.
    /// Entries matching the previous segment's end edge points, or the next segment's start edge
    /// points, are moved onto copies of those edges offset sideways by 5 units; all other entries
    /// pass through. Afterwards segmentIndex is reported when the previous side was extended, and
    /// segmentIndex + 1 when the next side was.
    /// </summary>
    internal override void CollectEdges(int segmentIndex, SegmentProfile profile, List<(Point3D, Point3D, int)> points, List<int> extendedIndices)
    {
        FrameAnalysis model = profile.GetOwnerModel();
        bool extendPrevious = false;
        bool extendNext = false;

        List<(Point3D, Point3D, int)> currentStart = new List<(Point3D, Point3D, int)>();
        List<(Point3D, Point3D, int)> currentEnd = new List<(Point3D, Point3D, int)>();
        List<(Point3D, Point3D, int)> previousEdges = new List<(Point3D, Point3D, int)>();
        List<(Point3D, Point3D, int)> nextEdges = new List<(Point3D, Point3D, int)>();
        List<(Point3D, Point3D, int)> unusedEdges = new List<(Point3D, Point3D, int)>();
        // The current segment's first start and end edge points define the line used for
        // intersections below.
        CollectBoundaryEdges(segmentIndex, currentStart, currentEnd, profile);
        if (segmentIndex > 0)
        {
            // Only the previous segment's end edges are kept; its start edges go to the scratch
            // list. At segment 0 there is no previous segment, so previousEdges stays empty.
            CollectBoundaryEdges(segmentIndex - 1, unusedEdges, previousEdges, profile);
        }
        unusedEdges = new List<(Point3D, Point3D, int)>();
        // At the last segment there is no next segment, so nextEdges stays empty and nothing on
        // that side is moved.
        if (segmentIndex < profile.GetSegments().Count - 1)
        {
            CollectBoundaryEdges(segmentIndex + 1, nextEdges, unusedEdges, profile);
        }
        _ = (bool)model.ResolveCached(this, ShowStartDimension);
        bool showEnd = (bool)model.ResolveCached(this, ShowEndDimension);
        bool showStartExtension = (bool)model.ResolveCached(this, ShowStartExtension);
        bool showEndExtension = (bool)model.ResolveCached(this, ShowEndExtension);
        // A side is extended when its extension toggle is on and the neighbour has at least two
        // edge points.
        if (showStartExtension && previousEdges.Count >= 2)
        {
            extendPrevious = true;
        }
        if (showEndExtension && nextEdges.Count >= 2)
        {
            extendNext = true;
        }
        // With ShowEndDimension off, the label toggles can also extend a side. With it on, both
        // flags are forced true even without a neighbour, so index 0, or segmentIndex + 1 past the
        // last segment, can still be reported.
        if (!showEnd)
        {
            bool showFirstLabel = (bool)model.ResolveCached(this, ShowFirstLabel);
            bool showSecondLabel = (bool)model.ResolveCached(this, ShowSecondLabel);
            if (previousEdges.Count >= 2 & showFirstLabel)
            {
                extendPrevious = true;
            }
            if (nextEdges.Count >= 2 & showSecondLabel)
            {
                extendNext = true;
            }
        }
        else
        {
            extendPrevious = true;
            extendNext = true;
        }
        List<(Point3D, Point3D, int)> adjusted = new List<(Point3D, Point3D, int)>();
        // The offset distance is 5, with its sign flipped for reversed profiles. The lines below
        // offset by its negative: -5 normally and +5 when reversed.
        double offset = 5;
        if (profile.IsReversed)
        {
            offset = -5;
        }
        // Previous-side matching runs first and every path in it ends with continue. A point equal
        // to both a previous and a next edge point is therefore handled only as a previous one.
        for (int index = 0; index < points.Count; index++)
        {
            if (extendPrevious && previousEdges.Count >= 2)
            {
                // Points are matched by == on the entry's first Point3D against the neighbour's
                // edge points.
                if (points[index].Item1 == previousEdges[0].Item1 || points[index].Item1 == previousEdges[1].Item1)
                {
                    Segment2D previousLine = new Segment2D(previousEdges[0].Item1, previousEdges[1].Item1);
                    previousLine = previousLine.Offset(-offset);
                    if (points[index].Item1 == previousEdges[0].Item1)
                    {
                        // The outer edge point takes the offset line's P0 in XY, but keeps its own
                        // Z and the tuple's other two members.
                        adjusted.Add((new Point3D(previousLine.P0.X, previousLine.P0.Y, points[index].Item1.Z), points[index].Item2, points[index].Item3));
                        continue;
                    }
                    else if (points[index].Item1 == previousEdges[1].Item1)
                    {
                        (double, Point2D, double, Point2D, bool, bool)? previousIntersection = AnnotationToolCommand.IntersectLines(currentStart[0].Item1, currentEnd[0].Item1, previousLine.P0, previousLine.P1, false, false, 0, 0);
                        // The shared corner moves to where the current segment's line
                        // (currentStart[0] to currentEnd[0]) meets the offset previous edge, so
                        // both current lists must be non-empty here. When IntersectLines returns
                        // null, the point is kept as it is.
                        if (previousIntersection != null)
                        {
                            adjusted.Add((new Point3D(previousIntersection.Value.Item2.X, previousIntersection.Value.Item2.Y, points[index].Item1.Z), points[index].Item2, points[index].Item3));
                            continue;
                        }
                        else
                        {
                            adjusted.Add(points[index]);
                            continue;
                        }
                    }
                    else
                    {
                        adjusted.Add(points[index]);
                        continue;
                    }
                }
            }
            if (extendNext && nextEdges.Count >= 2)
            {
                if (points[index].Item1 == nextEdges[0].Item1 || points[index].Item1 == nextEdges[1].Item1)
                {
                    Segment2D nextLine = new Segment2D(nextEdges[0].Item1, nextEdges[1].Item1);
                    nextLine = nextLine.Offset(-offset);
                    // For the next segment the roles flip: its far point nextEdges[1] takes the
                    // offset line's P1, and its near point nextEdges[0] is intersected with the
                    // current segment's line.
                    if (points[index].Item1 == nextEdges[1].Item1)
                    {
                        adjusted.Add((new Point3D(nextLine.P1.X, nextLine.P1.Y, points[index].Item1.Z), points[index].Item2, points[index].Item3));
                        continue;
                    }
                    else if (points[index].Item1 == nextEdges[0].Item1)
                    {
                        (double, Point2D, double, Point2D, bool, bool)? nextIntersection = AnnotationToolCommand.IntersectLines(currentStart[0].Item1, currentEnd[0].Item1, nextLine.P0, nextLine.P1, false, false, 0, 0);
                        if (nextIntersection != null)
                        {
                            adjusted.Add((new Point3D(nextIntersection.Value.Item2.X, nextIntersection.Value.Item2.Y, points[index].Item1.Z), points[index].Item2, points[index].Item3));
                            continue;
                        }
                        else
                        {
                            adjusted.Add(points[index]);
                            continue;
                        }
                    }
                    else
                    {
                        adjusted.Add(points[index]);
                        continue;
                    }
                }
            }
            // Points that match neither neighbour, or lie on a side that is not being extended,
            // pass through unchanged.
            adjusted.Add(points[index]);
        }
        // Clearing and refilling the caller's list, rather than assigning a new one, makes the
        // result visible to the caller.
        points.Clear();
        points.AddRange(adjusted);
        // extendedIndices is only ever appended to, so repeated calls can add the same index more
        // than once.
        if (extendPrevious)
        {
            extendedIndices.Add(segmentIndex);
        }
        if (extendNext)
        {
            extendedIndices.Add(segmentIndex + 1);
        }
    }
}
