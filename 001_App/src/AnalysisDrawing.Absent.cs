using System;
using System.Collections.Generic;
using System.Linq;
using App.Views;
using PrilaFens;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

/// <summary>
/// The drawing of one storey level that the plan view (its storey and the ghost storey under it),
/// the booklet's page pictures and the pier report's picture call: the per-level part of
/// DrawMemberResults, for one level and the storey structures given.
/// </summary>
internal sealed partial class AnalysisDrawing
{
    /// <summary>
    /// Draws one level into the view as DrawMemberResults draws its current storey: the level's
    /// measurement labels and binding inputs, the members that belong to the storey structures of
    /// <paramref name="scope"/>, and the grids at the level. With <paramref name="only"/>, only the
    /// members of those objects are added (the plan's redraw while drawing: the labels and grids are
    /// there already). A ghost level is drawn simplified (flat colour, not pickable) and without
    /// grids, under the storey drawn after it. The members go to layer 1, which the caller puts into
    /// the view (DrawBuilding(.., 1, ..)); the grid paths and dimensions go to layer 2, put in here as
    /// DrawMemberResults does. With <paramref name="sections"/>, the section calculators of the
    /// level's model that hold regions are handed to the caller (the pier report lists them).
    /// </summary>
    internal static void Add(ViewDisplayState state, FrameAnalysis level, bool flatten, IEnumerable<BuildingElement> scope, AnalysisContext context, IEnumerable<SceneObject> only, bool ghost, List<SectionCalculator> sections, bool refresh)
    {
        if (level == null)
            return;
        // The drawing is forced flat whenever extrusion display is off, as in DrawMemberResults.
        if (!flatten && !state.GetShowExtrusion())
            flatten = true;
        var applyReshapers = state.GetApplyReshapers();
        EnsureStandardSymbols(context);
        var builder = level.Model;
        // A storey is drawn at its own heights: the plan sets its base elevation itself.
        var offset = 0.0;
        var structures = scope == null ? null : new HashSet<BuildingElement>(scope.Where(item => item != null));
        var objects = only == null ? null : new HashSet<SceneObject>(only.Where(item => item != null));

        if (objects == null)
        {
            PointLabelGenerator.AppendMeasurementLabels(state, level, context, offset, false);

            DrawBindingInputs(state, level, context, ghost);
        }

        foreach (var member in level.GetAllElements())
        {
            var source = member.GetPrimaryKey();
            if (structures != null && (source == null || !structures.Contains(source.GetSourceInfo())))
                continue;
            if (objects != null && (source == null || !objects.Contains(source)))
                continue;
            DrawLevelMember(builder, context, level, member, offset, ghost, flatten, applyReshapers);
        }

        // The calculators with regions, the test RegionBuilder2's region members make.
        if (sections != null && builder.regionQueue != null)
            sections.AddRange(builder.regionQueue.Where(item => CollectionHelpers.HasItems(item.Regions)).OrderBy(item => item.ComponentCount));

        if (objects == null && !ghost && state.GetShowGridLines())
        {
            DrawGrids(state, level, context, builder, applyReshapers);
        }

        context.DrawBuilding(state, builder, 2, refresh);
    }

    // The booklet's pages (PageDrawingsOptions) and the pier report's picture (WinMain) make the same
    // nine-argument call with the storey's structures (StoryInfo.LoadMaterial under its other names).
    internal static void Draw(ViewDisplayState state, FrameAnalysis level, bool flatten, IEnumerable<BuildingElement> scope, AnalysisContext context, IEnumerable<SceneObject> only, bool ghost, List<SectionCalculator> sections, bool refresh)
        => Add(state, level, flatten, scope, context, only, ghost, sections, refresh);

    internal static void DrawPier(ViewDisplayState state, FrameAnalysis level, bool flatten, IEnumerable<BuildingElement> scope, AnalysisContext context, IEnumerable<SceneObject> only, bool ghost, List<SectionCalculator> sections, bool refresh)
        => Add(state, level, flatten, scope, context, only, ghost, sections, refresh);

