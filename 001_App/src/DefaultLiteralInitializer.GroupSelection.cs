/*
 * Chooses one candidate for each item so that items sharing a section name form groups under one
 * name with a low total score. SelectClusterGroups turns each item's candidates into (score,
 * joined names, index) rows and sets the group count to aim for. BuildCandidateGroups then grows
 * groupings one item at a time, pricing each join with ScoreSelection, and can stop early through
 * the PausableWorker. The grouping with the smallest summed score is mapped back to each item's
 * candidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DefaultLiteralInitializer : CalcItemBase
{
    #region Methods

    private bool IsDisabled()
    {
        return false;
    }

    private bool FindByName(string opening)
    {
        // True only when the first line whose name matches is a ColumnSection; no match gives
        // false.
        return PrilaFens.WinMain.winMainThis.EtabsData.Joints.Where(i => i.GetName() == opening).FirstOrDefault() is ColumnSection;
    }

    /// <summary>
    /// Each candidate's (position, section names joined, index), as ColumnDesignItem.ToSummaryArray.
    /// </summary>
    private (double, string, int)[] TestOrderer(List<(double, List<(int, ColumnSection, double, string)>)> path)
    {
        // The index is the candidate's place in the item's list, which SelectClusterGroups uses to
        // fetch the chosen candidate from openingList.
        return path.Select((entry, index) => (entry.Item1, string.Join(StringDecoder.GetString(994834334), entry.Item2.Select(e => e.Item4)), index)).ToArray();
    }

    private List<(double, List<(int, ColumnSection, double, string)>)> SelectClusterGroups(List<List<(double, List<(int, ColumnSection, double, string)>)>> openingList, List<(double, List<(int, ColumnSection, double, string)>)> openingListDivide, int minOpen, PausableWorker worker, int itterationThreshold)
    {
        int totalCount = openingList.Count;
        (double, string, int)[][] removeDuplicate = openingList.Select(x => TestOrderer(x)).ToArray();
        bool[,] testingMatrix = new bool[totalCount, totalCount];
        // endGroups maps each non-empty item to the earliest item it shares a joined name with, or
        // to itself, and its distinct values give the lower limit for minOpen.
        Dictionary<int, int> endGroups = new Dictionary<int, int>();
        for (int i = 0; i < totalCount; i++)
        {
            if (removeDuplicate[i].IsNotEmpty())
            {
                if (!endGroups.ContainsKey(i))
                {
                    endGroups[i] = i;
                }
                for (int j = i + 1; j < totalCount; j++)
                {
                    if (removeDuplicate[j].IsNotEmpty())
                    {
                        bool test = removeDuplicate[i].Select(x => x.Item2).Intersect(removeDuplicate[j].Select(x => x.Item2)).Any();
                        testingMatrix[i, j] = test; testingMatrix[j, i] = test;
                        if (test) { if (!endGroups.ContainsKey(j)) { endGroups[j] = i; } }
                    }
                }
            }
        }
        // minOpen is capped at the item count, then raised to the number of distinct roots; for
        // example, minOpen 1 with roots {0, 2} becomes 2.
        minOpen = Math.Min(minOpen, openingList.Count);
        minOpen = Math.Max(minOpen, endGroups.Values.Distinct().Count());
        List<(double, List<(int, ColumnSection, double, string)>)> ItterateList = new List<(double, List<(int, ColumnSection, double, string)>)>();

        var candidateGroups = BuildCandidateGroups(minOpen, testingMatrix, totalCount, removeDuplicate, worker, itterationThreshold);
        if (candidateGroups == null) { return ItterateList; }
        // The grouping with the lowest sum of group scores wins.
        var selectionList = candidateGroups.OrderBy(i => i.Sum(j => j.Item1)).First();

        for (int i = 0; i < totalCount; i++)
        {
            // Each item sits in exactly one group of the chosen grouping, and that group's name
            // picks the item's row.
            string lineName = selectionList.Where(k => k.Item3.Contains(i)).First().Item2;
            int index = removeDuplicate[i].Where(l => l.Item2 == lineName).First().Item3;
            ItterateList.Add(openingList[i][index]);
        }

        return ItterateList;
    }

    private List<List<(double, string, List<int>)>> BuildCandidateGroups(int minOpen, bool[,] testMatrix, int totalCount, (double, string, int)[][] removeDuplicate, PausableWorker worker, int itterationThreshold)
    {
        List<List<(double, string, List<int>)>> itterations = new List<List<(double, string, List<int>)>>();
        // Maps (joined name, item index) to that row's score so a name can be priced at a given
        // item.
        Dictionary<(string, int), double> histories = new Dictionary<(string, int), double>();
        for(int i = 0; i < removeDuplicate.Length; i++)
        {
            foreach ((double, string, int) k in removeDuplicate[i])
            {
                histories[(k.Item2, i)] = k.Item1;
            }
        }
        // An item that opens a new group uses its highest candidate score (0 when it has none) and
        // its first candidate's name.
        var intialGroup = removeDuplicate.Select(ans => ans.IsNotEmpty()? ans.OrderBy(i => i.Item1).Last().Item1 : 0).ToArray();
        var namesList = removeDuplicate.Select(list => list.First().Item2).ToArray();
        minOpen = Math.Min(minOpen, namesList.Distinct().Count() + removeDuplicate.Where(i => i.IsNotEmpty() == false).Count());
        // The search starts from one grouping in which item 0 alone forms a group.
        itterations.Add(new List<(double, string, List<int>)>() { { (intialGroup[0], namesList[0], new List<int> { 0 }) } });
        // Each pass extends every kept grouping with item i, either by joining one existing group
        // or by opening a new group.
        for (int i = 1; i < totalCount; i++) 
        {
            List<List<(double, string, List<int>)>> currentItterations = new List<List<(double, string, List<int>)>>();
            for (int j = 0; j < itterations.Count; j++)
            {
                for (int k = 0; k < itterations[j].Count; k++)
                {
                    // new itteration the set
                    if (!worker.ReportIndentedMessage(string.Empty, itterationThreshold, true))
                    {
                        // Returning null stops the whole search when the worker reports
                        // cancellation; SelectClusterGroups then returns an empty list.
                        return null;
                    }
                    // seting the best option

                    List<(double, string, List<int>)> itterationConfig = new List<(double, string, List<int>)>();

                    (double, string, List<int>) calibratedInitialGroup = (itterations[j][k].Item1, itterations[j][k].Item2, itterations[j][k].Item3.Select(x => x).ToList());
                    
                    // The member list is copied before i is added, so the parent grouping stays
                    // unchanged for the other branches.
                    calibratedInitialGroup.Item3.Add(i);

                    (double, string) makeChange = ScoreSelection(calibratedInitialGroup.Item3, removeDuplicate, histories);

                    // if changes are needed you can break off the previous itterations and make a new one with the changes in mind

                    if (makeChange.Item1 != 0)
                    {
                        // A join is kept only when the members share a name with a non-zero score
                        // at item i. For example, item 0 with A=5 and item 1 with A=3 and B=4 give
                        // (3, A, [0,1]).
                        calibratedInitialGroup = (makeChange.Item1, makeChange.Item2, calibratedInitialGroup.Item3);
                        itterationConfig.Add(calibratedInitialGroup);

                        for (int l = 0; l < itterations[j].Count; l++)
                        {
                            if (l != k)
                            {
                                itterationConfig.Add((itterations[j][l].Item1, itterations[j][l].Item2, itterations[j][l].Item3.Select(x => x).ToList()));
                            }
                        }
                        // Positive-score groups count once per distinct name, and each zero-score
                        // group counts on its own. A grouping survives while the count stays
                        // within minOpen and the items still to come could raise it to minOpen;
                        // for example, totalCount 4, i 1, count 1 and minOpen 3 give 1 + 2 >= 3,
                        // so it is kept.
                        int noChange = itterationConfig.Where(x => x.Item1 > 0).Select(x => x.Item2).Distinct().Count() + itterationConfig.Where(x => x.Item1 == 0).Count();
                        if (noChange + (totalCount - i - 1) >= minOpen && noChange <= minOpen) { currentItterations.Add(itterationConfig); }
                    }
                }
                List<(double, string, List<int>)> config = new List<(double, string, List<int>)>();
                List<int> single = new List<int>();
                single.Add(i);
                // The new singleton group comes first, followed by copies of the existing groups.
                config.Add((intialGroup[i], namesList[i], single));
                for (int l = 0;l < itterations[j].Count;l++)
                {
                    config.Add((itterations[j][l].Item1, itterations[j][l].Item2, itterations[j][l].Item3.Select(x => x).ToList()));
                }
                int freshSummon = config.Where(x => x.Item1 > 0).Select(x => x.Item2).Distinct().Count() + config.Where(x => x.Item1 == 0).Count();
                
                if (freshSummon + (totalCount - i - 1) >= minOpen && freshSummon <= minOpen) { currentItterations.Add(config); }
            }
            // copy the lists into new form
            itterations = currentItterations;
        }
        return itterations;
    }
    
    /// <summary>
    /// Intersects the joined names of the items in values and returns the shared name with the
    /// lowest score at the last index, as (score, name); no shared name gives (0, empty string).
    /// </summary>
    private (double, string) ScoreSelection(List<int> values, (double, string, int)[][] groups, Dictionary<(string, int), double> histroy)
    {
        List<string[]> overlaps = groups.Where((_, i) => values.Contains(i)).Select(j => j.Select(k => k.Item2).ToArray()).ToList();
        var overlappingNames = overlaps.Skip(1).Aggregate(new HashSet<string>(overlaps.First()), (h, e) => { h.IntersectWith(e); return h; }).ToArray();
        var besLine = overlappingNames.Select(i => (i, histroy[(i, values.Last())])).OrderBy(i => i.Item2).FirstOrDefault();
        if (overlappingNames.IsNotEmpty()) { return (besLine.Item2, besLine.Item1); }
        return (0, string.Empty);
    }
    /// <summary>
    /// Uses the same intersection but sums historyvalues over every shared name; no shared name
    /// gives 0.
    /// </summary>
    private double SumIntersectionScore(List<int> values, (double, string)[][] groups, Dictionary<string, double> historyvalues)
    {
        List<string[]> overlaps = groups.Where((_, i) => values.Contains(i)).Select(j => j.Select(k => k.Item2).ToArray()).ToList();
        var overlappingNames = overlaps.Skip(1).Aggregate(new HashSet<string>(overlaps.First()), (h, e) => { h.IntersectWith(e); return h; }).ToArray();
        return overlappingNames.Select(i => historyvalues[i]).Sum();
    }
    #endregion
}
