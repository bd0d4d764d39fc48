/*
 * Collects six-value points in a set and reports the distinct pairs formed by their fifth and
 * sixth values.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class SectionTable2 {
    internal int sequence;
    internal List<DynamicValue> entries = new List<DynamicValue>();
    internal HashSet<(double, double, double, string, double, double)> uniquePoints = new HashSet<(double, double, double, string, double, double)>();

    internal (double, double)[] DistinctPairs {
        get {
            // The order follows the set's enumeration, which is unspecified.
            return uniquePoints.Select(point => (point.Item5, point.Item6)).Distinct().ToArray();
        }
    }

    internal string FormatPairs() {
        // Pairs (2, 1), (1, 3) and (2, 1) give "1 × 3; 2 × 1", and an empty set gives "". Numbers
        // use the current culture's format.
        string[] parts = uniquePoints.Select(point => (point.Item5, point.Item6)).Distinct().OrderBy(pair => pair.Item1).ThenBy(pair => pair.Item2).Select(pair => pair.Item1.ToString() + " × " + pair.Item2.ToString()).ToArray();
        return string.Join("; ", parts);
    }

    internal string Describe() {
        // With sequence 4 and the pairs above, this returns "4; 1 × 3; 2 × 1".
        return sequence.ToString() + "; " + FormatPairs();
    }
}