    /// <summary>
    /// The grids at a level, as DrawMemberResults and Add draw them: each grid's lines and
    /// dimensions (DrawGridLayer), and where grid systems can be selected, a pickable label and a
    /// grid snap at each of its nodes.
    /// </summary>
    private static void DrawGrids(ViewDisplayState state, FrameAnalysis level, AnalysisContext context, RegionBuilder2 builder, bool applyReshapers)
    {
        foreach (GridSystem grid in builder.GetSource().OrderedSteps)
        {
            grid.GetSegments(level, out var gridLines, out var dimensions);
            DrawGridLayer(state,
                level,
                context,
                grid,
                gridLines,
                dimensions,
                level.GetElevation(),
                0);

            if (WinMain.CanSelectGrideSystem)
            {
                foreach (ModelPoint node in grid.GetNodes())
                {
                    context.AddOperation(1,
                        new PointBlockGenerator(node, context,
                            (node.GetX(level, applyReshapers), node.GetY(level, applyReshapers)),
                            level.GetElevation(), level.ResolveCached(node, GridSystem.LabelKey),
                            grid, true));

                    context.Snaps.AddPoint(new Point3D(node.GetX(level, applyReshapers), node.GetY(level, applyReshapers), level.GetElevation()), null, DrawMode2.Grid, node);
                }
            }
        }
    }

    /// <summary>
    /// The level's binding inputs, as DrawMemberResults and Add draw them: a region marker and a
    /// member snap for each input with bounds, skipping one within 1 unit of an input already
    /// placed. A simplified level draws them flat.
    /// </summary>
    private static void DrawBindingInputs(ViewDisplayState state, FrameAnalysis level, AnalysisContext context, bool simplified)
    {
        foreach (var argument in level.Model.GetSource().BindingSources
                     .Where(item => item.GetSelectedStory() == level.GetSpec()))
        {
            (bool, byte, byte, byte, byte)? inputColor = argument.GetCalcerValue(CalcerKeys2.ColorKey);
            if (!level.ResolveCached(argument, CalcerBase.VisibilityKey))
                continue;

            var originX = argument.GetContentRow().GetX(level, true);
            var originY = argument.GetContentRow().GetY(level, true);
            var originZ = argument.GetContentRow().GetZ(level, true);

            var placed = new List<(double x, double y)>();
            foreach (var input in argument.Sources
                         .Where(item => item.Bounds != null))
            {
                // Inputs closer than 1 unit to one already placed are skipped to avoid
                // duplicate markers. The check compares raw bounds against stored
                // points that include the origin offset.
                if (placed.Any(point => AnnotationToolCommand.AreNear2D(point.x, point.y, input.Bounds.X, input.Bounds.Y, 1)))
                    continue;

                placed.Add((input.Bounds.X + originX, input.Bounds.Y + originY));
                double width = 0;
                double height = 0;
                double rotation = 0;
                if (input.Bounds != null)
                {
                    width = input.Bounds.Width;
                    height = input.Bounds.Height;
                    rotation = input.Bounds.Angle;
                }

                // Zero sizes default to 10 so the region stays visible and pickable.
                if (width == 0)
                    width = 10;
                if (height == 0)
                    height = 10;

                context.AddOperation(1,
                    new ColoredRegionItem(input, context,
                        false,
                        false, !state.GetShowDetailedSections(), simplified, width, height, rotation * Math.PI / 180,
                        input.Bounds.X + originX,
                        input.Bounds.Y + originY,
                        originZ, inputColor.Value));
                context.Snaps.AddPoint(
                    new Point3D(
                        input.Bounds.X + originX,
                        input.Bounds.Y + originY), null, DrawMode2.Member);
            }
        }
    }

