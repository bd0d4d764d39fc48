using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Region = devDept.Eyeshot.Entities.Region;
using RegionGroup = System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<devDept.Eyeshot.Entities.Region>>;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// The cached lambdas of the main window's handlers that no other file holds, each written from
        /// the call that uses it (the handlers next to them spell the same step out as a lambda).
        /// </summary>
        private sealed partial class DelegateCache
        {
            // Report levels (WinMain.DrawingReport.cs): elevations are the start Z rounded up to 0.1, like the
            // secondary groups beside them; a group's elevation is its key.
            internal bool IsLegHatch(StructuralMember b) => b is RegionHatch;

            internal bool IsBoundedGeometryItem(StructuralMember b) => b is BoundedGeometryItem;

            internal bool IsRebarItem(StructuralMember b) => b is DynamicValue && b.GetPrimaryKey() is ArcEntity;

            internal double GetPairElevation((double, BlockSource) b) => b.Item1;

            internal double GetGroupElevation(IGrouping<double, (double, BlockSource)> b) => b.Key;

            internal double GetStoryElevation(FrameAnalysis b) => b.GetElevation();

            // A wall layer's story, as the base story is read just above it.
            internal int GetStoryIndex(DynamicValue b) => b.GetOwnerModel().Ordinal;

            internal double SortValue(double b) => b;

            internal double GetPrimaryElevation(FramePlanItem b) => Math.Ceiling(b.GetStartPoint().Z * 10.0) / 10.0;

            internal double GetDynamicValueElevation(DynamicValue b) => Math.Ceiling(b.GetPointList()[0].Z * 10.0) / 10.0;

            internal double GetPrimaryGroupKey(IGrouping<double, FramePlanItem> b) => b.Key;

            internal double GetSecondaryGroupKey(IGrouping<double, FramePlanItem> b) => b.Key;

            internal double GetHatchGroupKey(IGrouping<double, HatchFill> b) => b.Key;

            // Model units are scaled by 0.01 for the annotation view (points and segments alike).
            internal Point3D ScalePoint(Point3D b) => new Point3D(0.01 * b.X, 0.01 * b.Y, 0.01 * b.Z);

            internal Segment2D ScaleSegment(Segment2D b) => new Segment2D(0.01 * b.P0.X, 0.01 * b.P0.Y, 0.01 * b.P1.X, 0.01 * b.P1.Y);

            // Region groups are keyed by depth; these take a group's regions.
            internal IEnumerable<Region> SelectRegions(RegionGroup b) => b.Value;

            internal IEnumerable<Region> SelectOutlineRegions(RegionGroup b) => b.Value;

            internal IEnumerable<Region> SelectThresholdRegions(RegionGroup b) => b.Value;

            internal IEnumerable<Region> SelectMergedRegions(RegionGroup b) => b.Value;

            internal IEnumerable<Region> SelectMergedOutlineRegions(RegionGroup b) => b.Value;

            internal IEnumerable<Region> SelectOutlines(RegionGroup b) => b.Value;

            internal Region GetOffsetRegion((Region, double) b) => b.Item1;

            internal (double, double, double, double) GetSegmentKey((DynamicValue, (double, double, double, double)) b) => b.Item2;

            // Select/deselect by kind: the structures of the building's storeys (as WinMain.DefineMenu
            // spells it out), then their elements.
            internal bool IsStoryStructure(BuildingElement b) => WinMain.building.ElementRules.Any(story => story.GetOwnerNode() == b);

            internal bool FilterSelectBraces(BuildingElement b) => IsStoryStructure(b);
            internal bool FilterSelectNodes(BuildingElement b) => IsStoryStructure(b);
            internal bool FilterSelectBeams(BuildingElement b) => IsStoryStructure(b);
            internal bool FilterSelectGroup(BuildingElement b) => IsStoryStructure(b);
            internal bool FilterDeselectGroup(BuildingElement b) => IsStoryStructure(b);
            internal bool FilterDeselectBeams(BuildingElement b) => IsStoryStructure(b);
            internal bool IsBraceContainer(BuildingElement b) => IsStoryStructure(b);
            internal bool ExistsInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool IsReferencedInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool HasLinkedInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool HasSpanInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool HasTaggedInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool IsInBuildingByIdentity(BuildingElement b) => IsStoryStructure(b);
            internal bool HasBoxInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool IsInBuildingByValue(BuildingElement b) => IsStoryStructure(b);
            internal bool HasSegmentInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool HasUnitInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool IsInBuildingByHandle(BuildingElement b) => IsStoryStructure(b);
            internal bool HasBayInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool HasTrackInBuilding(BuildingElement b) => IsStoryStructure(b);
            internal bool IsInBuildingByKey(BuildingElement b) => IsStoryStructure(b);

            internal IEnumerable<SceneObject> ExpandSelectBraces(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandSelectNodes(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandSelectBeams(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandSelectGroup(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandSelectColumns(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandDeselectGroup(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandDeselectColumns(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandDeselectNodes(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> ExpandStoryChildren(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetBraces(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildElements(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildNodes(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildSegments(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildGroups(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildItems(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildParts(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildLayers(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildBranches(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildLeaves(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildCells(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildFaces(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildZones(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildPanels(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildSlots(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildSpans(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildTiles(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildCaps(BuildingElement b) => b.GetChildren();
            internal IEnumerable<SceneObject> GetChildHeads(BuildingElement b) => b.GetChildren();

            // The element tests of the select/deselect handlers; each is the test its counterpart
            // handler (select vs deselect, WinMain.SelectColumns2/SelectionCommands/SelectByKind2/SelectByKind) spells out as a lambda.
            // Columns: a line whose ends share X and Y.
            internal bool IsColumnLine(SceneObject b) => b is NodeMerger line && line.GetStartEndpoint().GetX() == line.GetEndEndpoint().GetX() && line.GetStartEndpoint().GetY() == line.GetEndEndpoint().GetY();

            // Beams: a non-vertical line with both ends on one storey at one Z.
            internal bool IsLevelLine(SceneObject b) => b is NodeMerger line && !IsColumnLine(b) && ReferenceEquals(line.GetStartEndpoint().GetStory(), line.GetEndEndpoint().GetStory()) && line.GetStartEndpoint().GetZ() == line.GetEndEndpoint().GetZ();

            // Braces: a non-vertical line that is no level beam.
            internal bool IsSlopedLine(SceneObject b) => b is NodeMerger && !IsColumnLine(b) && !IsLevelLine(b);

            // Floors are the flagged elements whose corners share head and level; ramps the others.
            internal bool IsFlatFloor(SceneObject b) => b is IFlaggedElement flagged && !flagged.IsUniform();

            internal bool IsRampOrPlaceholder(SceneObject b) => b is IFlaggedElement flagged && flagged.IsUniform() || b is IPlaceholder;

            internal bool IsSelectBeam(SceneObject b) => IsLevelLine(b);
            internal bool IsDeselectBeam(SceneObject b) => IsLevelLine(b);
            internal bool HasDifferentEndpoints(SceneObject b) => IsLevelLine(b);
            internal bool IsSelectBrace(SceneObject b) => IsSlopedLine(b);
            internal bool IsDeselectColumn(SceneObject b) => IsColumnLine(b);
            internal bool HasMatchingEndpoints(SceneObject b) => IsColumnLine(b);
            internal bool HasSameExtent(SceneObject b) => IsColumnLine(b);
            internal bool IsDeselectNode(SceneObject b) => b is Annotation;
            internal bool IsUnresolvedItem(SceneObject b) => IsFlatFloor(b);
            internal bool IsOpen(SceneObject b) => IsFlatFloor(b);
            internal bool IsPending(SceneObject b) => IsFlatFloor(b);
            internal bool IsResolvedOrPlaceholder(SceneObject b) => IsRampOrPlaceholder(b);
            internal bool IsResolvedOrMarked(SceneObject b) => IsRampOrPlaceholder(b);
            internal bool IsDone(SceneObject b) => IsRampOrPlaceholder(b);
            internal bool IsTagged(SceneObject b) => b is ITagged;
            internal bool IsLabelled(SceneObject b) => b is ITagged;
            internal bool HasKindZero(SceneObject b) => b is IKindedElement kinded && kinded.ConvertLabel().Kind == ElementKind.DesignStripA;

            // Wall design (WinMain.WallDesign): a combination's label is its name; the design members are the
            // dynamic values on an arc entity, as the rebar report picks them (IsRebarItem).
            internal string GetColumnLabel(Column b) => b.Name;
            internal bool IsDesignMember(StructuralMember b) => IsRebarItem(b);

            // The drawing report (WinMain.DrawingReport): a hole's path as a region, a region's outline points
            // and a point's plan coordinates, each as the branches beside them spell it out.
            internal Region ToRegion(devDept.Eyeshot.Entities.LinearPath b) => AnnotationToolCommand.CreateRegion(b.GetPointsForBb(), 1.0, false, false, false);

            internal IEnumerable<Point3D> ExpandRegionPoints(Region b) => b.GetPointsForBb();

            internal IEnumerable<Point3D> ExpandRegionPointsAlt(Region b) => b.GetPointsForBb();

            internal IEnumerable<object> ToCoordinates(Point3D b) => new object[] { Math.Round(b.X, 4), Math.Round(b.Y, 4) };

            // Stories are listed from the highest level down, as the model's story list orders them.
            internal double SortStoryKey(StoryInfo b) => b.GetAmount();

            // The drawing report (WinMain.DrawingReport): every curve of a composite is drawn as an entity of
            // its own; the bare values reported beside the capped ones are the single-level and
            // mixed ones with an active finish (D_Metreh's branch order); fills and piles group by
            // their level rounded up to 0.1, as the profiles beside them.
            internal bool IsDrawableCurve(devDept.Eyeshot.Entities.ICurve b) => b is devDept.Eyeshot.Entities.Entity;

            internal bool IsReportedDynamicValue(StructuralMember b) => b is DynamicValue value && (value.IsSingleLevel() || value.IsMixed()) && value.GetFinish() != null && value.GetFinish().IsActive();

            internal double GetHatchFillElevation(HatchFill b) => Math.Ceiling(b.CharacteristicLength * 10.0) / 10.0;

            internal double GetBoundedItemElevation(BoundedGeometryItem b) => Math.Ceiling(b.Elevation * 10.0) / 10.0;

            // Wall design (WinMain.WallDesign): a wall outline stands on the base when its story is the
            // lowest of the building.
            internal bool HasBaseSupport(DynamicValue b) => b.GetOwnerModel().Ordinal == WinMain.MBuilding.GetItems().Min(story => story.Ordinal);

            // The delegates the selectors above build on first use and keep (WinMain.DelegateCache.cs, WinMain.DelegateCache.DesignExport.cs).
            public static Func<Point3D, double> PointZSelector;
            public static Func<(string, string), (string, string)> PairIdentitySelector;
            public static Func<KeyValuePair<object, (double, double)>, double> MeasureObjectDoubleWeight01;
            public static Func<KeyValuePair<object, (double, double)>, double> acut;
            // The quantity take-off (D_Metreh, WinMain.QuantityTakeoff.cs). Each row filter is the one-pair test its
            // surviving twins in the same method spell out, (result type 994810521, kind); the kind is the
            // one the Results calcers give the rows that the loop body scales: 994795787 the section's
            // concrete rows (ShapeElement, CurvedEntity: two values, the first 1E-6 volume filter of a
            // branch, as the surviving 31/41), 994795834 the scaled rows of ScaledValueRow (the second
            // volume filter, as the surviving 15/19/32/37), 994795975 and 994795984 the unit rows of
            // ScaledValueRow and ArgSet (the two 0.0001 surface filters in that order, as 09 and 34),
            // 994795802 the bar rows (ColumnDesign, Contour: two values, the 0.01 rows, as 11 and 40),
            // 994795822 the one-value bar rows (BeamSpanCommand, SlabCommand: the one-value 0.01 rows,
            // as 03 and 06).
            public static Func<PropertyBag, bool> FilterAstItem01;
            internal bool MatchAstItem01(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795787)) });
            public static Func<PropertyBag, bool> FilterAstItem02;
            internal bool MatchAstItem02(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795802)) });
            public static Func<PropertyBag, bool> FilterAstItem04;
            internal bool MatchAstItem04(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795787)) });
            public static Func<PropertyBag, bool> FilterAstItem05;
            internal bool MatchAstItem05(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795802)) });
            public static Func<PropertyBag, bool> FilterAstItem07;
            internal bool MatchAstItem07(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795787)) });
            public static Func<PropertyBag, bool> FilterAstItem08;
            internal bool MatchAstItem08(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795834)) });
            public static Func<PropertyBag, bool> FilterAstItem10;
            internal bool MatchAstItem10(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795984)) });
            public static Func<PropertyBag, bool> FilterAstItem12;
            internal bool MatchAstItem12(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795834)) });
            public static Func<PropertyBag, bool> FilterAstItem13;
            internal bool MatchAstItem13(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem14;
            internal bool MatchAstItem14(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795984)) });
            public static Func<PropertyBag, bool> FilterAstItem16;
            internal bool MatchAstItem16(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem17;
            internal bool MatchAstItem17(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795984)) });
            public static Func<PropertyBag, bool> FilterAstItem18;
            internal bool MatchAstItem18(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795787)) });
            public static Func<PropertyBag, bool> FilterAstItem20;
            internal bool MatchAstItem20(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem21;
            internal bool MatchAstItem21(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795802)) });
            public static Func<PropertyBag, bool> FilterAstItem22;
            internal bool MatchAstItem22(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795834)) });
            public static Func<PropertyBag, bool> FilterAstItem23;
            internal bool MatchAstItem23(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem24;
            internal bool MatchAstItem24(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795787)) });
            public static Func<PropertyBag, bool> FilterAstItem25;
            internal bool MatchAstItem25(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795834)) });
            public static Func<PropertyBag, bool> FilterAstItem26;
            internal bool MatchAstItem26(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem27;
            internal bool MatchAstItem27(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795984)) });
            public static Func<PropertyBag, bool> FilterAstItem28;
            internal bool MatchAstItem28(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795802)) });
            public static Func<PropertyBag, bool> FilterAstItem29;
            internal bool MatchAstItem29(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795834)) });
            public static Func<PropertyBag, bool> FilterAstItem30;
            internal bool MatchAstItem30(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem33;
            internal bool MatchAstItem33(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem35;
            internal bool MatchAstItem35(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795802)) });
            public static Func<PropertyBag, bool> FilterAstItem36;
            internal bool MatchAstItem36(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795787)) });
            public static Func<PropertyBag, bool> FilterAstItem38;
            internal bool MatchAstItem38(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795975)) });
            public static Func<PropertyBag, bool> FilterAstItem39;
            internal bool MatchAstItem39(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795984)) });
            public static Func<PropertyBag, bool> FilterAstItem42;
            internal bool MatchAstItem42(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795802)) });
            public static Func<PropertyBag, bool> FilterAstItem43;
            internal bool MatchAstItem43(PropertyBag b) => b.HasAllPairs(new[] { (key: StringDecoder.GetString(994810521), value: StringDecoder.GetString(994795822)) });

            // The tables after the first two (which filter 994795787 and 994795802 in place) take, in the
            // form of those two, the kinds left: the one-value bar rows (their headers share 994784470
            // with the bar table), the scaled and unit rows grouped by 994796004 as their calcers name
            // them, the bottom rows of the hatch segments (994795915) and the section rows grouped by
            // 994795984, the one key only ArgSet's rows carry.
            public static Func<PropertyBag, bool> FilterAstItem46;
            internal bool MatchAstItem46(PropertyBag b) => b.ContainsKey(StringDecoder.GetString(994810521)) && b.GetProperties()[StringDecoder.GetString(994810521)] == StringDecoder.GetString(994795822);
            public static Func<PropertyBag, bool> FilterAstItem47;
            internal bool MatchAstItem47(PropertyBag b) => b.ContainsKey(StringDecoder.GetString(994810521)) && b.GetProperties()[StringDecoder.GetString(994810521)] == StringDecoder.GetString(994795834);
            public static Func<PropertyBag, bool> FilterAstItem48;
            internal bool MatchAstItem48(PropertyBag b) => b.ContainsKey(StringDecoder.GetString(994810521)) && b.GetProperties()[StringDecoder.GetString(994810521)] == StringDecoder.GetString(994795975);
            public static Func<PropertyBag, bool> FilterAstItem49;
            internal bool MatchAstItem49(PropertyBag b) => b.ContainsKey(StringDecoder.GetString(994810521)) && b.GetProperties()[StringDecoder.GetString(994810521)] == StringDecoder.GetString(994795915);
            public static Func<PropertyBag, bool> FilterAstItem50;
            internal bool MatchAstItem50(PropertyBag b) => b.ContainsKey(StringDecoder.GetString(994810521)) && b.GetProperties()[StringDecoder.GetString(994810521)] == StringDecoder.GetString(994795984);

            // Each table groups by the name its calcer writes beside the kind: 994796004 beside the
            // concrete rows, the bar name 994795802 beside the bar rows, the text 994796021 beside the
            // one-value bar rows.
            public static Func<PropertyBag, string> SelectAstLabel01;
            internal string GetAstLabel01(PropertyBag b) => b.GetProperties()[StringDecoder.GetString(994796004)];
            public static Func<PropertyBag, string> SelectAstLabel02;
            internal string GetAstLabel02(PropertyBag b) => b.GetProperties()[StringDecoder.GetString(994795802)];
            public static Func<PropertyBag, string> SelectAstLabel03;
            internal string GetAstLabel03(PropertyBag b) => b.GetProperties()[StringDecoder.GetString(994796021)];

            // A table row: the group's name, then the sums of its rows' two values (a table whose
            // fourth header is empty shows the first sum only), rounded as the file rounds its texts.
            internal static (string, string, string) SumAstGroup(IGrouping<string, PropertyBag> b) =>
                (b.Key, Math.Round(b.Sum(r => r.GetFirstValue()), 2).ToString(), Math.Round(b.Sum(r => r.GetSecondValue()), 2).ToString());
            public static Func<IGrouping<string, PropertyBag>, (string, string, string)> GroupAstLabels01;
            internal (string, string, string) ToAstLabels01(IGrouping<string, PropertyBag> b) => SumAstGroup(b);
            public static Func<IGrouping<string, PropertyBag>, (string, string, string)> GroupAstLabels02;
            internal (string, string, string) ToAstLabels02(IGrouping<string, PropertyBag> b) => SumAstGroup(b);
            public static Func<IGrouping<string, PropertyBag>, (string, string, string)> GroupAstLabels03;
            internal (string, string, string) ToAstLabels03(IGrouping<string, PropertyBag> b) => SumAstGroup(b);
            public static Func<IGrouping<string, PropertyBag>, (string, string, string)> GroupAstLabels04;
            internal (string, string, string) ToAstLabels04(IGrouping<string, PropertyBag> b) => SumAstGroup(b);
            public static Func<IGrouping<string, PropertyBag>, (string, string, string)> GroupAstLabels05;
            internal (string, string, string) ToAstLabels05(IGrouping<string, PropertyBag> b) => SumAstGroup(b);
            public static Func<IGrouping<string, PropertyBag>, (string, string, string)> GroupAstLabels06;
            internal (string, string, string) ToAstLabels06(IGrouping<string, PropertyBag> b) => SumAstGroup(b);

            // The bottom rows carry the finish's name (994795934) and the rounded length (994810879);
            // the table's headers are 994830809 (the kind, as the result-type descriptors label it) and
            // 994784846 (the label of the copy tools' repeat count), so a row is the piece and its count.
            public static Func<PropertyBag, (string, string)> ProjectAstPair01;
            internal (string, string) ToAstPair01(PropertyBag b) => (b.GetProperties()[StringDecoder.GetString(994795934)], b.GetProperties()[StringDecoder.GetString(994810879)]);
            public static Func<IGrouping<(string, string), PropertyBag>, (string, string, string)> GroupAstPairs01;
            internal (string, string, string) ToAstPairLabels01(IGrouping<(string, string), PropertyBag> b) =>
                (b.Key.Item1 + " " + b.Key.Item2, Math.Round(b.Sum(r => r.GetFirstValue()), 2).ToString(), Math.Round(b.Sum(r => r.GetSecondValue()), 2).ToString());
        }
    }
}
