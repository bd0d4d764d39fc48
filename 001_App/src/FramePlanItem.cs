/*
 * Builds one frame member of the analysis model, either from an imported NodeMerger or from two
 * given points, and turns it into solver input. The constructor resolves the end points and fills
 * or reads the per-section SweepParameters cache, together with the ColumnSections or BeamSections
 * tables. It records end releases in EndReleases and ReleaseIndices, keyed by the release record,
 * places the section from its Placement kind, and appends every attached load to the owner model's
 * shared load lists with this member as first item. ApplyResults later reads those lists back,
 * filtered by this member and the gravity direction string, to lump masses at nodes.
 * ApplyDesignLoads reads the cache and ReleaseIndices to cut the axis into FrameElement objects at
 * SplitParameters, so both rely on the constructor having run against the same model.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Frame member (column, beam or brace) of the replicated structure
/// </summary>
internal sealed partial class FramePlanItem : StructuralMember
{
    /// <summary>
    /// Offset handed unchanged to the first element that ApplyDesignLoads creates.
    /// </summary>
    internal double StartCap;
    /// <summary>
    /// Offset handed to the last element. For a column with a positive sweep resolution,
    /// ApplyDesignLoads also divides it by Length to place an extra cut that far before the segment
    /// end, so it must be in the units of Length.
    /// </summary>
    internal double EndCap;
    internal bool IsOpen;
    internal double Spacing;
    internal bool IsCurved;
    internal (double, double, double, double, double, double, double, double) ExtentsA;
    internal (double, double, double, double, double, double, double, double) ExtentsB;
    /// <summary>
    /// Break points along the axis. ApplyDesignLoads sorts their raw values as relative positions
    /// for Axis.PointAt and builds one element between each neighbouring pair, so a set with fewer
    /// than two entries produces no element; being a HashSet, it keeps an equal break point once.
    /// </summary>
    internal HashSet<BreakPoint> SplitParameters;
    internal (double, double) Offset2D;
    internal Dictionary<LoadCaseElement, List<(Vector3D, double, double, double, double)>> LoadMap;
    /// <summary>
    /// The merger given to the constructor, kept so GetArcRecord can query the release record later
    /// while ElementKey is still null.
    /// </summary>
    internal NodeMerger SourceObject;
    internal List<(SegmentProfile, double, double, double, double, double, double)> PendingLoads;
    /// <summary>
    /// Snapped explicit point or joint position read from the analysis; it stays null when no point
    /// was given and no joint was found.
    /// </summary>
    internal Point3D StartPoint;
    internal Point3D EndPoint;
    /// <summary>
    /// Straight segment from StartPoint to EndPoint; load positions and element cuts become points
    /// on it through PointAt with relative parameters.
    /// </summary>
    internal Segment3D Axis;
    /// <summary>
    /// When true, relative load positions read by the constructor are mirrored as 1 - p, so 0.3
    /// becomes 0.7; the constructor sets it to false before any load is read.
    /// </summary>
    internal bool IsFlipped;
    internal double StartShift;
    internal double MidShift;
    internal double EndShift;
    /// <summary>
    /// Length is the 3D distance between the ends, PlanLength the distance between their XY
    /// projections, and SlopeDegrees the rise over PlanLength expressed as an angle.
    /// </summary>
    internal double Length;
    internal double PlanLength;
    internal double SlopeDegrees;
    /// <summary>
    /// Section that drives the caches, the label and the SweepCache lookup in ApplyDesignLoads.
    /// SetSection only swaps this reference; sizes, regions and release data derived from the old
    /// section in the constructor stay as they were.
    /// </summary>
    private NamedItem3 sectionItem;
    /// <summary>
    /// RegionSources, CellRegions and RegionArray hold the section bodies, their regions (or one 20
    /// by 20 rectangle when none qualify) and those regions rebuilt by GeometryHelper.BuildRegion;
    /// through SweepCache the same sequences are shared by every member with this section.
    /// </summary>
    internal IEnumerable<BodySet> RegionSources;
    internal IEnumerable<Region> CellRegions;
    internal IEnumerable<Region> RegionArray;
    internal IEnumerable<IBeamSpec> GeneratedSources;
    /// <summary>
    /// Filled on the first GetOutlines call and returned unchanged afterwards.
    /// </summary>
    private List<Point3D[]> outlineCache;
    /// <summary>
    /// Rotation in degrees as read from the merger. RotationAngle holds the same value in radians,
    /// converted once in the constructor, so SetRotationDegrees changes neither RotationAngle nor
    /// the corners computed from it.
    /// </summary>
    private double rotationDegrees;
    internal double RotationAngle;
    /// <summary>
    /// Release record read from the merger; it keys EndReleases and ReleaseIndices in the model,
    /// and ApplyDesignLoads finds this member's released indices through it.
    /// </summary>
    internal ArcRecord ElementKey;
    internal (bool, bool) EndFlags;
    internal double Thickness;
    /// <summary>
    /// XY projection of the axis; the z values are dropped.
    /// </summary>
    internal Segment2D PlanSegment;
    internal HashSet<double> Stations;
    internal List<Segment2D> Edges;
    /// <summary>
    /// Front, back and side edge lists start empty in the constructor; GetAllEdges joins them with
    /// the cap segments.
    /// </summary>
    internal List<Segment2D> FrontEdges;
    internal List<Segment2D> BackEdges;
    internal bool IsFrontCapped;
    internal bool IsBackCapped;
    internal bool IsLeftCapped;
    internal bool IsRightCapped;
    internal List<Segment2D> SideEdges;
    /// <summary>
    /// Either cap segment may be null; GetAllEdges adds only the ones that are set.
    /// </summary>
    internal Segment2D StartCapSegment;
    internal Segment2D EndCapSegment;
    internal Region StartRegion;
    internal Region EndRegion;
    internal Line Centerline;
    /// <summary>
    /// OffsetX and OffsetY are the placement offsets read from the merger. CenterX and CenterY
    /// start from them and are moved by half the section size according to Placement, so they
    /// locate the section center relative to the member's plan point.
    /// </summary>
    internal double OffsetX;
    internal double OffsetY;
    internal double CenterX;
    internal double CenterY;
    /// <summary>
    /// Insertion kind of the section for merger-backed columns; members built without a merger use
    /// MiddleCenter.
    /// </summary>
    internal DynamicResult19 Placement;
    /// <summary>
    /// Nine plan points of the section rectangle set by UpdateCorners around the end point's XY,
    /// all with z equal to 0.
    /// </summary>
    internal Point3D UpperLeftCorner;
    internal Point3D UpperMidCorner;
    internal Point3D UpperRightCorner;
    internal Point3D MidLeftCorner;
    internal Point3D CenterCorner;
    internal Point3D MidRightCorner;
    internal Point3D LowerLeftCorner;
    internal Point3D LowerMidCorner;
    internal Point3D LowerRightCorner;
    /// <summary>
    /// Eight boundary points in the order lower right, mid right, upper right, upper mid, upper
    /// left, mid left, lower left, lower mid, which runs counterclockwise for an unrotated section;
    /// AnchorIndex points into this ring.
    /// </summary>
    internal Point3D[] CornerPoints;
    internal int AnchorIndex;
    internal Point3D AnchorPoint;
    /// <summary>
    /// StartAngle to EndAngle is a plan arc in radians and MidAngle its bisector; the three
    /// direction vectors are unit vectors at those angles. For an unrotated BottomLeft placement
    /// the arc covers the quarter that the section occupies from its lower left corner, before the
    /// margin is applied.
    /// </summary>
    internal double StartAngle;
    internal double EndAngle;
    internal double MidAngle;
    internal Vector3D StartDirection;
    internal Vector3D EndDirection;
    internal Vector3D MidDirection;
    internal double SkewAngle;
    /// <summary>
    /// Curve and skew are read from the merger for non-column members; a member built without a
    /// merger gets a straight curve and zero skew, and a merger-backed column keeps the defaults.
    /// </summary>
    internal CurveDefinition CurveSpec;
    internal double ReferenceValue;
    /// <summary>
    /// ConcurrentBag allows samples to be added from several threads at once without extra locking.
    /// </summary>
    internal ConcurrentBag<(double, double, double, double, double, double, DynamicValue, bool)> PendingSamples;
    internal ConcurrentBag<(double, double, double, double, double, double, DynamicValue, bool)> CompletedSamples;
    internal List<(double, double, double, double, NamedItem)> ChannelLoads;
    internal List<(double, double, double, double, NamedItem)> ChannelResults;
    /// <summary>
    /// SectionWidth is the Y extent and SectionHeight the X extent of the section bodies' bounding
    /// box, or the values copied from SweepCache; UpdateCorners, GetLabel and the placement switch
    /// use them.
    /// </summary>
    internal double SectionWidth;
    internal double SectionHeight;
    /// <summary>
    /// The depth fields carry per-section values whose meaning depends on the design type. For a
    /// ColumnDesign, RightDepth, TopDepth and ReferenceDepth are the first RebarLookup items of
    /// three bars and BottomDepth is a bar count; for a BeamDesign, TopDepth repeats RightDepth and
    /// BottomDepth is read from the bar count property.
    /// </summary>
    internal double LeftDepth;
    internal double RightDepth;
    internal double TopDepth;
    internal double BottomDepth;
    internal double ReferenceDepth;
    internal Point2D Origin2D;
    internal Point2D Anchor2D;
    internal bool IsRigid;
    internal bool IsReleasedStart;
    internal bool IsReleasedEnd;
    internal bool HasMoment;
    internal bool HasShear;
    internal bool IsHinged;
    internal int SegmentCountStart;
    internal int SegmentCountEnd;
    internal Point2D SampleA;
    internal Point2D SampleB;
    internal Point2D SampleC;
    internal Point2D SampleD;
    internal Point2D SampleE;
    internal Point2D SampleF;

    /// <summary>
    /// Builds the member from the imported frame object or from explicit end points
    /// </summary>
    internal FramePlanItem(AnnotationToolCommand tool, ICalcerHost host, SceneObject sceneObject, NodeMerger merger, NamedItem3 section, FrameAnalysis analysis, string label, Point3D start = null, Point3D end = null, double startShift = 0d, double midShift = 0d, double endShift = 0d, StructuralMember parent = null) : base(tool, host, analysis, sceneObject, merger, label, parent)
    {
        // All collections are created first, so the rest of the constructor, and code reached from
        // it, can add to them even when the member later proves degenerate.
        SplitParameters = new HashSet<BreakPoint>();
        LoadMap = new Dictionary<LoadCaseElement, List<(Vector3D, double, double, double, double)>>();
        PendingLoads = new List<(SegmentProfile, double, double, double, double, double, double)>();
        EndFlags = (false, false);
        Stations = new HashSet<double>();
        Edges = new List<Segment2D>();
        FrontEdges = new List<Segment2D>();
        BackEdges = new List<Segment2D>();
        SideEdges = new List<Segment2D>();
        PendingSamples = new ConcurrentBag<(double, double, double, double, double, double, DynamicValue, bool)>();
        CompletedSamples = new ConcurrentBag<(double, double, double, double, double, double, DynamicValue, bool)>();
        ChannelLoads = new List<(double, double, double, double, NamedItem)>();
        ChannelResults = new List<(double, double, double, double, NamedItem)>();
        // Only explicit points are snapped through the source; points taken from joints below are
        // used exactly as the analysis reports them.
        if (start != null)
        {
            start = GetSource().Snap(start);
        }
        if (end != null)
        {
            end = GetSource().Snap(end);
        }
        SourceObject = merger;
        StartShift = startShift;
        MidShift = midShift;
        EndShift = endShift;

        // Without an explicit start, the start joint comes from the merger, or, when the merger is
        // a proxy, from the scene object if that is a NodeMerger. A proxy without such a scene
        // object leaves StartPoint null, and with no merger the given start, possibly null, is
        // used as is.
        if (start == null && merger != null)
        {
            if (!merger.IsProxy())
            {
                StartPoint = analysis.GetNodePosition(merger.GetStartJoint(), GetOwnerModel().Model.ApplyOffsets, 0, null);
            }
            else if (sceneObject is NodeMerger startSource)
            {
                StartPoint = analysis.GetNodePosition(startSource.GetStartJoint(), GetOwnerModel().Model.ApplyOffsets, 0, null);
            }
        }
        else
        {
            StartPoint = start;
        }
        // Same lookup as for the start, using the end joint instead.
        if (end == null && merger != null)
        {
            if (!merger.IsProxy())
            {
                EndPoint = analysis.GetNodePosition(merger.GetEndJoint(), GetOwnerModel().Model.ApplyOffsets, 0, null);
            }
            else if (sceneObject is NodeMerger endSource)
            {
                EndPoint = analysis.GetNodePosition(endSource.GetEndJoint(), GetOwnerModel().Model.ApplyOffsets, 0, null);
            }
        }
        else
        {
            EndPoint = end;
        }
        // Each end point is paired with the joint of the scene object, not of the merger, so a
        // proxy merger still pairs with the real joints.
        if (sceneObject is NodeMerger weighted)
        {
            WeightedPoints.Add((StartPoint, weighted.GetStartJoint()));
            WeightedPoints.Add((EndPoint, weighted.GetEndJoint()));
        }
        if (merger != null)
        {
            // Rotation in degrees; members without a merger keep 0.
            rotationDegrees = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.IsEnabledProperty });
        }
        // The fallback is the first section of the source's CalcerSource, and First throws if that
        // sequence is empty. When a merger exists, the section it reports replaces both this
        // fallback and the argument.
        if (section == null)
        {
            section = ((IEnumerable<NamedItem3>)GetSource().CalcerSource).First();
        }
        sectionItem = section;
        if (merger != null)
        {
            // In this class InitialState and FinalState are read only by GetLabel.
            InitialState = (NamedItem4)EvaluateQuery(merger, new PropertyKey[] { SceneObject.PrimaryKeyProperty });
            FinalState = (FinalState)EvaluateQuery(merger, new PropertyKey[] { SceneObject.SecondaryKeyProperty });
            sectionItem = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.SourceProperty });
        }

        // Section data is computed once per section and stored in SweepCache; every later member
        // with the same section copies it from there instead of querying the section again.
        if (sectionItem != null)
        {
            if (analysis.Model.SweepCache.ContainsKey(sectionItem))
            {
                // A cache hit copies the stored values under the cache's own field names; these
                // must stay in step with the arguments the miss branch passes to SweepParameters,
                // or later members would receive swapped sizes.
                SweepParameters cached = analysis.Model.SweepCache[sectionItem];
                RegionSources = cached.bars;
                GeneratedSources = cached.beams;
                LeftDepth = cached.originZ;
                SectionHeight = cached.originX;
                SectionWidth = cached.originY;
                RightDepth = cached.length;
                TopDepth = cached.width;
                BottomDepth = cached.height;
                CellRegions = cached.regions;
                RegionArray = cached.openings;
            }
            else
            {
                // The body list is queried through a ValuePair that supplies the Expand property
                // as true alongside the section.
                KeyedValueStore overrides = new KeyedValueStore(new (PropertyKey, object)[] { (NamedItem3.ExpandProperty, true) });
                RegionSources = (IEnumerable<BodySet>)EvaluateQuery(new ValuePair(overrides, sectionItem), new PropertyKey[] { NamedItem3.RegionList });
                GeneratedSources = (IEnumerable<IBeamSpec>)EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.Inherited });
                LeftDepth = EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.DepthProperty });
                // Only active specifications are kept; Where is lazy, so the filter runs again
                // each time GeneratedSources is enumerated.
                GeneratedSources = GeneratedSources.Where(spec => spec.IsActive());
                // Regions are taken only from bodies that have an owner. When that leaves nothing,
                // or there are no bodies at all, a single 20 by 20 rectangle is used instead, so
                // later geometry always has at least one region.
                if (RegionSources != null)
                {
                    CellRegions = RegionSources.Where(body => body.GetOwner() != null).SelectMany(body => body.GetRegions());
                    if (CellRegions.Count() == 0)
                    {
                        CellRegions = new Region[] { Region.CreateRectangle(20d, 20d, true) };
                    }
                }
                else
                {
                    CellRegions = new Region[] { Region.CreateRectangle(20d, 20d, true) };
                }
                // ToArray builds the derived regions once here, while CellRegions itself may stay
                // a lazy query that re-reads the bodies on each enumeration.
                RegionArray = CellRegions.Select(region => GeometryHelper.BuildRegion(region, 20d, 16d, false)).ToArray();

                // Column designs fill the depth fields from bar data and register a ColumnSection
                // the first time the section is seen.
                if (sectionItem is ColumnDesign)
                {
                    double depth = (double)EvaluateQuery(sectionItem, new PropertyKey[] { AngleKeys.SecondValue });
                    double width = (double)EvaluateQuery(sectionItem, new PropertyKey[] { AngleKeys.FirstValue });
                    Rebar cornerBar = (Rebar)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Roughness });
                    RightDepth = analysis.Model.RebarLookup[cornerBar].Item1;
                    Rebar sideBar = (Rebar)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Height });
                    TopDepth = analysis.Model.RebarLookup[sideBar].Item1;
                    Rebar tieBar = (Rebar)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Width });
                    ReferenceDepth = analysis.Model.RebarLookup[tieBar].Item1;
                    double barCountA = (double)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Slope });
                    double barCountB = (double)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Pressure });
                    // With 3 and 4 as the two counts, this gives 2 * 3 + 2 * 4 - 4 = 10, the
                    // number of points on a rectangular ring with those counts per side when the
                    // four shared corners are counted once.
                    BottomDepth = 2d * barCountA + 2d * barCountB - 4d;
                    // The ColumnSection is built only when ColumnSections lacks the section, so
                    // the first member with a section fixes its design data for all others.
                    if (!analysis.Model.ColumnSections.ContainsKey(sectionItem))
                    {
                        MaterialInfo cornerMaterial = analysis.Model.RebarLookup[cornerBar].Item2;
                        MaterialInfo tieMaterial = analysis.Model.RebarLookup[tieBar].Item2;
                        MaterialCode code = (MaterialCode)EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.CalcValueKey });
                        // The concrete material is looked up by the section's material code cast
                        // to OperatorKind.
                        MaterialInfo concrete = analysis.Model.CodeMaterials[(OperatorKind)code];
                        double cover = (double)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Diameter });
                        double tieCountA = (double)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Depth });
                        double tieCountB = (double)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Friction });
                        double tieSpacing = (double)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.Flow });
                        bool isChecked = (bool)EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesign.IsEnabled4 });
                        // The checked flag is passed negated and both counts are truncated to int,
                        // so 3.9 would become 3.
                        analysis.Model.ColumnSections[sectionItem] = new ColumnSection(string.Empty, string.Empty, cover, (int)tieCountA, (int)tieCountB, 1, 1, PrilaFens.WinMain.winMainThis.etabsData, width, depth, sectionItem.GetMaterial().GetName(), RightDepth, TopDepth, ReferenceDepth, 0, (int)barCountB, (int)barCountA, tieSpacing, false, !isChecked, sectionItem, concrete, cornerMaterial, tieMaterial);
                    }
                }
                else if (sectionItem is BeamDesign)
                {
                    // Beam designs use one main bar for both RightDepth and TopDepth and read
                    // BottomDepth directly from the bar count property.
                    double depth = EvaluateQuery(sectionItem, new PropertyKey[] { ColumnDesignLegacyJob.DepthProperty });
                    Rebar mainBar = (Rebar)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.Diameter });
                    RightDepth = analysis.Model.RebarLookup[mainBar].Item1;
                    TopDepth = RightDepth;
                    BottomDepth = EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.BarCountProperty });
                    Rebar stirrup = (Rebar)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.InnerDiameter });
                    ReferenceDepth = analysis.Model.RebarLookup[stirrup].Item1;
                    if (!analysis.Model.ColumnSections.ContainsKey(sectionItem))
                    {
                        // Both tie counts are passed as 0 for beams, and the layer count is 2 when
                        // the two-layer option is set and 1 otherwise.
                        double tieLegs = 0d;
                        MaterialInfo mainMaterial = analysis.Model.RebarLookup[mainBar].Item2;
                        MaterialInfo stirrupMaterial = analysis.Model.RebarLookup[stirrup].Item2;
                        MaterialCode code = (MaterialCode)EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.CalcValueKey });
                        MaterialInfo concrete = analysis.Model.CodeMaterials[(OperatorKind)code];
                        bool twoLayers = EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.TwoLayerProperty });
                        double spacing = EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.Length });
                        bool isChecked = EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.IsCheckedProperty });
                        // ColumnSection takes the tie spacing third and the cover eighteenth: RegionBuilder2 fills the same
                        // section from Spacing and Length, where the design's callers store the tie spacing and the cover.
                        double cover = (double)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesign.Spacing });
                        // The depth is passed for both section dimensions, BottomDepth goes in
                        // truncated to int as the bar count, and the flag after the spacing is
                        // true where the column branch passes false.
                        analysis.Model.ColumnSections[sectionItem] = new ColumnSection(string.Empty, string.Empty, cover, (int)tieLegs, (int)tieLegs, twoLayers ? 2 : 1, 2, PrilaFens.WinMain.winMainThis.etabsData, depth, depth, sectionItem.GetMaterial().GetName(), RightDepth, TopDepth, ReferenceDepth, (int)BottomDepth, 0, 0, spacing, true, !isChecked, sectionItem, concrete, mainMaterial, stirrupMaterial);
                    }
                }
                else if (sectionItem is BeamDesignResultJob && !analysis.Model.ColumnSections.ContainsKey(sectionItem))
                {
                    double depth = (double)EvaluateQuery(sectionItem, new PropertyKey[] { AngleKeys.SecondValue });
                    double width = (double)EvaluateQuery(sectionItem, new PropertyKey[] { AngleKeys.FirstValue });
                    MaterialCode code = (MaterialCode)EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.CalcValueKey });
                    OperatorKind topCode = (OperatorKind)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesignResultJob.LowBandSeries });
                    OperatorKind bottomCode = (OperatorKind)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesignResultJob.HighBandSeries });
                    double topCover = (double)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesignResultJob.LowCalcer });
                    double bottomCover = (double)EvaluateQuery(sectionItem, new PropertyKey[] { BeamDesignResultJob.HighCalcer });
                    analysis.Model.BeamSections[sectionItem] = new RebarBeamSection(PrilaFens.WinMain.winMainThis.etabsData, width, depth, code, topCode, bottomCode, topCover, bottomCover, sectionItem);
                }

                // The running extremes start at 0, so the box always contains the section origin:
                // an outline spanning X from 5 to 25 gives SectionHeight 25, not 20. Bodies are
                // visited only when RegionSources is not null.
                double maxX = 0d;
                double minX = 0d;
                double maxY = 0d;
                double minY = 0d;
                ReferenceValue = EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.ReferenceProperty });
                foreach (BodySet body in RegionSources ?? Enumerable.Empty<BodySet>())
                {
                    // Each line re-enumerates the body's regions and their bounding-box points;
                    // Max and Min over an empty sequence of doubles throw
                    // InvalidOperationException.
                    maxX = Math.Max(maxX, body.GetRegions().SelectMany(region => region.GetPointsForBb()).Select(point => point.X).Max());
                    minX = Math.Min(minX, body.GetRegions().SelectMany(region => region.GetPointsForBb()).Select(point => point.X).Min());
                    maxY = Math.Max(maxY, body.GetRegions().SelectMany(region => region.GetPointsForBb()).Select(point => point.Y).Max());
                    minY = Math.Min(minY, body.GetRegions().SelectMany(region => region.GetPointsForBb()).Select(point => point.Y).Min());
                }
                // The X extent becomes SectionHeight and the Y extent SectionWidth, matching the
                // cache-hit branch, which reads them back from originX and originY.
                SectionHeight = maxX - minX;
                SectionWidth = maxY - minY;

                // A section whose name differs from the decoded one gets full material and design
                // parameters cached; the named section gets a mostly zero cache entry, and its
                // height is taken from the merger afterwards.
                if (sectionItem.GetName() != StringDecoder.GetString(994825198))
                {
                    // The material comes from the section's calculation value and supplies the
                    // elastic modulus and weight stored in the cache.
                    ConvertedValue material = (ConvertedValue)EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.CalcValueKey });
                    double stiffness = (double)EvaluateQuery(material, new PropertyKey[] { ConvertedValue.ElasticModulus });
                    double weight = EvaluateQuery(material, new PropertyKey[] { ConvertedValue.WeightProperty });
                    IEnumerable<NamedItem2> parameters = EvaluateQuery(sectionItem, new PropertyKey[] { NamedItem3.DesignSectionKey }) as IEnumerable<NamedItem2>;
                    // Each design parameter is looked up by name in the section's parameter list,
                    // taking the first match.
                    double value1 = parameters.Where(item => item.Name == StringDecoder.GetString(994819526)).FirstOrDefault().GetValue();
                    double value2 = parameters.Where(item => item.Name == StringDecoder.GetString(995057965)).FirstOrDefault().GetValue();
                    double value3 = parameters.Where(item => item.Name == StringDecoder.GetString(995058124)).FirstOrDefault().GetValue();
                    double value4 = parameters.Where(item => item.Name == StringDecoder.GetString(995073409)).FirstOrDefault().GetValue();
                    double value5 = parameters.Where(item => item.Name == StringDecoder.GetString(995073423)).FirstOrDefault().GetValue();
                    double value6 = parameters.Where(item => item.Name == StringDecoder.GetString(995057728)).FirstOrDefault().GetValue();
                    double value7 = parameters.Where(item => item.Name == StringDecoder.GetString(995057769)).FirstOrDefault().GetValue();
                    double value8 = parameters.Where(item => item.Name == StringDecoder.GetString(995057788)).FirstOrDefault().GetValue();
                    double value9 = parameters.Where(item => item.Name == StringDecoder.GetString(995057779)).FirstOrDefault().GetValue();
                    double value10 = parameters.Where(item => item.Name == StringDecoder.GetString(995057721)).FirstOrDefault().GetValue();
                    double value11 = parameters.Where(item => item.Name == StringDecoder.GetString(995057715)).FirstOrDefault().GetValue();
                    double value12 = parameters.Where(item => item.Name == StringDecoder.GetString(995057892)).FirstOrDefault().GetValue();
                    double value13 = parameters.Where(item => item.Name == StringDecoder.GetString(995057918)).FirstOrDefault().GetValue();
                    // The four optional parameters default to 0 when absent. optionAMissing
                    // records whether the first of them was found, so a stored 0 can be told apart
                    // from a missing entry.
                    double optionD = 0d;
                    double optionC = 0d;
                    double optionB = 0d;
                    double optionA = 0d;
                    bool optionAMissing = true;
                    NamedItem2 optionAItem = parameters.Where(item => item.Name == StringDecoder.GetString(995058666)).FirstOrDefault();
                    if (optionAItem != null)
                    {
                        optionA = optionAItem.GetValue();
                        optionAMissing = false;
                    }
                    NamedItem2 optionBItem = parameters.Where(item => item.Name == StringDecoder.GetString(994804461)).FirstOrDefault();
                    if (optionBItem != null)
                    {
                        optionB = optionBItem.GetValue();
                    }
                    NamedItem2 optionDItem = parameters.Where(item => item.Name == StringDecoder.GetString(995058508)).FirstOrDefault();
                    if (optionDItem != null)
                    {
                        optionD = optionDItem.GetValue();
                    }
                    NamedItem2 optionCItem = parameters.Where(item => item.Name == StringDecoder.GetString(995058502)).FirstOrDefault();
                    if (optionCItem != null)
                    {
                        optionC = optionCItem.GetValue();
                    }
                    // Everything computed above is stored for later members and for
                    // ApplyDesignLoads, which reads resolution, tolerance, wall thickness,
                    // spacings, stiffness, reserveY and eccentricity back from this entry.
                    analysis.Model.SweepCache[sectionItem] = new SweepParameters(SectionHeight, SectionWidth, LeftDepth, RightDepth, TopDepth, BottomDepth, RegionSources, GeneratedSources, CellRegions, RegionArray, ReferenceValue, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13, optionD, optionC, optionB, optionA, optionAMissing, stiffness, weight);
                }
                else
                {
                    // The named section is cached with zero sizes and parameters, keeping only
                    // RightDepth and the region and specification lists.
                    analysis.Model.SweepCache[sectionItem] = new SweepParameters(0d, 0d, 0d, RightDepth, 0d, 0d, RegionSources, GeneratedSources, CellRegions, RegionArray, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, false, 0d, 0d);
                }
            }
        }
        else
        {
            // Without a section no bodies exist, and GetRegionSources then returns null.
            RegionSources = null;
        }

        // For the named section the height comes from the merger's height property, resolved
        // through the owner model's cache; a non-double result or a missing merger leaves 0. This
        // also runs after a cache hit and overrides the cached height.
        if (sectionItem != null && sectionItem.GetName() == StringDecoder.GetString(994825198))
        {
            if (merger != null && GetOwnerModel().ResolveCached(merger, new PropertyKey[] { NodeMerger.HeightProperty }) is double resolvedHeight)
            {
                SectionHeight = resolvedHeight;
            }
            else
            {
                SectionHeight = 0d;
            }
        }

        // End releases are read only for merger-backed members, and once per release record;
        // members sharing a record reuse the stored tuple and index list.
        if (PrimaryKey is NodeMerger)
        {
            (bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool) releases = (false, false, false, false, false, false, false, false, false, false, false, false);
            // Index layout: the six start flags map to 0 to 5 and the six end flags to 6 to 11, in
            // the order axial, shear 2, shear 3, torsion, moment 2, moment 3; ApplyDesignLoads
            // later splits the list at 6.
            List<int> releasedIndices = new List<int>();
            ElementKey = EvaluateQuery(PrimaryKey, new PropertyKey[] { NodeMerger.ExtentProperty });
            // On a hit nothing is recomputed and the local index list stays empty; later steps use
            // only the list stored in the model.
            if (!analysis.Model.EndReleases.TryGetValue(ElementKey, out releases))
            {
                // FirstFlag feeds the start-side index and SecondFlag the end-side index of each
                // component, so an axial release flagged at both ends adds 0 and 6.
                PointSample axial = EvaluateQuery(ElementKey, new PropertyKey[] { ArcRecord.AxialProperty });
                releases.Item1 = (bool)EvaluateQuery(axial, new PropertyKey[] { PointSample.FirstFlag });
                releases.Item7 = (bool)EvaluateQuery(axial, new PropertyKey[] { PointSample.SecondFlag });
                if (releases.Item1)
                {
                    releasedIndices.Add(0);
                }
                if (releases.Item7)
                {
                    releasedIndices.Add(6);
                }
                PointSample shear2 = EvaluateQuery(ElementKey, new PropertyKey[] { ArcRecord.Shear2Property });
                releases.Item2 = (bool)EvaluateQuery(shear2, new PropertyKey[] { PointSample.FirstFlag });
                releases.Item8 = (bool)EvaluateQuery(shear2, new PropertyKey[] { PointSample.SecondFlag });
                if (releases.Item2)
                {
                    releasedIndices.Add(1);
                }
                if (releases.Item8)
                {
                    releasedIndices.Add(7);
                }
                PointSample shear3 = EvaluateQuery(ElementKey, new PropertyKey[] { ArcRecord.Shear3Property });
                releases.Item3 = (bool)EvaluateQuery(shear3, new PropertyKey[] { PointSample.FirstFlag });
                releases.Item9 = (bool)EvaluateQuery(shear3, new PropertyKey[] { PointSample.SecondFlag });
                if (releases.Item3)
                {
                    releasedIndices.Add(2);
                }
                if (releases.Item9)
                {
                    releasedIndices.Add(8);
                }
                PointSample torsion = EvaluateQuery(ElementKey, new PropertyKey[] { ArcRecord.TorsionProperty });
                releases.Item4 = (bool)EvaluateQuery(torsion, new PropertyKey[] { PointSample.FirstFlag });
                releases.Item10 = (bool)EvaluateQuery(torsion, new PropertyKey[] { PointSample.SecondFlag });
                if (releases.Item4)
                {
                    releasedIndices.Add(3);
                }
                if (releases.Item10)
                {
                    releasedIndices.Add(9);
                }
                PointSample moment2 = EvaluateQuery(ElementKey, new PropertyKey[] { ArcRecord.Moment2Property });
                releases.Item5 = (bool)EvaluateQuery(moment2, new PropertyKey[] { PointSample.FirstFlag });
                releases.Item11 = (bool)EvaluateQuery(moment2, new PropertyKey[] { PointSample.SecondFlag });
                if (releases.Item5)
                {
                    releasedIndices.Add(4);
                }
                if (releases.Item11)
                {
                    releasedIndices.Add(10);
                }
                PointSample moment3 = EvaluateQuery(ElementKey, new PropertyKey[] { ArcRecord.Moment3Property });
                releases.Item6 = (bool)EvaluateQuery(moment3, new PropertyKey[] { PointSample.FirstFlag });
                releases.Item12 = (bool)EvaluateQuery(moment3, new PropertyKey[] { PointSample.SecondFlag });
                if (releases.Item6)
                {
                    releasedIndices.Add(5);
                }
                if (releases.Item12)
                {
                    releasedIndices.Add(11);
                }
                // Both tables are written together, so within this class EndReleases and
                // ReleaseIndices always hold the same keys.
                analysis.Model.EndReleases[ElementKey] = releases;
                analysis.Model.ReleaseIndices[ElementKey] = releasedIndices;
            }
        }

        // Both end points are dereferenced from here on, so the constructor needs them to be
        // non-null by this step.
        Axis = new Segment3D(StartPoint, EndPoint);
        PlanSegment = new Segment2D(StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y);
        IsFlipped = false;
        // Degrees to radians: 30 becomes about 0.5236.
        RotationAngle = rotationDegrees * Math.PI / 180d;

        // With a merger, columns get a placement, offsets and a section arc, while other members
        // get curve and skew; without a merger the section is centered.
        if (merger != null)
        {
            if (StartPoint != null && EndPoint != null && IsColumn())
            {
                Placement = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.TagProperty });
                OffsetX = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.OffsetProperty });
                OffsetY = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.HeaderProperty });
                CenterX = OffsetX;
                CenterY = OffsetY;
                // Each kind moves the center by half the section size and opens a half or quarter
                // arc. BottomLeft with width 40, height 60 and zero offsets gives center (20, 30)
                // and an arc from RotationAngle to RotationAngle + π/2. MiddleCenter has no case,
                // so the center stays at the offsets and both angles keep their default 0.
                switch (Placement.Kind)
                {
                    case ElementKindCode.BottomLeft:
                        CenterX += SectionWidth / 2d;
                        CenterY += SectionHeight / 2d;
                        StartAngle = RotationAngle;
                        EndAngle = RotationAngle + Math.PI / 2d;
                        break;
                    case ElementKindCode.BottomCenter:
                        CenterY += SectionHeight / 2d;
                        StartAngle = RotationAngle;
                        EndAngle = RotationAngle + Math.PI;
                        break;
                    case ElementKindCode.BottomRight:
                        CenterX -= SectionWidth / 2d;
                        CenterY += SectionHeight / 2d;
                        StartAngle = RotationAngle + Math.PI / 2d;
                        EndAngle = RotationAngle + Math.PI;
                        break;
                    case ElementKindCode.MiddleLeft:
                        CenterX += SectionWidth / 2d;
                        StartAngle = RotationAngle - Math.PI / 2d;
                        EndAngle = RotationAngle + Math.PI / 2d;
                        break;
                    case ElementKindCode.MiddleRight:
                        CenterX -= SectionWidth / 2d;
                        StartAngle = RotationAngle + Math.PI / 2d;
                        EndAngle = RotationAngle + 3d * Math.PI / 2d;
                        break;
                    case ElementKindCode.TopLeft:
                        CenterX += SectionWidth / 2d;
                        CenterY -= SectionHeight / 2d;
                        StartAngle = RotationAngle - Math.PI / 2d;
                        EndAngle = RotationAngle;
                        break;
                    case ElementKindCode.TopCenter:
                        CenterY -= SectionHeight / 2d;
                        StartAngle = RotationAngle - Math.PI;
                        EndAngle = RotationAngle;
                        break;
                    case ElementKindCode.TopRight:
                        CenterX -= SectionWidth / 2d;
                        CenterY -= SectionHeight / 2d;
                        StartAngle = RotationAngle - Math.PI;
                        EndAngle = RotationAngle - Math.PI / 2d;
                        break;
                }
                // A center farther than 150 from the plan point is reset to the origin: offsets
                // (100, 120) with a 40 by 60 BottomLeft section give (120, 150), about 192 away,
                // so the center becomes (0, 0).
                if (Math.Sqrt(CenterX * CenterX + CenterY * CenterY) > 150d)
                {
                    CenterX = 0d;
                    CenterY = 0d;
                }
                // Equal angles, as with MiddleCenter, skip the vectors. Otherwise each side is
                // pulled in by π/10, which is 18 degrees, so a BottomLeft arc from 0 to π/2
                // becomes 0.314 to 1.257, with its bisector at 0.785.
                if (StartAngle != EndAngle)
                {
                    double margin = Math.PI / 10d;
                    StartAngle += margin;
                    EndAngle -= margin;
                    MidAngle = (StartAngle + EndAngle) / 2d;
                    StartDirection = new Vector3D(Math.Cos(StartAngle), Math.Sin(StartAngle));
                    EndDirection = new Vector3D(Math.Cos(EndAngle), Math.Sin(EndAngle));
                    MidDirection = new Vector3D(Math.Cos(MidAngle), Math.Sin(MidAngle));
                }
                // The rotation is about the global Z axis through the origin because UpdateCorners
                // rotates the local offsets before adding the end point.
                Transformation rotation = new Rotation(RotationAngle, Vector3D.AxisZ, new Point3D(0d, 0d, 0d));
                UpdateCorners(rotation, Placement.Kind);
            }
            else if (StartPoint != null && EndPoint != null)
            {
                // Non-column members only read curve and skew here; their Placement, offsets and
                // corners stay unset.
                CurveSpec = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.DisplayProperty });
                SkewAngle = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.GlyphProperty });
            }
        }
        else
        {
            // Without a merger the section is centered, the arc is the unmargined quarter from
            // RotationAngle to RotationAngle + π/2, and the curve is straight with no skew.
            Placement = new DynamicResult19(ElementKindCode.MiddleCenter);
            OffsetX = 0d;
            OffsetY = 0d;
            CenterX = 0d;
            CenterY = 0d;
            StartAngle = RotationAngle;
            EndAngle = RotationAngle + Math.PI / 2d;
            MidAngle = (StartAngle + EndAngle) / 2d;
            StartDirection = new Vector3D(Math.Cos(StartAngle), Math.Sin(StartAngle));
            EndDirection = new Vector3D(Math.Cos(EndAngle), Math.Sin(EndAngle));
            MidDirection = new Vector3D(Math.Cos(MidAngle), Math.Sin(MidAngle));
            CenterX = OffsetX;
            CenterY = OffsetY;
            Transformation rotation = new Rotation(RotationAngle, Vector3D.AxisZ, new Point3D(0d, 0d, 0d));
            UpdateCorners(rotation, Placement.Kind);
            CurveSpec = new CurveDefinition(CurveKind.Straight);
            SkewAngle = 0d;
        }

        if (StartPoint != null && EndPoint != null)
        {
            // Example: start (0, 0, 0) and end (300, 400, 500) give PlanLength 500, Length about
            // 707.1 and SlopeDegrees 45. An end below the start gives a negative slope, and a
            // rising vertical member gives 90.
            Length = EndPoint.DistanceTo(StartPoint);
            PlanLength = Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2d) + Math.Pow(EndPoint.Y - StartPoint.Y, 2d));
            SlopeDegrees = Math.Atan2(EndPoint.Z - StartPoint.Z, PlanLength) * 180d / Math.PI;
        }

        // Kept for the duplicate-point check at the end of the constructor.
        Point3D[] endPoints = new Point3D[] { StartPoint, EndPoint };
        if (merger != null)
        {
            // Attached loads are read only from a merger, and a null list adds nothing.
            IList loadEntries = EvaluateQuery(merger, new PropertyKey[] { NodeMerger.ChoiceProperty });
            if (loadEntries != null)
            {
                // foreach casts every entry to SerializedLoadCase, so an entry of another type
                // throws InvalidCastException; entries of none of the four handled kinds are
                // skipped.
                foreach (SerializedLoadCase entry in loadEntries)
                {
                    LoadCaseElement loadCase = (LoadCaseElement)EvaluateQuery(entry, new PropertyKey[] { ChildItem2.Descriptor });
                    // Point loads go to PointLoads with magnitude, relative position and a
                    // PointLoadItem named from a fixed prefix plus the entry's name.
                    if (entry is EditCommand)
                    {
                        ChangeRecord change = (ChangeRecord)EvaluateQuery(entry, new PropertyKey[] { EditCommand.ValueDescriptor });
                        string direction = string.Empty;
                        // Only the three global and three local directions are mapped for point
                        // loads; any other direction leaves the direction string empty.
                        switch (change.Direction)
                        {
                            case LoadDirection.GlobalX:
                                direction = StringDecoder.GetString(994826535);
                                break;
                            case LoadDirection.GlobalY:
                                direction = StringDecoder.GetString(994826559);
                                break;
                            case LoadDirection.Gravity:
                                direction = StringDecoder.GetString(994827259);
                                break;
                            case LoadDirection.Local1:
                                direction = StringDecoder.GetString(994829646);
                                break;
                            case LoadDirection.Local2:
                                direction = StringDecoder.GetString(994832160);
                                break;
                            case LoadDirection.Local3:
                                direction = StringDecoder.GetString(994821719);
                                break;
                        }
                        double position;
                        // A non-default distance kind marks an absolute distance, which is turned
                        // into a relative position by dividing by the member length: 150 along a
                        // 600 long member gives 0.25. Otherwise the stored relative value is used
                        // directly.
                        CountCalcer distanceSpec = (CountCalcer)EvaluateQuery(entry, new PropertyKey[] { EditCommand.FlagDescriptor });
                        if (distanceSpec.Kind != CountValue.Default)
                        {
                            double distance = (double)EvaluateQuery(entry, new PropertyKey[] { EditCommand.SummaryDescriptor });
                            position = distance / Math.Abs(GetEndPoint().DistanceTo(GetStartPoint()));
                        }
                        else
                        {
                            position = (double)EvaluateQuery(entry, new PropertyKey[] { EditCommand.DetailDescriptor });
                        }
                        if (IsFlipped)
                        {
                            position = 1d - position;
                        }
                        double magnitude;
                        string unitLabel;
                        string typeLabel;
                        // The Active load type reads the first magnitude property and one pair of
                        // labels; any other type reads the second property and the other pair.
                        StateCalcer loadType = (StateCalcer)EvaluateQuery(entry, new PropertyKey[] { EditCommand.StateDescriptor });
                        if (loadType.Kind == StateKind2.Active)
                        {
                            // The magnitude is queried through a ValuePair that supplies this
                            // member's primary key under OwnerKey, so the value is evaluated for
                            // this owner.
                            magnitude = (double)EvaluateQuery(new ValuePair(new KeyedValueStore(new (PropertyKey, object)[] { (AnnotationToolCommand.OwnerKey, GetPrimaryKey()) }), entry), new PropertyKey[] { EditCommand.AltDetailDescriptor });
                            unitLabel = StringDecoder.GetString(995005248);
                            typeLabel = StringDecoder.GetString(995005269);
                        }
                        else
                        {
                            magnitude = (double)EvaluateQuery(new ValuePair(new KeyedValueStore(new (PropertyKey, object)[] { (AnnotationToolCommand.OwnerKey, GetPrimaryKey()) }), entry), new PropertyKey[] { EditCommand.AltSummaryDescriptor });
                            unitLabel = StringDecoder.GetString(995011853);
                            typeLabel = StringDecoder.GetString(995004261);
                        }
                        // The tuple keeps the member as its first item; ApplyResults filters
                        // PointLoads by that item and reads magnitude and position as the sixth
                        // and seventh items.
                        GetOwnerModel().Model.PointLoads.Add((this, loadCase, typeLabel, direction, unitLabel, magnitude, position, new PointLoadItem(string.Concat(StringDecoder.GetString(995004479), entry.GetName()), loadCase, direction, magnitude, position)));
                    }
                    else if (entry is ComparisonLoadCase)
                    {
                        // Distributed loads accept three projected directions on top of the six
                        // that point loads map.
                        ChangeRecord change = (ChangeRecord)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.ToggleLiteral });
                        string direction = string.Empty;
                        switch (change.Direction)
                        {
                            case LoadDirection.GlobalX:
                                direction = StringDecoder.GetString(994826535);
                                break;
                            case LoadDirection.GlobalY:
                                direction = StringDecoder.GetString(994826559);
                                break;
                            case LoadDirection.Gravity:
                                direction = StringDecoder.GetString(994827259);
                                break;
                            case LoadDirection.Local1:
                                direction = StringDecoder.GetString(994829646);
                                break;
                            case LoadDirection.Local2:
                                direction = StringDecoder.GetString(994832160);
                                break;
                            case LoadDirection.Local3:
                                direction = StringDecoder.GetString(994821719);
                                break;
                            case LoadDirection.ProjectedX:
                                direction = StringDecoder.GetString(995004439);
                                break;
                            case LoadDirection.ProjectedY:
                                direction = StringDecoder.GetString(995004459);
                                break;
                            case LoadDirection.ProjectedGravity:
                                direction = StringDecoder.GetString(994827148);
                                break;
                        }
                        double startPosition;
                        double endPosition;
                        // In distance mode a missing start or end value counts as 0 and both are
                        // divided by the member length; in relative mode the two stored positions
                        // are used as they are.
                        CountCalcer distanceSpec = (CountCalcer)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.CountLiteral });
                        if (distanceSpec.Kind != CountValue.Default)
                        {
                            double startDistance = 0d;
                            double endDistance = 0d;
                            if (entry.IsValid(ComparisonLoadCase.StepOneLiteral))
                            {
                                startDistance = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StepOneLiteral });
                            }
                            if (entry.IsValid(ComparisonLoadCase.StepThreeLiteral))
                            {
                                endDistance = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StepThreeLiteral });
                            }
                            startPosition = startDistance / Math.Abs(GetEndPoint().DistanceTo(GetStartPoint()));
                            endPosition = endDistance / Math.Abs(GetEndPoint().DistanceTo(GetStartPoint()));
                        }
                        else
                        {
                            startPosition = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StepTwoLiteral });
                            endPosition = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StepFourLiteral });
                        }
                        // Both ends are mirrored, so a span from 0.2 to 0.5 becomes 0.8 to 0.5 and
                        // the start may then lie after the end.
                        if (IsFlipped)
                        {
                            startPosition = 1d - startPosition;
                            endPosition = 1d - endPosition;
                        }
                        double startValue;
                        double endValue;
                        string unitLabel;
                        string perLengthLabel;
                        string typeLabel;
                        StateCalcer loadType = (StateCalcer)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StateLiteral });
                        // The Active type reads StepFive and StepSix as the two values; any other
                        // type reads StateOne and StateTwo, each with its own three labels.
                        if (loadType.Kind == StateKind2.Active)
                        {
                            startValue = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StepFiveLiteral });
                            endValue = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StepSixLiteral });
                            unitLabel = StringDecoder.GetString(995005288);
                            perLengthLabel = StringDecoder.GetString(995005311);
                            typeLabel = StringDecoder.GetString(995005296);
                        }
                        else
                        {
                            startValue = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StateOneLiteral });
                            endValue = (double)EvaluateQuery(entry, new PropertyKey[] { ComparisonLoadCase.StateTwoLiteral });
                            unitLabel = StringDecoder.GetString(995012298);
                            perLengthLabel = StringDecoder.GetString(995012313);
                            typeLabel = StringDecoder.GetString(995012150);
                        }
                        // ApplyResults reads this tuple back through GetDistributedLoadsFor,
                        // taking start value, end value and the two positions from the sixth,
                        // eighth, ninth and tenth items.
                        GetOwnerModel().Model.DistributedLoads.Add((this, loadCase, typeLabel, direction, unitLabel, startValue, perLengthLabel, endValue, startPosition, endPosition, new SectionLoadElement(string.Concat(StringDecoder.GetString(995004479), entry.GetName()), loadCase, direction, startValue, endValue, startPosition, endPosition, null)));
                    }
                    else if (entry is RenameCommand)
                    {
                        // Uniform loads carry one magnitude along the whole member and no
                        // position; ApplyResults splits the gravity ones equally between the two
                        // ends.
                        ChangeRecord change = EvaluateQuery(entry, new PropertyKey[] { RenameCommand.DirectionProperty });
                        string direction = string.Empty;
                        switch (change.Direction)
                        {
                            case LoadDirection.GlobalX:
                                direction = StringDecoder.GetString(994826535);
                                break;
                            case LoadDirection.GlobalY:
                                direction = StringDecoder.GetString(994826559);
                                break;
                            case LoadDirection.Gravity:
                                direction = StringDecoder.GetString(994827259);
                                break;
                            case LoadDirection.Local1:
                                direction = StringDecoder.GetString(994829646);
                                break;
                            case LoadDirection.Local2:
                                direction = StringDecoder.GetString(994832160);
                                break;
                            case LoadDirection.Local3:
                                direction = StringDecoder.GetString(994821719);
                                break;
                            case LoadDirection.ProjectedX:
                                direction = StringDecoder.GetString(995004439);
                                break;
                            case LoadDirection.ProjectedY:
                                direction = StringDecoder.GetString(995004459);
                                break;
                            case LoadDirection.ProjectedGravity:
                                direction = StringDecoder.GetString(994827148);
                                break;
                        }
                        double magnitude;
                        string unitLabel;
                        string typeLabel;
                        StateCalcer loadType = (StateCalcer)EvaluateQuery(entry, new PropertyKey[] { RenameCommand.LoadTypeProperty });
                        if (loadType.Kind == StateKind2.Active)
                        {
                            magnitude = EvaluateQuery(entry, new PropertyKey[] { RenameCommand.MomentProperty });
                            unitLabel = StringDecoder.GetString(995005248);
                            typeLabel = StringDecoder.GetString(995005188);
                        }
                        else
                        {
                            magnitude = EvaluateQuery(entry, new PropertyKey[] { RenameCommand.ForceProperty });
                            unitLabel = StringDecoder.GetString(995011853);
                            typeLabel = StringDecoder.GetString(995011961);
                        }
                        GetOwnerModel().Model.UniformLoads.Add((this, loadCase, typeLabel, direction, unitLabel, magnitude, new PointElement(string.Concat(StringDecoder.GetString(995004479), entry.GetName()), loadCase, direction, magnitude, null)));
                    }
                    else if (entry is DeleteCommand)
                    {
                        // Scalar loads record only an amount and one of two labels chosen by the
                        // flag.
                        double value = (double)EvaluateQuery(entry, new PropertyKey[] { DeleteCommand.AmountKey });
                        bool flag = (bool)EvaluateQuery(entry, new PropertyKey[] { DeleteCommand.FlagKey });
                        GetOwnerModel().Model.ScalarLoads.Add((this, loadCase, value, flag ? StringDecoder.GetString(994799370) : StringDecoder.GetString(994802120)));
                    }
                }
            }
        }
        // Bad geometry does not stop construction; the same message is added to the model's error
        // list and recorded against this member's primary key.
        if (IsDegenerate() || AnnotationToolCommand.HasDuplicatePoints(endPoints, 1d))
        {
            GetOwnerModel().Model.Warnings.GetErrors().Add(StringDecoder.GetString(995005208));
            GetOwnerModel().Model.Warnings.AddItemMessage(PrimaryKey, StringDecoder.GetString(995005208));
        }
    }

    /// <summary>
    /// Gets the start and end points of the member
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override IEnumerable<Point3D> GetSamplePoints() => new Point3D[] { StartPoint, EndPoint };

    /// <summary>
    /// Gets the section outlines placed at the start of the member
    /// </summary>
    internal List<Point3D[]> GetOutlines()
    {
        // Each region is cloned, turned by -π/2, shifted by the section center, turned by
        // RotationAngle and moved to the start point's XY, and only its first contour is sampled.
        // The list is built once, so later changes to the center, rotation or start point are not
        // reflected.
        if (outlineCache == null)
        {
            outlineCache = new List<Point3D[]>();
            // GetRegionSources must not be null here, and a member built without a section has no
            // bodies.
            foreach (Region region in GetRegionSources().SelectMany(body => body.GetRegions()))
            {
                Region placed = region.Clone() as Region;
                placed.Rotate(-Math.PI / 2d, Vector3D.AxisZ);
                placed.Translate(CenterX, CenterY, 0d);
                placed.Rotate(RotationAngle, Vector3D.AxisZ);
                placed.Translate(StartPoint.X, StartPoint.Y, 0d);
                Point3D[] outline = ((IEnumerable<Point3D>)GeometryHelper.SampleOutlinePoints(placed.ContourList.First(), 12d, 12d)).ToArray();
                outlineCache.Add(outline);
            }
        }
        return outlineCache;
    }

    /// <summary>
    /// Gets front, back and side edges together with the cap segments
    /// </summary>
    internal List<Segment2D> GetAllEdges()
    {
        // A new list is returned on each call, holding front, back and side edges first and then
        // whichever cap segments are set.
        var edges = new List<Segment2D>();
        edges.AddRange(FrontEdges);
        edges.AddRange(BackEdges);
        edges.AddRange(SideEdges);
        if (!(StartCapSegment is null))
        {
            edges.Add(StartCapSegment);
        }
        if (!(EndCapSegment is null))
        {
            edges.Add(EndCapSegment);
        }
        return edges;
    }

    /// <summary>
    /// Verify if both ends share the same plan position
    /// </summary>
    internal bool IsColumn() => AnnotationToolCommand.AreEqual2D(StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y, 1d);

    /// <summary>
    /// Verify if the member changes both plan position and elevation
    /// </summary>
    internal bool IsBrace() => !AnnotationToolCommand.AreEqual2D(StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y, 1d) && !AnnotationToolCommand.AreClose(StartPoint.Z, EndPoint.Z, 1e-07);

    /// <summary>
    /// Verify if the member is neither a column nor a brace
    /// </summary>
    internal bool IsBeam() => !IsColumn() && !IsBrace();

    /// <summary>
    /// Gets name of member
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetLabel()
    {
        // A member with a parent reports the parent's label, so members created under one parent
        // all show the same text.
        if (ParentElement != null) { return ParentElement.GetLabel(); }
        var label = string.Empty;
        // A non-empty Label replaces the kind word. Otherwise the kind is chosen by IsColumn
        // first, then IsBrace, with beams as the remainder, so a member whose ends share a plan
        // position always reads as a column.
        if (Label != string.Empty)
        {
            label = label + StringDecoder.GetString(995004101) + Label + StringDecoder.GetString(995004124);
        }
        else
        {
            var kind = string.Empty;
            if (IsColumn())
            {
                kind = StringDecoder.GetString(994697531);
            }
            else if (IsBrace())
            {
                kind = StringDecoder.GetString(995005405);
            }
            else
            {
                kind = StringDecoder.GetString(994787504);
            }
            label = label + StringDecoder.GetString(995004101) + kind + StringDecoder.GetString(995004124);
        }
        if (sectionItem != null)
        {
            label = label + StringDecoder.GetString(995004496) + sectionItem.GetName() + StringDecoder.GetString(994830606);
        }
        if (InitialState != null)
        {
            label = label + StringDecoder.GetString(995005326) + InitialState.GetName() + StringDecoder.GetString(994830606);
        }
        if (FinalState != null)
        {
            label = label + StringDecoder.GetString(995005341) + FinalState.GetName() + StringDecoder.GetString(994830606);
        }
        // Length is divided by 100 and rounded to four decimals, so 350 shows as 3.5; zero sizes
        // are left out of the text.
        if (Length > 0d)
        {
            label = label + StringDecoder.GetString(995004635) + Math.Round(Length / 100d, 4).ToString() + StringDecoder.GetString(994816637);
        }
        if (SectionHeight > 0d)
        {
            label = label + StringDecoder.GetString(995005356) + Math.Round(SectionHeight, 4).ToString() + StringDecoder.GetString(995004060);
        }
        if (SectionWidth > 0d)
        {
            label = label + StringDecoder.GetString(995005370) + Math.Round(SectionWidth, 4).ToString() + StringDecoder.GetString(995004060);
        }
        if (label != string.Empty)
        {
            // The final two characters of the assembled text are dropped, which trims the closing
            // text of the last piece appended.
            label = label.Remove(label.Length - 2, 2);
        }
        return label;
    }

    /// <summary>
    /// Computes the nine section corner points and the anchor for the placement
    /// </summary>
    private void UpdateCorners(Transformation rotation, ElementKindCode placement)
    {
        // Each point is a local offset from the section center, rotated about the origin and then
        // moved by the end point's XY with z set to 0. With width 40, height 60, center (0, 0),
        // rotation π/2 and end point (100, 200), the upper-left offset (-20, 30) turns into (-30,
        // -20) and lands at (70, 180).
        var corner = new Point3D(-SectionWidth / 2d + CenterX, SectionHeight / 2d + CenterY, 0d);
        corner.TransformBy(rotation);
        UpperLeftCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(CenterX, SectionHeight / 2d + CenterY, 0d);
        corner.TransformBy(rotation);
        UpperMidCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(SectionWidth / 2d + CenterX, SectionHeight / 2d + CenterY, 0d);
        corner.TransformBy(rotation);
        UpperRightCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(-SectionWidth / 2d + CenterX, CenterY, 0d);
        corner.TransformBy(rotation);
        MidLeftCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(CenterX, CenterY, 0d);
        corner.TransformBy(rotation);
        CenterCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(SectionWidth / 2d + CenterX, CenterY, 0d);
        corner.TransformBy(rotation);
        MidRightCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(-SectionWidth / 2d + CenterX, -SectionHeight / 2d + CenterY, 0d);
        corner.TransformBy(rotation);
        LowerLeftCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(CenterX, -SectionHeight / 2d + CenterY, 0d);
        corner.TransformBy(rotation);
        LowerMidCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        corner = new Point3D(SectionWidth / 2d + CenterX, -SectionHeight / 2d + CenterY, 0d);
        corner.TransformBy(rotation);
        LowerRightCorner = new Point3D(corner.X + EndPoint.X, corner.Y + EndPoint.Y, 0d);
        // The center point is not part of the ring.
        CornerPoints = new Point3D[] { LowerRightCorner, MidRightCorner, UpperRightCorner, UpperMidCorner, UpperLeftCorner, MidLeftCorner, LowerLeftCorner, LowerMidCorner };
        // AnchorIndex is the anchored point's position in CornerPoints, for example 6 for
        // BottomLeft. MiddleCenter takes 8, one past the ring's last index 7, with the center as
        // its anchor point.
        switch (placement)
        {
            case ElementKindCode.BottomLeft:
                AnchorIndex = 6;
                AnchorPoint = LowerLeftCorner;
                break;
            case ElementKindCode.BottomCenter:
                AnchorIndex = 7;
                AnchorPoint = LowerMidCorner;
                break;
            case ElementKindCode.BottomRight:
                AnchorIndex = 0;
                AnchorPoint = LowerRightCorner;
                break;
            case ElementKindCode.MiddleLeft:
                AnchorIndex = 5;
                AnchorPoint = MidLeftCorner;
                break;
            case ElementKindCode.MiddleRight:
                AnchorIndex = 1;
                AnchorPoint = MidRightCorner;
                break;
            case ElementKindCode.TopLeft:
                AnchorIndex = 4;
                AnchorPoint = UpperLeftCorner;
                break;
            case ElementKindCode.TopCenter:
                AnchorIndex = 3;
                AnchorPoint = UpperMidCorner;
                break;
            case ElementKindCode.TopRight:
                AnchorIndex = 2;
                AnchorPoint = UpperRightCorner;
                break;
            case ElementKindCode.MiddleCenter:
                AnchorIndex = 8;
                AnchorPoint = CenterCorner;
                break;
        }
    }

    /// <summary>
    /// Member start point
    /// </summary>
    internal Point3D GetStartPoint() => StartPoint;

    /// <summary>
    /// Member end point
    /// </summary>
    internal Point3D GetEndPoint() => EndPoint;

    /// <summary>
    /// Gets section bodies if exist
    /// </summary>
    internal IEnumerable<BodySet> GetRegionSources() => RegionSources;

    /// <summary>
    /// Gets section specifications if exist
    /// </summary>
    internal IEnumerable<IBeamSpec> GetGeneratedSources() => GeneratedSources;

    /// <summary>
    /// Verify if member is incomplete
    /// </summary>
    internal bool IsDegenerate()
    {
        // True when either end is missing or the two ends count as duplicates under
        // HasDuplicatePoints with tolerance 1.
        Point3D[] endPoints = new Point3D[] { StartPoint, EndPoint };
        return StartPoint == null || EndPoint == null || AnnotationToolCommand.HasDuplicatePoints(endPoints, 1d);
    }

    /// <summary>
    /// Gets the imported release record
    /// </summary>
    internal ArcRecord GetArcRecord()
    {
        // The record is fetched lazily, and only while ElementKey is null and a source merger
        // exists; a record set through SetArcRecord is returned as is.
        if (ElementKey == null && SourceObject != null)
        {
            ElementKey = EvaluateQuery(SourceObject, new PropertyKey[] { NodeMerger.ExtentProperty });
        }
        return ElementKey;
    }

    /// <summary>
    /// Sets the imported release record
    /// </summary>
    internal void SetArcRecord(ArcRecord record) => ElementKey = record;

    /// <summary>
    /// Gets the section
    /// </summary>
    internal NamedItem3 GetSection() => sectionItem;

    /// <summary>
    /// Sets the section
    /// </summary>
    internal void SetSection(NamedItem3 section) => sectionItem = section;

    /// <summary>
    /// Gets the rotation in degrees
    /// </summary>
    internal double GetRotationDegrees() => rotationDegrees;

    /// <summary>
    /// Sets the rotation in degrees
    /// </summary>
    internal void SetRotationDegrees(double degrees) => rotationDegrees = degrees;

    /// <summary>
    /// Adds the mass of each gravity load to the end nodes
    /// </summary>
    internal override void ApplyResults(Dictionary<string, double> factors, double scale, IDictionary<PointKey, double> masses)
    {
        // Point loads whose direction string equals the one assigned for LoadDirection.Gravity are
        // lumped where they act: magnitude 10, factor 1.2 and position 0.25 add 12 at
        // Axis.PointAt(0.25).
        foreach (var load in GetOwnerModel().Model.PointLoads.Where(entry => entry.Item1 == this && entry.Item4 == StringDecoder.GetString(994827259)))
        {
            // factors is keyed by load-case name, and a case without a factor contributes nothing.
            if (factors.TryGetValue(load.Item2.GetName(), out double factor))
            {
                var mass = load.Item6 * factor;
                var key = new PointKey(Axis.PointAt(load.Item7));
                // Mass already stored under the key is added to, so loads from several members at
                // one node accumulate.
                if (masses.TryGetValue(key, out double existing))
                {
                    masses[key] = mass + existing;
                }
                else
                {
                    masses[key] = mass;
                }
            }
        }
        // The end keys are made once and reused by the uniform and linear passes.
        var startKey = new PointKey(GetStartPoint());
        var endKey = new PointKey(GetEndPoint());
        foreach (var load in GetOwnerModel().Model.UniformLoads.Where(entry => entry.Item1 == this && entry.Item4 == StringDecoder.GetString(994827259)))
        {
            if (factors.TryGetValue(load.Item2.GetName(), out double factor))
            {
                // A uniform load is split half to each end: magnitude 2 on an axis of length 500
                // with factor 1.5 puts 750 at each end.
                var half = 0.5 * load.Item6 * Axis.Length * factor;
                if (masses.TryGetValue(startKey, out double existingStart))
                {
                    masses[startKey] = half + existingStart;
                }
                else
                {
                    masses[startKey] = half;
                }
                if (masses.TryGetValue(endKey, out double existingEnd))
                {
                    masses[endKey] = half + existingEnd;
                }
                else
                {
                    masses[endKey] = half;
                }
            }
        }
        // Loads from AddLinearLoad and the constructor's distributed loads are merged into one
        // eight-item shape: member, case, type, direction, start value, end value, start position
        // and end position.
        var linearLoads = GetOwnerModel().Model.LinearLoads.Concat(GetOwnerModel().Model.GetDistributedLoadsFor(this).Select(entry => (entry.Item1, entry.Item2, entry.Item3, entry.Item4, entry.Item6, entry.Item8, entry.Item9, entry.Item10))).ToArray();
        foreach (var load in linearLoads)
        {
            // Only this member's gravity loads whose case has a factor are used.
            if (load.Item1 == this && load.Item4 == StringDecoder.GetString(994827259) && factors.TryGetValue(load.Item2.GetName(), out double factor))
            {
                Point3D from = Axis.PointAt(load.Item7);
                Point3D to = Axis.PointAt(load.Item8);
                // The trapezoid is split into two triangles over the loaded length between the two
                // positions. Each triangle's resultant acts a third or two thirds of the way along
                // that span and is shared between the ends by the lever rule, with the start
                // taking 1 - position and the end taking position.
                var firstPart = load.Item5 * from.DistanceTo(to) / 2d * factor;
                var firstPosition = load.Item7 + (load.Item8 - load.Item7) / 3d;
                if (masses.TryGetValue(startKey, out double firstAtStart))
                {
                    // Example: values 4 and 6 from 0.2 to 0.8 on a 1000 long axis with factor 1.
                    // The first triangle carries 4 * 600 / 2 = 1200 at 0.4, giving 720 to the
                    // start and 480 to the end; the second carries 1800 at 0.6, giving 720 and
                    // 1080, and the totals 1440 and 1560 add up to the load's 3000.
                    masses[startKey] = firstPart * (1d - firstPosition) + firstAtStart;
                }
                else
                {
                    masses[startKey] = firstPart * (1d - firstPosition);
                }
                if (masses.TryGetValue(endKey, out double firstAtEnd))
                {
                    masses[endKey] = firstPart * firstPosition + firstAtEnd;
                }
                else
                {
                    masses[endKey] = firstPart * firstPosition;
                }
                var secondPart = load.Item6 * from.DistanceTo(to) / 2d * factor;
                var secondPosition = load.Item7 + (load.Item8 - load.Item7) * 2d / 3d;
                if (masses.TryGetValue(startKey, out double secondAtStart))
                {
                    masses[startKey] = secondPart * (1d - secondPosition) + secondAtStart;
                }
                else
                {
                    masses[startKey] = secondPart * (1d - secondPosition);
                }
                if (masses.TryGetValue(endKey, out double secondAtEnd))
                {
                    masses[endKey] = secondPart * secondPosition + secondAtEnd;
                }
                else
                {
                    masses[endKey] = secondPart * secondPosition;
                }
            }
        }
    }

    /// <summary>
    /// Splits the member at its break points into analysis elements
    /// </summary>
    internal override void ApplyDesignLoads(Dictionary<PointKey, Node2> nodes, List<SolverBase> elements, double tolerance, int level, double[] settings, bool firstOption, bool secondOption)
    {
        // Release lists start empty, and no element is made at all unless the section has a
        // SweepCache entry.
        List<int> releasedIndices = new List<int>();
        List<int> startReleases = new List<int>();
        List<int> endReleases = new List<int>();
        if (ElementKey != null)
        {
            // On a miss TryGetValue sets releasedIndices to null, while the filters below need a
            // list.
            OwnerModel.Model.ReleaseIndices.TryGetValue(ElementKey, out releasedIndices);
        }
        if (OwnerModel.Model.SweepCache.TryGetValue(sectionItem, out SweepParameters sweep))
        {
            // Indices 0 to 5 are start releases and 6 to 11 end releases, matching the layout the
            // constructor stores.
            startReleases = releasedIndices.Where(index => index < 6).ToList();
            endReleases = releasedIndices.Where(index => index > 5).ToList();
            double resolution = sweep.resolution;
            double sweepTolerance = sweep.tolerance;
            double wallThickness = sweep.wallThickness;
            double beamSpacing = sweep.beamSpacing;
            double columnSpacing = sweep.columnSpacing;
            double stiffness = sweep.stiffness;
            double reserveY = sweep.reserveY;
            double eccentricity = sweep.eccentricity;
            // The raw break values are sorted ascending. Values 0, 0.5 and 1 give two elements,
            // the first from 0 to 0.5 with StartCap and the start releases, the second from 0.5 to
            // 1 with EndCap and the end releases; a single break value gives none.
            double[] stations = SplitParameters.Select(point => point.GetRawValue()).OrderBy(value => value).ToArray();
            for (int index = 0; index < stations.Length - 1; index++)
            {
                double startOffset = 0d;
                double endOffset = 0d;
                // Caps and end releases apply only to the outermost segments, and a one-segment
                // member gets both on the same element.
                if (index == 0)
                {
                    startOffset = StartCap;
                }
                if (index == stations.Length - 2)
                {
                    endOffset = EndCap;
                }
                // A column with an end cap and a positive resolution has its last segment cut in
                // two, so the capped tip becomes an element of its own.
                if (endOffset != 0d && resolution > 0d && IsColumn())
                {
                    double segmentStart = stations[index];
                    double segmentEnd = stations[index + 1];
                    // The cut lies EndCap before the segment end in relative terms: Length 300,
                    // EndCap 30 and a segment from 0.5 to 1 place it at 1 - 30 / 300 = 0.9.
                    double splitAt = segmentEnd - endOffset / Length;
                    Node2 lowerStart = GetOwnerModel().GetOrCreateVertex(nodes, elements, Axis.PointAt(segmentStart), level, tolerance, settings);
                    Node2 lowerEnd = GetOwnerModel().GetOrCreateVertex(nodes, elements, Axis.PointAt(splitAt), level, tolerance, settings);
                    // Ends that resolve to the same node index produce no element, and only
                    // elements reporting isDirty are kept.
                    if (lowerStart.Index != lowerEnd.Index)
                    {
                        FrameElement lower = new FrameElement(resolution, sweepTolerance, wallThickness, reserveY, eccentricity, beamSpacing, columnSpacing, stiffness, lowerStart, lowerEnd, RotationAngle, this, startOffset, 0d, segmentStart, splitAt, index == 0 ? startReleases : new List<int>(), new List<int>(), false, firstOption, secondOption);
                        if (lower.isDirty)
                        {
                            elements.Add(lower);
                        }
                    }
                    // The upper piece starts from the same point on the axis where the lower piece
                    // ends.
                    Node2 upperStart = GetOwnerModel().GetOrCreateVertex(nodes, elements, Axis.PointAt(splitAt), level, tolerance, settings);
                    Node2 upperEnd = GetOwnerModel().GetOrCreateVertex(nodes, elements, Axis.PointAt(segmentEnd), level, tolerance, settings);
                    if (upperStart.Index != upperEnd.Index)
                    {
                        // The upper piece carries the end offset and the end releases, and it
                        // passes true where every other element passes false.
                        FrameElement upper = new FrameElement(resolution, sweepTolerance, wallThickness, reserveY, eccentricity, beamSpacing, columnSpacing, stiffness, upperStart, upperEnd, RotationAngle, this, 0d, endOffset, splitAt, segmentEnd, new List<int>(), endReleases, true, firstOption, secondOption);
                        if (upper.isDirty)
                        {
                            elements.Add(upper);
                        }
                    }
                }
                else
                {
                    // Ordinary segments run from one sorted station to the next.
                    Node2 first = GetOwnerModel().GetOrCreateVertex(nodes, elements, Axis.PointAt(stations[index]), level, tolerance, settings);
                    Node2 second = GetOwnerModel().GetOrCreateVertex(nodes, elements, Axis.PointAt(stations[index + 1]), level, tolerance, settings);
                    if (first.Index != second.Index)
                    {
                        FrameElement element = new FrameElement(resolution, sweepTolerance, wallThickness, reserveY, eccentricity, beamSpacing, columnSpacing, stiffness, first, second, RotationAngle, this, startOffset, endOffset, stations[index], stations[index + 1], index == 0 ? startReleases : new List<int>(), index == stations.Length - 2 ? endReleases : new List<int>(), false, firstOption, secondOption);
                        if (element.isDirty)
                        {
                            elements.Add(element);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a linearly varying gravity load between two relative positions
    /// </summary>
    internal void AddLinearLoad(LoadCaseElement loadCase, double startPosition, double startValue, double endPosition, double endValue)
    {
        // Positions are put in ascending order and their values are swapped along with them: (0.8,
        // 5) to (0.2, 3) is stored as 0.2 with 3 up to 0.8 with 5.
        if (startPosition > endPosition)
        {
            double position = startPosition;
            startPosition = endPosition;
            endPosition = position;
            double value = startValue;
            startValue = endValue;
            endValue = value;
        }
        else if (startPosition == endPosition)
        {
            // A zero-length span is dropped, so no load is stored for a single point.
            return;
        }
        // The load is stored with the gravity direction string, so ApplyResults picks it up, and
        // with the type label that the constructor uses for non-Active distributed loads.
        OwnerModel.Model.LinearLoads.Add((this, loadCase, StringDecoder.GetString(995012150), StringDecoder.GetString(994827259), startValue, endValue, startPosition, endPosition));
    }

    /// <summary>
    /// Gets the coordinates of the higher end
    /// </summary>
    internal (double, double, double) GetTopPoint()
    {
        // The end wins only when it is strictly higher, so equal elevations return the start.
        if (GetEndPoint().Z > GetStartPoint().Z)
        {
            return (GetEndPoint().X, GetEndPoint().Y, GetEndPoint().Z);
        }
        return (GetStartPoint().X, GetStartPoint().Y, GetStartPoint().Z);
    }
}
