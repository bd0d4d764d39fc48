/*
 * A window that lists the scenario items of an AnnotationToolCommand, filters them through a
 * search box and shows the current selection in two property panels. One selected item is bound to
 * both panels. Several selected items are wrapped in a PropertyItemCollection and shown only in
 * the secondary panel. The constructor binds ribbon buttons to routed commands and subscribes
 * weakly to the command's change notifications, which turn the panels on or off and pass insertion
 * settings and placement to the primary panel. Other handlers wrap edits in one history step,
 * build an axial–moment interaction curve set for a selected column, export imported reports,
 * select items by kind, and add or remove a three-digit order prefix on names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using BuildingDB;
using BuildingDB.DB;
using System.IO;
using BuildingDB.Commands.Scenarios;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Microsoft.Win32;
using Dialogs;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

namespace App.Views
{
    public sealed partial class ScenarioWindow : Fluent.RibbonWindow, AUDD
    {
        bool option;
        /// <summary>
        /// Set to true only by the OK button and to false by Cancel, and returned through
        /// AUDD.IsAccepted so the caller can tell how the window was closed; closing it any other
        /// way leaves the default false.
        /// </summary>
        internal bool Accepted;
        /// <summary>
        /// The command given to the constructor; DoBusy reaches its property context through this
        /// field.
        /// </summary>
        private AnnotationToolCommand toolCommand;

        /// <summary>
        /// Used only by btnCaseFactor_Click, which takes the id of this descriptor's owner as the
        /// first help argument.
        /// </summary>
        CalcerDescriptor helpDescriptor = new CalcerDescriptor(new ResourceKey((byte)8, StringDecoder.GetString(994819547)), StringDecoder.GetString(994819468), StringDecoder.GetString(994819499), string.Empty, new ValueTuple<bool, byte, byte, byte, byte>?());
        /// <summary>
        /// Static, so all windows share it: each constructor overwrites it with its own
        /// PrimaryPanel, and StaticOnPropertyChanged routes to the panel of the most recently
        /// constructed window.
        /// </summary>
        static SectionPaperView activePanel;
        /// <summary>
        /// Built only when more than one item is selected; it is reset before every selection
        /// change and when the window closes.
        /// </summary>
        PropertyItemCollection multiSelection;
        /// <summary>
        /// Snapshot of the list's source after the last collection change, compared against the new
        /// contents to find newly added items.
        /// </summary>
        internal List<object> previousItems = new List<object>();

        internal ScenarioWindow(AnnotationToolCommand command, bool option)
        {
            this.InitializeComponent();
            this.option = option;

            ((INotifyCollectionChanged)ItemList.Items).CollectionChanged += ItemList_CollectionChanged;
            this.DeleteButton.Command = ComDelete.Delete;
            this.DuplicateButton.Command = ComDuplicate.Duplicate;

            // Every step button listed here is bound to the same OneStep routed command.
            this.StepButton5.Command = ComOneStep.OneStep;
            this.StepButton6.Command = ComOneStep.OneStep;
            this.StepButton10.Command = ComOneStep.OneStep;
            this.StepButton7.Command = ComOneStep.OneStep;
            this.StepButton11.Command = ComOneStep.OneStep;
            this.StepButton8.Command = ComOneStep.OneStep;
            this.StepButton12.Command = ComOneStep.OneStep;
            this.StepButton9.Command = ComOneStep.OneStep;
            this.StepButton13.Command = ComOneStep.OneStep;
            this.StepButton14.Command = ComOneStep.OneStep;
            this.StepButton15.Command = ComOneStep.OneStep;
            this.StepButton16.Command = ComOneStep.OneStep;
            this.StepButton17.Command = ComOneStep.OneStep;
            this.StepButton18.Command = ComOneStep.OneStep;
            this.StepButton19.Command = ComOneStep.OneStep;
            this.StepButton20.Command = ComOneStep.OneStep;
            this.StepButton21.Command = ComOneStep.OneStep;
            this.StepButton22.Command = ComOneStep.OneStep;
            this.StepButton23.Command = ComOneStep.OneStep;
            this.StepButton24.Command = ComOneStep.OneStep;
            this.StepButton25.Command = ComOneStep.OneStep;
            this.StepButton26.Command = ComOneStep.OneStep;
            this.StepButton27.Command = ComOneStep.OneStep;
            this.StepButton33.Command = ComOneStep.OneStep;
            this.StepButton34.Command = ComOneStep.OneStep;
            this.StepButton31.Command = ComOneStep.OneStep;
            this.StepButton30.Command = ComOneStep.OneStep;
            this.StepButton28.Command = ComOneStep.OneStep;

            this.SectionMultiNewButton.Command = ComSection.StartBuildSectionMultiNew;

            this.AddSubSectionButton.Command = ComSection.StartAddSubSection;


            toolCommand = command;

            // The window's DataContext is the command itself, while the properties panel below is
            // bound to the command's CM.
            this.DataContext = command;
            command.CM.Attach(this, false);
            // The search box text and the list's items source are both bound to the same
            // searchable view over the command's extra results, so typing in the box changes what
            // the list shows.
            SearchableItemsView itemsView = new SearchableItemsView(command.BuildExtraResults(), null);
            this.SearchBox.SetBinding(TextBox.TextProperty, itemsView.CreateSearchTextBinding());
            ItemList.SetBinding(ItemsControl.ItemsSourceProperty, itemsView.CreateSourceBinding());


            PropertiesPanel.DataContext = command.CM;

            // A weak subscription, so the command's CM does not keep this window alive through the
            // handler after the window is gone.
            WeakEventManager<IPropertyEntryList, ItemsChangedArgs>.AddHandler(command.CM, StringDecoder.GetString(994827531), (p, r) =>
            {
                // While any changed item is a marked item whose key is DrawMode.Draw, the list and
                // the secondary panel are disabled; any other notification enables them again.
                if (r.Items.Any(i =>
                {
                    var marked = i as IMarkedItem;
                    if (marked != null)
                    {
                        object mode = marked.GetItemKey();
                        if (mode is DrawMode) return (DrawMode)mode == DrawMode.Draw;
                    }
                    return false;
                }))
                {
                    ItemList.IsEnabled = false;
                    SecondaryPanel.IsEnabled = false;
                }
                else
                {
                    ItemList.IsEnabled = true;
                    SecondaryPanel.IsEnabled = true;
                }

                // The first BCPPISSP among the changed items becomes the primary panel's insertion
                // settings; with none, null clears them.
                if (r.Items.Any(i => i is BCPPISSP))
                {
                    PrimaryPanel.SetInsertionSettings(r.Items.First(i => i is BCPPISSP) as BCPPISSP);
                }
                else
                {
                    PrimaryPanel.SetInsertionSettings(null);
                }

                // Placement is the first group item whose named item is the same reference as the
                // primary panel's selected component; every notification overwrites it, with null
                // when there is no match.
                if (r.Items.Any(i => { var group = i as IGroupItem; return group != null && ReferenceEquals(group.GetNamedItem(), PrimaryPanel.selectedComponent); }))
                {
                    PrimaryPanel.placement = (IGroupItem)r.Items.First(i => { var group = i as IGroupItem; return group != null && ReferenceEquals(group.GetNamedItem(), PrimaryPanel.selectedComponent); });
                }
                else
                {
                    PrimaryPanel.placement = null;
                }
            });


            this.Closing += Window_Closing;


            // Both panels start empty until listbox_SelectionChanged assigns them.
            PrimaryPanel.DataContext = null;
            SecondaryPanel.DataContext = null;
            // A second weak handler on the same CM event hands the change arguments straight to
            // the primary panel, in addition to the lambda above.
            WeakEventManager<IPropertyEntryList, ItemsChangedArgs>.AddHandler(command.CM, StringDecoder.GetString(994827531), PrimaryPanel.HandleChangeProperties);
            activePanel = PrimaryPanel;
        }



        bool AUDD.IsAccepted()
        {
            return Accepted;
        }

        /// <summary>
        /// Needs a ScenarioWindow to have been constructed first, because activePanel stays null
        /// until then.
        /// </summary>
        internal static void StaticOnPropertyChanged(ISectionOverlay source)
        {
            activePanel.SetSectionSource(source);
        }

        private void ItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Except is a set difference with default equality, so only items not present in the
            // last snapshot count as added; when exactly one is new, for example one item
            // appearing after a duplicate, it becomes the selection, and when zero or two or more
            // are new the selection is left alone.
            var added = ItemList.ItemsSource.Cast<object>().Except(this.previousItems);
            if (added.Count() == 1)
            {
                ItemList.SelectedItem = added.First();
            }


            // The snapshot is refreshed after every change, so the next comparison only sees items
            // added since this one.
            this.previousItems = new List<object>(ItemList.ItemsSource.Cast<object>());



        }



        private void Window_Closing(Object sender, CancelEventArgs e)
        {
            // Resets the multi-selection wrapper so a pending multi-item edit is not left open
            // after the window closes.
            if (multiSelection != null)
            {
                ((IResettable)multiSelection).Reset();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Accepted = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Selection, panel context and selected component are cleared before closing, so the
            // primary panel no longer holds the last item.
            ItemList.SelectedItem = null;
            PrimaryPanel.DataContext = null;
            PrimaryPanel.selectedComponent = null;
            this.Accepted = false;
            Close();
        }



        private void listbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The previous multi-selection wrapper is reset first, whichever branch runs below.
            if (multiSelection != null) ((IResettable)multiSelection).Reset();
            if (ItemList.SelectedItems.Count == 0)
            {
                PrimaryPanel.DataContext = null;
                SecondaryPanel.DataContext = null;
                return;
            }
            if (ItemList.SelectedItems.Count == 1)
            {
                PrimaryPanel.DataContext = ItemList.SelectedItem;
                SecondaryPanel.DataContext = ItemList.SelectedItem;
                return;
            }
            // The primary panel is cleared because only the secondary panel shows a
            // multi-selection. Cast throws InvalidCastException if a selected item does not
            // implement IPropertyEntryList.
            if (ItemList.SelectedItems.Count > 1)
            {
                multiSelection = new PropertyItemCollection(ItemList.SelectedItems.Cast<IPropertyEntryList>().ToArray());
                PrimaryPanel.DataContext = null;
                SecondaryPanel.DataContext = multiSelection;

                return;
            }
        }

        /// <summary>
        /// Runs an action as a single history step: the panel is paused, the history index j is
        /// recorded and a restore point is taken. A false result or an exception rolls back to that
        /// point, and the exception is swallowed. After Commit(j), any entries the action added are
        /// collapsed into one stop point named s. For example, with j = 5 and an action that adds
        /// three entries, the index becomes 8, which is greater than 5, so entries after 5 become
        /// one step named s.
        /// </summary>
        internal void DoBusy(string s, Func<bool> action)
        {
            this.toolCommand.CM.Refresh();
            this.PropertiesPanel.DoPause();
            int j = this.toolCommand.GetPropertyContext().GetHistoryIndex();
            int snapshot = this.toolCommand.GetPropertyContext().TakeRestorePoint();

            try
            {
                if (!(action())) this.toolCommand.GetPropertyContext().RestoreSnapshot(snapshot);
            }
            catch
            {
                this.toolCommand.GetPropertyContext().RestoreSnapshot(snapshot);
            }

            this.toolCommand.GetPropertyContext().Commit(j);
            this.toolCommand.CM.Refresh();
            this.PropertiesPanel.DoUnPause();

            // When the action added nothing, or was rolled back to the same index, no stop point
            // is added.
            if (this.toolCommand.GetPropertyContext().GetHistoryIndex() > j)
            {
                this.toolCommand.GetPropertyContext().Collapse(j);
                this.toolCommand.GetPropertyContext().AddStopPoint(s);
            }
        }

        private void btnCaseFactor_Click(object sender, RoutedEventArgs e)
        {
            // Opens help with two arguments: the descriptor owner's id and a second fixed string.
            RibbonContextMenu.ShowHelpWindow(new string[] { this.helpDescriptor.GetOwner().GetId().ToString(), StringDecoder.GetString(994819510) });
        }

        private void MenuInteractionDiagram_Click(object sender, RoutedEventArgs e)
        {
            // Works only when the selected item is a NamedItem3; any other selection does nothing.
            NamedItem3 component = ItemList.SelectedItem as NamedItem3;
            if (component == null) return;

            List<ValueTuple<double, double, double>> bars = new List<(double, double, double)>();
            // Strengths read from the model are multiplied by this factor; 1 kgf/cm² equals
            // 0.0980665 MPa.
            double kgfToMpa = 0.0980665;
            string text = string.Empty;
            // Divides the axial range into 21 intervals. Each curve gets a start point, 20
            // intermediate points for n = 1..20 and an end point, 22 points in all.
            double steps = 21;
            double concreteStrength = 0;
            double steelStrength = 0;
            double steelModulus = 0;
            // Fixed at false here, so the tied-column factors 0.65 and 0.8 are used throughout.
            bool spiral = false;
            List<Region> regions = new List<Region>();

            // Only bodies owned by a CalculatedColumn supply concrete regions, and the concrete
            // strength comes from the first such body's owner; if there are no bodies, the regions
            // list stays empty and the check further down returns.
            IEnumerable<BodySet> bodies = PrilaFens.WinMain.MBuilding.ukf(component, NamedItem3.RegionList);
            if (bodies != null)
            {
                var concreteBodies = bodies.Where(b => b.GetOwner() is CalculatedColumn);
                var concreteRegions = concreteBodies.SelectMany(b => b.GetRegions());
                if (concreteRegions.Count() == 0) return;
                regions.AddRange(concreteRegions);
                concreteStrength = kgfToMpa * PrilaFens.WinMain.MBuilding.ukf(concreteBodies.First().GetOwner(), CalculatedColumn.CalculatedColumnInfo);
            }

            Rebar lastRebar = null;
            // Each layout is expanded into bar tuples (x, y, area), with area = πd²/4; lastRebar
            // records the last bar added and later supplies the steel properties.
            IEnumerable<BDSRRIS> layouts = PrilaFens.WinMain.MBuilding.ukf(component, NamedItem3.PointList);
            if (layouts != null)
            {
                foreach (BDSRRIS layout in layouts)
                {
                    // Kind 0 is one bar at the layout's first point.
                    if (layout != null && layout.GetSource().Kind == (EntityKind)0)
                    {
                        Point2D point = (Point2D)layout.Elements[0];
                        double diameter = layout.GetRebar().GetDiameter();
                        bars.Add((point.X, point.Y, Math.PI * diameter * diameter / 4));
                        lastRebar = layout.GetRebar();
                    }
                    else if (layout != null && layout.GetSource().Kind == (EntityKind)5)
                    {
                        Point2D corner = layout.Elements[0];
                        Point2D edgeX = layout.Elements[1];
                        Point2D edgeY = layout.Elements[2];
                        double countX = layout.Elements[3];
                        double countY = layout.Elements[4];
                        Rebar cornerBar = layout.Elements[5];
                        Rebar sideBar = layout.Elements[6];
                        Rebar stirrup = layout.Elements[7];
                        // Cover is the stirrup diameter plus half the larger of the side and
                        // corner bar diameters; PointAt((L − cover)/L) moves each edge point back
                        // toward the first point by that distance.
                        double cover = stirrup.GetDiameter() + Math.Max(sideBar.GetDiameter(), cornerBar.GetDiameter()) / 2;
                        var sideX = new Segment2D(corner, edgeX);
                        edgeX = sideX.PointAt((sideX.Length - cover) / sideX.Length);
                        var sideY = new Segment2D(corner, edgeY);
                        edgeY = sideY.PointAt((sideY.Length - cover) / sideY.Length);
                        // The grid starts at the first point minus both half-extents and steps by
                        // twice each half-extent over (count − 1), so the first point is the
                        // grid's centre. For example, countX = 3 spans offsets −1, 0 and +1
                        // half-extents.
                        Point2D start = new Point2D(corner.X - (edgeX.X - corner.X) - (edgeY.X - corner.X), corner.Y - (edgeX.Y - corner.Y) - (edgeY.Y - corner.Y));
                        double stepXx = 2 * (edgeX.X - corner.X) / (countX - 1);
                        double stepXy = 2 * (edgeX.Y - corner.Y) / (countX - 1);
                        double stepYx = 2 * (edgeY.X - corner.X) / (countY - 1);
                        double stepYy = 2 * (edgeY.Y - corner.Y) / (countY - 1);
                        for (int i = 0; i < countX; i++)
                        {
                            for (int j = 0; j < countY; j++)
                            {
                                Point2D position = new Point2D(start.X + i * stepXx + j * stepYx, start.Y + i * stepXy + j * stepYy);
                                bool onEdgeX = i == 0 || i == countX - 1;
                                bool onEdgeY = j == 0 || j == countY - 1;
                                Rebar bar = null;
                                // Only perimeter positions get a bar: the four corners take
                                // Elements[5], other edge positions take Elements[6], and interior
                                // positions are skipped. A 3×3 grid gives 4 corner bars and 4 side
                                // bars and skips 1.
                                if (onEdgeX && onEdgeY)
                                {
                                    bar = layout.Elements[5];
                                }
                                else if (onEdgeX || onEdgeY)
                                {
                                    bar = layout.Elements[6];
                                }
                                else
                                {
                                    continue;
                                }
                                double diameter = bar.GetDiameter();
                                bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                                lastRebar = bar;
                            }
                        }
                    }
                    else if (layout != null && layout.GetSource().Kind == (EntityKind)6)
                    {
                        Point2D center = layout.Elements[0];
                        Point2D edge = layout.Elements[1];
                        double count = layout.Elements[2];
                        Rebar bar = layout.Elements[3];
                        Rebar tie = layout.Elements[4];
                        // Bars sit on a circle whose radius is the centre-to-edge distance less
                        // the tie diameter and half a bar diameter; count bars are spaced evenly
                        // from angle 0, so count = 8 places one every 45°.
                        double offset = tie.GetDiameter() + bar.GetDiameter() / 2;
                        double radius = edge.DistanceTo(center) - offset;
                        for (int i = 0; i < count; i++)
                        {
                            Point2D position = new Point2D(center.X + radius * Math.Cos(i * Math.PI * 2 / count), center.Y + radius * Math.Sin(i * Math.PI * 2 / count));
                            double diameter = bar.GetDiameter();
                            bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                            lastRebar = bar;
                        }
                    }
                    else if (layout != null && layout.GetSource().Kind == (EntityKind)4)
                    {
                        Point2D from = layout.Elements[0];
                        Point2D to = layout.Elements[1];
                        double count = layout.Elements[2];
                        bool includeEnds = layout.Elements[3];
                        Rebar bar = layout.Elements[4];
                        // The count points run evenly from 'from' to 'to' inclusive, and the two
                        // ends are kept only when includeEnds is set; count = 5 without ends gives
                        // 3 bars.
                        double stepX = (to.X - from.X) / (count - 1);
                        double stepY = (to.Y - from.Y) / (count - 1);
                        for (int i = 0; i < count; i++)
                        {
                            if (i != 0 && i != count - 1 || includeEnds)
                            {
                                Point2D position = new Point2D(from.X + i * stepX, from.Y + i * stepY);
                                double diameter = bar.GetDiameter();
                                bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                                lastRebar = bar;
                            }
                        }
                    }
                }
            }

            // At least one bar and one concrete region are needed before any curve is computed.
            if (bars.Count() == 0 || regions.Count == 0) return;

            if (lastRebar != null && steelStrength == 0)
            {
                steelStrength = kgfToMpa * PrilaFens.WinMain.MBuilding.ukf(lastRebar, Rebar.Operator, Dimension.YieldStress);
                steelModulus = kgfToMpa * PrilaFens.WinMain.MBuilding.ukf(lastRebar, Rebar.Operator, ConvertedValue.ElasticModulus);
            }

            // Up to 28, both factors are 0.85. Above 28, beta1 drops by 0.05 per 7 with a floor of
            // 0.65; above 55, alpha1 also drops by 0.022 per 7 with a floor of 0.7. For example,
            // 42 gives beta1 = 0.75, and 62 gives alpha1 ≈ 0.828 and beta1 at its 0.65 floor.
            double alpha1 = 0.85;
            double beta1 = 0.85;
            if (concreteStrength > 55)
            {
                alpha1 = Math.Max(0.7, 0.85 - 0.022 * (concreteStrength - 55) / 7);
                beta1 = Math.Max(0.65, 0.85 - 0.05 * (concreteStrength - 28) / 7);
            }
            else if (concreteStrength > 28)
            {
                alpha1 = 0.85;
                beta1 = Math.Max(0.65, 0.85 - 0.05 * (concreteStrength - 28) / 7);
            }
            // Yield strain is strength over modulus, for example 420 / 200000 = 0.0021.
            double yieldStrain = steelStrength / steelModulus;

            var curves = new Dictionary<double, List<ValueTuple<double, double, double>>>();
            // 24 directions at 15° steps; each is handled by rotating the section by (90 − angle)
            // so the bending direction lies along x.
            for (double angleDeg = 0; angleDeg < 360; angleDeg += 15)
            {
                double angle = (90 - angleDeg) * Math.PI / 180;
                // RotatePoint also scales coordinates by 10 and areas by 100, matching the 10×
                // scale of the region copies; sorting by x makes Last() the bar farthest from x =
                // 0.
                var rotated = bars.Select(b => RotatePoint(b, angle)).OrderBy(b => b.Item1).ToList();

                var scaled = new List<Region>();
                foreach (Region region in regions)
                {
                    // Regions are cloned so the model's own regions are left unscaled and
                    // unrotated.
                    Region copy = (Region)region.Clone();
                    copy.Scale(10);
                    copy.Rotate(angle, Vector3D.AxisZ);
                    scaled.Add(copy);
                }
                double minX = scaled.SelectMany(r => r.GetPointsForBb()).Select(p => p.X).Min();
                double maxX = scaled.SelectMany(r => r.GetPointsForBb()).Select(p => p.X).Max();
                foreach (Region region in scaled)
                {
                    // Regions and bars are shifted by the same amount so the section's smallest x
                    // is 0, the face from which the compression block depth is measured.
                    region.Translate(-minX, 0, 0);
                }
                rotated = rotated.Select(b => (b.Item1 - minX, b.Item2, b.Item3)).ToList();

                double totalSteelArea = rotated.Sum(b => b.Item3);
                double big = 1e6;
                double boxMinY = big;
                double boxMaxY = -big;
                double boxMinX = big;
                double boxMaxX = -big;
                double sumB = 0;
                double sumD = 0;
                double sumA = 0;
                double sumC = 0;
                var section = AnnotationToolCommand.ComputeRegionProperties(scaled, ref boxMinX, ref boxMinY, ref boxMaxX, ref boxMaxY, 0, ref sumA, ref sumB, ref sumC, ref sumD);
                double grossArea = section.Item1;
                double centroidX = section.Item2;
                double centroidY = section.Item3;
                double phiTension = 0.9;
                double phiCompression = spiral ? 0.75 : 0.65;
                double phi = phiCompression;
                // Largest compression is phi·(alpha1·fc·(Ag − As) + As·fy), and tension is the
                // negative −0.9·As·fy. For example, Ag = 160000, As = 3200, fc = 28 and fy = 420
                // give 0.65·(3731840 + 1344000) ≈ 3299296, capped at 0.8 of that, ≈ 2639437.
                double maxCompression = phiCompression * (alpha1 * concreteStrength * (grossArea - totalSteelArea) + totalSteelArea * steelStrength);
                double maxTension = -phiTension * rotated.Sum(b => b.Item3 * steelStrength);
                double compressionCap = (spiral ? 0.85 : 0.8) * maxCompression;
                double depth = rotated.Last().Item1;
                // Strain and increment are reset for each angle but carry over between targets, so
                // each target's search resumes where the previous one stopped.
                double strain = -0.003;
                double increment = 1e-05;
                curves[angleDeg] = new List<ValueTuple<double, double, double>>();
                curves[angleDeg].Add((Math.Min(maxCompression, compressionCap), 0, 0));
                double width = maxX - minX;

                for (int n = 1; n < steps; n++)
                {
                    // Targets fall evenly from maxCompression toward maxTension, one interval of
                    // their difference over 21 per n.
                    double target = maxCompression - n * (maxCompression - maxTension) / steps;
                    double force = 0;
                    double momentX = 0;
                    double momentY = 0;
                    while (true)
                    {
                        // Each pass raises the extreme-bar strain and multiplies the increment by
                        // 1.2 until the computed force drops to the target or below; the increment
                        // is then halved for the next target.
                        strain += increment;
                        // Phi is the compression value below yield strain and the tension value
                        // above yield strain + 0.003, and is linear between them; with εy = 0.0021
                        // and strain 0.0036, phi = 0.65 + 0.25·0.0015/0.003 = 0.775.
                        if (strain < yieldStrain)
                        {
                            phi = phiCompression;
                        }
                        else if (strain > 0.003 + yieldStrain)
                        {
                            phi = phiTension;
                        }
                        else
                        {
                            phi = spiral ? 0.75 + 0.15 * (strain - yieldStrain) / 0.003 : 0.65 + 0.25 * (strain - yieldStrain) / 0.003;
                        }
                        // Neutral-axis depth from the extreme-bar strain with 0.003 at the
                        // compression face: strain −0.001 gives c = 1.5·depth, and strain 0.003
                        // gives c = depth/2.
                        double neutralAxis = strain <= 0 ? depth - strain * depth / (0.003 + strain) : 0.003 * depth / (strain + 0.003);
                        double blockDepth = beta1 * neutralAxis;
                        // The block depth a = beta1·c is capped at the section width so the block
                        // never extends past the far face.
                        if (blockDepth > width)
                        {
                            blockDepth = width;
                        }
                        force = 0;
                        momentX = 0;
                        momentY = 0;
                        // Steel area inside the block is taken out of the concrete area so that
                        // area is not counted twice, once as concrete and once as steel.
                        double steelInBlock = rotated.Where(b => b.Item1 < blockDepth).Sum(b => b.Item3);
                        Region block = Region.CreateRectangle(blockDepth, 10000, true);
                        block.Translate(blockDepth / 2, 0, 0);
                        // The rectangle, shifted by half its depth along x, is intersected with
                        // the section; the result gives the compressed concrete area and its
                        // centroid.
                        var compressed = AnnotationToolCommand.ComputeRegionProperties(AnnotationToolCommand.IntersectPairs(new Region[] { block }, scaled, 1, true), ref boxMinX, ref boxMinY, ref boxMaxX, ref boxMaxY, 0, ref sumA, ref sumB, ref sumC, ref sumD);
                        force += phi * alpha1 * concreteStrength * (compressed.Item1 - steelInBlock);
                        // Concrete moments use the lever arm from the compressed area's centroid
                        // to the gross section centroid.
                        momentX += phi * (alpha1 * concreteStrength * (compressed.Item1 - steelInBlock)) * (centroidX - compressed.Item2);
                        momentY += phi * (alpha1 * concreteStrength * (compressed.Item1 - steelInBlock)) * (centroidY - compressed.Item3);
                        for (int k = 0; k < rotated.Count; k++)
                        {
                            // Linear strain from −0.003 at x = 0, through zero at x = c, to
                            // positive tension beyond; stress is elastic up to ±fy and constant
                            // past it.
                            double barStrain = 0.003 * rotated[k].Item1 / neutralAxis - 0.003;
                            double stress = 0;
                            if (barStrain >= 0)
                            {
                                stress = barStrain > yieldStrain ? steelStrength : barStrain * steelStrength / yieldStrain;
                            }
                            else
                            {
                                stress = barStrain < -yieldStrain ? -steelStrength : barStrain * steelStrength / yieldStrain;
                            }
                            // Tension bars have positive stress, so subtracting lowers the
                            // compressive force.
                            force -= phi * stress * rotated[k].Item3;
                            momentX += phi * stress * rotated[k].Item3 * (rotated[k].Item1 - centroidX);
                            momentY += phi * stress * rotated[k].Item3 * (rotated[k].Item2 - centroidY);
                        }
                        if (!(force > target))
                        {
                            break;
                        }
                        increment *= 1.2;
                    }
                    increment *= 0.5;
                    // Axial force is capped at the compression limit, and the moments are rotated
                    // back by the same angle into the section's original axes.
                    double axial = Math.Min(force, compressionCap);
                    double mx = momentX * Math.Cos(angle) + momentY * Math.Sin(angle);
                    double my = -momentY * Math.Cos(angle) + momentX * Math.Sin(angle);
                    curves[angleDeg].Add((axial, mx, my));
                }
                curves[angleDeg].Add((Math.Min(maxTension, compressionCap), 0, 0));
            }

            // Only the 30° curve is written out: axial force times 0.001 and both moments times
            // 1e-6, each rounded to whole numbers, joined by fixed separator strings and shown in
            // a dialog. The key 30 exists because 30 is a multiple of the 15° step.
            foreach (var point in curves[30])
            {
                text = text + Math.Round(point.Item1 * 0.001, 0).ToString() + StringDecoder.GetString(994832157) + Math.Round(point.Item2 * 1e-06, 0).ToString() + StringDecoder.GetString(994832157) + Math.Round(point.Item3 * 1e-06, 0).ToString() + StringDecoder.GetString(994830606);
            }
            new GuideLineWindow { InputBox = { Text = text }, Owner = this }.ShowDialog();
        }

        private System.ValueTuple<double,double,double> RotatePoint(System.ValueTuple<double, double, double> point, double angle)
        {
            // Converts to polar form, adds the angle, scales the length by 10 and the area by 100;
            // for example, (3, 4, 2) at angle 0 becomes (30, 40, 200).
            double l = Math.Sqrt(point.Item1 * point.Item1 + point.Item2 * point.Item2);
            double r = Math.Atan2(point.Item2, point.Item1);
            r += angle;
            return (10 * l * Math.Cos(r), 10 * l * Math.Sin(r), point.Item3 * 100);
        }

        private void MenuExportCeDu_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = StringDecoder.GetString(994819179);
            dialog.AddExtension = true;

            dialog.CheckPathExists = true;

            // Value is false when the dialog is cancelled, and nothing is written then.
            if (dialog.ShowDialog().Value)
            {
                try
                {
                    var file = new FileInfo(dialog.FileName);
                    var filters = new CodeFilters(PrilaFens.WinMain.MBuilding, EtabsVersion.Etabs2016, file.FullName, false, true, null, true, null);

                    // The file is written only when at least one cell has been imported; otherwise
                    // the dialog closes without writing anything.
                    if (filters.GetCells().Any(report => report.IsImported))
                    {
                        using (var writer = new StreamWriter(file.FullName))
                        {
                            writer.WriteLine(StringDecoder.GetString(994819081));
                            writer.WriteLine();
                            writer.WriteLine(StringDecoder.GetString(994819135));
                            writer.WriteLine();
                            writer.WriteLine(StringDecoder.GetString(994819963));
                            writer.WriteLine(StringDecoder.GetString(994819865) + PrilaFens.WinMain.winMainThis.Version + StringDecoder.GetString(994820066));
                            writer.WriteLine(StringDecoder.GetString(994820007));
                            writer.WriteLine(StringDecoder.GetString(994819597));
                            writer.WriteLine();
                            writer.WriteLine(StringDecoder.GetString(994819603));
                            writer.WriteLine(StringDecoder.GetString(994819618));
                            writer.WriteLine(StringDecoder.GetString(994819822));
                            writer.WriteLine(StringDecoder.GetString(994819721));
                            writer.WriteLine(StringDecoder.GetString(994819773));
                            writer.WriteLine(StringDecoder.GetString(994804054));
                            writer.WriteLine();

                            bool warned = false;
                            foreach (var report in filters.GetCells().Where(r => r.IsImported))
                            {
                                // A non-metric report shows a message and returns at once; the
                                // using block still closes the writer, and the closing line is not
                                // written.
                                if (!report.IsMetric && !warned)
                                {
                                    MessageBox.Show(StringDecoder.GetString(994804067), StringDecoder.GetString(994804196), MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                foreach (var line in report.ReportLines)
                                {
                                    writer.WriteLine(line);
                                }
                                writer.WriteLine();


                            }
                            writer.WriteLine(StringDecoder.GetString(994804215));
                        }
                    }


                }
                catch (Exception ex)
                {
                    // Any exception from building the filters or writing the file is shown in an
                    // error dialog instead of propagating.
                    Activation.ErrorDialog.ShowError("" + ex, StringDecoder.GetString(994804124));
                }

            }

        }



        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // The three selection buttons differ only in the kind value passed to SelectByKind.
            SelectByKind((ItemKind2)4);
        }

        private void btnSelectKind_Click(object sender, RoutedEventArgs e)
        {
            SelectByKind((ItemKind2)5);
        }

        private void btnInvert_Click(object sender, RoutedEventArgs e)
        {
            SelectByKind((ItemKind2)6);
        }

        void SelectByKind(ItemKind2 kind)
        {

            // The selection is cleared first, so the result holds only the items chosen below.
            ItemList.UnselectAll();

            foreach (NamedItem3 item in ItemList.Items)
            {

                    // Only items whose check result equals false are added to the selection. The
                    // foreach cast throws if a list item is not a NamedItem3.
                    if (item.PassesLimitCheck(kind) != false) continue;
                    ItemList.SelectedItems.Add(item);
     
            }
        }


        object GetOrderNameUnused => null;

        /// <summary>
        /// Returns the number padded to three digits, a fixed separator and the name. An existing
        /// prefix is removed only when the first underscore is at index 3 and the three characters
        /// before it parse as an integer; for example, no = 7 and "012_B1" give "007" + separator +
        /// "B1", while "B12_X" keeps its whole name.
        /// </summary>
        dynamic GetOrderName(int no, string currentName)
        {
            int i = currentName.IndexOf('_');
            if (i == 3)
            {
                int number;
                if (int.TryParse(currentName.Substring(0, i),out  number))
                {
                    currentName = currentName.Substring(i + 1, currentName.Length - i - 1);
                    return no.ToString().PadLeft (3,'0')+StringDecoder.GetString(994823885) + currentName;
                }
                else
                {
                    return no.ToString().PadLeft(3, '0') + StringDecoder.GetString(994823885) + currentName;
                }
            }
            return no.ToString().PadLeft(3, '0') + StringDecoder.GetString(994823885) + currentName;
        }

        /// <summary>
        /// Removes any integer prefix before the first underscore, whatever its length, as long as
        /// the underscore is neither first nor last: "007_B1" becomes "B1", while "B_1" and "12_"
        /// are returned unchanged.
        /// </summary>
        dynamic GetOriginalName(string name)
        {
            int i = name.IndexOf('_');
            if (i > 0 && i < name.Length-1)
            {
                int number;
                if (int.TryParse(name.Substring(0, i), out number))
                {
                    name = name.Substring(i + 1, name.Length - i - 1);
                    return name;
                }
                else
                {
                    return name;
                }
            }
            return  name ;
        }


        /// <summary>
        /// Returns the value of the first design-section entry with a fixed name, so at least one
        /// such entry must exist, because FirstOrDefault yields null otherwise.
        /// </summary>
        double AreaOfUSABStress(NamedItem3 item)
        {
            var properties = PrilaFens.WinMain.MBuilding.ukf(item, NamedItem3.DesignSectionKey) as IEnumerable<NamedItem2>;

            var matches = properties.Where(e => e.Name == StringDecoder.GetString(994819526));


            return matches.FirstOrDefault().GetValue();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (ItemList.SelectedItems.Count == 0) return;
            List<ValueTuple<NamedItem3, double>> ordered = new List<(NamedItem3, double)>();
            foreach (NamedItem3 item in ItemList.SelectedItems)
            {
                // Only EvaluatorBase and Brace items are numbered; other selected items keep their
                // names.
                if (item is EvaluatorBase || item is Brace)
                {
                    ordered.Add((item, AreaOfUSABStress(item)));
                }
            }
            // Sorting is ascending by the read value, and OrderBy is stable, so equal values keep
            // their selection order; the smallest value gets 001.
            ordered = ordered.OrderBy(s => s.Item2).ToList();

            for (int j = 0; j < ordered.Count; j++)
            {
                ordered[j].Item1.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, GetOrderName(j + 1, ordered[j].Item1.ReadName()));
            }
            // The default view is refreshed so the list shows the renamed items.
            CollectionViewSource.GetDefaultView(ItemList.ItemsSource).Refresh();


        }

        private void btnRemoveOrder_Click(object sender, RoutedEventArgs e)
        {
            if (ItemList.SelectedItems.Count == 0) return;
            foreach (NamedItem3 shape in ItemList.SelectedItems)
            {
                // Each selected shape gets its name back without the numeric prefix, using
                // GetOriginalName.
                shape.SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, GetOriginalName(shape.ReadName()));
            }
            CollectionViewSource.GetDefaultView(ItemList.ItemsSource).Refresh();
        }
    }
}
