/*
 * Defines a node that registers a fixed set of calculation values under static keys and seeds them
 * with literal defaults. These include a design type, an interaction type, a ratio, section and
 * reinforcement choices, flags, floor values, factors and eight resistance factors. The
 * constructor's m flag chooses the extra setup. With m true it writes shape, floor, option, axis,
 * factor and resistance literals; with m false it writes a count record and builds two linked
 * sheet layouts. Later, EnsureDefaults refills missing common items, ApplyMetadata turns the keys
 * into property editor items through the Create methods, and ApplyValues adds another linked sheet
 * layout under the parent. Values are written with SetCalcerLiteral and read back through the same
 * static key objects.
 */
using ETABSv1;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

[Serializable]
internal sealed partial class DesignCodeKind : CurveSourceBase {
    /// <summary>
    /// Assigned only in the constructor's m-false branch and then passed as the link target to each
    /// later SheetLayout built here. Because it is readonly, it stays null for instances
    /// constructed with m true.
    /// </summary>
    private readonly SheetLayout designLayout;
    /// <summary>
    /// Guards the one-time overwrite of the two floor values in EnsureDefaults. That block runs
    /// only while this is false, then sets it to true, so the overwrite happens at most once per
    /// instance.
    /// </summary>
    private bool floorDefaultsApplied;
    /// <summary>
    /// Passes b, e, i and p to the base. m is used only in this constructor. The literals written
    /// before the first m check exist on every instance, whichever branch runs afterwards.
    /// </summary>
    internal DesignCodeKind(CalcerNode b, AnnotationToolCommand e, string i, bool m, params Dialogs.ICalcerHost[] p) : base(b, e, i, p) {
        floorDefaultsApplied = true;
        // The LayerLink is built for the section node that GetNode returns (with false as its
        // second argument), under the same key, and is not stored in a field.
        new LayerLink(GetNode(DimensionLayer.SectionKey, false), DimensionLayer.SectionKey);
        // The constructor seeds ShearZone.Secondary here. EnsureDefaults writes ShearZone.Primary
        // only when the item is missing, so it never replaces this value.
        SetCalcerLiteral(DesignTypeKey, false, new FrameDesignType(ShearZone.Secondary));
        // Seeded with InteractionKind.Standard. EnsureDefaults writes InteractionKind.Alternate
        // only if the item is absent.
        SetCalcerLiteral(InteractionTypeKey, false, new InteractionType(InteractionKind.Standard));
        // The ratio starts at 30, the same value EnsureDefaults restores when the item is missing.
        SetCalcerLiteral(RatioKey, false, 30d);
        SetCalcerLiteral(ColumnSectionKey, false, new ColumnSection2(ColumnShape.Rectangular));
        SetCalcerLiteral(BeamSectionKey, false, new BeamReinforcement(LiteralKindD.Default));
        SetCalcerLiteral(ResultKey, false, new ResultWriter(LiteralKindE.None));
        // Both check flags start false, matching the values EnsureDefaults would restore.
        SetCalcerLiteral(CheckFlagAKey, false, false);
        SetCalcerLiteral(CheckFlagBKey, false, false);
        // Only instances built with m false receive a count record, and it uses
        // IndexOrigin.OneBased.
        if(!m) {
            SetCalcerLiteral(CountKey, false, new CountRecord(IndexOrigin.OneBased));
        }
        // None of the literals in this branch are written when m is false. Of them, EnsureDefaults
        // restores only OptionFlagBKey unconditionally, and the two floor values only under its
        // flag.
        if(m) {
            SetCalcerLiteral(DimensionLayer.ShapeKey, false, new ShapeWrapper(ShapeKind.Custom));
            // Both floor values are stored as int literals, 72 and 33, the same pair
            // EnsureDefaults writes.
            SetCalcerLiteral(FloorValueAKey, false, 72);
            SetCalcerLiteral(FloorValueBKey, false, 33);
            SetCalcerLiteral(OptionFlagAKey, false, true);
            SetCalcerLiteral(OptionFlagBKey, false, true);
            // The axis choice starts as AxisKind2.All.
            SetCalcerLiteral(AxisKey, false, new AxisWrapper(AxisKind2.All));
            // The three factors start at 3, 1 and 0.5, in the order A, B, C.
            SetCalcerLiteral(FactorAKey, false, 3d);
            SetCalcerLiteral(FactorBKey, false, 1d);
            SetCalcerLiteral(FactorCKey, false, 0.5);
            SetCalcerLiteral(OptionFlagCKey, false, false);
            // In key order, the eight resistance factors start at 0.9, 0.65, 0.75, 0.75, 0.6,
            // 0.85, 0.75 and 1.
            SetCalcerLiteral(ResistanceFactor1Key, false, 0.9);
            SetCalcerLiteral(ResistanceFactor2Key, false, 0.65);
            SetCalcerLiteral(ResistanceFactor3Key, false, 0.75);
            SetCalcerLiteral(ResistanceFactor4Key, false, 0.75);
            SetCalcerLiteral(ResistanceFactor5Key, false, 0.6);
            SetCalcerLiteral(ResistanceFactor6Key, false, 0.85);
            SetCalcerLiteral(ResistanceFactor7Key, false, 0.75);
            SetCalcerLiteral(ResistanceFactor8Key, false, 1d);
        }
        else {
            // This first layout is built on this node with true as its last argument and kept in
            // designLayout. The assignment must come before the next line, which passes
            // designLayout as its link.
            designLayout = new SheetLayout(this, GetCommand(), StringDecoder.GetString(994692371), this, true);
            // The second layout goes under ParentNode with false and designLayout as its final
            // arguments, and no reference to it is kept here.
            new SheetLayout(ParentNode, GetCommand(), StringDecoder.GetString(994692388), this, false, designLayout);
        }
    }

