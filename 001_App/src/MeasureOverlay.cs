/*
 * Builds a measurement overlay as Eyeshot entities for a span between two points, plus optional
 * crosshair markers. The constructor stores every geometry and display value and folds each one
 * into HashCode, and Equals compares the same set, so two overlays with identical inputs match.
 * ClassifyItems first asks the master select object whether the item should appear. It then either
 * reuses the entities already held by the base class or builds fresh ones: a highlighted
 * rectangle, a connecting line, end symbols with labels, and size labels given as absolute values
 * and as percentages of the reference lengths. DrawMarker adds each marker's circles, axis line
 * and arrowheads to the same output list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Drawing;

internal sealed class MeasureOverlay : EntityBase2
{
    /// <summary>
    /// The two corners of the measured span; their X and Y differences drive every size, position
    /// and label in ClassifyItems.
    /// </summary>
    private CoordinateTriple StartPoint;
    private CoordinateTriple EndPoint;
    /// <summary>
    /// Denominators for the percentage labels: the Y span is divided by ReferenceLengthY and the X
    /// span by ReferenceLengthX.
    /// </summary>
    private double ReferenceLengthX;
    private double ReferenceLengthY;
    private double MarkerAX;
    private double MarkerAY;
    private double MarkerBX;
    private double MarkerBY;
    private bool IsPreview;
    private bool ShowDimensions;
    private bool ShowMarkers;

    /// <summary>
    /// Passes uiobj as the single argument, so Arguments[0] is the object later attached as
    /// EntityData to non-preview entities.
    /// </summary>
    public MeasureOverlay(object uiobj, App.Views.AnalysisContext context, double startX, double startY, double startZ, double endX, double endY, double endZ, double referenceLengthX, double referenceLengthY, bool isPreview, BuildContext2 buildContext, double markerAX, double markerAY, double markerBX, double markerBY, bool showDimensions, bool showMarkers)
        : base(1, new object[] { uiobj }, context, null, buildContext)
    {
        IsPreview = isPreview;
        StartPoint = new CoordinateTriple(startX, startY, startZ);
        EndPoint = new CoordinateTriple(endX, endY, endZ);
        ReferenceLengthX = referenceLengthX;
        ReferenceLengthY = referenceLengthY;
        MarkerAX = markerAX;
        MarkerAY = markerAY;
        MarkerBX = markerBX;
        MarkerBY = markerBY;
        ShowDimensions = showDimensions;
        ShowMarkers = showMarkers;
        // Multiply-and-add by 23 over every stored value, in a fixed order; unchecked lets the int
        // wrap on overflow instead of throwing under a checked build.
        unchecked
        {
            HashCode = HashCode * 23 + StartPoint.GetHashCode();
            HashCode = HashCode * 23 + EndPoint.GetHashCode();
            HashCode = HashCode * 23 + isPreview.GetHashCode();
            HashCode = HashCode * 23 + referenceLengthX.GetHashCode();
            HashCode = HashCode * 23 + referenceLengthY.GetHashCode();
            HashCode = HashCode * 23 + markerAX.GetHashCode();
            HashCode = HashCode * 23 + markerAY.GetHashCode();
            HashCode = HashCode * 23 + markerBX.GetHashCode();
            HashCode = HashCode * 23 + markerBY.GetHashCode();
            HashCode = HashCode * 23 + showDimensions.GetHashCode();
            HashCode = HashCode * 23 + showMarkers.GetHashCode();
        }
    }

    /// <summary>
    /// Base equality must hold first; then every field folded into HashCode is compared, with the
    /// points compared through CoordinateTriple's == operator.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!base.Equals(obj)) return false;
        MeasureOverlay other = obj as MeasureOverlay;
        return other != null &&
               IsPreview == other.IsPreview &&
               ShowDimensions == other.ShowDimensions &&
               ShowMarkers == other.ShowMarkers &&
               ReferenceLengthX == other.ReferenceLengthX &&
               ReferenceLengthY == other.ReferenceLengthY &&
               MarkerAX == other.MarkerAX &&
               MarkerAY == other.MarkerAY &&
               MarkerBX == other.MarkerBX &&
               MarkerBY == other.MarkerBY &&
               StartPoint == other.StartPoint &&
               EndPoint == other.EndPoint;
    }

    /// <summary>
    /// Returns entity and label collections built from block 0. Only entities are added; the label
    /// block stays empty on every path.
    /// </summary>
    internal override ValueTuple<IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>> ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        List<devDept.Eyeshot.Entities.Entity> Lst_controlEntities = new List<devDept.Eyeshot.Entities.Entity>();
        var Blocks = new Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>>();
        // The dictionaries hold the same list objects that are filled below, so anything added to
        // Lst_controlEntities is already in Blocks when UpdateCollections runs.
        Blocks[0] = Lst_controlEntities;
        var LabelsBlocks = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>();
        List<devDept.Eyeshot.Labels.Label> Lb_controlEntities = new List<devDept.Eyeshot.Labels.Label>();
        LabelsBlocks[0] = Lb_controlEntities;

        var result = state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], builder, Parameter);
        // When the appearance check fails, empty blocks go to UpdateCollections and nothing is
        // drawn.
        if (!result.Item1) return UpdateCollections(Blocks, LabelsBlocks);

        // Geometry is built only when the base class holds no entities; otherwise the existing
        // layer-0 entities are reused as they are.
        if (!GetEntities().Any())
        {
            if (ShowDimensions)
            {
                try
                {
                    // Symbol size is the smaller of the X and Y spans, clamped to 5..40. Example:
                    // start (0,0,0), end (30,100,0) gives min(30,100) = 30, which stays 30; a span
                    // of 2 by 100 gives 2, which is raised to 5.
                    double myleLin = Math.Min(Math.Abs(StartPoint.X - EndPoint.X), Math.Abs(StartPoint.Y - EndPoint.Y));
                    if (myleLin < 5) { myleLin = 5; }
                    if (myleLin > 40) { myleLin = 40; }
                    double yaba = (StartPoint.X + EndPoint.X) / 2;
                    double yabb = (StartPoint.Y + EndPoint.Y) / 2;
                    Mesh y;
                    // The rectangle is sized |dx| by |dy| and placed from the span midpoint; it is
                    // lifted to z = 100, above the line at z + 50 and below the symbols and labels
                    // at z + 200, so the layers stack in a fixed order.
                    var region1 = new RectangularRegion(yaba, yabb, Math.Abs(StartPoint.X - EndPoint.X), Math.Abs(StartPoint.Y - EndPoint.Y), 0, true);
                    y = region1.ConvertToMesh(0.0, Mesh.natureType.MulticolorSmooth);
                    y.Translate(0d, 0d, 100);
                    y.ColorMethod = colorMethodType.byLayer;
                    // Only non-preview entities carry Arguments[0] as EntityData; preview meshes
                    // show free edges, and final meshes show none.
                    if (!IsPreview) y.EntityData = Arguments[0];
                    if (IsPreview) { y.EdgeStyle = Mesh.edgeStyleType.Free; } else { y.EdgeStyle = Mesh.edgeStyleType.None; }
                    y.LineWeightMethod = colorMethodType.byLayer;
                    y.LineWeight = 3f;
                    y.Color = Color.FromArgb(255, 255, 255, 0);
                    Lst_controlEntities.Add(y);
                    devDept.Eyeshot.Entities.Entity tmplin;
                    tmplin = new Line(StartPoint.X, StartPoint.Y, StartPoint.Z, EndPoint.X, EndPoint.Y, EndPoint.Z);
                    tmplin.Translate(0d, 0d, 50);
                    tmplin.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) tmplin.EntityData = Arguments[0];
                    tmplin.LineWeightMethod = colorMethodType.byLayer;
                    tmplin.LineWeight = 1f;
                    Lst_controlEntities.Add(tmplin);
                    // The start-point disc has a radius of one fifth of the symbol size, so 30
                    // gives 6; its label sits myleLin / 3 below the point, 10 in that example,
                    // with a text height of max(5, 30 / 12) = 5.
                    CircularRegion circle = new CircularRegion(StartPoint.X, StartPoint.Y, 0.0, myleLin / 5.0);
                    Mesh x;
                    x = circle.ConvertToMesh(0.0, Mesh.natureType.MulticolorSmooth);
                    x.Translate(0d, 0d, 200);
                    x.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) x.EntityData = Arguments[0];
                    if (IsPreview) { x.EdgeStyle = Mesh.edgeStyleType.Free; } else { x.EdgeStyle = Mesh.edgeStyleType.None; }
                    x.LineWeightMethod = colorMethodType.byLayer;
                    x.LineWeight = 2f;
                    x.Color = Color.FromArgb(255, 0, 0, 255);
                    Lst_controlEntities.Add(x);
                    devDept.Eyeshot.Entities.Text textE1;
                    textE1 = new devDept.Eyeshot.Entities.Text(StartPoint.X, StartPoint.Y - myleLin / 3.0, 0.0, StringDecoder.GetString(994826335), Math.Max(5, myleLin / 12.0), devDept.Eyeshot.Entities.Text.alignmentType.BaselineCenter);
                    textE1.Translate(0d, 0d, 200);
                    textE1.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) textE1.EntityData = Arguments[0];
                    textE1.LineWeightMethod = colorMethodType.byLayer;
                    textE1.LineWeight = 2f;
                    textE1.Color = Color.FromArgb(255, 0, 0, 255);
                    Lst_controlEntities.Add(textE1);
                    // The end point is marked with a square whose side is myleLin / 3, drawn in
                    // red against the blue start disc.
                    var region2 = new RectangularRegion(EndPoint.X, EndPoint.Y, myleLin / 3.0, myleLin / 3.0, 0, true);
                    Mesh x2;
                    x2 = region2.ConvertToMesh(0.0, Mesh.natureType.MulticolorSmooth);
                    x2.Translate(0d, 0d, 200);
                    x2.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) x2.EntityData = Arguments[0];
                    if (IsPreview) { x2.EdgeStyle = Mesh.edgeStyleType.Free; } else { x2.EdgeStyle = Mesh.edgeStyleType.None; }
                    x2.LineWeightMethod = colorMethodType.byLayer;
                    x2.LineWeight = 2f;
                    x2.Color = Color.FromArgb(255, 255, 0, 0);
                    Lst_controlEntities.Add(x2);
                    devDept.Eyeshot.Entities.Text textE2;
                    textE2 = new devDept.Eyeshot.Entities.Text(EndPoint.X, EndPoint.Y - myleLin / 3.0, 0.0, StringDecoder.GetString(994823869), Math.Max(5, myleLin / 12.0), devDept.Eyeshot.Entities.Text.alignmentType.BaselineCenter);
                    textE2.Translate(0d, 0d, 200);
                    textE2.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) textE2.EntityData = Arguments[0];
                    textE2.LineWeightMethod = colorMethodType.byLayer;
                    textE2.LineWeight = 2f;
                    textE2.Color = Color.FromArgb(255, 255, 0, 0);
                    Lst_controlEntities.Add(textE2);
                    double basey = (StartPoint.Y + EndPoint.Y) / 2;
                    // The Y-span label is placed to the right of the larger X, offset by myleLin /
                    // 6, at the mid Y. With the example points it sits at X = 30 + 5 = 35 and Y =
                    // 50, with a height of max(10, 5) = 10.
                    double basez = Math.Max(StartPoint.X, EndPoint.X) + myleLin / 6;
                    double basehh = Math.Round(Math.Abs(StartPoint.Y - EndPoint.Y), 1);
                    string baseh = basehh.ToString() + StringDecoder.GetString(994826326);
                    // The span is first rounded to one decimal as an absolute value, then given as
                    // a percentage of ReferenceLengthY. A span of 100 with a reference of 400
                    // gives 100 and then 25. Double division does not throw: a zero reference
                    // yields infinity, which flows into the text.
                    basehh = Math.Round(Math.Abs(StartPoint.Y - EndPoint.Y) * 100 / ReferenceLengthY, 1);
                    baseh = baseh + basehh.ToString() + StringDecoder.GetString(994826346);
                    // Spans under 0.1 replace the whole label with a fixed decoded string, so a
                    // zero span never shows 0/0.
                    if (Math.Abs(StartPoint.Y - EndPoint.Y) < 0.1) { baseh = StringDecoder.GetString(994828982); }
                    devDept.Eyeshot.Entities.Text textE3;
                    textE3 = new devDept.Eyeshot.Entities.Text(basez, basey, 0.0, baseh, Math.Max(10, myleLin / 6.0), devDept.Eyeshot.Entities.Text.alignmentType.MiddleLeft);
                    textE3.Translate(0d, 0d, 200);
                    textE3.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) textE3.EntityData = Arguments[0];
                    textE3.LineWeightMethod = colorMethodType.byLayer;
                    textE3.LineWeight = 2f;
                    textE3.Color = Color.FromArgb(255, 234, 10, 0);
                    Lst_controlEntities.Add(textE3);
                    double basex2 = (StartPoint.X + EndPoint.X) / 2;
                    // The X-span label mirrors the Y one: it sits at the mid X, above the larger Y
                    // by myleLin / 6, and is top-centred. A 30 span with a reference of 120 reads
                    // 30 and then 25.
                    double basez2 = Math.Max(StartPoint.Y, EndPoint.Y) + myleLin / 6;
                    double basehh2 = Math.Round(Math.Abs(StartPoint.X - EndPoint.X), 1);
                    string baseh2 = basehh2.ToString() + StringDecoder.GetString(994826326);
                    basehh2 = Math.Round(Math.Abs(StartPoint.X - EndPoint.X) * 100 / ReferenceLengthX, 1);
                    baseh2 = baseh2 + basehh2.ToString() + StringDecoder.GetString(994826346);
                    if (Math.Abs(StartPoint.X - EndPoint.X) < 0.1) { baseh2 = StringDecoder.GetString(994828982); }
                    devDept.Eyeshot.Entities.Text textE4;
                    textE4 = new devDept.Eyeshot.Entities.Text(basex2, basez2, 0.0, baseh2, Math.Max(10, myleLin / 6.0), devDept.Eyeshot.Entities.Text.alignmentType.TopCenter);
                    textE4.Translate(0d, 0d, 200);
                    textE4.ColorMethod = colorMethodType.byLayer;
                    if (!IsPreview) textE4.EntityData = Arguments[0];
                    textE4.LineWeightMethod = colorMethodType.byLayer;
                    textE4.LineWeight = 2f;
                    textE4.Color = Color.FromArgb(255, 234, 10, 0);
                    Lst_controlEntities.Add(textE4);
                }
                catch
                {

                }
            }
            // Markers are built independently of the dimensions, and each block has its own try,
            // so an exception in one block leaves the other's entities in the list. An exception
            // ends its block silently, keeping whatever entities were added before it.
            if (ShowMarkers)
            {
                try
                {
                    // Both markers use elevation 100, radii 50 and 60 and a weight of 2. Marker A
                    // keeps its horizontal layout, while marker B is turned a quarter turn.
                    DrawMarker(MarkerAX, MarkerAY, 100, 50, 60, true, Lst_controlEntities, 2f);
                    DrawMarker(MarkerBX, MarkerBY, 100, 50, 60, false, Lst_controlEntities, 2f);
                }
                catch
                {

                }
            }
        }
        else
        {
            // Reuses the entities the base class already holds in layer 0 instead of rebuilding
            // them.
            Lst_controlEntities.AddRange(EntitiesByLayer[0]);
        }
        return UpdateCollections(Blocks, LabelsBlocks);
    }

    /// <summary>
    /// Appends eight entities to the caller's list: two concentric circles at the given elevation,
    /// a long axis line, a short cross tick and four arrowhead strokes. The circles are never
    /// rotated, while each line is rotated 90° about Z through the centre when horizontal is false.
    /// </summary>
    private void DrawMarker(double centerX, double centerY, double elevation, int innerRadius, int outerRadius, bool horizontal, List<devDept.Eyeshot.Entities.Entity> Lst_controlEntities, float LineW)
    {
        Circle x1 = new Circle(centerX, centerY, elevation, innerRadius);
        if (!IsPreview) x1.EntityData = Arguments[0];
        x1.LineWeightMethod = colorMethodType.byLayer;
        x1.LineWeight = LineW;
        x1.ColorMethod = colorMethodType.byLayer;
        x1.Color = Color.FromArgb(255, 255, 142, 43);
        Lst_controlEntities.Add(x1);
        Circle x2 = new Circle(centerX, centerY, elevation, outerRadius);
        if (!IsPreview) x2.EntityData = Arguments[0];
        x2.LineWeightMethod = colorMethodType.byLayer;
        x2.LineWeight = LineW;
        x2.ColorMethod = colorMethodType.byLayer;
        x2.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(x2);
        // Axis line spanning four outer radii, centred on the marker: with radius 60 it runs from
        // centerX − 120 to centerX + 120.
        Line l1 = new Line(centerX - 2.0 * outerRadius, centerY, centerX + 2.0 * outerRadius, centerY);
        if (!horizontal) { l1.Rotate(System.Math.PI / 2, Vector3D.AxisZ, new Point3D(centerX, centerY, 0d)); }
        if (!IsPreview) l1.EntityData = Arguments[0];
        l1.LineWeightMethod = colorMethodType.byLayer;
        l1.LineWeight = LineW;
        l1.ColorMethod = colorMethodType.byLayer;
        l1.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(l1);
        // Cross tick one inner radius long, ±25 with radius 50, drawn perpendicular to the axis.
        Line l2 = new Line(centerX, centerY - 1.0 * innerRadius * 0.5, centerX, centerY + 1.0 * innerRadius * 0.5);
        if (!horizontal) { l2.Rotate(System.Math.PI / 2, Vector3D.AxisZ, new Point3D(centerX, centerY, 0d)); }
        if (!IsPreview) l2.EntityData = Arguments[0];
        l2.LineWeightMethod = colorMethodType.byLayer;
        l2.LineWeight = LineW;
        l2.ColorMethod = colorMethodType.byLayer;
        l2.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(l2);
        // Arrowhead stroke length along each axis is half the inner radius, 25 for radius 50. Tips
        // sit at ±2 × innerRadius (±100), so the arrows point outward along the axis and lie
        // inside the 120 reach of the axis line.
        double x = (innerRadius) / 2.0;
        devDept.Eyeshot.Entities.Entity line;
        line = new Line(centerX - 2.0 * innerRadius, centerY, centerX - 2.0 * innerRadius + x, centerY + x);
        if (!horizontal) { line.Rotate(System.Math.PI / 2, Vector3D.AxisZ, new Point3D(centerX, centerY, 0d)); }
        if (!IsPreview) line.EntityData = Arguments[0];
        line.LineWeightMethod = colorMethodType.byLayer;
        line.LineWeight = LineW;
        line.ColorMethod = colorMethodType.byLayer;
        line.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(line);
        devDept.Eyeshot.Entities.Entity line2;
        line2 = new Line(centerX - 2.0 * innerRadius, centerY, centerX - 2.0 * innerRadius + x, centerY - x);
        if (!horizontal) { line2.Rotate(System.Math.PI / 2, Vector3D.AxisZ, new Point3D(centerX, centerY, 0d)); }
        if (!IsPreview) line2.EntityData = Arguments[0];
        line2.LineWeightMethod = colorMethodType.byLayer;
        line2.LineWeight = LineW;
        line2.ColorMethod = colorMethodType.byLayer;
        line2.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(line2);
        devDept.Eyeshot.Entities.Entity line3;
        // The right-hand pair mirrors the left: strokes run from centerX + 100 back to centerX +
        // 75, one at +25 and one at −25 in Y.
        line3 = new Line(centerX + 2.0 * innerRadius, centerY, centerX + 2.0 * innerRadius - x, centerY + x);
        if (!horizontal) { line3.Rotate(System.Math.PI / 2, Vector3D.AxisZ, new Point3D(centerX, centerY, 0d)); }
        if (!IsPreview) line3.EntityData = Arguments[0];
        line3.LineWeightMethod = colorMethodType.byLayer;
        line3.LineWeight = LineW;
        line3.ColorMethod = colorMethodType.byLayer;
        line3.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(line3);
        devDept.Eyeshot.Entities.Entity line4;
        line4 = new Line(centerX + 2.0 * innerRadius, centerY, centerX + 2.0 * innerRadius - x, centerY - x);
        if (!horizontal) { line4.Rotate(System.Math.PI / 2, Vector3D.AxisZ, new Point3D(centerX, centerY, 0d)); }
        if (!IsPreview) line4.EntityData = Arguments[0];
        line4.LineWeightMethod = colorMethodType.byLayer;
        line4.LineWeight = LineW;
        line4.ColorMethod = colorMethodType.byLayer;
        line4.Color = Color.FromArgb(255, 255, 0, 0);
        Lst_controlEntities.Add(line4);
    }
}
