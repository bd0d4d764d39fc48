/*
 * Supplies the small key selectors, projections, predicates and aggregates that LINQ queries over
 * column sections, placed parts, weighted label tuples and report rows need, as instance methods
 * on one shared DelegateCache. Most members only pick a tuple field, so a query can pass a method
 * group instead of a lambda. The rest do work: they group parts by plan position and stack them by
 * height, find minima and maxima, sum weighted counts, and keep the original list index after
 * filtering. ArrayItemMatcher holds a candidate array and a mutable index that its three
 * predicates read on every call. ExportContext is a bag of shared state filled and read by other
 * members of the outer class.
 */
using devDept.Geometry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

sealed partial class DefaultLiteralInitializer : CalcItemBase
{
    internal sealed partial class DelegateCache
    {
        /// <summary>
        /// Shared instance whose methods are handed out as delegates, so one object serves every
        /// query.
        /// </summary>
        internal static readonly DelegateCache DefaultInstance = new DelegateCache();
        internal static Func<BarItem, double> NegatedMeasure;

        /// <summary>The row's level index: rows are taken bottom storey first.</summary>
        internal int MeasureSize(BarItem b) => b.ReadCount();

        /// <summary>The row's level index negated, so the table shows the top storey first.</summary>
        internal double NegatedLength(BarItem b) => -b.ReadCount();

        /// <summary>Whether the report has an element to refresh.</summary>
        internal bool HasSource(SectionCalcReport b) => b.GetElement() != null;

        /// <summary>
        /// Keys a group by its integer key and labels it with the formatted X/Y of the group's
        /// first section only; later members are ignored. First throws if the group is empty.
        /// </summary>
        internal (int, string) SummarizeGroup(IGrouping<int, (int, ColumnSection, double, string)> b)
        {
            return (b.Key, PointListHolder.FormatPoint(b.Select(e => (e.Item2.GetX(), e.Item2.GetY())).First()));
        }

        internal int GetFirstKey((int, string) b)
        {
            return b.Item1;
        }

        /// <summary>
        /// Labels are made distinct before building the holder, so a label that repeats inside one
        /// key group is stored once.
        /// </summary>
        internal PointListHolder CreatePartGroup(IGrouping<int, (int, string)> b)
        {
            return new PointListHolder(b.Key, b.Select(GetLabel).Distinct().ToArray());
        }

        internal string GetLabel((int, string) b)
        {
            return b.Item2;
        }

        internal int GetGroupCount(PointListHolder b)
        {
            return b.GetIndex();
        }

        /// <summary>
        /// Pairs the group with a copy of its own leading double, so OrderBy can take the weight
        /// while the whole group is kept.
        /// </summary>
        internal ((double, List<(int, ColumnSection, double, string)>), double) WrapWithWeight((double, List<(int, ColumnSection, double, string)>) b)
        {
            return (b, b.Item1);
        }

