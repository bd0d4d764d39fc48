/*
 * Shows one result set: two name lists and a mode selector decide which computed grid and
 * annotations feed a 3D viewer, a row table and a text summary. The constructor fills the lists.
 * RefreshResults then recomputes the results tuple from the source, pushes values into the viewer
 * and builds the summary, and ends by calling UpdateRows. UpdateRows picks the grid level nearest
 * the tolerance value and refills the shared rows collection. Every selection change reruns that
 * whole chain, export handlers write the viewer's scene to a chosen file and record its path, and
 * OK or Cancel set the flag that IsAccepted returns.
 */
#pragma warning disable

namespace App.Controls {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    public sealed partial class ResultsWindow : Fluent.RibbonWindow, IF.AUDD {
        
        /// <summary>
        /// Set to true only by OnOkClick and to false by OnCancelClick, so IsAccepted reports false
        /// unless OK was the last button used.
        /// </summary>
        internal System.Boolean dialogAccepted;
        
        /// <summary>
        /// Supplies every name-keyed dictionary and the element whose ComputeScaledGrid produces
        /// results; when it is null, RefreshResults skips straight to UpdateRows.
        /// </summary>
        private ResultSource source;
        
        /// <summary>
        /// Item1 to Item3 are divisors that UpdateRows applies to each row's three values, and
        /// Item4 maps a level key to a list of value triples. The whole tuple is replaced on each
        /// refresh, and while Item4 is null or empty UpdateRows does nothing.
        /// </summary>
        private (System.Double, System.Double, System.Double, System.Collections.Generic.Dictionary<System.Double, System.Collections.Generic.List<(System.Double, System.Double, System.Double)>>) results;
        
        internal System.Collections.Generic.Dictionary<System.String, (System.Double, devDept.Geometry.Point3D, devDept.Geometry.Point3D)> boundsByName;
        
        internal System.Collections.Generic.Dictionary<System.String, devDept.Geometry.Point3D> pointsByName;
        
        internal System.Collections.Generic.Dictionary<System.String, devDept.Geometry.Point3D> secondaryPointsByName;
        
        /// <summary>
        /// This is the one collection bound to the data grid. It is cleared and refilled in place
        /// rather than replaced, so the binding set at the end of the constructor keeps working.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PrilaFens.TextRecord> rows = new System.Collections.ObjectModel.ObservableCollection<PrilaFens.TextRecord>();
        
        internal ResultsWindow(ResultSource source, System.String[] firstNames, System.String[] secondNames) {
            this.InitializeComponent();
            this.firstComboBox.ItemsSource = firstNames;
            // Selecting index 0 in both lists before RefreshResults runs gives it a first name to
            // look up.
            this.firstComboBox.SelectedIndex = 0;
            this.secondComboBox.ItemsSource = secondNames;
            this.secondComboBox.SelectedIndex = 0;
            this.source = source;
            // Without positions the mode selector is locked, so the user cannot switch to the
            // moment branch of RefreshResults.
            if (((source.PositionsByName == null) || !System.Linq.Enumerable.Any<System.Collections.Generic.KeyValuePair<System.String, (System.Double, devDept.Geometry.Point3D)>>(source.PositionsByName))) {
                this.modeComboBox.IsEnabled = false;
            }
            // This runs before the grid is bound, so the UpdateRows call inside it skips the view
            // refresh; the later UpdateRows call and the ItemsSource assignment finish the setup.
            this.RefreshResults(null, null);
            // After this handler runs the scene is null, so any later call that reaches
            // modelViewer.scene throws; in UpdateRows that exception is swallowed.
            this.Closing += new System.ComponentModel.CancelEventHandler(((System.Object closingSender, System.ComponentModel.CancelEventArgs args) => {
                this.modelViewer.scene.Dispose();
                this.modelViewer.scene = null;
            }));
            this.UpdateRows(null, null);
            this.dataGrid.ItemsSource = this.rows;
        }
        
