/*
 * Holds a choice setting on a calcer node. The constructor stores the given item count and a
 * default ChoiceValue as literals, and ChoiceKey names the slot for that choice. When property
 * items are registered, a dropdown editor over ChoiceValue.GetChoices() is added, while
 * CreateHeader builds a left-aligned property for the item count.
 */
using System;
using System.Windows;

[Serializable]
internal sealed class ChoiceField : FieldBase
{
    internal ChoiceField(
        CalcerNode owner,
        AnnotationToolCommand command, string itemCount)
        : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, itemCount);

        // Every new field starts with ChoiceKind.Third selected.
        SetCalcerLiteral(ChoiceKey, false,
            new ChoiceValue(
                ChoiceKind.Third));
    }

    /// <summary>
    /// Shared key, declared on ChoiceField and typed as ChoiceValue, under which the constructor
    /// stores the choice and to which the dropdown editor is bound.
    /// </summary>
    internal static readonly
        CalcerKey ChoiceKey =
        new CalcerKey(
            typeof(ChoiceField),
            new CalcerDescriptor(
                new ResourceKey(
                    11,
                    StringDecoder.GetString(995030347)),
                StringDecoder.GetString(994673144), StringDecoder.GetString(995030396), StringDecoder.GetString(994778409),
                null),
            typeof(ChoiceValue),
            null, false, false);

    protected override void
        RegisterItems(
        System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)
    {
        // Base items are registered first, so the choice editor comes after whatever the base
        // adds.
        base.RegisterItems(items);
        AddProperty(CreateEditor());
    }

    internal AlignmentProperty CreateHeader()
    {
        // Uses ItemCountKey in both key positions, the same way the editor below passes ChoiceKey
        // twice.
        return AlignmentProperty.GetOrCreate(ItemCountKey, ItemCountKey, this, false, true, ColumnMode.Default,
            false, false, false, false, false,
            GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false,
            HorizontalAlignment.Left);
    }

    internal CalcItem<ChoiceValue> CreateEditor()
    {
        return CalcItem<ChoiceValue>.GetOrCreate(
            false,
            ChoiceKey, ChoiceKey, this,
            false, true,
            ChoiceValue.GetChoices(),
            ColumnMode.Dropdown,
            false, false, false,
            false, true,
            GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518),
            ButtonStyle.Standard, null, false, null);
    }
}
