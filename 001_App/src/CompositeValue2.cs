/*
 * Merges several AlignmentProperty items into one property so that they can be read and edited
 * together. The constructor takes most settings from the first item, combines the flags across all
 * items and attaches weak change handlers to each item's data source; Reset detaches those
 * handlers. Reading Value gives the shared value only when every item matches the first, and
 * otherwise gives null or a combined ArrayValue. Writing Value sets every item, then records one
 * stop point and refreshes the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;

internal sealed partial class CompositeValue2 : AlignmentProperty, IResettable, Dialogs.IMultiSelectionRow {
    private AlignmentProperty[] items;

    private static CallSite<Func<CallSite, object, object, object>> invokeSite;

    /// <summary>
    /// The array must not be empty, because every base argument is read from items[0].
    /// </summary>
    internal CompositeValue2(AlignmentProperty[] items, Dictionary<object, WeakReference> cache)
        : base(items[0].GetKey(), items[0].GetDataKey(), CompositeCalcer.FromItems(items, items[0].session), items[0].IsReadOnly, items[0].GetReadOnlyFlag(), items[0].GetOwner4(), items[0].GetIsEnabled(), items[0].GetUseLoader(), items[0].GetFlagR(), items[0].GetFlagS(), items[0].GetFlagT(), items[0].session, cache, items[0].GetEditor(), items[0].GetDefinition(), items[0].GetFactory(), items[0].ForceCreateNewUI2) {
        this.items = items;
        readOnlyFlag = false;
        // Each flag is true only when every item has it set, so one disabled item out of three
        // makes the composite disabled.
        isEnabled = items.All(x => x.GetIsEnabled());
        useLoader = items.All(x => x.GetUseLoader());
        flagR = items.All(x => x.GetFlagR());
        flagS = items.All(x => x.GetFlagS());

        foreach (AlignmentProperty item in items) {
            ObservableCalcerHost source = item.GetDataSource() as ObservableCalcerHost;
            if (source != null) {
                // The weak handler lets each source raise change notifications without keeping
                // this composite alive.
                WeakEventManager<ObservableCalcerHost, EventArgs>.AddHandler(source, StringDecoder.GetString(994827604), OnSourceChanged);
            }
        }

        viewFactory = items[0].GetFactory();
        // The resolver (the tag) is kept only when every item carries an equal one. Otherwise it becomes null.
        if (viewFactory != null && items.Any(x => !viewFactory.Equals(x.GetFactory()))) {
            viewFactory = null;
        }
    }

    void IResettable.Reset() {
        foreach (AlignmentProperty item in items) {
            ObservableCalcerHost source = item.GetDataSource() as ObservableCalcerHost;
            if (source != null) {
                WeakEventManager<ObservableCalcerHost, EventArgs>.RemoveHandler(source, StringDecoder.GetString(994827604), OnSourceChanged);
                WeakEventManager<ObservableCalcerHost, EventArgs>.RemoveHandler(source, StringDecoder.GetString(994827617), OnSourceChanged);
            }
        }
    }

    internal override bool IsDirty() {
        // Dirty only when all items are dirty, so a single clean item makes the result false.
        return items.All(x => x.IsDirty());
    }

    public override object Value {
        get {
            if (items.Length == 0) {
                return null;
            }
            dynamic first = items[0].Value;
            // Value types skip the dynamic null comparison, so they never take the null return
            // here.
            if (!(first is ValueType) && first == null) {
                return null;
            }
            foreach (AlignmentProperty item in items) {
                // The call site is built once and kept in a static field that all instances share.
                if (invokeSite == null) {
                    invokeSite = CallSite<Func<CallSite, object, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994995647), null, typeof(CompositeValue2), new CSharpArgumentInfo[] {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
                }
                // Calls a member, whose name is decoded at runtime, on the first value with the
                // item's value as its argument, and treats the result as a boolean.
                dynamic same = invokeSite.Target(invokeSite, (object)first, item.Value);
                if (!same) {
                    // If the values differ and the first is an ArrayValue, all item values are
                    // merged into one ArrayValue instead of returning null.
                    if (first is MelteRen.UI.ArrayValue) {
                        return MelteRen.UI.ArrayValue.FromValues(items.Select(x => x.Value).ToArray());
                    }
                    return null;
                }
            }
            return first;
        }
        set {
            // While the session is jumping, writes are ignored and no stop point is recorded.
            if (session.IsJumping()) {
                return;
            }
            foreach (AlignmentProperty item in items) {
                item.SetIsBusy(true);
                item.Value = value;
                item.SetIsBusy(false);
            }
            // A single stop point covers the whole batch of item writes.
            session.AddStopPoint(StringDecoder.GetString(994805923) + GetTitle());
            session.Refresh();
        }
    }

    internal override int GetPosition() {
        return 0;
    }

    internal override string GetLabel() {
        return string.Empty;
    }

    internal override string GetCaption() {
        return string.Empty;
    }

    internal override string GetDescription2() {
        return string.Empty;
    }
}