        /// <summary>
        /// Lets the caller read the dialog outcome through the interface once the window has
        /// closed.
        /// </summary>
        System.Boolean IF.AUDD.IsAccepted() {
            return this.dialogAccepted;
        }
        
        private void OnOkClick(System.Object sender, System.Windows.RoutedEventArgs e) {
            this.dialogAccepted = true;
            base.Close();
        }
        
        private void OnCancelClick(System.Object sender, System.Windows.RoutedEventArgs e) {
            this.dialogAccepted = false;
            base.Close();
        }
        
        /// <summary>
        /// Shows the results for the level key closest to the tolerance value. Each key is paired
        /// with its distance to the tolerance, and the smallest distance wins. For example, keys 0,
        /// 15 and 30 with tolerance 20 give distances 20, 5 and 10, so 15 is chosen. On a tie the
        /// key enumerated first wins, because the ordering is stable. Every exception is swallowed.
        /// </summary>
        private void UpdateRows(System.Object sender, System.Windows.RoutedPropertyChangedEventArgs<System.Object> e) {
            try {
                if (((this.results.Item4 == null) || (this.results.Item4.Count == 0))) {
                    return;
                }
                // Reading Value of an empty up-down throws here, before the rows are cleared, so
                // the table keeps its old contents.
                System.Int32 tolerance = this.toleranceUpDown.Value.Value;
                this.rows.Clear();
                System.Double level = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Select(this.results.Item4.Keys, ((System.Double key) => {
                    return (key, System.Math.Abs((key - tolerance)));
                })), ((System.ValueTuple<System.Double, System.Double> candidate) => {
                    return candidate.Item2;
                }))).Item1;
                for (System.Int32 index = 0; (index < this.results.Item4[level].Count); index++) {
                    // Each row holds the list index plus three values, each divided by
                    // results.Item1 to Item3 and then by a fixed factor, rounded to two places.
                    // For example, a first value of 5000 with Item1 of 2 gives 5000 / 2 / 1000 =
                    // 2.5.
                    this.rows.Add(new PrilaFens.TextRecord(index.ToString(), System.Math.Round((this.results.Item4[level][index].Item1 / this.results.Item1 / 1000), 2).ToString(), System.Math.Round((this.results.Item4[level][index].Item2 / this.results.Item2 / 100000), 2).ToString(), System.Math.Round((this.results.Item4[level][index].Item3 / this.results.Item3 / 100000), 2).ToString()));
                }
                if ((this.dataGrid.ItemsSource != null)) {
                    System.Windows.Data.CollectionViewSource.GetDefaultView(this.dataGrid.ItemsSource).Refresh();
                }
                // The chosen key, not the raw tolerance, goes to the viewer, so the highlight
                // always matches a level that exists in Item4.
                this.modelViewer.selectedAngle = level;
                this.modelViewer.HighlightSelectedLevel();
                this.modelViewer.scene.Invalidate();
            }
            catch {
            }
        }
        
        /// <summary>
        /// Renders the scene to a fixed 2000 by 2000 bitmap and picks the save format by comparing
        /// the lowercased extension with looked-up strings, so the match ignores case.
        /// </summary>
        private void OnExportImageClick(System.Object sender, System.Windows.RoutedEventArgs e) {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog {
                Filter = TextLookup.dnc(1952421342),
                AddExtension = true,
                CheckPathExists = true
            };
            if (dialog.ShowDialog().Value) {
                System.Drawing.Bitmap bitmap = null;
                bitmap = this.modelViewer.scene.RenderToBitmap(new System.Drawing.Size(2000, 2000), false, true);
                System.IO.FileInfo file = new System.IO.FileInfo(dialog.FileName);
                System.String extension = file.Extension.ToLower();
                if ((extension == TextLookup.dnc(1952420946))) {
                    bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else if ((extension == TextLookup.dnc(1952420957))) {
                    bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                else if ((extension == TextLookup.dnc(1952420904))) {
                    bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Wmf);
                }
                else if ((extension == TextLookup.dnc(1952415777))) {
                    bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
                }
                else if ((extension == TextLookup.dnc(1952420915))) {
                    bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Gif);
                }
                else if ((extension == TextLookup.dnc(1952420926))) {
                    bitmap.Save(dialog.FileName, System.Drawing.Imaging.ImageFormat.Tiff);
                }

                // The path is recorded after the format branches whether or not one of them
                // matched and saved.
                PrilaFens.WinMain.AddExports(file.FullName);
            }
        }
        
        /// <summary>
        /// Writes the scene through DwgWrite with false as its last argument, then records the
        /// file's full path.
        /// </summary>
        private void btn_ExportDwg(System.Object sender, System.Windows.RoutedEventArgs e) {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog {
                Filter = TextLookup.dnc(1952420873),
                AddExtension = true,
                CheckPathExists = true
            };
            if (dialog.ShowDialog().Value) {
                PrilaFens.WinMain.DwgWrite(this.modelViewer.scene, dialog.FileName, false);
                PrilaFens.WinMain.AddExports(new System.IO.FileInfo(dialog.FileName).FullName);
            }
        }
        
        /// <summary>
        /// Works the same as btn_ExportDwg, except that DwgWrite receives true as its last
        /// argument.
        /// </summary>
        private void btn_ExportDwgSnapshot(System.Object sender, System.Windows.RoutedEventArgs e) {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog {
                Filter = TextLookup.dnc(1952420873),
                AddExtension = true,
                CheckPathExists = true
            };
            if (dialog.ShowDialog().Value) {
                PrilaFens.WinMain.DwgWrite(this.modelViewer.scene, dialog.FileName, true);
                PrilaFens.WinMain.AddExports(new System.IO.FileInfo(dialog.FileName).FullName);
            }
        }
        
        /// <summary>
        /// Rebuilds results, viewer inputs and the summary from the current selections; the
        /// arguments are ignored, so callers pass null. Mode index 0 uses source.Forces and any
        /// other index uses source.Moments, with the last ComputeScaledGrid flag following the same
        /// choice. Any exception lands in the catch, for example a name missing from
        /// SegmentsByName.
        /// </summary>
        private void RefreshResults(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            try {
                if ((this.source != null)) {
                    // With no first item selected this throws into the catch.
                    System.String firstName = this.firstComboBox.SelectedItem.ToString();
                    // A missing second selection becomes the empty string, which then matches only
                    // pair keys whose second part is empty.
                    System.String secondName = ((this.secondComboBox.SelectedItem != null) ? this.secondComboBox.SelectedItem.ToString() : System.String.Empty);
                    if ((this.modeComboBox.SelectedIndex == 0)) {
                        this.results = this.source.GetElement().ComputeScaledGrid(this.source.Forces, 0, true, false, false, false);
                        // Indexing by firstName throws when the name is absent, which ends the
                        // refresh in the catch.
                        this.modelViewer.startforce = this.source.SegmentsByName[firstName];
                        // When positions or offsets are null or empty, the annotations are left
                        // untouched and keep whatever the previous refresh set.
                        if (((this.source.PositionsByName != null) && System.Linq.Enumerable.Any(this.source.PositionsByName))) {
                            this.modelViewer.leftAnnotation = this.source.PositionsByName[firstName];
                        }
                        if (((this.source.OffsetsByName != null) && System.Linq.Enumerable.Any(this.source.OffsetsByName))) {
                            this.modelViewer.rightAnnotation = this.source.OffsetsByName[firstName];
                        }
                        // The force mode never shows polar points.
                        this.modelViewer.polarPoints = null;
                    }
                    else {
                        this.results = this.source.GetElement().ComputeScaledGrid(this.source.Moments, 0, true, false, false, true);
                        this.modelViewer.startforce = this.source.SegmentsByName[firstName];
                        if (((this.source.PositionsByName != null) && System.Linq.Enumerable.Any(this.source.PositionsByName))) {
                            this.modelViewer.leftAnnotation = this.source.PositionsByName[firstName];
                        }
                        if (((this.source.OffsetsByName != null) && System.Linq.Enumerable.Any(this.source.OffsetsByName))) {
                            this.modelViewer.rightAnnotation = this.source.OffsetsByName[firstName];
                        }
                        // A stored profile for the name is used as it is; otherwise one is derived
                        // from the results just computed.
                        if (this.source.ProfilesByName.ContainsKey(firstName)) {
                            this.modelViewer.polarPoints = this.source.ProfilesByName[firstName];
                        }
                        else {
                            this.modelViewer.polarPoints = null;
                            System.Collections.Generic.Dictionary<System.Double, System.Collections.Generic.List<(System.Double, System.Double, System.Double)>> profile = this.results.Item4;
                            // Levels are sorted ascending. Each level's list is evaluated with the
                            // X of the name's offset scaled by results.Item1, and each resulting
                            // pair is tagged with its position in that order, so keys 30, 0 and 15
                            // become indices 0, 1 and 2 for levels 0, 15 and 30. ToArray runs the
                            // query at once, so it reads the fresh results, and a name missing
                            // from OffsetsByName throws here.
                            this.modelViewer.polarPoints = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Select(System.Linq.Enumerable.OrderBy<System.Double, System.Double>(profile.Keys, ((System.Double level) => {
                                return level;
                            })), ((System.Double level) => {
                                return FrameSectionData.Evaluate(profile[level], (this.source.OffsetsByName[firstName].Item2.X * this.results.Item1), level);
                            })), ((System.ValueTuple<System.Double, System.Double> point, System.Int32 index) => {
                                return (index, point.Item1, point.Item2);
                            })));
                        }
                    }
                    // Any index other than 0 turns polar mode on, which matches the else branch
                    // above.
                    this.modelViewer.polarMode = (this.modeComboBox.SelectedIndex != 0);
                    // results is a value tuple, so the viewer receives a boxed copy; it sees new
                    // values only when this assignment runs again.
                    this.modelViewer.DataContext = this.results;
                    System.String text;
                    // Section constants, dimensions, positions and offsets in the summary come
                    // from this root source, while the pair values and SegmentsByName come from
                    // the current source.
                    ResultSource reference = this.source.Units.root;
                    // The summary is built only when peg has entries. Otherwise it is cleared, and
                    // a missing (firstName, secondName) pair throws into the catch, which clears
                    // the text.
                    if (System.Linq.Enumerable.Any<System.Collections.Generic.KeyValuePair<(System.String, System.String), (System.Double, System.Double, System.Double, System.Double, System.Double, System.Double, System.Double)>>(this.source.DimensionsByPair)) {
                        (System.Double, System.Double, System.Double, System.Double, System.Double, System.Double, System.Double) pair = this.source.DimensionsByPair[(firstName, secondName)];
                        (System.Double, System.Double, System.Double, System.Double, System.Double, System.Double, System.Double) referenceValues = reference.DimensionsByName[firstName];
                        (System.String, System.Double) governing = System.Linq.Enumerable.Last(System.Linq.Enumerable.OrderBy<System.ValueTuple<System.String, System.Double>, System.Double>(System.Linq.Enumerable.Select<System.Collections.Generic.KeyValuePair<(System.String, System.String), (System.Double, System.Double, System.Double, System.Double, System.Double, System.Double, System.Double)>, System.ValueTuple<System.String, System.Double>>(System.Linq.Enumerable.Where<System.Collections.Generic.KeyValuePair<(System.String, System.String), (System.Double, System.Double, System.Double, System.Double, System.Double, System.Double, System.Double)>>(this.source.DimensionsByPair, v => v.Key.Item2 == secondName), v => (v.Key.Item1, v.Value.Item5)), v => v.Item2));
                        (System.String, System.Double) largestBound = System.Linq.Enumerable.Last(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Select(this.source.SegmentsByName, (System.Collections.Generic.KeyValuePair<System.String, (System.Double, devDept.Geometry.Point3D, devDept.Geometry.Point3D)> v) => (v.Key, v.Value.Item1)), v => v.Item2));
                        text = System.String.Empty;
                        text = (text 
                                    + (this.source.Note + (TextLookup.dnc(1952437661) + (this.source.Title + (TextLookup.dnc(1952421095) + (secondName + TextLookup.dnc(1952421109)))))));
                        // The four section values and the first two pair values are divided by 100
                        // and rounded to two places, so a torsion constant of 12345 shows as
                        // 123.45.
                        text = (text + (TextLookup.dnc(1952421119) + (System.Math.Round((reference.TorsionConstant / 100), 2).ToString() + (TextLookup.dnc(1952421069) + (System.Math.Round((reference.WarpingConstant / 100), 2).ToString() + (TextLookup.dnc(1952421085) + (TextLookup.dnc(1952421032) + (System.Math.Round((reference.Perimeter / 100), 2).ToString() + (TextLookup.dnc(1952421050) + (System.Math.Round((reference.Weight / 100), 2).ToString() + (TextLookup.dnc(1952421085) + (TextLookup.dnc(1952421007) + (System.Math.Round((pair.Item1 / 100), 2).ToString() + (TextLookup.dnc(1952421023) + (System.Math.Round((pair.Item2 / 100), 2).ToString() + (TextLookup.dnc(1952421085) + TextLookup.dnc(1952421750)))))))))))))))));
                        // Each of these two texts is appended only when its object exists. Which
                        // text is used depends on Mode read as an integer: 1 for Results and 0 for
                        // Checks.
                        if ((reference.Results != null)) {
                            if ((((System.Int32)(reference.Results.Mode)) == 1)) {
                                text = (text + TextLookup.dnc(1952421684));
                            }
                            else {
                                text = (text + TextLookup.dnc(1952421883));
                            }
                        }
                        if ((reference.Checks != null)) {
                            if ((((System.Int32)(reference.Checks.Mode)) == 0)) {
                                text = (text + TextLookup.dnc(1952421808));
                            }
                            else {
                                text = (text + TextLookup.dnc(1952421501));
                            }
                        }
                        text = (text + TextLookup.dnc(1952421750));
                        // A null second position item selects the shorter layout; the other layout
                        // adds the position's first value and referenceValues.Item3. Both layouts
                        // show Item5 negated and divided by 1000, and Item6 and Item7 divided by
                        // 100000, to three places.
                        if ((reference.PositionsByName[firstName].Item2 == null)) {
                            text = text + TextLookup.dnc(1952421386) + System.Math.Round((-reference.DimensionsByName[firstName].Item5 / 1000), 3).ToString() + TextLookup.dnc(1952421398) + System.Math.Round((reference.DimensionsByName[firstName].Item6 / 100000), 3).ToString() + TextLookup.dnc(1952421608) + System.Math.Round((reference.DimensionsByName[firstName].Item7 / 100000), 3).ToString() + TextLookup.dnc(1952421628);
                            text = text + TextLookup.dnc(1952421579) + System.Math.Round((reference.OffsetsByName[firstName].Item1 / 100000), 3).ToString() + TextLookup.dnc(1952421592);
                            text = text + TextLookup.dnc(1952421542) + System.Math.Round(referenceValues.Item4, 3).ToString() + TextLookup.dnc(1952433084);
                        }
                        else {
                            text = text + TextLookup.dnc(1952421386) + System.Math.Round((-reference.DimensionsByName[firstName].Item5 / 1000), 3).ToString() + TextLookup.dnc(1952421557) + System.Math.Round((reference.DimensionsByName[firstName].Item6 / 100000), 3).ToString() + TextLookup.dnc(1952421514) + System.Math.Round((reference.DimensionsByName[firstName].Item7 / 100000), 3).ToString() + TextLookup.dnc(1952421628);
                            text = text + TextLookup.dnc(1952420193) + System.Math.Round((reference.OffsetsByName[firstName].Item1 / 100000), 3).ToString() + TextLookup.dnc(1952420212) + System.Math.Round((reference.PositionsByName[firstName].Item1 / 100000), 3).ToString() + TextLookup.dnc(1952421628);
                            text = text + TextLookup.dnc(1952420175) + System.Math.Round(referenceValues.Item4, 3).ToString() + TextLookup.dnc(1952420138) + System.Math.Round(referenceValues.Item3, 3).ToString() + TextLookup.dnc(1952421592);
                        }
                        text = text + TextLookup.dnc(1952420115) + System.Math.Round(reference.Area, 3).ToString() + TextLookup.dnc(1952420322) + System.Math.Round(reference.InertiaMajor, 3).ToString() + TextLookup.dnc(1952433084);
                        text = text + TextLookup.dnc(1952420293) + System.Math.Round(pair.Item4, 3).ToString() + TextLookup.dnc(1952420312) + System.Math.Round(pair.Item3, 3).ToString() + TextLookup.dnc(1952433084);
                        // Values below 0.75 are replaced by a fixed string. NaN fails the
                        // comparison, so it is printed as a number.
                        text = text + ((!(this.source.InertiaMinor < 0.75)) ? (TextLookup.dnc(1952420269) + System.Math.Round(this.source.InertiaMinor, 3).ToString() + TextLookup.dnc(1952433084)) : TextLookup.dnc(1952419906));
                        // The division by pair.Item4 is floating-point, so a zero there puts
                        // infinity or NaN in the text instead of throwing.
                        text = text + TextLookup.dnc(1952419924) + secondName + TextLookup.dnc(1952419934) + System.Math.Round((pair.Item7 / 1000 / pair.Item4), 4).ToString() + TextLookup.dnc(1952419882) + System.Math.Round((pair.Item7 / 1000), 4).ToString() + TextLookup.dnc(1952419853);
                        // The looked-up word depends on whether Item5 exceeds Item6, and equal
                        // values take the second string. governing is the pair with the largest
                        // Item5 among those whose second name is secondName: Last after an
                        // ascending sort gives the maximum, and ties go to the last such entry. If
                        // no pair has that second name, Last throws into the catch.
                        text = text + TextLookup.dnc(1952419866) + System.Math.Round(pair.Item5, 4).ToString() + ((pair.Item5 > pair.Item6) ? TextLookup.dnc(1952420084) : TextLookup.dnc(1952420070)) + TextLookup.dnc(1952420043) + System.Math.Round(governing.Item2, 4).ToString() + TextLookup.dnc(1952420058) + governing.Item1 + TextLookup.dnc(1952447771);
                        // largestBound is the SegmentsByName entry with the largest first value,
                        // chosen the same way, and it is shown beside the selected name's own
                        // value.
                        text = text + TextLookup.dnc(1952420004) + System.Math.Round(this.source.SegmentsByName[firstName].Item1, 4).ToString() + TextLookup.dnc(1952420043) + System.Math.Round(largestBound.Item2, 4).ToString() + TextLookup.dnc(1952420058) + largestBound.Item1 + TextLookup.dnc(1952434798);
                        this.summaryText.Text = text;
                    }
                    else {
                        this.summaryText.Text = System.String.Empty;
                    }
                }
                // This is reached only when everything above succeeded. Any exception before it,
                // such as a missing name key, skips it, so the viewer level keeps its previous
                // state.
                this.UpdateRows(null, null);
            }
            catch (System.Exception ex) {
                // Clearing both outputs stops the window from showing a summary or table that no
                // longer matches the selections.
                this.summaryText.Text = System.String.Empty;
                this.rows.Clear();
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Either list change reruns the full refresh, which recomputes the grid even when only the
        /// second name changed.
        /// </summary>
        private void OnFirstSelectionChanged(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.RefreshResults(null, null);
        }
        
        private void OnSecondSelectionChanged(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.RefreshResults(null, null);
        }
    }
}
