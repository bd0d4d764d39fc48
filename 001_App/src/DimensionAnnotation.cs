/*
 * Builds the 3D display for one dimension annotation drawn along a two-point path, with colour
 * chosen from a set of state flags. The constructor stores the flags and folds each one into
 * HashCode; Equals compares the same fields, so two annotations with identical inputs match.
 * ClassifyItems produces entities on layers 0 and 1 and an optional text label. It builds the
 * geometry only when no entities exist yet, and otherwise reuses the stored ones and only
 * recolours them. ResolveColor supplies the line colour in both cases.
 */
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using Line = devDept.Eyeshot.Entities.Line;
using Mesh = devDept.Eyeshot.Entities.Mesh;
using Point3D = devDept.Geometry.Point3D;
using Vector3D = devDept.Geometry.Vector3D;

internal sealed class DimensionAnnotation : EntityBase2
{
    bool isActive, isGhost, isMarked;
    double zOffset;

    /// <summary>
    /// Path vertices; only the first two points are used to draw the annotation.
    /// </summary>
    PointChain path;
    bool isSatisfied, isNeutral, isVerified, isAlternate;
    double bandWidth, bandOffset;
    public DimensionAnnotation(object data, AnalysisContext context, IEnumerable<Point3D> points, bool active, bool ghost, double offset, bool marked, bool satisfied, bool neutral, bool verified, bool alternate, double width, double gap, BuildContext2 buildContext)
        : base(1, new object[] { data }, context, null, buildContext)
    {
        isGhost = ghost;
        isActive = active;
        zOffset = offset;
        isMarked = marked;
        path = new(points, false);
        isSatisfied = satisfied;
        isNeutral = neutral;
        isVerified = verified;
        isAlternate = alternate;
        bandWidth = width;
        bandOffset = gap;
        // Each field is folded in with the usual multiply-by-23 step, so the hash stays in step
        // with the fields that Equals compares.
        HashCode = HashCode * 23 + (path.GetHashCode());
        HashCode = HashCode * 23 + (ghost.GetHashCode());
        HashCode = HashCode * 23 + (active.GetHashCode());
        HashCode = HashCode * 23 + (offset.GetHashCode());
        HashCode = HashCode * 23 + (marked.GetHashCode());
        HashCode = HashCode * 23 + (satisfied.GetHashCode());
        HashCode = HashCode * 23 + (neutral.GetHashCode());
        HashCode = HashCode * 23 + (verified.GetHashCode());
        HashCode = HashCode * 23 + (alternate.GetHashCode());
        HashCode = HashCode * 23 + (width.GetHashCode());
        HashCode = HashCode * 23 + (gap.GetHashCode());
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }
        var other = obj as DimensionAnnotation;
        // The path is compared with PointChain's == operator, and the doubles are compared
        // exactly, with no tolerance.
        return other != null && path == other.path && isGhost == other.isGhost && isActive == other.isActive && isSatisfied == other.isSatisfied && isNeutral == other.isNeutral && isVerified == other.isVerified && isAlternate == other.isAlternate && zOffset == other.zOffset &&
            bandWidth == other.bandWidth && bandOffset == other.bandOffset && isMarked == other.isMarked;
    }

    /// <summary>
    /// Returns the entities for layers 0 and 1 and the labels for layer 0, built and packaged by
    /// UpdateCollections.
    /// </summary>
    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        var ents = new List<Entity>();
        var ls = new Dictionary<int, IEnumerable<Entity>>();
        ls[0] = ents;
        var ents2 = new List<Entity>();
        ls[1] = ents2;
        var labs = new Dictionary<int, IEnumerable<Label>>();
        var labs1 = new List<Label>();
        labs[0] = labs1;

        // Item1 says whether the annotation is shown, Item2 is a colour override (Color.Empty when
        // none), and Item3 holds the label texts.
        var ooq = state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], builder, Parameter);
        if (!ooq.Item1)
            return UpdateCollections(ls, labs);

        // Geometry is built only the first time; later calls take the else branch and reuse it.
        if (!GetEntities().Any())
        {
            // The path needs at least two points, because pp[0] and pp[1] are read directly.
            var pp = new List<Point3D>(path.Points);
                var mm = new Line(pp[0], pp[1]);

            // A thicker copy of the line, pushed 1 unit down in Z, goes to layer 1 and uses a
            // fully transparent colour.
            var ln = new Line(pp[0], pp[1]);
            ln.Translate(0, 0, -1);

            // Ghost entities get no EntityData, so they carry no link back to the argument object.
            if (!isGhost)
            {
                mm.EntityData = Arguments[0];
                ln.EntityData = Arguments[0];
            }

            mm.ColorMethod = colorMethodType.byEntity; mm.LineWeightMethod = colorMethodType.byEntity; mm.LineWeight = 10f;
           

            ln.ColorMethod = colorMethodType.byEntity; ln.LineWeightMethod = colorMethodType.byEntity; ln.LineWeight = 14f;


            mm.Color = ResolveColor(ooq.Item2);
            ln.Color = Color.FromArgb(0, 0, 0, 255);

            ents.Add(mm);
            ents2.Add(ln);

            var lineStart = pp[0];
            var lineEnd = pp[1];

            double length = lineStart.DistanceTo(lineEnd);

            double angle = Math.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X);

            // The band is a length-by-bandWidth rectangle laid out along X from the start point.
            CompositeCurve rectangle = CompositeCurve
            .CreateRectangle(lineStart.X, lineStart.Y, length, bandWidth, 0, false);
            // The band is shifted sideways by half its width plus the gap, so it sits beside the
            // line and not across it. For example, width 2 and gap 1 give a Y shift of -2. It is
            // also raised by zOffset+50.
            rectangle.Translate(0, -bandWidth / 2 - bandOffset, (zOffset + 50));
            // Rotating about the start point by the line's XY angle lines the band up with the
            // line.
            rectangle.Rotate(angle, Vector3D.AxisZ, new(lineStart.X, lineStart.Y));


            var me = AnnotationToolCommand.CreateRegion(rectangle.GetPointsForBb(), 1.0, false, false, false).ConvertToMesh();
            me.ColorMethod = colorMethodType.byEntity; me.LineWeightMethod = colorMethodType.byEntity; me.LineTypeMethod = colorMethodType.byEntity; me.LineWeight = 1f;
            me.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Full;
            if (!isGhost)
                me.EntityData = Arguments[0];

            me.Color = Color.FromArgb(50, 255, 33, 33);
            ents.Add(me);

            // The marker sits at 51% of the line length. On a 10-unit line that is 5.1 units from
            // the start.
            var m = mm.PointAt((51d / 100) * mm.Length());


            var blockRef = new BlockReference(AnalysisDrawing.NegativeAngleMarkBlock);
            // With the insertion point at the origin, rotating before translating turns the block
            // about its own origin and then moves it onto the line.
            blockRef.InsertionPoint = new Point3D(0, 0, 0);
            blockRef.Rotate(mm.Tangent.AngleInXY, Vector3D.AxisZ);
            blockRef.Translate(m.X, m.Y, m.Z + zOffset);
            blockRef.ColorMethod = colorMethodType.byEntity;
            blockRef.Color = Color.FromArgb((int)(255), (int)(255), 0, 0);
            ents.Add(blockRef);
        }
        else
        {
            // In the reuse branch, every layer-0 entity is given the resolved colour, including
            // the band and the marker.
            ents.AddRange(EntitiesByLayer[0]);
            ents2.AddRange(EntitiesByLayer[1]);
            var iit = ResolveColor(ooq.Item2);

            foreach (var oo in ents)
            {
                if (iit != oo.Color)
                {
                    oo.Color = iit; 
                }
            }
        }

        // The label texts are joined with a separator, which is added only between items.
        var request = string.Empty;
        if (ooq.Item3 != null && ooq.Item3.Length != 0)
        {
            foreach (var o in ooq.Item3)
            {
                if (request != string.Empty)
                {
                    request += StringDecoder.GetString(994830606);
                }
                request += o;
            }
        }
        if (ooq.Item3 != null && ooq.Item3.Length != 0 && ls[0].Any())
        {
            // The label is placed at the average of all vertices of the layer-0 entities. Entities
            // with null Vertices add nothing to this average.
            var iioX = ls[0].SelectMany(csi => csi.Vertices == null ? [] : csi.Vertices.Select(i => i.X)).Average();
            var iioY = ls[0].SelectMany(csi => csi.Vertices == null ? [] : csi.Vertices.Select(i => i.Y)).Average();
            var iioZ = ls[0].SelectMany(csi => csi.Vertices == null ? [] : csi.Vertices.Select(i => i.Z)).Average();

            var l1 = CreateTextLabel(new Point3D(iioX, iioY, iioZ),
              request, Color.Red, state.GetFontSize());
            l1.FillColor = Color.FromArgb(150, 255, 255, 255);
            labs1.Add(l1);
        }
        return UpdateCollections(ls, labs);

    }

    /// <summary>
    /// The incoming colour is kept unless it is Color.Empty or the annotation is a ghost. Ghost
    /// wins over every other flag. Next, active annotations are split by verified (then satisfied,
    /// neutral or neither) and by alternate. Inactive ones get a single colour.
    /// </summary>
    Color ResolveColor(Color color)
    {
        if (color == Color.Empty || isGhost)
        {
            if (isGhost)
            {
                color = Color.FromArgb(255, 230, 128);
            }
            else if (isActive)
            {
                if (isVerified)
                {
                    if (isSatisfied)
                    {
                        color = Color.FromArgb(0, 100, 0);
                    }
                    else if (isNeutral)
                    {
                        color = Color.FromArgb(20, 20, 20);
                    }
                    else
                    {
                        color = Color.FromArgb(200, 0, 0);
                    }
                }
                else if (isAlternate)
                {
                    color = Color.FromArgb(140, 20, 255);
                }
                else
                {
                    color = Color.FromArgb(153, 51, 0);
                }
            }
            else
            {
                color = Color.FromArgb(179, 255, 255);
            }
        }
        return color;
    }
}
