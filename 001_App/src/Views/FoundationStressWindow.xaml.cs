/*
 * Lists a foundation's load combinations and, on request, fills in average stress, extreme stress
 * and uplift percentage for the combinations the user selects. The constructor builds the
 * foundation outline as regions and adds one row per combination. Calculate pulls joint results
 * for the selected combinations from the CSi model's database table and samples the outline on a
 * regular grid. Each sample goes to its nearest joint, which weights joints by the area they
 * cover. LoadCombos_SelectionChanged then summarises the selected rows, and stressData.Lengths is
 * shared state that Calculate writes to and reads from on every call.
 */
using Fluent;
using CSiAPIv1;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Views
{
    public sealed partial class FoundationStressWindow : RibbonWindow
    {
        private ColorPalette palette;
        /// <summary>
        /// Holds the polylines, grids, points and the Lengths dictionary, which is keyed by (X, Y,
        /// output case); results from earlier Calculate calls stay in it.
        /// </summary>
        private ModelData2 stressData;
        #region

        /// <summary>
        /// Bound to resultsGrid; Calculate edits these row objects in place rather than replacing
        /// them.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<LoadCaseResult> rows = new System.Collections.ObjectModel.ObservableCollection<LoadCaseResult>();

        #endregion
        private cSapModel sapModel;
        /// <summary>
        /// The outline used to decide which joints and grid points count, built once in the
        /// constructor.
        /// </summary>
        private Region[] regions;
        internal FoundationStressWindow(ColorPalette palette, ModelData2 data, cSapModel model)
        {
            this.palette = palette;
            stressData = data;
            sapModel = model;

            // Polylines whose flag is false are merged into one set of regions at a 1e-05
            // tolerance.
            regions = ColorPalette.UnionRegions(stressData.Polylines.Where(p => !p.Item2).Select(p => ColorPalette.CreateRegion(p.Item3, 0.5, false, false, false)), 1e-05, false).ToArray();

            var included = ColorPalette.UnionRegions(stressData.Polylines.Where(p => p.Item2).Select(p => ColorPalette.CreateRegion(p.Item3, 0.5, false, false, false)), 1e-05, false).ToArray();

            // Polylines flagged true are merged the same way and cut out of the outline, so points
            // in those areas fall outside it.
            regions = ColorPalette.SubtractRegions(regions, included, 0.5, true).ToArray();

            this.InitializeComponent();

            // Natural ordering keeps numbered keys in numeric order, so "C2" comes before "C10".
            foreach (var item in stressData.Grids.OrderBy((t) => (t.Key), new NaturalOrderComparer<string>()))
            {
                // The three result columns start empty and stay empty until Calculate finds
                // results for that combination.
                rows.Add(new LoadCaseResult(item.Key, string.Empty, string.Empty, string.Empty, item.Value.FormatLoadCases()));
            }

            resultsGrid.ItemsSource = rows;
        }

        private void Button_Click(object o, RoutedEventArgs args)
        {
            Calculate();
        }

        internal void Calculate()
        {
            // Load Combo
            List<string> selectedCombos = new List<string>();
            foreach (LoadCaseResult row in resultsGrid.SelectedItems)
            {
                selectedCombos.Add(row.LoadCombination);
            }

            // Empty pattern and case lists clear any earlier display selection, so the table
            // returns only the selected combinations.
            string[] loadPatterns = { };
            string[] loadCases = { };
            string[] loadCombinations = selectedCombos.ToArray();

            sapModel.DatabaseTables.SetLoadPatternsSelectedForDisplay(ref loadPatterns);
            sapModel.DatabaseTables.SetLoadCasesSelectedForDisplay(ref loadCases);
            sapModel.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref loadCombinations);


            string[] FieldKeyList = null;
            string groupName = "Joint Displacements";
            int TableVersion = 0;
            string[] FieldsKeysIncluded = null;
            int NumberRecords = 0;
            string[] TableData = null;

            // The CSi API returns 0 on success; on any other code the table is skipped and only
            // results already in Lengths are used.
            if (sapModel.DatabaseTables.GetTableForDisplayArray("Joint Displacements", ref FieldKeyList, groupName, ref TableVersion,
                        ref FieldsKeysIncluded, ref NumberRecords, ref TableData) == 0)
            {
                int i, j;

                double lengthFactor = 1;
                double valueFactor = 1;

                // TableData is flat, row after row; with 5 fields, record 2, column 3 sits at
                // index 2*5+3 = 13.
                int fieldCount = FieldsKeysIncluded.Length;

                int xIndex = 0, yIndex = 0, caseIndex = 0, valueIndex = 0;
                // define FieldsKeysIncluded element number for each field
                for (i = 0; i < fieldCount; i++)
                {
                    string field = FieldsKeysIncluded[i];

                    // Column positions are found by header name, so the table's field order can
                    // change without breaking the reads below.
                    if (field == "Joint")
                    {
                        xIndex = i;
                    }
                    else if (field == "R3")
                    {
                        yIndex = i;
                    }
                    else if (field == "OutputCase")
                    {
                        caseIndex = i;
                    }
                    else if (field == "U3")
                    {
                        valueIndex = i;
                    }
                }

                for (j = 0; j < NumberRecords; j++)
                {
                    string outputCase = TableData[j * fieldCount + caseIndex];

                    // Both factors are 1, so values are stored in the table's own units.
                    double X = double.Parse(TableData[j * fieldCount + xIndex]) * lengthFactor;
                    double Y = double.Parse(TableData[j * fieldCount + yIndex]) * lengthFactor;
                    double Z = double.Parse(TableData[j * fieldCount + valueIndex]) * valueFactor / (lengthFactor * lengthFactor);

                    // A repeated (X, Y, case) key overwrites the earlier value instead of adding a
                    // second entry.
                    stressData.Lengths[(X, Y, outputCase)] = Z;
                }
            }

            (double, double)[] joints = stressData.Lengths.Select(p => (p.Key.Item1, p.Key.Item2)).Distinct().ToArray();

            (double, double)[] insidePoints = joints.Where(s => PointInRegions(s.Item1, s.Item2, regions) == 1).ToArray();
            (double, double)[] boundaryPoints = joints.Where(s => PointInRegions(s.Item1, s.Item2, regions) == 0.5).ToArray();

            (double, double)[] samplePoints = insidePoints.Concat(boundaryPoints).ToArray();

            // The sampling grid spans the bounding box of every point in the model data, not just
            // the outline.
            double minX = stressData.PointsByKey.Min(b => b.Value.Item3.X);
            double maxX = stressData.PointsByKey.Max(b => b.Value.Item3.X);
            double minY = stressData.PointsByKey.Min(b => b.Value.Item3.Y);
            double maxY = stressData.PointsByKey.Max(b => b.Value.Item3.Y);
            // The step is a fiftieth of the span, clamped to between 10 and 30: a span of 1000
            // gives 20, 2000 gives 30 and 200 gives 10.
            double stepX = Math.Min(30, (maxX - minX) / 50);
            if (stepX < 10)
            {
                stepX = 10;
            }

            double stepY = Math.Min(30, (maxY - minY) / 50);
            if (stepY < 10)
            {
                stepY = 10;
            }

            // ConcurrentBag lets the parallel loop add entries from many threads; their order
            // varies between runs.
            ConcurrentBag<((double, double), double)> solutions = new ConcurrentBag<((double, double), double)>();

            List<(double, double)> gridPoints = new List<(double, double)>();

            for (double xx = minX; xx <= maxX; xx += stepX)
            {
                for (double yy = minY; yy <= maxY; yy += stepY)
                {
                    gridPoints.Add((xx, yy));
                }
            }

            System.Threading.Tasks.Parallel.ForEach(gridPoints, (p) =>
            {
                // Grid points are skipped when no joint lies inside or on the outline, since
                // there is then no nearest joint to take.
                if (samplePoints.Length == 0 || PointInRegions(p.Item1, p.Item2, regions) <= 0)
                    return;
                (double, double) nearest = samplePoints.Select(s => (s, Distance(s, (p.Item1, p.Item2)))).OrderBy(d => d.Item2).First().Item1;
                // A joint is added once for each grid point it is nearest to, so a joint covering
                // more of the outline counts more in the averages below.
                solutions.Add((nearest, PointInRegions(nearest.Item1, nearest.Item2, regions)));
            });

            ((double, double), string, double)[] weightedStresses = solutions.AsParallel().SelectMany(p =>
              stressData.Lengths.Where(k => k.Key.Item1 == p.Item1.Item1 && k.Key.Item2 == p.Item1.Item2).Select(k =>
                    (p.Item1, k.Key.Item3, p.Item2 * k.Value)
                )
            ).ToArray();

            #region GeoMaterial
            (string, double)[] averageStress = weightedStresses.Where(p => p.Item3 < -0.01).GroupBy(p => p.Item2).Select(b => (b.Key, b.Sum(p => p.Item3) / b.Count())).ToArray();
            (string, double)[] upliftRatio = weightedStresses.GroupBy(p => p.Item2).Select(b => (b.Key, (double)b.Count(p => p.Item3 > -0.01) / (double)b.Count())).ToArray();
            (string, double)[] minStress = stressData.Lengths.Where(p => p.Value < -0.01).GroupBy(p => p.Key.Item3).Select(b => (b.Key, b.Min(p => p.Value))).ToArray();

            foreach (LoadCaseResult row in rows)
            {
                string key = row.LoadCombination;
                (string, double) ave = averageStress.Where(p => p.Item1 == key).FirstOrDefault();
                (string, double) uplift = upliftRatio.Where(p => p.Item1 == key).FirstOrDefault();
                (string, double) max = minStress.Where(p => p.Item1 == key).FirstOrDefault();
                // A combination with no value below -0.01 has no average entry, so its row keeps
                // its earlier text.
                if (ave.Item1 != null && ave.Item1 != string.Empty)
                {
                    row.StressAve = Math.Round(ave.Item2, 3).ToString();
                    row.StressMax = Math.Round(max.Item2, 3).ToString();
                    row.Uplift = Math.Round(uplift.Item2 * 100, 0).ToString();
                }
            }

            // Makes the grid re-read the row objects so the new texts appear.
            CollectionViewSource.GetDefaultView(resultsGrid.ItemsSource).Refresh();
            // Called with nulls because the handler ignores its arguments; this refreshes the
            // summary for the current selection.
            LoadCombos_SelectionChanged(null, null);

            #endregion

        }

        private double Distance((double, double) b, (double, double) e)
        {
            // Plain Euclidean distance in the XY plane.
            return Math.Sqrt(Math.Pow(b.Item1 - e.Item1, 2) + Math.Pow(b.Item2 - e.Item2, 2));
        }
        private double PointInRegions(double b, double e, Region[] i)
        {
            Point3D p = new Point3D(b,e,0);
            // A point within 0.5 of any contour, or inside any region, gives 1; anything else
            // gives 0.
            if(i.Any(r => r.IsPointOnContour(p, 0.5) == true))
            {
                return 1;
            }else if (i.Any(s => s.IsPointInside(p) == true))
            {
                return 1;
            }
            else
            {
                return 0;
            }
            
        }

        private void LoadCombos_SelectionChanged(object b, SelectionChangedEventArgs e)
        {
            // The summary is cleared first, so it stays blank when no selected row has results.
            MinAveStressCombinationText.Text = string.Empty;
            MinAveStressText.Text = string.Empty;
            MinMaxStressCombinationText.Text = string.Empty;
            MinMaxStressText.Text = string.Empty;
            MaxUpliftCombinationText.Text = string.Empty;
            MaxUpliftText.Text = string.Empty;
            List<LoadCaseResult> parsedRows = new List<LoadCaseResult>();
            foreach (LoadCaseResult r in resultsGrid.SelectedItems)
            {
                // Only rows that Calculate filled are used, which also makes the later
                // double.Parse calls on StressMax and Uplift safe, since those are set together
                // with StressAve.
                if (double.TryParse(r.StressAve, out var valueDouble))
                {
                    parsedRows.Add(r);
                }
            }

            if (CollectionChecks.HasItems(parsedRows))
            {
                // The lowest values count as the extreme stresses, while uplift takes the highest
                // value through Last.
                MinAveStressCombinationText.Text = parsedRows.OrderBy(s => double.Parse(s.StressAve)).First().LoadCombination;
                MinAveStressText.Text = parsedRows.OrderBy(t => double.Parse(t.StressAve)).First().StressAve + string.Empty;

                MinMaxStressCombinationText.Text = parsedRows.OrderBy(q => double.Parse(q.StressMax)).First().LoadCombination;
                MinMaxStressText.Text = parsedRows.OrderBy(w => double.Parse(w.StressMax)).First().StressMax + string.Empty;

                MaxUpliftCombinationText.Text = parsedRows.OrderBy(s => double.Parse(s.Uplift)).Last().LoadCombination;
                MaxUpliftText.Text = parsedRows.OrderBy(t => double.Parse(t.Uplift)).Last().Uplift + "%";
            }
        }
    }
}
