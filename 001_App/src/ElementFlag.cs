/*
 * Defines an abstract evaluated item that carries six boolean options and one double value, each
 * stored under a static key shared by all instances. The constructor writes these as literals and
 * sets the two PhaseSeriesCalcer values to zero. It then creates bindings that tie the label and
 * unit slots to the command and the evaluated value slot to the item. RegisterComponents builds
 * eleven components in a fixed order: two double displays for the phase values, two fixed text
 * columns for label and unit, six left-aligned option columns and one double editor for the value.
 * Each Create method is called only from RegisterComponents.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
abstract class ElementFlag : EvaluatedItem
{
    /// <summary>
    /// The six option keys share one shape: type bool, a resource key of category 11, an empty
    /// third descriptor string, the same fourth decoded string, a null default and two false flags.
    /// Only the resource key and the second descriptor string differ between them.
    /// </summary>
    internal static readonly CalcerProperty Option1Property =
    new CalcerProperty(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994593076)), StringDecoder.GetString(994593257), string.Empty, StringDecoder.GetString(994593277), null),
        typeof(bool),
        null,
        false,
        false
    );
    /// <summary>
    /// Same layout as Option1Property, with its own resource key and name string.
    /// </summary>
    internal static readonly CalcerProperty Option2Property =
    new CalcerProperty(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994593154)), StringDecoder.GetString(994593207), string.Empty, StringDecoder.GetString(994593277), null),
        typeof(bool),
        null,
        false,
        false
    );
    /// <summary>
    /// Same layout as Option1Property, with its own resource key and name string.
    /// </summary>
    internal static readonly CalcerProperty Option3Property =
    new CalcerProperty(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994592856)), StringDecoder.GetString(994592781), string.Empty, StringDecoder.GetString(994593277), null),
        typeof(bool),
        null,
        false,
        false
    );
    /// <summary>
    /// Same layout as Option1Property, with its own resource key and name string.
    /// </summary>
    internal static readonly CalcerProperty Option4Property =
    new CalcerProperty(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994592790)), StringDecoder.GetString(994592971), string.Empty, StringDecoder.GetString(994593277), null),
        typeof(bool),
        null,
        false,
        false
    );
    /// <summary>
    /// Same layout as Option1Property, with its own resource key and name string.
    /// </summary>
    internal static readonly CalcerProperty Option5Property =
    new CalcerProperty(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994592991)), StringDecoder.GetString(994593008), string.Empty, StringDecoder.GetString(994593277), null),
        typeof(bool),
        null,
        false,
        false
    );
    /// <summary>
    /// Same layout as Option1Property, with its own resource key and name string.
    /// </summary>
    internal static readonly CalcerProperty Option6Property =
    new CalcerProperty(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994592917)), StringDecoder.GetString(994593614), string.Empty, StringDecoder.GetString(994593277), null),
        typeof(bool),
        null,
        false,
        false
    );
    /// <summary>
    /// The double key uses a category-12 resource key, like CountFeature.CountLiteral, but is
    /// tagged with AnnotationToolCommand.Standard2 instead.
    /// </summary>
    internal static readonly TypedValueNode ValueProperty =
    new TypedValueNode(
        typeof(ElementFlag),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994593619)), StringDecoder.GetString(994593540), StringDecoder.GetString(994593579), StringDecoder.GetString(994778409), null),
        AnnotationToolCommand.Standard2,
        null,
        null
    );
    /// <summary>
    /// The value comes first among the parameters but is written after the six options. Every
    /// literal is set with false as its second argument, and hosts are passed through unchanged to
    /// the base.
    /// </summary>
    internal ElementFlag(CalcerNode node, AnnotationToolCommand command, double value, bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, params ICalcerHost[] hosts) : base(node, command, hosts)
    {
        SetCalcerLiteral(Option1Property, false, option1);
        SetCalcerLiteral(Option2Property, false, option2);
        SetCalcerLiteral(Option3Property, false, option3);
        SetCalcerLiteral(Option4Property, false, option4);
        SetCalcerLiteral(Option5Property, false, option5);
        SetCalcerLiteral(Option6Property, false, option6);
        SetCalcerLiteral(ValueProperty, false, value);
        // Both phase values start at 0.0 no matter what arguments are passed. The doc comments on
        // CreateSumSummary and CreateAverageSummary rely on this.
        SetCalcerLiteral(PhaseSeriesCalcer.FirstValue, false, 0.0);
        SetCalcerLiteral(PhaseSeriesCalcer.SecondValue, false, 0.0);
        // The binding is not stored, so it exists only for whatever its constructor does with the
        // LabelText slot and the command.
        new EventBinding(
            GetSlot(PhaseSeriesCalcer.LabelText, false),
            PhaseSeriesCalcer.LabelText,
            command
        );
        // Same pattern for the UnitText slot, using a FieldBinding with the same command.
        new FieldBinding(
            GetSlot(PhaseSeriesCalcer.UnitText, false),
            PhaseSeriesCalcer.UnitText,
            command
        );
        // Unlike the two bindings above, this one gets no command. It links only the item's own
        // ValueKey slot.
        new EvaluationBinding(
            GetSlot(EvaluatedItem.ValueKey, false),
            EvaluatedItem.ValueKey
        );
    }
    /// <summary>
    /// Base components are added first, and then this item's eleven in a set order. The method
    /// names do not match the keys they show: CreateSumSummary shows FirstValue,
    /// CreateAverageSummary shows SecondValue, CreateSumColumn shows LabelText, CreateAverageColumn
    /// shows UnitText, CreateSortColumn through CreateHiddenColumn show Option1 through Option6,
    /// and CreateWeightSummary shows ValueProperty.
    /// </summary>
    protected override void RegisterComponents(Dictionary<object, ComponentInfo> components)
    {
        base.RegisterComponents(components);
        AddComponent(CreateSumSummary());
        AddComponent(CreateAverageSummary());
        AddComponent(CreateSumColumn());
        AddComponent(CreateAverageColumn());
        AddComponent(CreateSortColumn());
        AddComponent(CreateFilterColumn());
        AddComponent(CreateGroupColumn());
        AddComponent(CreateResizeColumn());
        AddComponent(CreateEditColumn());
        AddComponent(CreateHiddenColumn());
        AddComponent(CreateWeightSummary());
    }
    /// <summary>
    /// Builds the column for Option1Property. The six option columns differ only in their key: each
    /// uses fourth argument false, Stretch mode, the flags false, true, false, false, true and left
    /// alignment.
    /// </summary>
    internal AlignmentProperty CreateSortColumn()
    {
        return AlignmentProperty.GetOrCreate(
            Option1Property,
            Option1Property,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Column for Option2Property, otherwise the same as CreateSortColumn.
    /// </summary>
    internal AlignmentProperty CreateFilterColumn()
    {
        return AlignmentProperty.GetOrCreate(
            Option2Property,
            Option2Property,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Column for Option3Property, otherwise the same as CreateSortColumn.
    /// </summary>
    internal AlignmentProperty CreateGroupColumn()
    {
        return AlignmentProperty.GetOrCreate(
            Option3Property,
            Option3Property,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Column for Option4Property, otherwise the same as CreateSortColumn.
    /// </summary>
    internal AlignmentProperty CreateResizeColumn()
    {
        return AlignmentProperty.GetOrCreate(
            Option4Property,
            Option4Property,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Column for Option5Property, otherwise the same as CreateSortColumn.
    /// </summary>
    internal AlignmentProperty CreateEditColumn()
    {
        return AlignmentProperty.GetOrCreate(
            Option5Property,
            Option5Property,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Column for Option6Property, otherwise the same as CreateSortColumn.
    /// </summary>
    internal AlignmentProperty CreateHiddenColumn()
    {
        return AlignmentProperty.GetOrCreate(
            Option6Property,
            Option6Property,
            this,
            false,
            true,
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Builds the editor for ValueProperty, the double passed to the constructor. Its arguments
    /// match the two phase-value displays below in every place except the key.
    /// </summary>
    internal DoublePropertyItem CreateWeightSummary()
    {
        return DoublePropertyItem.GetOrCreate(
            ValueProperty,
            ValueProperty,
            this,
            false,
            true,
            ColumnMode.Stretch,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }
    /// <summary>
    /// Shows PhaseSeriesCalcer.FirstValue, which the constructor always sets to 0.0.
    /// </summary>
    internal DoublePropertyItem CreateSumSummary()
    {
        return DoublePropertyItem.GetOrCreate(
            PhaseSeriesCalcer.FirstValue,
            PhaseSeriesCalcer.FirstValue,
            this,
            false,
            true,
            ColumnMode.Stretch,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }
    /// <summary>
    /// Shows PhaseSeriesCalcer.SecondValue, which the constructor always sets to 0.0.
    /// </summary>
    internal DoublePropertyItem CreateAverageSummary()
    {
        return DoublePropertyItem.GetOrCreate(
            PhaseSeriesCalcer.SecondValue,
            PhaseSeriesCalcer.SecondValue,
            this,
            false,
            true,
            ColumnMode.Stretch,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }
    /// <summary>
    /// Builds the PhaseSeriesCalcer.LabelText column. It has fixed width and the fourth argument true,
    /// and its last five flags are false, which is the opposite of the option columns.
    /// </summary>
    internal AlignmentProperty CreateSumColumn()
    {
        return AlignmentProperty.GetOrCreate(
            PhaseSeriesCalcer.LabelText,
            PhaseSeriesCalcer.LabelText,
            this,
            true,
            true,
            ColumnMode.Fixed,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
    /// <summary>
    /// Builds the PhaseSeriesCalcer.UnitText column with the same settings as the LabelText column.
    /// </summary>
    internal AlignmentProperty CreateAverageColumn()
    {
        return AlignmentProperty.GetOrCreate(
            PhaseSeriesCalcer.UnitText,
            PhaseSeriesCalcer.UnitText,
            this,
            true,
            true,
            ColumnMode.Fixed,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            HorizontalAlignment.Left
        );
    }
}
