/*
 * Registers three editable properties on a node: a page selection and a minimum and maximum
 * numeric limit. The constructor seeds their starting values through SetCalcerLiteral, keyed by
 * the shared static keys PageInfo, MinimumLimit and MaximumLimit. RegisterCalcers then builds one
 * property item per key through the Build methods and adds them in that order. Only the page item
 * takes a list of choices, which comes from the command's repeat list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;

[Serializable]
internal sealed class ArrayEvaluationNode : BaseNode {
    /// <summary>
    /// Seeds the defaults after the base constructor has run. The page starts at the command's
    /// first column, or the default value when Columns is empty. The limits start at 0 and 99.
    /// </summary>
    internal ArrayEvaluationNode(CalcerNode b, AnnotationToolCommand e, BinderBase i, params ICalcerHost[] m) : base(b, e, i, m) {
        SetCalcerLiteral(PageInfo, false, e.Columns.FirstOrDefault());
        SetCalcerLiteral(MinimumLimit, false, (0d));
        SetCalcerLiteral(MaximumLimit, false, (99d));
    }
    /// <summary>
    /// These static keys are shared by every instance. Each one is used both to seed a value in the
    /// constructor and to look up or create that value's property item.
    /// </summary>
    internal static readonly CalcerKey PageInfo = new CalcerKey(typeof(ArrayEvaluationNode), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994602043)), StringDecoder.GetString(994640204), string.Empty, StringDecoder.GetString(994640217), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(Assignment), null, false, false);
    internal static readonly TypedValueNode MinimumLimit = new TypedValueNode(typeof(ArrayEvaluationNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994602220)), StringDecoder.GetString(994602255), string.Empty, StringDecoder.GetString(994640217), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode MaximumLimit = new TypedValueNode(typeof(ArrayEvaluationNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994602113)), StringDecoder.GetString(994602447), string.Empty, StringDecoder.GetString(994640217), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard2, null, null);
    /// <summary>
    /// Factory that supplies an empty host array, so the node starts with no hosts.
    /// </summary>
    internal static BaseNode Create(CalcerNode b, AnnotationToolCommand e, BinderBase i) => new ArrayEvaluationNode(b, e, i, System.Array.Empty<ICalcerHost>());
    /// <summary>
    /// The dictionary argument is not used. Each item is added through AddPropertyItem instead.
    /// </summary>
    protected override void RegisterCalcers(Dictionary<object, IPropertyItem> b) {
        AddPropertyItem(BuildPageCalcer());
        AddPropertyItem(BuildMinimumCalcer());
        AddPropertyItem(BuildMaximumCalcer());
    }
    /// <summary>
    /// The page item gets a repeat list from GetCommand, while the two limit items do not.
    /// </summary>
    internal CalcItem<Assignment> BuildPageCalcer() => CalcItem<Assignment>.GetOrCreate(false, PageInfo, PageInfo, this, false, true, GetCommand().CreateRepeatList(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    /// <summary>
    /// Built the same way as the maximum item; only the key differs.
    /// </summary>
    internal DoublePropertyItem BuildMinimumCalcer() => DoublePropertyItem.GetOrCreate(MinimumLimit, MinimumLimit, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
    internal DoublePropertyItem BuildMaximumCalcer() => DoublePropertyItem.GetOrCreate(MaximumLimit, MaximumLimit, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
}
