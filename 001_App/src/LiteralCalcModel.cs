/*
 * Defines a serializable node holding three numeric literals, each shown as an editable double
 * property. The constructor sets all three to zero through the base class. The static descriptors
 * identify each value both to SetCalcerLiteral and to its property item. RegisterProperties builds
 * one item per descriptor and adds them in primary, secondary, tertiary order.
 */
using System.Collections.Generic;

[System.Serializable]
internal sealed class LiteralCalcModel : BaseNode {
    internal LiteralCalcModel(NodeContext context, AnnotationToolCommand command, BinderBase binder, params Dialogs.ICalcerHost[] hosts)            : base(context, command, binder, hosts) {
        // Each value starts as a boxed double zero (0d, not int 0), which fits the
        // DoublePropertyItem editors that later present it.
        SetCalcerLiteral(PrimaryLiteral, false, (object)0d);
        SetCalcerLiteral(SecondaryLiteral, false, (object)0d);
        SetCalcerLiteral(TertiaryLiteral, false, (object)0d);
    }

    /// <summary>
    /// These descriptors are static, so every instance shares them. Each pairs this type with a
    /// CalcerDescriptor, whose text comes from StringDecoder, and with an AnnotationToolCommand.
    /// </summary>
    internal static readonly TypedValueNode PrimaryLiteral =
        new TypedValueNode(typeof(LiteralCalcModel),
            new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995020785)),
            StringDecoder.GetString(995020714), StringDecoder.GetString(994751659), StringDecoder.GetString(995020721), null), AnnotationToolCommand.PrimaryCommand,
            null, null);
    internal static readonly TypedValueNode SecondaryLiteral =
        new TypedValueNode(typeof(LiteralCalcModel),
            new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995020353)),
            StringDecoder.GetString(995020410), StringDecoder.GetString(995020309), StringDecoder.GetString(995020721), null), AnnotationToolCommand.SecondaryCommand,
            null, null);
    internal static readonly TypedValueNode TertiaryLiteral =
        new TypedValueNode(typeof(LiteralCalcModel),
            new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995020323)),
            StringDecoder.GetString(995020500), StringDecoder.GetString(995020535), StringDecoder.GetString(995020721), null), AnnotationToolCommand.SecondaryCommand,
            null, null);

    protected override void RegisterProperties(Dictionary<object, Dialogs.IPropertyItem> properties) {
        AddProperty(CreatePrimaryItem());
        AddProperty(CreateSecondaryItem());
        AddProperty(CreateTertiaryItem());
    }
    /// <summary>
    /// The descriptor is passed in both key positions, with this node as owner. The three factory
    /// methods differ only in which descriptor they pass, so any layout or style change must be
    /// made in all three.
    /// </summary>
    internal DoublePropertyItem CreatePrimaryItem() {
        return DoublePropertyItem.GetOrCreate(PrimaryLiteral, PrimaryLiteral, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetContext(), CaseTextSource,
            ButtonStyle.Spinner, null, false, null);
    }
    internal DoublePropertyItem CreateSecondaryItem() {
        return DoublePropertyItem.GetOrCreate(SecondaryLiteral, SecondaryLiteral, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetContext(), CaseTextSource,
            ButtonStyle.Spinner, null, false, null);
    }
    internal DoublePropertyItem CreateTertiaryItem() {
        return DoublePropertyItem.GetOrCreate(TertiaryLiteral, TertiaryLiteral, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetContext(), CaseTextSource,
            ButtonStyle.Spinner, null, false, null);
    }
}
