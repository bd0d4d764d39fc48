/*
 * Holds a node with two values, a selected IOffsetItem and a double weight, and shows both as
 * editable columns. The constructor seeds the selection from the first entry of
 * IOffsetItem.DefaultItem() and the weight with 1.0. CreateSelection builds an instance with no
 * extra hosts, and RegisterColumns adds the selection column before the weight column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

#region "Variable nodes"

[Serializable]
internal sealed class Axis2 : BaseNode
{
    internal static readonly ValueNode SelectedItem = new ValueNode(typeof(Axis2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994601978)), StringDecoder.GetString(994738238), string.Empty, StringDecoder.GetString(994640217), null), typeof(IOffsetItem), null, false, false);

    internal static readonly TypedValueNode Weight = new TypedValueNode(typeof(Axis2), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994601903)), StringDecoder.GetString(994614170), StringDecoder.GetString(994614183), StringDecoder.GetString(994640217), null), AnnotationToolCommand.Standard2, null, null);

    internal Axis2(CalcerNode b, AnnotationToolCommand e, BinderBase i, params ICalcerHost[] m) : base(b, e, i, m)
    {
        // FirstOrDefault gives the type's default value when DefaultItem() yields nothing, so the
        // selection can start unset.
        SetCalcerLiteral(SelectedItem, false, IOffsetItem.DefaultItem().FirstOrDefault());
        SetCalcerLiteral(Weight, false, 1.0);
    }

    internal static BaseNode CreateSelection(CalcerNode b, AnnotationToolCommand e, BinderBase i)
    {
        // The empty array fills the params parameter, so the new node gets no hosts.
        return new Axis2(b, e, i, Array.Empty<ICalcerHost>());
    }

    protected override void RegisterColumns(Dictionary<object, ColumnInfo> b)
    {
        AddColumn(BuildSelectionColumn());
        AddColumn(BuildWeightColumn());
    }

    internal CalcItem<IOffsetItem> BuildSelectionColumn()
    {
        // The same DefaultItem() sequence that seeds the constructor's starting value is passed
        // here, so the column and the default draw on one set.
        return CalcItem<IOffsetItem>.GetOrCreate(false, SelectedItem, SelectedItem, this, false, true, IOffsetItem.DefaultItem(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildWeightColumn()
    {
        return DoublePropertyItem.GetOrCreate(Weight, Weight, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }
}

#endregion "Variable nodes"
