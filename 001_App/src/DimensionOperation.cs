/*
 * Draws a measured dimension between two 2D points: a line, text showing its length rounded to two
 * decimals, and a marker at each end, in green unless member-axis mode hands color to the layer.
 * The constructor puts the endpoints in a fixed order and folds them into the hash code, so the
 * same segment given either way round yields equal operations. ClassifyItems builds the entities
 * on the first pass, sizing text and markers from the segment length. Later passes return the
 * entities the base class already keeps on layer 0.
 */
using App.Views;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Drawing.Color;

internal sealed class DimensionOperation : EntityBase2
{
    /// <summary>
    /// Start point after ordering: the left one, or the lower one when both X values are equal.
    /// </summary>
    Point2D pointX;
    Point2D pointY;
    /// <summary>
    /// Height of the drawing plane; forced to 0 in member-axis mode.
    /// </summary>
    double z;
    /// <summary>
    /// Selects the scaled-down layout: lengths count 100 times larger when sizing, sizes shrink by
    /// 0.01, colors come from the layer, and end markers are hatched.
    /// </summary>
    bool memberAxis;
    double defaultTextScale;

    public DimensionOperation(
        object sender,
        AnalysisContext vp,
        Point2D p1, Point2D p2,
        AnalysisContext stVar,
        double z,
        bool memberAxis = false,
        double defaultTextScale = 0)
        : base(1, new object[] { sender }, vp, null, null)
    {

        // Member-axis geometry is placed in the z = 0 plane, because the parameter is overwritten
        // before it is stored.
        if (memberAxis == true)
        {
            z = 0;
        }

        // Orders the endpoints so the direction from pointX to pointY has a non-negative X part.
        // For example, (5,0),(1,0) swap to (1,0),(5,0), and for a vertical line (3,4),(3,1) swap
        // to (3,1),(3,4).
        if (p1.X == p2.X)
        {
            if (p1.Y > p2.Y)
            {
                //hondling is line is 90 degree to X-Axis
                Point2D p_ = p1;
                p1 = p2;
                p2 = p_;
            }
        }
        else if (p1.X > p2.X)
        {
            Point2D p_ = p1;
            p1 = p2;
            p2 = p_;
        }

        this.pointX = p1;
        this.pointY = p2;
        this.z = z;
        this.memberAxis = memberAxis;
        this.defaultTextScale = defaultTextScale;

        // The base HashCode is extended with the ordered points, z and text scale, each step
        // multiplying by 23 before adding.
        HashCode = HashCode * 23 + p1.GetHashCode();
        HashCode = HashCode * 23 + p2.GetHashCode();
        HashCode = HashCode * 23 + z.GetHashCode();
        HashCode = HashCode * 23 + defaultTextScale.GetHashCode();

    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }

        DimensionOperation c = obj as DimensionOperation;

