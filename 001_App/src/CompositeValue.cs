/*
 * Presents several property items as one editable row for a multi-selection. A read reports a
 * value only when every item agrees, and a write pushes the same value into each item and then
 * records one transaction for the whole batch. The constructor copies its settings from the first
 * item, so the array must hold at least one item. The array is then kept for all later reads,
 * writes and dirty checks. Reset detaches this row's change handler from the items' sources.
 */
using System;
using System.Text;
using System.Windows;

internal sealed partial class CompositeValue : DoublePropertyItem, CalcerInterop.IResettable, CalcerInterop.IMultiSelectionRow
{
    /// <summary>
    /// The selected items; every read, write and dirty check loops over all of them.
    /// </summary>
    private DoublePropertyItem[] items;

    /// <summary>
    /// The row of a multi-selection: it takes the first item's key, host, flags and editor, and
    /// reads and writes the values through all the items.
    /// </summary>
    internal CompositeValue(DoublePropertyItem[] items, System.Collections.Generic.Dictionary<object, WeakReference> cache)
        : base(items[0].GetKey(), (TypedValueNode)items[0].GetDataKey(), items[0].GetDataSource(), items[0].IsReadOnly, items[0].GetReadOnlyFlag(), items[0].GetOwner4(), items[0].GetIsEnabled(), items[0].GetUseLoader(), items[0].GetFlagR(), items[0].GetFlagS(), items[0].GetFlagT(), items[0].session, cache, items[0].GetEditor(), items[0].GetDefinition(), items[0].GetFactory(), items[0].ForceCreateNewUI2)
    {
        this.items = items;
    }

    /// <summary>
    /// Removes the two weak event subscriptions to OnSourceChanged from each item whose data source
    /// is a NotifyingSource; items with a null or other source are passed over.
    /// </summary>
    void CalcerInterop.IResettable.Reset()
    {
        foreach (AlignmentProperty item in items)
        {
            if (item.GetDataSource() != null)
            {
                var obj = item.GetDataSource() as NotifyingSource;
                if (obj!=null)
                {
                    WeakEventManager<NotifyingSource, EventArgs>.RemoveHandler(obj, StringDecoder.GetString(994827604), OnSourceChanged);
                    WeakEventManager<NotifyingSource, EventArgs>.RemoveHandler(obj, StringDecoder.GetString(994827617), OnSourceChanged);
                }
            }
        }
    }
override internal bool IsDirty()
{
        // The row counts as dirty only if every item is dirty: one clean item makes it false, and
        // an empty array gives true.
        foreach (var item in items)
        {
            if (!item.IsDirty())
            {
                return false;
            }
        }
        return true;
}
    override public string ValueString
    {
        get
        {
            if (items.Length==0)
            {
                return string.Empty;
            }
            string first = items[0].ValueString;
            if (first == null)
            {
                return null;
            }
            // Mixed values read as an empty string, so items reading "5", "5" and "7" show
            // nothing, while a null first value is passed on as null.
            foreach (var item in items)
            {
                if (!first.Equals(item.ValueString))
                {
                    return string.Empty;
                }
            }
            return first;
        }
        set
        {
            // While a transaction is busy the write is dropped; otherwise each item is flagged
            // busy around its own assignment, and one description and commit then cover all the
            // items.
            if (Transaction.IsBusy())
            {
                return;
            }
            foreach (var item in items)
            {
                item.SetIsBusy(true);
                item.ValueString = value;
                item.SetIsBusy(false);
            }
            Transaction.SetDescription("1BNU7T6BV2ZPA74XT667DBX0LGCAF.NOPUCE8O5UEF3XJOHX5D1O.GBX9103M3ZVA6B8MSL33Z3GA72HEMBZVQ!S0LEDKB62O2Z8L6K813K2F37V157A5J3O" + GetTitle());
            Transaction.Commit();
        }
    }
    override public object Value
    {
        get
        {
            if (items.Length == 0)
            {
                return null;
            }
            // dynamic makes Equals resolve on the runtime type of the first value, and any
            // mismatch, including a missing value, reads as null.
            dynamic first = items[0].Value;
            if (first == null)
            {
                return null;
            }
            foreach (var item in items)
            {
                if (!first.Equals(item.Value))
                {
                    return null;
                }
            }
            return first;
        }
        set
        {
            if (Transaction.IsBusy())
            {
                return;
            }
            foreach (var item in items)
            {
                item.SetIsBusy(true);
                item.Value = value;
                item.SetIsBusy(false);
            }
            Transaction.SetDescription("1BNU7T6BV2ZPA74XT667DBX0LGCAF.NOPUCE8O5UEF3XJOHX5D1O.GBX9103M3ZVA6B8MSL33Z3GA72HEMBZVQ!S0LEDKB62O2Z8L6K813K2F37V157A5J3O" + GetTitle());
            Transaction.Commit();
        }
    }
    /// <summary>
    /// The row reports position 0 and empty text for its label, caption and second description.
    /// </summary>
    override internal int GetPosition() => 0;
    override internal string GetLabel() => string.Empty;
    override internal string GetCaption() => string.Empty;
    override internal string GetDescription2() => string.Empty;
}
