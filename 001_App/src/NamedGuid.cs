/*
 * Finds frame and area objects in a CSi model from geometry, then selects, deselects or toggles
 * them. Each gridline segment is matched to a section whose centroid coincides with the segment's
 * midpoint and whose normal lies along the segment. Each punching polygon becomes a short probe
 * segment through its centre along its normal. The first route polygon that this probe crosses
 * inside its outline is taken. The base class only holds a label and a generated Guid, and its
 * ApplySelection does nothing.
 */
using dev = System.Diagnostics.Debug;
using csi = CSiAPIv1;
using eyeshot = devDept.Eyeshot;
using eyeshotE = devDept.Eyeshot.Entities;
using models = devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[Serializable]
class NamedGuid
{
    internal string Label;
    /// <summary>
    /// Assigned a new random Guid in the constructor, so two instances with the same label still
    /// differ; ToString shows only Label.
    /// </summary>
    internal Guid Id; //the guid of the object
    public NamedGuid(string s)
    {
        this.Label = s;
        this.Id = Guid.NewGuid();
    }
    public override string ToString()
    {
        return this.Label;
    }

    /// <summary>
    /// Empty at this level, so calling it on a plain NamedGuid changes nothing in the model.
    /// </summary>
    internal virtual void ApplySelection(SelectMode mode, csi.cSapModel sapModel, EtabsData2 owner)
    {
    }


    internal static void SelectFramesAndAreas( System.Collections.Generic.List<models.Segment3D> gridlines,System.Collections.Generic.List<List<models.Point3D>> punchingAreaGeoms, SelectMode mode, csi.cSapModel sapModel, EtabsData2 selections)
    {
        // Serves both as the coincidence tolerance and as the half-length of each probe segment
        // built from a punching area.
        double tol = 1;
        var framesToSelect = new List<string>();
        var areasToSelect = new List<string>();


        // Exits before any geometry work, so with no model nothing is collected or changed.
        if (sapModel == null)
        {
            return;
        }

        foreach (var g in gridlines)
        {
            foreach (var b in selections.Sections)
            {
                if (AnnotationToolCommand.PointsCoincide(g.MidPoint, b.Item4.GetCentroid(), 1e-07, tol))
                {
                    var frameGridVector = new models.Vector3D(g.P0, g.P1);
                    // Built from the X and Y components only, so the comparison below ignores any
                    // vertical component of the section normal.
                    var frameWallFaceNormal = new models.Vector3D(b.Item4.GetNormalX(), b.Item4.GetNormalY());
                    frameGridVector.Normalize();
                    frameWallFaceNormal.Normalize();

                    // Accepts a normal pointing either along or against the gridline, within 0.1;
                    // the break then keeps only the first matching section per gridline.
                    if (models.Vector3D.AreParallel(frameGridVector, frameWallFaceNormal, .1) ||
                        models.Vector3D.AreOpposite(frameGridVector, frameWallFaceNormal, .1))
                    {
                        framesToSelect.Add(b.Item1);
                        break;
                    }
                }
            }
        }

        foreach (var punchingArea in punchingAreaGeoms)
        {
            models.Segment3D grid = null;
            // The vertex mean serves as the centre; indexing [0] and [1] below requires at least
            // two vertices.
            var avX = punchingArea.Select(let => let.X).Average();
            var avY = punchingArea.Select(let => let.Y).Average();
            var avZ= punchingArea.Select(let => let.Z).Average();

            var midPoint = new models.Point3D(avX, avY, avZ);
            var aToFirstPunchingPtBasePoint = new models.Vector3D(midPoint, punchingArea[0]);
            var aToSecondPunchingPtBasePoint = new models.Vector3D(midPoint, punchingArea[1]);
            // The cross product of the vectors from the centre to the first two vertices gives the
            // polygon's normal; it is zero if they are collinear with the centre.
            var normalFromPunchingArea = models.Vector3D.Cross(aToFirstPunchingPtBasePoint, aToSecondPunchingPtBasePoint);
            normalFromPunchingArea.Normalize();
            // With tol = 1, point1 and point2 sit 1 unit on either side of the centre, giving a
            // probe segment of length 2.
            normalFromPunchingArea = tol * normalFromPunchingArea;
            var point1 = midPoint.Clone() as models.Point3D;
            point1.TransformBy(new models.Translation(normalFromPunchingArea));
            var point2 = midPoint.Clone() as models.Point3D;
            point2.TransformBy(new models.Translation(-1 *normalFromPunchingArea));
            grid = new models.Segment3D(point1, point2);

            foreach (var wall in selections.Routes)
            {
                models.Plane p = null;
                var tolX = wall.Item2.Select(let => let.X).Average();
                var tolY = wall.Item2.Select(let=>let.Y).Average();
                var tolZ = wall.Item2.Select(let => let.Z).Average();

                var pointInWallPlaneForTolerance = new models.Point3D(tolX,tolY, tolZ);
                var aToWallFirstPtBase = new models.Vector3D(pointInWallPlaneForTolerance, wall.Item2[0]);
                var aToWallSecondPtBase = new models.Vector3D(pointInWallPlaneForTolerance, wall.Item2[1]);
                var planeWallNormal = models.Vector3D.Cross(aToWallFirstPtBase, aToWallSecondPtBase);
                planeWallNormal.Normalize();
                p = new models.Plane(pointInWallPlaneForTolerance, planeWallNormal);
                models.Point3D intersectionPt;
                // A hit on the infinite plane is not enough; it is confirmed against the wall
                // outline below.
                var intersects = grid.IntersectWith(p, out intersectionPt);

                if (intersects)
                {
                    var wallPath = new List<models.Point3D>(wall.Item2);
                    // Repeating the first point closes the outline so the region boundary is a
                    // closed loop.
                    wallPath.Add(wallPath[0]);
                    var reg = new eyeshotE.Region(new eyeshotE.LinearPath(wallPath), p);
                    intersects = intersects && reg.IsPointInside(intersectionPt);
                }
                if (intersects)
                {
                    areasToSelect.Add(wall.@Item1);
                    break;
                }
            }
        }

        foreach (var s in framesToSelect)
        {
            // Toggle reads the current state and inverts it; Add sets true, and any other mode
            // sets false.
            if (mode == SelectMode.Toggle)
            {
                var itemSelected = false;
                sapModel.FrameObj.GetSelected(s, ref itemSelected);
                sapModel.FrameObj.SetSelected(s, !itemSelected);
            }
            else
            {
                sapModel.FrameObj.SetSelected(s, mode == SelectMode.Add);
            }
        }

        // Distinct is needed because several punching areas can hit the same wall.
        foreach (var a in areasToSelect.Distinct())
        {
            if (mode == SelectMode.Toggle)
            {
                var itemSelected = false;
                sapModel.AreaObj.GetSelected(a, ref itemSelected);
                sapModel.AreaObj.SetSelected(a, !itemSelected);
            }
            else
            {
                sapModel.AreaObj.SetSelected(a, mode == SelectMode.Add);
            }
        }
    }
}
