/*
 * Edits the rebar rows under this item. The Apply methods write one copied value into a column of
 * every selected row, then record and commit the document change. The Renumber methods and
 * InsertBar reorder rows by rewriting their level indexes. All three end in RenumberRows, which
 * turns the final order into consecutive level indexes and rising split indexes.
 * UpdateWithRollback removes rows under a document checkpoint and restores it on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogs;
using LvcRebar = LongVerticalRebars;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase {

    /// <summary>
    /// Every item is cast to LvcRebar while it is copied, before any write, so an item of another
    /// type throws before any row changes. The change is recorded and committed only when at least
    /// one row was set.
    /// </summary>
    private void ApplyCornerRebars(IEnumerable selectedColumns) {
        var columns = new List<LvcRebar>();
        foreach(LvcRebar item in selectedColumns) {
            columns.Add(item);
        }
        foreach(var item in columns) {
            item.SetCalcerLiteral(LvcRebar.DescriptionColumn, false, PrilaFens.WinMain.copyData_CornerRebars);
        }

        if(columns.Count > 0) {
            GetDocument().RecordChange(StringDecoder.GetString(994647980));
            GetDocument().Commit();
        }
    }
    /// <summary>
    /// Same pattern as ApplyCornerRebars, writing copyData_LowerRebarDiameter into
    /// LvcRebar.IsVisibleColumn.
    /// </summary>
    private void ApplyLowerRebarDiameter(IEnumerable selectedColumns) {
        var columns = new List<LvcRebar>();
        foreach(LvcRebar item in selectedColumns) {
            columns.Add(item);
        }
        foreach(var item in columns) {
            item.SetCalcerLiteral(LvcRebar.IsVisibleColumn, false, PrilaFens.WinMain.copyData_LowerRebarDiameter);
        }

        if(columns.Count > 0) {
            GetDocument().RecordChange(StringDecoder.GetString(994647980));
            GetDocument().Commit();
        }
    }
    /// <summary>
    /// Same pattern, writing copyData_LowerRebarNumber into LvcRebar.LowerRebarNumberColumn.
    /// </summary>
    private void ApplyLowerRebarNumber(IEnumerable selectedColumns) {
        var columns = new List<LvcRebar>();
        foreach(LvcRebar item in selectedColumns) {
            columns.Add(item);
        }
        foreach(var item in columns) {
            item.SetCalcerLiteral(LvcRebar.LowerRebarNumberColumn, false, PrilaFens.WinMain.copyData_LowerRebarNumber);
        }

        if(columns.Count > 0) {
            GetDocument().RecordChange(StringDecoder.GetString(994647980));
            GetDocument().Commit();
        }
    }
    /// <summary>
    /// Same pattern, writing copyData_DifferentCornerBar into LvcRebar.DifferentCornerBarColumn.
    /// </summary>
    private void ApplyDifferentCornerBar(IEnumerable selectedColumns) {
        var columns = new List<LvcRebar>();
        foreach(LvcRebar item in selectedColumns) {
            columns.Add(item);
        }
        foreach(var item in columns) {
            item.SetCalcerLiteral(LvcRebar.DifferentCornerBarColumn, false, PrilaFens.WinMain.copyData_DifferentCornerBar);
        }

        if(columns.Count > 0) {
            GetDocument().RecordChange(StringDecoder.GetString(994647980));
            GetDocument().Commit();
        }
    }

    /// <summary>
    /// Sets the second and third flags and leaves first as the caller passed it.
    /// </summary>
    internal override void ApplyFlags(ref bool first, ref bool second, ref bool third) {
        second = true;
        third = true;
    }

    internal void UpdateWithRollback(IEnumerable<LvcRebar> columns) {
        int checkpoint = GetDocument().GetCheckpoint();
        try {
            bool failed = false;
            // ToArray fixes the set of non-ignored rows before any update. Because of the
            // short-circuit, Remove is not called again once one row has failed, and one
            // failure rolls back every row.
            foreach(var column in columns.Where(c => !c.IsIgnored()).ToArray()) {
                failed = failed || !Children.Remove(column);
            }
            if(failed) {
                GetDocument().RollbackTo(checkpoint);
            }
        } catch {
            // Any exception during removal also rolls back to the checkpoint and is not rethrown.
            GetDocument().RollbackTo(checkpoint);
        }
    }

    internal void RenumberAscending(IEnumerable<LvcRebar> toBeInitialized) {
        // Selected rows are handled from the highest ReadCount down so that a contiguous block
        // moves together. With rows at 0..3 and rows 1 and 2 selected, row 2 goes to 3 first, so
        // row 1 then finds no selected row at 2 and goes to 2.
        var enumerable = new List<LvcRebar>(toBeInitialized.OrderBy(c => -c.ReadCount()));

        var columnsEnumerable = new List<LvcRebar>(Children.Except(enumerable).OrderBy(c => c.ReadCount()));

        // Nothing moves unless there is at least one selected and one unselected row.
        if(enumerable.Count == 0 || columnsEnumerable.Count == 0) return;

        foreach(var novelColumn in enumerable.ToArray()) {
            // A selected row at the last index (Children count minus one) stays, as does one whose
            // next index is held by another selected row.
            if(novelColumn.ReadCount() < Children.Count() - 1 &&
                !(enumerable.Where(c => c.ReadCount() == novelColumn.ReadCount() + 1)).Any()) {

                novelColumn.SetCalcerLiteral(LvcRebar.LevelIndexColumn, false,
                    novelColumn.ReadCount() + 1);
            }
        }

        foreach(var existingColumn in columnsEnumerable.ToArray()) {
            // Each unselected row steps down one index at a time while a selected row shares its
            // ReadCount. In the example above, the row at 3 steps to 2 and then to 1, filling the
            // gap.
            while(enumerable.Where(c => c.ReadCount() == existingColumn.ReadCount()).Any()) {
                existingColumn.SetCalcerLiteral(LvcRebar.LevelIndexColumn, false,
                    existingColumn.ReadCount() - 1);
            }
        }

        RenumberRows(Children.OrderBy(r => r.ReadCount()).ToArray());
    }

    internal void RenumberDescending(IEnumerable<LvcRebar> toBeRemoved) {
        // Mirror of RenumberAscending that moves selected rows one place toward index 0. It
        // handles the lowest ReadCount first, and unselected rows step up to make room.
        var enumerable = new List<LvcRebar>(toBeRemoved.OrderBy(c => c.ReadCount()));

        var columnsEnumerable = new List<LvcRebar>(Children.Except(enumerable).OrderBy(c => -c.ReadCount()));

        if(enumerable.Count == 0 || columnsEnumerable.Count == 0) return;

        foreach(var novelColumn in enumerable.ToArray()) {
            if(novelColumn.ReadCount() > 0 &&
                !(enumerable.Where(c => c.ReadCount() == novelColumn.ReadCount() - 1)).Any()) {

                novelColumn.SetCalcerLiteral(LvcRebar.LevelIndexColumn, false,
                    novelColumn.ReadCount() - 1);
            }
        }

        foreach(var existingColumn in columnsEnumerable.ToArray()) {
            while(enumerable.Where(c => c.ReadCount() == existingColumn.ReadCount()).Any()) {
                existingColumn.SetCalcerLiteral(LvcRebar.LevelIndexColumn, false,
                    existingColumn.ReadCount() + 1);
            }
        }

        RenumberRows(Children.OrderBy(r => r.ReadCount()).ToArray());
    }

    internal LvcRebar InsertBar(LvcRebar reference) {
        if(reference == null) {
            // Without a reference, a row is created only when there are no rows, and no
            // renumbering runs. Otherwise null is returned.
            if(Children.Count() == 0) {
                return new LvcRebar(Children, GetCommand(), this, Array.Empty<ICalcerHost>());
            }
            return null;
        }

        // Both halves are built as arrays before the new row is constructed, so it cannot appear
        // in them even if its constructor adds it to Children.
        var before = Children.Where(c => c.ReadCount() < reference.ReadCount())
            .OrderBy(c => c.ReadCount()).ToArray();
        IEnumerable<LvcRebar> after = Children.Where(c => c.ReadCount() >= reference.ReadCount())
            .OrderBy(c => c.ReadCount()).ToArray();

        var inserted = new LvcRebar(Children, GetCommand(), this, Array.Empty<ICalcerHost>());
        // The new row takes the reference's place. With rows at 0, 1, 2 and the reference at 1,
        // renumbering gives 0, the new row at 1, the reference at 2 and the last row at 3.
        var rows = before.Concat(new[] { inserted }).Concat(after);

        RenumberRows(rows);

        return inserted;
    }

    private static void RenumberRows(IEnumerable<LvcRebar> rows) {
        int runningLevelIndex = 0;
        int runningSplitIndex = 0;
        foreach(var row in rows) {
            row.SetCalcerLiteral(LvcRebar.LevelIndexColumn, false, runningLevelIndex++);
            // Keeps split indexes strictly rising along the order, starting at 1. If
            // ReadSummaryCount reads back the value written, summary counts 0, 0, 5, 3 become 1,
            // 2, 5, 6.
            if(row.ReadSummaryCount() <= runningSplitIndex) {
                row.SetCalcerLiteral(LvcRebar.SplitIndexColumn, false,
                    runningSplitIndex + 1);
            }
            // Read after the possible write, so the next row is compared against this row's final
            // value.
            runningSplitIndex = row.ReadSummaryCount();
        }
    }
}
