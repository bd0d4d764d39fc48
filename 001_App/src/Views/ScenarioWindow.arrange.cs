/*
 * Runs the scenario editing window. The constructor binds commands, the search box and the
 * scenario list to the palette, and subscribes to state events from the palette's CM; those events
 * lock or unlock the list and feed the details panel. Two helpers wrap scenario changes in the
 * palette's undo history. A rejected or failing change is rolled back, and a batch that succeeds
 * becomes a single undo step. The longest routine builds an axial force and moment interaction
 * curve for the selected scenario's column section and shows one direction of it as text. The
 * remaining handlers export scenarios to a text file, select scenarios by kind, and add or strip
 * numeric name prefixes through cached dynamic call sites.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Vector3D = devDept.Geometry.Vector3D;
using NameSetterSite = System.Runtime.CompilerServices.CallSite<System.Action<System.Runtime.CompilerServices.CallSite, Views.ScenarioItem, CalcerKey, bool, object>>;

namespace Views {
    public sealed partial class ScenarioWindow : Fluent.RibbonWindow, IF.AUDD {
        /// <summary>
        /// The palette passed to the constructor, also used as DataContext; it supplies CM and the
        /// undo history used by ApplyScenario_Click and RunWithPausedProject.
        /// </summary>
        private ColorPalette model;
        /// <summary>
        /// Static, so RefreshActiveProperties reaches the details panel of the most recently
        /// constructed window; it is assigned at the end of the constructor.
        /// </summary>
        private static PropertiesPanel activePanel;
        /// <summary>
        /// Dynamic call sites for the renames in NumberSelected_Click and StripNumbers_Click; each
        /// is built by CreateNameSetter on first use and then reused by every window, since the
        /// fields are static.
        /// </summary>
        private static NameSetterSite numberingSite;
        private static NameSetterSite strippingSite;
        /// <summary>
        /// Read only by ShowInfo, which hands its definition text to the item context menu.
        /// </summary>
        private AnalysisOptions infoEntry = new AnalysisOptions(new TextCodec(8, ResourceStrings.dgn(-684947124)), ResourceStrings.dgn(-684947101), ResourceStrings.dgn(-684947012), string.Empty, null);
        /// <summary>
        /// Snapshot of the list's items after the last collection change; OnItemsChanged compares
        /// the current items against it to find newly added scenarios.
        /// </summary>
        internal List<object> previousItems = new List<object>();
        internal ScenarioWindow(ColorPalette context, bool option) {
            InitializeComponent();
            openOption = option;
            ((INotifyCollectionChanged)scenarioList.Items).CollectionChanged += OnItemsChanged;
            DeleteButton.Command = BuildingDB.Commands.Scenarios.ComDelete.Delete;
            DuplicateButton.Command = BuildingDB.Commands.Scenarios.ComDuplicate.Duplicate;
            // Every OneStep button is bound to the same command instance, so they all share one
            // CanExecute state.
            OneStepButton5.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton6.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton10.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton7.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton11.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton8.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton12.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton9.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton13.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton14.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton15.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton16.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton17.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton18.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton19.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton20.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton21.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton22.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton23.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton24.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton25.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton26.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton27.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton33.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton34.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton31.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton30.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            OneStepButton28.Command = BuildingDB.Commands.Scenarios.ComOneStep.OneStep;
            StartBuildSectionButton.Command = BuildingDB.Commands.Scenarios.ComSection.StartBuildSectionMultiNew;
            StartAddSubSectionButton.Command = BuildingDB.Commands.Scenarios.ComSection.StartAddSubSection;
            model = context;
            DataContext = context;
            context.CM.__n2fd08b2a22e0cfd42bb8b4e4(this, false);
            // PickerBindings supplies both bindings: qcc for the search text and qcd for the
            // list's items.
            PickerBindings bindings = new PickerBindings(context.aejs(), null);
            searchBox.SetBinding(TextBox.TextProperty, bindings.qcc());
            scenarioList.SetBinding(ItemsControl.ItemsSourceProperty, bindings.qcd());
            // The properties panel shows CM itself, while the details and secondary panels follow
            // the list selection through ScenarioList_SelectionChanged.
            propertiesPanel.DataContext = context.CM;
            // On each state event from CM, the items carried in args.rtq decide three things:
            // whether the list is locked, what wzo receives and what wzb holds.
            WeakEventManager<IF.IPropertyEntryList, StateArgs>.AddHandler(context.CM, ResourceStrings.dgn(-684922718), (object sender, StateArgs args) => {
                // While any item reports DrawingMode.Draw, the list and the secondary panel are
                // disabled; the first event without such an item enables them again.
                if (args.rtq.Where((IF.IPropertyItem i) => i is IF.BCPPIM item && item.__nb8161549b57e4b1d3ff51c7e() is DrawingMode mode && mode == DrawingMode.Draw).Any()) {
                    scenarioList.IsEnabled = false;
                    secondaryPropertiesPanel.IsEnabled = false;
                }
                else {
                    scenarioList.IsEnabled = true;
                    secondaryPropertiesPanel.IsEnabled = true;
                }
                // The first BCPPISSP item goes to wzo; when there is none, null is passed so the
                // panel does not keep an earlier item.
                if (args.rtq.Where((IF.IPropertyItem i) => i is IF.BCPPISSP).Any()) {
                    detailsPanel.wzo(args.rtq.Where((IF.IPropertyItem i) => i is IF.BCPPISSP).First() as IF.BCPPISSP);
                }
                else {
                    detailsPanel.wzo(null);
                }
                // Matches items whose section is the panel's current wzj; the cast to BCPUGP holds
                // because IsActiveSectionItem only accepts BCPUGP items.
                if (args.rtq.Where(IsActiveSection).Any()) {
                    detailsPanel.wzb = (IF.BCPUGP)args.rtq.Where(IsActiveSectionItem).First();
                }
                else {
                    detailsPanel.wzb = null;
                }
            });
            // Resets the multi-selection wrapper, if one was built, when the window closes, just
            // as a selection change does before replacing it.
            Closing += (object sender, System.ComponentModel.CancelEventArgs args) => {
                if (multiSelection != null) {
                    ((IF.IResettable)multiSelection).__n85b07b7a8616cea19e1c5e68();
                }
            };
            // Both panels start empty until the first selection change gives them a scenario.
            detailsPanel.DataContext = null;
            secondaryPropertiesPanel.DataContext = null;
            // A second subscription to the same CM event lets the details panel handle it
            // directly, in addition to the lambda above.
            WeakEventManager<IF.IPropertyEntryList, StateArgs>.AddHandler(context.CM, ResourceStrings.dgn(-684922718), detailsPanel.wzq);
            activePanel = detailsPanel;
        }
        /// <summary>
        /// Forwards to the panel stored by the last constructed window; activePanel is null until a
        /// window has been constructed.
        /// </summary>
        internal static void RefreshActiveProperties(ISectionOverlay item) {
            activePanel.wzm(item);
        }
        /// <summary>
        /// Uses a set difference against the previous snapshot: when exactly one new item appears,
        /// it becomes the selection, while removals or several additions leave the selection as it
        /// is. The snapshot is refreshed on every change.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            IEnumerable<object> added = scenarioList.ItemsSource.Cast<object>().Except(previousItems);
            if (added.Count() == 1) {
                scenarioList.SelectedItem = added.First();
            }
            previousItems = new List<object>(scenarioList.ItemsSource.Cast<object>());
        }
        /// <summary>
        /// Sets IsAccepted before closing, so the IF.AUDD query reports the dialog as accepted.
        /// </summary>
        private void Accept_Click(object sender, RoutedEventArgs e) {
            IsAccepted = true;
            this.Close();
        }
        /// <summary>
        /// Remembers the applied-step count first. If pgn returns false, passing null when the
        /// selection is not a ScenarioItem, the history is cut back to that count so steps added
        /// during the attempt are dropped; the history is committed in either case.
        /// </summary>
        private void ApplyScenario_Click(object sender, RoutedEventArgs e) {
            int index = model.GetHistory().GetAppliedStepCount();
            if (!model.CM.pgn(scenarioList.SelectedItem as ScenarioItem)) {
                model.GetHistory().TruncateAndMoveTo(index);
            }
            model.GetHistory().Commit();
        }
        /// <summary>
        /// Runs action as one undoable unit: CM is notified, the properties panel is paused and a
        /// history snapshot is taken. If action returns false or throws, the snapshot is restored
        /// and the exception is swallowed. Steps that remain are then collapsed into one step named
        /// description; for example, three steps applied after index 10 become a single step after
        /// 10.
        /// </summary>
        internal void RunWithPausedProject(string description, Func<bool> action) {
            // Called once before the action and once after it, so the two calls bracket the
            // action.
            model.CM.__n40556a3b8980b66a80202145();
            propertiesPanel.DoPause();
            int index = model.GetHistory().GetAppliedStepCount();
            SavedPosition saved = model.GetHistory().TakeSnapshot();
            try {
                if (!action()) {
                    model.GetHistory().RestoreSnapshot(saved);
                }
            }
            catch {
                model.GetHistory().RestoreSnapshot(saved);
            }
            // The commit comes before the step count is compared, so Collapse works on the steps
            // the action actually left.
            model.GetHistory().Commit(index);
            model.CM.__n40556a3b8980b66a80202145();
            propertiesPanel.DoUnPause();
            if (model.GetHistory().GetAppliedStepCount() > index) {
                model.GetHistory().Collapse(index);
                model.GetHistory().AddStopPoint(description);
            }
        }
        /// <summary>
        /// Builds an interaction curve for the selected scenario. Concrete outlines come from
        /// CalculatedColumn members, and bar positions and areas come from the reinforcement
        /// patterns. The section is turned to 24 directions (0° to 345° in 15° steps). For each
        /// direction, a strain search finds axial force and moments at 20 evenly spaced force
        /// targets between full compression and full tension. Only the 30° curve is reported.
        /// </summary>
        private void ShowInteractionDiagram(object sender, RoutedEventArgs e) {
            ScenarioItem item = scenarioList.SelectedItem as ScenarioItem;
            if (item == null) {
                return;
            }
            // Each bar is (x, y, area) with area = πd²/4; for example, d = 20 gives about 314.16.
            List<(double, double, double)> bars = new List<(double, double, double)>();
            // Multiplies each strength and modulus read below.
            double unitFactor = 0.0980665;
            string report = string.Empty;
            // Number of equal slices between maximum compression and maximum tension; the loop
            // visits steps 1 to 20, so with the two end points each curve has 22 points.
            double steps = 21;
            double concreteStrength = 0;
            double steelStrength = 0;
            double steelModulus = 0;
            bool spiral = false;
            List<Region> regions = new List<Region>();
            IEnumerable<IF.BDSSM> members = PrilaFens.WinMain.MBuilding.ApplyConversions(item, ScenarioItem.arty);
            if (members != null) {
                IEnumerable<IF.BDSSM> concreteMembers = members.Where(member => member.__n591138788bfd6b1a27ba7875() is CalculatedColumn);
                IEnumerable<Region> sectionOutlines = concreteMembers.SelectMany(member => member.__n26c0b4809700a4f9626de6ed());
                // Without any CalculatedColumn outline the method returns; concrete strength is
                // read from the first such member only.
                if (sectionOutlines.Count() == 0) {
                    return;
                }
                regions.AddRange(sectionOutlines);
                concreteStrength = unitFactor * PrilaFens.WinMain.MBuilding.ApplyConversions(concreteMembers.First().__n591138788bfd6b1a27ba7875(), CalculatedColumn.avow);
            }
            SectionPoint lastBar = null;
            IEnumerable<IF.BDSRRIS> patterns = PrilaFens.WinMain.MBuilding.ApplyConversions(item, ScenarioItem.artz);
            if (patterns != null) {
                foreach (IF.BDSRRIS pattern in patterns) {
                    // A Single pattern is one bar at awka[0].
                    if (pattern != null && pattern.__n86da14a501d48af691c972b0().dje_zRY7Q8XYL7MZBCKZ_ejd == PatternKind.Single) {
                        Point2D position = (Point2D)pattern.awka[0];
                        double diameter = pattern.__ncd39031ec5399beda4f14c83().GetDiameter();
                        bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                        lastBar = pattern.__ncd39031ec5399beda4f14c83();
                    }
                    else if (pattern != null && pattern.__n86da14a501d48af691c972b0().dje_zRY7Q8XYL7MZBCKZ_ejd == PatternKind.Rectangular) {
                        // awka[0] acts as the centre of the bar grid: the half-vectors from it to
                        // awka[1] and awka[2] are shortened by the cover, and the grid runs from
                        // the centre minus both half-vectors to the centre plus both.
                        Point2D corner = pattern.awka[0];
                        Point2D endA = pattern.awka[1];
                        Point2D endB = pattern.awka[2];
                        double countA = pattern.awka[3];
                        double countB = pattern.awka[4];
                        SectionPoint cornerBar = pattern.awka[5];
                        SectionPoint sideBar = pattern.awka[6];
                        SectionPoint tie = pattern.awka[7];
                        // Cover is the tie diameter plus half the larger of the side and corner
                        // bar diameters; for example, tie 10 with bars 16 and 20 gives 20.
                        double cover = tie.GetDiameter() + Math.Max(sideBar.GetDiameter(), cornerBar.GetDiameter()) / 2;
                        Segment2D sideA = new Segment2D(corner, endA);
                        // PointAt with (L - cover)/L moves the end back toward awka[0] by exactly
                        // the cover.
                        endA = sideA.PointAt((sideA.Length - cover) / sideA.Length);
                        Segment2D sideB = new Segment2D(corner, endB);
                        endB = sideB.PointAt((sideB.Length - cover) / sideB.Length);
                        Point2D origin = new Point2D(corner.X - (endA.X - corner.X) - (endB.X - corner.X), corner.Y - (endA.Y - corner.Y) - (endB.Y - corner.Y));
                        // The spacing spreads twice the half-vector over count - 1 gaps; for
                        // example, a half-vector of 100 with 4 bars gives 66.7, so the bars sit at
                        // -100, -33.3, 33.3 and 100 from the centre.
                        double stepAX = 2 * (endA.X - corner.X) / (countA - 1);
                        double stepAY = 2 * (endA.Y - corner.Y) / (countA - 1);
                        double stepBX = 2 * (endB.X - corner.X) / (countB - 1);
                        double stepBY = 2 * (endB.Y - corner.Y) / (countB - 1);
                        for (int i = 0; i < countA; i++) {
                            for (int j = 0; j < countB; j++) {
                                Point2D position = new Point2D(origin.X + i * stepAX + j * stepBX, origin.Y + i * stepAY + j * stepBY);
                                // Only the perimeter is filled: corners use awka[5], other edge
                                // positions use awka[6], and interior positions are skipped.
                                bool onEdgeA = i == 0 || i == countA - 1;
                                bool onEdgeB = j == 0 || j == countB - 1;
                                SectionPoint bar;
                                if (onEdgeA && onEdgeB) {
                                    bar = pattern.awka[5];
                                }
                                else if (!onEdgeA && !onEdgeB) {
                                    continue;
                                }
                                else {
                                    bar = pattern.awka[6];
                                }
                                double diameter = bar.GetDiameter();
                                bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                                lastBar = bar;
                            }
                        }
                    }
                    else if (pattern != null && pattern.__n86da14a501d48af691c972b0().dje_zRY7Q8XYL7MZBCKZ_ejd == PatternKind.Circular) {
                        // Bars lie on a circle inset from awka[1] by the tie diameter plus half
                        // the bar diameter, at equal angles of 2π/count starting from +x; for
                        // example, count 8 places one bar every 45°.
                        Point2D center = pattern.awka[0];
                        Point2D edge = pattern.awka[1];
                        double count = pattern.awka[2];
                        SectionPoint bar = pattern.awka[3];
                        SectionPoint tie = pattern.awka[4];
                        double offset = tie.GetDiameter() + bar.GetDiameter() / 2;
                        double radius = edge.DistanceTo(center) - offset;
                        for (int k = 0; k < count; k++) {
                            Point2D position = new Point2D(center.X + radius * Math.Cos(k * Math.PI * 2 / count), center.Y + radius * Math.Sin(k * Math.PI * 2 / count));
                            double diameter = bar.GetDiameter();
                            bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                            lastBar = bar;
                        }
                    }
                    else if (pattern != null && pattern.__n86da14a501d48af691c972b0().dje_zRY7Q8XYL7MZBCKZ_ejd == PatternKind.Line) {
                        // Places count positions evenly from start to end inclusive. The first and
                        // last are kept only when includeEnds is true, since && binds tighter than
                        // ||; for example, count 5 without ends gives 3 bars.
                        Point2D start = pattern.awka[0];
                        Point2D end = pattern.awka[1];
                        double count = pattern.awka[2];
                        bool includeEnds = pattern.awka[3];
                        SectionPoint bar = pattern.awka[4];
                        double stepX = (end.X - start.X) / (count - 1);
                        double stepY = (end.Y - start.Y) / (count - 1);
                        for (int k = 0; k < count; k++) {
                            if (k != 0 && k != count - 1 || includeEnds) {
                                Point2D position = new Point2D(start.X + k * stepX, start.Y + k * stepY);
                                double diameter = bar.GetDiameter();
                                bars.Add((position.X, position.Y, Math.PI * diameter * diameter / 4));
                                lastBar = bar;
                            }
                        }
                    }
                }
            }
            // With no bars the method returns without showing anything.
            if (bars.Count == 0) {
                return;
            }
            // Yield strength and modulus are read from the last bar placed, so the whole section
            // uses one steel value.
            if (lastBar != null && steelStrength == 0) {
                steelStrength = unitFactor * PrilaFens.WinMain.MBuilding.ApplyConversions(lastBar, SectionPoint.Operator, dje_z8MYPAUNNFEYQ3KBXQFEXFEQVUZERTM2NVQ32CJDU_ejd.aicu);
                steelModulus = unitFactor * PrilaFens.WinMain.MBuilding.ApplyConversions(lastBar, SectionPoint.Operator, EntryKinds.aghy);
            }
            // alpha and beta stay at 0.85 up to strength 28. Above 28, beta drops by 0.05 per 7
            // units, floored at 0.65 (42 gives 0.75). Above 55, alpha also drops by 0.022 per 7
            // units, floored at 0.7 (69 gives 0.806).
            double alpha = 0.85;
            double beta = 0.85;
            if (concreteStrength > 28) {
                alpha = 0.85;
                beta = Math.Max(0.65, 0.85 - 0.05 * (concreteStrength - 28) / 7);
            }
            if (concreteStrength > 55) {
                alpha = Math.Max(0.7, 0.85 - 0.022 * (concreteStrength - 55) / 7);
                beta = Math.Max(0.65, 0.85 - 0.05 * (concreteStrength - 28) / 7);
            }
            // Yield strain is strength over modulus, for example 400/200000 = 0.002; it sets the
            // elastic stress slope and the phi transition.
            double yieldStrain = steelStrength / steelModulus;
            Dictionary<double, List<(double, double, double)>> curves = new Dictionary<double, List<(double, double, double)>>();
            for (double angleDegrees = 0; angleDegrees < 360; angleDegrees += 15) {
                // The direction is measured so that 0° maps to a rotation of +90°; bars and
                // outlines are both rotated by this angle.
                double angle = (90 - angleDegrees) * Math.PI / 180;
                // RotatePoint scales coordinates by 10 and areas by 100, matching Scale(10) on the
                // outlines; sorting by x puts the bar farthest from the compressed edge last.
                List<(double, double, double)> rotatedBars = bars.Select(bar => RotatePoint(bar, angle)).OrderBy(bar => bar.Item1).ToList();
                List<Region> rotatedOutlines = new List<Region>();
                foreach (Region region in regions.ToArray()) {
                    Region copy = (Region)region.Clone();
                    copy.Scale(10);
                    copy.Rotate(angle, Vector3D.AxisZ);
                    rotatedOutlines.Add(copy);
                }
                // Shifting outlines and bars left by the minimum x puts the compressed edge at x =
                // 0, where the stress block starts; farX - offsetX is the section depth in this
                // direction.
                double offsetX = rotatedOutlines.SelectMany(region => region.GetPointsForBb()).Select(point => point.X).Min();
                double farX = rotatedOutlines.SelectMany(region => region.GetPointsForBb()).Select(point => point.X).Max();
                foreach (Region region in rotatedOutlines) {
                    region.Translate(-offsetX, 0, 0);
                }
                rotatedBars = rotatedBars.Select(bar => (bar.Item1 - offsetX, bar.Item2, bar.Item3)).ToList();
                double steelArea = rotatedBars.Sum(bar => bar.Item3);
                double limit = 1e6;
                double bottom = limit;
                double top = -limit;
                double left = limit;
                double right = -limit;
                double firstMoment = 0;
                double secondMoment = 0;
                double thirdMoment = 0;
                double fourthMoment = 0;
                (double, double, double) gross = ColorPalette.aeih(rotatedOutlines, ref left, ref bottom, ref right, ref top, 0, ref thirdMoment, ref firstMoment, ref fourthMoment, ref secondMoment);
                double grossArea = gross.Item1;
                double centroidX = gross.Item2;
                double centroidY = gross.Item3;
                double phiMax = 0.9;
                // phiMax of 0.9 applies toward tension; phiMin is 0.75 when spiral is set and 0.65
                // otherwise.
                double phiMin = spiral ? 0.75 : 0.65;
                double phi = phiMin;
                // The top of the curve is phiMin times (alpha·strength on the net concrete area
                // plus steel strength on the bar area); the first point is capped at
                // compressionLimit, which is 0.8 of this (0.85 with spiral).
                double maxCompression = phiMin * (alpha * concreteStrength * (grossArea - steelArea) + steelArea * steelStrength);
                // Pure tension is negative: every bar at yield, times 0.9.
                double maxTension = -phiMax * rotatedBars.Sum(bar => bar.Item3 * steelStrength);
                double compressionLimit = (spiral ? 0.85 : 0.8) * maxCompression;
                // depth is the x of the farthest bar. strain starts at -0.003 and only rises,
                // carried over between targets so each search resumes where the previous one
                // stopped.
                double depth = rotatedBars.Last().Item1;
                double strain = -0.003;
                double strainStep = 1e-05;
                curves[angleDegrees] = new List<(double, double, double)>();
                curves[angleDegrees].Add((Math.Min(maxCompression, compressionLimit), 0, 0));
                double sectionDepth = farX - offsetX;
                for (int step = 1; step < steps; step++) {
                    // Targets descend linearly; for example, maxCompression 1000 and maxTension
                    // -400 give a step 1 target of 1000 - 1400/21 ≈ 933.3.
                    double target = maxCompression - step * (maxCompression - maxTension) / steps;
                    double axial = 0;
                    double momentX = 0;
                    double momentY = 0;
                    // Raises the farthest-bar strain, growing the increment by 1.2 on each try,
                    // until the axial force is at or below the target; the increment is halved
                    // after each found point so the next search starts finer.
                    while (true) {
                        strain += strainStep;
                        // Between yieldStrain and 0.003 + yieldStrain, phi rises linearly toward
                        // 0.9; for example, yieldStrain 0.002 and strain 0.0035 give 0.65 +
                        // 0.25·0.5 = 0.775.
                        if (strain < yieldStrain) {
                            phi = phiMin;
                        }
                        else if (strain > 0.003 + yieldStrain) {
                            phi = phiMax;
                        }
                        else {
                            phi = spiral ? 0.75 + 0.15 * (strain - yieldStrain) / 0.003 : 0.65 + 0.25 * (strain - yieldStrain) / 0.003;
                        }
                        // Both branches reduce to 0.003·depth/(strain + 0.003): strain 0.003 gives
                        // depth/2, strain -0.001 gives 1.5·depth, and the value grows without
                        // bound as strain nears -0.003.
                        double neutralAxis = strain <= 0 ? depth - strain * depth / (0.003 + strain) : 0.003 * depth / (strain + 0.003);
                        // Block depth is beta times the neutral-axis depth, capped at the section
                        // depth.
                        double blockDepth = beta * neutralAxis;
                        if (blockDepth > sectionDepth) {
                            blockDepth = sectionDepth;
                        }
                        axial = 0;
                        momentX = 0;
                        momentY = 0;
                        // Bar area inside the block is subtracted from the concrete area so it is
                        // not counted twice.
                        double steelInBlock = rotatedBars.Where(bar => bar.Item1 < blockDepth).Sum(bar => bar.Item3);
                        // A tall rectangle shifted by half its width covers x from 0 to
                        // blockDepth; after clipping against the outlines, its area and centroid
                        // give the concrete force and its lever arm to the gross centroid.
                        Region block = Region.CreateRectangle(blockDepth, 10000, true);
                        block.Translate(blockDepth / 2, 0, 0);
                        (double, double, double) compressed = ColorPalette.aeih(ColorPalette.aeib(new Region[] { block }, rotatedOutlines, 1, true), ref left, ref bottom, ref right, ref top, 0, ref thirdMoment, ref firstMoment, ref fourthMoment, ref secondMoment);
                        axial += phi * alpha * concreteStrength * (compressed.Item1 - steelInBlock);
                        momentX += phi * (alpha * concreteStrength * (compressed.Item1 - steelInBlock)) * (centroidX - compressed.Item2);
                        momentY += phi * (alpha * concreteStrength * (compressed.Item1 - steelInBlock)) * (centroidY - compressed.Item3);
                        for (int k = 0; k < rotatedBars.Count; k++) {
                            // Strain varies linearly: -0.003 at x = 0, zero at the neutral axis,
                            // positive (tension) beyond it. Stress is linear up to yield and
                            // capped at ±strength, and tension reduces the axial force.
                            double barStrain = 0.003 * rotatedBars[k].Item1 / neutralAxis - 0.003;
                            double stress = 0;
                            if (barStrain >= 0) {
                                stress = barStrain > yieldStrain ? steelStrength : barStrain * steelStrength / yieldStrain;
                            }
                            else {
                                stress = barStrain < -yieldStrain ? -steelStrength : barStrain * steelStrength / yieldStrain;
                            }
                            axial -= phi * stress * rotatedBars[k].Item3;
                            momentX += phi * stress * rotatedBars[k].Item3 * (rotatedBars[k].Item1 - centroidX);
                            momentY += phi * stress * rotatedBars[k].Item3 * (rotatedBars[k].Item2 - centroidY);
                        }
                        if (!(axial > target)) {
                            break;
                        }
                        strainStep *= 1.2;
                    }
                    strainStep *= 0.5;
                    // Each point's force is capped at compressionLimit, and the moments are turned
                    // back into the unrotated axes.
                    double force = Math.Min(axial, compressionLimit);
                    double momentA = momentX * Math.Cos(angle) + momentY * Math.Sin(angle);
                    double momentB = -momentY * Math.Cos(angle) + momentX * Math.Sin(angle);
                    curves[angleDegrees].Add((force, momentA, momentB));
                }
                curves[angleDegrees].Add((Math.Min(maxTension, compressionLimit), 0, 0));
            }
            // Reports the 30° curve only, one line per point: force divided by 1000 and both
            // moments divided by 10⁶, each rounded to a whole number.
            foreach ((double, double, double) point in curves[30]) {
                report = report + Math.Round(point.Item1 * 0.001, 0).ToString() + ResourceStrings.dgn(-684928605) + Math.Round(point.Item2 * 1e-06, 0).ToString() + ResourceStrings.dgn(-684928605) + Math.Round(point.Item3 * 1e-06, 0).ToString() + ResourceStrings.dgn(-684925010);
            }
            new InfoDialog() { xkp = { Text = report }, Owner = this }.ShowDialog();
        }
        /// <summary>
        /// Rotates (x, y) about the origin by angle through polar form, scaling lengths by 10 and
        /// area by 100; for example, (1, 0, 2) at π/2 gives about (0, 10, 200).
        /// </summary>
        private (double, double, double) RotatePoint((double, double, double) bar, double angle) {
            double radius = Math.Sqrt(bar.Item1 * bar.Item1 + bar.Item2 * bar.Item2);
            double theta = Math.Atan2(bar.Item2, bar.Item1);
            theta += angle;
            return (10 * radius * Math.Cos(theta), 10 * radius * Math.Sin(theta), bar.Item3 * 100);
        }
        /// <summary>
        /// After a path is chosen, an exporter is built for it. When any entry has sin set, the
        /// file is rewritten with fixed header lines including the version, then each such entry's
        /// sio lines followed by a blank line, then a closing line. Exceptions are passed to
        /// ErrorReporter.xxd.
        /// </summary>
        private void ExportScenarios_Click(object sender, RoutedEventArgs e) {
            SaveFileDialog dialog = new SaveFileDialog() {
                Filter = ResourceStrings.dgn(-684946948),
                AddExtension = true,
                CheckPathExists = true
            };
            if ((bool)dialog.ShowDialog()) {
                try {
                    FileInfo file = new FileInfo(dialog.FileName);
                    mw exporter = new mw(PrilaFens.WinMain.MBuilding, BuildingDB.DB.EtabsVersion.Etabs2016, file.FullName, false, true, null, true, null);
                    if (exporter.hnk().Any((asp entry) => entry.sin)) {
                        using (StreamWriter writer = new StreamWriter(file.FullName)) {
                            writer.WriteLine(ResourceStrings.dgn(-684945890));
                            writer.WriteLine();
                            writer.WriteLine(ResourceStrings.dgn(-684945872));
                            writer.WriteLine();
                            writer.WriteLine(ResourceStrings.dgn(-684945684));
                            writer.WriteLine(ResourceStrings.dgn(-684945650) + PrilaFens.WinMain.winMainThis.Version + ResourceStrings.dgn(-684945547));
                            writer.WriteLine(ResourceStrings.dgn(-684945480));
                            writer.WriteLine(ResourceStrings.dgn(-684945438));
                            writer.WriteLine();
                            writer.WriteLine(ResourceStrings.dgn(-684946428));
                            writer.WriteLine(ResourceStrings.dgn(-684946379));
                            writer.WriteLine(ResourceStrings.dgn(-684946367));
                            writer.WriteLine(ResourceStrings.dgn(-684946274));
                            writer.WriteLine(ResourceStrings.dgn(-684946254));
                            writer.WriteLine(ResourceStrings.dgn(-684946231));
                            writer.WriteLine();
                            bool warned = false;
                            foreach (asp entry in exporter.hnk().Where((asp candidate) => candidate.sin)) {
                                // At the first entry whose sip is false, a message is shown and
                                // the method returns; the using block still disposes the writer,
                                // so the file keeps what was written up to that point.
                                if (!entry.sip && !warned) {
                                    MessageBox.Show(ResourceStrings.dgn(-684946188), ResourceStrings.dgn(-684946053), MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                foreach (string line in entry.sio) {
                                    writer.WriteLine(line);
                                }
                                writer.WriteLine();
                            }
                            writer.WriteLine(ResourceStrings.dgn(-684946072));
                        }
                    }
                }
                catch (Exception ex) {
                    ErrorReporter.xxd(ex.ToString(), ResourceStrings.dgn(-684946029));
                }
            }
        }
        private void SelectExceptAnalysis_Click(object sender, RoutedEventArgs e) {
            SelectAllExcept(ScenarioKind.Analysis);
        }
        private void SelectExceptDesign_Click(object sender, RoutedEventArgs e) {
            SelectAllExcept(ScenarioKind.Design);
        }
        private void SelectExceptDetailing_Click(object sender, RoutedEventArgs e) {
            SelectAllExcept(ScenarioKind.Detailing);
        }
        /// <summary>
        /// Clears the selection, then selects every scenario for which aruy(kind) is false; the
        /// three handlers above pass Analysis, Design or Detailing.
        /// </summary>
        private void SelectAllExcept(ScenarioKind kind) {
            scenarioList.UnselectAll();
            foreach (ScenarioItem scenario in scenarioList.Items) {
                if (!scenario.aruy(kind)) {
                    scenarioList.SelectedItems.Add(scenario);
                }
            }
        }
        /// <summary>
        /// Numbers the selected scenarios of the two accepted types from 1, in ascending
        /// GetOrderValue order, and ignores other types. Names are written through the cached call
        /// site with ItemCountKey and false, then the view is refreshed so the new names show.
        /// </summary>
        private void NumberSelected_Click(object sender, RoutedEventArgs e) {
            if (scenarioList.SelectedItems.Count == 0) {
                return;
            }
            List<(ScenarioItem, double)> ordered = new List<(ScenarioItem, double)>();
            foreach (ScenarioItem scenario in scenarioList.SelectedItems) {
                if (scenario is dje_z4U6736UFT8TYMZA6ART3VSBBX9WH7632WQ_ejd || scenario is dje_z3BSKNJHQ2DWAFJSJV9LBPR7MVMN44G2TAFP4LA8M_ejd) {
                    ordered.Add((scenario, GetOrderValue(scenario)));
                }
            }
            ordered = ordered.OrderBy((entry) => entry.Item2).ToList();
            for (int index = 0; index < ordered.Count; index++) {
                if (numberingSite == null) {
                    numberingSite = CreateNameSetter(ResourceStrings.dgn(-684946008));
                }
                numberingSite.Target(numberingSite, ordered[index].Item1, CalculationItem.ItemCountKey, false, AddNumber(index + 1, ordered[index].Item1.ReadName()));
            }
            CollectionViewSource.GetDefaultView(scenarioList.ItemsSource).Refresh();
        }
        /// <summary>
        /// Removes a leading integer prefix from each selected scenario's name; names without such
        /// a prefix are written back unchanged.
        /// </summary>
        private void StripNumbers_Click(object sender, RoutedEventArgs e) {
            if (scenarioList.SelectedItems.Count == 0) {
                return;
            }
            foreach (ScenarioItem scenario in scenarioList.SelectedItems) {
                if (strippingSite == null) {
                    strippingSite = CreateNameSetter(ResourceStrings.dgn(-684945965));
                }
                strippingSite.Target(strippingSite, scenario, CalculationItem.ItemCountKey, false, RemoveNumber(scenario.ReadName()));
            }
            CollectionViewSource.GetDefaultView(scenarioList.ItemsSource).Refresh();
        }
        /// <summary>
        /// Builds a call site that invokes memberName and discards the result. Of its four
        /// arguments, the scenario and the key use compile-time types, false is a constant and the
        /// new name is bound at run time.
        /// </summary>
        private static NameSetterSite CreateNameSetter(string memberName) {
            return NameSetterSite.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, memberName, null, typeof(ScenarioWindow), new CSharpArgumentInfo[] {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            }));
        }
        /// <summary>
        /// Pads number to three digits and puts it before the separator string and the name. A name
        /// that already starts with a three-character integer and '_' loses that prefix first; for
        /// example, 7 with 012_Beam gives 007, the separator, then Beam. Numbers above 999 keep all
        /// their digits.
        /// </summary>
        private object AddNumber(int number, string name) {
            int separator = name.IndexOf('_');
            if (separator == 3) {
                if (int.TryParse(name.Substring(0, separator), out _)) {
                    name = name.Substring(separator + 1, name.Length - separator - 1);
                    return number.ToString().PadLeft(3, '0') + ResourceStrings.dgn(-684920367) + name;
                }
            }
            return number.ToString().PadLeft(3, '0') + ResourceStrings.dgn(-684920367) + name;
        }
        /// <summary>
        /// Drops the text up to the first '_' when that text parses as an integer and the
        /// underscore is neither first nor last; for example, 05_Col gives Col, while _Col, 12_ and
        /// A1_Col come back unchanged.
        /// </summary>
        private object RemoveNumber(string name) {
            int separator = name.IndexOf('_');
            if (separator <= 0 || separator >= name.Length - 1) {
                return name;
            }
            int number;
            if (int.TryParse(name.Substring(0, separator), out number)) {
                name = name.Substring(separator + 1, name.Length - separator - 1);
                return name;
            }
            return name;
        }
        /// <summary>
        /// Reads the scenario's NamedItem list, takes the first entry with a fixed name and returns
        /// its ahvy value, which NumberSelected_Click sorts by.
        /// </summary>
        private double GetOrderValue(ScenarioItem scenario) {
            return (PrilaFens.WinMain.MBuilding.ApplyConversions(scenario, ScenarioItem.arug) as IEnumerable<NamedItem>).Where((NamedItem entry) => entry.Name == ResourceStrings.dgn(-684947111)).FirstOrDefault().ahvy();
        }
    }
}
