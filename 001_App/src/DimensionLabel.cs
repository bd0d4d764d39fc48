/*
 * Draws a level marker for one storey at a fixed elevation: a rectangle around the given bounds,
 * padded by 50 units on each side, plus a title text and a level text to its left. When a contour
 * is supplied, the rectangle is used only to find where the contour's first and last segments
 * cross it, and a single horizontal line between those crossings is drawn instead. Equality and
 * the hash are built from the constructor values, so two labels built from the same data compare
 * equal. ClassifyItems reuses entities that GetEntities already returns and builds new ones only
 * when there are none. It files everything under layer key 0 and passes the result to
 * UpdateCollections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

internal sealed class DimensionLabel : EntityBase2
{
    private double elevation;
    private string title;
    private double minX;
    private double minY;
    private double maxX;
    private double maxY;
    private (bool, byte, byte, byte, byte)? colorSpec;
    private ContourPath contour;

    public DimensionLabel(object owner, AnalysisContext context, double elevation, string title, double minX, double minY, double maxX, double maxY, (bool, byte, byte, byte, byte)? colorSpec, ContourPath contour = null)
        : base(0, new object[] { owner }, context, null, null)
    {
        // The bounds are stored widened by this margin, so a box of 0..1000 becomes -50..1050 in
        // the stored fields and in every line drawn from them.
        double margin = 50d;
        this.elevation = elevation;
        this.title = title;
        this.minX = minX - margin;
        this.minY = minY - margin;
        this.maxX = maxX + margin;
        this.maxY = maxY + margin;
        this.colorSpec = colorSpec;
        this.contour = contour;
        // Hash combining with seed 17 and multiplier 23; minX..maxY here are the constructor
        // parameters, not the padded fields, which still matches Equals because the padding is
        // always the same 50. The title must be non-null, since GetHashCode is called on it.
        HashCode = 17;
        HashCode = HashCode * 23 + elevation.GetHashCode();
        HashCode = HashCode * 23 + title.GetHashCode();
        HashCode = HashCode * 23 + minX.GetHashCode();
        HashCode = HashCode * 23 + minY.GetHashCode();
        HashCode = HashCode * 23 + maxX.GetHashCode();
        HashCode = HashCode * 23 + maxY.GetHashCode();
        HashCode = HashCode * 23 + colorSpec.GetHashCode();
        if (contour != null)
        {
            // Only the contour's data contributes to the hash, and only when a contour was given.
            HashCode = HashCode * 23 + contour.GetContour().GetHashCode();
        }
    }

    public override bool Equals(object obj)
    {
        // Base equality is checked first, so the label-specific fields are compared only when the
        // base part already matches.
        if (!base.Equals(obj))
        {
            return false;
        }
        DimensionLabel other = obj as DimensionLabel;
        // The contour is compared by reference, not by content.
        if (other != null && elevation == other.elevation && title == other.title && minX == other.minX && minY == other.minY && maxX == other.maxX && maxY == other.maxY && (object)contour == (object)other.contour)
        {
            (bool, byte, byte, byte, byte)? mine = colorSpec;
            (bool, byte, byte, byte, byte)? theirs = other.colorSpec;
            // The optional colour tuples are equal when both are absent, or when both are present
            // and all five parts match.
            bool hasValue = mine.HasValue;
            if (hasValue != theirs.HasValue)
            {
                return false;
            }
            if (!hasValue)
            {
                return true;
            }
            var a = mine.GetValueOrDefault();
            var b = theirs.GetValueOrDefault();
            return a.Item1 == b.Item1 && a.Item2 == b.Item2 && a.Item3 == b.Item3 && a.Item4 == b.Item4 && a.Item5 == b.Item5;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return HashCode;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        List<Entity> entities = new List<Entity>();
        List<Label> labels = new List<Label>();
        var entitiesByLayer = new Dictionary<int, IEnumerable<Entity>>();
        entitiesByLayer[0] = entities;
        var labelsByLayer = new Dictionary<int, IEnumerable<Label>>();
        labelsByLayer[0] = labels;
        // Entities that already exist are reused as they are; the geometry below is built only
        // when GetEntities yields none.
        if (!GetEntities().Any())
        {
            List<Line> lines = new List<Line>();
            // Four edges of the padded rectangle at the label's elevation: bottom, top, left, then
            // right.
            lines.Add(new Line(minX, minY, elevation, maxX, minY, elevation));
            lines.Add(new Line(minX, maxY, elevation, maxX, maxY, elevation));
            lines.Add(new Line(minX, minY, elevation, minX, maxY, elevation));
            lines.Add(new Line(maxX, minY, elevation, maxX, maxY, elevation));
            // The conversion result is unwrapped with .Value, so colorSpec must map to a colour.
            Color color = AnnotationToolCommand.ToColor(colorSpec).Value;
            if (contour != null)
            {
                // Only the closed segments of the first storey key are used.
                StoryInfo story = contour.GetClosedSegments().Keys.First();
                IEnumerable<Segment2D> segments = contour.GetClosedSegments()[story];
                // The first and last segments are cloned before use, so the intersection work
                // reads copies rather than the contour's own segments.
                Segment2D firstSegment = (Segment2D)segments.First().Clone();
                Segment2D lastSegment = (Segment2D)segments.Last().Clone();
                double startX = minX;
                double endX = maxX;
                double minParam = double.MaxValue;
                Point2D startPoint = null;
                double maxParam = double.MinValue;
                Point2D endPoint = null;
                // Each rectangle edge is tested against both end segments, unbounded on both
                // sides. The smallest parameter on the first segment and the largest on the last
                // segment win. Example: a parameter of 0.25 on a first segment of length 400 gives
                // startX = 100.
                foreach (Line edge in lines)
                {
                    Segment2D edgeSegment = new Segment2D(edge.StartPoint.X, edge.StartPoint.Y, edge.EndPoint.X, edge.EndPoint.Y);
                    var first = AnnotationToolCommand.IntersectLines(firstSegment.P0, firstSegment.P1, edgeSegment.P0, edgeSegment.P1, false, false, 0d, 0d);
                    if (first.HasValue && first.Value.Item1 < minParam)
                    {
                        minParam = first.Value.Item1;
                        startPoint = first.Value.Item2;
                        startX = minParam * firstSegment.Length;
                    }
                    var last = AnnotationToolCommand.IntersectLines(lastSegment.P0, lastSegment.P1, edgeSegment.P0, edgeSegment.P1, false, false, 0d, 0d);
                    if (last.HasValue && last.Value.Item1 > maxParam)
                    {
                        maxParam = last.Value.Item1;
                        endPoint = last.Value.Item2;
                        endX = maxParam * lastSegment.Length;
                    }
                }
                // The rectangle edges are dropped; at most one horizontal line at y = 5 from
                // startX to endX replaces them. It is added only when both crossings were found,
                // while the two texts below are added either way.
                lines.Clear();
                if (startPoint != null && endPoint != null)
                {
                    lines.Add(new Line(startX, 5d, elevation, endX, 5d, elevation));
                }
                foreach (Line line in lines)
                {
                    line.ColorMethod = colorMethodType.byLayer;
                    line.LineWeightMethod = colorMethodType.byLayer;
                    line.LineWeight = 1f;
                    line.Color = color;
                    entities.Add(line);
                }
                string name = title;
                // The title hangs from its top-right corner at y = 5 and the level text sits on
                // its baseline at y = -5, both 100 units left of startX, so they stack around the
                // line.
                Text nameText = new Text(Plane.XZ, new Point3D(startX - 100d, 5d, elevation), name, 50d, Text.alignmentType.TopRight);
                nameText.EntityData = Arguments[0];
                nameText.ColorMethod = colorMethodType.byLayer;
                nameText.LineWeightMethod = colorMethodType.byLayer;
                nameText.LineWeight = 2f;
                nameText.Color = color;
                entities.Add(nameText);
                // The level value is the elevation divided by 100, e.g. 350 becomes 3.5, placed
                // into a decoded format string followed by a decoded suffix.
                string level = string.Format(StringDecoder.GetString(994826482), elevation / 100d) + StringDecoder.GetString(994830532);
                Text levelText = new Text(Plane.XZ, new Point3D(startX - 100d, -5d, elevation), level, 30d, Text.alignmentType.BaselineRight);
                levelText.EntityData = Arguments[0];
                levelText.ColorMethod = colorMethodType.byLayer;
                levelText.LineWeightMethod = colorMethodType.byLayer;
                levelText.LineWeight = 2f;
                levelText.Color = color;
                entities.Add(levelText);
            }
            else
            {
                // Without a contour, the four rectangle edges are drawn and the texts are anchored
                // 100 units left of the padded minX, 5 units above and below the padded minY.
                foreach (Line line in lines)
                {
                    line.ColorMethod = colorMethodType.byLayer;
                    line.LineWeightMethod = colorMethodType.byLayer;
                    line.LineWeight = 1f;
                    line.Color = color;
                    entities.Add(line);
                }
                string name = title;
                Text nameText = new Text(Plane.XZ, new Point3D(minX - 100d, minY + 5d, elevation), name, 50d, Text.alignmentType.TopRight);
                nameText.EntityData = Arguments[0];
                nameText.ColorMethod = colorMethodType.byLayer;
                nameText.LineWeightMethod = colorMethodType.byLayer;
                nameText.LineWeight = 2f;
                nameText.Color = color;
                entities.Add(nameText);
                string level = string.Format(StringDecoder.GetString(994826482), elevation / 100d) + StringDecoder.GetString(994830532);
                Text levelText = new Text(Plane.XZ, new Point3D(minX - 100d, minY - 5d, elevation), level, 30d, Text.alignmentType.BaselineRight);
                levelText.EntityData = Arguments[0];
                levelText.ColorMethod = colorMethodType.byLayer;
                levelText.LineWeightMethod = colorMethodType.byLayer;
                levelText.LineWeight = 2f;
                levelText.Color = color;
                entities.Add(levelText);
            }
        }
        else
        {
            entities.AddRange(GetEntities());
        }
        // Entity and label lists are passed keyed by layer 0 only.
        return UpdateCollections(entitiesByLayer, labelsByLayer);
    }
}
