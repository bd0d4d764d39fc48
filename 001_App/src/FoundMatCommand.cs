using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// Interactive tool that collects picked points into an outline, either clicked vertex by vertex,
/// as a rectangle around one click, or as a triangle fitted into the corner of nearby edges. It
/// then creates FoundMat entities from that outline, combining it with existing mats and foundation
/// elements according to the boolean mode held in SectionContext.
/// </summary>
internal sealed class FoundMatCommand : ToolBase{
    /// <summary>
    /// Cached property panel items, built lazily by GetItems. Each step sets it back to null so the
    /// panel is rebuilt, for example to show the picked point list once the first point exists.
    /// </summary>
    private List<Dialogs.IPropertyItem> propertyItemsOnTop;
    /// <summary>
    /// Holds the chosen section and boolean mode. ExecuteCommand reads SectionData, Section and
    /// BoolType.Kind from it when placing points and building mats; ResetCore replaces the empty
    /// instance created in the constructor.
    /// </summary>
    internal SectionViewModel SectionContext;
    /// <summary>
    /// Picked points in click order. Free mode appends one per click, rectangle mode four per click
    /// and triangle mode three per click. It is emptied after each successful build so the next
    /// click starts a new shape.
    /// </summary>
    private List<ProfileSpec> lines;
    /// <summary>
    /// Existing mats paired with their outer regions: the set that each new outline is tested and
    /// combined against. Created mats are added and removed mats are dropped, so later shapes in
    /// the same session see the current state.
    /// </summary>
    private List<(FoundMat tag, Region region)> levelBoundaryRegions;
    /// <summary>
    /// Boundary regions of foundation elements, one entry per boundary. They are tested only by the
    /// Subtract and Overlap modes and used as snapping edges in triangle mode.
    /// </summary>
    private List<(FoundationElement tag, Region region)> slabRegions;
    /// <summary>
    /// Per-build subset of levelBoundaryRegions that the current mode treats as touching the new
    /// outline. It is rebuilt on every build.
    /// </summary>
    private List<(FoundMat tag, Region region)> affectedMatRegions;
    /// <summary>
    /// Per-build subset of slabRegions that intersect the new outline. It is filled only in the
    /// Subtract and Overlap modes.
    /// </summary>
    private List<(FoundationElement tag, Region region)> affectedSlabRegions;
    /// <summary>
    /// Shape mode flags. ExecuteCommand sets at most one of isRect, isElevator and isTrinang when
    /// the tool starts; with all three false the tool draws a free polygon.
    /// </summary>
    private bool isRect;
    private bool isElevator;
    private bool isTrinang;
    /// <summary>
    /// Undo point taken when the tool starts. Cancel restores it, discarding every mat built during
    /// the session.
    /// </summary>
    private int startUndoPoint;
    /// <summary>
    /// Undo point after the most recent successful build. A failure inside a build restores only to
    /// here, so shapes built earlier in the session are kept.
    /// </summary>
    private int lastUndoPoint;
    /// <summary>
    /// Rectangle size, centred on the clicked point; both default to 200.
    /// </summary>
    DoubleValueItem rectWidth = new DoubleValueItem(200, AnnotationToolCommand.Standard3);
    DoubleValueItem rectHeight = new DoubleValueItem(200, AnnotationToolCommand.Standard3);
    /// <summary>
    /// Value passed to every BuildFoundMat call made by this tool.
    /// </summary>
    DoubleValueItem modulusOfSubgrade = new DoubleValueItem(0, AnnotationToolCommand.Paired);
    /// <summary>
    /// Distance from the corner along each edge to the triangle's other two vertices; the default
    /// is 100.
    /// </summary>
    DoubleValueItem elevatorLengthExtended = new DoubleValueItem(100, AnnotationToolCommand.Standard3);
    internal FoundMatCommand(ToolContext context) : base(context, context.GetProject()){
        levelBoundaryRegions = new List<(FoundMat tag, Region region)>();
        slabRegions = new List<(FoundationElement tag, Region region)>();
        SectionContext = new SectionViewModel(null, null);
    }

    public override string ToString(){
        return "multi POINT";
    }

