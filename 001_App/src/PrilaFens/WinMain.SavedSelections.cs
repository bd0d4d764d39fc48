/*
 * Handles the main window's saved-selection commands and the buttons that push the current
 * selection to the model behind etabs_cSapModel2020. Saved sets live in building.DisplayParam in
 * two forms. A GeometryExporter keeps the group names of masterSelectObject items that have a
 * selection (dynamic sets). A GeometryContainer keeps the geometry of the selected FramePlanItem
 * and DynamicValue objects as segments and point groups (static sets). Choosing a set in
 * savedSelectionsRemove subtracts the matching objects from SelectedObjects, while the etabs
 * buttons turn SelectedObjects into segments and point lists and hand them to
 * NamedGuid.SelectFramesAndAreas.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using App.Views;
using static BuildingDB.Commands.Scenarios.ComOneStep;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Fluent;
using GongSolutions.Wpf.DragDrop.Utilities;

#endregion
namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// Removes the objects described by the saved set picked in savedSelectionsRemove from
        /// SelectedObjects. Clearing the list's selection first means a later click on the same
        /// entry raises SelectionChanged again.
        /// </summary>
        private void savedSelectionsRemove_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            savedSelectionsRemove.ClearSelectedItems();
            // Only the first added item that is a GeometryExporter or GeometryContainer is
            // applied, because both branches return. Items of other types are skipped.
            foreach (object obj in e.AddedItems)
            {
                if (obj is GeometryExporter _dblJointal)
                {
                    // Without MasterSelectObject the handler does nothing but still returns.
                    if (MasterSelectObject != null)
                    {
                        if (building.CommandSet.GetSelectedObject() != null)
                            OneStep.Execute(StringDecoder.GetString(994793272), this);

                        // IntersectResults gets the candidates from AllSelectables(1) together
                        // with the stored group names and returns the set to take out of the
                        // selection.
                        IEnumerable<object> allObjects = AllSelectables(1);
                        HashSet<object> removedObjects =
                            MasterSelectObject.IntersectResults(new ViewDisplayState(), MBuilding, allObjects,
                                _dblJointal.GroupNames);
                        // isAddRemoveMode is true only while SelectedObjects is reassigned. Except
                        // yields distinct items of the current selection that are not in
                        // removedObjects. For example, {A, B, C} minus {B} gives {A, C}.
                        isAddRemoveMode = true;
                        if (SelectedObjects != null)
                            SelectedObjects = SelectedObjects.Except(removedObjects);
                        isAddRemoveMode = false;
                    }

                    return;
                }

                // A static set is matched by geometry rather than by object identity. Each stored
                // segment or point group is compared with the current geometry of the selectable
                // objects.
                if (obj is GeometryContainer _curveLine)
                {
                    if (MasterSelectObject != null)
                    {
                        if (building.CommandSet.GetSelectedObject() != null)
                            OneStep.Execute(StringDecoder.GetString(994793272), this);

                        IEnumerable<object> allObjects = AllSelectables(1);
                        
                        var etabsGridLines = MBuilding.GetAllItemsWithChildren().Where(b => b is FramePlanItem).Distinct().ToArray();
                        var csiGridLines = MBuilding.GetAllItemsWithChildren().Where(b => b is DynamicValue).Distinct().ToArray();

                        
                        var dicEtabsGridLines = new List<(object, Segment3D)>();
                        var dicCsiGridLines = new List<(object, List<Point3D>)>();

                        // Each selectable whose key matches a FramePlanItem contributes that
                        // item's Axis. Otherwise, a matching DynamicValue contributes its point
                        // list. Anything matching neither is ignored.
                        foreach (var x in allObjects)
                        {
                            var etabGridLine = (etabsGridLines.FirstOrDefault(b => b is FramePlanItem c && c.GetPrimaryKey() == x) as FramePlanItem);
                            if (etabGridLine != null)
                            {
                                dicEtabsGridLines.Add(
                                    (etabGridLine.GetPrimaryKey(), etabGridLine.Axis));
                            }
                            else
                            {
                                var csiGridLine = (csiGridLines.FirstOrDefault(b => b is DynamicValue c && c.GetPrimaryKey() == x) as DynamicValue);
                                if (csiGridLine != null)
                                {
                                    dicCsiGridLines.Add(
                                        (csiGridLine.GetPrimaryKey(), csiGridLine.GetPointList()));
                                }

                            }
                        }

                        var removedObjects = new HashSet<object>();
                        
                        // A stored segment matches an axis when its midpoint lies on the axis
                        // within 1e-7 and the two unit directions are parallel or opposite within
                        // 0.1. For example, stored (0,0,0)-(2,0,0) has midpoint (1,0,0), so axis
                        // (0,0,0)-(5,0,0) matches. Axis (1,-1,0)-(1,1,0) also passes through
                        // (1,0,0) but is perpendicular, so it does not. The break means each
                        // stored segment removes at most the first axis it matches.
                        foreach (var segment3D in _curveLine.Segments)
                        {
                            foreach (var tuple in dicEtabsGridLines)
                            {
                                if (AnnotationToolCommand.PointOnLine(segment3D.MidPoint, tuple.Item2, 1e-7, 1))
                                {
                                    var vector1 = new Vector3D(segment3D.P0, segment3D.P1);
                                    var vector2 = new Vector3D(tuple.Item2.P0, tuple.Item2.P1);
                                    vector1.Normalize();
                                    vector2.Normalize();
                                    if (Vector3D.AreParallel(vector1, vector2, 0.1) || Vector3D.AreOpposite(vector1, vector2, 0.1))
                                    {
                                        removedObjects.Add(tuple.Item1);
                                        
                                        break;
                                    }
                                }
                            }
                        }

                        // For each stored point group, the centroid and the cross product of the
                        // vectors from the centroid to the first two points give a normal. A
                        // segment of length 2 is then built along the unit normal through the
                        // centroid. Each group needs at least two points.
                        foreach (var listPoints in _curveLine.PointGroups)
                        {
                            Segment3D lineSegment = null;
                            var avgX = listPoints.Average(b => b.X);
                            var avgY = listPoints.Average(b => b.Y);
                            var avgZ = listPoints.Average(b => b.Z);
                            var center = new Point3D(avgX, avgY, avgZ);

                            var vector1 = new Vector3D(center, listPoints[0]);
                            var vector2 = new Vector3D(center, listPoints[1]);
                            var normalVec = Vector3D.Cross(vector1, vector2);

                            normalVec.Normalize();
                            normalVec = 1 * normalVec;

                            var point1 = center.Clone() as Point3D;
                            point1.TransformBy(new Translation(normalVec));
                            var point2 = center.Clone() as Point3D;
                            point2.TransformBy(new Translation(-1 * normalVec));
                            lineSegment = new Segment3D(point1, point2);

                            // Each candidate point list gets a plane built the same way. The
                            // candidate is removed when the stored group's normal segment meets
                            // that plane at a point inside the candidate's polygon. Only the first
                            // match per stored group is taken. For example, a stored square in z=0
                            // centred at the origin gives the segment (0,0,1)-(0,0,-1). A
                            // candidate square in the same plane is hit at (0,0,0), which lies
                            // inside it, so the candidate is removed.
                            foreach (var tuple in dicCsiGridLines)
                            {
                                Plane csiGridPlane = null;
                                var flag1 = false;
                                var avgX2 = tuple.Item2.Average(b => b.X);
                                var avgY2 = tuple.Item2.Average(b => b.Y);
                                var avgZ2 = tuple.Item2.Average(b => b.Z);
                                var center2 = new Point3D(avgX2, avgY2, avgZ2);

                                var vector3 = new Vector3D(center2, tuple.Item2[0]);
                                var vector4 = new Vector3D(center2, tuple.Item2[1]);
                                var normalVec2 = Vector3D.Cross(vector3, vector4);

                                normalVec2.Normalize();

                                csiGridPlane = new Plane(center2, normalVec2);

                                Point3D pt;
                                
                                flag1 = lineSegment.IntersectWith(csiGridPlane, out pt);

                                if (flag1)
                                {
                                    // The points are copied and the first point is appended,
                                    // closing the outline before the Region is built. The stored
                                    // list in tuple.Item2 is left unchanged.
                                    var list = new List<Point3D>(tuple.Item2);
                                    list.Add(list[0]);
                                    var region = new Region(new LinearPath(list), csiGridPlane);
                                    flag1 = flag1 && region.IsPointInside(pt);
                                }

                                if (flag1)
                                {
                                    removedObjects.Add(tuple.Item1);
                                    break;
                                }
                            }
                        }


                        // Applies the removal the same way as the dynamic branch, with
                        // isAddRemoveMode set only around the assignment.
                        isAddRemoveMode = true;
                        if (SelectedObjects != null)
                            SelectedObjects = SelectedObjects.Except(removedObjects);
                        isAddRemoveMode = false;
                    }

                    return;
                }
            }
        }


        /// <summary>
        /// Lets the user pick an entry from building.DisplayParam in a modal picker owned by
        /// winMainThis. The picked entry is removed only if the dialog was accepted and the result
        /// is a NamedGuid.
        /// </summary>
        private void btn_Select_Delete(object sender, RoutedEventArgs e)
        {
            var winMainToInput = new ItemPickerWindow2(building.DisplayParam, StringDecoder.GetString(994807255), false) {Owner = winMainThis};
            winMainToInput.ShowDialog();
            if (winMainToInput.GetAccepted())
            {
                var removeItem = winMainToInput.GetSelectedItem() as NamedGuid;
                if (removeItem != null)
                    if (removeItem != null)
                    {
                        building.DisplayParam.Remove(removeItem);
                    }
            }
        }

        /// <summary>
        /// Saves a dynamic set that registers every masterSelectObject item with HasSelection. If
        /// no group is registered, no dialog appears and nothing is saved.
        /// </summary>
        private void btn_Select_SaveDynamic_Click(object sender, RoutedEventArgs e)
        {
            var autoSelectObject = new GeometryExporter(StringDecoder.GetString(994793272));
            foreach (var tag in masterSelectObject.Items.Where(b => b.HasSelection()))
                autoSelectObject.RegisterGroup(tag);

            if (autoSelectObject.GroupNames.Any())
            {
                // The name dialog receives the labels already in building.DisplayParam. The set is
                // added under the chosen name only when the dialog is accepted.
                var winMainToNew = new SelectionSetSaveDialog(building.DisplayParam.Select(b => b.Label).ToList(),
                    StringDecoder.GetString(994820181)) {Owner = this};
                winMainToNew.ShowDialog();
                if (winMainToNew.GetAccepted())
                {
                    autoSelectObject.Label = winMainToNew.GetName();
                    building.DisplayParam.Add(autoSelectObject);
                }
            }
        }

        /// <summary>
        /// Saves a static set that snapshots the current geometry of the selection, not references
        /// to the objects. FramePlanItem axes go into Segments and DynamicValue point lists go into
        /// PointGroups.
        /// </summary>
        private void btn_Select_SaveStatic_Click(object sender, RoutedEventArgs e)
        {
            var foundLineSegments =
                new List<Segment3D>();
            var foundQuads =
                new List<List<Point3D>>();


            var allEtabsGridLines = MBuilding.GetAllItemsWithChildren().Where(b => b is FramePlanItem).ToArray();
            var allCsiGridLines = MBuilding.GetAllItemsWithChildren().Where(b => b is DynamicValue).ToArray();
            
            // When SelectedObjects is null or empty, both lists stay empty and no dialog is shown.
            if (SelectedObjects != null && SelectedObjects.Any())

                foreach (var x in SelectedObjects)
                {
                    var etabsGridLine = allEtabsGridLines.FirstOrDefault(b => b is FramePlanItem c && c.GetPrimaryKey() == x) as FramePlanItem;
                    if (etabsGridLine != null)
                    {
                        foundLineSegments.Add(etabsGridLine.Axis);
                    }
                    else
                    {
                        var csiGridLine = allCsiGridLines.FirstOrDefault(b => b is DynamicValue c && c.GetPrimaryKey() == x) as DynamicValue;
                        if (csiGridLine != null)
                        {
                            foundQuads.Add(csiGridLine.GetPointList());
                        }
                    }
                }

            // The set is saved only if at least one segment or point group was found. Selected
            // objects that are neither kind are dropped.
            if (foundLineSegments.Any() || foundQuads.Any())
            {
                var winMainToNew = new SelectionSetSaveDialog(building.DisplayParam.Select(b => b.Label).ToList(),
                    StringDecoder.GetString(994820181)) {Owner = this};
                winMainToNew.ShowDialog();
                if (winMainToNew.GetAccepted())
                {
                    var eletype = new GeometryContainer(StringDecoder.GetString(994793272));
                    eletype.Segments = foundLineSegments;
                    eletype.PointGroups = foundQuads;
                    eletype.Label = winMainToNew.GetName();
                    building.DisplayParam.Add(eletype);
                }
            }
        }

        /// <summary>
        /// select the selected elements in etabs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_EtabsSelect_Click(object sender, RoutedEventArgs e)
        {
            // Without a connection, an information message is shown and nothing else happens.
            if (!IsConnectedEtabs)
            {
                MessageBox.Show(StringDecoder.GetString(994780769), StringDecoder.GetString(994807438), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // A null SelectedObjects is treated as an empty list. In that case
            // SelectFramesAndAreas is still called, but with empty lists.
            var selectedObjectsInput = SelectedObjects;
            var selectedEtabsGridLines =
                MBuilding.GetAllItemsWithChildren().Where(b => b is FramePlanItem).Distinct().Where(b=>(selectedObjectsInput??new List<object>()).Contains(((FramePlanItem)b).GetPrimaryKey())).Cast<FramePlanItem>()
                    .ToArray();
            var selectedCsiGridLines =
                MBuilding.GetAllItemsWithChildren().Where(b => b is DynamicValue).Distinct().Where(b=>(selectedObjectsInput??new List<object>()).Contains(((DynamicValue)b).GetPrimaryKey())).Cast<DynamicValue>()
                    .ToArray();

            var foundLineSegments = selectedEtabsGridLines.Select(b => b.Axis).ToList();
            var foundQuads = selectedCsiGridLines.Select(b => b.GetPointList()).ToList();

            // If etabsData is missing, or its Sections or Routes are missing, a new EtabsData2 is
            // created when needed. GetUnits_2020 and XReadShape then run before etabsData is
            // passed to the selection call.
            if (etabsData == null || etabsData.Sections == null || etabsData.Routes == null)
            {
                if (etabsData == null)
                    winMainThis.EtabsData = new EtabsData2();

                winMainThis.GetUnits_2020();
                winMainThis.XReadShape();
            }

            // Asks NamedGuid to select, in the connected model, the frames and areas that
            // correspond to the collected segments and point lists.
            NamedGuid.SelectFramesAndAreas(foundLineSegments, foundQuads, SelectMode.Select,
                etabs_cSapModel2020, etabsData);

            // The view is refreshed so the changed selection becomes visible in the connected
            // model.
            etabs_cSapModel2020.View.RefreshView(0, false);
        }

        /// <summary>
        /// deselect the selected elements in etabs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_EtabsDeselect_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btn_EtabsSelect_Click step for step; only the mode passed to
            // SelectFramesAndAreas differs.
            if (!IsConnectedEtabs)
            {
                MessageBox.Show(StringDecoder.GetString(994780769), StringDecoder.GetString(994807438), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var selectedObjectsInput = SelectedObjects;
            var selectedEtabsGridLines =
                MBuilding.GetAllItemsWithChildren().Where(b => b is FramePlanItem).Distinct().Where(b=>(selectedObjectsInput??new List<object>()).Contains(((FramePlanItem)b).GetPrimaryKey())).Cast<FramePlanItem>()
                    .ToArray();
            var selectedCsiGridLines =
                MBuilding.GetAllItemsWithChildren().Where(b => b is DynamicValue).Distinct().Where(b=>(selectedObjectsInput??new List<object>()).Contains(((DynamicValue)b).GetPrimaryKey())).Cast<DynamicValue>()
                    .ToArray();

            var foundLineSegments = selectedEtabsGridLines.Select(b => b.Axis).ToList();
            var foundQuads = selectedCsiGridLines.Select(b => b.GetPointList()).ToList();


            if (etabsData == null || etabsData.Sections == null || etabsData.Routes == null)
            {
                if (etabsData == null)
                    winMainThis.EtabsData = new EtabsData2();

                winMainThis.GetUnits_2020();
                winMainThis.XReadShape();
            }

            // SelectMode.Deselect removes the matching frames and areas from the connected model's
            // selection.
            NamedGuid.SelectFramesAndAreas(foundLineSegments, foundQuads, SelectMode.Deselect,
                etabs_cSapModel2020, etabsData);

            etabs_cSapModel2020.View.RefreshView(0, false);
        }

        /// <summary>
        /// Clears the entire selection in the connected model and refreshes its view.
        /// SelectedObjects in this window is not changed.
        /// </summary>
        private void btn_EtabsClear_Click(object sender, RoutedEventArgs e)
        {
            if (!IsConnectedEtabs)
            {
                MessageBox.Show(StringDecoder.GetString(994780769), StringDecoder.GetString(994807438), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Unlike the select and deselect buttons, this needs neither SelectedObjects nor
            // etabsData.
            etabs_cSapModel2020.SelectObj.ClearSelection();
            etabs_cSapModel2020.View.RefreshView(0, false);
        }

        private void Button_IID_Click_1(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Runs Do_SoilPressure directly, with no connection check in this handler.
        /// </summary>
        private void Button_SoilPressure_Click(object sender, RoutedEventArgs e)
        {
            Do_SoilPressure();
        }
    }
}
