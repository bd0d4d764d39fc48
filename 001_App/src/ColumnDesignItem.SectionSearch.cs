/*
 * Searches for the cheapest choice of column-section entries across levels and compares candidate
 * sections with a reference. FindBestPath recurses one holder level at a time. At each level it
 * tries every shape id the holder lists and narrows each group whose index range spans that level
 * to the entries matching that id. At the last level it takes the lowest-total entry per group,
 * sums them and updates the caller's bestCost and bestPath through ref. IsWithinTolerance decides
 * whether one section may replace another. The small nested classes carry captured state for the
 * LINQ predicates and projections.
 */
using ETABSv1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using devDept.Geometry;
using static CalcItemBase;

internal sealed partial class ColumnDesignItem : CalcItemBase
{
	/// <summary>
	/// Returns true when candidate may stand in for reference. With requireExact and equal
	/// GetWidth/GetDepth, the five compared values must match exactly. Otherwise the values of both
	/// sections must be at least the reference's, and a positive tolerance also caps how far above
	/// it they may be; a tolerance of zero or less removes the cap.
	/// </summary>
	internal static bool IsWithinTolerance(ColumnSection candidate, ColumnSection reference, bool requireExact, bool checkSecondary, bool checkPrimary, double primaryTolerance, double secondaryTolerance)
	{
		// If requireExact holds but width or depth differ, this branch is skipped and the circular
		// or rectangular minimum-and-cap rules below apply instead.
		if (requireExact && candidate.GetWidth() == reference.GetWidth() && candidate.GetDepth() == reference.GetDepth())
		{
			if (candidate.GetCircularBarCount() != reference.GetCircularBarCount())
			{
				return false;
			}

			if (candidate.GetR2BarCount() != reference.GetR2BarCount())
			{
				return false;
			}

			if (candidate.GetR3BarCount() != reference.GetR3BarCount())
			{
				return false;
			}

			if (candidate.GetRebarDiameter() != reference.GetRebarDiameter())
			{
				return false;
			}

			if (candidate.GetCornerRebarDiameter() != reference.GetCornerRebarDiameter())
			{
				return false;
			}
		}
		else if (candidate.IsCircular && reference.IsCircular)
		{
			if (checkPrimary)
			{
				// Example: reference 8 bars and candidate 10 give a difference of 2, which fails
				// with tolerance 1 but passes with tolerance 0, since a tolerance of zero removes
				// the cap.
				if (candidate.GetCircularBarCount() < reference.GetCircularBarCount() || primaryTolerance > 0.0 && candidate.GetCircularBarCount() - reference.GetCircularBarCount() > primaryTolerance)
				{
					return false;
				}
			}

			if (checkSecondary && (candidate.GetRebarDiameter() < reference.GetRebarDiameter() || secondaryTolerance > 0.0 && candidate.GetRebarDiameter() - reference.GetRebarDiameter() > secondaryTolerance))
			{
				return false;
			}
		}
		else if (!candidate.IsCircular && !reference.IsCircular)
		{
			if (checkPrimary && candidate.GetR2BarCount() < reference.GetR2BarCount())
			{
				return false;
			}

			if (checkPrimary && candidate.GetR3BarCount() < reference.GetR3BarCount())
			{
				return false;
			}

			// Compares totals of 2·R3 + 2·R2 − 4. Example: a reference with R2=3, R3=4 gives 10,
			// and a candidate with R2=4, R3=4 gives 12. The difference of 2 fails when
			// primaryTolerance is 1.
			if (checkPrimary && primaryTolerance > 0.0 && candidate.GetR3BarCount() * 2 + candidate.GetR2BarCount() * 2 - 4 - (reference.GetR3BarCount() * 2 + reference.GetR2BarCount() * 2 - 4) > primaryTolerance)
			{
				return false;
			}

			if (checkSecondary)
			{
				if (candidate.GetRebarDiameter() < reference.GetRebarDiameter() || secondaryTolerance > 0.0 && candidate.GetRebarDiameter() - reference.GetRebarDiameter() > secondaryTolerance)
				{
					return false;
				}
			}

			if (checkSecondary)
			{
				// The corner diameter is checked separately against the same secondaryTolerance as
				// the main rebar diameter.
				if (candidate.GetCornerRebarDiameter() < reference.GetCornerRebarDiameter() || secondaryTolerance > 0.0 && candidate.GetCornerRebarDiameter() - reference.GetCornerRebarDiameter() > secondaryTolerance)
				{
					return false;
				}
			}
		}

		return true;
	}

