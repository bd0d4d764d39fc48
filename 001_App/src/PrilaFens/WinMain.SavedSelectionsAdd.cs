/*
 * Totals rebar quantities and an optional enclosed area from the loaded ETABS data, reads the
 * current object selection from a CSi model, and merges shapes picked through the saved-selections
 * list into the current selection. Beam rebar is summed over tributary lengths between stations,
 * and column rebar is steel quantity times member length. The area is summed over closed regions
 * built from section lines. In the selection handler, an added GeometryExporter takes its shapes
 * from the master selection's intersection by group names. An added GeometryContainer is matched
 * geometrically: its segments against frame axes and its point groups against the polygons of
 * DynamicValue items. Either way the result is unioned into SelectedObjects, with isAddRemoveMode
 * set only for that assignment.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using Fluent;
using CSiAPIv1;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using GongSolutions.Wpf.DragDrop.Utilities;
using Plane = devDept.Geometry.Plane;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// The returned tuple holds the column total first, the beam total second and the area
        /// third, in tons and square metres after the factors below.
        /// </summary>
        internal (double leg, double leg2, double area) CalcRebars(bool calcColRebar = true, bool calcBeamRebar = true,
            bool calcTotArea = false)
        {
            double totBmRebar = 0;
            if(calcBeamRebar)
                foreach (var grp in winMainThis.EtabsData.Ridges.GroupBy(_ => _.Item1))
                {
                    // Takes the length of the first section whose Item1 equals the group key;
                    // First throws if no section matches.
                    var sectionLength = winMainThis.EtabsData.Sections
                        .Where(_ => _.Item1 == grp.Key).First().Item4.GetLength();

                    // Each station owns the span from the previous midpoint to the midpoint with
                    // the next station, and the last station runs to the member end. Stations at
                    // 0, 2 and 5 on a length-6 member give boundaries 1, 3.5 and 6, so spans 1,
                    // 2.5 and 2.5. Ridges are used in stored order, so the spans are only positive
                    // when stations ascend.
                    double recentStation = 0;
                    // loop on each pair of sections
                    for (int i = 0; i < grp.ToArray().Length; i++)
                    {
                        double candStation = 0;
                        if (i == grp.ToArray().Length - 1)
                            candStation = sectionLength;
                        else
                            candStation = (grp.ToArray()[i].Item2 + grp.ToArray()[i + 1].Item2) / 2;

                        // Each span is weighted by the sum of Item4 and Item9 at its station.
                        totBmRebar += (candStation - recentStation) *
                                      (grp.ToArray()[i].Item4 + grp.ToArray()[i].Item9);
                        recentStation = candStation;
                    }
                }

            double totColRebar = 0;
            if (calcColRebar)
                foreach (var grp in winMainThis.EtabsData.Segments.GroupBy(_ => _.Item1))
                {
                    // The column height is the length of the matching section's geometry, and
                    // Item5 of the same section names the Joints entry that supplies the steel
                    // quantity.
                    var height = winMainThis.EtabsData.Sections
                        .Where(_ => _.Item1 == grp.Key).First().Item4.GetLength();
                    var name = winMainThis.EtabsData.Sections
                        .Where(_ => _.Item1 == grp.Key).First().Item5;
                    // First throws if no joint carries that name.
                    var columnData = winMainThis.EtabsData.Joints.Where(_ => _.Name == name)
                        .First();
                    totColRebar += columnData.GetSteelQuantity() * height;
                }

            double areaOfNeedReinf_SqCm = 0;

            if (calcTotArea)
            {
                // Only sections with geometry are used, grouped by Item3 so each group forms its
                // own closed contours. Z coordinates are dropped when the dimensions are built.
                foreach (var grp in winMainThis.EtabsData.Sections.Where(_ => _.Item4 != null).ToArray()
                             .GroupBy(_ => _.Item3).ToArray())
                {
                    var dimensions = new List<SegmentDimension>();

                    foreach (var element in grp.ToArray())
                        dimensions.Add(new SegmentDimension(
                            new Point2D(element.Item4.GetStartPoint().X, element.Item4.GetStartPoint().Y),
                            new Point2D(element.Item4.GetEndPoint().X, element.Item4.GetEndPoint().Y),
                            5, null, element.Item1, false));

                    // Loops found in the contour graph become regions, and the area of each region
                    // is computed from its points on the XY plane and added to the total.
                    var regions = AnnotationToolCommand.CreateRegions(
                        new ContourGraph(dimensions, null, false, true, true, 2).Loops);

                    // Do the calculations for the entire drawing
                    if (regions.Count > 0)
                        foreach (var reg in regions)
                        {
                            areaOfNeedReinf_SqCm += AnnotationToolCommand.ComputeArea(reg
                                .Select(b => new Point3D(b.Item3.GetX(), b.Item3.GetY(), 0)).ToList());
                        }
                }
            }

            // Both lengths are scaled by 0.00785 and then by 0.001, so a total of 1000 becomes
            // 0.00785.
            double totColRebar_Tons = totColRebar * 0.00785 * 0.001;
            double totBmRebar_Tons = totBmRebar * 0.00785 * 0.001;
            // Scaling by 0.0001 takes 25000 square centimetres to 2.5 square metres.
            double areaOfNeedReinf_Sq_Mt = areaOfNeedReinf_SqCm * 0.0001;

            return new ValueTuple<double, double, double>(totColRebar_Tons, totBmRebar_Tons, areaOfNeedReinf_Sq_Mt);
        }


        /// <summary>
        /// Pairs each selected object's name with the type at the same index. Anything other than a
        /// zero return with a non-null name array yields an empty array.
        /// </summary>
        internal (string name, int objectType)[] GetAllSelections(cSapModel cSapModel2020)
        {
            int selCount = 0;
            int[] objTypes = null;
            string[] objs = null;
            if (cSapModel2020.SelectObj.GetSelected(ref selCount, ref objTypes, ref objs) == 0 && objs != null)
            {
                return objs
                    .Select((_, num) => (_, objTypes[num])).ToArray();
            }

            return new (string name, int objectType)[]
                { };
        }


        private void savedSelectionsAdd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Serves both as the distance tolerance for matching segments to frame lines and as
            // the half-length of the cutter line through each point group.
            double tol = 1;
            // The list's selection is cleared each time. The loop returns after the first
            // GeometryExporter or GeometryContainer, so only one added item is processed; other
            // item types are skipped.
            savedSelectionsAdd.ClearSelectedItems();
            foreach (var element in e.AddedItems)
            {
                if (element is GeometryExporter geometryExporter)
                {
                    if (MasterSelectObject != null)
                    {
                        // When a drawing plane is active, the "SetOldSelections" step runs before
                        // the new shapes are merged.
                        if (building.CommandSet.GetDrawingPlane() != null)
                            BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute("SetOldSelections", this);

                        var lst = AllSelectables(new[] { 1 });
                        HashSet<object> ans = MasterSelectObject.IntersectResults(new ViewDisplayState(), MBuilding,
                            lst, geometryExporter.GroupNames);
                        // The flag is true only while SelectedObjects is assigned, and it is reset
                        // right after.
                        isAddRemoveMode = true;

                        if (SelectedObjects != null)
                            SelectedObjects = SelectedObjects.Union(ans);
                        else SelectedObjects = ans;
                        isAddRemoveMode = false;
                    }

                    return;
                }
                else if (element is GeometryContainer geometryContainer)
                {
                    if (MasterSelectObject != null)
                    {
                        if (building.CommandSet.GetDrawingPlane() != null)
                            BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute("SetOldSelections", this);
                        var lst = AllSelectables(new[] { 1 });
                        HashSet<object> ans = new HashSet<object>();
                        // Items are split into non-DynamicValue items, matched to frame lines, and
                        // DynamicValue items, matched to polygons.
                        var candFrameSections = MBuilding.GetAllItemsWithChildren()
                            .Where(_ => !(_ is DynamicValue)).Distinct().ToArray();
                        // get the intersections of lines on the cutting plane with the cut shapes to figure out
                        // which lines are representative of the element
                        var candFrameSections2 = MBuilding.GetAllItemsWithChildren()
                            .Where(_ => _ is DynamicValue).Distinct().ToArray();
                        
                        List<(object shape, Segment3D line)> candFrameSections_Sorted =
                            new List<(object shape, Segment3D line)>();
                        List<(object shape, List<Point3D> pts)> candFrameSections2_Sorted =
                            new List<(object shape, List<Point3D> pts)>();
                        // For each selectable, the first FramePlanItem whose corner point matches
                        // is recorded with its axis. Only if none matches is a DynamicValue tried,
                        // and that is recorded with its point list.
                        using (var xx = lst.GetEnumerator())
                        {
                            while (xx.MoveNext())
                            {
                                var dd = xx.Current;
                                var dt = candFrameSections.FirstOrDefault(b => b is FramePlanItem && b.IsCornerPoint(dd)) as FramePlanItem;
                                if (dt != null)
                                    candFrameSections_Sorted.Add((dt.GetPrimaryKey(), dt.Axis));
                                else
                                {
                                    var dt2 = candFrameSections2.FirstOrDefault(b => b is DynamicValue && b.IsCornerPoint(dd)) as DynamicValue;
                                    if (dt2 != null)
                                        candFrameSections2_Sorted.Add((dt2.GetPrimaryKey(), dt2.GetPointList()));
                                }
                            }
                        }

                        double angTol = 0.1; //radians

                        foreach (var rr in geometryContainer.Segments)
                        {
                            foreach (var y in candFrameSections_Sorted)
                            {
                                // A segment picks a frame when its midpoint lies on the frame axis
                                // within tol and the two directions are parallel or opposite
                                // within angTol. The break lets each segment add at most one
                                // shape.
                                if (AnnotationToolCommand.PointOnLine(rr.MidPoint, y.line, 1e-07, tol))
                                {
                                    Vector3D rrVec = new Vector3D(rr.P0, rr.P1);
                                    Vector3D frameVec = new Vector3D(y.line.P0, y.line.P1);
                                    rrVec.Normalize();
                                    frameVec.Normalize();
                                    if (Vector3D.AreParallel(rrVec, frameVec, angTol) ||
                                        Vector3D.AreOpposite(rrVec, frameVec, angTol))
                                    {
                                        ans.Add(y.shape);
                                        break;
                                    }
                                }
                            }
                        }

                        foreach (var rr in geometryContainer.PointGroups)
                        {
                            Segment3D sgCutter = null;
                            // The centroid is taken from X and Y through the Point2D cast and from
                            // Z directly. The normal comes from the cross product of the vectors
                            // to the first two points, so each group needs at least two points not
                            // in line with the centroid.
                            double centerx1 =
                                rr.Average(b => ((Point2D)b).X);
                            double centery1 = rr.Average(b => ((Point2D)b).Y);
                            double centerz1 = rr.Average(b => b.Z);

                            Point3D center1 = new Point3D(centerx1, centery1, centerz1);
                            Vector3D points1Dir1 = new Vector3D(center1, rr[0]);
                            Vector3D points1Dir2 = new Vector3D(center1, rr[1]);
                            Vector3D crossProduct = Vector3D.Cross(points1Dir1, points1Dir2);

                            // Keep the cutter line small
                            crossProduct.Normalize();
                            // With tol = 1, the cutter runs from one unit below the centroid to
                            // one unit above it along the normal, giving a length of 2.
                            crossProduct = tol * crossProduct;
                            Point3D p0 = center1.Clone() as Point3D;
                            p0.TransformBy(new Translation(crossProduct));
                            Point3D p1 = center1.Clone() as Point3D;
                            p1.TransformBy(new Translation(-1 * crossProduct));
                            sgCutter = new Segment3D(p0, p1);

                            foreach (var z in candFrameSections2_Sorted)
                            {
                                Plane framePlane = null;
                                double centerx2 =
                                    z.pts.Average(b => ((Point2D)b).X);
                                double centery2 = z.pts.Average(b => ((Point2D)b).Y);
                                double centerz2 = z.pts.Average(b => b.Z);

                                // The frame polygon's plane is built the same way, through its
                                // centroid with the normal from its first two points.
                                Point3D center2 = new Point3D(centerx2, centery2, centerz2);
                                Vector3D points2Dir1 = new Vector3D(center2, z.pts[0]);
                                Vector3D points2Dir2 = new Vector3D(center2, z.pts[1]);

                                Vector3D crossProduct2 = Vector3D.Cross(points2Dir1, points2Dir2);
                                crossProduct2.Normalize();
                                framePlane = new Plane(center2, crossProduct2);

                                // A hit needs the cutter to cross the frame plane and the crossing
                                // point to lie inside the polygon. The polygon is closed by
                                // repeating its first point.
                                bool ifInt = sgCutter.IntersectWith(framePlane, out Point3D ptInt);
                                if (ifInt)
                                {
                                    var dt = new List<Point3D>(z.pts);
                                    dt.Add(dt[0]);
                                    var fRegion = new Region(new LinearPath(dt), framePlane);
                                    ifInt = ifInt && fRegion.IsPointInside(ptInt);
                                }

                                if (ifInt)
                                {
                                    // Only the first polygon hit by each point group's cutter is
                                    // added.
                                    ans.Add(z.shape);
                                    break;
                                }
                            }
                        }


                        isAddRemoveMode = true;

                        if (SelectedObjects != null)
                            SelectedObjects = SelectedObjects.Union(ans);
                        else SelectedObjects = ans;
                        isAddRemoveMode = false;
                    }

                    return;
                }
            }
        }
    }
}