    /// <summary>
    /// Clears per-session state and picks the section and level rule for SectionContext. The
    /// section is the area named ComEleFoundMat.FoundMatNameText, falling back to the first area.
    /// In elevator mode the first area is always used. The level rule is the one named
    /// FoundMatSizeText, or otherwise the first.
    /// </summary>
    internal override void ResetCore(){
        levelBoundaryRegions = new List<(FoundMat tag, Region region)>();
        slabRegions = new List<(FoundationElement tag, Region region)>();
        propertyItemsOnTop = null;
        // lines is created here rather than in the constructor, so GetItems and ExecuteCommand
        // rely on ResetCore having run first.
        lines = new List<ProfileSpec>();
        var drawing = (GetView() as StopLayout).GetDrawing();
        var sectionTemp = (Contour)drawing.AreaList.Where(b => b.GetName() == ComEleFoundMat.FoundMatNameText).FirstOrDefault();
        if (sectionTemp == null || isElevator){
            sectionTemp = (Contour)drawing.AreaList.FirstOrDefault();
        }
        var levelTemp = drawing.DeflectionRules.Where(b => b.GetName() == ComEleFoundMat.FoundMatSizeText).FirstOrDefault();
        if (levelTemp == null){
            levelTemp = drawing.DeflectionRules.First();
        }
        SectionContext = new SectionViewModel(sectionTemp, levelTemp);
        Refresh();
    }

