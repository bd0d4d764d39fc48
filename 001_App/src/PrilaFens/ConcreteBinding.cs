/*
 * Defines a node with three editable settings: a page item of type IOffsetItem, and a minimum and
 * a maximum double. Static keys describe each setting. The constructor seeds the settings'
 * starting literal values, and RegisterCalcers then adds one property item per key, built by the
 * matching Build method, so the stored values and their editors share the same keys. CreateCatalog
 * is a factory that builds the node with no hosts.
 */
using Dialogs;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
namespace PrilaFenS {
    [Serializable]
    sealed class ConcreteBinding : BaseNode {
        /// <summary>
        /// Seeds starting values before any property item exists. The page setting takes the first
        /// entry of IOffsetItem.DefaultItem(), or null if that sequence is empty, and the range
        /// starts at 0 to 99. The minimum and maximum are boxed as double so their type matches the
        /// double property items built for them.
        /// </summary>
        internal ConcreteBinding(CalcerNode context, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(context, command, binder, hosts) {
            SetCalcerLiteral(PageCacheDefinition, false, System.Linq.Enumerable.FirstOrDefault(IOffsetItem.DefaultItem()));
            SetCalcerLiteral(MinimumValue, false, (object)0d);
            SetCalcerLiteral(MaximumValue, false, (object)99d);
        }
        /// <summary>
        /// Key for the page setting; its value type is IOffsetItem, matching the CalcItem built in
        /// BuildPageCalcer.
        /// </summary>
        internal static readonly CalcerKey PageCacheDefinition = new CalcerKey(typeof(ConcreteBinding), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994601633)), StringDecoder.GetString(994738238), string.Empty, StringDecoder.GetString(994640217), default(System.Nullable<System.ValueTuple<System.Boolean, System.Byte, System.Byte, System.Byte, System.Byte>>)), typeof(IOffsetItem), null, false, false);
        internal static readonly TypedValueNode MinimumValue = new TypedValueNode(typeof(ConcreteBinding), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994602330)), StringDecoder.GetString(994602255), string.Empty, StringDecoder.GetString(994640217), default(System.Nullable<System.ValueTuple<System.Boolean, System.Byte, System.Byte, System.Byte, System.Byte>>)), AnnotationToolCommand.Standard2, null, null);
        internal static readonly TypedValueNode MaximumValue = new TypedValueNode(typeof(ArrayEvaluationNode), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994602266)), StringDecoder.GetString(994602447), string.Empty, StringDecoder.GetString(994640217), default(System.Nullable<System.ValueTuple<System.Boolean, System.Byte, System.Byte, System.Byte, System.Byte>>)), AnnotationToolCommand.Standard2, null, null);
        /// <summary>
        /// Passes an empty host array rather than null, so the base constructor receives a valid
        /// params array.
        /// </summary>
        internal static BaseNode CreateCatalog(CalcerNode context, AnnotationToolCommand command, BinderBase binder) {
            return new ConcreteBinding(context, command, binder, System.Array.Empty<ICalcerHost>());
        }
        /// <summary>
        /// Adds the page, minimum and maximum items in that order, which is the order they are
        /// registered with the node.
        /// </summary>
        protected override void RegisterCalcers(Dictionary<object, IPropertyItem> map) {
            AddPropertyItem(BuildPageCalcer());
            AddPropertyItem(BuildMinimumCalcer());
            AddPropertyItem(BuildMaximumCalcer());
        }
        /// <summary>
        /// Passes the key as both key arguments and IOffsetItem.DefaultItem() as the item set,
        /// binding the item to this node's property context.
        /// </summary>
        internal CalcItem<IOffsetItem> BuildPageCalcer() {
            return CalcItem<IOffsetItem>.GetOrCreate(false, PageCacheDefinition, PageCacheDefinition, this, false, true, IOffsetItem.DefaultItem(), (ColumnMode)2, false, false, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), (ButtonStyle)2, null, false, null);
        }
        internal DoublePropertyItem BuildMinimumCalcer() {
            return DoublePropertyItem.GetOrCreate(MinimumValue, MinimumValue, this, false, true, (ColumnMode)2, false, true, false, false, true, GetPropertyContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
        }
        /// <summary>
        /// Uses the same settings as BuildMinimumCalcer and differs only in the key, so both ends
        /// of the range get the same kind of editor.
        /// </summary>
        internal DoublePropertyItem BuildMaximumCalcer() {
            return DoublePropertyItem.GetOrCreate(MaximumValue, MaximumValue, this, false, true, (ColumnMode)2, false, true, false, false, true, GetPropertyContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
        }
    }
}
