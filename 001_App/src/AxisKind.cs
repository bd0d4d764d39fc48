/*
 * Defines a serializable calcer that stores a fixed set of default property values when it is
 * built and later supplies one editor item per property to its host. The constructor writes each
 * default through SetCalcerLiteral and ties the LabelText and UnitText calcers to the supplied
 * command. RegisterItems runs the base registration first, then passes each editor made by the
 * Create methods to AssignInput. The static keys below carry the descriptor and value type shared
 * by a default and its editor, so a key, its default and its editor must stay in agreement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

[Serializable]
internal sealed partial class AxisKind : TrussCalcerBase
{
    internal AxisKind(CalcerHost parent, AnnotationToolCommand command, string name) : base(parent, command)
    {
        // The caller's name is stored under CalcerKeys2.ItemCountKey, the same key that
        // CreateTitleLabel edits.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(IsEnabledProperty, false, false);
        // Length and Height belong to LabeledCalcer and start at 0.0. Despite their names,
        // CreateEnabledToggle and CreateVisibleToggle build the editors for these two keys.
        SetCalcerLiteral(LabeledCalcer.LengthProperty, false, 0.0);
        SetCalcerLiteral(LabeledCalcer.HeightProperty, false, 0.0);
        SetCalcerLiteral(IsVisibleProperty, false, true);
        // Takes the first catalog entry whose GetCode() returns 17. If there is no such entry,
        // First throws InvalidOperationException and construction fails instead of storing null.
        // ValuesProperty repeats the same lookup, so both keys start on the same entry, which is
        // also among the options CreateItemsSourceList and CreateValuesList offer if GetAll
        // returns the same set.
        SetCalcerLiteral(ItemsSourceProperty, false, ((IEnumerable<BucketItem>)BucketCatalog.GetAll()).Where(item => item.GetCode() == 17).First());
        SetCalcerLiteral(IsSelectedProperty, false, false);
        // StrokeWidth and Thickness both start at 0.1 and are both TypedValueNode keys built with
        // AnnotationToolCommand.Standard3.
        SetCalcerLiteral(StrokeWidthProperty, false, 0.1);
        SetCalcerLiteral(IsReadOnlyProperty, false, true);
        SetCalcerLiteral(ValuesProperty, false, ((IEnumerable<BucketItem>)BucketCatalog.GetAll()).Where(item => item.GetCode() == 17).First());
        SetCalcerLiteral(IsLegendProperty, false, false);
        SetCalcerLiteral(ThicknessProperty, false, 0.1);
        SetCalcerLiteral(IsAnimatedProperty, false, true);
        // 0.35 is the last of the four values (0.2, 0.25, 0.3, 0.35) that CreateOpacityStepList
        // offers, so the editor opens on a listed choice.
        SetCalcerLiteral(OpacityStepsProperty, false, 0.35);
        // The default is a new ItemSlot for ItemCategory.Secondary. CreateSelectedItemList draws
        // its choices from ItemSlot.GetOptions().
        SetCalcerLiteral(SelectedItemProperty, false, new ItemSlot(ItemCategory.Secondary));

        // Each binding receives the calcer fetched for its key, the same key again, and the
        // constructor's command. The instances are not stored here, so whatever linking they do
        // happens in their constructors. CreateTitleField and CreateSubtitleField edit these same
        // two keys.
        new EventBinding(GetCalcer(PhaseSeriesCalcer.LabelText, false), PhaseSeriesCalcer.LabelText, command);
        new FieldBinding(GetCalcer(PhaseSeriesCalcer.UnitText, false), PhaseSeriesCalcer.UnitText, command);
    }

    /// <summary>
    /// These static readonly keys are initialized once, in textual order, before any instance
    /// constructor runs, so the constructor can safely reference them. Every PropertyKey here
    /// passes resource byte 11 and an explicit value type (bool, ItemSlot or BucketItem).
    /// </summary>
    internal static readonly PropertyKey IsVisibleProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995030946)), StringDecoder.GetString(995030615), StringDecoder.GetString(995030648), StringDecoder.GetString(995030727), default), typeof(bool), null, false, false);
    internal static readonly PropertyKey SelectedItemProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995030774)), StringDecoder.GetString(994596017), StringDecoder.GetString(994596673), StringDecoder.GetString(994736216), default), typeof(ItemSlot), null, false, false);
    /// <summary>
    /// The TypedValueNode keys pass resource byte 12 and an AnnotationToolCommand value in place of
    /// a CLR type. OpacitySteps uses Standard2, while StrokeWidth and Thickness use Standard3.
    /// </summary>
    internal static readonly TypedValueNode OpacityStepsProperty = new TypedValueNode(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995030699)), StringDecoder.GetString(994831489), StringDecoder.GetString(994596609), StringDecoder.GetString(994736216), default), AnnotationToolCommand.Standard2, null, null);
    internal static readonly PropertyKey IsEnabledProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031388)), StringDecoder.GetString(995031409), StringDecoder.GetString(995031322), StringDecoder.GetString(995031515), default), typeof(bool), null, false, false);
    /// <summary>
    /// ItemsSource and Values are both typed as BucketItem. This matches the catalog entry stored
    /// for them in the constructor and the CalcItem&lt;BucketItem&gt; editors built for them.
    /// </summary>
    internal static readonly PropertyKey ItemsSourceProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995041225)), StringDecoder.GetString(994812682), StringDecoder.GetString(994812874), StringDecoder.GetString(995031428), default), typeof(BucketItem), null, false, false);
    internal static readonly PropertyKey IsSelectedProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031475)), StringDecoder.GetString(995031140), StringDecoder.GetString(994596795), StringDecoder.GetString(995031428), default), typeof(bool), null, false, false);
    internal static readonly TypedValueNode StrokeWidthProperty = new TypedValueNode(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995031053)), StringDecoder.GetString(995031078), StringDecoder.GetString(994830559), StringDecoder.GetString(995031428), default), AnnotationToolCommand.Standard3, null, null);
    internal static readonly PropertyKey IsReadOnlyProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031240)), StringDecoder.GetString(995031293), StringDecoder.GetString(995031176), StringDecoder.GetString(995031428), default), typeof(bool), null, false, false);
    internal static readonly PropertyKey ValuesProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031875)), StringDecoder.GetString(994812838), StringDecoder.GetString(994812874), StringDecoder.GetString(995031924), default), typeof(BucketItem), null, false, false);
    internal static readonly PropertyKey IsLegendProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031843)), StringDecoder.GetString(995032020), StringDecoder.GetString(994596795), StringDecoder.GetString(995031924), default), typeof(bool), null, false, false);
    internal static readonly TypedValueNode ThicknessProperty = new TypedValueNode(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995032061)), StringDecoder.GetString(995031958), StringDecoder.GetString(994830559), StringDecoder.GetString(995031924), default), AnnotationToolCommand.Standard3, null, null);
    internal static readonly PropertyKey IsAnimatedProperty = new PropertyKey(typeof(AxisKind), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995031992)), StringDecoder.GetString(995031661), StringDecoder.GetString(995031176), StringDecoder.GetString(995031924), default), typeof(bool), null, false, false);

    /// <summary>
    /// The editors are handed to AssignInput one by one in the order listed. CreateTitleLabel is
    /// not among them, so the ItemCountKey editor is not assigned by this override.
    /// </summary>
    protected override void RegisterItems(Dictionary<object, CalcerInterop.IPropertyItem> items)
    {
        // The base registration runs before any of this class's editors are assigned.
        base.RegisterItems(items);

        AssignInput(CreateEnabledToggle());
        AssignInput(CreateVisibleToggle());
        AssignInput(CreateTitleField());
        AssignInput(CreateSubtitleField());
        AssignInput(CreateVisibilityPicker());
        AssignInput(CreateSelectedItemList());
        AssignInput(CreateOpacityStepList());
        AssignInput(CreateEnabledPicker());
        AssignInput(CreateItemsSourceList());
        AssignInput(CreateSelectedPicker());
        AssignInput(CreateStrokeWidthInput());
        AssignInput(CreateReadOnlyPicker());
        AssignInput(CreateValuesList());
        AssignInput(CreateLegendPicker());
        AssignInput(CreateThicknessInput());
        AssignInput(CreateAnimatedPicker());
    }

    internal AlignmentProperty CreateTitleLabel()
    {
        // This editor and the two text fields at the end use ColumnMode.Wide; every other editor
        // uses ColumnMode.Split. The flag arguments are positional, so compare them with a sibling
        // call before changing any of them.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Wide, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateEnabledToggle()
    {
        // The eighth argument is true for the Length, Height, IsVisible, OpacitySteps and
        // IsEnabled editors and false for the editors created after them. This is the only
        // difference between this call and CreateStrokeWidthInput apart from the key.
        return DoublePropertyItem.GetOrCreate(LabeledCalcer.LengthProperty, LabeledCalcer.LengthProperty, this, false, true, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateVisibleToggle()
    {
        return DoublePropertyItem.GetOrCreate(LabeledCalcer.HeightProperty, LabeledCalcer.HeightProperty, this, false, true, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateVisibilityPicker()
    {
        return AlignmentProperty.GetOrCreate(IsVisibleProperty, IsVisibleProperty, this, false, true, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<ItemSlot> CreateSelectedItemList()
    {
        // Each CalcItem list passes the same decoded string argument and takes its choices from
        // the collection given after the two true flags. For this list the choices come from
        // ItemSlot.GetOptions().
        return CalcItem<ItemSlot>.GetOrCreate(false, SelectedItemProperty, SelectedItemProperty, this, false, true, ItemSlot.GetOptions(), ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<double> CreateOpacityStepList()
    {
        // A new four-element array is allocated on every call. Its last entry is the 0.35 default
        // set in the constructor.
        return CalcItem<double>.GetOrCreate(false, OpacityStepsProperty, OpacityStepsProperty, this, false, true, new double[] { 0.2, 0.25, 0.3, 0.35 }, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateEnabledPicker()
    {
        return AlignmentProperty.GetOrCreate(IsEnabledProperty, IsEnabledProperty, this, false, true, ColumnMode.Split, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<BucketItem> CreateItemsSourceList()
    {
        // The choices are fetched from BucketCatalog.GetAll() each time the editor is created. The
        // constructor's default has to be an entry in this collection for the list to show it as
        // selected.
        return CalcItem<BucketItem>.GetOrCreate(false, ItemsSourceProperty, ItemsSourceProperty, this, false, true, BucketCatalog.GetAll(), ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateSelectedPicker()
    {
        return AlignmentProperty.GetOrCreate(IsSelectedProperty, IsSelectedProperty, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateStrokeWidthInput()
    {
        return DoublePropertyItem.GetOrCreate(StrokeWidthProperty, StrokeWidthProperty, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateReadOnlyPicker()
    {
        return AlignmentProperty.GetOrCreate(IsReadOnlyProperty, IsReadOnlyProperty, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<BucketItem> CreateValuesList()
    {
        // Values builds its list the same way as ItemsSource, over the whole catalog with
        // identical flags. The two editors differ only in their key.
        return CalcItem<BucketItem>.GetOrCreate(false, ValuesProperty, ValuesProperty, this, false, true, BucketCatalog.GetAll(), ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateLegendPicker()
    {
        return AlignmentProperty.GetOrCreate(IsLegendProperty, IsLegendProperty, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateThicknessInput()
    {
        return DoublePropertyItem.GetOrCreate(ThicknessProperty, ThicknessProperty, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateAnimatedPicker()
    {
        return AlignmentProperty.GetOrCreate(IsAnimatedProperty, IsAnimatedProperty, this, false, true, ColumnMode.Split, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateTitleField()
    {
        // Title and Subtitle are the only editors that pass true as the fourth argument. Like
        // CreateTitleLabel, they also use ColumnMode.Wide with the last five flags false.
        return AlignmentProperty.GetOrCreate(PhaseSeriesCalcer.LabelText, PhaseSeriesCalcer.LabelText, this, true, true, ColumnMode.Wide, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateSubtitleField()
    {
        // Edits PhaseSeriesCalcer.UnitText, the key the constructor wires to the command through
        // FieldBinding.
        return AlignmentProperty.GetOrCreate(PhaseSeriesCalcer.UnitText, PhaseSeriesCalcer.UnitText, this, true, true, ColumnMode.Wide, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
}
