/*
 * Produces the display entities for one analysis section: a boundary outline coloured by the spec,
 * then either an elevation label or a small disc marker, plus the grid lines of one building
 * level. The constructor stores every option and folds them into a hash that, together with
 * Equals, makes builders with the same inputs compare equal. ClassifyItems creates entities only
 * when GetEntities yields nothing, and otherwise returns what it yields. Grid lines come from a 2D
 * point array and are merged into straight runs by CanExtend. They can then be raised by zOffset
 * and, when a contour is given, replaced by segments joining their crossings with the contour's
 * first closed path, laid out by distance along that path.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using Color = System.Drawing.Color;

/// <summary>
/// Builds the entities shown for one section: boundary markers coloured by the
/// analysis spec, an optional elevation label and the level's grid lines, which can
/// be raised by an offset and projected onto a contour path.
/// </summary>
internal sealed class SectionEntityBuilder : EntityBase2
{
    private FrameAnalysis analysis;
    private BuildingLevel level;
    private bool transformed;
    private bool showGrid;
    private bool showMarker;
    private bool showLabel;
    /// <summary>
    /// Vertical lift applied only to grid lines, never to the boundary, label or disc.
    /// </summary>
    private double zOffset;
    /// <summary>
    /// When null, the boundary is not clipped and the grid is not projected.
    /// </summary>
    private ContourPath contour;

    public SectionEntityBuilder(
        object owner, AnalysisContext context, FrameAnalysis analysis, BuildingLevel level,
        bool transformed, bool showGrid, bool showMarker, bool showLabel,
        double zOffset = 0d, ContourPath contour = null)
        : base(0, new object[] { owner }, context, null, null)
    {
        this.analysis = analysis;
        this.level = level;
        this.transformed = transformed;
        this.showGrid = showGrid;
        this.showMarker = showMarker;
        this.showLabel = showLabel;
        this.zOffset = zOffset;
        this.contour = contour;

        // ---- identity ----
        HashCode = 17;
        // The spec's hash is folded in only when both analysis and spec exist; the next steps also
        // skip null inputs instead of adding a placeholder.
        if (analysis != null && analysis.GetSpec() != null)
            HashCode = HashCode * 23 + analysis.GetSpec().GetHashCode();
        if (level != null)
            HashCode = HashCode * 23 + level.GetHashCode();
        HashCode = HashCode * 23 + transformed.GetHashCode();
        HashCode = HashCode * 23 + showGrid.GetHashCode();
        HashCode = HashCode * 23 + showMarker.GetHashCode();
        HashCode = HashCode * 23 + showLabel.GetHashCode();
        HashCode = HashCode * 23 + zOffset.GetHashCode();
        // The hash uses the value from GetContour(), but Equals compares the contour by reference.
        if (contour != null)
            HashCode = HashCode * 23 + contour.GetContour().GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Base equality must hold first. Analysis, level and contour are then compared by
        // reference, so two distinct but equivalent levels make the builders unequal.
        if (!base.Equals(obj)) return false;
        var p = obj as SectionEntityBuilder;
        return (p != null)
            && ReferenceEquals(analysis, p.analysis)
            && ReferenceEquals(level, p.level)
            && (transformed == p.transformed)
            && (showGrid == p.showGrid)
            && (showMarker == p.showMarker)
            && (showLabel == p.showLabel)
            && ReferenceEquals(contour, p.contour)
            && (zOffset == p.zOffset);
    }

    /// <summary>
    /// Returns the value fixed in the constructor; the fields it depends on are assigned nowhere
    /// else in this class.
    /// </summary>
    public override int GetHashCode() => HashCode;

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>)
        ClassifyItems(ViewDisplayState state, RegionBuilder2 region)
    {
        var rendered = new List<Entity>();
        var labelsRendered = new List<Label>();
        // The lists are registered under key 0 before they are filled, so later Adds to rendered
        // fill that group; labelsRendered receives nothing here.
        var renderedGroups = new Dictionary<int, IEnumerable<Entity>> { { 0, rendered } };
        var labelsRenderedGroups = new Dictionary<int, IEnumerable<Label>> { { 0, labelsRendered } };

        if (!GetEntities().Any())
        {
            var lines = new List<Line>();

            // Every boundary, label and disc entity sits at this elevation.
            double z = analysis.Elevation;

            if (showMarker)
            {
                // ---- Padded bounding box ----
                double pad = 50.0;
                // The minimum corner is pulled back by pad and the maximum corner pushed out by
                // pad.
                double minX = analysis.Model.GetOriginX() - pad;
                double minY = analysis.Model.GetOriginY() - pad;
                double maxX = analysis.Model.GetOriginZ() + pad;
                double maxY = analysis.Model.GetSpanX() + pad;

                // ---- Boundary line family ----
                var gridLines = new List<Line>();
                // Bottom, top, left and right edges, all at height z.
                gridLines.Add(new Line(minX, minY, z, maxX, minY, z));
                gridLines.Add(new Line(minX, maxY, z, maxX, maxY, z));
                gridLines.Add(new Line(minX, minY, z, minX, maxY, z));
                gridLines.Add(new Line(maxX, minY, z, maxX, maxY, z));

                // ---- Clip boundary to the contour, if it exists ----
                if (contour != null)
                {
                    // Only the first closed segment set of the contour is used. The first segment of
                    // that curve drives the clipping.
                    var win = contour.GetClosedSegments().Keys.First();
                    // Works on a clone of the first segment so that the contour's own segment is
                    // not touched.
                    var outerCurve = contour.GetClosedSegments()[win];
                    var first = (Segment2D)outerCurve.First().Clone();
                    double clipNear = minX;
                    double clipFar = maxX;
                    // The smallest and largest intersection parameters along the first segment are
                    // tracked. Each parameter is scaled by that segment's length to get a distance,
                    // e.g. t 0.25 on a length of 400 gives 100.
                    double tMin = double.MaxValue;
                    Point2D pMin = null;
                    double tMax = double.MinValue;
                    Point2D pMax = null;
                    // Each boundary edge becomes a 2D segment and is intersected with the first
                    // contour segment. For example, hits at t 0.1 and 0.9 on a 400-long segment
                    // give clipNear 40 and clipFar 360.
                    foreach (Line l in gridLines)
                    {
                        var gl = new Segment2D(l.StartPoint.X, l.StartPoint.Y, l.EndPoint.X, l.EndPoint.Y);
                        var res = AnnotationToolCommand.IntersectLines(first.P0, first.P1, gl.P0, gl.P1, false, false, 0d, 0d);
                        if (res.HasValue && res.Value.Item1 < tMin) { tMin = res.Value.Item1; pMin = res.Value.Item2; clipNear = tMin * first.Length; }
                        var res2 = AnnotationToolCommand.IntersectLines(first.P0, first.P1, gl.P0, gl.P1, false, false, 0d, 0d);
                        if (res2.HasValue && res2.Value.Item1 > tMax) { tMax = res2.Value.Item1; pMax = res2.Value.Item2; clipFar = tMax * first.Length; }
                    }

                    gridLines.Clear();
                    // The four edges are replaced by a single line from clipNear to clipFar at y
                    // 5, and only when both extremes were found; otherwise no boundary line is
                    // drawn.
                    if (pMin != null && pMax != null) gridLines.Add(new Line(clipNear, 5, z, clipFar, 5, z));

                    (bool, byte, byte, byte, byte)? rawColor = ((bool, byte, byte, byte, byte)?)analysis.ResolveCached(analysis.Spec, new[] { CalcerKeys2.DisplayColor });
                    // The spec must resolve to a colour. If ToColor returns an empty value,
                    // reading .Value throws.
                    Color mesh1Color = AnnotationToolCommand.ToColor(rawColor).Value;
                    foreach (var grid in gridLines)
                    {
                        // Colour and line weight are set explicitly on each entity as well as the
                        // by-layer methods.
                        grid.ColorMethod = colorMethodType.byLayer;
                        grid.LineWeightMethod = colorMethodType.byLayer;
                        grid.LineWeight = 2;
                        grid.Color = mesh1Color;
                        rendered.Add(grid);
                    }

                    // A disc of radius 20 in the XZ plane, placed pad before clipNear, then moved
                    // up to the section elevation and tagged with the spec.
                    var circ1 = Region.CreateCircle(Plane.XZ, clipNear - pad, 0, 20);
                    var mesh1 = circ1.ConvertToMesh(0, Mesh.natureType.MulticolorSmooth);
                    mesh1.Translate(0, 0, analysis.Elevation);
                    mesh1.EntityData = analysis.Spec;
                    mesh1.ColorMethod = colorMethodType.byLayer;
                    mesh1.LineWeightMethod = colorMethodType.byLayer;
                    mesh1.EdgeStyle = Mesh.edgeStyleType.None;
                    mesh1.Color = mesh1Color;
                    rendered.Add(mesh1);
                }
                else
                {
                    (bool, byte, byte, byte, byte)? rawColor = ((bool, byte, byte, byte, byte)?)analysis.ResolveCached(analysis.Spec, new[] { CalcerKeys2.DisplayColor });
                    Color mesh1Color = AnnotationToolCommand.ToColor(rawColor).Value;
                    foreach (var grid in gridLines)
                    {
                        grid.ColorMethod = colorMethodType.byLayer;
                        grid.LineWeightMethod = colorMethodType.byLayer;
                        grid.LineWeight = 2;
                        grid.Color = mesh1Color;
                        rendered.Add(grid);
                    }

                    // A section shows either the text label or the disc marker, never both.
                    if (showLabel)
                    {
                        // The elevation is divided by 100 before formatting, so z 350 is passed to
                        // the format as 3.5.
                        string labelText = analysis.GetSpecLabel() + StringDecoder.GetString(994826488)
                            + string.Format(StringDecoder.GetString(994826482), z / 100d)
                            + StringDecoder.GetString(994826371);

                        // Text of height 50, placed 100 in from the left edge and 20 below the
                        // bottom edge.
                        var text = new Text(Plane.XY, new Point3D(minX + 100, minY - 20, z), labelText, 50, Text.alignmentType.BottomLeft);
                        text.EntityData = analysis.Spec;
                        text.ColorMethod = colorMethodType.byLayer;
                        text.LineWeightMethod = colorMethodType.byLayer;
                        text.LineWeight = 2;
                        text.Color = mesh1Color;
                        rendered.Add(text);
                    }
                    else
                    {
                        // The disc sits pad left of minX in the XZ plane, then is shifted to minY
                        // and up to the elevation.
                        var circ2 = Region.CreateCircle(Plane.XZ, minX - pad, 0, 20);
                        var mesh2 = circ2.ConvertToMesh(0, Mesh.natureType.MulticolorSmooth);
                        mesh2.Translate(0, minY, analysis.Elevation);
                        mesh2.EntityData = analysis.Spec;
                        mesh2.ColorMethod = colorMethodType.byLayer;
                        mesh2.LineWeightMethod = colorMethodType.byLayer;
                        mesh2.EdgeStyle = Mesh.edgeStyleType.None;
                        mesh2.Color = mesh1Color;
                        rendered.Add(mesh2);
                    }
                }
            }

            if (showGrid)
            {
                (bool, byte, byte, byte, byte)? rawGridColor = ((bool, byte, byte, byte, byte)?)analysis.ResolveCached(level, new[] { CalcerKeys2.DisplayColor });
                // The level's own display colour is used, with a fixed colour of alpha 150 as the
                // fallback when none resolves.
                Color? gridColor = AnnotationToolCommand.ToColor(rawGridColor);
                if (!gridColor.HasValue)
                    gridColor = Color.FromArgb(150, 0, 166, 250);

                // Rows are the first array dimension and columns the second; the array is looked
                // up by the level in either the transformed or the plain grid set.
                Point3D[,] points = transformed ? analysis.TransformedGrids[level] : analysis.GridPoints[level];
                int rows = points.GetLength(0);
                int cols = points.GetLength(1);

                // ---- Grid lines along rows, collinear pieces merged ----
                Line current = null;
                // Walks each adjacent pair in a row. For points (0,0), (100,0) and (200,0) the
                // second pair extends the first line, giving one line from 0 to 200. Extending
                // mutates a Line that is already in the list.
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols - 1; c++)
                    {
                        if (CanExtend(current, points[r, c], points[r, c + 1]))
                        {
                            current.EndPoint = points[r, c + 1];
                        }
                        else
                        {
                            current = new Line(points[r, c], points[r, c + 1]);
                            current.ColorMethod = colorMethodType.byLayer;
                            current.Color = gridColor.Value;
                            lines.Add(current);
                        }
                    }
                }

                // ---- Grid lines along columns, collinear pieces merged ----
                current = null;
                // Reset so the column pass cannot extend the last row line.
                for (int c = 0; c < cols; c++)
                {
                    for (int r = 0; r < rows - 1; r++)
                    {
                        if (CanExtend(current, points[r, c], points[r + 1, c]))
                        {
                            current.EndPoint = points[r + 1, c];
                        }
                        else
                        {
                            current = new Line(points[r, c], points[r + 1, c]);
                            current.ColorMethod = colorMethodType.byLayer;
                            current.Color = gridColor.Value;
                            lines.Add(current);
                        }
                    }
                }

                // Lines are cloned, lifted and keep their EntityData; the unshifted lines are
                // dropped. An offset of 30 moves z 300 to 330.
                if (zOffset != 0d)
                {
                    var shifted = new List<Line>();
                    foreach (var line in lines)
                    {
                        var copy = (Line)line.Clone();
                        copy.Translate(0, 0, zOffset);
                        copy.EntityData = line.EntityData;
                        shifted.Add(copy);
                    }
                    lines = new List<Line>(shifted);
                }

                // ---- Project the grid onto the contour path ----
                if (contour != null)
                {
                    // Only the first closed path of the contour is used.
                    var path = contour.GetClosedPaths()[contour.GetClosedPaths().Keys.First()];
                    var hits = new List<(double, Point3D)>();
                    foreach (var line in lines.Where(l => l != null).ToArray())
                    {
                        // The line is flattened to z 0 so it can be intersected with the planar
                        // path.
                        var flat = new Line(new Point3D(line.StartPoint.X, line.StartPoint.Y, 0), new Point3D(line.EndPoint.X, line.EndPoint.Y, 0));
                        Point3D[] crossings = path.IntersectWith(flat);
                        if (crossings != null && crossings.Length != 0)
                        {
                            try
                            {
                                // Z is interpolated by the flat distance to the first crossing. A
                                // line rising from 0 to 100 and crossing 25 along a flat length of
                                // 100 gets z 25.
                                var hit = new Point3D(crossings[0].X, crossings[0].Y,
                                    line.StartPoint.Z + (line.EndPoint.Z - line.StartPoint.Z) * crossings[0].DistanceTo(flat.StartPoint) / flat.EndPoint.DistanceTo(flat.StartPoint));
                                path.ClosestPointTo(crossings[0], out double t);
                                // The hit is unrolled to (distance along contour, 0, z), with t
                                // kept for ordering. A line whose computation throws adds no hit.
                                hit = new Point3D(contour.MeasureLength(contour.GetClosedPaths().Keys.First(), hit.X, hit.Y), 0, hit.Z);
                                hits.Add((t, hit));
                            }
                            catch
                            {
                            }
                        }
                    }

                    var projected = new List<Line>();
                    // Hits are sorted by path parameter, and consecutive hits are joined. With
                    // fewer than two hits, no grid lines remain.
                    Point3D[] ordered = hits.OrderBy(h => h.Item1).Select(h => h.Item2).ToArray();
                    if (ordered.Length > 1)
                    {
                        for (int i = 0; i < ordered.Length - 1; i++)
                        {
                            var segment = new Line(ordered[i], ordered[i + 1]);
                            segment.ColorMethod = colorMethodType.byLayer;
                            segment.Color = gridColor.Value;
                            projected.Add(segment);
                        }
                    }
                    lines = new List<Line>(projected);
                }
            }

            // Grid lines are appended after any boundary entities.
            rendered.AddRange(lines);
        }
        else
        {
            // Entities already present are returned as they are, and nothing is rebuilt.
            rendered.AddRange(GetEntities());
        }

        return UpdateCollections(renderedGroups, labelsRenderedGroups);
    }

    /// <summary>
    /// Decides whether a piece continues the current line. There must be a current line, its end
    /// must equal the piece's start exactly with no tolerance, and both tangents must count as
    /// coincident by Vector3D.AreCoincident.
    /// </summary>
    private static bool CanExtend(Line line, Point3D start, Point3D end)
    {
        return line != null
            && line.EndPoint.X == start.X
            && line.EndPoint.Y == start.Y
            && line.EndPoint.Z == start.Z
            && Vector3D.AreCoincident(line.Tangent, new Line(start, end).Tangent);
    }
}
