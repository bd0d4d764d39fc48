/*
 * Stores the values of one calculated node: a section, an active flag, a material, an orientation,
 * width, height and depth, and a sort-order value, plus two SortableRow groups of rows. The
 * constructor seeds literal values, builds both groups, attaches rule objects to the profile and
 * sort-order properties, and adds the node to the command's source table. ApplyDefaults fills gaps
 * left in stored data before recalculation, and RegisterCalcers builds the editor list from the
 * current section. GetReportItems flattens both groups into report entries plus one section entry,
 * and CollectResults packs every value and row state into a FloorCoverData record on the given
 * solid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PrilaFens.DB_SettingsData;
using Dialogs;

[Serializable]
internal sealed partial class ArgSet : CalcerBase
{
    /// <summary>
    /// Created in the constructor with the flag true; its rows come before the secondary group's
    /// rows in both report items and collected results.
    /// </summary>
    internal SortableRow PrimaryGroup;
    /// <summary>
    /// Created with the flag false; its rows always follow the primary group's rows in report and
    /// result output.
    /// </summary>
    internal SortableRow SecondaryGroup;

    /// <summary>
    /// Holds a Bounds value; its kind id decides whether the orientation editor is shown, its label
    /// feeds the report entry, and its subtype and kind id go into the collected results.
    /// </summary>
    internal static readonly CalcerProperty SectionProperty = new CalcerProperty(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726026)), StringDecoder.GetString(994726079), StringDecoder.GetString(994784782), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            typeof(Bounds),
            null,
            false,
            false
            );
    internal static readonly CalcerProperty IsActiveProperty = new CalcerProperty(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726720)), StringDecoder.GetString(994726773), StringDecoder.GetString(994726660), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            typeof(bool),
            null,
            false,
            false
            );
    internal static readonly CalcerProperty MaterialProperty = new CalcerProperty(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726703)), StringDecoder.GetString(994726848), StringDecoder.GetString(994726894), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            typeof(DynamicResultC),
            null,
            false,
            false
            );
    /// <summary>
    /// The width, height and depth nodes are all built with AnnotationToolCommand.Standard and
    /// start at 0 in the constructor.
    /// </summary>
    internal static readonly TypedValueNode WidthProperty = new TypedValueNode(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994726825)), StringDecoder.GetString(994726466), StringDecoder.GetString(994726482), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            AnnotationToolCommand.Standard,
            null,
            null
            );
    internal static readonly CalcerProperty ProfileProperty = new CalcerProperty(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994726405)), StringDecoder.GetString(994820125), StringDecoder.GetString(994726462), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            typeof(ProviderOptions),
            null,
            false,
            false
            );
    internal static readonly TypedValueNode HeightProperty = new TypedValueNode(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994726597)), StringDecoder.GetString(994726654), StringDecoder.GetString(994726533), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            AnnotationToolCommand.Standard,
            null,
            null
            );
    internal static readonly TypedValueNode DepthProperty = new TypedValueNode(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994727240)), StringDecoder.GetString(994727293), StringDecoder.GetString(994727168), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            AnnotationToolCommand.Standard,
            null,
            null
            );
    internal static readonly CalcerProperty ScaleProperty = new CalcerProperty(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994727387)), StringDecoder.GetString(994727308), StringDecoder.GetString(994727317), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)),
            typeof(OrientationResult),
            null,
            false,
            false
            );
    /// <summary>
    /// Unlike the three dimension nodes, this one is built with AnnotationToolCommand.Stacked and a
    /// different fourth descriptor string; it is the only one handed to a SensitivityCalculator.
    /// </summary>
    internal static readonly TypedValueNode SortOrderProperty = new TypedValueNode(
            typeof(ArgSet),
            new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994726978)), StringDecoder.GetString(994727031), StringDecoder.GetString(994726941), StringDecoder.GetString(994725108), default((bool, byte, byte, byte, byte)?)),
            AnnotationToolCommand.Stacked,
            null,
            null
            );

    /// <summary>
    /// The command's GetKey06 host is placed first and Union drops duplicates by default equality,
    /// so a caller passing that same host again gets it only once.
    /// </summary>
    internal ArgSet(CalcerNode parent, AnnotationToolCommand command, string name, Bounds section, DisplayMode displayMode, params ICalcerHost[] hosts)
        : base(parent, command, new ICalcerHost[] { command.GetKey06() }.Union(hosts).ToArray())
    {
        SetCalcerLiteral(WidthProperty, false, 0d);
        SetCalcerLiteral(HeightProperty, false, 0d);
        SetCalcerLiteral(DepthProperty, false, 0d);
        // Label2 gets a fixed decoded string, while ItemCountKey receives the caller's name, which
        // the title label editor later displays.
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994725916));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(IsActiveProperty, false, false);
        SetCalcerLiteral(SectionProperty, false, section);
        // The material starts as a DynamicResultC wrapping the caller's display mode;
        // CollectResults later resolves it and stores it as text.
        SetCalcerLiteral(MaterialProperty, false, new DynamicResultC(displayMode));
        // Orientation starts as vertical, so CollectResults has a value to resolve even when the
        // section's kind id never shows its editor.
        SetCalcerLiteral(ScaleProperty, false, new OrientationResult(Orientation2.Vertical));
        PrimaryGroup = new SortableRow(this, command, StringDecoder.GetString(994725931), StringDecoder.GetString(994725947), true, Array.Empty<ICalcerHost>());
        SecondaryGroup = new SortableRow(this, command, StringDecoder.GetString(994726104), StringDecoder.GetString(994726117), false, Array.Empty<ICalcerHost>());
        // Neither rule instance is kept in a field; each is built from the property's current
        // calcer and this node.
        new BoolCastRule(GetCalcer(ProfileProperty, false), ProfileProperty, this);
        new SensitivityCalculator(GetCalcer(SortOrderProperty, false), SortOrderProperty, this);
        // Runs last, so the node is in the source table only after every literal, group and rule
        // is in place.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Only width, depth and the profile rule are restored when missing; values that are already
    /// present are left as they are.
    /// </summary>
    internal override void ApplyDefaults(BuildOptions b)
    {
        base.ApplyDefaults(b);
        if (!HasItem(WidthProperty))
        {
            SetCalcerLiteral(WidthProperty, false, 0d);
        }
        if (!HasItem(DepthProperty))
        {
            SetCalcerLiteral(DepthProperty, false, 0d);
        }
        if (!HasItem(ProfileProperty))
        {
            // Rebuilds the same rule the constructor attaches, for data loaded without a profile
            // entry.
            new BoolCastRule(GetCalcer(ProfileProperty, false), ProfileProperty, this);
        }
        // Called after the gaps are filled, so recalculation sees the defaulted values.
        // The calculated values are recomputed by the base's refresh (RefreshCalcers, which LiteralCalcer and
        // ColumnDesignItem extend the same way).
        RefreshCalcers();
    }

    /// <summary>
    /// Always true, whatever values are stored.
    /// </summary>
    public override bool IsCalculated() => true;

    /// <summary>
    /// The base editors come first, then this node's editors in this order; the two group tag
    /// columns sit between the profile label and the active flag.
    /// </summary>
    protected override void RegisterCalcers(Dictionary<object, DBProperty> b)
    {
        base.RegisterCalcers(b);
        AddEditor(CreateTitleLabel());
        AddEditor(CreateCaptionField());
        AddEditor(CreateSectionField());
        AddEditor(CreateWidthEditor());
        AddEditor(CreateProfileLabel());
        AddEditor(PrimaryGroup.CreateTagColumn());
        AddEditor(SecondaryGroup.CreateTagColumn());
        AddEditor(CreateIsActiveLabel());
        AddEditor(CreateMaterialField());
        DynamicResultC material = GetCalcerValue(MaterialProperty);
        AddEditor(CreateHeightEditor());
        AddEditor(CreateDepthEditor());
        Bounds section = GetCalcerValue(SectionProperty);
        // The orientation editor appears only when a section exists and its kind id is 1; with
        // kind id 2 it is left out, though CollectResults still writes the stored orientation.
        if (section != null && section.GetKindId() == 1)
        {
            AddEditor(CreateScaleField());
        }
        AddEditor(CreateSortOrderEditor());
    }

    /// <summary>
    /// Width, height and depth editors pass identical arguments apart from the property, so a
    /// change to one layout should usually be mirrored in the other two.
    /// </summary>
    internal DoublePropertyItem CreateWidthEditor()
    {
        return DoublePropertyItem.GetOrCreate(WidthProperty, WidthProperty, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreateHeightEditor()
    {
        return DoublePropertyItem.GetOrCreate(HeightProperty, HeightProperty, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem CreateDepthEditor()
    {
        return DoublePropertyItem.GetOrCreate(DepthProperty, DepthProperty, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// Shows the name stored under ItemCountKey, with ColumnMode.None and left alignment.
    /// </summary>
    internal AlignmentProperty CreateTitleLabel()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<Bounds> CreateSectionField()
    {
        // Its choices come from ColorFactory.GetItemSource, while the material and orientation
        // fields take theirs from their own result types.
        return CalcItem<Bounds>.GetOrCreate(false, SectionProperty, SectionProperty, this, false, true, ColorFactory.GetItemSource(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal AlignmentProperty CreateIsActiveLabel()
    {
        return AlignmentProperty.GetOrCreate(IsActiveProperty, IsActiveProperty, this, false, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<DynamicResultC> CreateMaterialField()
    {
        return CalcItem<DynamicResultC>.GetOrCreate(false, MaterialProperty, MaterialProperty, this, false, true, DynamicResultC.GetItemSource(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<OrientationResult> CreateScaleField()
    {
        return CalcItem<OrientationResult>.GetOrCreate(false, ScaleProperty, ScaleProperty, this, false, true, OrientationResult.GetItemSource(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// Differs from the width editor only in its fourth argument, which is true here.
    /// </summary>
    internal DoublePropertyItem CreateSortOrderEditor()
    {
        return DoublePropertyItem.GetOrCreate(SortOrderProperty, SortOrderProperty, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    /// <summary>
    /// Passes true in both the fourth argument and the later flag position, and uses
    /// ColumnMode.None like the title label.
    /// </summary>
    internal AlignmentProperty CreateProfileLabel()
    {
        return AlignmentProperty.GetOrCreate(ProfileProperty, ProfileProperty, this, true, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, true, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// Rows are gathered first, primary then secondary. For example, two primary rows and one
    /// secondary row giving two nodes each yield six entries, and the section entry makes seven.
    /// </summary>
    internal IEnumerable<PropertyBag> GetReportItems(ICalcerHost b)
    {
        ValuePair pair = new ValuePair(b, this);
        List<PropertyBag> items = new List<PropertyBag>();
        foreach (ScaledValueRow row in PrimaryGroup.Items)
        {
            items.AddRange(row.CreateNodes(b));
        }
        foreach (ScaledValueRow row in SecondaryGroup.Items)
        {
            items.AddRange(row.CreateNodes(b));
        }
        object value;
        // Without a section value the method returns an empty array, dropping any row entries
        // already gathered.
        if (!pair.TryGetValue(SectionProperty, out value))
        {
            return new PropertyBag[0];
        }
        // The conversion goes through dynamic, so a stored value that is not a Bounds fails at run
        // time here.
        Bounds section = (dynamic)value;
        // The entry has an empty name, both numbers set to 1, and two text pairs; the first pair's
        // value and the second pair's key are the same decoded string, and the second pair carries
        // the section label.
        PropertyBag entry = new PropertyBag(string.Empty, 1d, 1d, new (string, string)[]
        {
            (StringDecoder.GetString(994810521), StringDecoder.GetString(994795984)),
            (StringDecoder.GetString(994795984), section.GetLabel())
        });
        items.Add(entry);
        return items.ToArray();
    }

    internal override bool HasDesignData => true;

    /// <summary>
    /// Section, material and orientation are dereferenced without null checks, so they rely on the
    /// values the constructor seeds.
    /// </summary>
    internal override void CollectResults(DBFile_Solid b)
    {
        Bounds section = GetCalcerValue(SectionProperty);
        bool isActive = GetCalcerValue(IsActiveProperty);
        DynamicResultC material = GetCalcerValue(MaterialProperty);
        OrientationResult scale = GetCalcerValue(ScaleProperty);
        double width = GetCalcerValue(WidthProperty);
        double height = GetCalcerValue(HeightProperty);
        double depth = GetCalcerValue(DepthProperty);
        // Material and orientation are resolved and stored as strings. Row states are read in
        // group order, primary array first and then secondary.
        FloorCoverData data = new FloorCoverData(
            GetName(),
            section.GetSubtype(),
            section.GetKindId(),
            isActive,
            material.Resolve().GetResult().ToString(),
            scale.Resolve().GetResult().ToString(),
            width,
            height,
            depth,
            PrimaryGroup.Items.Select(row => row.ReadState()).ToArray(),
            SecondaryGroup.Items.Select(row => row.ReadState()).ToArray());
        // The finished record is handed to the solid only after every value has been read, so an
        // exception above adds nothing.
        b.AddData(data);
    }
}
