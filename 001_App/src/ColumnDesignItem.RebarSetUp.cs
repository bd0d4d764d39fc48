/*
 * Manages the rebar items held in Items: it pastes copied rebar settings onto a set of items,
 * raises change flags, removes unlinked items, shifts selected items one step up or down in order,
 * and inserts a new item after a given one. The paste methods write values from the
 * WinMain.copyData_* fields and then add one history entry, which is dropped again if it recorded
 * nothing. The reordering and insert methods first move Order values and then rebuild every Order
 * from 0 upward, making each Value greater than the one before. ReportInvalidItems rolls the
 * shared history back to a recorded position when a removal fails or throws.
 */
using PrilaFens;
using Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ColumnDesignItem : CalcItemBase {

    /// <summary>
    /// The input is read fully into a list before anything is set, so its count is known for the
    /// history step. Because foreach casts each element to LiteralCalcer, an element of another
    /// type throws InvalidCastException before any property is written.
    /// </summary>
    private void ApplyRebarSettings(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            // The six properties are each written from a different WinMain.copyData_* field, so
            // one call pastes every stored setting at once.
            rebarData.SetCalcerLiteral(LiteralCalcer.NameProperty, false, WinMain.copyData_RebarsNumber);
            rebarData.SetCalcerLiteral(LiteralCalcer.CaptionProperty, false, WinMain.copyData_EdgeRebars);
            rebarData.SetCalcerLiteral(LiteralCalcer.DescriptionProperty, false, WinMain.copyData_CornerRebars);
            rebarData.SetCalcerLiteral(LiteralCalcer.IsVisibleProperty, false, WinMain.copyData_LowerRebarDiameter);
            rebarData.SetCalcerLiteral(LiteralCalcer.IsEnabledProperty, false, WinMain.copyData_LowerRebarNumber);
            rebarData.SetCalcerLiteral(LiteralCalcer.IsDirtyProperty, false, WinMain.copyData_DifferentCornerBar);
        }
        // A history entry is added only when at least one item was touched, and
        // DeleteLastHistoryIfEmpty removes it again if it holds no change, so an empty paste
        // leaves the undo list as it was.
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    /// <summary>
    /// This method and the five that follow repeat the paste pattern for a single property: they
    /// materialize the input, write one copyData_* field to every item, and add the same history
    /// entry only when the list is not empty.
    /// </summary>
    private void ApplyRebarsNumber(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            rebarData.SetCalcerLiteral(LiteralCalcer.NameProperty, false, WinMain.copyData_RebarsNumber);
        }
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    private void ApplyEdgeRebars(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            rebarData.SetCalcerLiteral(LiteralCalcer.CaptionProperty, false, WinMain.copyData_EdgeRebars);
        }
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    private void ApplyCornerRebars(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            rebarData.SetCalcerLiteral(LiteralCalcer.DescriptionProperty, false, WinMain.copyData_CornerRebars);
        }
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    private void ApplyLowerRebarDiameter(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            rebarData.SetCalcerLiteral(LiteralCalcer.IsVisibleProperty, false, WinMain.copyData_LowerRebarDiameter);
        }
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    private void ApplyLowerRebarNumber(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            rebarData.SetCalcerLiteral(LiteralCalcer.IsEnabledProperty, false, WinMain.copyData_LowerRebarNumber);
        }
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    private void ApplyDifferentCornerBar(IEnumerable Bv) {
        List<LiteralCalcer> rebarDatas = new();
        foreach (LiteralCalcer data in Bv) {
            rebarDatas.Add(data);
        }
        foreach (LiteralCalcer rebarData in rebarDatas) {
            rebarData.SetCalcerLiteral(LiteralCalcer.IsDirtyProperty, false, WinMain.copyData_DifferentCornerBar);
        }
        if (rebarDatas.Count > 0) {
            GetHistory().AppendHistory(StringDecoder.GetString(994647980));
            GetHistory().DeleteLastHistoryIfEmpty();
        }
    }

    /// <summary>
    /// The flags are only ever set to true and never cleared, so values the caller set earlier are
    /// kept.
    /// </summary>
    internal override void ApplyFlags(ref bool change, ref bool changeModel, ref bool f) {
        bool canDo = WinMain.MBuilding.CanDo(this, new[] { DefaultArgument });
        // The non-short-circuit | evaluates both operands. When there is no EtabsData, or CanDo
        // allows the action, changeModel and f are raised and change is left untouched; otherwise
        // only change is raised.
        if (WinMain.winMainThis.EtabsData == null | canDo) {
            changeModel = f = true;
            return;
        }
        change = true;
    }

    internal void ReportInvalidItems(IEnumerable<LiteralCalcer> selectedRebars) {
        // The history position is taken before any removal, so both a failed removal and an
        // exception return the history to this point.
        int position = GetHistory().GetHistoryPosition();
        try {
            bool change = false;
            // ToArray takes a snapshot of the unlinked items first, so removing them from Items
            // does not disturb the sequence being iterated.
            foreach (LiteralCalcer rebarData in selectedRebars.Where(e => e.LinkingRebar is null).ToArray()) {
                change = change || !Items.Remove(rebarData);
            }
            if (change) {
                GetHistory().RestoreHistory(position);
            }
        } catch {
            GetHistory().RestoreHistory(position);
        }
    }

    internal void AssignForwardNumbering(IEnumerable<LiteralCalcer> selectedRebars) {
        // Selected items are sorted by ascending Order; the remaining items are sorted by
        // descending Order.
        List<LiteralCalcer> RebarssSort = new(from e in selectedRebars orderby e.ReadOrder() select e);
        List<LiteralCalcer> RebarNotInSelected = new(from e in Items.Except(RebarssSort) orderby -e.ReadOrder() select e);
        // Nothing happens when the selection is empty or covers every item.
        if (RebarssSort.Count > 0 && RebarNotInSelected.Count > 0) {
            LiteralCalcer[] backupRebars = RebarssSort.ToArray();
            // Selected items are handled from the highest Order down, so the top one moves first
            // and frees the slot for the one below. With five items and orders 2 and 3 selected, 3
            // becomes 4, and then 2 becomes 3. An item already at the last index stays put, and so
            // does the block beneath it.
            foreach (var rebar in backupRebars.OrderBy(e => -e.ReadOrder())) {
                if (rebar.ReadOrder() < Items.Count() - 1 && !RebarssSort.Any(r => r.ReadOrder() == rebar.ReadOrder() + 1)) {
                    rebar.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, rebar.ReadOrder() + 1);
                }
            }
            backupRebars = RebarNotInSelected.ToArray();
            // Each unselected item steps down while a selected item sits directly below it. In the
            // example above, the item at 4 finds a selected item at 3 and moves to 3.
            foreach (var rebar in backupRebars) {
                LiteralCalcer target = rebar;
                while (RebarssSort.Any(r => r.ReadOrder() == target.ReadOrder() - 1)) {
                    target.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, (target.ReadOrder() - 1));
                }
            }

            int first = 0, last = 0;
            // For example, values 1, 1, 5, 3 are taken in the order 1, 1, 3, 5 and become 1, 2, 3,
            // 5 with orders 0 to 3. Since last starts at 0, a first value of 0 or less is raised
            // to 1.
            foreach (LiteralCalcer rebar in (from e in Items orderby e.ReadValueAsInt() select e).ToArray()) {
                rebar.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, first++);
                if (rebar.ReadValueAsInt() <= last) {
                    rebar.SetCalcerLiteral(LiteralCalcer.ValueProperty, false, (last + 1));
                }
                last = rebar.ReadValueAsInt();
            }
        }
    }
    internal void AssignReverseNumbering(IEnumerable<LiteralCalcer> selectedRebars) {
        List<LiteralCalcer> RebarssSort = new(from e in selectedRebars orderby e.ReadOrder() select e);
        List<LiteralCalcer> RebarNotInSelected = new(from e in Items.Except(RebarssSort) orderby -e.ReadOrder() select e);
        if (RebarssSort.Count > 0 && RebarNotInSelected.Count > 0) {
            LiteralCalcer[] backupRebars = RebarssSort.ToArray();
            foreach (var rebar in backupRebars) {
                // Selected items are handled from the lowest Order up, so orders 2 and 3 become 1
                // and 2. An item at 0 is not moved, and neither is a block that starts at 0.
                if (rebar.ReadOrder() > 0 && !RebarssSort.Any(r => r.ReadOrder() == rebar.ReadOrder() - 1)) {
                    rebar.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, (rebar.ReadOrder() - 1));
                }
            }
            backupRebars = RebarNotInSelected.ToArray();
            foreach (var rebar in backupRebars) {
                LiteralCalcer target = rebar;
                // Each unselected item steps up while a selected item sits directly above it.
                while (RebarssSort.Any(r => r.ReadOrder() == target.ReadOrder() + 1)) {
                    target.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, (target.ReadOrder() + 1));
                }
            }

            // Orders are rebuilt from 0, sorted by Value, and the values are raised so each is
            // greater than the one before.
            int first = 0, last = 0;
            foreach (LiteralCalcer rebar in (from e in Items orderby e.ReadValueAsInt() select e).ToArray()) {
                rebar.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, first++);
                if (rebar.ReadValueAsInt() <= last) {
                    rebar.SetCalcerLiteral(LiteralCalcer.ValueProperty, false, (last + 1));
                }
                last = rebar.ReadValueAsInt();
            }
        }
    }

    internal LiteralCalcer InsertAfter(LiteralCalcer copyiedRebar) {
        LevelSlot appendRebarContainer = new();
        appendRebarContainer.rebar = copyiedRebar;
        // With no item to insert after, a new item is returned only when Items is empty; otherwise
        // the result is null.
        if (appendRebarContainer.rebar is null) {
            if (Items.Count() == 0) {
                return new LiteralCalcer(Items, GetModel(), this, Array.Empty<ICalcerHost>());
            } else {
                return null;
            }
        }
        // The new sequence is the items matching RebarDataSame (the copied item and those before
        // it), then the new item, then every item after the copied item's order.
        LiteralCalcer[] rebarDatas = Items.Where(appendRebarContainer.RebarDataSame).OrderBy(e => e.ReadOrder()).ToArray();
        // The items after the insert point are those whose Order is strictly greater than the
        // copied item's Order.
        LiteralCalcer[] nextRebars = Items.Where(E => appendRebarContainer.rebar.ReadOrder() < E.ReadOrder()).OrderBy(e => e.ReadOrder()).ToArray();
        LiteralCalcer newRebar = new(Items, GetModel(), this, Array.Empty<ICalcerHost>());
        IEnumerable<LiteralCalcer> allNewRebars = rebarDatas.Append(newRebar).Concat(nextRebars);
        // The orders are renumbered from 0, and each Value is raised to one more than the previous
        // Value when it is not already greater. If the existing values are 1 and 2 and the new
        // item reads 0, the new item becomes 3, and a following item holding 3 then becomes 4.
        int level = 0, maxTap = 0;
        foreach (LiteralCalcer rebarData in allNewRebars) {
            rebarData.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, level++);
            if (rebarData.ReadValueAsInt() <= maxTap) {
                rebarData.SetCalcerLiteral(LiteralCalcer.ValueProperty, false, maxTap + 1);
            }
            maxTap = rebarData.ReadValueAsInt();
        }
        return newRebar;
    }
}
