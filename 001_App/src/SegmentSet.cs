/*
 * Wraps a list of 2D segments as a comparable, hashable value. Two sets are equal when they have
 * the same count and each pair of endpoints at the same index matches within 1E-07.
 */
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SegmentSet : IEquatable<SegmentSet>
{
    public SegmentSet(IEnumerable<Segment2D> b)
    {
        this.Segments = new List<Segment2D>(b);
        this.hashCode = 17;
        foreach (Segment2D segment in b)
        {
            // Coordinates are matched with a tolerance in Equals, so only the segment count feeds the hash.
            this.hashCode = this.hashCode * 23 + 1;
        }
    }

    public override bool Equals(object b)
    {
        return this.Equals(b as SegmentSet);
    }

    public bool Equals(SegmentSet b)
    {
        if (b == null)
        {
            return false;
        }
        bool result;
        if (this.Segments.Count != b.Segments.Count)
        {
            result = false;
        }
        else
        {
            for (int i = 0; i < this.Segments.Count; i++)
            {
                // Matching is by index, so the same segments in another order, or with P0 and P1
                // swapped, are unequal.
                if (!AnnotationToolCommand.AreEqual2D(this.Segments[i].P0, b.Segments[i].P0, 1E-07) || !AnnotationToolCommand.AreEqual2D(this.Segments[i].P1, b.Segments[i].P1, 1E-07))
                {
                    return false;
                }
            }
            result = true;
        }
        return result;
    }

    public override int GetHashCode()
    {
        return this.hashCode;
    }

    public static bool operator ==(SegmentSet b, SegmentSet e)
    {
        // The default comparer treats two nulls as equal and one null as unequal before calling
        // Equals(SegmentSet).
        return EqualityComparer<SegmentSet>.Default.Equals(b, e);
    }

    public static bool operator !=(SegmentSet b, SegmentSet e)
    {
        return !(b == e);
    }

    private int hashCode;

    internal List<Segment2D> Segments;
}
