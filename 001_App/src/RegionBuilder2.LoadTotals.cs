/*
 * Collapses the builder's accumulated per-item load lists into one entry per key before a report
 * is built. Each list is grouped on a tuple key, ordered by the display name of one key member,
 * and the field is then replaced by a fresh list of summed and rounded rows. Most lists drop
 * groups whose rounded totals stay at or under a threshold. Forces, lengths and areas are rounded
 * against amounts read from the host, and other values use Amount.None. Region labels for the
 * current load case and its paired case are given an Exposure that merges their parts; other
 * groups get a Breakdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// Every list is rebuilt in place, so calling this a second time regroups rows that are already
    /// totals.
    /// </summary>
    private void BuildReport()
    {
        // The three host amounts set how forces, lengths and areas are rounded. Each comes from
        // its own conversion key, and the result is cast to ConvertTarget.
        Amount forceAmount = ((ConvertTarget)ApplyConversions(GetSource().GetHost(), new ConversionKey[] { ArgumentFlags.FirstTargetKey })).Amount;
        Amount lengthAmount = ((ConvertTarget)ApplyConversions(GetSource().GetHost(), new ConversionKey[] { ArgumentFlags.SecondTargetKey })).Amount;
        Amount areaAmount = ((ConvertTarget)ApplyConversions(GetSource().GetHost(), new ConversionKey[] { ArgumentFlags.ThirdTargetKey })).Amount;

        // hatch entries: summed forces per element, bucket and load
        var hatchGroups = HatchEntries
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item3.GetDisplayName())
            .ToArray();
        // The groups were materialized from the old list by ToArray, so the field can point to an
        // empty list and be refilled.
        HatchEntries = new List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();
        foreach (var group in hatchGroups)
        {
            double sumX = RoundToIncrement(group.Sum(b => b.Item4), forceAmount, 1d);
            double sumY = RoundToIncrement(group.Sum(b => b.Item5), forceAmount, 1d);
            double sumZ = RoundToIncrement(group.Sum(b => b.Item6), forceAmount, 1d);
            // A group is kept when any one axis is over 1 in magnitude. Rounded sums of 1, -0.5
            // and 0 drop the group, because the test is strictly greater than 1.
            if (Math.Abs(sumX) > 1d || Math.Abs(sumY) > 1d || Math.Abs(sumZ) > 1d)
            {
                HatchEntries.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, sumX, sumY, sumZ));
            }
        }

        // These rows follow the hatch steps, but they round with Amount.None instead of the force
        // amount.
        var lowerGroups = SourceLowerItems
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item3.GetDisplayName())
            .ToArray();
        SourceLowerItems = new List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();
        foreach (var group in lowerGroups)
        {
            double sumX = RoundToIncrement(group.Sum(b => b.Item4), Amount.None, 1d);
            double sumY = RoundToIncrement(group.Sum(b => b.Item5), Amount.None, 1d);
            double sumZ = RoundToIncrement(group.Sum(b => b.Item6), Amount.None, 1d);
            if (Math.Abs(sumX) > 1d || Math.Abs(sumY) > 1d || Math.Abs(sumZ) > 1d)
            {
                SourceLowerItems.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, sumX, sumY, sumZ));
            }
        }

        // Offset rows use a much smaller keep threshold of 0.001 per axis, so small nonzero totals
        // survive.
        var offsetGroupsD = itemOffsetsD
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item3.GetDisplayName())
            .ToArray();
        itemOffsetsD = new List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();
        foreach (var group in offsetGroupsD)
        {
            double sumX = RoundToIncrement(group.Sum(b => b.Item4), Amount.None, 1d);
            double sumY = RoundToIncrement(group.Sum(b => b.Item5), Amount.None, 1d);
            double sumZ = RoundToIncrement(group.Sum(b => b.Item6), Amount.None, 1d);
            if (Math.Abs(sumX) > 0.001 || Math.Abs(sumY) > 0.001 || Math.Abs(sumZ) > 0.001)
            {
                itemOffsetsD.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, sumX, sumY, sumZ));
            }
        }

        // Handled the same way as the D offsets, with the same key, rounding and 0.001 threshold.
        var offsetGroupsC = itemOffsetsC
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item3.GetDisplayName())
            .ToArray();
        itemOffsetsC = new List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();
        foreach (var group in offsetGroupsC)
        {
            double sumX = RoundToIncrement(group.Sum(b => b.Item4), Amount.None, 1d);
            double sumY = RoundToIncrement(group.Sum(b => b.Item5), Amount.None, 1d);
            double sumZ = RoundToIncrement(group.Sum(b => b.Item6), Amount.None, 1d);
            if (Math.Abs(sumX) > 0.001 || Math.Abs(sumY) > 0.001 || Math.Abs(sumZ) > 0.001)
            {
                itemOffsetsC.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, sumX, sumY, sumZ));
            }
        }

        // Weights carry a single value, which is kept when its rounded magnitude is over 0.01.
        var weightGroups = itemWeights
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item3.GetDisplayName())
            .ToArray();
        itemWeights = new List<(FrameAnalysis, Bucket, Assignment, double)>();
        foreach (var group in weightGroups)
        {
            double weight = RoundToIncrement(group.Sum(b => b.Item4), Amount.None, 1d);
            if (Math.Abs(weight) > 0.01)
            {
                itemWeights.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, weight));
            }
        }

        // labels: summed forces with their contributing parts
        var labelGroups = styledLabels
            .GroupBy(b => (b.Item1, b.Item2, b.Item3, b.Item4, b.Item5, b.Item7))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        styledLabels = new List<(FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem)>();
        foreach (var group in labelGroups)
        {
            double force = RoundToIncrement(group.Sum(b => b.Item6), forceAmount, 1d);
            if (Math.Abs(force) > 1d)
            {
                // The named parts of every row in the group are gathered into one Breakdown in
                // Item8, so the kept total still lists what it came from.
                styledLabels.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, group.Key.Item4, group.Key.Item5, force, group.Key.Item6,
                    new Breakdown(group.Select(b => b.Item8).ToArray())));
            }
        }

        // Markers group on their first five members and sum Item6 as a length, rounded with the
        // length amount and an increment argument of 100.
        var markerGroups = Markers
            .GroupBy(b => (b.Item1, b.Item2, b.Item3, b.Item4, b.Item5))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        Markers = new List<(FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem)>();
        foreach (var group in markerGroups)
        {
            double length = RoundToIncrement(group.Sum(b => b.Item6), lengthAmount, 100d);
            if (Math.Abs(length) > 0.01)
            {
                Markers.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, group.Key.Item4, group.Key.Item5, length,
                    new Breakdown(group.Select(b => b.Item7).ToArray())));
            }
        }

        // The key takes Item4, the string, instead of the summed Item3. The string is written back
        // into the last slot of the new row.
        var sheetGroups = sheetWeights
            .GroupBy(b => (b.Item1, b.Item2, b.Item4))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        sheetWeights = new List<(FramePlanItem, LoadCaseElement, double, string)>();
        foreach (var group in sheetGroups)
        {
            // An increment argument of 100 is used here, unlike the force totals above.
            double weight = RoundToIncrement(group.Sum(b => b.Item3), Amount.None, 100d);
            if (Math.Abs(weight) > 0.01)
            {
                sheetWeights.Add((group.Key.Item1, group.Key.Item2, weight, group.Key.Item3));
            }
        }

        // Text offsets have no threshold, so every group is kept, zero totals included. The
        // rounded area is stored both as Item4 and as Item6.
        var textGroups = textOffsets
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        textOffsets = new List<(RegionProfile, LoadCaseElement, string, double, NamedItem, double)>();
        foreach (var group in textGroups)
        {
            double area = RoundToIncrement(group.Sum(b => b.Item4), areaAmount, 10000d);
            textOffsets.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, area,
                new Breakdown(group.Select(b => b.Item5).ToArray()), area));
        }

        // Handled like the text offsets, but keyed on a HatchFill instead of a RegionProfile.
        var dimensionGroups = dimensionOffsets
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        dimensionOffsets = new List<(HatchFill, LoadCaseElement, string, double, NamedItem, double)>();
        foreach (var group in dimensionGroups)
        {
            double area = RoundToIncrement(group.Sum(b => b.Item4), areaAmount, 10000d);
            dimensionOffsets.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, area,
                new Breakdown(group.Select(b => b.Item5).ToArray()), area));
        }

        // region labels: the selected load case and its pair get an exposure item
        bool selectionMatches = MatchesSelection();
        // The current load case and its pair are found once, before the loop, so each group can be
        // tested against them by reference.
        LoadCaseElement loadCase = ApplyConversions(GetSource().GetHost(), new ConversionKey[] { ArgumentFlags.LoadCase });
        LoadCaseElement pairedCase = FindPairedEntity(true, loadCase, GetSource().GetHost(), selectionMatches);

        var regionGroups = regionLabels
            .GroupBy(b => (b.Item1, b.Item2, b.Item3))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        regionLabels = new List<(DynamicValue, LoadCaseElement, string, double, NamedItem, double)>();
        foreach (var group in regionGroups)
        {
            // Item4 and Item6 are summed and rounded separately, so the second area is kept apart
            // from the first.
            double area = RoundToIncrement(group.Sum(b => b.Item4), areaAmount, 10000d);
            double secondArea = RoundToIncrement(group.Sum(b => b.Item6), areaAmount, 10000d);
            // ReferenceEquals matches the same object only. An equal but distinct LoadCaseElement
            // still falls through to the Breakdown branch.
            if (ReferenceEquals(group.Key.Item2, loadCase) || ReferenceEquals(group.Key.Item2, pairedCase))
            {
                // Only the parts that are already Exposure objects are nested into the new
                // Exposure. All other parts of the group are left out of it.
                Exposure[] exposures = group.Where(b => b.Item5 is Exposure).Select(b => b.Item5).Cast<Exposure>().ToArray();
                // The new Exposure is built from the group's load case, its rounded area, the
                // Steps of its DynamicValue and the nested exposures.
                regionLabels.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, area,
                    new Exposure(group.Key.Item2, area, group.Key.Item1.Steps, exposures), secondArea));
            }
            else
            {
                // Region labels have no threshold either, so every group is written back.
                regionLabels.Add((group.Key.Item1, group.Key.Item2, group.Key.Item3, area,
                    new Breakdown(group.Select(b => b.Item5).ToArray()), secondArea));
            }
        }

        // Region offsets group on only two members, so the offsets of one value under one load
        // case are summed together.
        var regionOffsetGroups = regionOffsets
            .GroupBy(b => (b.Item1, b.Item2))
            .OrderBy(b => b.Key.Item2.GetDisplayName())
            .ToArray();
        regionOffsets = new List<(DynamicValue, LoadCaseElement, double, NamedItem)>();
        foreach (var group in regionOffsetGroups)
        {
            double offset = RoundToIncrement(group.Sum(b => b.Item3), Amount.None, 10000d);
            // Offsets are kept when the rounded sum is over 0.01 in magnitude, with the parts
            // gathered into a Breakdown.
            if (Math.Abs(offset) > 0.01)
            {
                regionOffsets.Add((group.Key.Item1, group.Key.Item2, offset,
                    new Breakdown(group.Select(b => b.Item4).ToArray())));
            }
        }
    }
}
