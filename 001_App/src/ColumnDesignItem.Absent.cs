using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ColumnDesignItem
{
    /// <summary>
    /// The closure of InsertAfter: the copied item, and the test of the items that go before the
    /// new one. They are the copied one and the items ordered before it, since the items after the
    /// copied one's order follow the new item; so every item is renumbered once.
    /// </summary>
    private sealed class LevelSlot
    {
        public LiteralCalcer rebar;

        internal bool RebarDataSame(LiteralCalcer e)
        {
            return e.ReadOrder() <= rebar.ReadOrder();
        }
    }

    // The closures of Execute (ColumnDesignItem.SectionOptimizer.cs), written in the form of their twins: DefaultLiteralInitializer's
    // BestIndexPicker and GroupPairer, and FrameSectionDesigner's section lookup and corner-size table patch.

    /// <summary>Each group's candidate summaries (cost, name, index), and a batch entry's cheapest cost (BestIndexPicker).</summary>
    private sealed class ColumnGroupData
    {
        public (double, string, int)[][] alow;

        internal (int, int, double) WithCheapestCost(int group, int position)
        {
            // The entry's cost is the smallest Item1 of the group's summaries; First throws on an empty group.
            return (group, position, alow[group].OrderBy(t => t.Item1).First().Item1);
        }
    }

    /// <summary>The picks of a batch, paired back with the groups of the batch by position (GroupPairer).</summary>
    private sealed class SplitResult
    {
        public List<(double, List<(int, ColumnSection, double, string)>)> alrv;

        internal (int, (double, List<(int, ColumnSection, double, string)>)) PairWithPick(int group, int position)
        {
            return (group, alrv[position]);
        }
    }

    /// <summary>A chosen section, found among the model's sections by equality (FrameSectionDesigner reuses an equal section so).</summary>
    private sealed class ColumnRecord
    {
        public ColumnSection ChosenSection;

        internal bool IsChosenSection(FrameSectionData section)
        {
            return section.Equals(ChosenSection);
        }
    }

    /// <summary>
    /// The editable table, flat and row-major (Cells), the name column (NameColumn) and the current row's start (RowStart): a changed
    /// section belongs to the row that carries its name, compared ignoring case as FrameSectionDesigner compares it.
    /// </summary>
    private sealed class TableEditContext
    {
        public string[] Cells;
        public int NameColumn;
        public int RowStart;

        internal bool IsRowSection(ColumnSection section)
        {
            return section.GetName().ToLower() == Cells[RowStart + NameColumn].ToLower();
        }
    }

    /// <summary>
    /// The changed section of a table row and the bar size the row takes: the story entry whose size is closest to the
    /// section's corner bar (the table patch writes the corner bar size, as FrameSectionDesigner writes GetCornerRebarSize;
    /// the sections patched are those whose corner bar differs from the main one).
    /// </summary>
    private sealed class MatchHolder
    {
        public ColumnSection ChangedSection;

        internal ((string, double, double), double) WithOffset((string, double, double) entry)
        {
            return (entry, Math.Abs(entry.Item3 - ChangedSection.GetCornerRebarDiameter()));
        }
    }
}

