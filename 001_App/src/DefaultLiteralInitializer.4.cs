using System;
using System.Linq;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase {

    internal dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd BuildSequence(dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd b) {
        SequenceFilter filter = new SequenceFilter();
        filter.avft = b;
        if (filter.avft == null) {
            // With no filter, a new node is returned only when there are no children; otherwise
            // null.
            if (Children.Count() == 0) {
                return new dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd(Children, aqox(), this);
            }
            else {
                return null;
            }
        }
        // Head children are ordered by count, so the new node always lands after them.
        dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd[] head = Children.Where(filter.avfu).OrderBy(y => y.ReadCount()).ToArray();
        dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd[] tail = Children.Where(filter.avfv).OrderBy(z => z.ReadCount()).ToArray();
        // the node to be inserted
        dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd inserted = new dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd(Children, aqox(), this);
        // where to insert?
        var sequence = head.Concat(new[] { inserted }).Concat(tail);
        // assign indices
        int index = 0, previous = 0;
        foreach (var node in sequence) {
            // Positions are renumbered from 0 across the combined head, new node and tail, so
            // every existing child may get a new index.
            node.SetCalcerLiteral(dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd.atfs, false, index++);
            // Summary counts must strictly increase along the sequence; with previous counts 3
            // then 2, the second becomes 4.
            if (node.ReadSummaryCount() <= previous)
                node.SetCalcerLiteral(dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd.atft, false, previous + 1);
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
        public dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd avft;

        internal bool avfu(dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd c) {
            return c.ReadCount() <= avft.ReadCount();
        }

        internal bool avfv(dje_zNNTY5UPVQKTZPSR2BFNN7R32WCY4C4YZF6FAJ59MM5P38BA_ejd c) {
            return c.ReadCount() > avft.ReadCount();
        }
    }
}
