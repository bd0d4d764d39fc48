/*
 * Part of the main ribbon window: the repair command, help-line and render-mode pickers, a
 * clipping-plane button and named selection sets. Repair snaps attachment points of active section
 * members and frames that lie within CheckModel_Tol of one another into one anchor each. It then
 * links anchors along frame, element and section edges, chains line shapes near each pivot, and
 * moves every hosted entity onto its anchor's pivot before recording one undoable change.
 * Selection sets live both in listSelectionDataSet and as serialized files under the common
 * application-data folder, and save and delete keep the two in step.
 */
using static BuildingDB.Commands.Scenarios.ComOneStep;
using devDept.Geometry;
using Fluent;
using App.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        private void btn_UpdateGridLines(object sender, RoutedEventArgs e)
        {

        }
        void UpdateGridLines()
        {
        
        }
        private void btn_DoRepairModel_Click(object sender, RoutedEventArgs e)
        {
            // The snap distance is set to the same tolerance used below to merge points, so
            // geometry built during repair matches points with that tolerance too.
            GeometryBase.SnapDistance = CheckModel_Tol;
            List<Point3D> output_Points = [];

            foreach (ConnectionNode gl in MBuilding.GetAllItemsWithChildren().Where(b => ((b as StructuralMember)!.GetStartIndex() == 0) || ((b as StructuralMember)!.GetEndIndex() == 0)).ToArray())
            {
                if (gl.IsFirstLinked() || gl.IsSecondLinked() || gl.IsMiddleLinked() ||
                    gl.IsThirdLinked() || gl.IsFourthLinked() || gl.IsFifthLinked())
                    output_Points.Add(gl.GetLocation());
            }

            // A frame set aside is one whose validation flag is set (the storey's own lists leave such members out the same way,
            // FrameAnalysis.GetCurveItems: !GetValidationFlag()).
            List<FramePlanItem> wLines = [];
            // Only frames whose validation flag is clear are collected, so flagged frames get no
            // edges and none of their keys reach Sections.
            foreach (var los in MBuilding.GetAllItemsWithChildren().Where(b => b is FramePlanItem && !(b as FramePlanItem)!.GetValidationFlag()).ToArray())
            {
                wLines.Add(los as FramePlanItem);
            }

            List<DynamicValue> gridLines = [];
            foreach (var los in MBuilding.GetAllItemsWithChildren().Where(b => b is DynamicValue && ((b as DynamicValue)!.IsCapped() && (b as DynamicValue)!.GetFinish().IsActive())).ToArray())
            {
                gridLines.Add(los as DynamicValue);
            }
            List<DynamicValue> ElemLines = [];
            // Element lines are capped members whose primary key is an EntityRelation; the
            // uncapped ones with such a key are gathered as sections next.
            foreach (var los in MBuilding.GetAllItemsWithChildren().Where(b => { return b is DynamicValue && (b as DynamicValue)!.IsCapped() && (b as DynamicValue)!.GetPrimaryKey() is EntityRelation; }).ToArray())
            {
                ElemLines.Add(los as DynamicValue);
            }
           
            List<DynamicValue> secs = [];
            foreach (var los in MBuilding.GetAllItemsWithChildren().Where(b => b is DynamicValue && !(b as DynamicValue)!.IsCapped() && (b as DynamicValue)!.GetPrimaryKey() is EntityRelation).ToArray())
            {
                secs.Add(los as DynamicValue);
            }

            // Sections is the distinct set of primary keys from capped elements with an active
            // finish plus every collected frame; attachments are looked up only for these keys.
            var Sections = ElemLines.Where(b => b.IsCapped() && b.GetFinish().IsActive()).Cast<StructuralMember>()
                .Concat(wLines.Where(b => b is FramePlanItem))
                .Select(b => b.GetPrimaryKey()).Distinct().ToArray();

            // Each attachment is a (point, PlacementCalcer, flag) tuple, and every item in the
            // building is asked for its attachments to the chosen keys.
            var outputvalues = MBuilding.GetAllItemsWithChildren().SelectMany(a => a.GetAttachments(Sections)).ToArray();

            // Groups attachments by plan position: each key is the XY of the first point of its
            // group, and later points join the nearest key within CheckModel_Tol.
            Dictionary<(double, double), HashSet<(Point3D, PlacementCalcer, bool)>> proc = new Dictionary<(double, double), HashSet<(Point3D, PlacementCalcer, bool)>>();
            foreach (var output in outputvalues)
            {
                var blah = (output.Item1.X, output.Item1.Y);
                // An exact XY match joins that group at once; HashSet drops a tuple that is
                // already present.
                if (proc.TryGetValue(blah, out var z))
                {
                    z.Add(output);
                }
                else
                {
                    // The leading 1 marks a real hit: with no keys FirstOrDefault gives a default
                    // tuple whose first item is 0. With tolerance 0.01 and key (0,0), point
                    // (0.005,0) is 0.005 away and joins it, while (0.02,0) starts a new key.
                    var c = proc.Keys.Select(b => (1, b, Dist(b, (blah.Item1, blah.Item2)))).OrderBy(b => b.Item3).FirstOrDefault();
                    // Distance is measured to the group's key only, so a group can hold points up
                    // to the tolerance from its first point but more than that from each other.
                    if (c.Item1 == 1 && c.Item3 < CheckModel_Tol)
                    {
                        proc[c.b].Add(output);
                    }
                    else
                    {
                        var xc = new HashSet<(Point3D, PlacementCalcer, bool)>
{output
};
                        proc[(blah.Item1, blah.Item2)] = xc;
                    }
                }

            }

            List<GeometryBase> allVariables = [];

            foreach (var a in proc)
            {

                // One AnchorFinder is built per group from its members' XY, placement and flag,
                // and its Coordinates are what later endpoint lookups search.
                var t5 = new AnchorFinder(a.Value.Select(b => (b.Item1.X, b.Item1.Y, b.Item2, b.Item3)).ToArray());
                allVariables.Add(t5);

            }
            foreach (var a in wLines.Where(b => !b.GetValidationFlag()))
            {
                // First throws InvalidOperationException when no anchor holds this exact endpoint
                // XY, so each frame endpoint must also appear among the attachments collected
                // above.
                var t1 = allVariables.Where(b => b is AnchorFinder).Select(b => (AnchorFinder)b).First(b => b.Coordinates.Contains((a.WeightedPoints[0].Item1.X, a.WeightedPoints[0].Item1.Y)));
                var t2 =
                allVariables.Where(b => b is AnchorFinder).Select(b => (AnchorFinder)b).First(b => b.Coordinates.Contains((a.WeightedPoints[1].Item1.X, a.WeightedPoints[1].Item1.Y)));
                Segment2D line2D = new Segment2D(a.WeightedPoints[0].Item1.X, a.WeightedPoints[0].Item1.Y,
                    a.WeightedPoints[1].Item1.X, a.WeightedPoints[1].Item1.Y);
                // Both anchors receive the same segment, so each end knows about the edge joining
                // them.
                t1.AddSegment(line2D);

                t2.AddSegment(line2D);

                var newsupp = new RepairJoin(t1, t2);
                // Contains uses RepairJoin's equality, which is reference equality unless the type
                // overrides Equals; only equal joins are skipped.
                if (!allVariables.Contains(newsupp))
                    allVariables.Add(newsupp);
            }

            foreach (var a in ElemLines)
            {
                // Element lines are linked the same way as frames, from their first two weighted
                // points.
                var t1 = allVariables.Where(b => b is AnchorFinder).Select(b => (AnchorFinder)b).First(b => b.Coordinates.Contains((a.WeightedPoints[0].Item1.X, a.WeightedPoints[0].Item1.Y)));
                var t2 =
                allVariables.Where(b => b is AnchorFinder).Select(b => (AnchorFinder)b).First(b => b.Coordinates.Contains((a.WeightedPoints[1].Item1.X, a.WeightedPoints[1].Item1.Y)));
                Segment2D line2D = new Segment2D(a.WeightedPoints[0].Item1.X, a.WeightedPoints[0].Item1.Y,
                    a.WeightedPoints[1].Item1.X, a.WeightedPoints[1].Item1.Y);
                t1.AddSegment(line2D);

                t2.AddSegment(line2D);

                var newsupp = new RepairJoin(t1, t2);
                if (!allVariables.Contains(newsupp))
                    allVariables.Add(newsupp);
            }
            foreach (var sec in secs)
            {
                // The first point is appended again so the loop also walks the closing edge; four
                // corners give five entries and four segments.
                var ltovPoints = sec.WeightedPoints.ToList(); ltovPoints.Add(ltovPoints[0]);
                for (int i = 0; i < ltovPoints.Count - 1; i++)
                {
                    var t1 = allVariables.Where(b => b is AnchorFinder).Select(b => (AnchorFinder)b).First(b => b.Coordinates.Contains((ltovPoints[i].Item1.X, ltovPoints[i].Item1.Y)));
                    var t2 = allVariables.Where(b => b is AnchorFinder).Select(b => (AnchorFinder)b).First(b => b.Coordinates.Contains((ltovPoints[i + 1].Item1.X, ltovPoints[i + 1].Item1.Y)));
                    Segment2D line2D = new Segment2D(ltovPoints[i].Item1.X, ltovPoints[i].Item1.Y,
                        ltovPoints[i + 1].Item1.X, ltovPoints[i + 1].Item1.Y);
                    t1.AddSegment(line2D);

                    t2.AddSegment(line2D);

                    var newsupp = new RepairJoin(t1, t2);
                    if (!allVariables.Contains(newsupp))
                        allVariables.Add(newsupp);
                }
            }

            // Every anchor and join is reset after all segments are added and before chains are
            // built.
            foreach (var item in allVariables)
            {
                item.Reset();
            }

            var sepPoint2Ds = allVariables.Where(b => (b is LineShape)).Cast<LineShape>();

            foreach (var sip in sepPoint2Ds)
            {
                // Each line shape is attached as a chain to every anchor whose pivot it lies near,
                // so one shape can belong to several anchors.
                foreach (AnchorFinder elem1 in allVariables.Where(b => (b is AnchorFinder)))
                {
                    if (sip.IsNear(elem1.GetPivotX(), elem1.GetPivotY()))
                    {
                        elem1.AddChain(sip);

                    }
                }
            }
            DoRepair(allVariables);

            bool diss = true;
            // Passes repeat while any item's IsClosed returns true in that pass; a pass where all
            // return false ends the loop.
            while (diss)
            {
                diss = false;
                foreach (var all in allVariables)
                {

                    var c = all.IsClosed();
                    diss |= c;
                }
            }
            // Each entity hosted by a SceneObject is moved onto its anchor's pivot; the exact !=
            // test means any difference at all triggers a move.
            foreach (AnchorFinder elem1 in allVariables.Where(b => (b is AnchorFinder)))
            {
                foreach (var el2 in elem1.GetEntities())
                {
                    if (el2.GetHost() is SceneObject w)
                    {
                        if (el2.GetX() != elem1.GetPivotX() ||
                            el2.GetY() != elem1.GetPivotY())
                            el2.MoveTo(w.GetDefinition(), elem1.GetPivotX(), elem1.GetPivotY()); // MoveTo takes the storey itself, not its name
                    }
                }
            }

            // The change is recorded before listeners are notified, so the repair shows as one
            // tracked step.
            Building.GetChangeTracker().RecordChange(
StringDecoder.GetString(994781222)
);
            Building.GetChangeTracker().NotifyChanged();
        }
        void DoRepair(List<GeometryBase> allVariables)
        {

        }
        /// <summary>
        /// Straight-line plan distance; (0,0) to (3,4) gives 5.
        /// </summary>
        double Dist((double, double) p1, (double, double) p2)
        {
            return Math.Sqrt((p1.Item1 - p2.Item1) * (p1.Item1 - p2.Item1) + (p1.Item2 - p2.Item2) * (p1.Item2 - p2.Item2));
        }

        private void Comb_Lines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the resting entry, and the handler returns to it after each action so the
            // same choice can be picked again.
            switch (Comb_Lines.SelectedIndex)
            {
                // Index 1 switches the help lines to straight lines and turns handle pressing on in
                // the plan view; index 2 switches them to circles.
                case 1:
                    daModel_PlanD2.ResetHideLinesMode();
                    HelpLinesMode = HelpLinesKind.Line;
                    daModel_PlanD2.model1.IsHandlePressOn = true;


                    break;
                case 2:
                    daModel_PlanD2.ResetHideLinesMode();
                    HelpLinesMode = HelpLinesKind.Arc;
                    break;
                // Index 3 clears every help line and circle from the building, then redraws the
                // plan and resets its object snaps.
                case 3:
                    daModel_PlanD2.ResetHideLinesMode();
                    Building.Lines.Clear();
                    Building.Circles.Clear();

                    daModel_PlanD2.model1.Refresh();
                    daModel_PlanD2.ResetObjectSnaps(true);
                    break;
                default:
                    break;
            }
            if (Comb_Lines.SelectedIndex != 0)
            {
                // Setting index 0 raises this event again, but index 0 hits the default case and
                // skips this branch, so it does not recurse further.
                Comb_Lines.SelectedIndex = 0;
            }

        }

        private void Comb_Polar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void Comb_RenderMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is changed until the 3D view is initialised.
            if (!daModel_ThreeD.isInited) return;
            // Each of the five mode items maps to the numbers 1 to 5, applied alike to the
            // building 3D view and the storey 3D view.
            if (Comb_RenderMode.SelectedItem == Mode_R1)
            {
                SetMode(daModel_ThreeD.model1, 1);
                SetMode(daModel_StoryThreeD.model1, 1);

            }
            else if (Comb_RenderMode.SelectedItem == Mode_R2)
            {
                SetMode(daModel_ThreeD.model1, 2);
                SetMode(daModel_StoryThreeD.model1, 2);
            }
            else if (Comb_RenderMode.SelectedItem == Mode_R3)
            {
                SetMode(daModel_ThreeD.model1, 3);
                SetMode(daModel_StoryThreeD.model1, 3);
            }
            else if (Comb_RenderMode.SelectedItem == Mode_R4)
            {
                SetMode(daModel_ThreeD.model1, 4);
                SetMode(daModel_StoryThreeD.model1, 4);
            }
            else if (Comb_RenderMode.SelectedItem == Mode_R5)
            {
                SetMode(daModel_ThreeD.model1, 5);
                SetMode(daModel_StoryThreeD.model1, 5);
            }

        }
        /// <summary>
        /// Only mode 5 turns anti-aliasing and accurate transparency on; modes 1 to 4 turn both
        /// off. Any other number leaves the settings as they are but still redraws.
        /// </summary>
        void SetMode(AnalysisContext model1, int s)
        {
            switch (s)
            {
                case 1:
                    {

                        model1.DisplayMode = devDept.Eyeshot.displayType.Shaded;


                        model1.AntiAliasing = false;

                        model1.AccurateTransparency = false;
                    }
                    break;
                case 2:
                    {
                        model1.DisplayMode = devDept.Eyeshot.displayType.Wireframe;
                        model1.AntiAliasing = false;
                        model1.AccurateTransparency = false;
                    }
                    break;
                case 3:
                    {
                        model1.DisplayMode = devDept.Eyeshot.displayType.HiddenLines;
                        model1.AntiAliasing = false;
                        model1.AccurateTransparency = false;
                    }
                    break;
                case 4:
                    {
                        model1.DisplayMode = devDept.Eyeshot.displayType.Flat;

                        model1.AccurateTransparency = false;

                        model1.AntiAliasing = false;

                    }
                    break;
                case 5:
                    {
                        model1.DisplayMode = devDept.Eyeshot.displayType.Rendered;
                        model1.AccurateTransparency = true;
                        model1.AntiAliasing = true;
                    }
                    break;
                default:
                    break;
            }
            model1.Invalidate();
            model1.Refresh();
        }

        private void btn_aa_Click(object sender, RoutedEventArgs e)
        {
            // Cuts the 3D view with a plane through x = 500 facing +X and fills the cut with
            // black; Invalidate asks for a redraw.
            daModel_ThreeD.model1.ClippingPlane1.Plane = new Plane(new Point3D(500, 0, 0), new Vector3D(1, 0, 0));
            daModel_ThreeD.model1.ClippingPlane1.CappingColor = Color.Black;
            daModel_ThreeD.model1.ClippingPlane1.Active = true;
            daModel_ThreeD.model1.Invalidate();
        }

        #region SelectionSet
        private void btn_ShowSelecteds_Click(object sender, RoutedEventArgs e)
        {

            // The allowed items become a new list holding the current selection, or null when
            // nothing is selected.
            if (masterSelectObject != null)
            {
                if (SelectedObjects.Any())
                    masterSelectObject.AllowedItems = [.. SelectedObjects];
                else masterSelectObject.AllowedItems = null;
            }
            OneStep.Execute(
                StringDecoder.GetString(994787939), this);


        }

        private void click_NearestDistance(object sender, RoutedEventArgs e)
        {
            // The dialog opens with the current nearest distance, and the value is kept only when
            // the user accepts.
            var cc = new NearestDistanceDialog(nearest_dist)
            { Owner = this };
            cc.ShowDialog();
            if (cc.IsAccepted)
            {
                nearest_dist = cc.Distance;
            }
        }

        private void btn_Save_SelectionSet(object sender, RoutedEventArgs e)
        {
            // Existing group names are passed to the dialog along with the decoded text.
            var w = new SelectionSetSaveDialog(building.NamedGroups.Select(b => b.Name).ToList(), StringDecoder.GetString(994820181)) { Owner = this };
            w.ShowDialog();
            if (w.GetDialogAccepted())
            {
                var nam = w.GetEnteredName();
                // The new group is built from the current master selection under the entered name.
                var newselset = new ItemGroup(masterSelectObject, nam);
                var directoryInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994781235));
                // The folder is created when missing so serialization has a target.
                if (!directoryInfo.Exists) directoryInfo.Create();
                // The file name is the entered name between two decoded strings, so saving a name
                // that already exists writes to the same path again.
                Serializer.SerializeToFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994781393)
                    + nam + StringDecoder.GetString(994781430), newselset, 3, FormatVersionMajor, FormatVersionMinor, FormatVersionPatch);

                // Any in-memory set with the same name is replaced, keeping names unique in the
                // list.
                var oldselsel = listSelectionDataSet.Where(b => b.Name == nam).FirstOrDefault();
                if (oldselsel != null) listSelectionDataSet.Remove(oldselsel);
                listSelectionDataSet.Add(newselset);
            }




        }
        private void btn_Delete_SelectionSet(object sender, RoutedEventArgs e)
        {
            var directoryInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringDecoder.GetString(994781235));
            if (!directoryInfo.Exists) directoryInfo.Create();

            List<FileInfo> f = new List<FileInfo>();
            // Only complete sets are offered, ordered by name descending.
            var w = new SelectionSetDeleteDialog(building, listSelectionDataSet.Where(b => b.isComplete == true).Select(b => b.Name).OrderByDescending(b => b).
                     ToList(), StringDecoder.GetString(994781323))
            { Owner = winMainThis.GetToppestDialog() };
            w.ShowDialog();
            if (w.GetDialogAccepted())
            {
                var selnames = w.GetSelectedItems();
                if (selnames != null && selnames.Count() > 0)
                {
                    // Only files with the selection-set extension whose base name was chosen are
                    // gathered; an exception while matching one file skips that file.
                    foreach (var filee in directoryInfo.GetFiles())
                    {
                        if (filee.Extension == StringDecoder.GetString(994781430))
                        {
                            try
                            {
                                var vala = Path.GetFileNameWithoutExtension(filee.FullName);
                                if (selnames.Contains(vala))
                                {
                                    f.Add(filee);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    // ToArray takes a copy so sets can be removed from the list while it is
                    // walked.
                    foreach (var aaaa in listSelectionDataSet.ToArray())
                    {
                        if (selnames.Contains(aaaa.Name))
                        {
                            listSelectionDataSet.Remove(aaaa);
                        }
                    }

                }
                // Files are deleted after enumeration ends; when no names were chosen the list is
                // empty and nothing is deleted.
                foreach (var a in f)
                {
                    a.Delete();
                }
            }



        }
        #endregion

    }
}
