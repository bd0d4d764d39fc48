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
            // Report levels (WinMain.2.cs): elevations are the start Z rounded up to 0.1, like the
            // secondary groups beside them; a group's elevation is its key.
            internal bool IsLegHatch(StructuralMember b) => b is RegionHatch;

            internal bool IsBoundedGeometryItem(StructuralMember b) => b is BoundedGeometryItem;

            internal bool IsRebarItem(StructuralMember b) => b is DynamicValue && b.GetPrimaryKey() is ArcEntity;

            internal double GetPairElevation((double, BlockSource) b) => b.Item1;

            internal double GetGroupElevation(IGrouping<double, (double, BlockSource)> b) => b.Key;

            internal double GetStoryElevation(FrameAnalysis b) => b.GetElevation();

            // A wall layer's story, as the base story is read just above it (first commit: GetOwnerModel().StoryIndex).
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

            // Select/deselect by kind: the structures of the building's storeys (as WinMain.25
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
            // handler (select vs deselect, WinMain.10/13/23/24) spells out as a lambda.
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

            // Wall design (WinMain.5): a combination's label is its name; the design members are the
            // dynamic values on an arc entity, as the rebar report picks them (IsRebarItem).
            internal string GetColumnLabel(Column b) => b.Name;
            internal bool IsDesignMember(StructuralMember b) => IsRebarItem(b);

            // The drawing report (WinMain.2): a hole's path as a region, a region's outline points
            // and a point's plan coordinates, each as the branches beside them spell it out.
            internal Region ToRegion(devDept.Eyeshot.Entities.LinearPath b) => AnnotationToolCommand.CreateRegion(b.GetPointsForBb(), 1.0, false, false, false);

            internal IEnumerable<Point3D> ExpandRegionPoints(Region b) => b.GetPointsForBb();

            internal IEnumerable<Point3D> ExpandRegionPointsAlt(Region b) => b.GetPointsForBb();

            internal IEnumerable<object> ToCoordinates(Point3D b) => new object[] { Math.Round(b.X, 4), Math.Round(b.Y, 4) };

            // Stories are listed from the highest level down, as the model's story list orders them.
            internal double SortStoryKey(StoryInfo b) => b.GetAmount();

            // The delegates the selectors above build on first use and keep (WinMain.14, WinMain.29).
            public static Func<Point3D, double> acaa;
            public static Func<(string, string), (string, string)> PairIdentitySelector;
            public static Func<KeyValuePair<object, (double, double)>, double> MeasureObjectDoubleWeight01;
            public static Func<KeyValuePair<object, (double, double)>, double> acut;
        }
    }
}
