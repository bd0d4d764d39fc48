using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SectionRow = System.ValueTuple<string, string, int, SChord, string, double, string, System.ValueTuple<string>>;
using Candidate = System.ValueTuple<double, System.Collections.Generic.List<System.ValueTuple<int, ColumnSection, double, string>>>;

internal sealed partial class ColumnDesignItem
{
    /// <summary>
    /// The settings and the shared state of one column optimization (Execute in ColumnDesignItem.SectionOptimizer.cs fills it and
    /// runs DesignColumnLine over the column lines in parallel). Written in the form of the twin optimizer's state
    /// (DefaultLiteralInitializer.ExportContext, whose RunSearch is the body of DesignColumnLine here).
    /// </summary>
    private sealed class ColumnRebarInput
    {
        public PathProjector Projector;
        public double MaxAggregateSize;
        public double PrimaryTolerance;
        public double Padding;
        public double MinClearSpacing;
        public double MaxClearSpacing;
        public double Right;
        public double MaxDemandRatio;
        public double TargetDemandRatio;
        public double Adjustment;
        public double Width;
        public double ScaleY;
        public double Bottom;
        public bool MatchBySignature;
        public bool ExhaustiveSearch;
        public double SelectionPercent;
        public bool IsReady;
        public bool Expand;
        public CacheOptions Options;
        public List<(double, double)> Points;
        public List<(bool, double[], double[], bool, bool, bool, int[])> Regions;
        public ConcurrentBag<ColumnSection> Entries;
        public List<List<Candidate>> GroupCandidates;
        public Dictionary<string, List<Candidate>> CandidatesByMarker;
        public int[] DesignStories;
        public string[] MarkerNames;
        public List<Candidate> GroupChoices;

        /// <summary>A marker row of a storey whose range is to be designed (DesignStories holds those storeys, one-based).</summary>
        internal bool HasAllowedId(SectionRow row)
        {
            return DesignStories.Contains(row.Item3);
        }

        internal List<Candidate> GetGroupCandidates(int index)
        {
            return GroupCandidates[index];
        }

        internal Candidate GetGroupChoice(int index)
        {
            return GroupChoices[index];
        }

        /// <summary>
        /// One column line (its marker rows, bottom storey first): each storey's admissible sections are priced by
        /// ColumnSection.EvaluateCandidates with that storey's range settings, and the arrangements over the storeys are
        /// searched from the cheapest up, as RunSearch and SearchBest do in the twin; the arrangements go to the line's
        /// candidate list (only the cheapest ones when the whole selection is to be kept, SelectionPercent = 100).
        /// Which setting feeds which argument is read from the names and units: the three percentage settings are the
        /// rebar ratios (minimum, maximum, economic), the two factor settings the demand ratios (limit, target), the
        /// length setting the cover, the quantity the aggregate size, the count and limit settings the clear spacings,
        /// the ratio and cap settings the tolerances between storeys, the size pairs the bar weights.
        /// </summary>
        internal void DesignColumnLine(SectionRow[] rows)
        {
            if (rows.Length == 0 || !Projector.Worker.ReportIndentedMessage(string.Empty, Projector.Level, true))
            {
                return;
            }
            EtabsData2 data = PrilaFens.WinMain.winMainThis.EtabsData;
            List<Candidate> candidates = CandidatesByMarker[rows[0].Item1];
            var levels = new List<(int floor, Dictionary<ColumnSection, double> props, double dcr, string group)>();
            foreach (SectionRow row in rows)
            {
                // The governing design row of the marker is the one at its last station; its forces are those at that station.
                var records = data.Segments.Where(record => record.Item1 == row.Item1).ToArray();
                if (records.Length == 0)
                {
                    return;
                }
                var governing = records.OrderBy(record => record.Item3).Last();
                ColumnSection section = data.Joints.Where(joint => joint.GetName() == row.Item5).FirstOrDefault() as ColumnSection;
                if (section == null)
                {
                    return;
                }
                var samples = data.Sectors.Where(sample => sample.Item1 == row.Item1).ToArray();
                var matching = samples.Where(sample => sample.Item3 == governing.Item3).ToArray();
                var region = Regions[Math.Min(Math.Max(row.Item3 - 1, 0), Regions.Count - 1)];
                Dictionary<ColumnSection, double> costs = section.EvaluateCandidates(MarkerNames, Entries, region.Item6, matching, MaxAggregateSize, MinClearSpacing, MaxClearSpacing, Width, ScaleY, MaxDemandRatio,
                    region.Item2, region.Item3, region.Item7, samples, data, row.Item1, TargetDemandRatio, Bottom, Padding, Points, MatchBySignature, IsReady, Options);
                // As in the twin, a storey's prices are weighted by its marker's measure (GetLength), so a longer column counts more.
                levels.Add((row.Item3, costs, row.Item4.GetLength(), row.Item1));
            }
            double best = double.MaxValue;
            Search(candidates, SelectionPercent == 100d, ref best, 0d, levels, 0, new List<(int, ColumnSection, double, string)>());
        }

        private void Search(List<Candidate> result, bool cheapestOnly, ref double best, double cost, List<(int floor, Dictionary<ColumnSection, double> props, double dcr, string group)> levels, int index, List<(int, ColumnSection, double, string)> current)
        {
            if (!Projector.Worker.ReportIndentedMessage(string.Empty, Projector.Level, true))
            {
                return;
            }
            if (index == levels.Count)
            {
                if (best == double.MaxValue || best > cost)
                {
                    best = cost;
                    if (cheapestOnly)
                    {
                        result.Clear();
                    }
                }
                result.Add((cost, current));
                return;
            }
            var level = levels[index];
            var region = Regions[Math.Min(Math.Max(level.floor - 1, 0), Regions.Count - 1)];
            foreach (var option in level.props.OrderBy(entry => entry.Value))
            {
                if (index > 0 && !IsWithinTolerance(current[index - 1].Item2, option.Key, current[index - 1].Item1 == level.floor, region.Item4, region.Item5, PrimaryTolerance, Right))
                {
                    continue;
                }
                double next = cost + option.Value * level.dcr;
                if (cheapestOnly && next > best)
                {
                    return;
                }
                var path = current.ToList();
                path.Add((level.floor, option.Key, level.dcr, level.group));
                Search(result, cheapestOnly, ref best, next, levels, index + 1, path);
            }
        }
    }
}
