/*
 * Defines an editable parameter node that stores its settings as calcer literals under static
 * per-class keys: a title, a DynamicResult19 choice, two show flags, an AlignOptions scale, four
 * edge offsets, margin, padding and an expand flag. The constructor seeds every key from its
 * arguments. RegisterParts later turns each key into an output part through a matching Create
 * method. All parts share the ReadOnly flag captured at construction, the context from GetContext
 * and CaseTextSource, so that one flag governs whether every part is editable.
 */
using Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;

[Serializable]
internal sealed class ChoiceParameter : CalcerBase
{
    /// <summary>
    /// Assigned once in the constructor and passed to every part factory, and nothing in this class
    /// changes it afterwards.
    /// </summary>
    private bool ReadOnly;

    /// <summary>
    /// The host list handed to the base is a single-element array from Command.GetKey06(). Each
    /// literal is set with false as its second argument. The title is stored under the shared
    /// CalcerKeys2.ItemCountKey, not under a key declared in this class.
    /// </summary>
    internal ChoiceParameter(ParentNode Parent, AnnotationToolCommand Command, string Title, bool ReadOnly, DynamicResult19 Choice, bool ShowValue, bool ShowUnit, AlignOptions Scale, double Left, double Top, double Right, double Bottom, double Margin, double Padding, bool Expand)
        : base(Parent, Command, new ICalcerHost[] { Command.GetKey06() })
    {
        this.ReadOnly = ReadOnly;
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, Title);
        SetCalcerLiteral(NameColumn, false, Choice);
        SetCalcerLiteral(ValueColumn, false, ShowValue);
        SetCalcerLiteral(UnitColumn, false, ShowUnit);
        SetCalcerLiteral(ScaleColumn, false, Scale);
        SetCalcerLiteral(LeftColumn, false, Left);
        SetCalcerLiteral(TopColumn, false, Top);
        SetCalcerLiteral(RightColumn, false, Right);
        SetCalcerLiteral(BottomColumn, false, Bottom);
        SetCalcerLiteral(MarginColumn, false, Margin);
        SetCalcerLiteral(PaddingColumn, false, Padding);
        SetCalcerLiteral(ExpandColumn, false, Expand);
    }

    /// <summary>
    /// A CalcerKey records its value type, DynamicResult19 here, and the constructor stores an
    /// argument of exactly that type under it. The other CalcerKey fields work the same way with
    /// bool or AlignOptions.
    /// </summary>
    internal static readonly CalcerKey NameColumn = new CalcerKey(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994652800)), StringDecoder.GetString(994755868), string.Empty, StringDecoder.GetString(994755868), null), typeof(DynamicResult19), null, false, false);
    internal static readonly CalcerKey ValueColumn = new CalcerKey(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994652853)), StringDecoder.GetString(994653550), string.Empty, StringDecoder.GetString(994755868), null), typeof(bool), null, false, false);
    internal static readonly CalcerKey UnitColumn = new CalcerKey(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994653552)), StringDecoder.GetString(994653477), string.Empty, StringDecoder.GetString(994755868), null), typeof(bool), null, false, false);
    internal static readonly CalcerKey ScaleColumn = new CalcerKey(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994653647)), StringDecoder.GetString(994653664), string.Empty, StringDecoder.GetString(994653576), null), typeof(AlignOptions), null, false, false);
    /// <summary>
    /// The four edge offsets, margin and padding use TypedValueNode instead of CalcerKey, each
    /// bound to AnnotationToolCommand.Standard, and are edited through DoublePropertyItem parts. As
    /// static readonly fields they are initialized before any instance is constructed.
    /// </summary>
    internal static readonly TypedValueNode LeftColumn = new TypedValueNode(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994653630)), StringDecoder.GetString(994653267), string.Empty, StringDecoder.GetString(994653576), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode TopColumn = new TypedValueNode(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994653303)), StringDecoder.GetString(994653224), string.Empty, StringDecoder.GetString(994653576), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode RightColumn = new TypedValueNode(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994653388)), StringDecoder.GetString(994653409), string.Empty, StringDecoder.GetString(994653576), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode BottomColumn = new TypedValueNode(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994653317)), StringDecoder.GetString(994653374), string.Empty, StringDecoder.GetString(994653576), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode MarginColumn = new TypedValueNode(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994654018)), StringDecoder.GetString(994654071), string.Empty, StringDecoder.GetString(994653576), null), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode PaddingColumn = new TypedValueNode(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994653979)), StringDecoder.GetString(994654156), string.Empty, StringDecoder.GetString(994653576), null), AnnotationToolCommand.Standard, null, null);
    /// <summary>
    /// A boolean key like ValueColumn and UnitColumn, but the fourth string in its descriptor comes
    /// from an id that no other key here uses.
    /// </summary>
    internal static readonly CalcerKey ExpandColumn = new CalcerKey(typeof(ChoiceParameter), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994654160)), StringDecoder.GetString(994654085), string.Empty, StringDecoder.GetString(994653783), null), typeof(bool), null, false, false);

    /// <summary>
    /// Calls the base first, so inherited parts are registered before this class's own. Then one
    /// part per column is added, in the same order in which the constructor seeds the columns,
    /// starting with the title. Adding a column means adding a key, a constructor literal and a
    /// Create call here.
    /// </summary>
    protected override void RegisterParts(Dictionary<object, IOutputItem> b)
    {
        base.RegisterParts(b);
        AddPart(CreateTitleLabel());
        AddPart(CreateNameSelector());
        AddPart(CreateValueBox());
        AddPart(CreateUnitBox());
        AddPart(CreateScaleSelector());
        AddPart(CreateLeftInput());
        AddPart(CreateTopInput());
        AddPart(CreateRightInput());
        AddPart(CreateBottomInput());
        AddPart(CreateMarginInput());
        AddPart(CreatePaddingInput());
        AddPart(CreateExpandToggle());
    }

    internal AlignmentProperty CreateTitleLabel()
    {
        // The only part that uses ColumnMode.Title. Both of its key arguments are the shared
        // ItemCountKey, which the constructor filled with Title.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, ReadOnly, true, ColumnMode.Title, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<DynamicResult19> CreateNameSelector()
    {
        // Offers DynamicResult19.GetValues() as the choice list. Apart from the type, key and
        // options, it passes the same arguments as CreateScaleSelector, including the same string
        // id.
        return CalcItem<DynamicResult19>.GetOrCreate(false, NameColumn, NameColumn, this, ReadOnly, true, DynamicResult19.GetValues(), ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateValueBox()
    {
        // Shows a boolean column through AlignmentProperty with the same flags as the unit and
        // expand parts; only the key differs.
        return AlignmentProperty.GetOrCreate(ValueColumn, ValueColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateUnitBox()
    {
        return AlignmentProperty.GetOrCreate(UnitColumn, UnitColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<AlignOptions> CreateScaleSelector()
    {
        // Offers AlignOptions.GetValues() as the choices for the scale column.
        return CalcItem<AlignOptions>.GetOrCreate(false, ScaleColumn, ScaleColumn, this, ReadOnly, true, AlignOptions.GetValues(), ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateLeftInput()
    {
        // Numeric input for the left offset. The other five DoublePropertyItem factories differ
        // only in the TypedValueNode they pass.
        return DoublePropertyItem.GetOrCreate(LeftColumn, LeftColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateTopInput()
    {
        return DoublePropertyItem.GetOrCreate(TopColumn, TopColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateRightInput()
    {
        return DoublePropertyItem.GetOrCreate(RightColumn, RightColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateBottomInput()
    {
        return DoublePropertyItem.GetOrCreate(BottomColumn, BottomColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateMarginInput()
    {
        return DoublePropertyItem.GetOrCreate(MarginColumn, MarginColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreatePaddingInput()
    {
        return DoublePropertyItem.GetOrCreate(PaddingColumn, PaddingColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateExpandToggle()
    {
        return AlignmentProperty.GetOrCreate(ExpandColumn, ExpandColumn, this, ReadOnly, true, ColumnMode.Value, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
}