        internal double GetWeight(((double, List<(int, ColumnSection, double, string)>), double) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// Matches the Select overload that passes the element and its position. The position is
        /// stored next to the list, so after HasNoEntries filters out empty lists, GetIndex still
        /// returns where each list sat in the source.
        /// </summary>
        internal (int orderKey, List<(double, List<(int, ColumnSection, double, string)>)>) PairWithIndex(List<(double, List<(int, ColumnSection, double, string)>)> b, int e)
        {
            return (e, b);
        }

        internal bool HasNoEntries((int, List<(double, List<(int, ColumnSection, double, string)>)>) b)
        {
            return !b.Item2.Any();
        }

        internal int GetIndex((int, List<(double, List<(int, ColumnSection, double, string)>)>) b)
        {
            return b.Item1;
        }

        internal string GetName((double, string, int) b)
        {
            return b.Item2;
        }

        internal string GetDisplayName((double, string, int) b)
        {
            return b.Item2;
        }

        internal int GetValue(KeyValuePair<int, int> b)
        {
            return b.Value;
        }

        internal int[] CollectKeys(IGrouping<int, KeyValuePair<int, int>> b)
        {
            return b.Select(GetKey).ToArray();
        }

        internal int GetKey(KeyValuePair<int, int> b)
        {
            return b.Key;
        }

        internal int[] WrapInArray(int b)
        {
            return new int[] { b };
        }

        internal int GetSecondId((int, int, double) b)
        {
            return b.Item2;
        }

        internal int GetFirstId((int, int, double) b)
        {
            return b.Item1;
        }

        internal ((double, List<(int, ColumnSection, double, string)>), double) WrapWithFirst((double, List<(int, ColumnSection, double, string)>) b)
        {
            return (b, b.Item1);
        }

        internal double GetWeightOfPair(((double, List<(int, ColumnSection, double, string)>), double) b)
        {
            return b.Item2;
        }

        internal int GetOuterKey((int, (double, List<(int, ColumnSection, double, string)>)) b)
        {
            return b.Item1;
        }

        internal (double, List<(int, ColumnSection, double, string)>) GetInnerGroup((int, (double, List<(int, ColumnSection, double, string)>)) b)
        {
            return b.Item2;
        }

        internal string GetPartName((string, string, int, PlacedPart, string, double, string, string) b)
        {
            return b.Item1;
        }

        internal double GetFirstWeight(((string, double, double), double) b)
        {
            return b.Item2;
        }

        internal double GetSecondWeight(((string, double, double), double) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// True for every section whose IsCircular flag is false.
        /// </summary>
        internal bool IsNotHidden(ColumnSection b)
        {
            return !b.IsCircular;
        }

        internal (string, int) PairNameWithCount(string b, int e)
        {
            return (b, e);
        }

        /// <summary>
        /// Case-insensitive match through ToLower on both sides; a null name gives false instead of
        /// throwing. The two methods below work the same way, each against its own label.
        /// </summary>
        internal bool MatchesPrimaryLabel((string, int) b)
        {
            return b.Item1 != null && b.Item1.ToLower() == StringDecoder.GetString(994820160).ToLower();
        }

        internal (string, int) PairLabelWithCount(string b, int e)
        {
            return (b, e);
        }

        internal bool MatchesSecondaryLabel((string, int) b)
        {
            return b.Item1 != null && b.Item1.ToLower() == StringDecoder.GetString(994795886).ToLower();
        }

        internal (string, int) PairTitleWithCount(string b, int e)
        {
            return (b, e);
        }

        internal bool MatchesTertiaryLabel((string, int) b)
        {
            return b.Item1 != null && b.Item1.ToLower() == StringDecoder.GetString(994795896).ToLower();
        }

        internal double GetTotalWeight(((string, double, double), double) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// Parts with equal X and Y fall into one group when this is the grouping key, whatever
        /// their height.
        /// </summary>
        internal (double, double) GetPartPosition((string, string, int, PlacedPart, string, double, string, string) b)
        {
            return (((Point2D)b.Item4.GetLocation()).X, ((Point2D)b.Item4.GetLocation()).Y);
        }

        /// <summary>
        /// Sorts one plan-position group by Z, from the lowest part up. OrderBy is stable, so parts
        /// at equal height keep their input order.
        /// </summary>
        internal (string, string, int, PlacedPart, string, double, string, string)[] OrderPartsByElevation(IGrouping<(double, double), (string, string, int, PlacedPart, string, double, string, string)> b)
        {
            return b.OrderBy(GetPartElevation).ToArray();
        }

        internal double GetPartElevation((string, string, int, PlacedPart, string, double, string, string) b)
        {
            return b.Item4.GetLocation().Z;
        }

        /// <summary>
        /// Each part becomes its integer Item3 followed by its Item5 text, and the pieces are
        /// joined by the decoded separator. For (3,"a") and (5,"b") the pieces are "3a" and "5b".
        /// </summary>
        internal string JoinPartCodes((string, string, int, PlacedPart, string, double, string, string)[] b)
        {
            return
                string.Join(StringDecoder.GetString(994823885),
                            b.Select(e => e.Item3.ToString() + e.Item5));
        }

        internal string GetCaption((double, string, int) b)
        {
            return b.Item2;
        }

        internal string GetHeading((double, string, int) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// Totals weight times list length for each entry. For entries (2.5, [1,2]) and (4, [7])
        /// the total is 2.5*2 + 4*1 = 9. An empty or missing list gets about 1.8e306 in place of a
        /// sum, so in an ascending sort by total it falls after any list with a smaller sum.
        /// </summary>
        internal (List<(double, string, List<int>)>, double) SumWeightedCounts(List<(double, string, List<int>)> b)
        {
            return (b, !CollectionHelpers.HasItems(b) ? 1.7976931348623156e+306 : b.Sum(ComputeWeightedCount));
        }

        internal double ComputeWeightedCount((double, string, List<int>) b)
        {
            return b.Item1 * b.Item3.Count;
        }

        internal double GetTotalOfPair((List<(double, string, List<int>)>, double) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// Returns the smallest Item1, or 0.0 for an empty array. For [(3,"A"),(1,"B")] the result
        /// is 1.
        /// </summary>
        internal double FindMinimumWeight((double, string, int)[] b)
        {
            if (CollectionHelpers.IsNotEmpty(b))
            {
                return b.OrderBy(e => e.Item1).First().Item1;
            }

            return 0.0;
        }

        internal double GetRawWeight((double, string, int) b)
        {
            return b.Item1;
        }

        /// <summary>
        /// Returns the name of the first entry that has the smallest weight. Ties go to the earlier
        /// entry because the sort is stable: [(1,"B"),(1,"C")] gives "B". An empty array gives an
        /// empty string.
        /// </summary>
        internal string FindNameOfMinimum((double, string, int)[] b)
        {
            if (CollectionHelpers.IsNotEmpty(b))
            {
                return b.OrderBy(SelectWeight).First().Item2;
            }

            return string.Empty;
        }

        internal double SelectWeight((double, string, int) b)
        {
            return b.Item1;
        }

        internal bool HasPositiveWeight((double, string, List<int>) b)
        {
            return b.Item1 > 0;
        }

        internal string GetLabelOfCounted((double, string, List<int>) b)
        {
            return b.Item2;
        }

        internal bool HasZeroWeight((double, string, List<int>) b)
        {
            return b.Item1 == 0;
        }

        internal string[] SelectNames((double, string, int)[] b)
        {
            return b.Select(e => e.Item2).ToArray();
        }

        /// <summary>
        /// Narrows the passed set in place and returns that same instance, so the caller's set is
        /// changed too.
        /// </summary>
        internal HashSet<string> IntersectNames(HashSet<string> b, string[] e)
        {
            b.IntersectWith(e);
            return b;
        }

        internal double GetSecondaryValue((string, double) b)
        {
            return b.Item2;
        }

        internal string[] SelectLabels((double, string)[] b)
        {
            return b.Select(GetLabelText).ToArray();
        }

        internal string GetLabelText((double, string) b)
        {
            return b.Item2;
        }

        /// <summary>
        /// Takes the weight and label of the first tuple in a label group, so other weights under
        /// the same label are dropped.
        /// </summary>
        internal (double, string) SummarizeLabelGroup(IGrouping<string, (double, string)> b)
        {
            return (b.First().Item1, b.First().Item2);
        }

        internal double GetLeadingWeight((double, string) b)
        {
            return b.Item1;
        }

        /// <summary>
        /// Sorts by weight and takes the last entry. An empty array makes Last throw
        /// InvalidOperationException, because no empty check guards it here.
        /// </summary>
        internal double FindMaximumWeight((double, string)[] b)
        {
            return b.OrderBy(e => e.Item1).Last().Item1;
        }

        /// <summary>
        /// Builds a new list for each inner list, so later changes to the copies leave the source
        /// lists untouched.
        /// </summary>
        internal List<List<int>> CopyCountLists(List<(double, List<int>)> b)
        {
            return b.Select(e => e.Item2.ToList()).ToList();
        }

        internal double GetBaseWeight((double, string, int) b)
        {
            return b.Item1;
        }

        internal string DescribeSample((int, ColumnSection, double, string) b)
        {
            return b.Item1.ToString() + b.Item2.GetCode();
        }

        /// <summary>
        /// Adds up the first member of every value in the group. SumSecondValues below does the
        /// same for the second member, so the two give per-key totals.
        /// </summary>
        internal double SumFirstValues(IGrouping<object, KeyValuePair<object, (double, double)>> b)
        {
            return b.Select(e => e.Value.Item1).Sum();
        }

        internal object GetGroupKey(KeyValuePair<object, (double, double)> b)
        {
            return b.Key;
        }

        internal double SumSecondValues(IGrouping<object, KeyValuePair<object, (double, double)>> b)
        {
            return b.Select(GetSecondValueOfPair).Sum();
        }

        internal double GetSecondValueOfPair(KeyValuePair<object, (double, double)> b)
        {
            return b.Value.Item2;
        }

        internal double GetInnerWeight(((double, List<(int, ColumnSection, double, string)>), double) b)
        {
            return b.Item2;
        }

        internal (double, double) GetSampleCoordinates((int, ColumnSection, double, string) b)
        {
            return (b.Item2.GetX(), b.Item2.GetY());
        }
    }

    /// <summary>
    /// Its predicates compare Item1 against the candidate at CurrentIndex each time they are
    /// called. Moving CurrentIndex between queries points the same cached delegates at the next
    /// candidate, and CurrentIndex must stay inside Candidates.
    /// </summary>
    private sealed class ArrayItemMatcher
    {
        public (string, string, int, PlacedPart, string, double, string, string)[] Candidates;
        public int CurrentIndex;
        public Func<(string, int, double, string, double, double, string, double, string, double, string, string), bool> ProfileFilter;
        public Func<(string, string, int, PlacedPart, string, double, string, string), bool> PartFilter;
        public Func<(string, string, double, double, double, double, double, double, double), bool> SampleFilter;

        internal bool MatchesCandidateProfile((string, int, double, string, double, double, string, double, string, double, string, string) b)
        {
            return b.Item1 == Candidates[CurrentIndex].Item1;
        }

        internal bool MatchesCandidatePart((string, string, int, PlacedPart, string, double, string, string) b)
        {
            return b.Item1 == Candidates[CurrentIndex].Item1;
        }

        internal bool MatchesCandidateSample((string, string, double, double, double, double, double, double, double) b)
        {
            return b.Item1 == Candidates[CurrentIndex].Item1;
        }
    }

    private sealed partial class ExportContext
    {
        public ConcurrentBag<ColumnSection> Sections;
        /// <summary>
        /// Each placement carries a point, a vector, centring flags on X and Y, a flag for going
        /// past a level count, and the per-level maximums.
        /// </summary>
        public List<(double[] point, double[] vect, bool onCenterX, bool onCenterY, bool exeedMaxNumLevel, int[] maxNumLevel)> Placements;
        public double MinDepth;
        public double MaxDepth;
        public double MaxX;
        public double MaxWidth;
        public double MaxLength;
        public double MaxRatio;
        public double Margin;
        public List<(double, double)> LimitPairs;
        public bool IsClosed;
        public bool AllowRotation;
        public bool IncludeEdges;
        public double Penalty;
        public bool HasBounds;
        public double UpperBound;
        public double LowerBound;
        public double Scale;
        /// <summary>
        /// Candidate groups keyed by name; each entry pairs a weight with its list of (index,
        /// section, value, text) samples.
        /// </summary>
        public Dictionary<string, List<(double, List<(int, ColumnSection, double, string)>)>> GroupedCandidates;
        public string[] LoadNames;
        public List<List<(double, List<(int, ColumnSection, double, string)>)>> CandidateGroups;
        public List<(double, List<(int, ColumnSection, double, string)>)> BestGroups;
        public DefaultLiteralInitializer.ExportArguments Ordering;
        /// <summary>
        /// Factories turn an integer into a group list or a single weighted pair, for queries that
        /// build their results from indexes.
        /// </summary>
        public Func<int, List<(double, List<(int, ColumnSection, double, string)>)>> GroupFactory;
        public Func<int, (double, List<(int, ColumnSection, double, string)>)> PairFactory;
    }
}