	private void FindBestPath(PausableWorker worker, int indent, List<List<(double POS, List<(int, ColumnSection, double, string)> ENUM)>> groups, int level, int lastLevel, PointListHolder[] holders, ref double bestCost, ref List<(double POS, List<(int, ColumnSection, double, string)> ENUM)> bestPath, string[] names)
	{
		// A fresh SearchState per call keeps this level's holders and index. The ShapeIdFilter
		// predicates created below capture it.
		SearchState searchState = new SearchState();
		searchState.Holders = holders;
		searchState.Level = level;
		// A false return abandons this branch before any cost is computed, so bestCost and
		// bestPath stay unchanged.
		if (!worker.ReportIndentedMessage("", indent, true))
		{
			return;
		}

		if (searchState.Level == lastLevel)
		{
			List<(double POS, List<(int, ColumnSection, double, string)> ENUM)> list = new List<(double POS, List<(int, ColumnSection, double, string)> ENUM)>();
			double num = 0.0;
			for (int i = 0; i < groups.Count; i++)
			{
				if (groups[i].Any())
				{
					// Each group's entries are wrapped with a total and the smallest total is
					// taken. That total is added to num and stored as the entry's POS, paired with
					// the entry's item list.
					var (item, item2) = groups[i].Select(DelegateCache.Selectors.WrapWithTotal).OrderBy(DelegateCache.Selectors.GetTotal).First();
					num += item2;
					list.Add((item2, item.Item2));
				}
				else
				{
					// An empty group adds a penalty of 1e10, and its POS is the running sum so
					// far. Example: with a first group totalling 5 and an empty second group, the
					// second entry's POS is 10000000005.
					num += 10000000000.0;
					list.Add((num, new List<(int, ColumnSection, double, string)>()));
				}
			}

			// Only a strictly positive sum below the current best replaces it. On equal sums the
			// path found first is kept.
			if (num > 0.0 && num < bestCost)
			{
				bestCost = num;
				bestPath = list;
			}

			return;
		}

		// Each string the level's holder lists is tried as a shape id, and each one opens its own
		// branch of the search.
		string[] array = searchState.Holders[searchState.Level].GetItems();
		foreach (string shapeId in array)
		{
			ShapeIdFilter shapeFilter = new ShapeIdFilter();
			shapeFilter.State = searchState;
			shapeFilter.ShapeId = shapeId;
			List<List<(double POS, List<(int, ColumnSection, double, string)> ENUM)>> list2 = new List<List<(double POS, List<(int, ColumnSection, double, string)> ENUM)>>();
			bool pruned = false;
			for (int j = 0; j < groups.Count; j++)
			{
				// The group's index range comes from its first entry only, from the first to the
				// last item's Item1. Example: a span of 2..5 with a level index of 3 means the
				// group is narrowed. Groups outside the range pass through unchanged.
				if (groups[j].Any() && groups[j].First().ENUM.Last().Item1 >= shapeFilter.State.Holders[shapeFilter.State.Level].GetIndex() && groups[j].First().ENUM.First().Item1 <= shapeFilter.State.Holders[shapeFilter.State.Level].GetIndex())
				{
					// The predicate is cached on the filter, so one delegate serves every group
					// for this shape id.
					List<(double POS, List<(int, ColumnSection, double, string)> ENUM)> list3 = groups[j].Where(shapeFilter.Predicate ?? (shapeFilter.Predicate = shapeFilter.MatchesShapeId))
						.ToList();
					// If any spanning group has no match for this shape id, or a match for which
					// HasNoList holds, the whole shape id is dropped.
					if (list3 == null || list3.Count <= 0 || list3.Any(DelegateCache.alij ?? (DelegateCache.alij = new Func<(double POS, List<(int, ColumnSection, double, string)> ENUM), bool>(DelegateCache.Selectors.HasNoList))))
					{
						pruned = true;
						break;
					}

					list2.Add(list3);
				}
				else
				{
					list2.Add(groups[j]);
				}
			}

			if (!pruned && CollectionHelpers.dnb(list2))
			{
				// Recurses one level deeper with the narrowed groups. The same bestCost and
				// bestPath are shared by ref across all branches.
				FindBestPath(worker, indent, list2, shapeFilter.State.Level + 1, lastLevel, shapeFilter.State.Holders, ref bestCost, ref bestPath, names);
			}
		}
	}

