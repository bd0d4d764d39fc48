/*
 * Nested inside the floor-load calculation item is a cache of small selector and predicate methods
 * for LINQ queries over readings, marker tuples, column sections and weighted label tuples. One
 * shared instance, Selectors, is the target of these methods. Static Func fields hold delegates
 * bound to it, so a query can create each delegate once and reuse it; GroupByOrdinal does this
 * with the ?? assignment pattern. Most methods are one-step projections: they read one tuple
 * element, copy or negate a reading's ReadOrder, format a double, or pair a tuple with one of its
 * own values so a later step can sort, group or sum by that value. GroupByOrdinal and
 * BuildGroupSummary form the one composed path, turning a list of ordinal-tagged column sections
 * into one (ordinal, formatted first point) pair per ordinal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class FloorLoadCalcItem : CalcItemBase
{
    /// <summary>
    /// Passes owner, command, name and hosts unchanged to CalcItemBase and adds no state of its
    /// own; a call that lists no hosts delivers an empty hosts array to the base.
    /// </summary>
    internal FloorLoadCalcItem(CalcerList<CalcItemBase> owner, AnnotationToolCommand command, string name, params Dialogs.ICalcerHost[] hosts) : base(owner, command, name, hosts) { }

    [Serializable]
    internal sealed partial class DelegateCache
    {
        /// <summary>
        /// The single object every cached delegate in this class is bound to; it is created by the
        /// static initializer and, being readonly, is never replaced. The class has no instance
        /// fields, so each method's result depends only on its argument. The static Func fields
        /// below are not readonly and start null; each gets a value only when code assigns it, as
        /// GroupByOrdinal does on its first call.
        /// </summary>
        public static readonly FloorLoadCalcItem.DelegateCache
            Selectors = new FloorLoadCalcItem.DelegateCache();


        /// <summary>
        /// Same shape as NegateReading, which returns a reading's ReadOrder negated and widened to
        /// double; ascending order on it gives descending read order, e.g. orders 1, 5, 3 become
        /// -1, -5, -3 and sort as 5, 3, 1.
        /// </summary>
        public static Func<LiteralCalcer, double> NegatedReadingSelector;

        /// <summary>
        /// Same shape as MarkerOrdinal. In the eight-element marker tuples, Item3 is the int
        /// ordinal, Item4 the MarkerData, Item1 and Item5 strings and Item6 a double; Item8 comes
        /// from the nested ValueTuple&lt;string&gt; that C# uses to hold an eighth element.
        /// </summary>
        public static Func<System.ValueTuple<string, string, int, MarkerData, string, double, string, System.ValueTuple<string>>, int>
            MarkerOrdinalSelector;

        /// <summary>
        /// Same shape as GroupKey, which reads back the int key of a group of marker tuples.
        /// </summary>
        public static Func<System.Linq.IGrouping<int, System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>>,
            int> MarkerGroupKeySelector;

        /// <summary>
        /// Same shape as Identity, which returns its argument; the double-to-string fields beside
        /// it match FormatDouble, FormatDoubleLabel and FormatDoubleText.
        /// </summary>
        public static Func<double, double> DoubleIdentitySelector;

        public static Func<double, string> DoubleTextSelector;

        public static Func<double, double> DoubleIdentityTwoSelector;

        public static Func<double, string> DoubleTextTwoSelector;

        public static Func<double, double> HalfDoubleSelector;

        public static Func<double, string> DoubleTextThreeSelector;

        /// <summary>
        /// Same shape as IsNotFlagged; used as a Where predicate, it drops readings whose
        /// IsFlagged() is true.
        /// </summary>
        public static Func<LiteralCalcer, bool> UnflaggedReadingFilter;

        /// <summary>
        /// Same shape as NegateCount, the negated ReadOrder kept as int instead of widened to
        /// double.
        /// </summary>
        public static Func<LiteralCalcer, int> NegatedCountSelector;

        /// <summary>
        /// This and the Reading* int fields after it share the shape of the Reading* methods below,
        /// each of which returns ReadOrder() unchanged.
        /// </summary>
        public static Func<LiteralCalcer, int> ReadingCountSelector;

        public static Func<LiteralCalcer, int> ReadingValueSelector;

        public static Func<LiteralCalcer, int> ReadingLevelSelector;

        public static Func<LiteralCalcer, int> ReadingWeightSelector;

        public static Func<LiteralCalcer, int> ReadingRankSelector;

        public static Func<LiteralCalcer, int> ReadingBucketSelector;

        public static Func<LiteralCalcer, int> ReadingSlotSelector;

        public static Func<LiteralCalcer, int> ReadingOrderSelector;

        public static Func<LiteralCalcer, int> ReadingOrderTwoSelector;

        public static Func<LiteralCalcer, int> ReadingOrderThreeSelector;

        /// <summary>
        /// Same shape as TruncateToInt, which casts toward zero.
        /// </summary>
        public static Func<double, int> TruncateSelector;

        /// <summary>
        /// Same shape as ReadCount, which takes Item1 of the value triple and ignores the key and
        /// both doubles.
        /// </summary>
        public static Func<KeyValuePair<string, System.ValueTuple<int, double, double>>, int> CountValueSelector;

        /// <summary>
        /// Same shape as IsSegment, a type test for ColumnSection.
        /// </summary>
        public static Func<FrameSectionData, bool> SegmentFilter;

        /// <summary>
        /// Same shape as ToPoint, which turns a marker tuple into an (X, Y) pair read from its
        /// MarkerData location.
        /// </summary>
        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>,
            System.ValueTuple<double, double>> MarkerPointSelector;

        /// <summary>
        /// Same shape as GetMarkerElevation, the Z of the marker's location.
        /// </summary>
        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>, double>
            MarkerElevationSelector;

        /// <summary>
        /// Takes a group of marker tuples keyed by an (x, y) pair and returns its members as an
        /// array.
        /// </summary>
        public static Func<
            System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>>,
            System.ValueTuple<string, string, int, MarkerData, string, double, string,
                System.ValueTuple<string>>[]> MarkerGroupArraySelector;

        /// <summary>
        /// Same shape as ConcatLabel; the result is a string seen as a sequence of chars.
        /// </summary>
        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>,
            System.Collections.Generic.IEnumerable<char>> MarkerLabelCharsSelector;

        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>[],
            string> MarkerArrayTextSelector;

        /// <summary>
        /// Has the shape of Select's indexed overload: the element plus its zero-based position
        /// become one (index, element) pair.
        /// </summary>
        public static Func<System.ValueTuple<bool, double[], double[], bool, bool, bool, int[]>, int,
            System.ValueTuple<int, System.ValueTuple<bool, double[], double[], bool, bool, bool, int[]>>> IndexedOptionSelector;

        /// <summary>
        /// Predicate over the (index, option) pairs made by the indexed selector above.
        /// </summary>
        public static Func<System.ValueTuple<int,
            System.ValueTuple<bool, double[], double[], bool, bool, bool, int[]>>, bool> IndexedOptionFilter;

        /// <summary>
        /// Same shape as IncrementFirst, which turns the zero-based index of an (index, option)
        /// pair into a one-based number.
        /// </summary>
        public static Func<System.ValueTuple<int,
                System.ValueTuple<bool, double[], double[], bool, bool, bool, int[]>>,
            int> IndexedOptionOrdinalSelector;

        /// <summary>
        /// Same shape as AsEnumerable, which returns the array itself typed as a sequence, without
        /// copying.
        /// </summary>
        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>[],
            System.Collections.Generic.IEnumerable<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>>> MarkerArraySequenceSelector;

        /// <summary>
        /// Same shape as GetMarkerName, Item1 of a marker tuple.
        /// </summary>
        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>,
            string> MarkerNameSelector;

        /// <summary>
        /// Same shape as IsSecondKind, a test on the int of a (name, kind) pair.
        /// </summary>
        public static Func<System.ValueTuple<string, int>, bool> SecondKindFilter;

        /// <summary>
        /// Same shape as GetPairName, the string of a (name, kind) pair.
        /// </summary>
        public static Func<System.ValueTuple<string, int>, string> PairNameSelector;

        /// <summary>
        /// Same shape as HasLayerFlag, which tests only the Column value of a keyed entry.
        /// </summary>
        public static Func<KeyValuePair<string, Column>, bool> LayerFlagFilter;

        /// <summary>
        /// Same shape as PairWithWidth, which puts the tuple's Item6 in front of the tuple so a
        /// query can order or group by that value.
        /// </summary>
        public static Func<System.ValueTuple<string, int, double, string, double, double, string,
                System.ValueTuple<double, string, double, string, string>>,
            System.ValueTuple<double, System.ValueTuple<string, int, double, string, double, double, string,
                System.ValueTuple<double, string, double, string, string>>>> WidthPairSelector;

        /// <summary>
        /// Same shape as GetFirstOfPair, which reads back the double that PairWithWidth placed in
        /// front.
        /// </summary>
        public static Func<System.ValueTuple<double, System.ValueTuple<string, int, double, string,
                double, double, string, System.ValueTuple<double, string, double, string, string>>>,
            double> WidthSelector;

        /// <summary>
        /// Same shape as GetSecondOfPair, which unwraps the original tuple that PairWithWidth
        /// carried.
        /// </summary>
        public static Func<System.ValueTuple<double, System.ValueTuple<string, int, double, string, double,
                double, string, System.ValueTuple<double, string, double, string, string>>>,
            System.ValueTuple<string, int, double, string, double, double, string,
                System.ValueTuple<double, string, double, string, string>>> WidthPairValueSelector;

        /// <summary>
        /// Same shape as AsSequence, which returns the list itself typed as a sequence.
        /// </summary>
        public static Func<System.Collections.Generic.List<System.ValueTuple<double,
                System.Collections.Generic.List<System.ValueTuple<int,
                    ColumnSection, double, string>>>>,
            System.Collections.Generic.IEnumerable<System.ValueTuple<double,
                System.Collections.Generic.List<System.ValueTuple<int, ColumnSection,
                    double, string>>>>> NestedSegmentSequenceSelector;

        /// <summary>
        /// Filled by GroupByOrdinal on first use with a delegate to GetSegmentOrdinal, then reused
        /// on later calls.
        /// </summary>
        public static Func<System.ValueTuple<int, ColumnSection, double, string>, int>
            SegmentOrdinalSelector;

        /// <summary>
        /// Maps an ordinal-tagged column section to an (x, y) pair.
        /// </summary>
        public static
            Func<System.ValueTuple<int, ColumnSection, double, string>,
                System.ValueTuple<double, double>> SegmentPointSelector;

        /// <summary>
        /// Filled by GroupByOrdinal on first use with a delegate to BuildGroupSummary.
        /// </summary>
        public static Func<
            System.Linq.IGrouping<int, System.ValueTuple<int,
                ColumnSection, double, string>>,
            System.ValueTuple<int, string>> SegmentGroupSummarySelector;

        /// <summary>
        /// Same shape as GroupByOrdinal: a (total, section list) entry becomes a sequence of
        /// (ordinal, label) pairs, so SelectMany can flatten many entries into one sequence.
        /// </summary>
        public static Func<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int, ColumnSection, double,
                string>>>, System.Collections.Generic.IEnumerable<System.ValueTuple<int, string>>> SegmentLabelFlattenSelector;

        /// <summary>
        /// Same shape as GetAnchorOrdinal, the int of an (ordinal, label) pair.
        /// </summary>
        public static Func<System.ValueTuple<int, string>, int> SummaryOrdinalSelector;

        /// <summary>
        /// Same shape as GetLabel, the string of an (ordinal, label) pair.
        /// </summary>
        public static Func<System.ValueTuple<int, string>, string> SummaryLabelSelector;

        /// <summary>
        /// Builds a PointListHolder from a group of (ordinal, label) pairs that share one int key.
        /// </summary>
        public static Func<System.Linq.IGrouping<int, System.ValueTuple<int, string>>, PointListHolder> PointListBuilder;

        /// <summary>
        /// Reads an int key from a PointListHolder.
        /// </summary>
        public static Func<PointListHolder, int> PointListKeySelector;

        /// <summary>
        /// Same shape as WrapWithTotal, which pairs a (total, section list) entry with its own
        /// total.
        /// </summary>
        public static
            Func<System.ValueTuple<double,
                    System.Collections.Generic.List<System.ValueTuple<int,
                        ColumnSection, double, string>>>,
                System.ValueTuple<System.ValueTuple<double,
                        System.Collections.Generic.List<System.ValueTuple<int,
                            ColumnSection, double, string>>>,
                    double>>
            TotalWrapSelector;

        /// <summary>
        /// Same shape as GetTotal, which reads back the total that WrapWithTotal attached.
        /// </summary>
        public static Func<System.ValueTuple<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>, double>, double> TotalSumSelector;

        /// <summary>
        /// Indexed-Select shape over lists of (total, section list) entries: each list becomes an
        /// (index, list) pair.
        /// </summary>
        public static Func<System.Collections.Generic.List<
            System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>>,
            int,
            System.ValueTuple<int, System.Collections.Generic.List<System.ValueTuple<double,
                System.Collections.Generic.List<System.ValueTuple<int,
                    ColumnSection, double, string>>>>>> TotalNestSelector;

        /// <summary>
        /// Predicate over the (index, list) pairs made by TotalNestSelector.
        /// </summary>
        public static Func<System.ValueTuple<int, System.Collections.Generic.List<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>>>, bool> TotalNestPredicateSelector;

        public static Func<System.ValueTuple<int, System.Collections.Generic.List<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>>>, int> TotalNestOrdinalSelector;

        /// <summary>
        /// Label field of a (value, label, int) triple.
        /// </summary>
        public static Func<System.ValueTuple<double, string, int>, string> TripleLabelSelector;

        public static Func<System.ValueTuple<double, string, int>, string> TripleLabelTwoSelector;

        /// <summary>
        /// Key and value selectors for int-to-int pairs; PairGroupValuesSelector collects a group
        /// of such pairs into an int array.
        /// </summary>
        public static Func<KeyValuePair<int, int>, int> PairKeySelector;

        public static Func<KeyValuePair<int, int>, int> PairValueSelector;

        public static Func<System.Linq.IGrouping<int, KeyValuePair<int, int>>, int[]> PairGroupValuesSelector;

        /// <summary>
        /// Turns one int into an int array.
        /// </summary>
        public static Func<int, int[]> IntToArraySelector;

        public static Func<System.ValueTuple<double, string, int>, double> TripleValueSelector;

        /// <summary>
        /// First and second int of an (int, int, double) triple.
        /// </summary>
        public static Func<System.ValueTuple<int, int, double>, int> IndexPairFirstSelector;

        public static Func<System.ValueTuple<int, int, double>, int> IndexPairSecondSelector;

        public static
            Func<System.ValueTuple<double,
                    System.Collections.Generic.List<System.ValueTuple<int,
                        ColumnSection, double, string>>>,
                System.ValueTuple<System.ValueTuple<double,
                        System.Collections.Generic.List<System.ValueTuple<int,
                            ColumnSection, double, string>>>,
                    double>>
            TotalWrapTwoSelector;

        public static Func<System.ValueTuple<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>, double>, double> TotalWrapSumSelector;

        /// <summary>
        /// Reads the index from an (index, entry) pair whose entry is a (total, section list)
        /// tuple.
        /// </summary>
        public static Func<System.ValueTuple<int, System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>>, int> NestedOrdinalSelector;

        /// <summary>
        /// Unwraps the (total, section list) entry from an (index, entry) pair.
        /// </summary>
        public static
            Func<System.ValueTuple<int,
                    System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int,
                        ColumnSection, double, string>>>>,
                System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int,
                    ColumnSection, double, string>>>>
            NestedValueSelector;

        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>, string>
            MarkerNameTwoSelector;

        /// <summary>
        /// Reduces a ((name, x, y), extra) tuple to one double.
        /// </summary>
        public static Func<System.ValueTuple<System.ValueTuple<string, double, double>, double>, double> MarkerCoordinateSumSelector;

        public static Func<System.ValueTuple<System.ValueTuple<string, double, double>, double>, double> MarkerCoordinateSumTwoSelector;

        /// <summary>
        /// Predicate on a ColumnSection.
        /// </summary>
        public static Func<ColumnSection, bool> SegmentHasFlagSelector;

        /// <summary>
        /// Indexed-Select shape over strings: each name and its zero-based position become a (name,
        /// position) pair; the filters beside it test those pairs.
        /// </summary>
        public static Func<string, int, System.ValueTuple<string, int>> NameCountSeed;

        public static Func<System.ValueTuple<string, int>, bool> NameCountFilter;

        public static Func<string, int, System.ValueTuple<string, int>> NameCountSeedTwo;

        public static Func<System.ValueTuple<string, int>, bool> NameCountRepeatFilter;

        public static Func<string, int, System.ValueTuple<string, int>> NameCountSeedThree;

        public static Func<System.ValueTuple<string, int>, bool> NameCountFilterThree;

        public static Func<System.ValueTuple<System.ValueTuple<string, double, double>, double>, double> MarkerCoordinateSumThreeSelector;

        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>,
            System.ValueTuple<double, double>> MarkerPointPairSelector;

        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>, double>
            MarkerElevationTotalSelector;

        public static Func<
            System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>>,
            System.ValueTuple<string, string, int, MarkerData, string, double, string,
                System.ValueTuple<string>>[]> MarkerGroupArrayTwoSelector;

        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>,
            System.Collections.Generic.IEnumerable<char>> MarkerLabelCharsTwoSelector;

        public static Func<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>[],
            string> MarkerArrayTextTwoSelector;

        /// <summary>
        /// Predicate used to pick scenario commands.
        /// </summary>
        public static Func<ScenarioCommandBase, bool> CommandFilter;

        public static Func<System.ValueTuple<double, string, int>, string> LabelTextSelector;

        public static Func<System.ValueTuple<double, string, int>, string> LabelAltTextSelector;

        /// <summary>
        /// Reads the weight of a (weight, label, int list) entry.
        /// </summary>
        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, double> WeightedListWeightSelector;

        /// <summary>
        /// Pairs a whole list of weighted entries with one double; WeightedListTotalSelector reads
        /// that double back.
        /// </summary>
        public static
            Func<
                System.Collections.Generic.List<System.ValueTuple<double, string,
                    System.Collections.Generic.List<int>>>,
                System.ValueTuple<System.Collections.Generic.List<System.ValueTuple<double, string,
                    System.Collections.Generic.List<int>>>, double>> WeightedListTotalWrapSelector;
        public static Func<System.ValueTuple<System.Collections.Generic.List<System.ValueTuple<double, string,
            System.Collections.Generic.List<int>>>, double>, double> WeightedListTotalSelector;

        public static Func<System.ValueTuple<double, string, int>, double> TripleWeightSelector;

        /// <summary>
        /// Reduces an array of (value, label, int) triples to one double.
        /// </summary>
        public static Func<System.ValueTuple<double, string, int>[], double> TripleWeightArraySelector;

        public static Func<System.ValueTuple<double, string, int>, double> TripleWeightTwoSelector;

        public static Func<System.ValueTuple<double, string, int>[], double> TripleWeightArrayTwoSelector;

        public static Func<System.ValueTuple<double, string, int>, double> TripleValueTwoSelector;

        public static Func<System.ValueTuple<double, string, int>[], string> TripleLabelArraySelector;

        /// <summary>
        /// Predicate on a whole array of (value, label, int) triples.
        /// </summary>
        public static Func<System.ValueTuple<double, string, int>[], bool> TripleArrayFilter;

        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, bool> WeightedListPredicateSelector;

        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, string> WeightedListLabelSelector;

        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, bool> WeightedListCheckSelector;

        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, bool> WeightedListCheckTwoSelector;

        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, string> WeightedListLabelTwoSelector;

        public static Func<System.ValueTuple<double, string, System.Collections.Generic.List<int>>, bool> WeightedListCheckThreeSelector;

        public static Func<System.ValueTuple<double, string, int>, string> NameSelector;

        /// <summary>
        /// Projects an array of triples to an array of their name strings.
        /// </summary>
        public static Func<System.ValueTuple<double, string, int>[], string[]> TripleNameArraySelector;

        /// <summary>
        /// Aggregate-step shape: an accumulated HashSet of labels and a string array give the next
        /// set.
        /// </summary>
        public static Func<System.Collections.Generic.HashSet<string>, string[], System.Collections.Generic.HashSet<string>> LabelSetUnionSelector;

        public static Func<System.ValueTuple<string, double>, double> PairDoubleSelector;

        public static Func<System.ValueTuple<double, string>, string> LabelSelector;

        public static Func<System.ValueTuple<double, string>[], string[]> PairLabelArraySelector;

        public static Func<System.Collections.Generic.HashSet<string>,string[],System.Collections.Generic.HashSet<string>> LabelSetUnionTwoSelector;

        /// <summary>
        /// Sequence, label and first-of-group selectors for (weight, label) pairs;
        /// PairGroupFirstSelector returns a single pair for each label group.
        /// </summary>
        public static Func<System.ValueTuple<double, string>[], System.Collections.Generic.IEnumerable<System.ValueTuple<double, string>>> PairArraySequenceSelector;

        public static Func<System.ValueTuple<double, string>, string> PairLabelTwoSelector;

        public static Func<System.Linq.IGrouping<string, System.ValueTuple<double, string>>, System.ValueTuple<double, string>> PairGroupFirstSelector;

        public static Func<System.ValueTuple<double, string>, double> PairWeightSelector;

        public static Func<System.ValueTuple<double, string>[], double> PairWeightArraySelector;

        public static Func<System.ValueTuple<double, string>, double> PairWeightTwoSelector;

        public static Func<System.ValueTuple<double, string>[], double> PairWeightArrayTwoSelector;

        /// <summary>
        /// Takes the int list out of a (value, list) pair; NestedListsSelector does the same for a
        /// whole list of such pairs.
        /// </summary>
        public static Func<System.ValueTuple<double, System.Collections.Generic.List<int>>, System.Collections.Generic.List<int>> ListSelector;

        public static Func<System.Collections.Generic.List<System.ValueTuple<double, System.Collections.Generic.List<int>>>,
                System.Collections.Generic.List<System.Collections.Generic.List<int>>> NestedListsSelector;

        public static Func<System.ValueTuple<double, string, int>, double> TripleWeightFourSelector;

        public static Func<System.ValueTuple<int, ColumnSection, double, string>, string> SegmentLabelSelector;

        /// <summary>
        /// Key, value and per-group double selectors over entries keyed by object with an (x, y)
        /// value.
        /// </summary>
        public static Func<KeyValuePair<object, System.ValueTuple<double, double>>, object>
            SegmentKeyObjectSelector;

        public static Func<KeyValuePair<object, System.ValueTuple<double, double>>, double>
            SegmentKeyValueSelector;

        public static Func<System.Linq.IGrouping<object, KeyValuePair<object, System.ValueTuple<double, double>>>, double> SegmentKeyGroupSelector;

        public static Func<KeyValuePair<object, System.ValueTuple<double, double>>, object> SegmentKeyObjectTwoSelector;
        public static Func<KeyValuePair<object, System.ValueTuple<double, double>>, double> SegmentKeyValueTwoSelector;

        public static Func<System.Linq.IGrouping<object, KeyValuePair<object, System.ValueTuple<double, double>>>, double> SegmentKeyGroupTwoSelector;

        /// <summary>
        /// Reads the double value of an entry keyed by ColumnSection.
        /// </summary>
        public static Func<KeyValuePair<ColumnSection, double>, double>
            SectionValueSelector;

        public static
            Func<System.ValueTuple<double,
                    System.Collections.Generic.List<System.ValueTuple<int,
                        ColumnSection, double, string>>>,
                System.ValueTuple<System.ValueTuple<double,
                        System.Collections.Generic.List<System.ValueTuple<int,
                            ColumnSection, double, string>>>,
                    double>>
            TotalWrapThreeSelector;

        public static Func<System.ValueTuple<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>, double>, double> TotalWrapSumTwoSelector;

        public static
            Func<System.ValueTuple<int, ColumnSection, double, string>,
                System.ValueTuple<double, double>> SegmentPointTwoSelector;

        /// <summary>
        /// Predicate on a (total, section list) entry.
        /// </summary>
        public static Func<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>, bool> NestedSegmentFilter;

        /// <summary>
        /// Negates before widening, so the result is the exact double of an int; used as a sort key
        /// it reverses read order.
        /// </summary>
        internal double
            NegateReading(LiteralCalcer b)
        {
            return -b.ReadOrder();
        }

        /// <summary>
        /// Item3 is the int ordinal slot of the marker tuple.
        /// </summary>
        internal int MarkerOrdinal(System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>> b)
        {
            return b.Item3;
        }

        /// <summary>
        /// The key is whatever int the grouping step used; this method only reads it back.
        /// </summary>
        internal int GroupKey(System.Linq.IGrouping<int, System.ValueTuple<string, string, int,
                MarkerData, string, double, string,
                System.ValueTuple<string>>> b)
        {
            return b.Key;
        }

        /// <summary>
        /// ToString without a format provider uses the current culture, so 2.5 becomes "2.5" or
        /// "2,5" depending on the machine's settings; FormatDoubleLabel and FormatDoubleText behave
        /// the same way.
        /// </summary>
        internal string FormatDouble(double b)
        {
            return b.ToString();
        }

        internal string FormatDoubleLabel(double b)
        {
            return b.ToString();
        }

        internal double Identity(double b)
        {
            return b;
        }

        internal string FormatDoubleText(double b)
        {
            return b.ToString();
        }

        /// <summary>
        /// Inverts IsFlagged, so used as a Where predicate it keeps unflagged readings only.
        /// </summary>
        internal bool IsNotFlagged(LiteralCalcer b)
        {
            return !b.IsFlagged();
        }

        /// <summary>
        /// Same negation as NegateReading, but the result stays int.
        /// </summary>
        internal int NegateCount(LiteralCalcer b)
        {
            return -b.ReadOrder();
        }

        /// <summary>
        /// ReadingCount and the Reading* methods after it each return ReadOrder() as is; they
        /// differ only in name.
        /// </summary>
        internal int ReadingCount(LiteralCalcer b)
        {
            return b.ReadOrder();
        }

        internal int ReadingValue(LiteralCalcer b)
        {
            return b.ReadOrder();
        }

        internal int ReadingLevel(LiteralCalcer b)
        {
            return b.ReadOrder();
        }

        internal int ReadingWeight(LiteralCalcer b)
        {
            return b.ReadOrder();
        }

        internal int ReadingRank(LiteralCalcer b)
        {
            return b.ReadOrder();
        }

        internal int ReadingSlot(LiteralCalcer b)
        {
            return b.ReadOrder();
        }

        /// <summary>
        /// Casts toward zero, dropping the fraction: 3.9 gives 3 and -3.9 gives -3.
        /// </summary>
        internal int TruncateToInt(double b)
        {
            return (int)b;
        }

        /// <summary>
        /// Item1 of the value triple; the string key and both doubles are not read.
        /// </summary>
        internal int ReadCount(KeyValuePair<string, System.ValueTuple<int, double, double>> b)
        {
            return b.Value.Item1;
        }

        /// <summary>
        /// A type test: a null argument or any FrameSectionData that is not a ColumnSection gives
        /// false.
        /// </summary>
        internal bool IsSegment(FrameSectionData b)
        {
            return b is ColumnSection;
        }

        /// <summary>
        /// GetLocation is called once for X and once for Y, and each result is converted to
        /// devDept.Geometry.Point2D before the coordinate is read.
        /// </summary>
        internal System.ValueTuple<double, double>
            ToPoint(System.ValueTuple<string, string, int,
                MarkerData, string, double, string,
                System.ValueTuple<string>> b)
        {
            return new System.ValueTuple<double, double>(((devDept.Geometry.Point2D)b.Item4.GetLocation()).X,
                ((devDept.Geometry.Point2D)b.Item4.GetLocation()).Y);
        }

        /// <summary>
        /// Reads Z straight from the location, without the Point2D conversion ToPoint uses.
        /// </summary>
        internal double
            GetMarkerElevation(System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>> b)
        {
            return b.Item4.GetLocation().Z;
        }

        /// <summary>
        /// Builds the ordinal's ToString followed by Item5, e.g. ordinal 12 and "B" give "12B",
        /// yielded as '1', '2', 'B'; a null Item5 adds nothing.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<char>
            ConcatLabel(System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>> b)
        {
            return b.Item3.ToString() + b.Item5;
        }

        /// <summary>
        /// Index 0 becomes 1 and index 4 becomes 5; the option tuple is not read.
        /// </summary>
        internal int
            IncrementFirst(System.ValueTuple<int, System.ValueTuple<bool, double[], double[], bool, bool, bool, int[]>> b)
        {
            return b.Item1 + 1;
        }

        /// <summary>
        /// The array is handed back as the sequence itself, so later changes to the array show
        /// through it.
        /// </summary>
        internal
            System.Collections.Generic.IEnumerable<System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>>
            AsEnumerable(System.ValueTuple<string, string, int,
                MarkerData, string, double, string, System.ValueTuple<string>>[] b)
        {
            return b;
        }

        internal string
            GetMarkerName(System.ValueTuple<string, string, int, MarkerData,
                string, double, string, System.ValueTuple<string>> b)
        {
            return b.Item1;
        }

        /// <summary>
        /// Only a kind of exactly 2 passes: ("A", 2) gives true and ("B", 1) gives false.
        /// </summary>
        internal bool IsSecondKind(System.ValueTuple<string, int> b)
        {
            return b.Item2 == 2;
        }

        internal string GetPairName(System.ValueTuple<string, int> b)
        {
            return b.Item1;
        }

        /// <summary>
        /// Only the Column value is tested; the string key plays no part.
        /// </summary>
        internal bool HasLayerFlag(KeyValuePair<string, Column> b)
        {
            return b.Value.IsLayerFlagged();
        }

        /// <summary>
        /// Item6 is the second of the two adjacent doubles (Item5, Item6), e.g. ("C1", 2, 0.3, "x",
        /// 4.0, 6.5, "y", rest) becomes (6.5, that tuple).
        /// </summary>
        internal System.ValueTuple<double, System.ValueTuple<string, int, double, string, double, double, string,
            System.ValueTuple<double, string, double, string, string>>> PairWithWidth(System.ValueTuple<string, int, double,
            string, double, double, string, System.ValueTuple<double, string, double, string, string>> b)
        {
            return new
                System.ValueTuple<double, System.ValueTuple<string, int, double, string, double, double, string,
                    System.ValueTuple<double, string, double, string, string>>>(b.Item6, b);
        }

        internal double GetFirstOfPair(System.ValueTuple<double, System.ValueTuple<string, int, double, string,
            double, double, string, System.ValueTuple<double, string, double, string, string>>> b)
        {
            return b.Item1;
        }

        internal System.ValueTuple<string, int, double, string, double, double, string,
            System.ValueTuple<double, string, double, string, string>> GetSecondOfPair(System.ValueTuple<double,
            System.ValueTuple<string, int, double, string, double, double, string,
                System.ValueTuple<double, string, double, string, string>>> b)
        {
            return b.Item2;
        }

        internal System.Collections.Generic.IEnumerable<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int, ColumnSection,
                double, string>>>> AsSequence(System.Collections.Generic.List<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int, ColumnSection,
                double, string>>>> b)
        {
            return b;
        }

        /// <summary>
        /// Groups the section list in b.Item2 by ordinal and turns each group into (ordinal,
        /// formatted first point); b.Item1 is not used. The two selectors are created on the first
        /// call and reused after that. GroupBy keeps groups in order of first appearance and runs
        /// only when the result is enumerated, so ordinals 2, 1, 2 give (2, point of the first 2)
        /// then (1, point of the 1). A null list makes GroupBy throw ArgumentNullException.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<System.ValueTuple<int, string>> GroupByOrdinal(System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int, ColumnSection,
                double, string>>> b)
        {
            return System.Linq.Enumerable.Select<System.Linq.IGrouping<int, System.ValueTuple<int,
                ColumnSection, double, string>>,
                System.ValueTuple<int, string>>(
                System.Linq.Enumerable.GroupBy<System.ValueTuple<int, ColumnSection,
                    double, string>,
                    int>(b.Item2, SegmentOrdinalSelector ??
                                  (SegmentOrdinalSelector = Selectors.GetSegmentOrdinal)),
                SegmentGroupSummarySelector ?? (SegmentGroupSummarySelector = Selectors.BuildGroupSummary));
        }

        internal int GetSegmentOrdinal(System.ValueTuple<int, ColumnSection, double, string> b)
        {
            return b.Item1;
        }

        /// <summary>
        /// GroupBy never yields an empty group, so First always finds an element. Because Select is
        /// lazy and First stops at the first item, GetX and GetY run only for the group's first
        /// section, and later sections with the same ordinal do not change the label.
        /// </summary>
        internal System.ValueTuple<int, string> BuildGroupSummary(System.Linq.IGrouping<int, System.ValueTuple<int,
            ColumnSection, double, string>> b)
        {
            return new System.ValueTuple<int, string>(b.Key,
                PointListHolder.FormatPoint(System.Linq.Enumerable.First<System.ValueTuple<double, double>>(
                    System.Linq
                        .Enumerable
                        .Select<System.ValueTuple<int, ColumnSection, double, string>,
                            System.ValueTuple<double, double>>(b,
                            (System.ValueTuple<int, ColumnSection, double, string> e) =>
                            {
                                return new System.ValueTuple<double, double>(e.Item2.GetX(), e.Item2.GetY());
                            }))));
        }

        internal int GetAnchorOrdinal(System.ValueTuple<int, string> b)
        {
            return b.Item1;
        }

        internal string GetLabel(System.ValueTuple<int, string> b)
        {
            return b.Item2;
        }

        /// <summary>
        /// Copies the entry's total into a second slot so a later Sum or OrderBy can read it
        /// without unpacking the list: (4.5, list) becomes ((4.5, list), 4.5). The list itself is
        /// shared, not copied.
        /// </summary>
        internal System.ValueTuple<System.ValueTuple<double,
            System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>, double>
            WrapWithTotal(System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int,
                    ColumnSection, double, string>>>
                b)
        {
            return new System.ValueTuple<System.ValueTuple<double,
                    System.Collections.Generic.List<System.ValueTuple<int,
                        ColumnSection, double, string>>>,
                    double>(b,
                    b.Item1);
        }

        /// <summary>
        /// Returns the copied total, which equals the wrapped entry's own Item1, e.g. ((4.5, list),
        /// 4.5) gives 4.5.
        /// </summary>
        internal double GetTotal(System.ValueTuple<System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int,
                ColumnSection, double, string>>>, double>
                b)
        {
            return b.Item2;
        }
    }
}
