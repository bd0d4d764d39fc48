/*
 * Holds the state for this part of the partial class. It has lists of curves, positions, segments,
 * links, series, paths and records. It has dictionaries keyed by object that hold LabelPosition,
 * SegmentEntry and NamedSeries values. It also has several single references that start as null.
 */
using System;
using System.Collections.Generic;

using BuildingDB.DB;

internal sealed partial class CodeFilters
{
    private EtabsVersion version;

    private List<Curve> Loops = new List<Curve>();

    private RegionBuilder2 Surface = null;

    private AnnotationToolCommand Placement = null;

    private AttributeSource Attributes = null;

    private List<LabelPosition> Vertices = new List<LabelPosition>();

    private Dictionary<object, LabelPosition> VertexLookup = new Dictionary<object, LabelPosition>();

    private List<SegmentEntry> Connectors = new List<SegmentEntry>();

    private Dictionary<object, SegmentEntry> shellItemsByKey = new Dictionary<object, SegmentEntry>();

    private List<Link> Links = new List<Link>();

    private List<NamedSeries> Paths = new List<NamedSeries>();

    /// <summary>
    /// Internal, unlike most fields here, so other code in the same assembly can read or replace
    /// this list.
    /// </summary>
    internal List<ExtrudedPath> Joints = new List<ExtrudedPath>();

    /// <summary>
    /// ValueTuple keys compare by value, field by field, so a lookup matches only when the object,
    /// the PointChain and the int index are all equal.
    /// </summary>
    private Dictionary<ValueTuple<object, PointChain, int>, NamedSeries> pointItemsByKeyAndIndex = new Dictionary<ValueTuple<object, PointChain, int>, NamedSeries>();

    private List<AssignmentRecord> Contours = new List<AssignmentRecord>();

    internal List<MaterialRecord> Materials = new List<MaterialRecord>();

    private List<HostedTool> connections = new List<HostedTool>();

    private List<SectionCalcReport> Cells = new List<SectionCalcReport>();

    private List<SectionCalcReport> SecondaryCells = new List<SectionCalcReport>();

    private List<CommandGroup> Fragments = new List<CommandGroup>();

    /// <summary>
    /// Starts as null, so code that reads it must handle the null case.
    /// </summary>
    private SectionCalcReport currentSpring = null;

    private CommandGroup primaryArea = null;

    private CommandGroup secondaryArea = null;

    internal SizeCatalog Project = null;
}
