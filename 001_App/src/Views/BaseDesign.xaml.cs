/*
 * Shows a section calculation report in a ribbon window. The constructor fills the load and
 * direction combos. Combo_CheckedChanged then computes a scaled grid from the report's forces or
 * moments, sets up the viewport markers and polar points, and builds the summary text.
 * checkSnapshot_CheckedChanged picks the grid level nearest the DistanceUpDown value, lists that
 * level's entries as rows and highlights it in the viewport. Both handlers share the
 * sectionResults tuple, so the grid is recomputed before the rows are rebuilt;
 * Combo_CheckedChanged ensures this by calling the row handler last. Export buttons write the
 * scene as an image or DWG, and the accept and cancel buttons set the flag that IsAccepted
 * returns.
 */
using devDept.Eyeshot;
using devDept.Geometry;
using Fluent;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Views
{
    /// <summary>
    /// BaseDesign.xaml etkileşim mantığı
    /// </summary>
    // The twin of CombinationResultsWindow (the same report and the same lines, step by step):
    // the section report (SectionCalcReport) and its members, the grid row (TextRecord), the
    // scaled grid (GetElement().ComputeScaledGrid), the contour point (FrameSectionData.Evaluate)
    // and the check mode (AnalysisMode) are what this file named asp, sy, sjn().arvp, aqac,
    // dje_zCWFN... and the sh*/si* fields.
    public sealed partial class ResultsWindow2 : RibbonWindow, IF.AUDD
    {


        /// <summary>
        /// Set by the two closing buttons and returned by the IF.AUDD.IsAccepted implementation, so
        /// callers can read the outcome after the window closes.
        /// </summary>
        internal bool DialogAccepted;

        /// <summary>
        /// Rows shown in ResultsGrid. The same collection instance is cleared and refilled on each
        /// refresh, so the grid binding set in the constructor stays valid.
        /// </summary>
        private ObservableCollection<PrilaFens.TextRecord> resultRows = [];
        private SectionCalcReport analysis;
        /// <summary>
        /// Result of ComputeScaledGrid. Item1, Item2 and Item3 divide the three value columns of
        /// each row. Item4 maps a level key to that level's list of value triples.
        /// </summary>
        private (double, double, double, Dictionary<double, List<(double, double, double)>>) sectionResults;

        internal Dictionary<string, (double, Point3D, Point3D)> SectionRanges;
        internal Dictionary<string, Point3D> StartPoints;
        internal Dictionary<string, Point3D> EndPoints;






        /// <summary>
        /// Order matters here. Combos are filled before analysis is assigned, so any selection
        /// event raised by setting SelectedIndex finds analysis null and returns early from
        /// Combo_CheckedChanged.
        /// </summary>
        internal ResultsWindow2(SectionCalcReport sts, string[] loadNames, string[] directionNames)
        {
            InitializeComponent();
            PrimaryCombo.ItemsSource = loadNames;
            PrimaryCombo.SelectedIndex = 0;
            SecondaryCombo.ItemsSource = directionNames;
            SecondaryCombo.SelectedIndex = 0;
            analysis = sts;
            // With no PositionsByName entries the case choice is locked to the first case.
            if (sts.PositionsByName == null || !sts.PositionsByName.Any())
            {
                CaseCombo.IsEnabled = false;
            }
            // Runs the full computation once for the initial selections. This also fills
            // resultRows before the grid is bound to it.
            Combo_CheckedChanged(null, null);
            // Disposes the viewport scene when the window closes. Scene is null afterwards, so the
            // export and refresh code below cannot run on a closed window.
            Closing += (sender, e) =>
            {
                Viewport.Scene.Dispose();
                Viewport.Scene = null;
            };
            // A second row refresh. ItemsSource is still unset at this point, so the Refresh
            // branch inside is skipped.
            checkSnapshot_CheckedChanged(null, null);
            ResultsGrid.ItemsSource = resultRows;
        }
        bool IF.AUDD.IsAccepted()
        {
            return DialogAccepted;
        }

        /// <summary>
        /// Accept button: marks the dialog as accepted before closing, so IsAccepted returns true.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogAccepted = true;
            Close();
        }

        /// <summary>
        /// Cancel button: clears the accepted flag and closes.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DialogAccepted = false;
            Close();
        }

        /// <summary>
        /// Rebuilds the grid rows for the level whose key is closest to DistanceUpDown's value.
        /// Nothing changes when no grid has been computed yet.
        /// </summary>
        private void checkSnapshot_CheckedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (sectionResults.Item4 == null || sectionResults.Item4.Count == 0)
                {
                    return;
                }
                // If DistanceUpDown has no value, .Value throws here, before the rows are cleared.
                // The empty catch below then leaves the previous rows in place.
                double height = DistanceUpDown.Value.Value;
                resultRows.Clear();
                // Nearest key by absolute distance. For keys 0, 3 and 6 and height 4, the
                // distances are 4, 1 and 2, so 3 is chosen. On a tie, the stable OrderBy keeps the
                // key met first in dictionary order.
                double floor = sectionResults.Item4.Keys.Select((double z) => (z, Math.Abs(z - height))).OrderBy(item => item.Item2).First().Item1;
                for (int i = 0; i < sectionResults.Item4[floor].Count; i++)
                {
                    // Each row holds the entry index and the three triple values, each divided by
                    // its tuple divisor and rounded to 2 places. For example, Item1 12000 with
                    // divisor 2 gives 12000/2/1000 = 6. A zero divisor yields Infinity or NaN text
                    // rather than an exception.
                    resultRows.Add(new PrilaFens.TextRecord(i.ToString(), Math.Round(sectionResults.Item4[floor][i].Item1 / sectionResults.Item1 / 1000.0, 2).ToString(), Math.Round(sectionResults.Item4[floor][i].Item2 / sectionResults.Item2 / 100000.0, 2).ToString(), Math.Round(sectionResults.Item4[floor][i].Item3 / sectionResults.Item3 / 100000.0, 2).ToString()));
                }
                if (ResultsGrid.ItemsSource != null)
                {
                    CollectionViewSource.GetDefaultView(ResultsGrid.ItemsSource).Refresh();
                }
                // Tells the viewport which level key to highlight, then redraws the scene.
                Viewport.SelectedKey = floor;
                Viewport.HighlightSelectedCurve();
                Viewport.Scene.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves a 2000 by 2000 render of the scene. The image format is chosen by the lowercased
        /// file extension, and the path is then registered through AddExports.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new ()
            {
                Filter = StringLookup.dgn(-684944613),
                AddExtension = true,
                CheckPathExists = true
            };
            // ShowDialog returns a nullable bool; false means the user cancelled and nothing is
            // rendered.
            if (!saveFileDialog.ShowDialog().Value)
            {
                return;
            }
            System.Drawing.Bitmap bitmap = null;
            bitmap = Viewport.Scene.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);
            FileInfo fileInfo = new(saveFileDialog.FileName);
            string extension = fileInfo.Extension.ToLower();
            if (extension == StringLookup.dgn(-684944486))
            {
                bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            else if (extension == StringLookup.dgn(-684944508))
            {
                bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Gif);
            }
            else if (extension == StringLookup.dgn(-684944537))
            {
                bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            else if (extension == StringLookup.dgn(-684923165))
            {
                bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
            }
            else if (extension == StringLookup.dgn(-684944453))
            {
                bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Tiff);
            }
            else if (extension == StringLookup.dgn(-684944495))
            {
                bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Wmf);
            }
            PrilaFens.WinMain.AddExports(fileInfo.FullName);
        }

        /// <summary>
        /// Writes the scene as DWG. It differs from btn_ExportDwgSnapshot only in the false flag
        /// passed to DwgWrite.
        /// </summary>
        private void btn_ExportDwg(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new ()
            {
                Filter = StringLookup.dgn(-684944466),
                AddExtension = true,
                CheckPathExists = true
            };
            if (saveFileDialog.ShowDialog().Value)
            {
                PrilaFens.WinMain.DwgWrite(Viewport.Scene, saveFileDialog.FileName, false);
                PrilaFens.WinMain.AddExports(new FileInfo(saveFileDialog.FileName).FullName);
            }
        }

        /// <summary>
        /// Same as btn_ExportDwg except that DwgWrite receives true as its last flag.
        /// </summary>
        private void btn_ExportDwgSnapshot(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new ()
            {
                Filter = StringLookup.dgn(-684944466),
                AddExtension = true,
                CheckPathExists = true
            };
            if (saveFileDialog.ShowDialog().Value)
            {
                PrilaFens.WinMain.DwgWrite(Viewport.Scene, saveFileDialog.FileName, true);
                PrilaFens.WinMain.AddExports(new FileInfo(saveFileDialog.FileName).FullName);
            }
        }

        /// <summary>
        /// Recomputes everything for the current load name, direction and case. Any exception,
        /// including a missing dictionary key, is caught at the end, which clears the summary and
        /// rows and shows the message.
        /// </summary>
        private void Combo_CheckedChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                if (analysis == null)
                {
                    return;
                }
                string loadName = PrimaryCombo.SelectedItem.ToString();
                string selectedEarthquakeDirection = SecondaryCombo.SelectedItem.ToString();
                if (CaseCombo.SelectedIndex == 0)
                {
                    // The first case uses Forces and the second uses Moments; they also differ in the
                    // last flag passed to ComputeScaledGrid.
                    sectionResults = analysis.GetElement().ComputeScaledGrid(analysis.Forces, 0.0, true, false, false, false);
                    // SegmentsByName must contain the selected load name; otherwise this indexer
                    // throws into the catch.
                    Viewport.EdgeSegment = analysis.SegmentsByName[loadName];
                    if (analysis.PositionsByName != null && analysis.PositionsByName.Any())
                    {
                        Viewport.StartMarker = analysis.PositionsByName[loadName];
                    }
                    if (analysis.OffsetsByName != null && analysis.OffsetsByName.Any())
                    {
                        Viewport.EndMarker = analysis.OffsetsByName[loadName];
                    }
                    // Polar points are cleared for the first case and only supplied for the other
                    // case.
                    Viewport.PolarPoints = null;
                }
                else
                {
                    sectionResults = analysis.GetElement().ComputeScaledGrid(analysis.Moments, 0.0, true, false, false, true);
                    Viewport.EdgeSegment = analysis.SegmentsByName[loadName];
                    if (analysis.PositionsByName != null && analysis.PositionsByName.Any())
                    {
                        Viewport.StartMarker = analysis.PositionsByName[loadName];
                    }
                    if (analysis.OffsetsByName != null && analysis.OffsetsByName.Any())
                    {
                        Viewport.EndMarker = analysis.OffsetsByName[loadName];
                    }
                    // A stored profile for the load takes precedence over points computed from the
                    // grid.
                    if (analysis.ProfilesByName.ContainsKey(loadName))
                    {
                        Viewport.PolarPoints = analysis.ProfilesByName[loadName];
                    }
                    else
                    {
                        var storyForces = sectionResults.Item4;
                        Viewport.PolarPoints = null;
                        // Points are computed only when OffsetsByName has entries. Levels are
                        // sorted ascending and then numbered, so keys 6, 0 and 3 become indices 0,
                        // 1 and 2 in the order 0, 3, 6. The offset's X is multiplied by
                        // sectionResults.Item1 before evaluation.
                        if (analysis.OffsetsByName != null && analysis.OffsetsByName.Any())
                        Viewport.PolarPoints = storyForces.Keys
                            .OrderBy(z => z)
                            .Select(z => FrameSectionData.Evaluate(
                                    storyForces[z],
                                    analysis.OffsetsByName[loadName].Item2.X * sectionResults.Item1,
                                    z
                                ))
                            .Select((item, index) => (index, item.Item1, item.Item2))
                            .ToArray();
                    }
                }
                // Region labels are shown for any case other than the first.
                Viewport.UseRegionLabels = (CaseCombo.SelectedIndex != 0);
                Viewport.DataContext = sectionResults;
                // Summary figures come from the root report under Units, while the per-direction
                // pair data comes from this report.
                SectionCalcReport summary = analysis.Units.root;
                // The summary is written only when DimensionsByPair has entries; otherwise the text is cleared.
                // The lookups below expect every load name and every (load, direction) pair to be
                // present, and a missing key throws into the catch below, which clears the text and
                // the grid and reports it.
                if (analysis.DimensionsByPair.Any())
                {
                    (double, double, double, double, double, double, double) summarySoil = analysis.DimensionsByPair[(loadName, selectedEarthquakeDirection)];
                    (double, double, double, double, double, double, double) currentDrift = summary.DimensionsByName[loadName];
                    (string, double) controllingStory = analysis.DimensionsByPair
                        .Where(item => item.Key.Item2 == selectedEarthquakeDirection)
                        .Select(item => (item.Key.Item1, item.Value.Item5))
                        .OrderBy(item => item.Item2)
                        .Last();
                    (string, double) controllingDrift = analysis.SegmentsByName
                        .Select(item => (item.Key, item.Value.Item1))
                        .OrderBy(item => item.Item2)
                        .Last();
                    // The controlling story is the load with the largest Item5 among pairs for the
                    // selected direction. After the ascending sort, Last gives the highest value,
                    // and on a tie it keeps the later entry. If no pair has this direction, Last
                    // throws into the catch. The controlling drift is chosen the same way from
                    // SegmentsByName Item1.
                    string text = string.Empty;
                    // Header: note, title and direction, followed by the summary constants, each
                    // divided by 100 and rounded to 2 places.
                    text = text + analysis.Note + StringLookup.dgn(-684927537) + analysis.Title + StringLookup.dgn(-684944432) + selectedEarthquakeDirection + StringLookup.dgn(-684944446) + StringLookup.dgn(-684944392) + Math.Round(summary.TorsionConstant / 100.0, 2) + StringLookup.dgn(-684944406) + Math.Round(summary.WarpingConstant / 100.0, 2) + StringLookup.dgn(-684945382);
                    text = text + StringLookup.dgn(-684945391) + Math.Round(summary.Perimeter / 100.0, 2) + StringLookup.dgn(-684945345) + Math.Round(summary.Weight / 100.0, 2) + StringLookup.dgn(-684945382);
                    text = text + StringLookup.dgn(-684945368) + Math.Round(summarySoil.Item1 / 100.0, 2) + StringLookup.dgn(-684945320) + Math.Round(summarySoil.Item2 / 100.0, 2) + StringLookup.dgn(-684945382);
                    text += StringLookup.dgn(-684945341);
                    if (summary.Results != null)
                    {
                        // Each mode sentence is added only when its object exists. Results chooses
                        // its wording by comparing Mode with 1, and Checks by comparing with 0.
                        text = ((summary.Results.Mode != (AnalysisMode)1) ? (text + StringLookup.dgn(-684945156)) : (text + StringLookup.dgn(-684945275)));
                    }
                    if (summary.Checks != null)
                    {
                        text = ((summary.Checks.Mode != 0) ? (text + StringLookup.dgn(-684945030)) : (text + StringLookup.dgn(-684945143)));
                    }
                    text += StringLookup.dgn(-684945341);
                    // The two wordings depend on whether PositionsByName's Item2 for the load is null. Only
                    // the non-null branch adds the PositionsByName value and currentDrift.Item3.
                    text = ((summary.PositionsByName[loadName].Item2 == null) ? (text + StringLookup.dgn(-684944977) + Math.Round(-summary.DimensionsByName[loadName].Item5 / 1000.0, 3) + StringLookup.dgn(-684944989) + Math.Round(summary.DimensionsByName[loadName].Item6 / 100000.0, 3) + StringLookup.dgn(-684944943) + Math.Round(summary.DimensionsByName[loadName].Item7 / 100000.0, 3) + StringLookup.dgn(-684944899) + StringLookup.dgn(-684944916) + Math.Round(summary.OffsetsByName[loadName].Item1 / 100000.0, 3) + StringLookup.dgn(-684944927) + StringLookup.dgn(-684943853) + Math.Round(currentDrift.Item4, 3) + StringLookup.dgn(-684925010)) : (text + StringLookup.dgn(-684944977) + Math.Round(-summary.DimensionsByName[loadName].Item5 / 1000.0, 3) + StringLookup.dgn(-684943870) + Math.Round(summary.DimensionsByName[loadName].Item6 / 100000.0, 3) + StringLookup.dgn(-684943825) + Math.Round(summary.DimensionsByName[loadName].Item7 / 100000.0, 3) + StringLookup.dgn(-684944899) + StringLookup.dgn(-684943786) + Math.Round(summary.OffsetsByName[loadName].Item1 / 100000.0, 3) + StringLookup.dgn(-684943803) + Math.Round(summary.PositionsByName[loadName].Item1 / 100000.0, 3) + StringLookup.dgn(-684944899) + StringLookup.dgn(-684943768) + Math.Round(currentDrift.Item4, 3) + StringLookup.dgn(-684943729) + Math.Round(currentDrift.Item3, 3) + StringLookup.dgn(-684944927)));
                    // Area and InertiaMajor are shown rounded to 3 places without scaling.
                    text += StringLookup.dgn(-684943708) + Math.Round(summary.Area, 3) + StringLookup.dgn(-684943657) + Math.Round(summary.InertiaMajor, 3) + StringLookup.dgn(-684925010);
                    text += StringLookup.dgn(-684943630) + Math.Round(summarySoil.Item4, 3) + StringLookup.dgn(-684943647) + Math.Round(summarySoil.Item3, 3) + StringLookup.dgn(-684925010);
                    // The 0.75 threshold on InertiaMinor chooses between a fixed message and a message that
                    // shows the value.
                    text += ((analysis.InertiaMinor < 0.75) ? StringLookup.dgn(-684943497) : (StringLookup.dgn(-684943606) + Math.Round(analysis.InertiaMinor, 3) + StringLookup.dgn(-684925010)));
                    // The first figure is Item7/1000 divided by Item4, rounded to 4 places. For
                    // example, Item7 5000 and Item4 2 give 2.5. The second figure is Item7/1000 on
                    // its own.
                    text = text + StringLookup.dgn(-684943515) + selectedEarthquakeDirection.ToString() + StringLookup.dgn(-684943461) + Math.Round((summarySoil.Item7 / 1000.0) / summarySoil.Item4, 4) + StringLookup.dgn(-684943473) + Math.Round(summarySoil.Item7 / 1000.0, 4) + StringLookup.dgn(-684943446);
                    // One of two wordings follows Item5, depending on whether it exceeds Item6.
                    // Then the controlling story's value and load name are appended.
                    text = text + StringLookup.dgn(-684943393) + Math.Round(summarySoil.Item5, 4) + ((summarySoil.Item5 > summarySoil.Item6) ? StringLookup.dgn(-684943419) : StringLookup.dgn(-684943405)) + StringLookup.dgn(-684943380) + Math.Round(controllingStory.Item2, 4) + StringLookup.dgn(-684944353) + controllingStory.Item1 + StringLookup.dgn(-684922246);
                    // Shows this load's segment value next to the largest one over all loads and
                    // that load's name.
                    text = text + StringLookup.dgn(-684944363) + Math.Round(analysis.SegmentsByName[loadName].Item1, 4) + StringLookup.dgn(-684943380) + Math.Round(controllingDrift.Item2, 4) + StringLookup.dgn(-684944353) + controllingDrift.Item1 + StringLookup.dgn(-684926980);
                    SummaryText.Text = text;
                }
                else
                {
                    SummaryText.Text = string.Empty;
                }
                // Rebuilds the rows from the freshly computed sectionResults, so the grid matches
                // the new selection.
                checkSnapshot_CheckedChanged(null, null);
            }
            catch (Exception ex)
            {
                SummaryText.Text = string.Empty;
                resultRows.Clear();
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Any load change reruns the whole computation.
        /// </summary>
        private void PrimaryCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Combo_CheckedChanged(null, null);
        }

        /// <summary>
        /// Any direction change reruns the whole computation, since the summary pairs and
        /// controlling story depend on the direction.
        /// </summary>
        private void SecondaryCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Combo_CheckedChanged(null, null);
        }
    }

}