	private (double, string, int)[] ToSummaryArray(List<(double POS, List<(int, ColumnSection, double, string)> ENUM)> path)
	{
		// Each path entry becomes its POS, the FormatCombination text of its items, and its
		// position in the path.
		var source = path.Select(((double POS, List<(int, ColumnSection, double, string)> ENUM) entry, int index) => (entry.POS, FormatCombination(entry.ENUM), index));
		return source.ToArray();
	}

	private (double, string, int) ToSummaryEntry((double POS, List<(int, ColumnSection, double, string)> ENUM) entry, int index)
	{
		return (entry.POS, FormatCombination(entry.ENUM), index);
	}

	/// <summary>
	/// Membership depends only on the index being listed in GroupIndices, not on the items array.
	/// </summary>
	private sealed class IdSetFilter
	{
		public List<int> GroupIndices;
		public Dictionary<string, double> NameCosts;

		internal bool IsIndexAllowed((double, string)[] items, int index)
		{
			return GroupIndices.Contains(index);
		}

		internal double GetWeight(string name)
		{
			// The Dictionary indexer throws KeyNotFoundException when the name has no cost.
			return NameCosts[name];
		}
	}

	private sealed class LinkSlot
	{
		public LiteralCalcer Key;

		internal bool HasSameKey(LiteralCalcer other)
		{
			// Two slots match when the ReadOrder results of both calcers are equal.
			return other.ReadOrder() == Key.ReadOrder();
		}
	}

	private sealed class RowContext
	{
		public (string, string, int, SChord, string, double, string, string) Row;

		internal bool NameEquals(FrameSectionData section)
		{
			// Matches a section whose name equals the row's fifth field.
			return section.GetName() == Row.Item5;
		}
	}

	private sealed class ColumnCreateState
	{
		public string TargetName;
		public ColumnSection Origin;

		internal bool MatchesTarget(FrameSectionData section)
		{
			return section.GetName() == TargetName;
		}

		internal ((string, double, double), double) ComputeDeltaA((string, double, double) entry)
		{
			// Pairs the entry with the absolute difference between its third value and the
			// origin's rebar diameter, so callers can rank entries by closeness. Example: 20
			// against 16 gives 4.
			return (entry, Math.Abs(entry.Item3 - Origin.GetRebarDiameter()));
		}

		internal ((string, double, double), double) ComputeDeltaB((string, double, double) entry)
		{
			// Same ranking as ComputeDeltaA, but measured against the origin's ClearSpacing.
			return (entry, Math.Abs(entry.Item3 - Origin.ClearSpacing));
		}
	}

	private sealed class GroupCostContext
	{
		public List<int> AllowedIds;
		public Dictionary<(string, int), double> PairCosts;

		internal bool IsAllowedId((double, string, int)[] items, int index)
		{
			return AllowedIds.Contains(index);
		}

		internal (string, double) SumValuesFor(string name)
		{
			// Sums the cost of the name paired with every allowed id. An empty AllowedIds gives 0,
			// and any missing pair throws.
			return (name, AllowedIds.Select(id => PairCosts[(name, id)]).Sum());
		}
	}

	private sealed class NameMatchContext
	{
		public (string, string, int, SChord, string, double, string, string)[] Candidates;
		/// <summary>
		/// CurrentIndex must point inside Candidates before any of the three matchers is used.
		/// </summary>
		public int CurrentIndex;
		public Func<(string, int, double, string, double, double, string, double, string, double, string, string), bool> PredicateA;
		public Func<(string, string, int, SChord, string, double, string, string), bool> PredicateB;
		public Func<(string, string, double, double, double, double, double, double, double), bool> PredicateC;

		internal bool MatchFirstField((string, int, double, string, double, double, string, double, string, double, string, string) entry)
		{
			// All three matchers compare only the first fields, using ordinal, case-sensitive
			// string equality.
			return entry.Item1 == Candidates[CurrentIndex].Item1;
		}