        // Points match within 1e-7 on each axis, while z, mode and text scale must be exactly
        // equal.
        return c != null &&
            z == c.z &&
            memberAxis == c.memberAxis &&
            defaultTextScale == c.defaultTextScale &&
            AnnotationToolCommand.AreEqual2D(pointX, c.pointX, 0.0000001) &&
            AnnotationToolCommand.AreEqual2D(pointY, c.pointY, 0.0000001);
    }

    internal override (
        IEnumerable<Entity>,
        IEnumerable<Entity>,
        IEnumerable<devDept.Eyeshot.Labels.Label>,
        IEnumerable<devDept.Eyeshot.Labels.Label>)
        ClassifyItems(ViewDisplayState mainWin, RegionBuilder2 e)
    {
        List<Entity> list = new List<Entity>();

        Dictionary<int, IEnumerable<Entity>> list0 = new Dictionary<int, IEnumerable<Entity>>()
        {
            { 0, list },
        };

        Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> list1 = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>()
        {
            { 0, new List<devDept.Eyeshot.Labels.Label>() },
        };

        // Without a master selection object the empty lists are returned and nothing is drawn.
        if (mainWin.GetMasterSelectObject() == null)
            return UpdateCollections(list0, list1);

        if (!GetEntities().Any())
        {

            // These constants are in drawing units: 30 is the floor on the length used for text
            // sizing, and 20 is both the text size cap and the short-segment limit.
            double optDis = 30;

            double setDistance = 20;

            double disPointMWA = pointX.DistanceTo(pointY);//"measured with angle" due line can be incline or slide

            // In member-axis mode the length is scaled by 100 before these checks, so a 0.15
            // segment counts as 15 and is short.
            bool isSmalllInPixel = (memberAxis ? 100 * disPointMWA : disPointMWA) < setDistance;

            // Text size is min(20, max(length, 30) / 4). A 50 segment gives 12.5, a 200 segment
            // caps at 20, and a 10 segment floors at 7.5.
            double MaxOpt_Set = System.Math.Max(memberAxis ? 100 * disPointMWA : disPointMWA, optDis);

            //size of text
            double size_text = Math.Min(setDistance, MaxOpt_Set / 4);
            // Member-axis text and the marker size below both shrink by 0.01, so a 0.5 segment
            // gets text 0.125. End markers have radius size_rc / 4, which is 5 normally and 0.05
            // in member-axis mode.
            size_text = memberAxis ? 0.01 * size_text : size_text;


            //size of Circle or Region
            double size_rc = memberAxis ? 0.01 * setDistance : setDistance;


            // Because of the endpoint ordering this angle lies in (-π/2, π/2], and a vertical
            // segment gives π/2.
            double angleRadP = Math.Atan2(pointY.Y - pointX.Y, pointY.X - pointX.X);
            double angleRad = angleRadP;

            // Short segments get their text turned across the line instead of along it.
            if (isSmalllInPixel)
            {
                angleRad += Math.PI / 2;
            }

            // Folds the text angle into (-π/2, π/2] so it never reads upside down. A short
            // horizontal segment gets 0 + π/2 = π/2 and keeps it, while a short vertical one gets
            // π and becomes 0.
            while (angleRad > Math.PI / 2)
                angleRad -= Math.PI;
            while (angleRad <= -Math.PI / 2)
                angleRad += Math.PI;


            Point3D insertionPoint = new Point3D((pointX.X + pointY.X) / 2, (pointX.Y + pointY.Y) / 2, z);
            // The text sits 3/4 of size_rc above the midpoint and is then rotated about the
            // midpoint by the segment angle. This keeps the offset perpendicular to the line, on
            // its left side going from pointX to pointY.
            Point3D locationTextIsGoingToBe = new Point3D((pointX.X + pointY.X) / 2, (pointX.Y + pointY.Y) / 2 + size_rc * 3 / 4, z);
            locationTextIsGoingToBe.TransformBy(new Rotation(angleRadP, Vector3D.AxisZ, insertionPoint));

            // Shows the length rounded to two decimals, so 12.3456 appears as 12.35.
            Text measureText = new Text(
                locationTextIsGoingToBe, Math.Round(disPointMWA, 2).ToString(),
                size_text,
                Text.alignmentType.MiddleCenter);
            // Text is turned about its own insertion point by the folded angle, not the segment
            // angle, so short segments read across the line.
            measureText.Rotate(angleRad, Vector3D.AxisZ, measureText.InsertionPoint);

            measureText.ColorMethod = colorMethodType.byEntity;
            measureText.LineWeightMethod = colorMethodType.byEntity;
            measureText.Color = Color.FromArgb(0, 150, 0);

            // In member-axis mode the layer color replaces the green set above.
            if (memberAxis)
            {
                measureText.ColorMethod = colorMethodType.byLayer;
            }

            list.Add(measureText);


            #region create point in for each side

            //line segment
            Line line = new Line(
                pointX.X, pointX.Y, z,
                pointY.X, pointY.Y, z);

            line.ColorMethod = colorMethodType.byEntity;
            line.LineWeightMethod = colorMethodType.byEntity;
            // The line weight takes effect because LineWeightMethod is set to byEntity just above.
            line.LineWeight = 0.2f;
            line.Color = Color.FromArgb(0, 150, 0);

            if (memberAxis)
            {
                line.ColorMethod = colorMethodType.byLayer;
            }

            list.Add(line);

            if (!memberAxis)
            {
                // Circle regions are built in the XY plane, so the mesh is moved up to z
                // afterwards.
                Mesh regionPointXmesh = Region.CreateCircle(
                    pointX.X, pointX.Y, size_rc / 4)
                    .ConvertToMesh(1, Mesh.natureType.ColorSmooth);
                regionPointXmesh.Translate(0, 0, z);


                regionPointXmesh.ColorMethod = colorMethodType.byEntity;
                regionPointXmesh.LineWeightMethod = colorMethodType.byEntity;
                regionPointXmesh.LineWeight = 0.2f;
                regionPointXmesh.Color = Color.FromArgb(0, 150, 0);

                list.Add(regionPointXmesh);
            }

            // Member-axis markers are a solid hatch plus a circle outline, both left at z 0,
            // matching the plane the constructor forces in this mode.
            if (memberAxis)
            {
                //regionPointXmesh
                HatchRegion regionPointXmesh = new HatchRegion(
                    Region.CreateCircle(pointX.X, pointX.Y, size_rc / 4).ContourList.First()
                    );
                regionPointXmesh.HatchName = "SOLID";

                regionPointXmesh.ColorMethod = colorMethodType.byEntity;
                regionPointXmesh.LineWeightMethod = colorMethodType.byEntity;
                regionPointXmesh.LineWeight = 0.2f;

                // This later byLayer assignment is the one that holds, so the hatch takes the
                // layer color.
                regionPointXmesh.ColorMethod = colorMethodType.byLayer;

                list.Add(regionPointXmesh);

                //boundary region
                Circle boundaryPointXmesh = new Circle(pointX.X, pointX.Y, 0, size_rc / 4);

                boundaryPointXmesh.ColorMethod = colorMethodType.byEntity;
                boundaryPointXmesh.LineWeightMethod = colorMethodType.byEntity;
                boundaryPointXmesh.LineWeight = 0.2f;

                boundaryPointXmesh.ColorMethod = colorMethodType.byLayer;

                list.Add(boundaryPointXmesh);
            }


            // The same mesh marker as at the start point, placed at the end point and lifted to z.
            if (!memberAxis)
            {
                Mesh regionPointYmesh = Region.CreateCircle(
                    pointY.X, pointY.Y, size_rc / 4)
                    .ConvertToMesh(1, Mesh.natureType.ColorSmooth);
                regionPointYmesh.Translate(0, 0, z);

                regionPointYmesh.ColorMethod = colorMethodType.byEntity;
                regionPointYmesh.LineWeightMethod = colorMethodType.byEntity;
                regionPointYmesh.LineWeight = 0.2f;
                regionPointYmesh.Color = Color.FromArgb(0, 150, 0);

                list.Add(regionPointYmesh);
            }

            if (memberAxis)
            {
                //regionPointYmesh
                HatchRegion regionPointYmesh = new HatchRegion(
                    Region.CreateCircle(pointY.X, pointY.Y, size_rc / 4).ContourList.First()
                    );
                regionPointYmesh.HatchName = "SOLID";

                regionPointYmesh.ColorMethod = colorMethodType.byEntity;
                regionPointYmesh.LineWeightMethod = colorMethodType.byEntity;
                regionPointYmesh.LineWeight = 0.2f;

                regionPointYmesh.ColorMethod = colorMethodType.byLayer;

                list.Add(regionPointYmesh);

                //boundary region
                Circle boundaryPointYmesh = new Circle(pointY.X, pointY.Y, 0, size_rc / 4);

                boundaryPointYmesh.ColorMethod = colorMethodType.byEntity;
                boundaryPointYmesh.LineWeightMethod = colorMethodType.byEntity;
                boundaryPointYmesh.LineWeight = 0.2f;

                boundaryPointYmesh.ColorMethod = colorMethodType.byLayer;

                list.Add(boundaryPointYmesh);
            }
            #endregion create point in for each side

        }
        else
        {
            // Later passes reuse the entities already kept on layer 0 rather than rebuilding them.
            list.AddRange(EntitiesByLayer[0]);
        }

        return UpdateCollections(list0, list1);
    }
}
