using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;

internal sealed partial class CompositeValue2 : AlignmentProperty, IResettable, ICompositeProperty {
    private AlignmentProperty[] items;

    private static CallSite<Func<CallSite, object, object, object>> invokeSite;

    internal CompositeValue2(AlignmentProperty[] items, Dictionary<object, WeakReference> cache)
        : base(items[0].GetName(), items[0].GetDisplayName(), CompositeCalcer.FromItems(items, items[0].History), items[0].IsReadOnly, items[0].GetCategory(), items[0].GetDescription(), items[0].CanEdit(), items[0].CanCopy(), items[0].CanReset(), items[0].CanExpand(), items[0].GetOrder(), items[0].History, cache, items[0].Owner, items[0].GetUnit(), items[0].GetTag(), items[0].ForceCreateNewUI2) {
        this.items = items;
        // Change tracking is turned off here, and updates arrive through the source-change
        // handlers registered below.
        trackValueChanges = false;
        // Each capability holds only if every selected item allows it.
        canEdit = items.All(x => x.CanEdit());
        canCopy = items.All(x => x.CanCopy());
        canReset = items.All(x => x.CanReset());
        canExpand = items.All(x => x.CanExpand());

        foreach (AlignmentProperty item in items) {
            ChangeNotifier source = item.GetDataSource() as ChangeNotifier;
            if (source != null) {
                WeakEventManager<ChangeNotifier, EventArgs>.AddHandler(source, StringDecoder.GetString(994827604), OnSourceChanged);
            }
        }

        tag = items[0].tag;
        // The tag is kept only when every item carries an equal tag. Otherwise it becomes null.
        if (tag != null && items.Any(x => !tag.Equals(x.GetTag()))) {
            tag = null;
        }
    }

    void IResettable.Reset() {
        foreach (AlignmentProperty item in items) {
            ChangeNotifier source = item.GetDataSource() as ChangeNotifier;
            if (source != null) {
                WeakEventManager<ChangeNotifier, EventArgs>.RemoveHandler(source, StringDecoder.GetString(994827604), OnSourceChanged);
                WeakEventManager<ChangeNotifier, EventArgs>.RemoveHandler(source, StringDecoder.GetString(994827617), OnSourceChanged);
            }
        }
    }

    internal override bool AllComponentsEnabled() {
        return items.All(x => x.AllComponentsEnabled());
    }

    public override object Value {
        get {
            if (items.Length == 0) {
                return null;
            }
            dynamic first = items[0].Value;
            // The ValueType check comes first because a dynamic == null on a value type could bind
            // to an operator that the type does not define.
            if (!(first is ValueType) && first == null) {
                return null;
            }
            foreach (AlignmentProperty item in items) {
                if (invokeSite == null) {
                    invokeSite = CallSite<Func<CallSite, object, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994995647), null, typeof(CompositeValue2), new CSharpArgumentInfo[] {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
                }
                // Compares the first value with each item's value through a dynamically bound
                // member call, so the comparison that runs is chosen by the runtime type of the
                // first value. The result is then used directly as a condition.
                dynamic same = invokeSite.Target(invokeSite, (object)first, item.Value);
                if (!same) {
                    // When the items disagree, array values are merged into one combined array
                    // from every item. Any other type reports null, which leaves the field blank.
                    if (first is MelteRen.UI.ArrayValue) {
                        return MelteRen.UI.ArrayValue.FromValues(items.Select(x => x.Value).ToArray());
                    }
                    return null;
                }
            }
            return first;
        }
        set {
            // While history is replaying, writes are ignored, so undo and redo do not record a new
            // step.
            if (History.IsReplaying()) {
                return;
            }
            // History is suppressed for each item, so the per-item writes are not recorded one by
            // one. The single Record and Flush afterwards turn the whole change into one undoable
            // step.
            foreach (AlignmentProperty item in items) {
                item.SuppressHistory(true);
                item.Value = value;
                item.SuppressHistory(false);
            }
            History.Record(StringDecoder.GetString(994805923) + GetTitle());
            History.Flush();
        }
    }

    internal override int Depth() {
        return 0;
    }

    internal override string Prefix() {
        return string.Empty;
    }

    internal override string Suffix() {
        return string.Empty;
    }

    internal override string Label() {
        return string.Empty;
    }
}
