/*
 * Holds the working state for building regions, labels and sheet annotations for one drawing
 * source and one annotation command. The constructor reads converted settings from the command,
 * its border style and the source's font set, then widens the border corners outward to whole
 * hundreds to form the axis bounds. Page items are grouped by key, and each group's size decides
 * the depth given to a newly registered item; an equal item that is registered again shares the
 * stored item's depth and adds its names to it. Story parts are worked out per building element on
 * first request and cached, and LoadStories fills that cache for every container of the source in
 * one pass.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    // Fields

    internal static string TextKey01 = StringDecoder.GetString(995001512);

    internal static string TextKey02 = StringDecoder.GetString(995002177);

    internal static string TextKey03 = StringDecoder.GetString(995002192);

    internal static string TextKey04 = StringDecoder.GetString(994743396);

    internal static string FillLayerName = StringDecoder.GetString(995002225);

    internal static string FillStyleName = StringDecoder.GetString(994764356);

    internal static string TextKey07 = StringDecoder.GetString(995002134);

    internal static string TextKey08 = StringDecoder.GetString(994832770);

    internal static string TextKey09 = StringDecoder.GetString(995002307);

    internal static string TextKey10 = StringDecoder.GetString(995002354);

    internal static string TextKey11 = StringDecoder.GetString(995002265);

    internal static string TextKey12 = StringDecoder.GetString(995001928);

    internal static string TextKey13 = StringDecoder.GetString(995001943);

    internal static string TextKey14 = StringDecoder.GetString(995001896);

    internal static string TextKey15 = StringDecoder.GetString(995002073);

    internal static string TextKey16 = StringDecoder.GetString(994833392);

    internal static string TextKey17 = StringDecoder.GetString(995002014);

    internal static string TextKey18 = StringDecoder.GetString(995002707);

    /// <summary>
    /// Groups page items by their key; RegisterPageItem uses the size of each set to number new
    /// items, so the sets only grow until ResetCache swaps in a fresh dictionary.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<ChildItem>> pageItemsByName = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<ChildItem>>();

    internal string currentName = string.Empty;

    /// <summary>
    /// Default page size; the constructor replaces both values with converted values from the
    /// source's font set.
    /// </summary>
    internal double pageWidth = 300.0;

    internal double pageHeight = 100.0;

    /// <summary>
    /// Stays null until GetStoryParts first runs, then maps each building element to a fixed array
    /// of its stories.
    /// </summary>
    private System.Collections.Concurrent.ConcurrentDictionary<BuildingElement, System.Collections.Generic.IEnumerable<StoryInfo>> storyPartCache;

    private System.Collections.Generic.List<devDept.Geometry.Point3D> flaggedPoints;

    private System.Collections.Generic.List<ConnectionNode> arcEntities;

    private System.Collections.Generic.List<FramePlanItem> segments;

    private System.Collections.Generic.List<DynamicValue> firstPolylines;

    private System.Collections.Generic.List<DynamicValue> closedLoops;

    private static bool isInitialized;

    /// <summary>
    /// Static counter shared by all instances; each constructor call takes its current value for
    /// index and then advances it, so the first instance gets 0, the next 1, and so on.
    /// </summary>
    private static int instanceCounter = 0;

    private int index;

    internal static double Tolerance = -1.0;

    internal System.Collections.Concurrent.ConcurrentDictionary<DynamicResult16, (bool, double, double, double, DynamicResult17)> itemStates = new System.Collections.Concurrent.ConcurrentDictionary<DynamicResult16, (bool, double, double, double, DynamicResult17)>();

    internal System.Collections.Concurrent.ConcurrentDictionary<CalcerKeys, (double, double, double, double, double, double, double, double)> itemMetrics = new System.Collections.Concurrent.ConcurrentDictionary<CalcerKeys, (double, double, double, double, double, double, double, double)>();

    internal System.Collections.Generic.List<SolverBase> ElementRefs = new System.Collections.Generic.List<SolverBase>();

    internal System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> indexLists = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>>();

    internal System.Collections.Concurrent.ConcurrentDictionary<string, (double, double, double)> labelPositions = new System.Collections.Concurrent.ConcurrentDictionary<string, (double, double, double)>();

    internal double[] sampleValues;

    internal double sampleScale;

    internal System.Collections.Generic.List<(PointKey, Assignment, double, double, double)> UpperItems;

    internal System.Collections.Generic.List<(PointKey, Assignment, double, double, double)> LowerItems;

    internal double[] weights;

    internal (double, double, double)[] offsets3D;

    internal double[,] gridValues;

    internal double[,] gridSpacing;

    internal (double, double) originA;

    internal (double, double) originB;

    internal double minX;

    internal double maxX;

    internal double midX;

    internal System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, double, double, double, double)> sheetLabels = new System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, double, double, double, double)>();

    internal System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)> HatchEntries = new System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();

    internal System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)> SourceLowerItems = new System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();

    internal System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)> itemOffsetsC = new System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();

    internal System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)> itemOffsetsD = new System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double, double, double)>();

    internal System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double)> itemWeights = new System.Collections.Generic.List<(FrameAnalysis, Bucket, Assignment, double)>();

    internal System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem)> styledLabels = new System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem)>();

    internal System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)> Segments = new System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)>();

    internal System.Collections.Generic.Dictionary<FramePlanItem, System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)>> groupsByKey = new System.Collections.Generic.Dictionary<FramePlanItem, System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)>>();

    internal System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem)> Markers = new System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem)>();

    internal System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, double, string)> sheetWeights = new System.Collections.Generic.List<(FramePlanItem, LoadCaseElement, double, string)>();

    internal System.Collections.Generic.List<(DynamicValue, LoadCaseElement, string, double, NamedItem, double)> regionLabels = new System.Collections.Generic.List<(DynamicValue, LoadCaseElement, string, double, NamedItem, double)>();

    internal System.Collections.Generic.List<(DynamicValue, LoadCaseElement, double, NamedItem)> regionOffsets = new System.Collections.Generic.List<(DynamicValue, LoadCaseElement, double, NamedItem)>();

    internal System.Collections.Generic.List<(RegionProfile, LoadCaseElement, string, double, NamedItem, double)> textOffsets = new System.Collections.Generic.List<(RegionProfile, LoadCaseElement, string, double, NamedItem, double)>();

    internal System.Collections.Generic.List<(HatchFill, LoadCaseElement, string, double, NamedItem, double)> dimensionOffsets = new System.Collections.Generic.List<(HatchFill, LoadCaseElement, string, double, NamedItem, double)>();

    internal System.Collections.Generic.List<AngleSection> storyItems = new System.Collections.Generic.List<AngleSection>();

    internal System.Collections.Generic.Dictionary<double, (double, double, double)> boundsByValue = new System.Collections.Generic.Dictionary<double, (double, double, double)>();

    internal System.Collections.Generic.Dictionary<PointKey, ConnectionNode> entityByKey;

    internal System.Collections.Generic.List<(Bucket, SegmentProfile, double, double, double)> itemBounds = new System.Collections.Generic.List<(Bucket, SegmentProfile, double, double, double)>();

    internal MathNet.Numerics.LinearAlgebra.Matrix<double> transformMatrix;

    internal bool isLocked;

    internal bool UseAltAxis;

    internal System.Collections.Generic.IEnumerable<devDept.Eyeshot.Entities.Region> visibleRegions;

    internal System.Collections.Concurrent.ConcurrentBag<SectionCalculator> regionQueue;

    internal System.Collections.Generic.List<(int, double, System.Collections.Generic.IEnumerable<devDept.Eyeshot.Entities.Region>)> indexedRegions;

    internal System.Collections.Generic.List<(double, double, (LoadCaseElement, string), double, double, double, double, double, double)> Sections;

    internal System.Collections.Generic.List<(double, double, (LoadCaseElement, string), double, double, double, double, double, double, double, double)> labelRecordsExtended;

    internal System.Collections.Generic.List<(double, double, double, double)> rectangles;

    internal System.Collections.Generic.List<System.Collections.Generic.List<(double, (PlacementInfo, string), Annotation2, string)>> rowsOfLabelsA;

    internal System.Collections.Generic.List<System.Collections.Generic.List<(double, (PlacementInfo, string), Annotation2, string)>> rowsOfLabelsB;

    internal System.Collections.Generic.List<System.Collections.Generic.List<(double, (PlacementInfo, string), Annotation2, string)>> rowsOfLabelsC;

    internal System.Collections.Generic.List<System.Collections.Generic.List<(double, (PlacementInfo, string), Annotation2, string)>> rowsOfLabelsD;

    internal double BaseOffset;

    internal double padding;

    private DrawingSource source;

    private System.Collections.Generic.List<FrameAnalysis> Layers;

    private double FirstOffset = 100000.0;

    private double SecondOffset = -100000.0;

    private double ThirdOffset = 100000.0;

    private double FourthOffset = -100000.0;

    /// <summary>
    /// Axis bounds are the border corners rounded outward to multiples of 100, so they always
    /// enclose both corners.
    /// </summary>
    private double axisMinX;

    private double axisMinY;

    private double axisMaxX;

    private double axisMaxY;

    /// <summary>
    /// spanY, scaleX2, spanZ and scaleY2 start as copies of the four axis bounds in the
    /// constructor.
    /// </summary>
    private double spanY;

    private double spanZ;

    private double scaleX2;

    private double scaleY2;

    private double marginLeft;

    private double marginTop;

    internal System.Collections.ObjectModel.ObservableCollection<ContourPath> layers;

    internal System.Collections.Generic.IEnumerable<DynamicValue> visibleSheets;

    internal System.Collections.Generic.IEnumerable<DynamicValue> visibleItems;

    internal BuildOptions Diagnostics;

    /// <summary>
    /// Starts as an empty array rather than null, so code that loops over it works before any
    /// corners are set.
    /// </summary>
    internal devDept.Geometry.Point2D[] corners = new devDept.Geometry.Point2D[0];

    /// <summary>
    /// Both flags start true for every new instance.
    /// </summary>
    internal bool IsSafe = true;

    internal bool IsStable = true;

    internal System.Collections.Generic.Dictionary<NamedItem3, SweepParameters> regionsById = new System.Collections.Generic.Dictionary<NamedItem3, SweepParameters>();

    internal System.Collections.Generic.Dictionary<EntityRecord, SegmentSpec> statesByKey = new System.Collections.Generic.Dictionary<EntityRecord, SegmentSpec>();

    internal System.Collections.Generic.Dictionary<DynamicResult24, ScaleFactors> stylesByKey = new System.Collections.Generic.Dictionary<DynamicResult24, ScaleFactors>();

    internal System.Collections.Generic.Dictionary<NamedItem3, ColumnSection> FrameDataByEntity = new System.Collections.Generic.Dictionary<NamedItem3, ColumnSection>();

    internal System.Collections.Generic.Dictionary<NamedItem3, RebarBeamSection> BeamDataByEntity = new System.Collections.Generic.Dictionary<NamedItem3, RebarBeamSection>();

    internal System.Collections.Generic.Dictionary<Rebar, (double, NodePoint)> PointCoordinates = new System.Collections.Generic.Dictionary<Rebar, (double, NodePoint)>();

    internal System.Collections.Generic.Dictionary<OperatorKind, NodePoint> PointIndexByNode = new System.Collections.Generic.Dictionary<OperatorKind, NodePoint>();

    internal System.Collections.Generic.Dictionary<ArcRecord, (bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool)> flagsByKey = new System.Collections.Generic.Dictionary<ArcRecord, (bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool)>();

    internal System.Collections.Generic.Dictionary<ArcRecord, System.Collections.Generic.List<int>> indexesByKey = new System.Collections.Generic.Dictionary<ArcRecord, System.Collections.Generic.List<int>>();

    internal double[] rawValues;

    internal (double, double) extentA;

    internal (double, double) extentB;

    internal double scaleX;

    internal double scaleY;

    internal double offsetX;

    internal double offsetY;

    private static bool isLoaded = false;

    private int idCounter;

    // Methods

    internal RegionBuilder2(AnnotationToolCommand command, DrawingSource drawingSource, bool useAltAxis, BuildOptions options) : base(command, drawingSource.GetProvider(), drawingSource)
    {
        // The post-increment stores the counter's old value, so index is 0-based in order of
        // construction.
        index = instanceCounter++;
        Diagnostics = options;
        UseAltAxis = useAltAxis;
        source = drawingSource;

        // Each setting is read through ApplyConversions with a single conversion key, and the
        // result is stored as a double.
        BaseOffset = ApplyConversions(command, new ConversionKey[] { AnnotationToolCommand.LengthNode });
        // Overwrites the 300 by 100 defaults with the source's own page size, so the field
        // defaults apply only if these calls are skipped.
        pageWidth = ApplyConversions(GetSource().GetFontSet(), new ConversionKey[] { FontSetKeys.PageWidth });
        pageHeight = ApplyConversions(GetSource().GetFontSet(), new ConversionKey[] { FontSetKeys.PageHeight });
        Layers = new System.Collections.Generic.List<FrameAnalysis>();

        // The two border corners may come in any order; the Min and Max calls below sort them per
        // axis.
        double firstX = ApplyConversions(command.GetBorderStyle(), new ConversionKey[] { TimerState.CornerX1 });
        double firstY = ApplyConversions(command.GetBorderStyle(), new ConversionKey[] { TimerState.CornerY1 });
        double secondX = ApplyConversions(command.GetBorderStyle(), new ConversionKey[] { TimerState.CornerX2 });
        double secondY = ApplyConversions(command.GetBorderStyle(), new ConversionKey[] { TimerState.CornerY2 });
        marginLeft = ApplyConversions(command.GetBorderStyle(), new ConversionKey[] { TimerState.MarginLeft });
        marginTop = ApplyConversions(command.GetBorderStyle(), new ConversionKey[] { TimerState.MarginTop });

        // Dividing by 100, rounding, then multiplying snaps the value to a multiple of 100, with
        // Floor for the low bound and Ceiling for the high bound. For corners at x 123 and 456,
        // the minimum 123 gives Floor(1.23) = 1, so 100, and the maximum 456 gives Ceiling(4.56) =
        // 5, so 500. A negative corner such as -150 gives Floor(-1.5) = -2, so -200. A value
        // already on a multiple of 100 stays the same.
        axisMinX = System.Math.Floor(System.Math.Min(firstX, secondX) / 100.0) * 100.0;
        axisMaxX = System.Math.Ceiling(System.Math.Max(firstX, secondX) / 100.0) * 100.0;
        axisMinY = System.Math.Floor(System.Math.Min(firstY, secondY) / 100.0) * 100.0;
        axisMaxY = System.Math.Ceiling(System.Math.Max(firstY, secondY) / 100.0) * 100.0;
        // These copies are taken after snapping, so they hold the rounded bounds and not the raw
        // corner values.
        spanY = axisMinX;
        scaleX2 = axisMaxX;
        spanZ = axisMinY;
        scaleY2 = axisMaxY;
    }

    /// <summary>
    /// Swapping in a new dictionary drops every group at once. Items registered earlier keep the
    /// depths they were given, while new registrations start counting again at 1 for each key.
    /// </summary>
    internal void ResetCache()
    {
        pageItemsByName = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<ChildItem>>();
    }

    /// <summary>
    /// Gives the item a depth within the group of items that share its key. A new distinct item
    /// gets the group's new size, and an equal item already present gets the stored item's depth
    /// instead.
    /// </summary>
    internal void RegisterPageItem(ChildItem item)
    {
        System.Collections.Generic.HashSet<ChildItem> labelsWithSameName = null;
        ChildItem matchingLabel = null;
        // A null item fails here with a NullReferenceException before any group is touched.
        string labelName = item.GetKey();

        // Uses the existing group for this key, or creates an empty one and stores it so that
        // later calls with the same key find it.
        if (pageItemsByName.TryGetValue(labelName, out HashSet<ChildItem> hashSet))
        {
            labelsWithSameName = hashSet;
        }
        else
        {
            labelsWithSameName = new HashSet<ChildItem>();
            pageItemsByName[labelName] = labelsWithSameName;
        }

        // Membership uses the ChildItem equality and hash code, so two separate instances that
        // compare equal count as the same entry.
        if (!labelsWithSameName.Contains(item))
        {
            // The depth is the set's count after the add. For key "A", the first distinct item
            // gets 1 and a second distinct item gets 2; an item equal to the first one then takes
            // the else branch and gets 1 again.
            labelsWithSameName.Add(item);
            item.SetDepth(labelsWithSameName.Count);
            // The early return keeps a new item from reaching the merge logic.
            return;
        }
        else
        {
            // The lookup finds the entry that equals the incoming item. An equal item must already
            // be in the set to reach this branch. When nothing is found, no names are merged and
            // the item's index is left as it was.
            matchingLabel = labelsWithSameName.Where(label => label.Equals(item)).FirstOrDefault();
            if (matchingLabel != null)
            {
                // The incoming item's names are added to the stored item's names, so the stored
                // entry gathers every name seen for it. The array copy makes the union read a
                // snapshot of the incoming names.
                matchingLabel.GetNames().UnionWith(item.GetNames().ToArray());
                // Both equal items now report the same depth, and the set still holds only the
                // first instance.
                item.SetDepth(matchingLabel.GetDepth()); // Set to duplicate index
            }
        }
    }

    /// <summary>
    /// Warms the story-part cache for every container of the source so later lookups are plain
    /// reads; the returned sequences are thrown away here.
    /// </summary>
    internal void LoadStories()
    {
        foreach (var element in GetSource().Containers)
        {
            GetStoryParts(element); // Fills the cache for each element
        }
    }

    /// <summary>
    /// Returns the stories whose owner node is the given element, computing them once per element
    /// and reusing the result afterward.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<StoryInfo> GetStoryParts(BuildingElement element)
    {
        // The cache is created on the first call rather than in the constructor.
        if (this.storyPartCache == null)
        {
            this.storyPartCache = new System.Collections.Concurrent.ConcurrentDictionary<BuildingElement, IEnumerable<StoryInfo>>();
        }

        // A missing entry is filled by filtering the source's story list with == against the
        // element. ToArray stores a fixed snapshot, so changes made later to the story list do not
        // show for an element that is already cached. An element with no stories caches an empty
        // array, not null.
        if (!this.storyPartCache.ContainsKey(element))
        {
            this.storyPartCache[element] = this.GetSource().UIListStories
            .Where(story => story.GetOwnerNode() == element)
            .ToArray();
        }

        // A null element makes the concurrent dictionary throw ArgumentNullException at the key
        // check above, so this line is never reached with a null key.
        return this.storyPartCache[element];
    }
}
