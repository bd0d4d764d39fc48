/*
 * Works out how column items can be grouped and which sections they can take at the lowest cost.
 * Candidate groupings come from growing set partitions one item at a time. Ranked alternatives,
 * signed load combinations and ratio-filtered section pairs feed the choice of sections. The final
 * choice is a depth-first search whose results list and best cost are shared by every recursive
 * call. The allowed pairs that the search checks have the same (first, second) section shape that
 * the ratio filter returns.
 */
using PrilaFens;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ColumnDesignItem : CalcItemBase
{
    /// <summary>
    /// Lists every partition of items 0..itemCount-1 into exactly groupCount groups, as lists of
    /// item indices. Each partition is grown item by item: the new item either joins one existing
    /// group or starts its own. A joined group has its cost recomputed by ComputeSharedCost and
    /// moves to the front; a new group is priced at the item's cheapest option. Costs are carried
    /// along but dropped at return. Example, 3 items into 2 groups: {2}{0,1}, {1,2}{0}, {0,2}{1}.
    /// </summary>
    private List<List<List<int>>> BuildCombinationTree(int groupCount, bool[,] compatibility, int itemCount, ValueTuple<double, string>[][] itemCosts)
    {
        // Flattens the (cost, name) options of all items and keeps the first cost seen for each
        // name, so a name priced differently by two items takes the earlier item's price.
        ValueTuple<double, string>[] distinctCosts = (from grouped in itemCosts.SelectMany(entry => entry).GroupBy(entry => entry.Item2) select new ValueTuple<double, string>(grouped.First().Item1, grouped.First().Item2)).ToArray();
        Dictionary<string, double> costByName = new Dictionary<string, double>();
        foreach (var item in distinctCosts)
        {
            costByName[item.Item2] = item.Item1;
        }
        List<List<ValueTuple<double, List<int>>>> partitions = new List<List<ValueTuple<double, List<int>>>>();
        {
            // Finds the cheapest option for each item; Enumerable.Min throws on an empty option
            // array, so each item needs at least one option.
            var minCosts = itemCosts.Select(entry => entry.Min(option => option.Item1)).ToArray();
            List<ValueTuple<double, List<int>>> firstPartition = new List<ValueTuple<double, List<int>>>();

            List<int> firstGroup = new List<int>();

            // Item 0 always opens the first group, and each later item either joins an existing
            // group or opens a new one, so each split is produced once.
            firstGroup.Add(0);

            ValueTuple<double, List<int>> firstEntry = new ValueTuple<double, List<int>>(0, firstGroup);

            firstPartition.Add(firstEntry);

            partitions.Add(firstPartition);

            for (int item = 1; item < itemCount; item++)
            {
                List<List<ValueTuple<double, List<int>>>> nextPartitions = new List<List<ValueTuple<double, List<int>>>>();
                for (int part = 0; part < partitions.Count; part++)
                {
                    for (int group = 0; group < partitions[part].Count; group++)
                    {
                        List<ValueTuple<double, List<int>>> merged = new List<ValueTuple<double, List<int>>>();
                        // The index list is copied before the item is added, so the partition
                        // being extended stays unchanged for the other groups tried in this loop.
                        ValueTuple<double, List<int>> extended = new ValueTuple<double, List<int>>(partitions[part][group].Item1, partitions[part][group].Item2.ToList());
                        extended.Item2.Add(item);
                        extended = new ValueTuple<double, List<int>>(ComputeSharedCost(extended.Item2, itemCosts, costByName), extended.Item2);
                        merged.Add(extended);
                        for (int other = 0; other < partitions[part].Count; other++)
                        {
                            if (other != group)
                            {
                                merged.Add(new ValueTuple<double, List<int>>(partitions[part][other].Item1, partitions[part][other].Item2.ToList()));
                            }
                        }
                        int mergedCount = merged.Count;
                        // Keeps a partial partition only if it does not exceed groupCount and
                        // could still reach it with one new group per remaining item; after the
                        // last item this leaves exactly groupCount groups. For 3 items into 2
                        // groups at item 1, [[0,1]] passes because 1 + 1 >= 2.
                        if (mergedCount + (itemCount - item - 1) >= groupCount && mergedCount <= groupCount)
                        {
                            nextPartitions.Add(merged);
                        }
                    }
                    List<ValueTuple<double, List<int>>> separate = new List<ValueTuple<double, List<int>>>();
                    List<int> newGroup = new List<int>();
                    newGroup.Add(item);
                    // A lone item shares with nothing, so its group is priced at that item's
                    // minimum option cost.
                    separate.Add(new ValueTuple<double, List<int>>(minCosts[item], newGroup));
                    for (int k = 0; k < partitions[part].Count; k++)
                    {
                        separate.Add(new ValueTuple<double, List<int>>(partitions[part][k].Item1, partitions[part][k].Item2.ToList()));
                    }
                    int separateCount = separate.Count;
                    if (separateCount + (itemCount - item - 1) >= groupCount && separateCount <= groupCount)
                    {
                        nextPartitions.Add(separate);
                    }
                }
                partitions = nextPartitions;
            }
            return partitions.Select(partition => partition.Select(entry => entry.Item2).ToList()).ToList();
        }
    }
    /// <summary>
    /// For each group index, picks the alternative whose name (Item3) matches the earliest entry in
    /// ranking. It falls back to defaults[index] when the group has no alternatives or none of them
    /// matches, so defaults must be at least as long as alternatives.
    /// </summary>
    private List<List<ValueTuple<int, ColumnSection, double, string>>> MatchSelectedGroups(List<List<ValueTuple<int, ColumnSection, double, string>>> defaults, ValueTuple<double, string, int>[] ranking, ValueTuple<int, double, string, List<ValueTuple<int, ColumnSection, double, string>>>[][] alternatives)
    {
        List<List<ValueTuple<int, ColumnSection, double, string>>> result = new List<List<ValueTuple<int, ColumnSection, double, string>>>();
        for (int index = 0; index < alternatives.Length; index++)
        {
            if (alternatives[index].Length == 0)
            {
                result.Add(defaults[index]);
            }
            else
            {
                bool found = false;
                foreach (var candidate in ranking)
                {
                    // FirstOrDefault on a tuple yields the all-default tuple when nothing matches,
                    // so a null Item4 means no match.
                    var match = alternatives[index].Where(alternative => alternative.Item3 == candidate.Item2).FirstOrDefault();
                    if (match.Item4 != null)
                    {
                        found = true;
                        result.Add(match.Item4);
                        break;
                    }
                }
                if (!found)
                {
                    result.Add(defaults[index]);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the total of Item1 as a boxed double.
    /// </summary>
    private object SumWeights(ValueTuple<double, string, int>[] weights)
    {
        return weights.Sum(weight => weight.Item1);
    }
    /// <summary>
    /// Adds one null entry for each empty group, so the result's length counts the empty groups
    /// rather than mirroring groups.
    /// </summary>
    private List<List<ValueTuple<int, ColumnSection, double, string>>> CollectEmptyGroups(ValueTuple<double, string>[] costs, List<List<List<ValueTuple<int, ColumnSection, double, string>>>> groups)
    {
        List<List<ValueTuple<int, ColumnSection, double, string>>> result = new List<List<ValueTuple<int, ColumnSection, double, string>>>();
        for (int index = 0; index < groups.Count; index++)
        {
            if (groups[index].Count == 0)
            {
                result.Add(null);
            }
        }
        return result;
    }
    /// <summary>
    /// Appends to results every size-element combination of source, in source order, with size
    /// capped at source.Length. Each level copies current before adding to it, so sibling branches
    /// do not share a list. Example: source {a,b,c} with size 2 gives ab, ac, bc. A branch that
    /// runs out of elements before reaching size adds nothing.
    /// </summary>
    public static void GenerateCombinations<T>(T[] source, List<T[]> results, List<T> current, int size, int start)
    {
        if (results == null)
        {
            results = new List<T[]>();
        }
        if (current == null)
        {
            current = new List<T>();
        }
        size = Math.Min(size, source.Length);
        if (current.Count == size)
        {
            results.Add(current.ToArray());
            return;
        }
        if (start < source.Length)
        {
            for (int index = start; index < source.Length; index++)
            {
                List<T> next = current.ToList();
                next.Add(source[index]);
                GenerateCombinations(source, results, next, size, index + 1);
            }
        }
    }
    public static void ExpandCartesianProduct<T>(List<T[]> sets, List<T> current, int index)
    {
        if (index < sets.Count)
        {
            foreach (T element in sets[index])
            {
                List<T> next = new List<T>();
                next.AddRange(current);
                next.Add(element);
                ExpandCartesianProduct(sets, next, index + 1);
            }
        }
    }
    /// <summary>
    /// Joins the names (Item4) of the chosen entries with a separator taken from StringDecoder.
    /// </summary>
    private string FormatCombination(List<ValueTuple<int, ColumnSection, double, string>> combination)
    {
        string separator = StringDecoder.GetString(994834334);
        return string.Join(separator, combination.Select(entry => entry.Item4));
    }
    /// <summary>
    /// Keeps each (first, second) section pair whose demand-to-capacity ratio stays within
    /// maxRatio. Capacities from the two angle maps are summed per key, the weakest key is used,
    /// and the demand is scaled by 1.2. Example: a demand of 100 over a minimum capacity of 150
    /// gives 1.2 × 100 / 150 = 0.8. A ratio exactly equal to maxRatio passes.
    /// </summary>
    internal static List<ValueTuple<ColumnSection, ColumnSection>> FilterPairsByRatio(string firstName, ColumnSection[] firstSections, string secondName, ColumnSection[] secondSections, Dictionary<string, List<Dictionary<string, double>>> loadsByName, Dictionary<string, ValueTuple<double, double>> demands, double maxRatio)
    {
        List<ValueTuple<ColumnSection, ColumnSection>> pairs = new List<ValueTuple<ColumnSection, ColumnSection>>();
        foreach (ColumnSection first in firstSections)
        {
            foreach (ColumnSection second in secondSections)
            {
                Dictionary<object, ValueTuple<double, double>> firstCapacity = WinMain.winMainThis.EtabsData.BuildAngleMap(loadsByName[firstName], false, first, true);
                Dictionary<object, ValueTuple<double, double>> secondCapacity = WinMain.winMainThis.EtabsData.BuildAngleMap(loadsByName[secondName], true, second, true);
                // Keys present in both maps add their capacities; Min throws if both maps are
                // empty.
                double minFirst = firstCapacity.Concat(secondCapacity).GroupBy(kv => kv.Key).Select(grouped => grouped.Sum(kv => kv.Value.Item1)).Min();
                double minSecond = firstCapacity.Concat(secondCapacity).GroupBy(kv => kv.Key).Select(grouped => grouped.Sum(kv => kv.Value.Item2)).Min();
                double firstRatio = 1.2 * demands[firstName].Item1 / minFirst;
                double secondRatio = 1.2 * demands[firstName].Item2 / minSecond;
                if (!(Math.Max(firstRatio, secondRatio) > maxRatio))
                {
                    pairs.Add(new ValueTuple<ColumnSection, ColumnSection>(first, second));
                }
            }
        }
        return pairs;
    }
    /// <summary>
    /// Builds load combinations by appending each factor in turn to every list in combinations. A
    /// factor flagged by Item3 doubles the lists: the originals get +factor and the copies get
    /// −factor. Example: unflagged A 1.5, then flagged B 1.0, gives [A 1.5, B 1.0] and [A 1.5, B
    /// −1.0]. Starting from one list, n flagged factors give 2^n lists.
    /// </summary>
    private void ExpandSignCombinations(int index, ValueTuple<LoadCase, double, bool>[] factors, List<List<ValueTuple<LoadCase, double>>> combinations)
    {
        if (index == factors.Length)
        {
            return;
        }
        if (combinations == null)
        {
            combinations = new List<List<ValueTuple<LoadCase, double>>>();
        }
        // Seeds one empty combination so the first factor has a list to append to.
        if (!CollectionHelpers.HasItems(combinations))
        {
            combinations.Add(new List<ValueTuple<LoadCase, double>>());
        }
        if (factors[index].Item3)
        {
            List<List<ValueTuple<LoadCase, double>>> mirrored = new List<List<ValueTuple<LoadCase, double>>>();
            foreach (List<ValueTuple<LoadCase, double>> combination in combinations)
            {
                // The copies are taken before the positive factor is appended, so they hold only
                // the earlier factors.
                mirrored.Add(combination.ToList());
            }
            foreach (List<ValueTuple<LoadCase, double>> negative in mirrored)
            {
                negative.Add(new ValueTuple<LoadCase, double>(factors[index].Item1, -1 * factors[index].Item2));
            }
            foreach (List<ValueTuple<LoadCase, double>> positive in combinations)
            {
                positive.Add(new ValueTuple<LoadCase, double>(factors[index].Item1, factors[index].Item2));
            }
            combinations.AddRange(mirrored);
        }
        else
        {
            foreach (List<ValueTuple<LoadCase, double>> combination in combinations)
            {
                combination.Add(new ValueTuple<LoadCase, double>(factors[index].Item1, factors[index].Item2));
            }
        }
        ExpandSignCombinations(index + 1, factors, combinations);
    }
    /// <summary>
    /// Assigns one section to each slot, in slot order, and records each complete assignment in
    /// results with its total cost. A slot's Item1 is its 1-based column id, used to index
    /// columnOptions; Item2 gives the unit cost of each candidate section and Item3 the cost
    /// multiplier. bestCost is shared through ref across all branches.
    /// </summary>
    private void SearchBestAssignment(bool stopAtFirst, PausableWorker worker, int progress, List<ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>>> results, bool keepBestOnly, ref double bestCost, double cost, List<ValueTuple<int, Dictionary<ColumnSection, double>, double, string>> slots, int depth, int slotCount, List<ValueTuple<int, ColumnSection, double, string>> chosen, bool usePairFilter, List<List<ValueTuple<ColumnSection, ColumnSection>>> allowedPairs, List<ValueTuple<bool, double[], double[], bool, bool, bool, int[]>> columnOptions, double firstTolerance, double secondTolerance)
    {
        // A false return from the worker stops this branch, so the search halts when the worker
        // does not go on.
        if (!worker.ReportIndentedMessage(string.Empty, progress, true))
        {
            return;
        }
        if (depth == slotCount)
        {
            // double.MaxValue stands for no result yet. With keepBestOnly set, a cheaper
            // assignment clears earlier results, while one that ties the best is appended
            // alongside them.
            if (bestCost == double.MaxValue || bestCost > cost)
            {
                bestCost = cost;
                if (keepBestOnly)
                {
                    results.Clear();
                }
            }
            results.Add(new ValueTuple<double, List<ValueTuple<int, ColumnSection, double, string>>>(cost, chosen));
            return;
        }
        // When stopAtFirst is set, any recorded result ends further descent.
        if (stopAtFirst && CollectionHelpers.HasItems(results))
        {
            return;
        }
        // Candidates are tried cheapest first, which the early return below relies on.
        KeyValuePair<ColumnSection, double>[] options = slots[depth].Item2.OrderBy(kv => kv.Value).ToArray();
        for (int k = 0; k < options.Length; k++)
        {
            double newCost = cost;
            if (depth > 0)
            {
                ColumnSection previous = chosen[depth - 1].Item2;
                ColumnSection candidate = options[k].Key;
                // Operator precedence makes this (pair filter) || (tolerance). The allowedPairs
                // check applies only when enabled and before the last slot. IsWithinTolerance is
                // checked at every depth past the first and is told whether the previous slot
                // belongs to the same column.
                if (usePairFilter && depth < slotCount - 1 && !allowedPairs[depth].Contains(new ValueTuple<ColumnSection, ColumnSection>(previous, candidate)) || !IsWithinTolerance(previous, candidate, chosen[depth - 1].Item1 == slots[depth].Item1, columnOptions[slots[depth].Item1 - 1].Item4, columnOptions[slots[depth].Item1 - 1].Item5, firstTolerance, secondTolerance))
                {
                    continue;
                }
            }
            // Example: a running cost of 10 plus a unit cost of 2.5 times a multiplier of 4 gives
            // 20.
            newCost += options[k].Value * slots[depth].Item3;
            // Returning rather than skipping drops the remaining candidates at this depth, which
            // cost at least as much as long as the multiplier is not negative.
            if (keepBestOnly && newCost > bestCost)
            {
                return;
            }
            // Copied so each branch extends its own list and sibling branches never see one
            // another's choices.
            List<ValueTuple<int, ColumnSection, double, string>> nextChosen = chosen.ToList();
            nextChosen.Add(new ValueTuple<int, ColumnSection, double, string>(slots[depth].Item1, options[k].Key, slots[depth].Item3, slots[depth].Item4));
            SearchBestAssignment(stopAtFirst, worker, progress, results, keepBestOnly, ref bestCost, newCost, slots, depth + 1, slotCount, nextChosen, usePairFilter, allowedPairs, columnOptions, firstTolerance, secondTolerance);
        }
    }
}
