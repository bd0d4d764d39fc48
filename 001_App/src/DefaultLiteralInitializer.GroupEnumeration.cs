/*
 * Turns per-element demand ratios into candidate groupings and member selections for column
 * sections. EnumerateSectionGroups splits element indexes into a fixed number of groups.
 * ApplyOverrides and CollectEmptySlots merge or flag per-slot candidates, and FilterByDemandRatio
 * keeps section pairs whose demand ratio stays within a limit. The generic combination and product
 * helpers, and AddSignedCombinations, build lists by recursion over copied lists. SearchBest is a
 * depth-first search that picks one section per floor and shares the running minimum cost through
 * a ref parameter.
 */
using PrilaFens;
using CSiAPIv1;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase
{
    /// <summary>
    /// Builds every split of indexes 0..remainedElements-1 into exactly maxSize non-empty groups by
    /// adding one index per step. Each index either joins an existing group or opens a new one. For
    /// example, with 3 elements and maxSize 2 the result is {2}{0,1}, {1,2}{0} and {0,2}{1}. With
    /// remainedElements 1 the loop never runs, and the single group {0} is returned whatever
    /// maxSize is. wLinkRatios needs at least remainedElements non-empty rows.
    /// </summary>
    private List<List<List<int>>> EnumerateSectionGroups(int maxSize, bool[,] linked, int remainedElements, (double value, string LinkGroupName)[][] wLinkRatios)
    {
        //Get the absolute minimum values of each link groups (dcr, groupName)
        (double value, string groupName)[] minPfCapacities = wLinkRatios
        .SelectMany(pp => pp)
        .GroupBy(sd => sd.LinkGroupName)
        .Select(es => es.OrderBy(ff => ff.value).First())
        .ToArray();

        // Maps each link group name to the smallest value seen for it in any row; a repeated name
        // keeps the lowest value.
        Dictionary<string, double> minCapacities = new Dictionary<string, double>();
        foreach (var minPf in minPfCapacities)
        {
            minCapacities[minPf.groupName] = minPf.value;
        }

        // Each entry is one partial grouping: a list of groups, each with a score and the indexes
        // it holds.
        List<List<(double value, List<int> indexes)>> parents = new List<List<(double value, List<int> indexes)>>();
        {
            {
                {
                    {
                        // absValues[y] is the smallest value in row y; First throws on an empty
                        // row.
                        var absValues = wLinkRatios.Select(xx => xx.OrderBy(zz => zz.value).First().value).ToArray();

                        List<(double value, List<int> indexes)> firstLevel = new List<(double value, List<int> indexes)>();
                        List<int> fIndexes = new List<int>();
                        fIndexes.Add(0);
                        firstLevel.Add((0, fIndexes));

                        parents.Add(firstLevel);
                        // Every grouping from the previous step spawns one child per existing
                        // group plus one child with a new singleton group.
                        for (int y = 1; y < remainedElements; y++)
                        {
                            List<List<(double value, List<int> indexes)>> newParents = new List<List<(double value, List<int> indexes)>>();

                            for (int i = 0; i < parents.Count; i++)
                            {
                                for (int j = 0; j < parents[i].Count; j++)
                                {
                                    var newLevel = new List<(double value, List<int> indexes)>();

                                    (double value, List<int> indexes) temp = (parents[i][j].value, parents[i][j].indexes.ToList());
                                    temp.indexes.Add(y);
                                    // The group that just received y is rescored from all its
                                    // indexes and placed first; the other groups are copied after
                                    // it unchanged.
                                    temp = (SumIntersectionScore(temp.indexes, wLinkRatios, minCapacities), temp.indexes);
                                    newLevel.Add(temp);

                                    // Index lists are copied with ToList so sibling groupings
                                    // never share a list.
                                    for (int k = 0; k < parents[i].Count; k++)
                                    {
                                        if (k != j)
                                        {
                                            newLevel.Add((parents[i][k].value, parents[i][k].indexes.ToList()));
                                        }
                                    }


                                    var numOfElems = newLevel.Count;
                                    // Keeps a grouping only if it has at most maxSize groups and
                                    // the elements still to come could open enough new groups to
                                    // reach maxSize. On the last step this forces exactly maxSize
                                    // groups.
                                    if (numOfElems + (remainedElements - y - 1) >= maxSize && numOfElems <= maxSize)
                                    {

                                        newParents.Add(newLevel);
                                    }
                                }

                                // A new group holding only y is scored with that element's own
                                // minimum value and put in front.
                                var newLevel1 = new List<(double value, List<int> indexes)>();
                                List<int> indexes = new List<int>();
                                indexes.Add(y);
                                newLevel1.Add((absValues[y], indexes));
                                for (int k = 0; k < parents[i].Count; k++)
                                {
                                    newLevel1.Add((parents[i][k].value, parents[i][k].indexes.ToList()));
                                }
                                var numOfElems1 = newLevel1.Count;
                                if (numOfElems1 + (remainedElements - y - 1) >= maxSize && numOfElems1 <= maxSize)
                                {

                                    newParents.Add(newLevel1);
                                }
                            }

                            parents = newParents;
                        }

                        // Scores are dropped; only the index lists of each group are returned.
                        return parents.Select(ls => ls.Select(l => l.indexes).ToList()).ToList();

                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks for each slot the elements of the first candidate whose group matches one of the given values;
    /// if there is no candidate or no match, the parent elements are used.
    /// </summary>
    /// <param name="parentElements"></param>
    /// <param name="naveValues"></param>
    /// <param name="subArrays"></param>
    /// <returns></returns>
    private List<List<(int, ColumnSection, double, string)>> ApplyOverrides(List<List<(int, ColumnSection, double, string)>> parentElements, (double value, string group, int index)[] naveValues, (int floor, double value, string group, List<(int, ColumnSection, double, string)> elements)[][] subArrays)
    {
        // Slots are counted by subArrays, so parentElements must have at least as many entries.
        var result = new List<List<(int, ColumnSection, double, string)>>();

        for (int i = 0; i < subArrays.Length; i++)
        {
            //any subarrays failed to satisfy the allowable dcr and other requirement, let's use parent
            if (subArrays[i].Length == 0)
            {
                result.Add(parentElements[i]);
            }
            else
            {
                //any indexes found, let's use it
                {
                    bool anyIndexesFound = false;
                    foreach (var v in naveValues)
                    {
                        var value = subArrays[i]
                           .Where(@as => @as.group == v.group).FirstOrDefault();
                        // FirstOrDefault on a tuple yields a default tuple whose elements are
                        // null, so a null check means no match. naveValues are tried in order, and
                        // the first value with a match wins.
                        if (value.elements != null)
                        {
                            anyIndexesFound = true;
                            result.Add(value.elements);
                            break;
                        }
                    }
                    //if not found
                    if (!anyIndexesFound)
                    {
                        result.Add(parentElements[i]);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the sum of the first items as a boxed double; an empty array gives 0.
    /// </summary>
    private object SumCost((double, string, int)[] candidates)
    {

        return candidates.Sum(vd => vd.Item1);
    }

    /// <summary>
    /// Adds one null entry for each candidate list that is empty, so the result length equals the
    /// number of empty slots.
    /// </summary>
    private List<List<(int, ColumnSection, double, string)>> CollectEmptySlots((double, string)[] values, List<List<List<(int, ColumnSection, double, string)>>> candidates)
    {
        var result = new List<List<(int, ColumnSection, double, string)>>();
        for (int i = 0; i < candidates.Count; i++)
        {
            if (candidates[i].Count == 0)
            {
                result.Add(null);
            }
        }
        return result;
    }

    /// <summary>
    /// Recursively adds every combination of min(maxSize, elements.Length) elements in index order.
    /// For example, [a,b,c] with maxSize 2 gives ab, ac, bc. Branches that run out of elements
    /// before reaching the size add nothing.
    /// </summary>
    public static void AppendCombinations<T>(T[] elements, List<T[]> result, List<T> currentCombination, int maxSize, int startIndex)
    {
        if (result == null)
        {
            result = new List<T[]>();
        }
        if (currentCombination == null)
        {
            currentCombination = new List<T>();
        }
        maxSize = Math.Min(maxSize, elements.Length);

        // A combination is stored only when it has exactly the target size; maxSize 0 yields one
        // empty array.
        if (currentCombination.Count == maxSize)
        {
            // If current combination reaches maxSize, add to results
            result.Add(currentCombination.ToArray());
            return;
        }
        if (startIndex < elements.Length)
        {
            for (var i = startIndex; i < elements.Length; i++)
            {
                // Each branch works on its own copy, so siblings do not see each other's
                // additions.
                var newCombination = currentCombination.ToList();
                newCombination.Add(elements[i]);
                AppendCombinations(elements, result, newCombination, maxSize, i + 1);
            }
        }
    }
    /// <summary>
    /// Walks every choice of one item from each array in order, copying the prefix at each level;
    /// recursion ends when arrayIndex reaches arrays.Count.
    /// </summary>
    public static void CartesianProduct<T>(List<T[]> arrays, List<T> currentCombination, int arrayIndex)
    {
        if (arrayIndex < arrays.Count)
        {
            foreach (var item in arrays[arrayIndex])
            {
                var newCombination = new List<T>();
                newCombination.AddRange(currentCombination);
                newCombination.Add(item);
                CartesianProduct(arrays, newCombination, arrayIndex + 1);
            }
        }
    }
    /// <summary>
    /// Formats each entry as floor_Story_full_Label and joins them with " - ". For example, floor
    /// 3, story L3 and label C1 give 3_L3_C1.
    /// </summary>
    private string JoinLabels(List<(int floor, ColumnSection bm, double dcr, string group)> a)
    {

        return string.Join(" - ", a.Select(vd => vd.floor + "_" + vd.bm.Story + "_" + vd.bm.full_Label));

    }
    /// <summary>
    /// Checks every pair of b1 and b2, merges both angle maps, and sums the two capacity components
    /// per key. The smallest sum of each component is the governing capacity.
    /// </summary>
    internal static List<(ColumnSection, ColumnSection)> FilterByDemandRatio(string linkName1, ColumnSection[] compLinkedBeamsUnique, string linkName2, ColumnSection[] linkBeams, Dictionary<string, List<Dictionary<string, double>>> dicPropPairs, Dictionary<string, (double, double)> mdls, double @try)
    {
        var result = new List<(ColumnSection, ColumnSection)>();
        foreach (var b1 in compLinkedBeamsUnique)
        {
            foreach (var b2 in linkBeams)
            {
                var split1 = WinMain.winMainThis.EtabsData.BuildAngleMap(dicPropPairs[linkName1], false, b1, true);
                var split2 = WinMain.winMainThis.EtabsData.BuildAngleMap(dicPropPairs[linkName2], true, b2, true);

                var min1 = split1.Concat(split2).GroupBy(@in => @in.Key).Select(@in => @in.Sum(kv => kv.Value.Item1)).Min();
                var min2 = split1.Concat(split2).GroupBy(@in => @in.Key).Select(@in => @in.Sum(kv => kv.Value.Item2)).Min();

                // The demand is scaled by 1.2 before dividing. For example, a demand of 50 over a
                // minimum capacity of 100 gives 0.6. A zero capacity gives infinity, which fails
                // any finite limit.
                var dcr1 = 1.2 * mdls[linkName1].Item1 / min1;
                var dcr2 = 1.2 * mdls[linkName1].Item2 / min2;

                // A pair is kept unless the larger ratio exceeds @try; a NaN ratio makes the
                // comparison false, so such a pair is kept.
                if (!(Math.Max(dcr1, dcr2) > @try))
                {
                    result.Add((b1, b2));
                }
            }
        }


        return result;
    }
    /// <summary>
    /// Builds every sign variant of the load list. A flagged entry doubles the combinations, once
    /// with +value and once with -value; an unflagged entry is appended with +value. For example,
    /// [(A,2,flagged),(B,3,unflagged)] gives [(A,2),(B,3)] and [(A,-2),(B,3)]. An empty array adds
    /// nothing.
    /// </summary>
    void AddSignedCombinations(int n, (LoadCase, double, bool)[] array, List<List<(LoadCase, double)>> result)
    {
        // Base case: if all elements have been processed
        if (n == array.Length)
        {
            return;
        }

        // Initialize result list
        if (result == null)
        {
            result = new List<List<(LoadCase, double)>>();
        }

        // Ensure the result list always has at least one entry
        if (result.Count() == 0)
        {
            result.Add(new List<(LoadCase, double)>());
        }

        // Determine the value to use based on the flag
        if (array[n].Item3)
        {
            // Create new combinations by adding and subtracting the value
            var tempResult = new List<List<(LoadCase, double)>>();
            // Copies are taken before any addition so they can receive the negated value while the
            // originals get the positive one.
            foreach (var comb in result)
            {
                tempResult.Add(comb.ToList());
            }

            foreach (var comb in tempResult)
            {
                comb.Add((array[n].Item1, -1 * array[n].Item2));
            }

            foreach (var comb in result)
            {
                comb.Add((array[n].Item1, array[n].Item2));
            }

            // Append the new combinations
            result.AddRange(tempResult);
        }
        else
        {
            // Just use the value as is
            foreach (var comb in result)
            {
                comb.Add((array[n].Item1, array[n].Item2));
            }
        }

        // Recurse to the next element
        AddSignedCombinations(n + 1, array, result);
    }

    /// <summary>
    /// Depth-first search assigning one section to each floor index from floorIndex to endFloor.
    /// current must already hold one entry per earlier index. Reinforced is indexed by floor - 1,
    /// so floors start at 1, and repList is indexed by floor index.
    /// </summary>
    void SearchBest(
         bool stopAtFirst,
         PausableWorker worker,
         int level,
         List<(double cost, List<(int, ColumnSection, double, string)> combination)> result,
         bool checkCost,
         ref double minCost,
         double currentCost,
         List<(int floor, Dictionary<ColumnSection, double> props, double dcr, string group)> element,
         int floorIndex,
         int endFloor,
         List<(int floor, ColumnSection prop, double dcr, string group)> current,
        bool checkRepeatExistence,
    List<List<(ColumnSection, ColumnSection)>> repList,
    List<(double[] DesignMoments, double[] DesignShears, bool LinkIsStrongerAtTopFlange, bool LinkIsStrongerAtBottomFlange, bool LinkIsStrongerAtCenterFlange, int[])> Reinforced,
    double maxDcr, double maxCost
    )
    {
        // When the worker call returns false, this branch stops without adding anything.
        if (!worker.ReportIndentedMessage(string.Empty, level, true))
        {
            return;
        }

        if (floorIndex == endFloor)
        {
            // With checkCost, a cheaper complete assignment clears earlier results. One of equal
            // cost is added beside them. Without checkCost, every complete assignment is kept.
            if (minCost == double.MaxValue || minCost > currentCost)
            {
                minCost = currentCost;
                if (checkCost)
                {
                    result.Clear();
                }
            }
            result.Add((currentCost, current));
            return;
        }
        if (stopAtFirst && CollectionHelpers.AnyShit(result))
        {
            return;
        }

        // Sections are tried in ascending order of their value, so the cheapest choices are
        // explored first.
        var sortedProps = element[floorIndex].props.OrderBy(on => on.Value).ToArray();
        for (int ii = 0; ii < sortedProps.Length; ii++)
        {
            double currentCostNew = currentCost;
            if (floorIndex > 0)
            {
                var previousItem = current[floorIndex - 1].prop;
                var currentItem = sortedProps[ii].Key;
                // && binds tighter than ||, so the repeat-pair check applies only when
                // checkRepeatExistence is set. The tolerance check against the previous floor's
                // section runs for every index after the first.
                if (checkRepeatExistence && floorIndex < endFloor && !repList[floorIndex].Contains((previousItem, currentItem))
                    || !ColumnDesignItem.IsWithinTolerance(previousItem, currentItem, current[floorIndex - 1].floor == element[floorIndex].floor, Reinforced[element[floorIndex].floor - 1].LinkIsStrongerAtTopFlange, Reinforced[element[floorIndex].floor - 1].LinkIsStrongerAtBottomFlange
                    , maxDcr, maxCost))
                {
                    continue;
                }
            }

            // Each floor adds its section value times its demand ratio to the running cost.
            currentCostNew += sortedProps[ii].Value * element[floorIndex].dcr;
            // return, not continue, because later sections are sorted higher; this relies on a
            // non-negative demand ratio.
            if (checkCost && currentCostNew > minCost)
            {
                return;
            }

            // The path is copied so sibling branches keep their own assignments, while minCost is
            // shared across all of them through ref.
            var newCurrent = current.ToList();
            newCurrent.Add((element[floorIndex].floor, sortedProps[ii].Key, element[floorIndex].dcr, element[floorIndex].group));
            SearchBest(stopAtFirst, worker, level, result, checkCost, ref minCost, currentCostNew, element, floorIndex + 1, endFloor, newCurrent, checkRepeatExistence, repList, Reinforced, maxDcr, maxCost);
        }
    }
}
