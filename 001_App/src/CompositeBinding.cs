/*
 * Combines several CalcItem<TV> into one value. Reading Value merges the items into one shared
 * value, or a Mixed marker when they differ, or a list of per-item pairs in array mode. Writing
 * Value assigns the same value to every item and commits a single labelled transaction. AllValid
 * and FirstValue also consult the items in order, and Reset unhooks change handlers from their
 * data sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;

internal sealed partial class CompositeBinding<TV> : CalcItem<TV>, Dialogs.IResettable, Dialogs.IMultiEditable {
    private CalcItem<TV>[] items;
    /// <summary>
    /// Takes the first element of the first item whose raw value is a non-empty
    /// IEnumerable&lt;TV&gt;. If no item qualifies, for example when all are scalars or empty
    /// lists, it falls back to base.FirstValue.
    /// </summary>
    internal override object FirstValue {
        get {
            foreach (CalcItem<TV> item in this.items) {
                IEnumerable<TV> enumerable = item.GetRawValue() as IEnumerable<TV>;
                if (enumerable != null && Enumerable.Any(enumerable)) {
                    return (object)Enumerable.FirstOrDefault(enumerable);
                }
            }
            return base.FirstValue;
        }
    }
    /// <summary>
    /// Removes OnSourceChanged from two events, named by decoded strings, on each item's
    /// NotifyingSource. Items with no data source, or whose source is not a NotifyingSource, are
    /// skipped.
    /// </summary>
    void Dialogs.IResettable.Reset() {
        foreach (AlignmentProperty property in this.items) {
            if (property.GetDataSource() != null) {
                NotifyingSource source = (object)property.GetDataSource() as NotifyingSource;
                if (source != null) {
                    WeakEventManager<NotifyingSource, EventArgs>.RemoveHandler(source, StringDecoder.GetString(994827604), new EventHandler<EventArgs>(this.OnSourceChanged));
                    WeakEventManager<NotifyingSource, EventArgs>.RemoveHandler(source, StringDecoder.GetString(994827617), new EventHandler<EventArgs>(this.OnSourceChanged));
                }
            }
        }
    }
    [SpecialName]
    internal override bool AllValid() {
        foreach (CalcItem<TV> item in this.items) {
            if (!item.AllValid()) {
                return false;
            }
        }
        return true;
    }
    public override object Value {
        get {
            // With no items the result is null rather than Mixed.
            if (this.items.Length == 0) {
                return (object)null;
            }
            // In array mode nothing is merged; the result is each item's ValueAndList in item
            // order.
            if (this.IsArray()) {
                List<ValueTuple<object, IList>> list = new List<ValueTuple<object, IList>>();
                foreach (CalcItem<TV> item in this.items) {
                    list.Add(item.ValueAndList);
                }
                return (object)list;
            }
            dynamic first = this.items[0].Value;
            // A null first value gives null only if every item is null; values (null, 5) give
            // Mixed.
            if (first == null) {
                if (Enumerable.Any(this.items, b => b.Value != null))
                    return (object)Markers.Mixed;
                return (object)null;
            }
            // Compares first with every item, item 0 included, through a member named by a decoded
            // string and invoked dynamically. For values (3, 3, 4) the third comparison is false,
            // so Mixed is returned.
            foreach (CalcItem<TV> item in this.items) {
                // The call site is built once and cached in a static shared by every instance of
                // this generic type.
                if (BinderSites.InvokeMemberSite == null) {
                    BinderSites.InvokeMemberSite = CallSite<Func<CallSite, object, object, object>>.Create(
                        Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(
                            CSharpBinderFlags.None,
                            StringDecoder.GetString(994995647),
                            null,
                            typeof(CompositeBinding<TV>),
                            new CSharpArgumentInfo[] {
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                            }));
                }
                object same = BinderSites.InvokeMemberSite.Target(BinderSites.InvokeMemberSite, (object)first, (object)item.Value);
                if (!(dynamic)same) {
                    return (object)Markers.Mixed;
                }
            }
            return (object)first;
        }
        set {
            // Assignments made while a transaction is busy are dropped.
            if (Transaction.IsBusy())
                return;
            for (int index = 0; index < this.items.Length; ++index) {
                // Each item is switched to silent only for its own assignment, then back. The
                // whole batch is then labelled and committed once.
                this.items[index].SetSilent(true);
                this.items[index].Value = value;
                this.items[index].SetSilent(false);
            }
            Transaction.SetLabel(StringDecoder.GetString(994805923) + this.GetLabel());
            Transaction.Commit();
        }
    }
    [SpecialName]
    internal override int SortOrder() {
        return 0;
    }
    [SpecialName]
    internal override string DisplayName() {
        return string.Empty;
    }
    [SpecialName]
    internal override string Tooltip() {
        return string.Empty;
    }
    [SpecialName]
    internal override string Category() {
        return string.Empty;
    }

    private static class BinderSites {
        internal static CallSite<Func<CallSite, object, object, object>> InvokeMemberSite;
    }
}
