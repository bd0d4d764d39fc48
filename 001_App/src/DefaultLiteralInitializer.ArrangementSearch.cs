/*
 * Evaluates each candidate in turn, collects the scored sections into an ordered list of levels,
 * and optionally pairs each level with the one before it. It then hands levels and pairings to the
 * optimizer's SearchBest, which gets bestScore by reference and starts at level zero. The smaller
 * classes each hold one or two fields and expose a predicate or selector over them, used as
 * filters and projections in LINQ queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase
{
    private sealed partial class ExportContext
    {
        /// <summary>
        /// The work runs only while the worker's indented report call returns true, once before the
        /// loop and again for every candidate. A false result inside the loop returns at once, so
        /// SearchBest is never called and the partly built levels are dropped.
        /// </summary>
        internal void RunSearch((string, string, int, SChord, string, double, string, string)[] candidates) {
            var matcher = new ArrayItemMatcher();
            matcher.Candidates = candidates;
            if(!(!Ordering.Worker.ReportIndentedMessage(string.Empty, Ordering.Level, true))) {
                List<ValueTuple<int, Dictionary<ColumnSection, double>, double, string>> levels;
                List<List<ValueTuple<ColumnSection, ColumnSection>>> pairings;
                // Reads candidates[0], so the array must hold at least one entry; the group set is
                // looked up by the first candidate's Item1.
                var groups = GroupedCandidates[candidates[0].Item1];
                levels = new List<ValueTuple<int, Dictionary<ColumnSection, double>, double, string>>();
                var resolvedColumns = (from t in PrilaFens.WinMain.winMainThis.EtabsData.Braces where DelegateCache.DefaultInstance.IsResolved(t) select t).ToArray();
                pairings = new List<List<ValueTuple<ColumnSection, ColumnSection>>>();
                // The loop counter lives on matcher, the object whose methods serve as the filters
                // in the queries below.
                for(matcher.CurrentIndex = 0; matcher.CurrentIndex < matcher.Candidates.Length; ++matcher.CurrentIndex) {
                    var filter = new DefaultLiteralInitializer.CandidateFilter();
                    if(!(!Ordering.Worker.ReportIndentedMessage(string.Empty, Ordering.Level, true))) {
                        // From the matching segments, the record with the largest pair key is
                        // kept, because the sequence is sorted ascending and Last is taken; Last
                        // throws when no segment matches.
                        filter.CandidateRecord = (from c in PrilaFens.WinMain.winMainThis.EtabsData.Segments where matcher.MatchesCandidateProfile(c) select c).Select(t => DelegateCache.DefaultInstance.PairByLength(t)).OrderBy(t => DelegateCache.DefaultInstance.GetPairKey(t)).Select(t => DelegateCache.DefaultInstance.GetPairValue(t)).Last();
                        // First throws when no section matches the candidate part.
                        filter.CandidateName = (from t in PrilaFens.WinMain.winMainThis.EtabsData.Sections where matcher.MatchesCandidatePart(t) select t).First().Item5;
                        var section = (ColumnSection)(object)PrilaFens.WinMain.winMainThis.EtabsData.Joints.Where(filter.MatchesCandidateName).FirstOrDefault();
                        var samples = PrilaFens.WinMain.winMainThis.EtabsData.Sectors.Where(matcher.MatchesCandidateSample).ToArray();
                        // Keeps the samples whose Item3 equals the chosen record's Item3, compared
                        // as exact doubles.
                        var matchingSamples = (from t in samples where filter.MatchesCandidateDepth(t) select t).ToArray();
                        // Item3 is used as a one-based index into Placements, so it must be at least 1
                        // and no larger than Placements's length or the lookup throws.
                        var ratios = section.EvaluateCandidates(LoadNames, Sections, Placements[matcher.Candidates[matcher.CurrentIndex].Item3 - 1].Item5, matchingSamples, MinDepth, 0d, 20d, MaxDepth, MaxX, MaxWidth, Placements[matcher.Candidates[matcher.CurrentIndex].Item3 - 1].Item1, Placements[matcher.Candidates[matcher.CurrentIndex].Item3 - 1].Item2, Placements[matcher.Candidates[matcher.CurrentIndex].Item3 - 1].Item6, samples, PrilaFens.WinMain.winMainThis.EtabsData, matcher.Candidates[matcher.CurrentIndex].Item1, MaxLength, MaxRatio, Margin, LimitPairs, IsClosed, AllowRotation, new CacheOptions(LayoutKind.ControlCalc));
                        // A pairing list is built only from the second candidate on and only when
                        // IncludeEdges is set, because it compares this level with the previous one in
                        // levels.
                        if(!(!(matcher.CurrentIndex > 0 & IncludeEdges))) {
                            // Reads levels at CurrentIndex - 1. This works because levels and
                            // pairings each gain exactly one entry per candidate, so index i in
                            // either list refers to candidate i.
                            var pairs = DefaultLiteralInitializer.FilterByDemandRatio(matcher.Candidates[matcher.CurrentIndex - 1].Item1, levels[matcher.CurrentIndex - 1].Item2.Keys.ToArray(), matcher.Candidates[matcher.CurrentIndex].Item1, ratios.Keys.ToArray(), PrilaFens.WinMain.winMainThis.EtabsData.LayerPlans, PrilaFens.WinMain.winMainThis.EtabsData.Angles, Penalty);
                            pairings.Add(pairs);
                        }
                        else pairings.Add(null);
                        // Each level stores the candidate's Item3 placement number, its section
                        // ratios, the length of its Item4 and its Item1.
                        levels.Add(new ValueTuple<int, Dictionary<ColumnSection, double>, double, string>(matcher.Candidates[matcher.CurrentIndex].Item3, ratios, matcher.Candidates[matcher.CurrentIndex].Item4.GetLength(), matcher.Candidates[matcher.CurrentIndex].Item1));
                    }
                    else return;
                }
                // Starts at double.MaxValue so that the first scored arrangement the search finds
                // can lower it.
                var bestScore = double.MaxValue;
                // Passes level index 0, the level count and an empty list as the starting
                // arrangement.
                Ordering.Optimizer.SearchBest(false, Ordering.Worker, Ordering.Level, groups, !HasBounds & UpperBound == 100d, ref bestScore, 0d, levels, 0, levels.Count, new List<ValueTuple<int, ColumnSection, double, string>>(), IncludeEdges, pairings, Placements, LowerBound, Scale);
                Ordering.Worker.ReportIndentedMessage(string.Empty, Ordering.Level, true);
            }
        }

        /// <summary>
        /// Plain list indexer, so an index outside CandidateGroups throws.
        /// </summary>
        internal List<ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>>> GetCandidateGroup(int index) {
            return CandidateGroups[index];
        }

        /// <summary>
        /// Plain list indexer, so an index outside BestGroups throws.
        /// </summary>
        internal ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>> GetBestGroup(int index) {
            return BestGroups[index];
        }
    }

    private sealed class ItemMatcher
    {
        public PointListHolder[] Items;
        public int ItemIndex;
        public Func<ValueTuple<int, ColumnSection, double, string>, bool> MatchPredicate;

        /// <summary>
        /// True when the entry's Item1 equals the index reported by the item at ItemIndex.
        /// </summary>
        internal bool MatchesItemCode(ValueTuple<int, ColumnSection, double, string> entry) {
            return entry.Item1 == Items[ItemIndex].GetIndex();
        }
    }

    private sealed class BestIndexPicker
    {
        public ValueTuple<double, string, int>[][] IndexRows;
        public Func<int, int, ValueTuple<int, int, double>> PairSelector;

        /// <summary>
        /// Only the row chooses the value, and column is copied into the result unchanged. For a
        /// row whose Item1 values are 3.2, 1.5 and 2.0, the result is (row, column, 1.5); an empty
        /// row makes First throw.
        /// </summary>
        internal ValueTuple<int, int, double> SelectBestPair(int row, int column) {
            return new ValueTuple<int, int, double>(row, column, IndexRows[row].OrderBy(t => t.Item1).First().Item1);
        }
    }

    private sealed class ContainsIndexFilter
    {
        public int TargetIndex;

        internal bool ContainsTargetIndex(ValueTuple<double, string, List<int>> entry) {
            return entry.Item3.Contains(TargetIndex);
        }
    }

    private sealed class GroupPairer
    {
        public List<ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>>> CandidateGroupList;

        /// <summary>
        /// Pairs the caller's index with the group stored at groupIndex.
        /// </summary>
        internal ValueTuple<int, ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>>> PairWithGroup(int index, int groupIndex) {
            return new ValueTuple<int, ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>>>(index, CandidateGroupList[groupIndex]);
        }
    }

    private sealed class TargetEqualityFilter
    {
        public ColumnSection Target;

        /// <summary>
        /// Compares through Equals with Target passed as object, so the section type's own equality
        /// decides.
        /// </summary>
        internal bool EqualsTarget(FrameSectionData section) {
            return section.Equals((object)Target);
        }
    }

    private sealed class NamePatternFilter
    {
        public (string, string, int, SChord, string, double, string, string) Record;

        /// <summary>
        /// Matches on name equality with the record's Item5.
        /// </summary>
        internal bool MatchesPattern(FrameSectionData section) {
            return section.GetName() == Record.Item5;
        }
    }

    private sealed class CandidateFilter
    {
        public string CandidateName;
        public (string, int, double, string, double, double, string, double, string, double, string, string) CandidateRecord;

        internal bool MatchesCandidateName(FrameSectionData section) {
            return section.GetName() == CandidateName;
        }

        /// <summary>
        /// Exact floating-point equality, so depths that differ only by rounding do not match.
        /// </summary>
        internal bool MatchesCandidateDepth((string, string, double, double, double, double, double, double, double) sample) {
            return sample.Item3 == CandidateRecord.Item3;
        }
    }

    private sealed class RangeFilter
    {
        public int RangeLength;
        public int RangeStart;
        public Func<ValueTuple<int, int, double>, bool> RangePredicate;

        /// <summary>
        /// Half-open range: with RangeStart 4 and RangeLength 3, Item2 values 4, 5 and 6 pass and 7
        /// does not.
        /// </summary>
        internal bool IsInRange(ValueTuple<int, int, double> entry) {
            return entry.Item2 >= RangeStart && entry.Item2 < RangeStart + RangeLength;
        }
    }

    private sealed class ReferenceComparer
    {
        public LongVerticalRebars Reference;

        /// <summary>
        /// Together with IsAtOrAfterReference this splits items by count, and each item satisfies
        /// exactly one of the two, provided ReadCount returns the same value for repeated calls.
        /// </summary>
        internal bool IsBeforeReference(LongVerticalRebars item) {
            return item.ReadCount() < Reference.ReadCount();
        }

        internal bool IsAtOrAfterReference(LongVerticalRebars item) {
            return item.ReadCount() >= Reference.ReadCount();
        }
    }

    /// <summary>
    /// Holds a single name for use by a query.
    /// </summary>
    private sealed class NameHolder
    {
        public string Name;
    }

    /// <summary>
    /// Holds a single item for use by a query.
    /// </summary>
    private sealed class ItemHolder
    {
        public LongVerticalRebars Item;
    }

    /// <summary>
    /// Pairs a string key with a selection context.
    /// </summary>
    private sealed class NamedReference
    {
        public string Key;
        public DefaultLiteralInitializer.SelectionContext Selection;
    }
}
