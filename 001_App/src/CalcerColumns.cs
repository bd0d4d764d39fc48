/*
 * Entity that exposes three editable values as calculator items: a name chosen from the command's
 * target levels, a width and a height. The constructor seeds each value through SetCalcerLiteral
 * against one of the static nodes. InitializeCalcers later builds one item per node and registers
 * it, so the nodes link the stored values to their items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

internal sealed class CalcerColumns : EntityBase {
    /// <summary>
    /// Kept so that each call to BuildItemNames can ask the command for a fresh list of levels.
    /// </summary>
    private AnnotationToolCommand command;

    internal CalcerColumns(AnnotationToolCommand command, double width, double height, BuildingLevel level)
        : base(null, new CalcerSettings(), Array.Empty<ICalcerHost>()) {
        this.command = command;
        // The initial name is the level that is passed in.
        SetCalcerLiteral(ItemNameLiteral, false, level.ToString());
        // Width and height are stored as doubles, and their nodes are tied to the command's width
        // and height settings.
        SetCalcerLiteral(WidthLiteral, false, width);
        SetCalcerLiteral(HeightLiteral, false, height);
    }

    internal static readonly ValueNode ItemNameLiteral = new ValueNode(
        typeof(PanelCalcer),
        new CalcerDescriptor(
            new ResourceKey(11, StringDecoder.GetString2(994751810)),
            StringDecoder.GetString2(994777077),
            StringDecoder.GetString2(994751863),
            StringDecoder.GetString2(994751748),
            default((bool, byte, byte, byte, byte)?)),
        typeof(string), null, false, false);

    internal static readonly TypedValueNode WidthLiteral = new TypedValueNode(
        typeof(CalcerColumns),
        new CalcerDescriptor(
            new ResourceKey(12, StringDecoder.GetString2(994751783)),
            StringDecoder.GetString2(994810879),
            StringDecoder.GetString2(994810879),
            StringDecoder.GetString2(994751960),
            default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.WidthSetting, null, null);

    internal static readonly TypedValueNode HeightLiteral = new TypedValueNode(
        typeof(CalcerColumns),
        new CalcerDescriptor(
            new ResourceKey(12, StringDecoder.GetString2(994751999)),
            StringDecoder.GetString2(994811276),
            StringDecoder.GetString2(994811276),
            StringDecoder.GetString2(994751960),
            default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.HeightSetting, null, null);

    protected override void InitializeCalcers(Dictionary<object, IUiPart> items) {
        // The base registration runs first, and the three items are then added in the order width,
        // height, name.
        base.InitializeCalcers(items);
        AddCalcer(BuildWidthCalc());
        AddCalcer(BuildHeightCalc());
        AddCalcer(BuildItemNames());
    }

    /// <summary>
    /// The choices come from CreateTargetList at call time, not from the level passed in for the
    /// initial value, so the two can differ.
    /// </summary>
    internal CalcItem<string> BuildItemNames() {
        // CreateTargetList runs as soon as this line runs, but Select is deferred, so each level
        // is turned into a string only when the choices are enumerated.
        return CalcItem<string>.GetOrCreate(false, ItemNameLiteral, ItemNameLiteral, this, false, true,
            command.CreateTargetList().Select(level => level.ToString()),
            ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource, false,
            StringDecoder.GetString2(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildWidthCalc() {
        // This is the same call as BuildHeightCalc except for the node, which decides which stored
        // value the item edits.
        return DoublePropertyItem.GetOrCreate(WidthLiteral, WidthLiteral, this, false, true,
            ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource,
            ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildHeightCalc() {
        return DoublePropertyItem.GetOrCreate(HeightLiteral, HeightLiteral, this, false, true,
            ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource,
            ButtonStyle.Flat, null, false, null);
    }
}
