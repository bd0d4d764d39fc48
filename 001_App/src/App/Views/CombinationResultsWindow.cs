/*
 * Shows the results of a designed section for one chosen segment and one chosen secondary name, in
 * a modal ribbon window with a 3D viewport, a summary text and a table. A change of mode, primary
 * or secondary selection runs ModeCombo_SelectionChanged. It recomputes the scaled grid held in
 * the simulation field, passes its inputs to the viewport and rebuilds the summary, then calls
 * ReferenceUpDown_ValueChanged, which picks the grid level nearest the reference value and fills
 * the table and viewport highlight from it. The report, the simulation tuple and the observable
 * records are the state these handlers share, and the table shows data only after a rebuild has
 * run with a report set. Closing disposes the viewport scene, and the export buttons write that
 * scene as an image or DWG file.
 */
using PrilaFens;
using devDept.Eyeshot;
using devDept.Geometry;
using Fluent;
using MathNet.Numerics.LinearAlgebra.Double;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using MessageBox = System.Windows.MessageBox;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace App.Views
{
    public sealed partial class CombinationResultsWindow : RibbonWindow, Dialogs.AUDD
    {
        /// <summary>
        /// primaryNames must hold at least one item, because ModeCombo_SelectionChanged calls
        /// ToString on PrimaryCombo.SelectedItem and an empty list would end in the caught
        /// exception and a message box.
        /// </summary>
        internal CombinationResultsWindow(SectionCalcReport report, string[] primaryNames, string[] secondaryNames)
        {
            this.InitializeComponent();
            // The combos are filled and set to their first item before report is assigned, so any
            // selection handler raised here finds report null and skips the rebuild, and the table
            // fill finds no simulation levels and returns.
            this.PrimaryCombo.ItemsSource = primaryNames;
            this.PrimaryCombo.SelectedIndex = 0;
            this.SecondaryCombo.ItemsSource = secondaryNames;
            this.SecondaryCombo.SelectedIndex = 0;
            this.report = report;
            // With PositionsByName null or empty the mode selector is disabled, so the window
            // stays in whichever mode ModeCombo starts with.
            bool flag = report.PositionsByName == null || !Enumerable.Any<KeyValuePair<string, ValueTuple<double, Point3D>>>(report.PositionsByName);
            if (flag)
            {
                this.ModeCombo.IsEnabled = false;
            }
            // First full rebuild now that report is set: computes the simulation, fills the
            // viewport inputs and summary, and fills the records through its own trailing call to
            // ReferenceUpDown_ValueChanged.
            this.ModeCombo_SelectionChanged(null, null);
            // Subscribed in code so the viewport scene is disposed whenever the window closes,
            // whether through OK, Cancel or the window frame.
            this.Closing += this.Window_Closing;
            // Repeats the table fill for the current reference value; ResultsGrid has no
            // ItemsSource yet at this point, so the view refresh inside it is skipped.
            this.ReferenceUpDown_ValueChanged(null, null);
            // Records are bound last; later Clear and Add calls on this same collection update the
            // grid without rebinding.
            this.ResultsGrid.ItemsSource = this.records;
        }

        /// <summary>
        /// Shows a designed pier's report, as the plan and 3D views open it on the pier's right-click:
        /// its combinations and the locations they were designed at are the names to choose from.
        /// </summary>
        internal static void ShowReport(SectionCalcReport report)
        {
            // Primary names are the keys of SegmentsByName; secondary names are the distinct
            // second parts of the DimensionsByPair keys in first-seen order, so pairs (A, X) and
            // (B, X) yield X once.
            CombinationResultsWindow window = new CombinationResultsWindow(report, report.SegmentsByName.Keys.ToArray(), report.DimensionsByPair.Keys.Select(key => key.Item2).Distinct().ToArray());
            // Owned by the topmost open dialog so the modal window stays above it; ShowDialog
            // blocks until the window closes.
            window.Owner = WinMain.winMainThis.GetToppestDialog();
            window.ShowDialog();
        }

        /// <summary>
        /// Lets a Dialogs.AUDD caller ask whether the window closed through OK; DialogAccepted
        /// starts false and only OkButton_Click sets it true.
        /// </summary>
        bool Dialogs.AUDD.IsAccepted()
        {
            return this.DialogAccepted;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disposing and nulling the scene releases the viewport's graphics resources; nothing
            // may use Viewport.scene after this.
            this.Viewport.scene.Dispose();
            this.Viewport.scene = null;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so the flag is already true when the closing handler runs and when
            // the caller reads IsAccepted.
            this.DialogAccepted = true;
            base.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogAccepted = false;
            base.Close();
        }

        private void ReferenceUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Every exception in the body is swallowed, so the table and viewport keep whatever
            // state they had reached when it was thrown.
            try
            {
                // The simulation is a default tuple until the first rebuild with a report, so with
                // no levels the handler does nothing and the table is left as it is.
                bool flag = this.simulation.Item4 == null || this.simulation.Item4.Count == 0;
                if (!flag)
                {
                    // Value is nullable; an empty spinner throws here, before the records are
                    // cleared.
                    double reference = this.ReferenceUpDown.Value.Value;
                    this.records.Clear();
                    // Picks the level key closest to the reference: with keys 0, 15 and 30 and a
                    // reference of 20 the distances are 20, 5 and 10, so level 15 is chosen; on a
                    // tie the key met first in the dictionary wins because OrderBy keeps input
                    // order.
                    double level = this.simulation.Item4.Keys.Select(by => new ValueTuple<double, double>(by, Math.Abs(by - reference))).OrderBy(da => da.Item2).First<ValueTuple<double, double>>().Item1;
                    // One row per triple at the chosen level, numbered from zero in list order.
                    for (int i = 0; i < this.simulation.Item4[level].Count; i++)
                    {
                        // Each component is divided by the matching scale from the simulation
                        // tuple and by a fixed factor, then rounded to two places: a first value
                        // of 50000 with an Item1 scale of 2 gives 50000 / 2 / 1000 = 25, shown as
                        // "25"; the second and third components use 100000 instead of 1000.
                        this.records.Add(new TextRecord(i.ToString(), Math.Round(this.simulation.Item4[level][i].Item1 / this.simulation.Item1 / 1000.0, 2).ToString(), Math.Round(this.simulation.Item4[level][i].Item2 / this.simulation.Item2 / 100000.0, 2).ToString(), Math.Round(this.simulation.Item4[level][i].Item3 / this.simulation.Item3 / 100000.0, 2).ToString()));
                    }
                    // Before the constructor binds the records the grid has no ItemsSource and the
                    // refresh is skipped; afterwards it makes the view re-read the collection.
                    flag = (this.ResultsGrid.ItemsSource != null);
                    if (flag)
                    {
                        CollectionViewSource.GetDefaultView(this.ResultsGrid.ItemsSource).Refresh();
                    }
                    this.Viewport.selectedAngle = level;
                    // The chosen level key has just been passed as selectedAngle; the highlight is
                    // rebuilt and the model invalidated so the 3D view redraws at the new level.
                    this.Viewport.HighlightSelectedLevel();
                    (this.Viewport.scene as devDept.Eyeshot.Model).Invalidate();
                }
            }
            catch
            {
            }
        }

        private void btn_ExportImage(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog fd = new Microsoft.Win32.SaveFileDialog
            {
                Filter = StringDecoder.GetString(994816892),
                AddExtension = true,
                CheckPathExists = true
            };
            // ShowDialog returns a nullable bool; only a confirmed dialog continues.
            bool value = fd.ShowDialog().Value;
            if (value)
            {
                // The scene is rendered off-screen at a fixed 2000 by 2000 pixels, independent of
                // the viewport's on-screen size.
                Bitmap bitmap = this.Viewport.scene.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);
                FileInfo fileInfo = new FileInfo(fd.FileName);
                // The lowercased extension, compared with six decoded strings, selects the
                // encoder: JPEG, BMP, WMF, PNG, GIF or TIFF, in that order of checks.
                string text = fileInfo.Extension.ToLower();
                if (text == StringDecoder.GetString(994817000))
                {
                    bitmap.Save(fd.FileName, ImageFormat.Jpeg);
                }
                else if (text == StringDecoder.GetString(994817021))
                {
                    bitmap.Save(fd.FileName, ImageFormat.Bmp);
                }
                else if (text == StringDecoder.GetString(994817014))
                {
                    bitmap.Save(fd.FileName, ImageFormat.Wmf);
                }
                else if (text == StringDecoder.GetString(994813945))
                {
                    bitmap.Save(fd.FileName, ImageFormat.Png);
                }
                else if (text == StringDecoder.GetString(994816907))
                {
                    bitmap.Save(fd.FileName, ImageFormat.Gif);
                }
                else if (text == StringDecoder.GetString(994816924))
                {
                    bitmap.Save(fd.FileName, ImageFormat.Tiff);
                }
                // The path is recorded through WinMain.AddExports in the absolute form FileInfo
                // gives.
                WinMain.AddExports(fileInfo.FullName);
            }
        }

        private void btn_ExportDwg(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog fd = new Microsoft.Win32.SaveFileDialog
            {
                Filter = StringDecoder.GetString(994816913),
                AddExtension = true,
                CheckPathExists = true
            };
            bool value = fd.ShowDialog().Value;
            if (value)
            {
                // Writes the current scene to the chosen path; the false third argument is the
                // only difference from btn_ExportDwgSnapshot.
                WinMain.DwgWrite(this.Viewport.scene, fd.FileName, false);
                WinMain.AddExports(new FileInfo(fd.FileName).FullName);
            }
        }

        private void btn_ExportDwgSnapshot(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog fd = new Microsoft.Win32.SaveFileDialog
            {
                Filter = StringDecoder.GetString(994816913),
                AddExtension = true,
                CheckPathExists = true
            };
            bool value = fd.ShowDialog().Value;
            if (value)
            {
                // Same as btn_ExportDwg except that DwgWrite gets true as its third argument.
                WinMain.DwgWrite(this.Viewport.scene, fd.FileName, true);
                WinMain.AddExports(new FileInfo(fd.FileName).FullName);
            }
        }

        /// <summary>
        /// This rebuilds everything for the current mode, segment and section: the simulation, the
        /// viewport inputs, the summary text and, through the final call, the table. Any exception
        /// is caught and reported, and the summary text and table are cleared.
        /// </summary>
        private void ModeCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Nothing is rebuilt while report is null, but the trailing table fill still runs.
            try
            {
                bool flag = this.report != null;
                if (flag)
                {
                    string primaryKey = this.PrimaryCombo.SelectedItem.ToString();
                    // A missing secondary selection falls back to string.Empty instead of
                    // throwing, unlike the primary key.
                    string secondaryKey = ((this.SecondaryCombo.SelectedItem != null) ? this.SecondaryCombo.SelectedItem.ToString() : string.Empty);
                    // ModeCombo index 0 selects the force computation; any other index selects the
                    // moment computation and the polar display.
                    bool forceMode = this.ModeCombo.SelectedIndex == 0;
                    if (forceMode)
                    {
                        // The returned tuple holds three scales and a dictionary from level to a
                        // list of triples; the table and the moment-mode profile both read it
                        // later.
                        this.simulation = this.report.GetElement().ComputeScaledGrid(this.report.Forces, 0.0, true, false, false, false);
                        // The lookup throws if the primary name is not a SegmentsByName key, and
                        // the catch then clears the summary and table.
                        this.Viewport.startforce = this.report.SegmentsByName[primaryKey];
                        // Annotations are assigned only when their dictionaries have entries;
                        // otherwise the viewport keeps those from the previous selection.
                        flag = (this.report.PositionsByName != null && Enumerable.Any<KeyValuePair<string, ValueTuple<double, Point3D>>>(this.report.PositionsByName));
                        if (flag)
                        {
                            this.Viewport.leftAnnotation = this.report.PositionsByName[primaryKey];
                        }
                        flag = (this.report.OffsetsByName != null && Enumerable.Any<KeyValuePair<string, ValueTuple<double, Point3D>>>(this.report.OffsetsByName));
                        if (flag)
                        {
                            this.Viewport.rightAnnotation = this.report.OffsetsByName[primaryKey];
                        }
                        this.Viewport.polarPoints = null;
                    }
                    else
                    {
                        // Same computation on the moments, with the last flag true instead of
                        // false.
                        this.simulation = this.report.GetElement().ComputeScaledGrid(this.report.Moments, 0.0, true, false, false, true);
                        this.Viewport.startforce = this.report.SegmentsByName[primaryKey];
                        flag = (this.report.PositionsByName != null && Enumerable.Any<KeyValuePair<string, ValueTuple<double, Point3D>>>(this.report.PositionsByName));
                        if (flag)
                        {
                            this.Viewport.leftAnnotation = this.report.PositionsByName[primaryKey];
                        }
                        flag = (this.report.OffsetsByName != null && Enumerable.Any<KeyValuePair<string, ValueTuple<double, Point3D>>>(this.report.OffsetsByName));
                        if (flag)
                        {
                            this.Viewport.rightAnnotation = this.report.OffsetsByName[primaryKey];
                        }
                        // A stored profile for the primary name is used as is; only when none
                        // exists is one derived from the simulation.
                        flag = this.report.ProfilesByName.ContainsKey(primaryKey);
                        if (flag)
                        {
                            this.Viewport.polarPoints = this.report.ProfilesByName[primaryKey];
                        }
                        else
                        {
                            this.Viewport.polarPoints = null;
                            Dictionary<double, List<ValueTuple<double, double, double>>> series = this.simulation.Item4;
                            // Levels are walked in ascending order, and each gets Evaluate on its
                            // triples with the offset point's X times the first scale; the
                            // resulting pairs are numbered by that order, so levels 30, 0 and 15
                            // receive indices 2, 0 and 1. This needs an OffsetsByName entry for
                            // the primary name.
                            this.Viewport.polarPoints = (from @by in series.Keys.OrderBy(k => k)
                                                         select FrameSectionData.Evaluate(series[@by], this.report.OffsetsByName[primaryKey].Item2.X * this.simulation.Item1, @by)).Select((t, index) => new ValueTuple<int, double, double>(index, t.Item1, t.Item2)).ToArray<ValueTuple<int, double, double>>();
                        }
                    }
                    this.Viewport.polarMode = (this.ModeCombo.SelectedIndex != 0);
                    // The viewport receives the whole simulation tuple as its DataContext.
                    this.Viewport.DataContext = this.simulation;
                    // Section properties come from the report's Units.root, while the pair
                    // dimensions and segments come from this report.
                    SectionCalcReport section = this.report.Units.root;
                    // With no dimension pairs the summary is cleared and only the viewport and
                    // table are updated.
                    flag = this.report.DimensionsByPair.Any<KeyValuePair<ValueTuple<string, string>, ValueTuple<double, double, double, double, double, double, double>>>();
                    if (flag)
                    {
                        // Throws when the (primary, secondary) pair is not a key, which the catch
                        // reports.
                        ValueTuple<double, double, double, double, double, double, double> valueTuple = this.report.DimensionsByPair[new ValueTuple<string, string>(primaryKey, secondaryKey)];
                        ValueTuple<double, double, double, double, double, double, double> valueTuple2 = section.DimensionsByName[primaryKey];
                        // Among pairs with the selected secondary name, takes the one with the
                        // largest fifth value: (A, 0.4) and (B, 0.7) give (B, 0.7); on equal
                        // values the later entry wins because OrderBy is stable and Last is taken.
                        ValueTuple<string, double> valueTuple3 = (from @by in this.report.DimensionsByPair
                                                                  where @by.Key.Item2 == secondaryKey
                                                                  select new ValueTuple<string, double>(@by.Key.Item1, @by.Value.Item5)).OrderBy(da => da.Item2).Last<ValueTuple<string, double>>();
                        // Likewise the segment with the largest first value, together with its
                        // name.
                        ValueTuple<string, double> valueTuple4 = (from da in this.report.SegmentsByName
                                                                  select new ValueTuple<string, double>(da.Key, da.Value.Item1)).OrderBy(by => by.Item2).Last<ValueTuple<string, double>>();
                        string text = "";
                        // Note, title and secondary name, then section constants and the pair's
                        // first two dimensions divided by 100 and rounded to two places, then
                        // labels chosen from the Mode of section.Results and section.Checks, left
                        // empty when either is null.
                        text = string.Concat(new string[]
                        {
                    text,
                    this.report.Note,
                    StringDecoder.GetString(994833193),
                    this.report.Title,
                    StringDecoder.GetString(994816951),
                    secondaryKey,
                    StringDecoder.GetString(994816581),
                    StringDecoder.GetString(994816607),
                    Math.Round(section.TorsionConstant / 100.0, 2).ToString(),
                    StringDecoder.GetString(994816621),
                    Math.Round(section.WarpingConstant / 100.0, 2).ToString(),
                    StringDecoder.GetString(994816637),
                    StringDecoder.GetString(994816630),
                    Math.Round(section.Perimeter / 100.0, 2).ToString(),
                    StringDecoder.GetString(994816512),
                    Math.Round(section.Weight / 100.0, 2).ToString(),
                    StringDecoder.GetString(994816637),
                    StringDecoder.GetString(994816559),
                    Math.Round(valueTuple.Item1 / 100.0, 2).ToString(),
                    StringDecoder.GetString(994816575),
                    Math.Round(valueTuple.Item2 / 100.0, 2).ToString(),
                    StringDecoder.GetString(994816637),
                    StringDecoder.GetString(994816708),
                    (section.Results != null) ? ((section.Results.Mode == AnalysisMode.Plastic) ? StringDecoder.GetString(994816650) : StringDecoder.GetString(994817347)) : "",
                    (section.Checks != null) ? ((section.Checks.Mode == AnalysisMode.Elastic) ? StringDecoder.GetString(994817294) : StringDecoder.GetString(994817501)) : "",
                    StringDecoder.GetString(994816708)
                        });
                        // The layout depends on whether the section stores a second point for the
                        // primary name; without it the position value and the third dimension are
                        // left out.
                        bool noPosition = section.PositionsByName[primaryKey].Item2 == null;
                        if (noPosition)
                        {
                            // The fifth dimension is negated and divided by 1000, the sixth and
                            // seventh divided by 100000, all rounded to three places; a fifth
                            // dimension of 12500 shows as -12.5.
                            text += string.Concat(new string[]
                            {
                        StringDecoder.GetString(994817424),
                        Math.Round(-section.DimensionsByName[primaryKey].Item5 / 1000.0, 3).ToString(),
                        StringDecoder.GetString(994817444),
                        Math.Round(section.DimensionsByName[primaryKey].Item6 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817462),
                        Math.Round(section.DimensionsByName[primaryKey].Item7 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817090),
                        StringDecoder.GetString(994817107),
                        Math.Round(section.OffsetsByName[primaryKey].Item1 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817126),
                        StringDecoder.GetString(994817140),
                        Math.Round(valueTuple2.Item4, 3).ToString(),
                        StringDecoder.GetString(994830606)
                            });
                        }
                        else
                        {
                            // The same values as the other branch, plus the position's first value
                            // divided by 100000 and the section's third dimension.
                            text += string.Concat(new string[]
                            {
                        StringDecoder.GetString(994817424),
                        Math.Round(-section.DimensionsByName[primaryKey].Item5 / 1000.0, 3).ToString(),
                        StringDecoder.GetString(994817029),
                        Math.Round(section.DimensionsByName[primaryKey].Item6 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817040),
                        Math.Round(section.DimensionsByName[primaryKey].Item7 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817090),
                        StringDecoder.GetString(994817081),
                        Math.Round(section.OffsetsByName[primaryKey].Item1 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817226),
                        Math.Round(section.PositionsByName[primaryKey].Item1 / 100000.0, 3).ToString(),
                        StringDecoder.GetString(994817090),
                        StringDecoder.GetString(994817263),
                        Math.Round(valueTuple2.Item4, 3).ToString(),
                        StringDecoder.GetString(994817264),
                        Math.Round(valueTuple2.Item3, 3).ToString(),
                        StringDecoder.GetString(994817126)
                            });
                        }
                        // An InertiaMinor below 0.75 is replaced by a fixed label. The seventh
                        // pair value over 1000 appears divided by the fourth and alone: 6000 and 2
                        // give 3 and 6. The fifth value takes one of two labels by comparison with
                        // the sixth and is followed by the largest fifth value for this secondary
                        // name, then the selected segment's first value is set against the largest
                        // one.
                        text += string.Concat(new string[]
                        {
                    StringDecoder.GetString(994817195),
                    Math.Round(section.Area, 3).ToString(),
                    StringDecoder.GetString(994817208),
                    Math.Round(section.InertiaMajor, 3).ToString(),
                    StringDecoder.GetString(994830606),
                    StringDecoder.GetString(994817877),
                    Math.Round(valueTuple.Item4, 3).ToString(),
                    StringDecoder.GetString(994817894),
                    Math.Round(valueTuple.Item3, 3).ToString(),
                    StringDecoder.GetString(994830606),
                    !(this.report.InertiaMinor < 0.75) ? (StringDecoder.GetString(994817805) + Math.Round(this.report.InertiaMinor, 3).ToString() + StringDecoder.GetString(994830606)) : StringDecoder.GetString(994818008),
                    StringDecoder.GetString(994818026),
                    secondaryKey.ToString(),
                    StringDecoder.GetString(994818044),
                    Math.Round(valueTuple.Item7 / 1000.0 / valueTuple.Item4, 4).ToString(),
                    StringDecoder.GetString(994818032),
                    Math.Round(valueTuple.Item7 / 1000.0, 4).ToString(),
                    StringDecoder.GetString(994817965),
                    StringDecoder.GetString(994817952),
                    Math.Round(valueTuple.Item5, 4).ToString(),
                    (valueTuple.Item5 > valueTuple.Item6) ? StringDecoder.GetString(994817610) : StringDecoder.GetString(994817972),
                    StringDecoder.GetString(994817619),
                    Math.Round(valueTuple3.Item2, 4).ToString(),
                    StringDecoder.GetString(994817632),
                    valueTuple3.Item1,
                    StringDecoder.GetString(994826403),
                    StringDecoder.GetString(994817658),
                    Math.Round(this.report.SegmentsByName[primaryKey].Item1, 4).ToString(),
                    StringDecoder.GetString(994817619),
                    Math.Round(valueTuple4.Item2, 4).ToString(),
                    StringDecoder.GetString(994817632),
                    valueTuple4.Item1,
                    StringDecoder.GetString(994832696)
                        });
                        this.ResultText.Text = text;
                    }
                    else
                    {
                        this.ResultText.Text = string.Empty;
                    }
                }
                // Runs even when report is null, so the table always follows the current
                // simulation and reference value.
                this.ReferenceUpDown_ValueChanged(null, null);
            }
            catch (Exception ex)
            {
                // A failed rebuild clears the summary and table and shows the exception message;
                // the viewport keeps whatever inputs were already assigned.
                this.ResultText.Text = string.Empty;
                this.records.Clear();
                MessageBox.Show(ex.Message);
            }
        }

        private void PrimaryCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The primary name feeds the viewport inputs, the profile and the summary, so it
            // triggers the full rebuild rather than only the table.
            this.ModeCombo_SelectionChanged(null, null);
        }

        private void SecondaryCombo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The secondary name selects the dimension pair in the summary, so it also triggers
            // the full rebuild.
            this.ModeCombo_SelectionChanged(null, null);
        }

        /// <summary>
        /// Cleared and refilled in place, so the grid binding made in the constructor stays valid.
        /// </summary>
        private ObservableCollection<TextRecord> records = new ObservableCollection<TextRecord>();

        internal bool DialogAccepted;

        /// <summary>
        /// Assigned in the constructor only after the combos are filled, which is what the null
        /// check in ModeCombo_SelectionChanged relies on.
        /// </summary>
        private SectionCalcReport report;

        /// <summary>
        /// Replaced by each rebuild: Item1 to Item3 are divisors for the table columns and the
        /// profile offset, and Item4 maps each level to its triples.
        /// </summary>
        private ValueTuple<double, double, double, Dictionary<double, List<ValueTuple<double, double, double>>>> simulation;

        internal Dictionary<string, ValueTuple<double, Point3D, Point3D>> SegmentEnds;

        internal Dictionary<string, Point3D> PrimaryPoints;

        internal Dictionary<string, Point3D> SecondaryPoints;
    }
}