		internal bool MatchSecondField((string, string, int, SChord, string, double, string, string) entry)
		{
			return entry.Item1 == Candidates[CurrentIndex].Item1;
		}

		internal bool MatchThirdField((string, string, double, double, double, double, double, double, double) entry)
		{
			return entry.Item1 == Candidates[CurrentIndex].Item1;
		}
	}

	// The search's per-call state: the level holders and the current level (FindBestPath).
	private sealed class SearchState
	{
		public PointListHolder[] Holders;
		public int Level;
		public Func<(int, ColumnSection, double, string), bool> alrh;

		// The lost cached lambda (alrh): the items of the level being searched, those whose level index (Item1) is the
		// index of this level's holder, the same index FindBestPath compares the groups' ranges with.
		internal bool IsOfCurrentLevel((int, ColumnSection, double, string) item)
		{
			return item.Item1 == Holders[Level].GetIndex();
		}
	}

	private sealed class IndexCursor
	{
		public int TargetIndex;

		internal bool ContainsTarget((double, string, List<int>) entry)
		{
			// True when the entry's id list includes TargetIndex.
			return entry.Item3.Contains(TargetIndex);
		}
	}

	private sealed class NameMatchFilter
	{
		public string ExpectedName;

		internal bool MatchesExpectedName((string, string, double, double, double, double, double, double, double) entry)
		{
			// Keeps entries whose first field equals ExpectedName exactly.
			return entry.Item1 == ExpectedName;
		}
	}

	private sealed class ShapeIdFilter
	{
		public string ShapeId;
		public SearchState State;
		public Func<(double, List<(int, ColumnSection, double, string)>), bool> Predicate;

		internal bool MatchesShapeId((double, List<(int, ColumnSection, double, string)>) entry)
		{
			// An entry matches when the first distinct coordinate of its items selected by IsOfCurrentLevel
			// equals ShapeId after FormatPoint; FirstOrDefault yields the default when no item is
			// selected.
			return ShapeId == PointListHolder.FormatPoint(entry.Item2.Where(State.alrh ?? (State.alrh = State.IsOfCurrentLevel)).Select(DefaultLiteralInitializer.DelegateCache.DefaultInstance.GetSampleCoordinates).Distinct().FirstOrDefault());
		}
	}

	private sealed class PathProjector
	{
		public ColumnDesignItem Owner;
		public PausableWorker Worker;
		public int Level;
		public bool IsActive;
		public Func<(double, List<(int, ColumnSection, double, string)>), int, (double, string, int)> SummarySelector;

		internal bool MatchesWithPoints((string, string, int, SChord, string, double, string, string) entry)
		{
			// Requires GetStartPoint and GetEndPoint to have the same X and Y, that is, identical plan coordinates
			// at both ends.
			return Owner.HasMatchingEntry(entry.Item1) && Owner.HasElementNamed(entry.Item5) && entry.Item4.GetStartPoint().X == entry.Item4.GetEndPoint().X && entry.Item4.GetStartPoint().Y == entry.Item4.GetEndPoint().Y;
		}

		internal (double, string, int)[] ProjectSummaries(List<(double POS, List<(int, ColumnSection, double, string)> ENUM)> path)
		{
			// Produces the same summaries as ToSummaryArray, but the selector is cached on this
			// projector and formatting goes through Owner.
			return path.Select(SummarySelector ?? (SummarySelector = ProjectSummary)).ToArray();
		}

		internal (double, string, int) ProjectSummary((double, List<(int, ColumnSection, double, string)>) entry, int index)
		{
			return (entry.Item1, Owner.FormatCombination(entry.Item2), index);
		}

		internal bool MatchesPointsOnly((string, string, int, SChord, string, double, string, string) entry)
		{
			// Same point test as MatchesWithPoints, but without the HasMatchingEntry check on the
			// first field.
			return Owner.HasElementNamed(entry.Item5) && entry.Item4.GetStartPoint().X == entry.Item4.GetEndPoint().X && entry.Item4.GetStartPoint().Y == entry.Item4.GetEndPoint().Y;
		}
	}

	private sealed class KeyMatcher
	{
		public string Key;

		internal bool MatchesKey(FrameSectionData section)
		{
			// Matches a section whose name equals Key exactly.
			return section.GetName() == Key;
		}
	}
}
