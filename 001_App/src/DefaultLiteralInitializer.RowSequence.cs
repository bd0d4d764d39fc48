using System;
using System.Linq;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase {

    internal LongVerticalRebars BuildSequence(LongVerticalRebars b) {
        SequenceFilter filter = new SequenceFilter();
        filter.AfterRow = b;
        if (filter.AfterRow == null) {
            // With no filter, a new node is returned only when there are no children; otherwise
            // null.
            if (Children.Count() == 0) {
                return new LongVerticalRebars(Children, GetCommand(), this);
            }
            else {
                return null;
            }
        }
        // Head children are ordered by count, so the new node always lands after them.
        LongVerticalRebars[] head = Children.Where(filter.HasCountAtMost).OrderBy(y => y.ReadCount()).ToArray();
        LongVerticalRebars[] tail = Children.Where(filter.HasCountAbove).OrderBy(z => z.ReadCount()).ToArray();
        // the node to be inserted
        LongVerticalRebars inserted = new LongVerticalRebars(Children, GetCommand(), this);
        // where to insert?
        var sequence = head.Concat(new[] { inserted }).Concat(tail);
        // assign indices
        int index = 0, previous = 0;
        foreach (var node in sequence) {
            // Positions are renumbered from 0 across the combined head, new node and tail, so
            // every existing child may get a new index.
            node.SetCalcerLiteral(LongVerticalRebars.LevelIndexColumn, false, index++);
            // Summary counts must strictly increase along the sequence; with previous counts 3
            // then 2, the second becomes 4.
            if (node.ReadSummaryCount() <= previous)
                node.SetCalcerLiteral(LongVerticalRebars.SplitIndexColumn, false, previous + 1);
            previous = node.ReadSummaryCount();
        }
        return inserted;
    }

    /// <summary>
    /// Splits the rows around the row a new one goes after: the head is the row itself and the
    /// rows below it, the tail the rows above it.
    /// </summary>
    private sealed class SequenceFilter
    {
        public LongVerticalRebars AfterRow;

        internal bool HasCountAtMost(LongVerticalRebars c) {
            return c.ReadCount() <= AfterRow.ReadCount();
        }

        internal bool HasCountAbove(LongVerticalRebars c) {
            return c.ReadCount() > AfterRow.ReadCount();
        }
    }
}
