/*
 * Builds the shared drawing symbols for an analysis view and emits the entities that show members,
 * grids, wind loads and deformed frames. EnsureStandardSymbols registers a text style, line types
 * and named blocks on an AnalysisContext only when the name is missing, and later code refers to
 * them by name, such as the arrow block used by CreateArrowReference. Most drawing methods queue
 * operation objects on the context under a numeric slot and register snap points or lines;
 * DrawDimensionLabel and DrawAxisLeaders add entities directly. DrawMemberResults is the main
 * path: it picks the analysis for a story, may build wind arrows and deformed frame lines, walks
 * every element of every level, then draws grids, the section builder and the building. When a
 * ContourPath is given, the Transform helpers flatten coordinates so x becomes a length measured
 * along the path and y becomes 0. Two static caches keyed by size hold symbol regions between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Views;
using PrilaFens;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class AnalysisDrawing
{
    /// <summary>
    /// Each name is resolved once when the type initializes. EnsureStandardSymbols uses these same
    /// names both to test whether an item exists and to register it, and block references elsewhere
    /// look the blocks up by these names, so every user must read the fields rather than repeat the
    /// values.
    /// </summary>
    internal static string TextStyleName = StringDecoder.GetString(994824617);
    internal static string DashDotLineType = StringDecoder.GetString(994824638);
    internal static string DashDotDotLineType = StringDecoder.GetString(994824265);
    internal static string DashLineType = StringDecoder.GetString(994824283);
    internal static string ShortDashLineType = StringDecoder.GetString(994824299);
    internal static string DottedLineType = StringDecoder.GetString(994824314);
    internal static string SlopeTickBlock = StringDecoder.GetString(994824197);
    internal static string TickMarkBlock = StringDecoder.GetString(994824208);
    internal static string HatchMarkBlock = StringDecoder.GetString(994824226);
    internal static string SmallCrossBlock = StringDecoder.GetString(994824399);
    internal static string AxisLineBlock = StringDecoder.GetString(994824408);
    internal static string DoubleBarBlock = StringDecoder.GetString(994824430);
    internal static string AngleMarkBlock = StringDecoder.GetString(994824446);
    internal static string NegativeAngleMarkBlock = StringDecoder.GetString(994824331);
    internal static string CenterCrossBlock = StringDecoder.GetString(994824340);
    internal static string PointMarkerBlock = StringDecoder.GetString(994824356);
    internal static string ArrowHeadBlock = StringDecoder.GetString(994824370);

    /// <summary>
    /// Keyed by the exact double passed as size, so 10.0 and 10.0000001 get separate entries. The
    /// same Region[] instance is handed to every caller asking for that size, so any change a
    /// caller makes to the regions shows up in later calls.
    /// </summary>
    private static Dictionary<double, Region[]> leftSymbolCache = new Dictionary<double, Region[]>();
    private static Dictionary<double, Region[]> rightSymbolCache = new Dictionary<double, Region[]>();


    /// <summary>
    /// Returns one region traced as a twelve-point closed outline: a top and a bottom flange
    /// spanning x from -size/4 to size/4, joined by a web centred on x = 0. The thickness of 0.3
    /// does not scale with size. Example, size 10: the flanges span x -2.5 to 2.5, the top flange
    /// runs from y 5 down to 4.7, and the web spans x -0.15 to 0.15 between y 4.7 and -4.7.
    /// </summary>
    internal static Region[] BuildLeftSymbolRegion(double size)
    {
        // A cache hit returns the stored array itself, not a new one.
        if (leftSymbolCache.TryGetValue(size, out var cached))
            return cached;
        var thickness = 0.3;
        // The outline is the full web thickness split as thickness/2 on each side of x = 0, which
        // keeps the shape symmetric about the y axis.
        var region = AnnotationToolCommand.CreateRegion(new[]
        {
            new Point3D(-size / 4, size / 2, 0),
            new Point3D(size / 4, size / 2, 0),
            new Point3D(size / 4, size / 2 - thickness, 0),
            new Point3D(thickness / 2, size / 2 - thickness, 0),
            new Point3D(thickness / 2, -size / 2 + thickness, 0),
            new Point3D(size / 4, -size / 2 + thickness, 0),
            new Point3D(size / 4, -size / 2, 0),
            new Point3D(-size / 4, -size / 2, 0),
            new Point3D(-size / 4, -size / 2 + thickness, 0),
            new Point3D(-thickness / 2, -size / 2 + thickness, 0),
            new Point3D(-thickness / 2, size / 2 - thickness, 0),
            new Point3D(-size / 4, size / 2 - thickness, 0)
        }, 0.1, false, false, false);
        var regions = new[] { region };
        // Stored only after CreateRegion returns, so an exception there leaves nothing cached and
        // the next call tries again.
        leftSymbolCache[size] = regions;
        return regions;
    }

    /// <summary>
    /// Returns a nine-point outline lying entirely in x from 0 to size/4: flanges at the top and
    /// bottom and a web of the full 0.3 thickness along x = 0 to 0.3, so the opening faces +x. The
    /// last point (0,0,0) lies on the x = 0 edge between (0,-size/2) and the start. Example, size
    /// 10: x spans 0 to 2.5 and the web spans x 0 to 0.3 between y 4.7 and -4.7.
    /// </summary>
    internal static Region[] BuildRightSymbolRegion(double size)
    {
        // Uses its own cache, separate from the left symbol, so equal sizes do not collide between
        // the two shapes.
        if (rightSymbolCache.TryGetValue(size, out var cached))
            return cached;
        var thickness = 0.3;
        var region = AnnotationToolCommand.CreateRegion(new[]
        {
            new Point3D(0, size / 2, 0),
            new Point3D(size / 4, size / 2, 0),
            new Point3D(size / 4, size / 2 - thickness, 0),
            new Point3D(thickness, size / 2 - thickness, 0),
            new Point3D(thickness, -size / 2 + thickness, 0),
            new Point3D(size / 4, -size / 2 + thickness, 0),
            new Point3D(size / 4, -size / 2, 0),
            new Point3D(0, -size / 2, 0),
            new Point3D(0, 0, 0)
        }, 0.1, false, false, false);
        var regions = new[] { region };
        rightSymbolCache[size] = regions;
        return regions;
    }

    /// <summary>
    /// Safe to call on every draw: each text style, line type and block is added only when no item
    /// with that name exists, and an existing item with the name is kept as it is even if its
    /// content differs. DrawMemberResults calls this before any block reference is created.
    /// </summary>
    internal static void EnsureStandardSymbols(AnalysisContext context)
    {
        if (!context.TextStyles.Any(item => item.Name == TextStyleName))
        {
            // Font height 1 and an empty font name; the font comes from the file name set on the
            // next line.
            var textStyle = new TextStyle(TextStyleName, string.Empty, System.Drawing.FontStyle.Regular, 1);
            textStyle.FileName = StringDecoder.GetString(994825024);
            context.TextStyles.Add(textStyle);
        }

        // Patterns alternate positive and negative lengths. DashDot is 45, -30, 0, -30; DashDotDot
        // differs only in having 1 instead of 0 as its third element. The three plain dash types
        // use equal on and off lengths of 30, 20 and 10.
        if (!context.LineTypes.Any(item => item.Name == DashDotLineType))
            context.LineTypes.Add(DashDotLineType, new[] { 45f, -30f, 0f, -30f });
        if (!context.LineTypes.Any(item => item.Name == DashDotDotLineType))
            context.LineTypes.Add(DashDotDotLineType, new[] { 45f, -30f, 1f, -30f });
        if (!context.LineTypes.Any(item => item.Name == DashLineType))
            context.LineTypes.Add(DashLineType, new[] { 30f, -30f });
        if (!context.LineTypes.Any(item => item.Name == ShortDashLineType))
            context.LineTypes.Add(ShortDashLineType, new[] { 20f, -20f });
        if (!context.LineTypes.Any(item => item.Name == DottedLineType))
            context.LineTypes.Add(DottedLineType, new[] { 10f, -10f });

        // Builds a triangle standing on a base line from x -50 to 50. PointAt(0.4) and
        // PointAt(0.6) give x -10 and 10, 20 apart, so the base line is offset by -12 and its
        // midpoint becomes the apex, 12 units to one side of x = 0. Lines from the apex to those
        // two points close the triangle.
        if (!context.Blocks.Any(item => item.Name == SlopeTickBlock))
        {
            var block = new Block(SlopeTickBlock, new Point3D(0, 0, 0));
            var baseLine = new Segment2D(-50, 0, 50, 0);
            var left = baseLine.PointAt(0.4);
            var right = baseLine.PointAt(0.6);
            var apex = baseLine.Offset(-0.6 * left.DistanceTo(right)).PointAt(0.5);
            var baseEntity = new Line(Plane.XY, baseLine.P0.X, baseLine.P0.Y, baseLine.P1.X, baseLine.P1.Y);
            var leftEntity = new Line(Plane.XY, apex.X, apex.Y, left.X, left.Y);
            var rightEntity = new Line(Plane.XY, apex.X, apex.Y, right.X, right.Y);
            // The line type is taken from each line itself so the dotted pattern always shows,
            // while the colour follows the parent so it comes from whatever references the block.
            baseEntity.LineTypeMethod = colorMethodType.byEntity;
            leftEntity.LineTypeMethod = colorMethodType.byEntity;
            rightEntity.LineTypeMethod = colorMethodType.byEntity;
            baseEntity.LineTypeName = DottedLineType;
            leftEntity.LineTypeName = DottedLineType;
            rightEntity.LineTypeName = DottedLineType;
            baseEntity.ColorMethod = colorMethodType.byParent;
            leftEntity.ColorMethod = colorMethodType.byParent;
            rightEntity.ColorMethod = colorMethodType.byParent;
            block.Entities.Add(baseEntity);
            block.Entities.Add(leftEntity);
            block.Entities.Add(rightEntity);
            context.Blocks.Add(block);
        }

        // A horizontal line from x -40 to 40 carries two open triangles: one below the line on the
        // left, between x -40 and -10 with its tip at (-20,-8), and one above the line on the
        // right, between x 10 and 40 with its tip at (20,8).
        if (!context.Blocks.Any(item => item.Name == TickMarkBlock))
        {
            var block = new Block(TickMarkBlock, new Point3D(0, 0, 0));
            var line1 = new Line(Plane.XY, -40, 0, 40, 0);
            var line2 = new Line(Plane.XY, -40, 0, -20, -8);
            var line3 = new Line(Plane.XY, -10, 0, -20, -8);
            var line4 = new Line(Plane.XY, 40, 0, 20, 8);
            var line5 = new Line(Plane.XY, 10, 0, 20, 8);
            line1.ColorMethod = colorMethodType.byParent;
            line2.ColorMethod = colorMethodType.byParent;
            line3.ColorMethod = colorMethodType.byParent;
            line4.ColorMethod = colorMethodType.byParent;
            line5.ColorMethod = colorMethodType.byParent;
            block.Entities.Add(line1);
            block.Entities.Add(line2);
            block.Entities.Add(line3);
            block.Entities.Add(line4);
            block.Entities.Add(line5);
            context.Blocks.Add(block);
        }

        // Draws the same five-line pattern as the tick mark twice, once along y = +4 and once
        // along y = -4.
        if (!context.Blocks.Any(item => item.Name == HatchMarkBlock))
        {
            var block = new Block(HatchMarkBlock, new Point3D(0, 0, 0));
            var offset = 4.0;
            var rise = 8.0;
            var line1 = new Line(Plane.XY, -40, offset, 40, offset);
            var line2 = new Line(Plane.XY, -40, offset, -20, -rise + offset);
            var line3 = new Line(Plane.XY, -10, offset, -20, -rise + offset);
            var line4 = new Line(Plane.XY, 40, offset, 20, rise + offset);
            var line5 = new Line(Plane.XY, 10, offset, 20, rise + offset);
            line1.ColorMethod = colorMethodType.byParent;
            line2.ColorMethod = colorMethodType.byParent;
            line3.ColorMethod = colorMethodType.byParent;
            line4.ColorMethod = colorMethodType.byParent;
            line5.ColorMethod = colorMethodType.byParent;
            block.Entities.Add(line1);
            block.Entities.Add(line2);
            block.Entities.Add(line3);
            block.Entities.Add(line4);
            block.Entities.Add(line5);

            // Only offset changes sign; rise keeps its sign, so in the second copy the triangles
            // still point the same way as in the first, now measured from y = -4.
            offset = -offset;
            var line6 = new Line(Plane.XY, -40, offset, 40, offset);
            var line7 = new Line(Plane.XY, -40, offset, -20, -rise + offset);
            var line8 = new Line(Plane.XY, -10, offset, -20, -rise + offset);
            var line9 = new Line(Plane.XY, 40, offset, 20, rise + offset);
            var line10 = new Line(Plane.XY, 10, offset, 20, rise + offset);
            line6.ColorMethod = colorMethodType.byParent;
            line7.ColorMethod = colorMethodType.byParent;
            line8.ColorMethod = colorMethodType.byParent;
            line9.ColorMethod = colorMethodType.byParent;
            line10.ColorMethod = colorMethodType.byParent;
            block.Entities.Add(line6);
            block.Entities.Add(line7);
            block.Entities.Add(line8);
            block.Entities.Add(line9);
            block.Entities.Add(line10);

            context.Blocks.Add(block);
        }

        // Two lines of length 13 from the origin, at the angle constant and at its negative, form
        // a V symmetric about the x axis. The constant lies between pi/2 and pi, so both cosines
        // are negative and the V opens toward -x.
        if (!context.Blocks.Any(item => item.Name == AngleMarkBlock))
        {
            var block = new Block(AngleMarkBlock, new Point3D(0, 0, 0));
            // Both lines get the same grey. Colour, weight and line type are all set per entity,
            // so a block reference's colour does not change this mark.
            var colors = new System.Drawing.Color[2]
            {
                System.Drawing.Color.FromArgb(255, 120, 120, 120),
                System.Drawing.Color.FromArgb(255, 120, 120, 120)
            };
            var radius = 13.0;
            var angle = 2.6169466804402974;
            var upperEnd = new Point3D(radius * Math.Cos(angle), radius * Math.Sin(angle), 0);
            var upperLine = new Line(new Point3D(0, 0, 0), upperEnd);
            upperLine.ColorMethod = colorMethodType.byEntity;
            upperLine.LineWeightMethod = colorMethodType.byEntity;
            upperLine.LineWeight = 1f;
            upperLine.LineTypeMethod = colorMethodType.byEntity;
            upperLine.LineTypeName = ShortDashLineType;
            upperLine.Color = colors[0];
            block.Entities.Add(upperLine);

            var lowerEnd = new Point3D(radius * Math.Cos(-angle), radius * Math.Sin(-angle), 0);
            var lowerLine = new Line(new Point3D(0, 0, 0), lowerEnd);
            lowerLine.ColorMethod = colorMethodType.byEntity;
            lowerLine.LineWeightMethod = colorMethodType.byEntity;
            lowerLine.LineWeight = 1f;
            lowerLine.LineTypeMethod = colorMethodType.byEntity;
            lowerLine.LineTypeName = ShortDashLineType;
            lowerLine.Color = colors[1];
            block.Entities.Add(lowerLine);

            context.Blocks.Add(block);
        }

        // Geometry identical to the angle mark above; only the colour differs, a solid red instead
        // of grey.
        if (!context.Blocks.Any(item => item.Name == NegativeAngleMarkBlock))
        {
            var block = new Block(NegativeAngleMarkBlock, new Point3D(0, 0, 0));
            var colors = new System.Drawing.Color[2]
            {
                System.Drawing.Color.FromArgb(255, 255, 0, 0),
                System.Drawing.Color.FromArgb(255, 255, 0, 0)
            };
            var radius = 13.0;
            var angle = 2.6169466804402974;
            var upperEnd = new Point3D(radius * Math.Cos(angle), radius * Math.Sin(angle), 0);
            var upperLine = new Line(new Point3D(0, 0, 0), upperEnd);
            upperLine.ColorMethod = colorMethodType.byEntity;
            upperLine.LineWeightMethod = colorMethodType.byEntity;
            upperLine.LineWeight = 1f;
            upperLine.LineTypeMethod = colorMethodType.byEntity;
            upperLine.LineTypeName = ShortDashLineType;
            upperLine.Color = colors[0];
            block.Entities.Add(upperLine);

            var lowerEnd = new Point3D(radius * Math.Cos(-angle), radius * Math.Sin(-angle), 0);
            var lowerLine = new Line(new Point3D(0, 0, 0), lowerEnd);
            lowerLine.ColorMethod = colorMethodType.byEntity;
            lowerLine.LineWeightMethod = colorMethodType.byEntity;
            lowerLine.LineWeight = 1f;
            lowerLine.LineTypeMethod = colorMethodType.byEntity;
            lowerLine.LineTypeName = ShortDashLineType;
            lowerLine.Color = colors[1];
            block.Entities.Add(lowerLine);

            context.Blocks.Add(block);
        }

        // Four arms run from 0.2 to 0.7 along each half axis and leave an empty square of width
        // 0.4 at the centre. Colour follows the parent, weight is fixed at 1.
        if (!context.Blocks.Any(item => item.Name == SmallCrossBlock))
        {
            var outer = 0.7;
            var inner = 0.2;
            var block = new Block(SmallCrossBlock, new Point3D(0, 0, 0));
            var leftLine = new Line(Plane.XY, -outer, 0, -inner, 0);
            leftLine.ColorMethod = colorMethodType.byParent;
            leftLine.LineWeightMethod = colorMethodType.byEntity;
            leftLine.LineWeight = 1f;
            block.Entities.Add(leftLine);

            var rightLine = new Line(Plane.XY, outer, 0, inner, 0);
            rightLine.ColorMethod = colorMethodType.byParent;
            rightLine.LineWeightMethod = colorMethodType.byEntity;
            rightLine.LineWeight = 1f;
            block.Entities.Add(rightLine);

            var topLine = new Line(Plane.XY, 0, outer, 0, inner);
            topLine.ColorMethod = colorMethodType.byParent;
            topLine.LineWeightMethod = colorMethodType.byEntity;
            topLine.LineWeight = 1f;
            block.Entities.Add(topLine);

            var bottomLine = new Line(Plane.XY, 0, -outer, 0, -inner);
            bottomLine.ColorMethod = colorMethodType.byParent;
            bottomLine.LineWeightMethod = colorMethodType.byEntity;
            bottomLine.LineWeight = 1f;
            block.Entities.Add(bottomLine);

            context.Blocks.Add(block);
        }

        // A plus sign of half-length 10 with weight 1; the double bar block below has the same
        // shape with half-length 15 and weight 3.
        if (!context.Blocks.Any(item => item.Name == AxisLineBlock))
        {
            var block = new Block(AxisLineBlock, new Point3D(0, 0, 0));
            var halfLength = 10.0;
            var horizontal = new Line(-halfLength, 0, 0, halfLength, 0, 0);
            horizontal.LineWeightMethod = colorMethodType.byEntity;
            horizontal.ColorMethod = colorMethodType.byParent;
            horizontal.LineWeight = 1f;
            block.Entities.Add(horizontal);

            var vertical = new Line(0, -halfLength, 0, 0, halfLength, 0);
            vertical.LineWeightMethod = colorMethodType.byEntity;
            vertical.ColorMethod = colorMethodType.byParent;
            vertical.LineWeight = 1f;
            block.Entities.Add(vertical);

            context.Blocks.Add(block);
        }

        if (!context.Blocks.Any(item => item.Name == DoubleBarBlock))
        {
            var block = new Block(DoubleBarBlock, new Point3D(0, 0, 0));
            var halfLength = 15.0;
            var horizontal = new Line(-halfLength, 0, 0, halfLength, 0, 0);
            horizontal.LineWeightMethod = colorMethodType.byEntity;
            horizontal.ColorMethod = colorMethodType.byParent;
            horizontal.LineWeight = 3f;
            block.Entities.Add(horizontal);

            var vertical = new Line(0, -halfLength, 0, 0, halfLength, 0);
            vertical.LineWeightMethod = colorMethodType.byEntity;
            vertical.ColorMethod = colorMethodType.byParent;
            vertical.LineWeight = 3f;
            block.Entities.Add(vertical);

            context.Blocks.Add(block);
        }

        // The arrow mesh is built with 0.65 and 0.35 as its second and fourth arguments, which add
        // up to 1. CreateArrowReference scales the reference uniformly by the start-to-end
        // distance, so the arrow drawn matches that distance. Colour, line type and weight all
        // follow the parent so each reference can recolour it.
        if (!context.Blocks.Any(item => item.Name == ArrowHeadBlock))
        {
            var block = new Block(ArrowHeadBlock, new Point3D(0, 0, 0));
            var arrow = Mesh.CreateArrow(0.03, 0.65, 0.1, 0.35, 8, Mesh.natureType.RichPlain);
            arrow.Rotate(-Math.PI / 2, Vector3D.AxisY);
            arrow.ColorMethod = colorMethodType.byParent;
            arrow.LineTypeMethod = colorMethodType.byParent;
            arrow.LineWeightMethod = colorMethodType.byParent;
            block.Entities.Add(arrow);
            context.Blocks.Add(block);
        }

        // Three mutually perpendicular lines of half-length 25 and weight 3 through the origin.
        // The z line uses halfHeight, and the x and y lines both use halfWidth.
        if (!context.Blocks.Any(item => item.Name == CenterCrossBlock))
        {
            var block = new Block(CenterCrossBlock, new Point3D(0, 0, 0));
            var halfWidth = 25.0;
            var halfHeight = 25.0;

            var zLine = new Line(0, 0, -halfHeight, 0, 0, halfHeight);
            zLine.LineWeightMethod = colorMethodType.byEntity;
            zLine.ColorMethod = colorMethodType.byParent;
            zLine.LineWeight = 3f;
            block.Entities.Add(zLine);

            var xLine = new Line(-halfWidth, 0, 0, halfWidth, 0, 0);
            xLine.LineWeightMethod = colorMethodType.byEntity;
            xLine.ColorMethod = colorMethodType.byParent;
            xLine.LineWeight = 3f;
            block.Entities.Add(xLine);

            var yLine = new Line(0, -halfWidth, 0, 0, halfWidth, 0);
            yLine.LineWeightMethod = colorMethodType.byEntity;
            yLine.ColorMethod = colorMethodType.byParent;
            yLine.LineWeight = 3f;
            block.Entities.Add(yLine);

            context.Blocks.Add(block);
        }

        // A 50 by 50 blue rectangle with alpha 100, so it is see-through, plus a solid red sphere
        // of radius 50/6, about 8.33, with 6 by 6 subdivisions. Both set colour per entity, so a
        // reference colour does not change them.
        if (!context.Blocks.Any(item => item.Name == PointMarkerBlock))
        {
            var block = new Block(PointMarkerBlock, new Point3D(0, 0, 0));

            var size = 50.0;
            var square = Region.CreateRectangle(size, 50, true);
            square.ColorMethod = colorMethodType.byEntity;
            square.LineWeightMethod = colorMethodType.byEntity;
            square.Color = System.Drawing.Color.FromArgb(100, 0, 0, 255);
            block.Entities.Add(square);

            var sphere = Mesh.CreateSphere(size / 6, 6, 6);
            sphere.ColorMethod = colorMethodType.byEntity;
            sphere.LineWeightMethod = colorMethodType.byEntity;
            sphere.Color = System.Drawing.Color.FromArgb(255, 255, 0, 0);
            block.Entities.Add(sphere);

            context.Blocks.Add(block);
        }
    }

    /// <summary>
    /// Redraws the grid path for one contour. Each exit calls SetGridPath exactly once, with null
    /// whenever there is nothing to show, so the graphic from the previous call is always replaced
    /// or cleared.
    /// </summary>
    internal static void DrawGridLineSet(ViewDisplayState state, FrameAnalysis analysis, AnalysisContext context, ContourPath path, double elevation, ItemRegistry registry, bool refresh)
    {
        var current = path;
        // The null-conditional only protects the model lookup; the path branch below reads
        // analysis.Spec directly.
        var model = analysis?.Model;
        if (current == null)
        {
            context.SetGridPath(state, model, null, refresh);
            return;
        }

        // Re-fetches the outline's current segments and swaps the caller's path for the one with
        // the same contour, so a path object held from an earlier state is replaced by the live
        // one. When no segment matches, the grid is cleared.
        current.GetOutline().GetSegments(analysis, out var lines, out _);
        current = lines.Where(line => line.GetContour() == current.GetContour()).FirstOrDefault();
        if (current == null)
        {
            context.SetGridPath(state, model, null, refresh);
            return;
        }

        // The offset points are computed before the ShowGridLines check even though only the
        // visible branch uses them.
        var points = current.GetOffsetPoints(analysis.Spec, elevation);

        if (WinMain.ShowGridLines)
        {
            var contour = current.GetContour();
            var target = context;
            var offsetPoints = points;
            var boundary = current.GetBoundarySegments(analysis.Spec);
            // GetSegmentLists must already hold an entry for analysis.Spec; the indexer is used
            // without checking.
            var segments = current.GetSegmentLists()[analysis.Spec];
            var height = elevation;
            var key = current.GetKey();
            var color = current.GetColor();
            // Built with the same kind of arguments as in DrawGridLayer, except that the first
            // bool flag here is true where DrawGridLayer passes false.
            var graphic = new PathLabelGraphic(contour, target, offsetPoints, boundary, segments, height, key, color.Value, true, false, 0, current);
            context.SetGridPath(state, model, graphic, refresh);
        }
        else
            context.SetGridPath(state, model, null, refresh);
    }

    /// <summary>
    /// Queues one leader marker in slot 1 at elevation + lift, then for each closed path a label
    /// graphic in slot 2 plus snap lines. Open paths are skipped entirely. Dimension operations are
    /// added only when the state shows dimension lines and the dimensions sequence is not null.
    /// </summary>
    internal static void DrawGridLayer(ViewDisplayState state, FrameAnalysis analysis, AnalysisContext context, GridSystem grid, IEnumerable<ContourPath> paths, IEnumerable<Segment2D> dimensions, double elevation, double lift)
    {
        context.AddOperation(1, new LeaderMarker(null, context, 0, 0, elevation + lift, 80, 80, 0, true));

        foreach (var path in paths.Where(item => item.IsClosed()))
        {
            var points = path.GetOffsetPoints(analysis.Spec, elevation);
            context.AddOperation(2, new PathLabelGraphic(path.GetContour(), context, points, path.GetBoundarySegments(analysis.Spec), path.GetSegmentLists()[analysis.Spec], elevation, path.GetKey(), path.GetColor().Value, false, false, 0, path));

            // Snap lines join consecutive offset points only, n points giving n - 1 lines with no
            // closing line back to the first point; with zero or one point none are added.
            for (var index = 0; index < points.Length - 1; index++)
                context.Snaps.AddLine(new Line(points[index], points[index + 1]), null, true, DrawMode2.Member);
        }

        if (state.GetShowDimensionLine())
        {
            if (dimensions != null)
            {
                foreach (var dimension in dimensions)
                    context.AddOperation(2, new DimensionOperation(null, context, dimension.P0, dimension.P1, context, elevation, false, 0));
            }
        }
    }

    /// <summary>
    /// Draws a green dimension: a line between the points, filled dots of radius 5 at both ends,
    /// and the length rounded to 2 decimals as text of height 20. The text starts 20 units above
    /// the midpoint in y and is then rotated by the line angle about the midpoint, so it always
    /// sits 20 units to the left of the start-to-end direction. Example: start (0,0), end (0,100)
    /// gives angle pi/2; the text starts at (0,70) and rotates about (0,50) to (-20,50).
    /// </summary>
    internal static void DrawDimensionLabel(Point2D start, Point2D end, AnalysisContext context, double elevation)
    {
        var length = start.DistanceTo(end);
        var angle = Math.Atan2(end.Y - start.Y, end.X - start.X);
        var center = new Point3D((start.X + end.X) / 2, (start.Y + end.Y) / 2, elevation);

        var label = new Text(new Point3D((start.X + end.X) / 2, (start.Y + end.Y) / 2 + 20, elevation), Math.Round(length, 2).ToString(), 20, Text.alignmentType.MiddleCenter);
        label.Rotate(angle, Vector3D.AxisZ, center);
        label.ColorMethod = colorMethodType.byEntity;
        label.LineWeightMethod = colorMethodType.byEntity;
        label.LineWeight = 1;
        label.Color = System.Drawing.Color.FromArgb(0, 150, 0);
        context.Entities.Add(label);

        var line = new Line(start.X, start.Y, elevation, end.X, end.Y, elevation);
        line.ColorMethod = colorMethodType.byEntity;
        line.LineWeightMethod = colorMethodType.byEntity;
        line.LineWeight = 1;
        line.Color = System.Drawing.Color.FromArgb(0, 150, 0);
        context.Entities.Add(line);

        // CreateCircle builds the dot in the XY plane at z = 0, so the mesh is moved up to the
        // elevation afterwards.
        var startDot = Region.CreateCircle(start.X, start.Y, 5).ConvertToMesh(1, Mesh.natureType.RichPlain);
        startDot.Translate(0, 0, elevation);
        startDot.ColorMethod = colorMethodType.byEntity;
        startDot.LineWeightMethod = colorMethodType.byEntity;
        startDot.LineWeight = 1;
        startDot.Color = System.Drawing.Color.FromArgb(0, 150, 0);
        context.Entities.Add(startDot);

        var endDot = Region.CreateCircle(end.X, end.Y, 5).ConvertToMesh(1, Mesh.natureType.RichPlain);
        endDot.Translate(0, 0, elevation);
        endDot.ColorMethod = colorMethodType.byEntity;
        endDot.LineWeightMethod = colorMethodType.byEntity;
        endDot.LineWeight = 1;
        endDot.Color = System.Drawing.Color.FromArgb(0, 150, 0);
        context.Entities.Add(endDot);
    }

    /// <summary>
    /// Adds fixed-size axis leaders of length 80 at the given elevation: red for x, green for y
    /// and, only when showZAxis is set, blue for z. All are partly see-through (alpha 150) and
    /// cannot be selected, so picking in the view passes them by.
    /// </summary>
    internal static void DrawAxisLeaders(AnalysisContext context, double elevation, bool showZAxis)
    {
        var xLeader = new Leader(Plane.XY, new[]
        {
            new Point3D(80, 0, elevation),
            new Point3D(0, 0, elevation)
        });
        xLeader.Arrowhead = arrowheadType.ArrowFilled;
        xLeader.ArrowheadSize = 30;
        xLeader.Selectable = false;
        xLeader.ColorMethod = colorMethodType.byEntity;
        xLeader.Color = System.Drawing.Color.FromArgb(150, 255, 0, 0);
        context.Entities.Add(xLeader);

        var yLeader = new Leader(Plane.XY, new[]
        {
            new Point3D(0, 80, elevation),
            new Point3D(0, 0, elevation)
        });
        yLeader.Arrowhead = arrowheadType.ArrowFilled;
        yLeader.ArrowheadSize = 30;
        yLeader.Selectable = false;
        yLeader.ColorMethod = colorMethodType.byEntity;
        yLeader.Color = System.Drawing.Color.FromArgb(150, 0, 255, 0);
        context.Entities.Add(yLeader);

        if (showZAxis)
        {
            // The z leader is vertical, so it lies in the XZ plane instead of the XY plane used by
            // the other two.
            var zLeader = new Leader(Plane.XZ, new[]
            {
                new Point3D(0, 0, elevation + 80),
                new Point3D(0, 0, elevation)
            });
            zLeader.Arrowhead = arrowheadType.ArrowFilled;
            zLeader.ArrowheadSize = 30;
            zLeader.Selectable = false;
            zLeader.ColorMethod = colorMethodType.byEntity;
            zLeader.Color = System.Drawing.Color.FromArgb(150, 0, 0, 255);
            context.Entities.Add(zLeader);
        }
    }

    /// <summary>
    /// Returns without drawing anything when the analysis or level is missing, or when the level
    /// has no entry or a null entry in TransformedGrids. Otherwise it replaces the level snap
    /// points and hands a new section builder to the context.
    /// </summary>
    internal static void DrawMemberAnalysis(ViewDisplayState state, bool refresh, AnalysisContext context, FrameAnalysis analysis, BuildingLevel level, bool applyReshapers, bool simplified, bool selectable, double lift, ContourPath path)
    {
        if (analysis == null || level == null || analysis.TransformedGrids == null || !analysis.TransformedGrids.ContainsKey(level))
            return;
        if (analysis.TransformedGrids[level] == null)
            return;
        // Level-flagged snaps are removed before any are added back, so repeated calls do not pile
        // up points, and the old points are cleared even when no node markers are drawn.
        context.Snaps.RemoveFlagged(DrawMode2.Level);
        ElementModel nodes = analysis.ResolveCached(level, BuildingLevel.DynamicOperand);

        // Node markers and their snap points appear only when the level can be selected, nodes
        // resolved, and no path is active; a flattened path view never shows them here.
        if (state.GetCanSelectLevel() && nodes != null && path == null)
        {
            foreach (ModelPoint node in nodes.GetNodes())
            {
                // Each node's x, y and z come from the analysis with the applyReshapers flag, and
                // the same three calls are repeated for the snap point so marker and snap always
                // agree.
                context.AddOperation(0,
                    new PointBlockGenerator(node,
                        context,
                        (node.GetX(analysis, applyReshapers), node.GetY(analysis, applyReshapers)),
                        node.GetZ(analysis, applyReshapers), 0, node, selectable));
                context.Snaps.AddPoint(new Point3D(node.GetX(analysis, applyReshapers), node.GetY(analysis, applyReshapers), node.GetZ(analysis, applyReshapers)), null, DrawMode2.Level, node, selectable);
            }
        }

        var sectionBuilder = new SectionEntityBuilder(level, context, analysis, level, applyReshapers, state.GetShowLevel(), state.GetShowStories(), simplified, lift, path);
        // The refresh flag is passed straight through, and DrawMemberResults passes false.
        context.SetSectionBuilder(state, analysis.Model, sectionBuilder, refresh);
    }

    /// <summary>
    /// Maps an entity built with unit length along +X onto the segment from start to end: scale by
    /// the distance, rotate by the angle between +X and the segment direction, then move to start.
    /// Scale and rotation come before the translation so that they act while the entity still sits
    /// at its own origin.
    /// </summary>
    private static void AlignBetween(Entity entity, Point3D start, Point3D end)
    {
        var axis = Vector3D.AxisX;
        var direction = new Vector3D(start, end);
        entity.Scale(start.DistanceTo(end));
        entity.Rotate(Vector3D.AngleBetween(axis, direction), axis, direction);
        entity.Translate(start.X, start.Y, start.Z);
    }

    /// <summary>
    /// Main drawing pass for a set of analysis items. The order is: symbols, optional wind arrows,
    /// optional deformed frame lines, per-level labels, node markers, wind load arrows and member
    /// parts, then grids, the section builder and the building last. story narrows drawing to one
    /// level, path flattens onto a contour, and element narrows drawing to members from one source.
    /// </summary>
    internal static void DrawMemberResults(ViewDisplayState state, RegionBuilder2 builder, AnalysisContext context, double offset, StoryInfo story, BuildingElement element, bool simplified, ContourPath path, bool flatten, bool showStories, bool highlight)
    {
        // When the state hides extrusion, drawing is always flat, whatever the caller passed.
        if (!flatten && !state.GetShowExtrusion())
            flatten = true;
        var applyReshapers = state.GetApplyReshapers();
        // Runs first so that ArrowHeadBlock exists before CreateArrowReference makes references to
        // it further down.
        EnsureStandardSymbols(context);

        // The item with the lowest Ordinal; it becomes the grid level when no story is given.
        var first = builder.GetItems().OrderBy(item => item.Ordinal).FirstOrDefault();
        FrameAnalysis current;
        // current is the item whose Spec equals the requested story, or the state's current story
        // when none is given; it stays null if nothing matches.
        if (story != null)
            current = builder.GetItems().Where(item => item.Spec == story)
                .FirstOrDefault();
        else
            current = builder.GetItems().Where(item => item.Spec == state.GetCurrentStory())
                .FirstOrDefault();

        FrameAnalysis gridLevel;
        if (story == null)
            gridLevel = first;
        else
            gridLevel = current;

        // Defaults used when no wind is shown. Any non-empty wind direction sets showWind, so a
        // direction that matches none of the eight strings below still shows wind with angle 0 on
        // the Secondary layer.
        var showWind = false;
        double windAngle = 0;
        var windLayer = RegionBuilder2.LayerKey.Secondary;
        // Wind arrows are built only for the full view, with neither a story nor a path given; the
        // operation below is queued in that case even when no wind entities were made.
        if (path == null && story == null)
        {
            var windEntities = new List<Entity>();
            var windSections = new List<RegionBuilder2.AngleSection>();
            if (!simplified && story == null && state.GetShowLoadWindLoad())
            {
                var direction = state.GetWindDirection();
                if (direction != null && direction != string.Empty)
                {
                    showWind = true;
                    // The eight direction strings map onto four angles (0, pi, pi/2, -pi/2), each
                    // paired once with the Primary and once with the Secondary layer.
                    if (direction == StringDecoder.GetString(994825043))
                    {
                        windAngle = 0;
                        windLayer = RegionBuilder2.LayerKey.Primary;
                    }
                    else if (direction == StringDecoder.GetString(994825079))
                    {
                        windAngle = Math.PI;
                        windLayer = RegionBuilder2.LayerKey.Primary;
                    }
                    else if (direction == StringDecoder.GetString(994825057))
                    {
                        windAngle = Math.PI / 2;
                        windLayer = RegionBuilder2.LayerKey.Primary;
                    }
                    else if (direction == StringDecoder.GetString(994824965))
                    {
                        windAngle = -Math.PI / 2;
                        windLayer = RegionBuilder2.LayerKey.Primary;
                    }
                    else if (direction == StringDecoder.GetString(994824987))
                    {
                        windAngle = 0;
                        windLayer = RegionBuilder2.LayerKey.Secondary;
                    }
                    else if (direction == StringDecoder.GetString(994825017))
                    {
                        windAngle = Math.PI;
                        windLayer = RegionBuilder2.LayerKey.Secondary;
                    }
                    else if (direction == StringDecoder.GetString(994825000))
                    {
                        windAngle = Math.PI / 2;
                        windLayer = RegionBuilder2.LayerKey.Secondary;
                    }
                    else if (direction == StringDecoder.GetString(994825166))
                    {
                        windAngle = -Math.PI / 2;
                        windLayer = RegionBuilder2.LayerKey.Secondary;
                    }

                    // Story items whose base angle equals the wind angle within 1e-7. The query is
                    // deferred, so it runs again each time it is enumerated: in Any, in the
                    // ordered loop and inside the nearest-to-middle search.
                    var candidates = builder.storyItems.Where(item => AnnotationToolCommand.AreClose(item.GetBaseAngle(), windAngle, 0.0000001));
                    // The spacing is the relevant extent divided by 18 and kept between 100 and
                    // 300. Example: an extent of 3600 gives 200; an extent of 900 gives 50, which
                    // is raised to 100. Angles 0 and pi use |SpanX - OriginY|, the others |OriginZ
                    // - OriginX|.
                    var spacing = 200.0;
                    if (windAngle == 0.0 || windAngle == Math.PI)
                        spacing = Math.Abs(builder.GetSpanX() - builder.GetOriginY()) / 18.0;
                    else
                        spacing = Math.Abs(builder.GetOriginZ() - builder.GetOriginX()) / 18.0;

                    if (spacing < 100) spacing = 100;
                    if (spacing > 300) spacing = 300;

                    if (showWind && candidates.Any())
                    {
                        RegionBuilder2.AngleSection rangeStart = null;
                        RegionBuilder2.AngleSection rangeEnd = null;
                        var lastPlaced = 0.0;
                        // With spacing 200, runs end once a section starts 500 or more past the
                        // start of the run, and a new arrow needs more than 300 between the
                        // section ending the run and the last placement.
                        var maxGap = spacing * 5 / 2;
                        var minDistance = spacing * 3 / 2;
                        // Walks the sections in order of start offset and groups them into runs
                        // that share an identical outline and start within maxGap of the first in
                        // the run. When a section ends a run, one arrow is placed for that run if
                        // the section lies more than minDistance past lastPlaced. A run is placed
                        // only when a later section ends it, so the run still open when the loop
                        // finishes adds no arrow.
                        foreach (var section in candidates.OrderBy(item => item.GetStartOffset()))
                        {
                            if (rangeStart == null)
                            {
                                rangeStart = section;
                                rangeEnd = section;
                                // lastPlaced starts at the first section's offset, so even the
                                // first run is placed only if the section ending it lies more than
                                // minDistance beyond that first section.
                                lastPlaced = section.GetStartOffset();
                            }
                            else if (HaveSameOutline(rangeStart.GetOutline(), section.GetOutline()) &&
                                     section.GetStartOffset() - rangeStart.GetStartOffset() < maxGap)
                            {
                                rangeEnd = section;
                            }
                            else
                            {
                                if (section.GetStartOffset() - lastPlaced > minDistance)
                                {
                                    // Example: spacing 200, offsets 0, 100 and 200 with one
                                    // outline, then 600 with another. At 600, 600 - 0 > 300, so
                                    // the middle is 100 and the section at 100 is chosen;
                                    // lastPlaced becomes 600.
                                    var middle = (rangeStart.GetStartOffset() + rangeEnd.GetStartOffset()) / 2;
                                    // First cannot fail here, because rangeStart itself lies
                                    // within the range it searches.
                                    var chosen = candidates.Where(item => item.GetStartOffset() >= rangeStart.GetStartOffset() &&
                                                                          item.GetStartOffset() <= rangeEnd.GetStartOffset())
                                        .Select(item => (distance: Math.Abs(item.GetStartOffset() - middle), entry: item))
                                        .OrderBy(item => item.distance)
                                        .First()
                                        .entry;

                                    windSections.Add(chosen);
                                    lastPlaced = section.GetStartOffset();
                                }

                                rangeStart = section;
                                rangeEnd = section;
                            }
                        }
                    }

                    if (story == null && windSections != null)
                    {
                        foreach (var section in windSections)
                        {
                            // Depth, extrusion and head size all equal the spacing, and the fillet
                            // radius is a third of it, so the whole wind arrow scales with the
                            // building extent.
                            var depth = spacing;
                            var filletRadius = depth / 3.0;
                            var extrusion = spacing;
                            var plane = section.GetPlane();
                            var outline = new List<Point2D>(section.GetOutline());

                            // The 2D outline is lifted into 3D through the section plane and
                            // offset by -depth with sharp corners; only the first offset curve is
                            // used, split into its separate pieces.
                            var windPath = new LinearPath(outline.Select(point => plane.PointAt(point)).ToArray());
                            var offsetCurves = windPath.QuickOffset(-depth, plane, cornerType.Sharp);
                            var curves = offsetCurves[0].GetIndividualCurves();
                            var previous = curves[0];
                            var pathCurves = new List<ICurve>();
                            pathCurves.Add(previous);
                            // Each pair of neighbouring pieces gets a fillet whose radius is the
                            // least of the fillet radius, 0.9 times the previous length and the
                            // next length divided by 2.1; radii of 10 or less get no fillet.
                            // Example: spacing 150 gives a fillet radius of 50; lengths 300 and 60
                            // give min(50, 270, 28.57) = 28.57, which is above 10. Fillets are
                            // appended after the piece they follow, and every curve is extruded on
                            // its own.
                            for (var index = 1; index < curves.Length; index++)
                            {
                                var next = curves[index];
                                pathCurves.Add(next);
                                var radius = Math.Min(filletRadius, Math.Min(previous.Length() * 0.9, next.Length() / 2.1));
                                if (radius > 10)
                                {
                                    if (devDept.Eyeshot.Entities.Curve.Fillet(previous, next, radius, false, false, true, true, out var fillet))
                                        pathCurves.Add(fillet);
                                }

                                previous = next;
                            }

                            // The head is a triangle at the end point of the outline before it was
                            // offset, raised by depth in world z. corner1 lies headSize along the
                            // plane's x axis projected to XY; corner2 and corner3 lie headSize to
                            // either side at right angles to it, forming the base.
                            var headSize = spacing;
                            var tip = windPath.EndPoint;
                            var corner1 = new Point3D(tip.X + plane.AxisX.X * headSize, tip.Y + plane.AxisX.Y * headSize, tip.Z + depth);
                            var corner2 = new Point3D(tip.X + plane.AxisX.Y * headSize, tip.Y - plane.AxisX.X * headSize, tip.Z + depth);
                            var corner3 = new Point3D(tip.X - plane.AxisX.Y * headSize, tip.Y + plane.AxisX.X * headSize, tip.Z + depth);
                            var head = new Region(new LinearPath(new[]
                            {
                                corner1,
                                corner2,
                                corner3,
                                corner1
                            }));
                            var mesh = head.ConvertToMesh(0, Mesh.natureType.RichPlain);
                            mesh.ColorMethod = colorMethodType.byEntity;
                            mesh.LineWeightMethod = colorMethodType.byEntity;
                            mesh.LineWeight = 5f;
                            mesh.Color = System.Drawing.Color.FromArgb(200, 0, 0, 255);
                            windEntities.Add(mesh);

                            foreach (var curve in pathCurves)
                            {
                                if (curve != null)
                                {
                                    // Each curve is extruded by the spacing along the plane normal
                                    // and then moved back by half of it, so the band is centred on
                                    // the section plane.
                                    mesh = curve.ExtrudeAsMesh(plane.AxisZ * extrusion, 1, Mesh.natureType.Smooth);
                                    mesh.Translate(plane.AxisZ * extrusion * (-0.5));
                                    mesh.ColorMethod = colorMethodType.byEntity;
                                    mesh.LineWeightMethod = colorMethodType.byEntity;
                                    mesh.LineWeight = 5f;
                                    mesh.Color = System.Drawing.Color.FromArgb(200, 0, 0, 255);
                                    windEntities.Add(mesh);
                                }
                            }
                        }
                    }
                }
            }

            context.AddOperation(1, new CentroidLabelOperation(null, context, Array.Empty<Entity>(), windEntities, System.Drawing.Color.Blue, null));
        }

        // Deformed frame lines are built only when live analysis and 3D deformation are both
        // switched on, the drawing is not simplified, the builder has at least one index list and
        // a transform matrix.
        if (WinMain.ShowLiveAnalyze)
        {
            if (WinMain.Show_Deformation_3D)
            {
                if (!simplified)
                {
                    if (builder.indexLists != null)
                    {
                        if (builder.indexLists.Any())
                        {
                            if (builder.transformMatrix != null)
                            {
                                // Any exception while building the lines is caught and the
                                // deformed shape is simply left out. That includes
                                // deformed.First() below when no line was produced, so an empty
                                // result queues nothing.
                                try
                                {
                                    var deformationType = WinMain.winMainThis.comb_DeformationType.SelectedItem as string;
                                    string scaleText = WinMain.winMainThis.comb_DeformationScale.SelectedItem as string;
                                    var useMode = deformationType == StringDecoder.GetString(994825183);

                                    // useMode is false by the time it is used in the cache keys,
                                    // whatever the selected deformation type.
                                    useMode = false;

                                    // When the scale text does not parse, the scale becomes 3% of
                                    // the height range, the highest Elevation minus the lowest
                                    // Residual. Example: 30 and 0 give a scale of 0.9.
                                    var scale = 1.0;
                                    if (!double.TryParse(scaleText, out scale))
                                        scale = 0.03 * (builder.GetItems().Select(item => item.Elevation).Max() -
                                                        builder.GetItems().Select(item => item.Residual).Min());

                                    var deformed = new List<Entity>();
                                    var frames = builder.ElementRefs.Where(item => item is FrameElement).Cast<FrameElement>().ToArray();
                                    // Only the Assignment entries of the result are used; each one
                                    // gives a load case name, its colour and its list of indices.
                                    object[] assignments = builder.ApplyConversions(builder.GetSource(), new CalcerKey[] { AnnotationToolCommand.ClearedLiteral });
                                    if (assignments != null)
                                    {
                                        foreach (Assignment assignment in assignments.Where(item => item is Assignment))
                                        {
                                            var color = AnnotationToolCommand.ToColor(assignment.GetColorCode()).Value;

                                            var caseName = assignment.GetName();
                                            foreach (var index in builder.indexLists[caseName])
                                            {
                                                foreach (var frame in frames)
                                                {
                                                    // The key joins the case name, the mode flag and the
                                                    // node coordinates rounded to 2 decimals, so frames
                                                    // sharing a node reuse one computed shift. Shifts
                                                    // are stored in builder.labelPositions and survive
                                                    // across calls. The index is not part of the key, so
                                                    // once a node has a shift for a case, later indices
                                                    // of that case reuse it.
                                                    var startKey = caseName + useMode +
                                                                   Math.Round(frame.StartNode.X, 2) +
                                                                   Math.Round(frame.StartNode.Y, 2) + Math.Round(frame.StartNode.Z, 2);
                                                    (double px, double py, double pz) startShift =
                                                        (0, 0, 0);
                                                    var hasStart = builder.labelPositions.TryGetValue(startKey, out startShift);

                                                    var endKey = caseName + useMode +
                                                                 Math.Round(frame.EndNode.X, 2) +
                                                                 Math.Round(frame.EndNode.Y, 2) + Math.Round(frame.EndNode.Z, 2);
                                                    (double px, double py, double pz) endShift =
                                                        (0, 0, 0);
                                                    var hasEnd = builder.labelPositions.TryGetValue(endKey, out endShift);

                                                    if (!(hasStart))
                                                    {
                                                        // A missing shift is computed through the first
                                                        // analysis item and stored right away, so the end
                                                        // node of one frame can serve as the start node of
                                                        // the next without computing again.
                                                        startShift = builder.GetItems().First().ComputeResponse(
                                                            new Point3D(frame.StartNode.X, frame.StartNode.Y, frame.StartNode.Z),
                                                            builder.ElementRefs, builder.indexLists, builder.transformMatrix, caseName, index);
                                                        builder.labelPositions[startKey] = startShift;
                                                    }

                                                    if (!(hasEnd))
                                                    {
                                                        endShift = builder.GetItems().First().ComputeResponse(
                                                            new Point3D(frame.EndNode.X, frame.EndNode.Y, frame.EndNode.Z),
                                                            builder.ElementRefs, builder.indexLists, builder.transformMatrix, caseName, index);
                                                        builder.labelPositions[endKey] = endShift;
                                                    }

                                                    // A frame is skipped when any component of either
                                                    // shift lies beyond plus or minus 1e6.
                                                    if (!(new[]
                                                        {
                                                            startShift.px, startShift.py, startShift.pz, endShift.px, endShift.py, endShift.pz
                                                        }
                                                        .Any(value => value > 1e+6 || value < -1e+6)))
                                                    {
                                                        // Each end is the node moved by its shift times the
                                                        // scale. Example: node (0,0,3), shift (0.01,0,0),
                                                        // scale 50 gives (0.5,0,3).
                                                        var line = new Line(
                                                            frame.StartNode.X + startShift.px * scale,
                                                            frame.StartNode.Y + startShift.py * scale,
                                                            frame.StartNode.Z + startShift.pz * scale,
                                                            frame.EndNode.X + endShift.px * scale,
                                                            frame.EndNode.Y + endShift.py * scale,
                                                            frame.EndNode.Z + endShift.pz * scale);

                                                        line.ColorMethod = colorMethodType.byEntity;
                                                        line.LineWeightMethod = colorMethodType.byEntity;
                                                        line.LineWeight = 2;
                                                        line.Color = color;
                                                        deformed.Add(line);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The whole set is queued as one operation in slot 1, coloured
                                    // like the first line.
                                    context.AddOperation(1,
                                        new CentroidLabelOperation(null, context, Array.Empty<Entity>(), deformed, deformed.First().Color, null));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        // Per-level pass; the story, path and element filters below decide what each level
        // contributes.
        foreach (var level in builder.GetItems())
        {
            // Story labels need both the state setting and the caller's showStories flag.
            if (state.GetShowStories() & showStories)
            {
                (bool, byte, byte, byte, byte)? levelColor = ((bool, byte, byte, byte, byte)?)level.ResolveCached(level.Spec, CalcerKeys2.ColorKey);
                context.AddOperation(1,
                    new DimensionLabel(level.Spec,
                        context, level.Elevation, level.GetSpecLabel(), builder.GetOriginX(), builder.GetOriginY(), builder.GetOriginZ(),
                        builder.GetSpanX(), levelColor, path));
            }

            // Measurement labels and binding inputs are drawn only in the full view, for every
            // level when no story is given and otherwise only for the current one.
            if (path == null)
            {
                if (story == null || level == current)
                    PointLabelGenerator.AppendMeasurementLabels(state, level, context, offset, false);
            }

            if (path == null)
            {
                if (story == null || level == current)
                    DrawBindingInputs(state, level, context, simplified);
            }

            // With a path, a member is kept only when all of its nodes lie on the path, checked
            // against the first analysis item. Area members use the area's own nodes, other
            // members the nodes of their primary key.
            foreach (var member in level.GetAllElements())
            {
                if (member.GetPrimaryKey() is AreaRef area)
                {
                    if (path != null)
                    {
                        if (!(path.ContainsAllPoints(builder.GetItems().First(),
                                area.GetNodes()
                                    .Cast<ModelPoint>())))
                            continue;
                    }
                }
                else
                {
                    if (path != null)
                    {
                        if (!(path.ContainsAllPoints(builder.GetItems().First(),
                                member.GetPrimaryKey().GetNodes()
                                    .Cast<ModelPoint>())))
                            continue;
                    }
                }

                // Failures are handled per member: the catch records a diagnostic and the loop
                // moves on to the next member, so one bad member does not stop the rest from being
                // drawn.
                try
                {
                    if (element != null)
                    {
                        // With an element given, only members whose primary key comes from that
                        // source are drawn.
                        if (member.GetPrimaryKey().GetSourceInfo() != element)
                            continue;
                    }

                    if (story != null)
                    {
                        // With a story given, levels other than current are skipped here, after
                        // the path test above has already run for them.
                        if (level != current)
                            continue;
                    }

                    var owner = member.GetPrimaryKey();
                    if (owner != null)
                    {
                        foreach (ModelPoint node in owner.GetNodes())
                        {
                            // Marker and snap point go through the same transform, so on a path
                            // view x becomes the length along the path and y becomes 0; z is
                            // raised by offset in both. Coordinates are read from the member's
                            // owner model, not from the level.
                            var position = TransformPoint2D(builder.GetItems().First(), path, node.GetX(member.GetOwnerModel(), applyReshapers), node.GetY(member.GetOwnerModel(), applyReshapers));
                            var marker = new PointBlockGenerator(node, context, position, node.GetZ(member.GetOwnerModel(), applyReshapers) + offset, 0, null, true);
                            context.AddOperation(1, marker);
                            context.Snaps.AddPoint(TransformPoint3D(builder.GetItems().First(), path, new Point3D(node.GetX(member.GetOwnerModel(), applyReshapers), node.GetY(member.GetOwnerModel(), applyReshapers), node.GetZ(member.GetOwnerModel(), applyReshapers) + offset)), null, DrawMode2.Member, node);
                        }
                    }

                    // value stays null for members that are not DynamicValue; the wind arrows are
                    // then skipped, but the parts are still drawn below with a null value.
                    var value = member as DynamicValue;
                    if (value != null)
                    {
                        if (story == null && path == null)
                        {
                            if (showWind)
                            {
                                var styles = value.StyleCache;

                                // Style entries are matched on exact equality of Item1 with the
                                // wind angle and of Item3 with the wind layer.
                                foreach (var style in styles.Where(item => item.Key.Item1 == windAngle &&
                                                                           item.Key.Item3 == windLayer))
                                {
                                    var entities = new List<Entity>();
                                    var magnitude = style.Value.Item1;
                                    var label = style.Value.Item2;
                                    var centerX = value.GetPointList().Average(point => point.X);
                                    var centerY = value.GetPointList().Average(point => point.Y);
                                    var centerZ = value.GetPointList().Average(point => point.Z);
                                    // The cached direction is cloned before Normalize is called on
                                    // it. Its length is then set to |1.5 x magnitude|, and its
                                    // sign flips when Key.Item4 is set.
                                    var direction = style.Value.Item3.Clone() as Vector3D;
                                    direction.Normalize();
                                    direction = direction * (style.Key.Item4 ? -1 : 1) * Math.Abs(magnitude * 1.5);

                                    // gap times the direction always has length 20, so the arrow
                                    // starts 20 units from the centroid and is |1.5 x magnitude|
                                    // long. Example: magnitude 40 gives length 60 and gap 1/3, so
                                    // start is 20 and end 80 from the centre.
                                    var gap = 20 / Math.Abs(magnitude * 1.5);

                                    var arrowStart = new Point3D(centerX + gap * direction.X, centerY + gap * direction.Y, centerZ + gap * direction.Z);
                                    var arrowEnd = new Point3D(centerX + (1 + gap) * direction.X, centerY + (1 + gap) * direction.Y, centerZ + (1 + gap) * direction.Z);
                                    // For positive magnitudes, start and end swap, which reverses
                                    // the arrow along the same line.
                                    if (magnitude > 0)
                                    {
                                        var swap = arrowStart;
                                        arrowStart = arrowEnd;
                                        arrowEnd = swap;
                                    }

                                    var arrow = CreateArrowReference(context, arrowStart, arrowEnd);
                                    arrow.ColorMethod = colorMethodType.byEntity;
                                    arrow.Color = System.Drawing.Color.FromArgb(180, 255, 0, 0);
                                    entities.Add(arrow);

                                    // The text angle is Key.Item2 + pi/2, brought into the range
                                    // -pi/2 to pi/2 in steps of pi so the text is never upside
                                    // down. Example: Item2 = pi gives 3pi/2, reduced once to pi/2,
                                    // which stops the loop.
                                    var textAngle = style.Key.Item2 + Math.PI / 2;
                                    while (textAngle > Math.PI / 2)
                                        textAngle -= Math.PI;
                                    while (textAngle < -Math.PI / 2)
                                        textAngle += Math.PI;

                                    var keyDirection = new Vector3D(Math.Cos(style.Key.Item1), Math.Sin(style.Key.Item1), 0);
                                    var axis = new Vector3D(arrowStart, arrowEnd);
                                    axis.Normalize();
                                    // When the two key angles differ, the axis is turned to agree
                                    // with the Item1 direction, being flipped whenever the angle
                                    // between them is over 90 degrees.
                                    if (style.Key.Item1 != style.Key.Item2)
                                    {
                                        if (Math.Cos(Vector3D.AngleBetween(axis, keyDirection)) < 0)
                                            axis = -1 * axis;
                                    }

                                    var across = new Vector3D(Math.Cos(textAngle), Math.Sin(textAngle), 0);
                                    // The normal is turned so that its z is zero or more, and only
                                    // afterwards the axis is turned so that its x is zero or more,
                                    // keeping the text reading left to right.
                                    var normal = Vector3D.Cross(axis, across);
                                    if (normal.Z < 0)
                                        normal = -1 * normal;
                                    if (axis.X < 0)
                                        axis = -1 * axis;

                                    var textPlane = new Plane(new Point3D(centerX, centerY, centerZ), axis, normal);

                                    // The label sits halfway along the scaled direction and is
                                    // projected onto the text plane before the text of height 40
                                    // is placed there, aligned top centre.
                                    var labelPoint = new Point3D(centerX + direction.X / 2, centerY + direction.Y / 2, centerZ + direction.Z / 2);
                                    var projected = textPlane.Project(labelPoint);
                                    var text = new Text(textPlane, projected, label, 40, Text.alignmentType.TopCenter);
                                    text.ColorMethod = colorMethodType.byEntity;
                                    text.LineWeightMethod = colorMethodType.byEntity;
                                    text.LineWeight = 2;
                                    text.Color = System.Drawing.Color.FromArgb(200, 255, 0, 0);
                                    entities.Add(text);

                                    context.AddOperation(1,
                                       new CentroidLabelOperation(null, context, Array.Empty<Entity>(), entities, System.Drawing.Color.Blue, null));
                                }
                            }
                        }
                    }

                    // Runs for every member that passed the filters, whether or not it is a
                    // DynamicValue.
                    DrawMemberParts(builder, context, member, value, path, offset, simplified, flatten);
                }
                catch (Exception ex)
                {
                    // The member is flagged invalid and gets both the generic message and the
                    // exception text; the model-wide error list also gets the generic message.
                    if (member != null)
                    {
                        member.SetValidationFlag(true);
                        level.Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(994825097));
                        level.Model.Diagnostics.AddItemMessage(member.GetPrimaryKey(), StringDecoder.GetString(994825097));
                        level.Model.Diagnostics.AddItemMessage(member.GetPrimaryKey(), ex.Message);
                    }
                }
            }
        }

        if (state.GetShowGridLines())
        {
            // Grids are drawn only without a path, using the lowest-Ordinal item or, with a story,
            // the current item.
            if (path == null)
                DrawGrids(state, gridLevel, context, builder, applyReshapers);
        }

        // Always uses the state's current level with refresh off and lift 0; with a path given,
        // DrawMemberAnalysis adds no node markers.
        if (showStories)
            DrawMemberAnalysis(state, false, context, current, state.GetCurrentLevel(), applyReshapers, false, true, 0, path);

        // The building is drawn last, in slot 2.
        context.DrawBuilding(state, builder, 2, false);
    }

    /// <summary>
    /// Without a path the same array is returned, not a copy. With a path every point becomes
    /// (length along the path at its x and y, 0, z), and the result is built at once with ToArray.
    /// </summary>
    internal static IEnumerable<Point3D> TransformPoints(FrameAnalysis analysis, ContourPath path, Point3D[] points)
    {
        if (path == null)
            return points;
        return points.Select(point => new Point3D(TransformCoordinate(analysis, path, point.X, point.Y), 0, point.Z)).ToArray();
    }

    /// <summary>
    /// Flattens one point the same way TransformPoints does: unchanged without a path, otherwise x
    /// becomes the length along the path and y becomes 0.
    /// </summary>
    internal static Point3D TransformPoint3D(FrameAnalysis analysis, ContourPath path, Point3D point)
    {
        if (path == null)
            return point;
        return new Point3D(TransformCoordinate(analysis, path, point.X, point.Y), 0, point.Z);

    }

    /// <summary>
    /// Only the x part of the flattening: the length along the path, or x unchanged without a path.
    /// </summary>
    internal static double TransformCoordinate(FrameAnalysis analysis, ContourPath path, double x, double y)
    {
        if (path == null)
            return x;
        return path.MeasureLength(analysis, x, y);
    }

    /// <summary>
    /// The 2D form used for node markers; with a path, y is always 0.
    /// </summary>
    internal static (double x, double y) TransformPoint2D(FrameAnalysis analysis, ContourPath path, double x, double y)
    {
        if (path == null)
            return (x, y);
        return (path.MeasureLength(analysis, x, y), 0);
    }

    /// <summary>
    /// Builds a reference to the arrow block sized and aimed from start to end: scale uniformly by
    /// the distance about the origin, turn about z to the XY heading, turn about the cross product
    /// of z and the direction by the angle between them, then move to start. ArrowHeadBlock must
    /// already be registered through EnsureStandardSymbols.
    /// </summary>
    private static BlockReference CreateArrowReference(AnalysisContext context, Point3D start, Point3D end)
    {
        var lift = 0.0;
        var arrow = new BlockReference(ArrowHeadBlock);
        var axis = Vector3D.AxisZ;
        var direction = new Vector3D(start, end);
        var length = end.DistanceTo(start);
        arrow.Scale(new Point3D(0, 0, 0), length, length, length);
        var angle = Math.Atan2(end.Y - start.Y, end.X - start.X);
        if (angle != 0) arrow.Rotate(angle, Vector3D.AxisZ);
        arrow.Rotate(Math.Acos(Vector3D.Dot(axis, direction) / (axis.Length * direction.Length)),
            Vector3D.Cross(axis, direction));
        arrow.Translate(start.X, start.Y, start.Z + lift);

        return arrow;
    }

    /// <summary>
    /// Outlines match only when they have the same count and each point matches the point at the
    /// same index within 1e-7; the same points in another order or from another start point do not
    /// match. Two empty lists match.
    /// </summary>
    private static bool HaveSameOutline(List<Point2D> first, List<Point2D> second)
    {
        var count = first.Count;

        if (count != second.Count)
            return false;

        for (var index = 0; index < count; index++)
        {
            if (!(AnnotationToolCommand.AreNear2D(first[index], second[index], 0.0000001)))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the centre of the bounding box of every point in every group, taking the midpoints
    /// of its first and second and of its third and fourth values, with z fixed at 0.
    /// </summary>
    private static Point3D GetCenter(List<Point3D[]> groups)
    {
        var bounds = AnnotationToolCommand.GetBoundingBox(groups.SelectMany(group => group).ToArray());
        return new Point3D((bounds.Item1 + bounds.Item2) / 2, (bounds.Item3 + bounds.Item4) / 2, 0);
    }
}
