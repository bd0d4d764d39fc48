/*
 * Chooses one option from each of several candidate lists so that the lists end up in a few groups
 * sharing section names, at the lowest total weight. SelectBestGroups builds a name summary for
 * each list and finds which lists share any name, which sets the group count.
 * EnumerateGroupCandidates then grows partitions of list indices one index at a time, using
 * ChooseLowestCostName to price the cheapest name a group has in common. The cheapest finished
 * partition decides the name each list takes, and that name's entry points to the option returned.
 * A PausableWorker is polled during the search, and a pause turns into a null result.
 */
using static PrilaFens.WinMain;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ColumnDesignItem : CalcItemBase
{
  /// <summary>
  /// True when any Sectors tuple passes the filter's MatchesExpectedName test for the given name;
  /// the comparison itself lives in the filter.
  /// </summary>
  private bool HasMatchingEntry(string name)
  {
    ColumnDesignItem.NameMatchFilter filter = new ColumnDesignItem.NameMatchFilter();
    filter.ExpectedName = name;
    return winMainThis.EtabsData.Sectors.Any<(string, string, double, double, double, double, double, double, double)>(new Func<(string, string, double, double, double, double, double, double, double), bool>(filter.MatchesExpectedName));
  }

  /// <summary>
  /// Constant false; nothing is consulted.
  /// </summary>
  private bool IsDisabled() => false;

  private bool HasElementNamed(string name)
  {
    // FirstOrDefault yields null when no joint has this name, and null fails the is-test, so a
    // missing name gives false just as a match on a non-ColumnSection entry does. Only the first
    // match is checked.
    return winMainThis.EtabsData.Joints.Where<FrameSectionData>(i => i.GetName() == name).FirstOrDefault<FrameSectionData>() is ColumnSection;
  }

  /// <summary>
  /// Each element of candidates is one list of options; the result holds one option per list, in
  /// the same order, or null when the worker pauses.
  /// </summary>
  private List<(double, List<(int, ColumnSection, double, string)>)> SelectBestGroups(
    List<List<(double, List<(int, ColumnSection, double, string)>)>> candidates,
    List<(double, List<(int, ColumnSection, double, string)>)> current,
    int groupCount,
    PausableWorker worker,
    int indent)
  {
    int Count = candidates.Count;
    (double, string, int)[][] summaries = candidates.Select<List<(double, List<(int, ColumnSection, double, string)>)>, (double, string, int)[]>(this.ToSummaryArray).ToArray<(double, string, int)[]>();
    // Maps each index with summary entries to a representative: itself when first reached as the
    // outer index, otherwise the earlier index it first shares a name with. Indices with empty
    // summaries are left out.
    Dictionary<int, int> dictionary = new Dictionary<int, int>();
    // Symmetric matrix, true when two summaries share at least one name; the diagonal and rows of
    // empty summaries stay false.
    bool[,] overlaps = new bool[Count, Count];
    for (int index1 = 0; index1 < Count; ++index1)
    {
      if (CollectionHelpers.HasItems<(double, string, int)>(summaries[index1]))
      {
        if (!dictionary.ContainsKey(index1))
          dictionary[index1] = index1;
        for (int index2 = index1 + 1; index2 < Count; ++index2)
        {
          if (CollectionHelpers.HasItems<(double, string, int)>(summaries[index2]))
          {
            string[] namesA = ((IEnumerable<(double, string, int)>) summaries[index1]).Select<(double, string, int), string>((Func<(double, string, int), string>) (pid => pid.Item2)).ToArray<string>();
            string[] namesB = ((IEnumerable<(double, string, int)>) summaries[index2]).Select<(double, string, int), string>((Func<(double, string, int), string>) (pid => pid.Item2)).ToArray<string>();
            bool flag = ((IEnumerable<string>) namesA).Intersect<string>((IEnumerable<string>) namesB).Any<string>();
            overlaps[index1, index2] = flag;
            overlaps[index2, index1] = flag;
            if (flag && !dictionary.ContainsKey(index2))
              dictionary[index2] = index1;
          }
        }
      }
    }
    // Clamp to the list count first, then raise to the number of distinct representatives, so the
    // second bound wins on conflict. Example: groupCount 1 with three lists where 0 and 1 share a
    // name and 2 shares none gives min(1,3)=1, then max(1,2)=2.
    groupCount = Math.Min(groupCount, candidates.Count);
    groupCount = Math.Max(groupCount, dictionary.Values.Distinct<int>().Count<int>());
    List<(double, List<(int, ColumnSection, double, string)>)> result = new List<(double, List<(int, ColumnSection, double, string)>)>();
    // Picks the enumerated grouping with the lowest total weight. First() throws if enumeration
    // yields nothing, and a paused worker makes EnumerateGroupCandidates return null, in which case
    // null is returned here as well.
    List<List<(double, string, List<int>)>> enumerated = this.EnumerateGroupCandidates(groupCount, overlaps, Count, summaries, worker, indent);
    if (enumerated == null)
      return (List<(double, List<(int, ColumnSection, double, string)>)>) null;
    List<(double, string, List<int>)> rev = enumerated.Select<List<(double, string, List<int>)>, (List<(double, string, List<int>)>, double)>(DelegateCache.Selectors.SumWeights).OrderBy<(List<(double, string, List<int>)>, double), double>((Func<(List<(double, string, List<int>)>, double), double>) (item => item.Item2)).First<(List<(double, string, List<int>)>, double)>().Item1;
    ColumnDesignItem.IndexCursor cursor = new ColumnDesignItem.IndexCursor();
    // For each list index, take the group of the best partition that cursor.ContainsTarget
    // accepts, read its name, and find that name in this list's own summary; the entry's third
    // field is the position of the option returned. Either First throws if its lookup finds
    // nothing.
    for (cursor.TargetIndex = 0; cursor.TargetIndex < Count; ++cursor.TargetIndex)
    {
      ColumnDesignItem.SelectionState selection = new ColumnDesignItem.SelectionState();
      selection.SelectedId = ((IEnumerable<(double, string, List<int>)>) rev).Where<(double, string, List<int>)>(new Func<(double, string, List<int>), bool>(cursor.ContainsTarget)).First<(double, string, List<int>)>().Item2;
      var (_, _, item3) = ((IEnumerable<(double, string, int)>) summaries[cursor.TargetIndex]).Where<(double, string, int)>(new Func<(double, string, int), bool>(selection.MatchesSelectedId)).First<(double, string, int)>();
      result.Add(candidates[cursor.TargetIndex][item3]);
    }
    return result;
  }

  /// <summary>
  /// Builds partitions of indices 0 to count-1 step by step; each partition is a list of groups
  /// holding a weight, a name and member indices. Returns every complete partition that passed the
  /// label-count bound, or null on a pause.
  /// </summary>
  private List<List<(double, string, List<int>)>> EnumerateGroupCandidates(
    int limit,
    bool[,] overlaps,
    int count,
    (double, string, int)[][] summaries,
    PausableWorker worker,
    int indent)
  {
    // Weight per (name, list index); when a summary repeats a name, the later entry's weight
    // overwrites the earlier one.
    Dictionary<(string, int), double> costs = new Dictionary<(string, int), double>();
    for (int index1 = 0; index1 < summaries.Length; ++index1)
    {
      foreach ((double, string, int) summary in summaries[index1])
      {
        costs[(summary.Item2, index1)] = summary.Item1;
      }
    }
    List<List<(double, string, List<int>)>> candidates = new List<List<(double, string, List<int>)>>();
    double[] minWeights = ((IEnumerable<(double, string, int)[]>) summaries).Select<(double, string, int)[], double>((Func<(double, string, int)[], double>) (x => x.Select<(double, string, int), double>((Func<(double, string, int), double>) (y => y.Item1)).Min())).ToArray<double>();
    string[] firstLabels = ((IEnumerable<(double, string, int)[]>) summaries).Select<(double, string, int)[], string>(DelegateCache.Selectors.FirstLabel).ToArray<string>();
    // Caps limit at the distinct first labels plus the number of empty summaries; labels A, A, B
    // with no empty summary cap it at 2.
    limit = Math.Min(limit, ((IEnumerable<string>) firstLabels).Distinct<string>().Count<string>() + ((IEnumerable<(double, string, int)[]>) summaries).Where<(double, string, int)[]>((Func<(double, string, int)[], bool>) (ans => !CollectionHelpers.HasItems<(double, string, int)>(ans))).Count<(double, string, int)[]>());
    // Seed partition: index 0 alone, weighted by its lowest summary weight and named by its first
    // label.
    List<(double, string, List<int>)> first = new List<(double, string, List<int>)>()
    {
      (minWeights[0], firstLabels[0], new List<int>() { 0 })
    };
    candidates.Add(first);
    // Each pass places index into every partition kept so far in every possible way: inside each
    // existing group, or as a new group of its own.
    for (int index = 1; index < count; ++index)
    {
      List<List<(double, string, List<int>)>> next = new List<List<(double, string, List<int>)>>();
      for (int index2 = 0; index2 < candidates.Count; ++index2)
      {
        for (int index3 = 0; index3 < candidates[index2].Count; ++index3)
        {
          // Polled once per group tried; a false return abandons the whole search.
          if (!worker.ReportIndentedMessage(string.Empty, indent, true))
            return (List<List<(double, string, List<int>)>>) null;
          List<(double, string, List<int>)> merged = new List<(double, string, List<int>)>();
          (double Stress, string BaseID, List<int> Members) extended = (candidates[index2][index3].Item1, candidates[index2][index3].Item2, candidates[index2][index3].Item3.ToList<int>());
          extended.Members.Add(index);
          ValueTuple<double, string> best = this.ChooseLowestCostName(extended.Members, summaries, costs);
          // A zero weight means the grown group has no name in common, so this merge is dropped.
          if (best.Item1 != 0.0)
          {
            // The grown group goes first, followed by fresh copies of the partition's other
            // groups.
            extended = (best.Item1, best.Item2, extended.Members);
            merged.Add(extended);
            for (int index4 = 0; index4 < candidates[index2].Count; ++index4)
            {
              if (index4 != index3)
                merged.Add((candidates[index2][index4].Item1, candidates[index2][index4].Item2, candidates[index2][index4].Item3.ToList<int>()));
            }
            // Label count: distinct names among positive-weight groups plus each zero-weight
            // group, so two groups with the same name count once.
            int num = merged.Where<(double, string, List<int>)>((Func<(double, string, List<int>), bool>) (bkw => bkw.Item1 > 0.0)).Select<(double, string, List<int>), string>((Func<(double, string, List<int>), string>) (sf => sf.Item2)).Distinct<string>().Count<string>() + merged.Where<(double, string, List<int>)>(DelegateCache.Selectors.IsZeroWeight).Count<(double, string, List<int>)>();
            // Keep the partition only if it has not passed limit and the remaining count-index-1
            // indices, each adding at most one label, could still reach it. Example: count 5,
            // index 2, limit 3 leaves 2 indices, so num must lie between 1 and 3.
            if (num + (count - index - 1) >= limit && num <= limit)
              next.Add(merged);
          }
        }
        // Alternative for the same partition: index opens a new group, placed first, with its
        // lowest weight and first label, and the existing groups are copied.
        List<(double, string, List<int>)> separate = new List<(double, string, List<int>)>();
        List<int> members = new List<int>();
        members.Add(index);
        (double, string, List<int>) entry = (minWeights[index], firstLabels[index], members);
        separate.Add(entry);
        for (int index5 = 0; index5 < candidates[index2].Count; ++index5)
          separate.Add((candidates[index2][index5].Item1, candidates[index2][index5].Item2, candidates[index2][index5].Item3.ToList<int>()));
        // Same label count and bound as for merges, using the positive-weight and no-weight
        // selectors.
        int num1 = separate.Where<(double, string, List<int>)>(DelegateCache.Selectors.IsPositiveWeight).Select<(double, string, List<int>), string>((Func<(double, string, List<int>), string>) (sf => sf.Item2)).Distinct<string>().Count<string>() + separate.Where<(double, string, List<int>)>(DelegateCache.Selectors.HasNoWeight).Count<(double, string, List<int>)>();
        if (num1 + (count - index - 1) >= limit && num1 <= limit)
          next.Add(separate);
      }
      // Only partitions built in this pass survive, so after the last pass each one covers all
      // count indices.
      candidates = next;
    }
    return candidates;
  }

  /// <summary>
  /// Returns the cheapest name that every summary chosen by context.IsAllowedId contains, with its
  /// cost summed by context.SumValuesFor, or (0.0, empty) when no name is shared. If no summary is
  /// chosen, First throws.
  /// </summary>
  private (double, string) ChooseLowestCostName(
    List<int> ids,
    (double, string, int)[][] summaries,
    Dictionary<(string, int), double> costs)
  {
    ColumnDesignItem.GroupCostContext context = new ColumnDesignItem.GroupCostContext();
    context.AllowedIds = ids;
    context.PairCosts = costs;
    string[][] nameSets = ((IEnumerable<(double, string, int)[]>) summaries).Where<(double, string, int)[]>(new Func<(double, string, int)[], int, bool>(context.IsAllowedId)).Select<(double, string, int)[], string[]>((Func<(double, string, int)[], string[]>) (ans => ans.Select<(double, string, int), string>((Func<(double, string, int), string>) (pid => pid.Item2)).ToArray<string>())).ToArray<string[]>();
    // Intersection by folding: start from the first set and IntersectWith each later one; {A,B},
    // {B,C}, {B} leave {B}.
    string[] shared = ((IEnumerable<string>) nameSets.Skip<string[]>(1).Aggregate<string[], HashSet<string>>(new HashSet<string>((IEnumerable<string>) nameSets.First<string[]>()), (Func<HashSet<string>, string[], HashSet<string>>) ((r, s) =>
    {
      r.IntersectWith((IEnumerable<string>) s);
      return r;
    }))).ToArray<string>();
    var lowest = ((IEnumerable<(string, double)>) shared.Select<string, (string, double)>(new Func<string, (string, double)>(context.SumValuesFor)).OrderBy<(string, double), double>((Func<(string, double), double>) (item => item.Item2)).ToList<(string, double)>()).FirstOrDefault<(string, double)>();
    // The caller reads a 0.0 weight as no shared name.
    return lowest.Item1 != null && CollectionHelpers.HasItems<string>(shared) ? (lowest.Item2, lowest.Item1) : (0.0, string.Empty);
  }

  /// <summary>
  /// Like ChooseLowestCostName on two-field entries, but sums filter.GetWeight over every shared
  /// name instead of picking the cheapest one; no shared name gives 0.
  /// </summary>
  private double ComputeSharedCost(
    List<int> ids,
    (double, string)[][] entries,
    Dictionary<string, double> weights)
  {
    ColumnDesignItem.IdSetFilter filter = new ColumnDesignItem.IdSetFilter();
    filter.GroupIndices = ids;
    filter.NameCosts = weights;
    string[][] nameSets = ((IEnumerable<(double, string)[]>) entries).Where<(double, string)[]>(new Func<(double, string)[], int, bool>(filter.IsIndexAllowed)).Select<(double, string)[], string[]>((Func<(double, string)[], string[]>) (ans => ans.Select<(double, string), string>((Func<(double, string), string>) (pid => pid.Item2)).ToArray<string>())).ToArray<string[]>();
    return ((IEnumerable<string>) ((IEnumerable<string>) nameSets.Skip<string[]>(1).Aggregate<string[], HashSet<string>>(new HashSet<string>((IEnumerable<string>) nameSets.First<string[]>()), (Func<HashSet<string>, string[], HashSet<string>>) ((r, s) =>
    {
      r.IntersectWith((IEnumerable<string>) s);
      return r;
    }))).ToArray<string>()).Select<string, double>(new Func<string, double>(filter.GetWeight)).Sum();
  }

  /// <summary>The section name chosen for one candidate, and the test that finds that candidate's own summary entry of it.</summary>
  private sealed class SelectionState
  {
    public string SelectedId;

    internal bool MatchesSelectedId((double, string, int) entry)
    {
      // Ordinal string equality; a null SelectedId matches only a null name.
      return entry.Item2 == SelectedId;
    }
  }
}