    /// <summary>
    /// Each key records the owning type, a descriptor built from decoded string ids, and either a
    /// value type (CalcerKey) or a command mode (TypedValueNode). Every CalcerKey here uses
    /// resource group 11, and every TypedValueNode uses 12.
    /// </summary>
    internal static readonly CalcerKey DesignTypeKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994681467)), StringDecoder.GetString(994821839), StringDecoder.GetString(994695699), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(FrameDesignType), null, false, false);
    internal static readonly CalcerKey InteractionTypeKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994681557)), StringDecoder.GetString(994821878), StringDecoder.GetString(994681486), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(InteractionType), null, false, false);
    /// <summary>
    /// RatioKey uses AnnotationToolCommand.Paired. The floor keys use Literal, and the factor keys
    /// use Standard2.
    /// </summary>
    internal static readonly TypedValueNode RatioKey = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994681517)), StringDecoder.GetString(994682182), StringDecoder.GetString(994682135), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Paired, null, null);
    /// <summary>
    /// ColumnSectionKey, BeamSectionKey and ResultKey share one resource string id. They differ in
    /// their descriptor texts and value types.
    /// </summary>
    internal static readonly CalcerKey ColumnSectionKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994682175)), StringDecoder.GetString(994682320), StringDecoder.GetString(994682277), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(ColumnSection2), null, false, false);
    internal static readonly CalcerKey BeamSectionKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994682175)), StringDecoder.GetString(994821823), StringDecoder.GetString(994682294), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(BeamReinforcement), null, false, false);
    internal static readonly CalcerKey ResultKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994682175)), StringDecoder.GetString(994681951), StringDecoder.GetString(994681874), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(ResultWriter), null, false, false);
    /// <summary>
    /// The three check flag keys are plain bool CalcerKeys that share the same fourth descriptor
    /// string as the keys above them.
    /// </summary>
    internal static readonly CalcerKey CheckFlagAKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994681919)), StringDecoder.GetString(994822526), StringDecoder.GetString(994682064), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey CheckFlagBKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994681994)), StringDecoder.GetString(994822593), StringDecoder.GetString(994747687), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey CheckFlagCKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994682047)), StringDecoder.GetString(994682704), StringDecoder.GetString(994682875), StringDecoder.GetString(994681388), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    /// <summary>
    /// From CountKey on, descriptors use a different fourth string id, and all but OptionFlagBKey
    /// repeat one id for their second and third strings. These keys cover the values the
    /// constructor writes only in one of its m branches.
    /// </summary>
    internal static readonly CalcerKey CountKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994682778)), StringDecoder.GetString(994695681), StringDecoder.GetString(994695681), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), typeof(CountRecord), null, false, false);
    /// <summary>
    /// FloorValueAKey and FloorValueBKey use AnnotationToolCommand.Literal as their mode.
    /// </summary>
    internal static readonly TypedValueNode FloorValueAKey = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994682398)), StringDecoder.GetString(994682419), StringDecoder.GetString(994682419), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode FloorValueBKey = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994682604)), StringDecoder.GetString(994682497), StringDecoder.GetString(994682497), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Literal, null, null);
    internal static readonly CalcerKey OptionFlagAKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994682530)), StringDecoder.GetString(994683223), StringDecoder.GetString(994683223), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey OptionFlagBKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994683251)), StringDecoder.GetString(994683172), StringDecoder.GetString(994683331), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey AxisKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994683308)), StringDecoder.GetString(994682945), StringDecoder.GetString(994682945), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), typeof(AxisWrapper), null, false, false);
    /// <summary>
    /// Each factor key and resistance-factor key below uses AnnotationToolCommand.Standard2.
    /// </summary>
    internal static readonly TypedValueNode FactorAKey = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994682983)), StringDecoder.GetString(994682904), StringDecoder.GetString(994682904), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode FactorBKey = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994682941)), StringDecoder.GetString(994683094), StringDecoder.GetString(994683094), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode FactorCKey = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683134)), StringDecoder.GetString(994683027), StringDecoder.GetString(994683027), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly CalcerKey OptionFlagCKey = new CalcerKey(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994683067)), StringDecoder.GetString(994683756), StringDecoder.GetString(994683756), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    /// <summary>
    /// ResistanceFactor1Key through ResistanceFactor8Key differ only in their resource and
    /// descriptor string ids.
    /// </summary>
    internal static readonly TypedValueNode ResistanceFactor1Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683760)), StringDecoder.GetString(994683685), StringDecoder.GetString(994683685), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor2Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683850)), StringDecoder.GetString(994683903), StringDecoder.GetString(994683903), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor3Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683799)), StringDecoder.GetString(994683464), StringDecoder.GetString(994683464), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor4Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683490)), StringDecoder.GetString(994683415), StringDecoder.GetString(994683415), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor5Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683446)), StringDecoder.GetString(994683627), StringDecoder.GetString(994683627), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor6Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994683533)), StringDecoder.GetString(994683558), StringDecoder.GetString(994683558), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor7Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994684238)), StringDecoder.GetString(994692129), StringDecoder.GetString(994692129), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ResistanceFactor8Key = new TypedValueNode(typeof(DesignCodeKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994684259)), StringDecoder.GetString(994684180), StringDecoder.GetString(994684180), StringDecoder.GetString(994682447), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);

    /// <summary>
    /// Runs the base first, then writes a literal for each common key that HasItem reports absent,
    /// so existing values are left as they are. Keys seeded only in the m-true branch are not
    /// refilled here, apart from OptionFlagBKey and the guarded floor values.
    /// </summary>
    internal override void EnsureDefaults() {
        base.EnsureDefaults();
        // A missing design type is filled with ShearZone.Primary.
        if(!HasItem(DesignTypeKey)) {
            SetCalcerLiteral(DesignTypeKey, false, new FrameDesignType(ShearZone.Primary));
        }
        // A missing interaction type is filled with InteractionKind.Alternate.
        if(!HasItem(InteractionTypeKey)) {
            SetCalcerLiteral(InteractionTypeKey, false, new InteractionType(InteractionKind.Alternate));
        }
        if(!HasItem(RatioKey)) {
            SetCalcerLiteral(RatioKey, false, 30d);
        }
        if(!HasItem(ColumnSectionKey)) {
            SetCalcerLiteral(ColumnSectionKey, false, new ColumnSection2(ColumnShape.Rectangular));
        }
        if(!HasItem(BeamSectionKey)) {
            SetCalcerLiteral(BeamSectionKey, false, new BeamReinforcement(LiteralKindD.Default));
        }
        if(!HasItem(ResultKey)) {
            SetCalcerLiteral(ResultKey, false, new ResultWriter(LiteralKindE.None));
        }
        if(!HasItem(CheckFlagAKey)) {
            SetCalcerLiteral(CheckFlagAKey, false, false);
        }
        if(!HasItem(CheckFlagBKey)) {
            SetCalcerLiteral(CheckFlagBKey, false, false);
        }
        // This check does not look at m, so OptionFlagBKey is written as true even on instances
        // whose constructor skipped it.
        if(!HasItem(OptionFlagBKey)) {
            SetCalcerLiteral(OptionFlagBKey, false, true);
        }
        // Uses ContainsItem rather than HasItem and writes both floor values whenever the flag is
        // false and the item is present, replacing whatever is stored. For example, with the flag
        // false and FloorValueAKey holding 50, the values become 72 and 33 and the flag turns
        // true, so a later call leaves them alone.
        if(!floorDefaultsApplied && ContainsItem(FloorValueAKey)) {
            SetCalcerLiteral(FloorValueAKey, false, 72);
            SetCalcerLiteral(FloorValueBKey, false, 33);
            floorDefaultsApplied = true;
        }
    }
    /// <summary>
    /// Lets the base process b first, then adds one editor item per Create method. The call order
    /// here is the order the items are added, and the column section item comes before the
    /// interaction type item.
    /// </summary>
    protected override void ApplyMetadata(Dictionary<object, Dialogs.IPropertyItem> b) {
        base.ApplyMetadata(b);
        AddItem(CreateDesignTypeItem());
        AddItem(CreateColumnSectionItem());
        AddItem(CreateInteractionTypeItem());
        AddItem(CreateRatioItem());
        AddItem(CreateBeamSectionItem());
        AddItem(CreateResultItem());
        AddItem(CreateCheckFlagAItem());
        AddItem(CreateCheckFlagBItem());
        // The count item is added on every instance, including those whose constructor wrote no
        // CountKey literal.
        AddItem(CreateCountItem());
        AddItem(CreateFloorValueAItem());
        AddItem(CreateFloorValueBItem());
        AddItem(CreateOptionFlagAItem());
        AddItem(CreateOptionFlagBItem());
        // The axis, factor and resistance items are added on every instance, whichever constructor
        // branch seeded their keys.
        AddItem(CreateAxisItem());
        AddItem(CreateFactorBItem());
        AddItem(CreateFactorCItem());
        AddItem(CreateResistanceFactor1Item());
        AddItem(CreateResistanceFactor2Item());
        AddItem(CreateResistanceFactor3Item());
        AddItem(CreateResistanceFactor4Item());
        AddItem(CreateResistanceFactor5Item());
        AddItem(CreateResistanceFactor6Item());
        AddItem(CreateResistanceFactor7Item());
        AddItem(CreateResistanceFactor8Item());
    }
    /// <summary>
    /// Adds a sheet layout under ParentNode, linked to designLayout. Its name comes from
    /// GetUniqueName over the parent's items, starting from a decoded base string with 1 as the
    /// starting number, so repeated calls get distinct names.
    /// </summary>
    protected override void ApplyValues(System.Collections.IEnumerable b) {
        new SheetLayout(ParentNode, GetCommand(), AnnotationToolCommand.GetUniqueName((System.Collections.Generic.IEnumerable<object>)ParentNode, StringDecoder.GetString(994694120), 1, false, true, string.Empty), this, false, designLayout);
        // Opens a named group on the context and closes it at once, with nothing added in between.
        GetContext().OpenGroup(StringDecoder.GetString(994694141));
        GetContext().CloseGroup();
    }
    /// <summary>
    /// Each Create method returns GetOrCreate for its key, passing the key twice, this node, the
    /// context from GetContext and CaseTexts. Choice items also pass their type's GetValues list as
    /// the available options.
    /// </summary>
    internal CalcItem<FrameDesignType> CreateDesignTypeItem() {
        return CalcItem<FrameDesignType>.GetOrCreate(false, DesignTypeKey, DesignTypeKey, this, false, true, FrameDesignType.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Same argument pattern as the design type item, with the InteractionType values as its
    /// options.
    /// </summary>
    internal CalcItem<InteractionType> CreateInteractionTypeItem() {
        return CalcItem<InteractionType>.GetOrCreate(false, InteractionTypeKey, InteractionTypeKey, this, false, true, InteractionType.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Double items pass no options list and omit the leading false and the decoded string that the
    /// choice items pass. Otherwise their arguments match.
    /// </summary>
    internal DoublePropertyItem CreateRatioItem() {
        return DoublePropertyItem.GetOrCreate(RatioKey, RatioKey, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Same argument pattern as the other choice items, with ColumnSection2 values as options.
    /// </summary>
    internal CalcItem<ColumnSection2> CreateColumnSectionItem() {
        return CalcItem<ColumnSection2>.GetOrCreate(false, ColumnSectionKey, ColumnSectionKey, this, false, true, ColumnSection2.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Same argument pattern as the other choice items, with BeamReinforcement values as options.
    /// </summary>
    internal CalcItem<BeamReinforcement> CreateBeamSectionItem() {
        return CalcItem<BeamReinforcement>.GetOrCreate(false, BeamSectionKey, BeamSectionKey, this, false, true, BeamReinforcement.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// This item differs from the other choice items only by passing true as its fifth argument.
    /// </summary>
    internal CalcItem<ResultWriter> CreateResultItem() {
        return CalcItem<ResultWriter>.GetOrCreate(false, ResultKey, ResultKey, this, true, true, ResultWriter.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Check and option flags use AlignmentProperty in ColumnMode.Compact, left-aligned. They pass
    /// false in the slot just before GetContext, where the other items pass true.
    /// </summary>
    internal AlignmentProperty CreateCheckFlagAItem() {
        return AlignmentProperty.GetOrCreate(CheckFlagAKey, CheckFlagAKey, this, false, true, ColumnMode.Compact, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Built the same way as the first check flag item.
    /// </summary>
    internal AlignmentProperty CreateCheckFlagBItem() {
        return AlignmentProperty.GetOrCreate(CheckFlagBKey, CheckFlagBKey, this, false, true, ColumnMode.Compact, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Built with CountRecord values as options, even on instances where the constructor ran the
    /// m-true branch and wrote no count literal.
    /// </summary>
    internal CalcItem<CountRecord> CreateCountItem() {
        return CalcItem<CountRecord>.GetOrCreate(false, CountKey, CountKey, this, false, true, CountRecord.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// The floor value items use the same double-item arguments as the ratio.
    /// </summary>
    internal DoublePropertyItem CreateFloorValueAItem() {
        return DoublePropertyItem.GetOrCreate(FloorValueAKey, FloorValueAKey, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateFloorValueBItem() {
        return DoublePropertyItem.GetOrCreate(FloorValueBKey, FloorValueBKey, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// Option flags use the same compact, left-aligned AlignmentProperty setup as the check flags.
    /// </summary>
    internal AlignmentProperty CreateOptionFlagAItem() {
        return AlignmentProperty.GetOrCreate(OptionFlagAKey, OptionFlagAKey, this, false, true, ColumnMode.Compact, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateOptionFlagBItem() {
        return AlignmentProperty.GetOrCreate(OptionFlagBKey, OptionFlagBKey, this, false, true, ColumnMode.Compact, true, true, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// The axis item offers the AxisWrapper values, with the same choice-item arguments as the
    /// others.
    /// </summary>
    internal CalcItem<AxisWrapper> CreateAxisItem() {
        return CalcItem<AxisWrapper>.GetOrCreate(false, AxisKey, AxisKey, this, false, true, AxisWrapper.GetValues(), ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// The factor items share the double-item argument pattern, each bound to its own key.
    /// </summary>
    internal DoublePropertyItem CreateFactorBItem() {
        return DoublePropertyItem.GetOrCreate(FactorBKey, FactorBKey, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateFactorCItem() {
        return DoublePropertyItem.GetOrCreate(FactorCKey, FactorCKey, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// The resistance factor items are built the same way, one per key. ApplyMetadata adds them in
    /// key order, from 1 to 8.
    /// </summary>
    internal DoublePropertyItem CreateResistanceFactor1Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor1Key, ResistanceFactor1Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateResistanceFactor2Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor2Key, ResistanceFactor2Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateResistanceFactor3Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor3Key, ResistanceFactor3Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateResistanceFactor4Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor4Key, ResistanceFactor4Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateResistanceFactor5Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor5Key, ResistanceFactor5Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateResistanceFactor6Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor6Key, ResistanceFactor6Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    internal DoublePropertyItem CreateResistanceFactor7Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor7Key, ResistanceFactor7Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
    /// <summary>
    /// The eighth resistance factor item is the last one ApplyMetadata adds.
    /// </summary>
    internal DoublePropertyItem CreateResistanceFactor8Item() {
        return DoublePropertyItem.GetOrCreate(ResistanceFactor8Key, ResistanceFactor8Key, this, false, true, ColumnMode.Full, true, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
    }
}