    /// <summary>
    /// Builds the panel once and reuses it until a step nulls the cache. The rectangle width and
    /// height fields appear only in rectangle mode, and the extension length only in triangle mode.
    /// The point list appears only after the first point is picked and never in rectangle mode.
    /// </summary>
    internal override IEnumerable<Dialogs.IPropertyItem> GetItems(){
        if (propertyItemsOnTop == null){
            propertyItemsOnTop = new List<Dialogs.IPropertyItem>();
            propertyItemsOnTop.Add(new PropertyItem2(DrawMode.Draw));
            propertyItemsOnTop.Add(new KeyedPropertyItem(StringDecoder.GetString(994795934), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764691)), StringDecoder.GetString(994795934), StringDecoder.GetString(994764356), StringDecoder.GetString(994764373), null), SectionContext, StringDecoder.GetString(994795934), typeof(NamedItem3), false, true, (GetView() as StopLayout).GetDrawing().CreateTreeGroup().OrderBy(b => b.ToText()), false, StringDecoder.GetString(994812518), false));
            propertyItemsOnTop.Add(new KeyedPropertyItem(StringDecoder.GetString(994764408), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764303)), StringDecoder.GetString(994764408), StringDecoder.GetString(994764320), StringDecoder.GetString(994764373), null), SectionContext, StringDecoder.GetString(994776936), typeof(BoolOption), false, true, BoolOption.GetAll(), false, StringDecoder.GetString(994812518), false));
            if (isRect){
                propertyItemsOnTop.Add(new PropertyItem(StringDecoder.GetString(994764519), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764542)), StringDecoder.GetString(994764519), StringDecoder.GetString(994764435), StringDecoder.GetString(994764474), null), rectWidth, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
                propertyItemsOnTop.Add(new PropertyItem(StringDecoder.GetString(994765130), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765149)), StringDecoder.GetString(994765130), StringDecoder.GetString(994765174), StringDecoder.GetString(994764474), null), rectHeight, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            }
            if (isTrinang){
                propertyItemsOnTop.Add(new PropertyItem(StringDecoder.GetString(994765081), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765102)), StringDecoder.GetString(994765081), StringDecoder.GetString(994765251), StringDecoder.GetString(994764474), null), elevatorLengthExtended, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            }
            propertyItemsOnTop.Add(new PropertyItem(StringDecoder.GetString(994811276), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765302)), StringDecoder.GetString(994765227), StringDecoder.GetString(994765232), StringDecoder.GetString(994764373), null), modulusOfSubgrade, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            propertyItemsOnTop.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Accent, StringDecoder.GetString(994777250)));
            propertyItemsOnTop.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Accent, StringDecoder.GetString(994777867)));
            if (lines.Count > 0 && !isRect){
                propertyItemsOnTop.Add(new CommandItem(StringDecoder.GetString(994764901), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764915)), StringDecoder.GetString(994764901), StringDecoder.GetString(994764901), StringDecoder.GetString(994764836), null), true, false, lines.ToArray(), false));
            }
        }
        return propertyItemsOnTop;
    }

    internal override IEnumerable<ICommand> GetCommands(){
        return new ICommand[]{ ComEleFoundMat.AddNewFoundMat, ComEleFoundMat.AddNewFoundMatRect, ComEleFoundMat.AddNewFoundMatTriangle, ComEleFoundMat.AddNewElevator, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick };
    }

    /// <summary>
    /// Only the four start commands can launch the tool. Point, Ok, Cancel and RightClick are
    /// enabled through UpdateCommandState while the tool is active.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state){
        var refObj = state.GetCommand();
        if (refObj == ComEleFoundMat.AddNewFoundMat || refObj == ComEleFoundMat.AddNewFoundMatRect || refObj == ComEleFoundMat.AddNewFoundMatTriangle || refObj == ComEleFoundMat.AddNewElevator){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the in-tool commands enabled and the tool open between clicks.
    /// </summary>
    internal override void UpdateCommandState(CommandState state){
        var refObj = state.GetCommand();
        if (refObj == BuildingCommands.PointTwoD || refObj == CommonCommandsDa.Ok || refObj == CommonCommandsDa.Cancel || refObj == CommonCommandsDa.RightClick){
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// One entry point for every step of the tool. A start command resets state and gathers the
    /// regions to test against. Point clicks add vertices, or build immediately in rectangle and
    /// triangle modes. Ok and RightClick finish a free polygon, and Cancel rolls back to
    /// startUndoPoint. Continue keeps the tool active; Finished ends it.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state){
        var refObj = state.GetCommand();
        // Start branch: the flags are set before ResetCore because ResetCore reads isElevator and
        // GetItems reads isRect and isTrinang.
        if (refObj == ComEleFoundMat.AddNewFoundMat || refObj == ComEleFoundMat.AddNewFoundMatRect || refObj == ComEleFoundMat.AddNewFoundMatTriangle || refObj == ComEleFoundMat.AddNewElevator){
            if (refObj == ComEleFoundMat.AddNewFoundMat){
                isElevator = false;
                isRect = false;
                isTrinang = false;
            }
            else if (refObj == ComEleFoundMat.AddNewFoundMatRect){
                isElevator = false;
                isRect = true;
                isTrinang = false;
            }
            else if (refObj == ComEleFoundMat.AddNewElevator){
                isElevator = true;
                isRect = false;
                isTrinang = false;
            }else if(refObj == ComEleFoundMat.AddNewFoundMatTriangle){
                isElevator = false;
                isRect = false;
                isTrinang = true;
            }
            ResetCore();
            // When the start command carries a selection, only the selected mats and foundation
            // elements become combination targets.
            if (state.GetCommandParameter() is IEnumerable<object> refobjs && refobjs.Any()){
                levelBoundaryRegions = new List<(FoundMat tag, Region region)>();
                slabRegions = new List<(FoundationElement tag, Region region)>();
                var slabs = refobjs.Where(a => a is FoundMat).Cast<FoundMat>().ToArray();
                for (int i = 0; i < slabs.Length; i++){
                    var slab = slabs[i];
                    // Finds the RegionProfile whose primary key is this exact mat object, by
                    // reference rather than by equality, and takes its outer region.
                    var levelData = PrilaFens.WinMain.MBuilding.GetMembers().OfType<RegionProfile>().Where(b => ReferenceEquals(b.GetPrimaryKey(), slab)).FirstOrDefault();
                    levelBoundaryRegions.Add((slab, levelData.outerRegion));
                }
                var linesBoundary = refobjs.Where(a => a is FoundationElement).Cast<FoundationElement>().ToArray();
                for (int i = 0; i < linesBoundary.Length; i++){
                    var line = linesBoundary[i];
                    var levelData = PrilaFens.WinMain.MBuilding.GetMembers().OfType<HatchFill>().Where(b => ReferenceEquals(b.GetPrimaryKey(), line)).FirstOrDefault();
                    // A foundation element can have several boundaries; each becomes its own entry
                    // under the same tag.
                    foreach (RegionEntry item in levelData.Boundaries){
                        slabRegions.Add((line, item.GetRegion()));
                    }
                }
            }
            // If the selection supplied no mats, or there was no selection, every FoundMat profile
            // in the building becomes a target.
            if (!CollectionHelpers.HasItems(levelBoundaryRegions)){
                levelBoundaryRegions = new List<(FoundMat tag, Region region)>();
                foreach (var item in PrilaFens.WinMain.MBuilding.GetMembers().OfType<RegionProfile>().Where(b => b.GetPrimaryKey() is FoundMat).ToArray()){
                    levelBoundaryRegions.Add(((FoundMat)item.GetPrimaryKey(), item.outerRegion));
                }
            }
            // Foundation elements fall back to all of them in the same way, independently of the
            // mats.
            if (!CollectionHelpers.HasItems(slabRegions)){
                slabRegions = new List<(FoundationElement tag, Region region)>();
                foreach (var item in PrilaFens.WinMain.MBuilding.GetMembers().OfType<HatchFill>().Where(b => b.GetPrimaryKey() is FoundationElement).ToArray()){
                    foreach (RegionEntry item2 in item.Boundaries){
                        slabRegions.Add(((FoundationElement)item.GetPrimaryKey(), item2.GetRegion()));
                    }
                }
            }
            // Saving here makes startUndoPoint mark the model before any mat is created in this
            // session.
            startUndoPoint = GetProject().SaveUndoPoint();
            lastUndoPoint = startUndoPoint;
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        // Rectangle mode: one click yields four corners around it. For example, a click at (1000,
        // 500) with width and height 200 gives (900, 400), (900, 600), (1100, 600), (1100, 400).
        // Control then falls through with four points, so the shape is built in this same call.
        if (isRect && refObj == BuildingCommands.PointTwoD){
            if (state.GetCommandParameter() is ProfileSpec dii && dii.GetFirstKind() != null){
                var level = dii.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel;
                lines.Add(new ProfileSpec(dii.GetWidth() - rectWidth.ValueDouble / 2, dii.GetHeight() - rectHeight.ValueDouble / 2, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
                lines.Add(new ProfileSpec(dii.GetWidth() - rectWidth.ValueDouble / 2, dii.GetHeight() + rectHeight.ValueDouble / 2, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
                lines.Add(new ProfileSpec(dii.GetWidth() + rectWidth.ValueDouble / 2, dii.GetHeight() + rectHeight.ValueDouble / 2, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
                lines.Add(new ProfileSpec(dii.GetWidth() + rectWidth.ValueDouble / 2, dii.GetHeight() - rectHeight.ValueDouble / 2, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
            }
        }
        // Triangle mode: fits a triangle into the corner formed by the two mat or foundation edges
        // nearest the click.
        if (isTrinang && refObj == BuildingCommands.PointTwoD){
            if (state.GetCommandParameter() is ProfileSpec dii && dii.GetFirstKind() != null){
                var level = dii.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel;
                var currentRays = new List<Segment2D>();
                // Edges are consecutive point pairs of each region's point sequence; no segment is
                // added from the last point back to the first.
                foreach (var item in levelBoundaryRegions){
                    var pointsTemp = item.region.GetPointsForBb();
                    for (int i = 0; i<pointsTemp.Length-1; i++){
                        currentRays.Add(new Segment2D(pointsTemp[i].X, pointsTemp[i].Y, pointsTemp[i+1].X, pointsTemp[i + 1].Y));
                    }
                }

                foreach (var item in slabRegions){
                    var pointsTemp = item.region.GetPointsForBb();
                    for (int i = 0; i<pointsTemp.Length-1; i++){
                        currentRays.Add(new Segment2D(pointsTemp[i].X, pointsTemp[i].Y, pointsTemp[i+1].X, pointsTemp[i + 1].Y));
                    }
                }
                var rayPoint = new Point2D(dii.GetWidth(), dii.GetHeight());

                // An edge qualifies when the click is more than 1 and less than 200 away from it
                // and its projection parameter lies strictly between 0 and 1, meaning the foot of
                // the perpendicular falls inside the segment. Candidates are sorted nearest first.
                var transformedAndProjected = currentRays.Select(b => new
                {
                    ray = b,
                    distance = rayPoint.DistanceTo(b),
                    projection = b.Project(rayPoint)
                }).Where(b => b.distance > 1 && b.distance < 200 && b.projection > 0 && b.projection < 1).OrderBy(b => b.distance).ToArray();
                // With edges along the x and y axes meeting at the origin and a click at (50, 30),
                // the nearest edge is the x-axis edge at distance 30. The corner is (0, 0) and the
                // feet are (50, 0) and (0, 30). With length 100 the vertices are (0, 0), (100, 0)
                // and (0, 100).
                if (transformedAndProjected.Length>1){
                    var firstRay = transformedAndProjected[0];
                    var secondRay = transformedAndProjected[1];
                    var intersectionData = AnnotationToolCommand.IntersectLines(firstRay.ray.P0, firstRay.ray.P1, secondRay.ray.P0, secondRay.ray.P1, true, true, 0, 0);
                    if (intersectionData.HasValue) {
                        var ray1Temp = new Segment2D(intersectionData.Value.Item2, firstRay.ray.PointAt(firstRay.ray.Project(rayPoint)));
                        var ray2Temp = new Segment2D(intersectionData.Value.Item2, secondRay.ray.PointAt(secondRay.ray.Project(rayPoint)));
                        // Dividing the length by the ray length turns a distance into a segment
                        // parameter, so the vertex lies exactly elevatorLengthExtended from the
                        // corner whatever the click distance.
                        var pointOfLine = ray1Temp.PointAt(elevatorLengthExtended.ValueDouble / ray1Temp.Length);
                        var pointOfLine2 = ray2Temp.PointAt(elevatorLengthExtended.ValueDouble / ray2Temp.Length);
                        lines.Add(new ProfileSpec(ray1Temp.P0.X, ray1Temp.P0.Y, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
                        lines.Add(new ProfileSpec(pointOfLine.X, pointOfLine.Y, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
                        lines.Add(new ProfileSpec(pointOfLine2.X, pointOfLine2.Y, dii.GetFirstKind(), level, dii.GetCount(), dii.GetItems()));
                    }
                    else {
                        // When no usable corner exists, the click is ignored and the tool waits
                        // for another.
                        state.SetEnabled(true);
                        propertyItemsOnTop = null;
                        return CommandResult.Continue;
                    }
                }
                else {
                    state.SetEnabled(true);
                    propertyItemsOnTop = null;
                    return CommandResult.Continue;
                }
            }
        }

        // Reached with no points only in free mode, or when a shape mode's click carried no usable
        // point.
        if (lines.Count < 1){
            // The first free-mode point is stored as given, except that a missing level is filled
            // with the current level.
            if (refObj == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec firstPoint && firstPoint.GetFirstKind() != null){
                if (firstPoint.GetSecondKind() == null){
                    lines.Add(new ProfileSpec(firstPoint.GetWidth(), firstPoint.GetHeight(), firstPoint.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, firstPoint.GetCount(), firstPoint.GetItems()));
                }else{
                    lines.Add(firstPoint);
                }
                state.SetEnabled(true);
                propertyItemsOnTop = null;
                return CommandResult.Continue;
            }
            // Ok and RightClick with no points end the tool without building. Cancel also rolls
            // back the whole session, and any other command just ends the tool.
            if (refObj == CommonCommandsDa.Ok){
                state.SetEnabled(true);
                return CommandResult.Finished;
            }else if (refObj == CommonCommandsDa.Cancel){
                GetProject().RestoreUndoPoint(startUndoPoint);
                state.SetEnabled(true);
                return CommandResult.Finished;
            }else if (refObj == CommonCommandsDa.RightClick){
                state.SetEnabled(true);
                return CommandResult.Finished;
            }
            return CommandResult.Finished;
        }

        // Free polygon vertex. Every vertex takes the ancestor derived from the first point, and
        // its count is rebased against the first point. For example, a first count of 2, a next
        // count of 3 and a kind distance of 1 give 3 - 2 + 1 = 2.
        if (!isRect && !isTrinang && refObj == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec nextPoint && nextPoint.GetFirstKind() != null && SectionContext.SectionData != null){
            int count = nextPoint.GetCount() - lines[0].GetCount() + lines[0].GetFirstKind().GetDistanceTo(nextPoint.GetFirstKind());
            var ancestor = lines[0].GetFirstKind().GetAncestor(lines[0].GetCount());
            lines.Add(new ProfileSpec(nextPoint.GetWidth(), nextPoint.GetHeight(), ancestor, nextPoint.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel, count, nextPoint.GetItems()));
            state.SetEnabled(true);
            propertyItemsOnTop = null;
            return CommandResult.Continue;
        }

        // From here a build happens only for a shape-mode point, or for Ok or RightClick with at
        // least three free-mode points.
        bool isFinishCommand = refObj == CommonCommandsDa.RightClick || refObj == CommonCommandsDa.Ok;
        bool isShapePoint = (isRect || isTrinang) && refObj == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec shapePoint && shapePoint.GetFirstKind() != null && SectionContext.SectionData != null;
        // A finishing command with two or fewer points, or any other command, ends the tool
        // without building. Only Cancel also rolls back the session.
        if (!isShapePoint && (!isFinishCommand || lines.Count <= 2)){
            if (refObj == CommonCommandsDa.Cancel){
                GetProject().RestoreUndoPoint(startUndoPoint);
                state.SetEnabled(true);
            }
            return CommandResult.Finished;
        }
        // In shape modes each click has already built its shape, so Ok and RightClick simply end
        // the tool.
        if ((isRect || isTrinang) && isFinishCommand){
            state.SetEnabled(true);
            return CommandResult.Finished;
        }

        // Everything that changes the model runs inside this try so that any exception rolls back
        // to lastUndoPoint.
        try{
            // LastOwners yields the distinct owner nodes of the last point's items; each owner
            // gets its own mat in the owner branch below.
            IEnumerable<BuildingElement> LastOwners() => lines.Last().GetItems().Select(b => b.GetOwnerNode()).Distinct();
            // ToEntries drops the final point of a region's point sequence and gives each vertex
            // the first point's level with a count of 0. OutlineEntries instead keeps each picked
            // point's own level and count.
            WeightedEntry[] ToEntries(Point3D[] points) => points.Take(points.Length - 1).Select(b => new WeightedEntry(b.X, b.Y, lines.First().GetSecondKind(), 0)).ToArray();
            WeightedEntry[] OutlineEntries() => lines.Select(b => new WeightedEntry(b.GetWidth(), b.GetHeight(), b.GetSecondKind(), b.GetCount())).ToArray();
            // Removing the entry from levelBoundaryRegions as well as deleting the mat keeps later
            // shapes in this session from combining with a mat that no longer exists.
            void RemoveMat(FoundMat tag){
                tag.Delete();
                levelBoundaryRegions.Remove(levelBoundaryRegions.FirstOrDefault(b => b.tag == tag));
            }

            // The story used for mats, taken from the first picked point exactly as in the
            // free-mode vertex step.
            var story = lines[0].GetFirstKind().GetAncestor(lines[0].GetCount());
            // Closes the outline by repeating the first point, so a four-point rectangle becomes a
            // five-point path.
            var outline = new List<Point3D>(lines.Select(b => new Point3D(b.GetWidth(), b.GetHeight(), 0)));
            outline.Add(outline[0]);
            var newRegion = new Region(new LinearPath(outline));
            FoundMat firstAffected = null;
            SectionContext.Section.ToText();
            affectedMatRegions = new List<(FoundMat tag, Region region)>();
            affectedSlabRegions = new List<(FoundationElement tag, Region region)>();
            // Classifies existing mats for the current mode. With None every mat is listed. With
            // Union a mat counts when uniting it with the outline gives exactly one region, at
            // tolerance 1. The other modes need a non-empty intersection. firstAffected is the
            // first match in list order.
            foreach (var item in levelBoundaryRegions){
                switch (SectionContext.BoolType.Kind){
                    case BoolKind.None:
                        affectedMatRegions.Add((item.tag, item.region));
                        break;
                    case BoolKind.Union:
                        if (AnnotationToolCommand.UnionRegions(new[]{ item.region, newRegion }, 1, false).Count() == 1){
                            if (firstAffected == null){
                                firstAffected = item.tag;
                            }
                            affectedMatRegions.Add((item.tag, item.region));
                        }
                        break;
                    case BoolKind.Intersect:
                    case BoolKind.Subtract:
                    case BoolKind.Overlap:
                    case BoolKind.Cut:
                        if (AnnotationToolCommand.IntersectPairs(new[]{ item.region }, new[]{ newRegion }, 1, true).Count() > 0){
                            if (firstAffected == null){
                                firstAffected = item.tag;
                            }
                            affectedMatRegions.Add((item.tag, item.region));
                        }
                        break;
                }
            }
            // Foundation elements take part only in Subtract and Overlap, where they shape the
            // result but are never deleted.
            foreach (var item in slabRegions){
                switch (SectionContext.BoolType.Kind){
                    case BoolKind.Subtract:
                    case BoolKind.Overlap:
                        if (AnnotationToolCommand.IntersectPairs(new[]{ item.region }, new[]{ newRegion }, 1, true).Count() > 0){
                            affectedSlabRegions.Add((item.tag, item.region));
                        }
                        break;
                }
            }

            // Subtract and Overlap do not create mats inside the switch. They collect regions
            // here, and the loop after the switch builds them on the story's owner.
            var newRegions = new List<Region>();
            // When the last point's items include the story, mats are built once per owner from
            // LastOwners; otherwise a single mat is built on the story's own owner.
            if (lines.Last().GetItems().Contains(story)){
                switch (SectionContext.BoolType.Kind){
                    // No combining: the outline is built directly from the picked points, and
                    // existing mats are left alone.
                    case BoolKind.None:
                        foreach (var element in LastOwners()){
                            var outlineTemp = new List<Point3D>(lines.Select(b => new Point3D(b.GetWidth(), b.GetHeight(), 0)));
                            outlineTemp.Add(outlineTemp[0]);
                            var regionTemp = new Region(new LinearPath(outlineTemp));
                            var mat = element.BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, OutlineEntries());
                            levelBoundaryRegions.Add((mat, regionTemp));
                        }
                        break;
                    // The affected mats are deleted first. Only the parts of the outline lying
                    // inside them become new mats; outline area outside all mats produces nothing.
                    case BoolKind.Intersect:
                        foreach (var item in affectedMatRegions){
                            RemoveMat(item.tag);
                        }
                        var intersections = new List<Region>();
                        foreach (var item in affectedMatRegions){
                            intersections.AddRange(Region.Intersection(newRegion, item.region));
                        }
                        foreach (var region in intersections){
                            var pointsTemp = region.GetPointsForBb();
                            foreach (var element in LastOwners()){
                                var mat = element.BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
                                levelBoundaryRegions.Add((mat, region));
                            }
                        }
                        break;
                    // The affected mats and the outline are merged and the merged regions built as
                    // new mats, copying properties from firstAffected when one exists. The old
                    // mats are removed only after the replacements are built. With no affected
                    // mats the outline becomes a standalone mat.
                    case BoolKind.Union:
                        var merged = new List<Region>();
                        merged.AddRange(AnnotationToolCommand.UnionRegions(affectedMatRegions.Select(b => b.region).Concat(new[]{ newRegion }), 1, false));
                        foreach (var region in merged){
                            var pointsTemp = region.GetPointsForBb();
                            foreach (var element in LastOwners()){
                                var mat = element.BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
                                if (firstAffected != null){
                                    firstAffected.CopyPropertiesTo(mat);
                                }
                                levelBoundaryRegions.Add((mat, region));
                            }
                        }
                        foreach (var item in affectedMatRegions){
                            RemoveMat(item.tag);
                        }
                        break;
                    // The outline minus the affected mats and foundation elements; the existing
                    // mats are kept unchanged.
                    case BoolKind.Subtract:
                        newRegions.AddRange(AnnotationToolCommand.SubtractRegions(new[]{ newRegion }, affectedMatRegions.Select(b => b.region).Concat(affectedSlabRegions.Select(b => b.region)), 1, true));
                        break;
                    // Each affected mat is replaced by what remains of it outside the outline.
                    // Each piece copies the properties of the mat it came from, so a mat split in
                    // two yields two mats with its settings.
                    case BoolKind.Cut:
                        foreach (var item in affectedMatRegions){
                            var pieces = new List<Region>();
                            pieces.AddRange(AnnotationToolCommand.SubtractRegions(new[]{ item.region }, new[]{ newRegion }, 1, true));
                            foreach (var piece in pieces){
                                var pointsTemp = piece.GetPointsForBb();
                                foreach (var element in LastOwners()){
                                    var mat = element.BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
                                    item.tag.CopyPropertiesTo(mat);
                                    levelBoundaryRegions.Add((mat, piece));
                                }
                            }
                            RemoveMat(item.tag);
                        }
                        break;
                    // Only the overlap of the outline with the affected mats and foundation
                    // elements is kept as new material; the existing mats remain.
                    case BoolKind.Overlap:
                        newRegions.AddRange(AnnotationToolCommand.IntersectPairs(affectedMatRegions.Select(b => b.region).Concat(affectedSlabRegions.Select(b => b.region)), new[]{ newRegion }, 1, true));
                        break;
                }
            }
            else{
                switch (SectionContext.BoolType.Kind){
                    case BoolKind.None:
                        // The mat is built only when the story exists and the last point has at
                        // least one item owner.
                        if (story != null && LastOwners().Any()){
                            story.GetOwnerNode().BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, OutlineEntries());
                        }
                        break;
                    case BoolKind.Intersect:
                        foreach (var item in affectedMatRegions){
                            RemoveMat(item.tag);
                        }
                        var intersections = new List<Region>();
                        foreach (var item in affectedMatRegions){
                            intersections.AddRange(Region.Intersection(newRegion, item.region));
                        }
                        foreach (var region in intersections){
                            var pointsTemp = region.GetPointsForBb();
                            var mat = story.GetOwnerNode().BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
                            levelBoundaryRegions.Add((mat, region));
                        }
                        break;
                    case BoolKind.Union:
                        var merged = new List<Region>();
                        merged.AddRange(AnnotationToolCommand.UnionRegions(affectedMatRegions.Select(b => b.region).Concat(new[]{ newRegion }), 1, false));
                        foreach (var region in merged){
                            var pointsTemp = region.GetPointsForBb();
                            var mat = story.GetOwnerNode().BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
                            if (firstAffected != null){
                                firstAffected.CopyPropertiesTo(mat);
                            }
                            levelBoundaryRegions.Add((mat, region));
                        }
                        foreach (var item in affectedMatRegions){
                            RemoveMat(item.tag);
                        }
                        break;
                    case BoolKind.Subtract:
                        newRegions.AddRange(AnnotationToolCommand.SubtractRegions(new[]{ newRegion }, affectedMatRegions.Select(b => b.region).Concat(affectedSlabRegions.Select(b => b.region)), 1, true));
                        break;
                    case BoolKind.Cut:
                        foreach (var item in affectedMatRegions){
                            var pieces = new List<Region>();
                            pieces.AddRange(AnnotationToolCommand.SubtractRegions(new[]{ item.region }, new[]{ newRegion }, 1, true));
                            foreach (var piece in pieces){
                                var pointsTemp = piece.GetPointsForBb();
                                var mat = story.GetOwnerNode().BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
                                item.tag.CopyPropertiesTo(mat);
                                levelBoundaryRegions.Add((mat, piece));
                            }
                            RemoveMat(item.tag);
                        }
                        break;
                    case BoolKind.Overlap:
                        newRegions.AddRange(AnnotationToolCommand.IntersectPairs(affectedMatRegions.Select(b => b.region).Concat(affectedSlabRegions.Select(b => b.region)), new[]{ newRegion }, 1, true));
                        break;
                }
            }

            // Uniting the collected regions at the fine tolerance of 1e-05 merges pieces that
            // share edges before each result is built as a mat on the story's owner.
            foreach (var region in AnnotationToolCommand.UnionRegions(newRegions, 1e-05, false).ToArray()){
                var pointsTemp = region.GetPointsForBb();
                story.GetOwnerNode().BuildFoundMat(SectionContext.Section, modulusOfSubgrade.ValueDouble, ArgKind.None, ToEntries(pointsTemp));
            }
            // The new undo point lets a later failed build roll back only to this point. Clearing
            // lines and the panel cache readies the tool for the next shape.
            lastUndoPoint = GetProject().SaveUndoPoint();
            propertyItemsOnTop = null;
            lines = new List<ProfileSpec>();
        }
        catch{
            GetProject().RestoreUndoPoint(lastUndoPoint);
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        state.SetEnabled(true);
        // Shape modes and RightClick keep the tool running for another shape, while Ok ends it
        // after the build.
        if (isRect || isTrinang || refObj == CommonCommandsDa.RightClick){
            return CommandResult.Continue;
        }
        return CommandResult.Finished;
    }
}
