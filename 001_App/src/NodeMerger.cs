/*
 * Models a frame-type scene element whose geometry comes from two PlacementCalcer operands, and
 * exposes that geometry as a 2D segment through ISDD. The constructor seeds default literals for
 * the class's static calculator properties and picks a scale from the tool command's grid
 * parameters, falling back to a default. It then builds the two operands, linking the second to
 * the first when the parts are chained, and applies the tool command's bindings to the finished
 * object. Factory methods build editor rows for single properties. Seven cached offset and length
 * fields use -1 as their starting value and are reset to it after deserialization.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using CalcerContracts;
using Dialogs;
using devDept.Geometry;

[Serializable]
internal sealed partial class NodeMerger : SceneObject, ISDD
{
    /// <summary>
    /// First operand, built only in the constructor from mz, pz, targetYZ1 and targetYank1; in the
    /// chained case it is also handed to SecondaryOperand.
    /// </summary>
    private readonly PlacementCalcer PrimaryOperand;
    /// <summary>
    /// Second operand, built from rx, ry, targetYZ2 and targetYank2; it receives PrimaryOperand
    /// only when the constructor gets isChained true.
    /// </summary>
    private readonly PlacementCalcer SecondaryOperand;
    /// <summary>
    /// Copies the constructor's isChained argument; the same value is also stored as the
    /// LabelProperty literal.
    /// </summary>
    internal bool chainedParts;
    private ItemCache<NodeMerger> cachedItems;
    private NamedItem3 sectionType;
    private string labelText;
    private bool isDirty;

    /// <summary>
    /// Holds -1 when created and again after deserialization, as do the other six cached fields.
    /// NonSerialized fields are not restored from the stream, and field initializers do not run
    /// during formatter deserialization, so OnDeserialized has to put the -1 back.
    /// </summary>
    [NonSerialized]
    internal double cachedLeftOffset = -1d;
    [NonSerialized]
    internal double cachedRightOffset = -1d;
    [NonSerialized]
    internal double cachedTopOffset = -1d;
    [NonSerialized]
    internal double cachedBottomOffset = -1d;
    [NonSerialized]
    internal double cachedStartLength = -1d;
    [NonSerialized]
    internal double cachedEndLength = -1d;
    [NonSerialized]
    internal double cachedSpanLength = -1d;

    /// <summary>
    /// dataSource must be non-null, because the base-call argument list already calls
    /// dataSource.GetToolCommand().GetHost() before the body runs. The parameters mz, pz, targetYZ1
    /// and targetYank1 feed the primary operand; rx, ry, targetYZ2 and targetYank2 feed the
    /// secondary operand.
    /// </summary>
    internal NodeMerger(CalcerScope b, BuildingElement dataSource,
        bool ii, double mz, double pz,
        BuildingLevel targetYZ1, int targetYank1,
        double rx, double ry, BuildingLevel targetYZ2, int targetYank2,
        CalcerSettings settings,
        bool isChained, bool flagB, bool flagC,
        NamedItem3 sourceItem, double enabledValue, bool isNotInXml = false, bool init = false)
         : base(b, ii, dataSource, settings, true, true, init, new ICalcerHost[] { dataSource.GetToolCommand().GetHost() })
    {
        // Every literal in this constructor is set with false as its second argument, and each
        // value matches the type its property declares; for example, SpacingProperty and
        // HeaderProperty get 0d and DisplayProperty gets a straight CurveDefinition.
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994667459));
        SetCalcerLiteral(TagProperty, false, new DynamicResult19(ElementKindCode.Frame));
        SetCalcerLiteral(SpacingProperty, false, 0d);
        SetCalcerLiteral(HeaderProperty, false, 0d);
        SetCalcerLiteral(DisplayProperty, false, new CurveDefinition(CurveKind.Straight));
        SetCalcerLiteral(GlyphProperty, false, 0d);
        // The ratio literal is read from the tool command at construction time, so later changes
        // on the tool command do not alter an object that already exists.
        SetCalcerLiteral(RatioProperty, false, GetToolCommand().GetRatio());

        // Takes the first grid parameter accepted by PredicateHolder.Instance.MatchesKind.
        // FirstOrDefault yields null when none matches, including when the list is empty, and that
        // null triggers the fallback below.
        DynamicResult16 scale = GetToolCommand().gridParameters.Where(PredicateHolder.Instance.MatchesKind).FirstOrDefault();
        if (scale == null)
        {
            scale = GetToolCommand().CreateDefaultScale();
        }
        // After the fallback, ScaleProperty receives a non-null scale unless CreateDefaultScale
        // itself returns null.
        SetCalcerLiteral(ScaleProperty, false, scale);

        chainedParts = isChained;
        // ShowOptions is forced to false only when isNotInXml is true; otherwise the value set up
        // by the base constructor is kept.
        if (isNotInXml)
        {
            SetCalcerLiteral(CalcerBase.ShowOptions, false, false);
        }

        PrimaryOperand = new PlacementCalcer(this, GetToolCommand(), null, mz, pz, targetYZ1, targetYank1,
            false, true, false, null, false, false, 0d);

        // The two branches differ only in the tenth argument: the chained branch passes
        // PrimaryOperand and the other passes null. PrimaryOperand must therefore be assigned
        // before this point.
        if (isChained)
        {
            SecondaryOperand = new PlacementCalcer(this, GetToolCommand(), null, rx, ry, targetYZ2, targetYank2,
                false, true, false, PrimaryOperand, false, false, 0d);
        }
        else
        {
            SecondaryOperand = new PlacementCalcer(this, GetToolCommand(), null, rx, ry, targetYZ2, targetYank2,
                false, true, false, null, false, false, 0d);
        }

        // sourceItem is stored as given, with no null check.
        SetCalcerLiteral(SourceProperty, false, sourceItem);
        SetCalcerLiteral(LabelProperty, false, isChained);
        SetCalcerLiteral(CaptionProperty, false, false);
        // IsEnabledProperty is a TypedValueNode, so it stores the double enabledValue rather than
        // a bool.
        SetCalcerLiteral(IsEnabledProperty, false, enabledValue);
        // Starts ChoiceProperty as an empty SerializedLoadCase array, which satisfies that
        // property's declared IList type.
        SetCalcerLiteral(ChoiceProperty, false, new SerializedLoadCase[0]);

        // Runs last so the bindings see every literal and both operands already in place. The
        // object is passed as a one-element SceneObject array, together with the main window's
        // MBuilding.
        GetToolCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[] { this });
    }

    /// <summary>
    /// Each CalcerProperty pairs a CalcerDescriptor, whose ResourceKey has 11 as its first
    /// argument, with a declared value type. The TypedValueNode fields further down use 12 there
    /// and take an AnnotationToolCommand member instead of a type. Static initializers complete
    /// before the first instance is built, so the constructor can rely on these fields.
    /// </summary>
    internal static readonly CalcerProperty SourceProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662025)), StringDecoder.GetString(994658923), StringDecoder.GetString(994764356), StringDecoder.GetString(994667459), null),
        typeof(NamedItem3), null, false, false);

    internal static readonly CalcerProperty Index = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662050)), StringDecoder.GetString(994662743), StringDecoder.GetString(994662756), StringDecoder.GetString(994667459), null),
        typeof(EntityRecord), null, false, false);

    internal static readonly CalcerProperty RatioProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662677)), StringDecoder.GetString(994672377), string.Empty, StringDecoder.GetString(994667459), null),
        typeof(CalcerKeys), null, false, false);

    internal static readonly CalcerProperty MinimumProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662862)), StringDecoder.GetString(994662883), string.Empty, StringDecoder.GetString(994667459), null),
        typeof(CalcerKeys), null, false, false);

    internal static readonly CalcerProperty ExtentProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662787)), StringDecoder.GetString(994662836), string.Empty, StringDecoder.GetString(994667459), null),
        typeof(ArcRecord), null, false, false);

    internal static readonly CalcerProperty ScaleProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662465)), StringDecoder.GetString(994662522), string.Empty, StringDecoder.GetString(994667459), null),
        typeof(DynamicResult16), null, false, false);

    /// <summary>
    /// This node is built with AnnotationToolCommand.Paired, while IsVisibleProperty below uses
    /// DefaultUnit; most other TypedValueNode fields use Standard.
    /// </summary>
    internal static readonly TypedValueNode IsEnabledProperty = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994662429)), StringDecoder.GetString(994672309), string.Empty, StringDecoder.GetString(994667459), null),
        AnnotationToolCommand.Paired, null, null);

    internal static readonly TypedValueNode IsVisibleProperty = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994662454)), StringDecoder.GetString(994662635), string.Empty, StringDecoder.GetString(994667459), null),
        AnnotationToolCommand.DefaultUnit, null, null);

    internal static readonly CalcerProperty StretchProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662641)), StringDecoder.GetString(994662570), string.Empty, StringDecoder.GetString(994667459), null),
        typeof(ChoiceParameter), null, false, false);

    internal static readonly CalcerProperty OffsetProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662576)), StringDecoder.GetString(994738433), string.Empty, StringDecoder.GetString(994667459), null),
        typeof(DynamicResult21), null, false, false);

    internal static readonly CalcerProperty Displacement = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994663269)), StringDecoder.GetString(994663198), StringDecoder.GetString(994663208), StringDecoder.GetString(994801312), null),
        typeof(ToggleState), null, false, false);

    internal static readonly CalcerProperty Rotation = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994663419)), StringDecoder.GetString(994672377), StringDecoder.GetString(994663340), StringDecoder.GetString(994667459), null),
        typeof(StateHolder2), null, false, false);

    internal static readonly CalcerProperty TagProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994662981)), StringDecoder.GetString(994663038), string.Empty, StringDecoder.GetString(994802098), null),
        typeof(DynamicResult19), null, false, false);

    internal static readonly TypedValueNode SpacingProperty = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994662941)), StringDecoder.GetString(994662966), string.Empty, StringDecoder.GetString(994802098), null),
        AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode HeaderProperty = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994663132)), StringDecoder.GetString(994663153), string.Empty, StringDecoder.GetString(994802098), null),
        AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode Weight = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994663071)), StringDecoder.GetString(994663088), StringDecoder.GetString(994663771), StringDecoder.GetString(994667459), null),
        AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode Pattern = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994663688)), StringDecoder.GetString(994663741), StringDecoder.GetString(994663892), StringDecoder.GetString(994802098), null),
        AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode Color = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994663906)), StringDecoder.GetString(994663831), StringDecoder.GetString(994663498), StringDecoder.GetString(994802098), null),
        AnnotationToolCommand.Standard, null, null);

    internal static readonly CalcerProperty Direction = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994663507)), StringDecoder.GetString(994663428), StringDecoder.GetString(994663475), StringDecoder.GetString(994802098), null),
        typeof(OffsetSpec), null, false, false);

    internal static readonly CalcerProperty DisplayProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994663647)), StringDecoder.GetString(994663664), string.Empty, StringDecoder.GetString(994802098), null),
        typeof(CurveDefinition), null, false, false);

    internal static readonly TypedValueNode GlyphProperty = new TypedValueNode(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994663583)), StringDecoder.GetString(994663600), string.Empty, StringDecoder.GetString(994802098), null),
        AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// The only descriptor here with string.Empty in both of the last two string slots; it is typed
    /// as bool and holds the isChained flag.
    /// </summary>
    internal static readonly CalcerProperty LabelProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994664258)), StringDecoder.GetString(994664311), string.Empty, string.Empty, null),
        typeof(bool), null, false, false);

    internal static readonly CalcerProperty CaptionProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994664199)), StringDecoder.GetString(994664248), StringDecoder.GetString(994664384), StringDecoder.GetString(994664357), null),
        typeof(bool), null, false, false);

    internal static readonly CalcerProperty CommandProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994664004)), StringDecoder.GetString(994664057), StringDecoder.GetString(994663959), StringDecoder.GetString(994664357), null),
        typeof(CommandDescriptor), null, false, false);

    internal static readonly CalcerProperty ParameterProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994664128)), StringDecoder.GetString(994664181), StringDecoder.GetString(994664086), StringDecoder.GetString(994664357), null),
        typeof(CommandDescriptor), null, false, false);

    internal static readonly CalcerProperty TargetProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994648391)), StringDecoder.GetString(994648440), StringDecoder.GetString(994648342), StringDecoder.GetString(994664357), null),
        typeof(CommandDescriptor), null, false, false);

    /// <summary>
    /// The only property whose two trailing flags are true, and the only one typed as IList.
    /// </summary>
    internal static readonly CalcerProperty ChoiceProperty = new CalcerProperty(typeof(NodeMerger),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994648539)), StringDecoder.GetString(994745018), StringDecoder.GetString(994656631), StringDecoder.GetString(994667459), null),
        typeof(IList), null, true, true);

    /// <summary>
    /// Passes Displacement as both property arguments and asks for a left-aligned row with
    /// ColumnMode.Default. CreateRotationItem differs only in the property it passes.
    /// </summary>
    internal AlignmentProperty CreateDisplacementItem()
    {
        return AlignmentProperty.GetOrCreate(Displacement, Displacement, this, false, true, ColumnMode.Default,
            false, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, true, null, false,
            System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateRotationItem()
    {
        return AlignmentProperty.GetOrCreate(Rotation, Rotation, this, false, true, ColumnMode.Default,
            false, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, true, null, false,
            System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Weight, Pattern and Color rows share the same arguments, with ColumnMode.Full and true in
    /// the eighth slot; only the property passed twice changes between them.
    /// </summary>
    internal DoublePropertyItem CreateWeightItem()
    {
        return DoublePropertyItem.GetOrCreate(Weight, Weight, this, false, true, ColumnMode.Full,
            false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreatePatternItem()
    {
        return DoublePropertyItem.GetOrCreate(Pattern, Pattern, this, false, true, ColumnMode.Full,
            false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreateColorItem()
    {
        return DoublePropertyItem.GetOrCreate(Color, Color, this, false, true, ColumnMode.Full,
            false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// OffsetSpec.GetValues() supplies the list of choices for this row. Unlike the other
    /// factories, it also passes a leading false, a true flag and an extra decoded string before
    /// the button style.
    /// </summary>
    internal CalcItem<OffsetSpec> CreateDirectionItem()
    {
        return CalcItem<OffsetSpec>.GetOrCreate(false, Direction, Direction, this, false, true, OffsetSpec.GetValues(),
            ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTexts, true,
            StringDecoder.GetString(994648460), ButtonStyle.Flat, null, false, null);
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        // Sets every cached value back to the -1 starting value; without this step they would read
        // 0 after deserialization.
        cachedLeftOffset = -1d;
        cachedRightOffset = -1d;
        cachedTopOffset = -1d;
        cachedBottomOffset = -1d;
        cachedStartLength = -1d;
        cachedEndLength = -1d;
        cachedSpanLength = -1d;
    }

    /// <summary>
    /// Explicit ISDD member that forwards to the internal GetSegment with the same arguments.
    /// </summary>
    Segment2D ISDD.GetSegment(FrameAnalysis bt, bool nx)
    {
        return GetSegment(bt, nx);
    }

    /// <summary>
    /// Builds each point from one endpoint's ComputeOffsetX and ComputeOffsetY, passing the same
    /// analysis and flag to both. The start endpoint gives the first point and the end endpoint the
    /// second, so swapping them reverses the segment's direction. Each endpoint getter is called
    /// twice.
    /// </summary>
    internal Segment2D GetSegment(FrameAnalysis b, bool e)
    {
        var s = new Point2D(GetStartEndpoint().ComputeOffsetX(b, e), GetStartEndpoint().ComputeOffsetY(b, e));
        var ss = new Point2D(GetEndEndpoint().ComputeOffsetX(b, e), GetEndEndpoint().ComputeOffsetY(b, e));
        return new Segment2D(s, ss);
    }

    /// <summary>
    /// Reports the element returned by GetSourceInfo as the ISDD element.
    /// </summary>
    BuildingElement ISDD.GetElement()
    {
        return GetSourceInfo();
    }
}