    /// <summary>
    /// One member of a level, as DrawMemberResults draws the members of its current storey. A storey is
    /// drawn in plan, never unrolled along a grid path, so the path is null.
    /// </summary>
    private static void DrawLevelMember(RegionBuilder2 builder, AnalysisContext context, FrameAnalysis level, StructuralMember member, double offset, bool simplified, bool flatten, bool applyReshapers)
    {
        ContourPath path = null;
        try
        {
            var owner = member.GetPrimaryKey();
            if (owner != null)
            {
                foreach (ModelPoint node in owner.GetNodes())
                {
                    var position = TransformPoint2D(builder.GetItems().First(), path, node.GetX(member.GetOwnerModel(), applyReshapers), node.GetY(member.GetOwnerModel(), applyReshapers));
                    var marker = new PointBlockGenerator(node, context, position, node.GetZ(member.GetOwnerModel(), applyReshapers) + offset, 0, null, true);
                    context.AddOperation(1, marker);
                    context.Snaps.AddPoint(TransformPoint3D(builder.GetItems().First(), path, new Point3D(node.GetX(member.GetOwnerModel(), applyReshapers), node.GetY(member.GetOwnerModel(), applyReshapers), node.GetZ(member.GetOwnerModel(), applyReshapers) + offset)), null, DrawMode2.Member, node);
                }
            }

            var value = member as DynamicValue;
            DrawMemberParts(builder, context, member, value, path, offset, simplified, flatten);
        }
        catch (Exception ex)
        {
            if (member != null)
            {
                member.SetValidationFlag(true);
                level.Model.Diagnostics.GetErrors().Add(StringDecoder.GetString(994825097));
                level.Model.Diagnostics.AddItemMessage(member.GetPrimaryKey(), StringDecoder.GetString(994825097));
                level.Model.Diagnostics.AddItemMessage(member.GetPrimaryKey(), ex.Message);
            }
        }
    }

