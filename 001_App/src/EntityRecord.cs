/*
 * Defines an abstract record whose editable values live in keyed calculator slots held by the base
 * class, and builds a property panel and a profile entry from them. The constructor seeds every
 * slot with a starting value before anything reads it: the caption comes from the model-path
 * argument, width and height start at 0.0 and the other numeric slots start at 1.0. AddCalcers
 * turns those keys into editor rows through the Create methods. Whether the ten extra numeric rows
 * appear depends on the protected IsReady flag. CreateMeasurement later reads the caption, width
 * and height slots back through the building's conversion call to build a ProfileItem.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using CSiAPIv1;
using static PrilaFens.WinMain;
using Fluent;
using System.Windows;
using MathNet.Symbolics;
using Dialogs;

[Serializable]
internal abstract partial class EntityRecord : CalcerBase
{
    /// <summary>
    /// Controls whether AddCalcers adds the ten extra numeric editors. They are added only while
    /// this is false. The constructor sets it to true, so a subclass must clear it for those rows
    /// to appear.
    /// </summary>
    protected bool IsReady;
    /// <summary>
    /// Set once in the constructor and only read by IsRootItem.
    /// </summary>
    readonly bool writeOnRun;

    /// <summary>
    /// The base receives a host array with exactly one element, the key returned by
    /// etabs.GetKey06(). The static key fields used below are already initialized here, because
    /// static initializers run before any instance constructor.
    /// </summary>
    internal EntityRecord(Project _parent, AnnotationToolCommand etabs, string _userModelPath, LoadMode2 _units, bool writeOnRun = true)
        : base(_parent, etabs, new ICalcerHost[] { etabs.GetKey06() })
    {
        this.writeOnRun = writeOnRun;
        this.IsReady = true;
        // The caption is stored under ItemCountKey, and GetCaption and SetCaption read and write
        // that same slot.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, _userModelPath);
        SetCalcerLiteral(HandlerCalcer, false, new CalcerHandler(_units));
        // Width and height start at 0.0, while the eight slots that follow start at 1.0.
        SetCalcerLiteral(WidthCalcer, false, 0.0d);
        SetCalcerLiteral(HeightCalcer, false, 0.0d);
        SetCalcerLiteral(LeftCalcer, false, 1.0d);
        SetCalcerLiteral(TopCalcer, false, 1.0d);
        SetCalcerLiteral(RightCalcer, false, 1.0d);
        SetCalcerLiteral(BottomCalcer, false, 1.0d);
        SetCalcerLiteral(OffsetCalcer, false, 1.0d);
        SetCalcerLiteral(ScaleCalcer, false, 1.0d);
        SetCalcerLiteral(RatioCalcer, false, 1.0d);
        SetCalcerLiteral(AngleCalcer, false, 1.0d);
        SetCalcerLiteral(OpacityCalcer, false, 1.0d);
        SetCalcerLiteral(VisibilityCalcer, false, 1.0d);
        // The CalcerInitializer is constructed for its effect on this record, and the instance is
        // not kept.
        new CalcerInitializer(GetCalcer(CalcerBase.MODEL_IN_TRANSLATION, false), CalcerBase.MODEL_IN_TRANSLATION, this);
        // Seeds the children slot with an empty array, so readers get an empty sequence instead of
        // null.
        SetCalcerLiteral(ChildrenCalcer, false, new System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>[0]);
        SetCalcerLiteral(CalcerKeys2.ModelPathKey, false, AnnotationToolCommand.GetDefaultValue());
    }

    /// <summary>
    /// Each key ties a slot to the EntityRecord type through a descriptor. This one types its slot
    /// as CalcerHandler, which matches the value the constructor stores.
    /// </summary>
    internal static readonly CalcerKey HandlerCalcer = new CalcerKey(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994626769)), StringDecoder.GetString(994626698), StringDecoder.GetString(994626711), StringDecoder.GetString(994672255), null), typeof(CalcerHandler), null, false, false);
    /// <summary>
    /// The TypedValueNode keys from here to VisibilityCalcer back the numeric editors that the
    /// Create methods build. The first three use the Standard or Stacked mode, and the rest use
    /// Standard2.
    /// </summary>
    internal static readonly TypedValueNode CaptionCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994626742)), StringDecoder.GetString(994810866), StringDecoder.GetString(994749112), StringDecoder.GetString(994672255), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode WidthCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627435)), StringDecoder.GetString(994727031), StringDecoder.GetString(994659704), StringDecoder.GetString(994672255), null), AnnotationToolCommand.Stacked, null, null);
    internal static readonly TypedValueNode HeightCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627356)), StringDecoder.GetString(994659801), StringDecoder.GetString(994659828), StringDecoder.GetString(994672255), null), AnnotationToolCommand.Stacked, null, null);
    internal static readonly TypedValueNode LeftCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627377)), StringDecoder.GetString(994636085), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode TopCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627475)), StringDecoder.GetString(994636192), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode RightCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627140)), StringDecoder.GetString(994635896), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode BottomCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627193)), StringDecoder.GetString(994635824), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode OffsetCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627090)), StringDecoder.GetString(994635913), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode ScaleCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627271)), StringDecoder.GetString(994636614), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode RatioCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627320)), StringDecoder.GetString(994636575), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode AngleCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627245)), StringDecoder.GetString(994636762), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode OpacityCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627910)), StringDecoder.GetString(994753942), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode VisibilityCalcer = new TypedValueNode(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627963)), StringDecoder.GetString(994654948), string.Empty, StringDecoder.GetString(994627562), null), AnnotationToolCommand.Standard2, null, null);
    /// <summary>
    /// No method shown here reads or writes this string-typed key.
    /// </summary>
    internal static readonly CalcerKey TitleCalcer = new CalcerKey(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994627884)), StringDecoder.GetString(994659339), string.Empty, string.Empty, null), typeof(string), null, false, false);
    /// <summary>
    /// The slot's type is a sequence of sequences of (string, object[]) tuples, the same shape
    /// GetSubItems returns.
    /// </summary>
    internal static readonly CalcerKey ChildrenCalcer = new CalcerKey(typeof(EntityRecord), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994628033)), StringDecoder.GetString(994659530), string.Empty, string.Empty, null), typeof(System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>), null, false, false);

    /// <summary>
    /// Returns the writeOnRun value passed to the constructor, which defaults to true.
    /// </summary>
    internal bool IsRootItem()
    {
        return writeOnRun;
    }

    public override bool IsSupported()
    {
        return true;
    }

    /// <summary>
    /// Builds the editor list in a fixed order: the base entries first, then the header and summary
    /// rows, then the optional block, and the total row last.
    /// </summary>
    protected override void AddCalcers(System.Collections.Generic.Dictionary<object, CalcerEntry> children)
    {
        base.AddCalcers(children);
        AddCalcer(CreateHeaderCalcer());
        AddCalcer(CreateSummaryCalcer());
        // With the constructor's IsReady of true, only the header, summary and total rows are
        // added.
        if (!IsReady)
        {
            AddCalcer(CreateWidthCalcer());
            AddCalcer(CreateHeightCalcer());
            AddCalcer(CreateLeftCalcer());
            AddCalcer(CreateTopCalcer());
            AddCalcer(CreateRightCalcer());
            AddCalcer(CreateBottomCalcer());
            AddCalcer(CreateOffsetCalcer());
            AddCalcer(CreateScaleCalcer());
            AddCalcer(CreateRatioCalcer());
            AddCalcer(CreateAngleCalcer());
        }
        AddCalcer(CreateTotalCalcer());
    }

    /// <summary>
    /// The default returns a new empty list on every call. Subclasses can override it to supply
    /// nested rows.
    /// </summary>
    internal virtual System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>> GetSubItems(RegionBuilder2 _builder, FrameAnalysis _analysis)
    {
        return new List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
    }

    internal string GetCaption()
    {
        // Returns whatever is in the caption slot, which is the constructor's model-path argument
        // until SetCaption replaces it.
        return GetValue(CalcerKeys2.ItemCountKey);
    }

    internal void SetCaption(string _value)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, _value);
    }

    internal AlignmentProperty CreateHeaderCalcer()
    {
        // The header row shows the caption slot as a label control aligned to the left.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.LABEL_CONTROL, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateSummaryCalcer()
    {
        // The summary row edits CaptionCalcer, whose converted value CreateMeasurement later uses
        // as its divider.
        return DoublePropertyItem.GetOrCreate(CaptionCalcer, CaptionCalcer, this, false, true, ColumnMode.FULL_ASYMMETRIC_HEIGHT, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateTotalCalcer()
    {
        // This row binds WidthCalcer and passes true as the fourth argument, where the summary row
        // passes false.
        return DoublePropertyItem.GetOrCreate(WidthCalcer, WidthCalcer, this, true, true, ColumnMode.FULL_ASYMMETRIC_HEIGHT, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateWidthCalcer()
    {
        // Each method from here to CreateAngleCalcer binds one of the Standard2 keys, passing
        // IsReady as the fourth argument. When AddCalcers calls these methods, IsReady is false,
        // so that argument is false.
        return DoublePropertyItem.GetOrCreate(LeftCalcer, LeftCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateHeightCalcer()
    {
        return DoublePropertyItem.GetOrCreate(TopCalcer, TopCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateLeftCalcer()
    {
        return DoublePropertyItem.GetOrCreate(RightCalcer, RightCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateTopCalcer()
    {
        return DoublePropertyItem.GetOrCreate(BottomCalcer, BottomCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateRightCalcer()
    {
        return DoublePropertyItem.GetOrCreate(OffsetCalcer, OffsetCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateBottomCalcer()
    {
        return DoublePropertyItem.GetOrCreate(ScaleCalcer, ScaleCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateOffsetCalcer()
    {
        return DoublePropertyItem.GetOrCreate(RatioCalcer, RatioCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateScaleCalcer()
    {
        return DoublePropertyItem.GetOrCreate(AngleCalcer, AngleCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateRatioCalcer()
    {
        return DoublePropertyItem.GetOrCreate(OpacityCalcer, OpacityCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    internal DoublePropertyItem CreateAngleCalcer()
    {
        return DoublePropertyItem.GetOrCreate(VisibilityCalcer, VisibilityCalcer, this, IsReady, true, ColumnMode.LABEL_CONTROL, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle._LARGE, null, false, null);
    }

    /// <summary>
    /// The default yields an empty array for any host. Subclasses can override it to add extra
    /// property bags.
    /// </summary>
    internal virtual System.Collections.Generic.IEnumerable<PropertyBag> GetExtraItems(ICalcerHost _host)
    {
        return new PropertyBag[0];
    }

    /// <summary>
    /// Builds the profile entry from the caption and from converted values of the CaptionCalcer and
    /// WidthCalcer slots.
    /// </summary>
    internal virtual ProfileItem CreateMeasurement()
    {
        string userModelPath = GetCaption();
        // The caption is compared case-insensitively against two fixed strings. A match returns
        // early with a fixed size of 20, -1 for both numeric fields, and an empty color.
        if (userModelPath.ToLower() == StringDecoder.GetString(994825198).ToLower() || userModelPath.ToLower() == StringDecoder.GetString(994825215).ToLower())
            return new ProfileItem(0.0, StringDecoder.GetString(994661004) + userModelPath, 20d, -1, -1, System.Drawing.Color.Empty);
        // A non-null, non-empty result from GetCaptionOrName replaces the caption for the later
        // entries.
        string _formattedPath = GetCaptionOrName();
        if (_formattedPath != null && _formattedPath != string.Empty)
            userModelPath = _formattedPath;
        // This converted value is the divider for the fourth ProfileItem argument in the
        // CancelCaseCommand case.
        double _DIVIDER = PrilaFens.WinMain.MBuilding.ApplyConversions(this, new CalcerKey[] { CaptionCalcer });
        double _profileMeasurement = PrilaFens.WinMain.MBuilding.ApplyConversions(this, new CalcerKey[] { WidthCalcer });
        // This opaque mid-gray is used only for records that are not a CancelCaseCommand.
        var _braceColor = System.Drawing.Color.FromArgb(255, 150, 150, 150);
        // For a CancelCaseCommand, the folder's tag replaces the text and its color replaces the
        // gray.
        if (this is CancelCaseCommand ws)
        {
            TileStyle _folder = PrilaFens.WinMain.MBuilding.ApplyConversions(ws, new CalcerKey[] { CancelCaseCommand.MODEL_DEFINED_LOAD_FOLDER });
            userModelPath = _folder.GetTag();
            // When the folder is visible the fourth value is -1. Otherwise it is measurement ×
            // 1,000,000 ÷ divider: with a measurement of 0.5 and a divider of 2, that gives
            // 250000, and the fifth value is 0.5 × 10000 = 5000. A divider of 0 gives infinity or
            // NaN under double arithmetic instead of throwing.
            return new ProfileItem(0.0d, userModelPath, _DIVIDER, _folder.IsVisible() ? -1 : _profileMeasurement * 1000000 / _DIVIDER, _profileMeasurement * 10000, _folder.GetColor());
        }

        // Other records keep the prefixed caption text and -1 for the fourth value, using the same
        // ×10000 fifth value and the gray color.
        return new ProfileItem(0.0, StringDecoder.GetString(994661004) + userModelPath, _DIVIDER, -1, _profileMeasurement * 10000, _braceColor);
    }
}
