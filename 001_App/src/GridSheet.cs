/*
 * Defines a grid sheet calculation node. Its constructor seeds literal values for text, a label, a
 * factor, a number format and a default command. Item registration then adds three editable items
 * bound to the text, factor and number format keys. The factor and number format keys are static
 * descriptors owned by this class, while the other keys come from the shared key set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class GridSheet : CalcerBase {
    internal GridSheet(CalcerNode parent, AnnotationToolCommand command, string text) : base(parent, command, new ICalcerHost[] { command.GetKey06() }) {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, text);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994661023));
        // The literal 1 is cast to double so it is stored as a double rather than as a boxed int.
        SetCalcerLiteral(FactorKey, false, (object) 1d);
        SetCalcerLiteral(NumberFormatKey, false, new NumberFormat(NumberKind.General));
        SetCalcerLiteral(CalcerKeys2.CommandKey, false, (object) AnnotationToolCommand.CreateDefault());
    }

    /// <summary>
    /// These static keys are declared after the constructor, but static initializers run before any
    /// instance is built, so the constructor can already use them.
    /// </summary>
    internal static readonly TypedValueNode FactorKey = new TypedValueNode(typeof(GridSheet), new CalcerDescriptor(new ResourceKey((byte) 12, StringDecoder.GetString(994661054)), StringDecoder.GetString(994661715), string.Empty, StringDecoder.GetString(994672177), null), AnnotationToolCommand.NumericType, null, null);
    internal static readonly CalcerKey NumberFormatKey = new CalcerKey(typeof(GridSheet), new CalcerDescriptor(new ResourceKey((byte) 11, StringDecoder.GetString(994661753)), StringDecoder.GetString(994659200), string.Empty, StringDecoder.GetString(994672177), null), typeof(NumberFormat), null, false, false);

    /// <summary>
    /// Base items are registered first, and this class's three items are added after them in text,
    /// factor, format order.
    /// </summary>
    protected override void RegisterItems(Dictionary<object, ItemRegistration> items) {
        base.RegisterItems(items);
        AddComponent(CreateTextItem());
        AddComponent(CreateFactorItem());
        AddComponent(CreateCountItem());
    }

    internal AlignmentProperty CreateTextItem() {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem CreateFactorItem() {
        return DoublePropertyItem.GetOrCreate(FactorKey, FactorKey, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    /// <summary>
    /// Builds a drop-down item for NumberFormatKey, and its choices are the values that
    /// NumberFormat.GetAll returns.
    /// </summary>
    internal CalcItem<NumberFormat> CreateCountItem() {
        return CalcItem<NumberFormat>.GetOrCreate(false, NumberFormatKey, NumberFormatKey, this, false, true, NumberFormat.GetAll(), ColumnMode.DropDown, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
}