    /// <summary>
    /// The entities of one member after its node markers, as DrawMemberResults draws each member of a
    /// level and DrawLevelMember each member of one storey: the value (load mesh with its frame symbols,
    /// or wall), the region profile, the point set, the hatch or sketch, the frame item, the connection
    /// node, the bounded item or the placed point. <paramref name="value"/> is the member as a
    /// DynamicValue (null when it is none); <paramref name="path"/> unrolls the member along a grid path
    /// (null in plan). A throw is left to the caller, which flags the member.
    /// </summary>
    private static void DrawMemberParts(RegionBuilder2 builder, AnalysisContext context, StructuralMember member, DynamicValue value, ContourPath path, double offset, bool simplified, bool flatten)
    {
        if (value != null)
        {
            // Closed capped values are drawn as load meshes with frame symbols along
            // their segment pairs. Any other value is drawn as a wall.
            if (value.IsOpen() == false && value.IsCapped())
            {
                if (CollectionHelpers.HasItems(value.PointGroups))
                {
                    var groupIndex = 0;
                    foreach (var group in value.PointGroups)
                    {
                        context.AddOperation(1,
                            new LoadMeshBuilder(value.GetPrimaryKey(), context,
                                TransformPoints(builder.GetItems().First(), path, group), value.GetFinish(),
                                value.IsReversed, value.GetWidth(), value.IsSymmetric,
                                value.GetFinish().GetName() == StringDecoder.GetString(994825198), offset,
                                value.MaxBound, flatten, value, groupIndex));
                        groupIndex++;
                    }
                }
                else
                    context.AddOperation(1,
                        new LoadMeshBuilder(value.GetPrimaryKey(), context, TransformPoints(builder.GetItems().First(), path, value.GetPointList().ToArray()),
                            value.GetFinish(),
                            value.IsReversed, value.GetWidth(), value.IsSymmetric, value.GetFinish().GetName() == StringDecoder.GetString(994825198),
                            offset, value.MaxBound, flatten, value, null));

                foreach (var pair in value.PendingSegmentPairs)
                {
                    context.AddOperation(1,
                        new FrameMemberBuilder(value.GetPrimaryKey(), context,
                            BuildRightSymbolRegion(pair.Item3), TransformPoint3D(builder.GetItems().First(), path, pair.Item1),
                            TransformPoint3D(builder.GetItems().First(), path, pair.Item2),
                            member.IsSymmetric && !simplified,
                            false, offset, -Math.PI / 2 + pair.Item4 * Math.PI / 180, 0, flatten,
                            (false, false), value,
                            0, 0, 0, false));
                }

                foreach (var pair in value.SegmentPairs)
                {
                    context.AddOperation(1,
                        new FrameMemberBuilder(value.GetPrimaryKey(), context,
                            BuildLeftSymbolRegion(pair.Item3), TransformPoint3D(builder.GetItems().First(), path, pair.Item1),
                            TransformPoint3D(builder.GetItems().First(), path, pair.Item2),
                            member.IsSymmetric && !simplified,
                            false, offset, -Math.PI / 2 + pair.Item4 * Math.PI / 180, 0, flatten,
                            (false, false), value,
                            0, 0, 0, false));
                }
            }
            else
                context.AddOperation(1,
                    new WallEntityBuilder(value.GetPrimaryKey(), context,
                        TransformPoints(builder.GetItems().First(), path, value.GetPointList().ToArray()), value.GetFinish(),
                        value.GetWidth(), value.IsSymmetric, value.GetFinish().GetName() == StringDecoder.GetString(994825198),
                        value.GetFinish().GetName() == StringDecoder.GetString(994825215), offset, flatten,
                        value.ContourSegments, value.IsConnected, builder.GetScale(), value.Steps, value));
        }

        if (member is RegionProfile profile)
        {
            if (path == null)
                context.AddOperation(1,
                    new RegionLabelGroup(profile.GetPrimaryKey(),
                        context, profile.CharacteristicLength, profile.sourceRegions, profile.GetCategory(), profile.GetStepDepth(), profile.IsSymmetric,
                        profile.GetCategory().GetName() == StringDecoder.GetString(994825198),
                        profile.GetCategory().GetName() == StringDecoder.GetString(994825215), offset, flatten, builder.GetScale(),
                        profile));
        }

        if (member is PointSetEntity pointSet)
        {
            if (pointSet.PrimaryRegion != null)
            {
                if (path == null)
                {
                    var entities = new List<Entity>();
                    Mesh mesh = null;
                    var outlinePoints = new List<Point3D>(pointSet.GetPoints());
                    // The first point is repeated at the end so the last outline point
                    // is also a candidate for the height lookup.
                    outlinePoints.Add(outlinePoints[0]);
                    mesh = pointSet.PrimaryRegion.ConvertToMesh(1, Mesh.natureType.RichPlain);
                    var vertexCount = mesh.Vertices.Count();

                    // Each vertex of the flat mesh takes the Z, plus offset, of the
                    // outline point nearest to it in plan. This is an O(vertices ×
                    // points) search.
                    for (var vertex = 0; vertex < vertexCount; vertex++)
                    {
                        var nearest = double.MaxValue;
                        var height = mesh.Vertices[vertex].Z;
                        foreach (var point in outlinePoints)
                        {
                            var distance = Math.Sqrt(Math.Pow(point.X - mesh.Vertices[vertex].X, 2) +
                                                     Math.Pow(point.Y - mesh.Vertices[vertex].Y, 2));
                            if (distance < nearest)
                            {
                                nearest = distance;
                                height = point.Z + offset;
                            }
                        }

                        mesh.Vertices[vertex].Z = height;
                    }

                    if (!simplified)
                        mesh.EntityData = pointSet.GetPrimaryKey();
                    mesh.ColorMethod = colorMethodType.byEntity;
                    if (simplified)
                    {
                        mesh.EdgeStyle = Mesh.edgeStyleType.None;
                        mesh.Color = System.Drawing.Color.FromArgb(255, 230, 128);
                        entities.Add(mesh);
                    }
                    else
                    {
                        mesh.EdgeStyle = Mesh.edgeStyleType.Sharp;
                        if (pointSet.Color.HasValue)
                            mesh.Color = System.Drawing.Color.FromArgb(pointSet.Color.Value.A,
                                pointSet.Color.Value.R, pointSet.Color.Value.G, pointSet.Color.Value.B);
                        else
                            mesh.Color = System.Drawing.Color.FromArgb(230, 128, 0, 0);
                        entities.Add(mesh);
                    }

                    double lift = builder.ApplyConversions(pointSet.GetPrimaryKey(), HatchEntity.OffsetLiteral);
                    if (lift > 0)
                    {
                        var raised = pointSet.PrimaryRegion.ConvertToMesh(1, Mesh.natureType.RichPlain);
                        raised.Translate(0, 0, builder.BaseOffset + lift);
                        raised.ColorMethod = colorMethodType.byEntity;
                        raised.Color = System.Drawing.Color.FromArgb(200, 0, 153, 255);
                        raised.EntityData = pointSet.GetPrimaryKey();
                        entities.Add(raised);
                    }

                    context.AddOperation(1, new CentroidLabelOperation(pointSet.GetPrimaryKey(), context, Array.Empty<Entity>(), entities, System.Drawing.Color.Blue, pointSet));
                }
            }
        }

        if (member is HatchFill hatch && path == null)
        {
            context.AddOperation(1,
                new RegionMeshGroup(hatch.GetPrimaryKey(), context, hatch.CharacteristicLength,
                    from entry in hatch.Regions select entry.GetRegion(), hatch.GetContour(), hatch.Density,
                    hatch.IsSymmetric, hatch.GetContour().GetName()
                    ==
                    StringDecoder.GetString(994825198), hatch.GetContour().GetName() ==
                    StringDecoder.GetString(994825215), offset,
                    flatten, builder.GetScale(), hatch));
        }
        else if (member is ProfileSketch && path == null)
        {
            context.AddOperation(1,
                new ViewEntityCollector(member.GetPrimaryKey(), context, member));
        }
        else
        {
            var planItem = member as FramePlanItem;
            if (planItem != null)
            {
                if (path == null)
                    context.Snaps.AddLine(new Line(
                        new Point3D(planItem.GetStartPoint().X, planItem.GetStartPoint().Y,
                            planItem.GetStartPoint().Z + offset),
                        new Point3D(planItem.GetEndPoint().X, planItem.GetEndPoint().Y,
                            planItem.GetEndPoint().Z + offset)), null, true, DrawMode2.Member);
                var cellRegions = planItem.CellRegions;
                // maxY starts at 0, so sections lying wholly below the axis give no
                // shift.
                var maxY = 0.0;
                foreach (var cell in cellRegions)
                {
                    var bounds = AnnotationToolCommand.GetRegionBoundingBox(cell);
                    maxY = Math.Max(maxY, bounds.Item4);
                }

                var regions =
                    planItem.RegionArray;

                FrameMemberBuilder memberBuilder;
                // A vertical member, with the same X and Y but a different Z, takes
                // the -π/2 rotation and no Y shift. Other members rotate by +π/2 and
                // shift by -maxY so the section hangs below the reference line.
                if (planItem.GetStartPoint().X == planItem.GetEndPoint().X && planItem.GetStartPoint().Y == planItem.GetEndPoint().Y &&
                    planItem.GetStartPoint().Z != planItem.GetEndPoint().Z)
                {
                    memberBuilder = new FrameMemberBuilder(planItem.GetPrimaryKey(), context,
                        regions, TransformPoint3D(builder.GetItems().First(), path, planItem.GetStartPoint()), TransformPoint3D(builder.GetItems().First(), path, planItem.GetEndPoint()),
                        member.IsSymmetric && !simplified,
                        planItem.GetSection().GetName() ==
                        StringDecoder.GetString(994825198),
                        offset, -Math.PI / 2 + planItem.GetRotationDegrees() * Math.PI / 180, 0, flatten,
                        planItem.EndFlags, planItem, planItem.CenterX,
                        planItem.CenterY, planItem.Thickness, true);

                    context.Snaps.AddLine(new Line(
                        new Point3D(planItem.GetStartPoint().X, planItem.GetStartPoint().Y,
                            planItem.GetStartPoint().Z + offset),
                        new Point3D(planItem.GetEndPoint().X, planItem.GetEndPoint().Y,
                            planItem.GetEndPoint().Z + offset)), null, true, DrawMode2.Member);
                }
                else
                {
                    memberBuilder = new FrameMemberBuilder(planItem.GetPrimaryKey(), context,
                        regions, TransformPoint3D(builder.GetItems().First(), path, planItem.GetStartPoint()), TransformPoint3D(builder.GetItems().First(), path, planItem.GetEndPoint()),
                        member.IsSymmetric && !simplified,
                        planItem.GetSection().GetName() ==
                        StringDecoder.GetString(994825198),
                        offset, Math.PI / 2 + planItem.GetRotationDegrees() * Math.PI / 180, -maxY, flatten, planItem.EndFlags,
                        planItem, planItem.CenterX,
                        planItem.CenterY, planItem.Thickness, true);
                }

                context.AddOperation(1, memberBuilder);
            }
            else
            {
                var node = member as ConnectionNode;
                if (node != null)
                {
                    if (member.GetPrimaryKey() is
                        Annotation ||
                        node.IsFirstLinked() || node.IsSecondLinked() || node.IsMiddleLinked() || node.IsThirdLinked() || node.IsFourthLinked() ||
                        node.IsFifthLinked())
                    {
                        var symbol = new BracingSymbol(member.GetPrimaryKey() is Annotation
                                ? node.GetPrimaryKey()
                                : null, context,
                            TransformPoint2D(builder.GetItems().First(), path, node.GetLocation().X, node.GetLocation().Y),
                            node.GetLocation().Z + offset, node.GetStartKind(), node.GetEndKind(), node.IsSymmetric, simplified, node);
                        context.AddOperation(1, symbol);
                        context.Snaps.AddPoint(TransformPoint3D(builder.GetItems().First(), path, new Point3D(node.GetLocation().X, node.GetLocation().Y, node.GetLocation().Z + offset)), null, DrawMode2.Member, node.GetPrimaryKey(), node);
                    }
                }
                else
                {
                    var bounded = member as BoundedGeometryItem;
                    if (bounded != null)
                    {
                        IEnumerable<Region> sourceRegions;

                        if (bounded.GetRegions() != null)
                        {
                            sourceRegions = bounded.GetRegions().Where(item => item.GetOwner() != null).SelectMany(item => item.GetRegions());
                            // An empty profile set falls back to a 20 by 20 rectangle.
                            // A null region list falls back to a radius 10 circle, so
                            // something is always drawn.
                            if (sourceRegions.Count() == 0)
                                sourceRegions = new[] { Region.CreateRectangle(20, 20, true) };
                        }
                        else
                            sourceRegions = new[] { Region.CreateCircle(10) };

                        var maxY = 0.0;
                        foreach (var sourceRegion in sourceRegions)
                        {
                            var bounds = AnnotationToolCommand.GetRegionBoundingBox(sourceRegion);
                            maxY = Math.Max(maxY, bounds.Item4);
                        }

                        var scaledRegions = sourceRegions.Select(item => GeometryHelper.BuildRegion(item, 20, 16, false));

                        var endPoint = bounded.GetSecondPoint();
                        // Items with zero depth are drawn 500 units downward from the
                        // first point.
                        if (bounded.Depth == 0)
                        {
                            // Note that endPoint is never passed through the path
                            // transform, unlike the first point.
                            endPoint = new Point3D(bounded.GetFirstPoint().X, bounded.GetFirstPoint().Y, bounded.GetFirstPoint().Z - 500);
                        }
                        context.AddOperation(1,
                            new RegionEntityBuilder(bounded.GetPrimaryKey(), context, scaledRegions,
                                TransformPoint3D(builder.GetItems().First(), path, bounded.GetFirstPoint()),
                                endPoint, member.IsSymmetric, false, offset, 0, 0, flatten, bounded));
                    }
                    else
                    {
                        var placedPoint = member as PlacedPoint;
                        if (placedPoint != null)
                            context.AddOperation(1,
                                new MaterialPreviewItem(placedPoint.GetPrimaryKey(), context, placedPoint.IsSymmetric, TransformPoint2D(builder.GetItems().First(), path, placedPoint.GetAnchor().X, placedPoint.GetAnchor().Y), placedPoint.GetAnchor().Z,
                                    placedPoint.length, placedPoint.width, placedPoint.thickness, placedPoint.depth, placedPoint.angle, offset, placedPoint));
                    }
                }
            }
        }
    }
}
