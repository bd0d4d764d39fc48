using System.Collections.Generic;

/// <summary>
/// A closed numeric range; Start is never greater than End.
/// </summary>
internal sealed class Interval
{
    internal double Start;
    internal double End;

    public Interval(double first, double second)
    {
        // Arguments in either order give the same range.
        if (first > second)
        {
            double swap = first;
            first = second;
            second = swap;
        }

        Start = first;
        End = second;
    }

    internal IEnumerable<Interval> Subtract(
        double first,
        double second)
    {
        if (first > second)
        {
            double swap = first;
            first = second;
            second = swap;
        }

        // Edges are compared with a 0.00001 tolerance, so a cut touching an end within that gap
        // counts as outside the range.
        if (second < Start + 0.00001)
        {
            // parameter is entirely before me
            return new Interval[1] { this };
        }

        if (first > End - 0.00001)
        {
            // parameter is entirely after me
            return new Interval[1] { this };
        }

        // A cut covering the whole range within tolerance leaves nothing.
        if (first < Start + 0.00001 && second > End - 0.00001)
        {
            // nothing remains
            return new Interval[0];
        }

        if (first < Start + 0.00001 && second < End - 0.00001)
        {
            // subtract of back section remains, left side gone
            return new Interval[1] { new Interval(second, End) };
        }

        // A cut that starts exactly Start + 0.00001 matches none of the branches and falls through
        // to the empty result.
        if (first > Start + 0.00001 && second > End - 0.00001)
        {
            // subtract of front section remains, right side gone
            return new Interval[1] { new Interval(Start, first) };
        }

        if (first > Start + 0.00001 && second < End - 0.00001)
        {
            // both sides remain, subtract is in middle of this
            return new Interval[2] { new Interval(Start, first), new Interval(second, End) };
        }

        // unknown case, shouldn't appear?
        return new Interval[0];
    }
}
