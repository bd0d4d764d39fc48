using System.Linq;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// Members of the built model that its callers name and no partial file holds: most are other
/// names the decompiler gave to members the model has (its evaluator, its layers, its result
/// lists and caches); each points at the member it stands for.
/// </summary>
internal sealed partial class RegionBuilder2
{
    // The evaluator: a value of a node read through a chain of keys (ApplyConversions).
    internal dynamic Evaluate(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic EvaluateCalcers(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic ukf(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic kas(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetCalcerValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic ReadValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetPropOf(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetDesignValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetProperty(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetParameter(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetLiteralValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetPropertyValue(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic SupportsDesign(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic CanDo(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic HasCalcer(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic GetDisplacementByLpr(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);
    internal dynamic Exe_ETABS_Function(ICalcerHost host, params CalcerKey[] keys) => ApplyConversions(host, keys);

    // The model (command object) the builder was made for (GetActive / GetSource).
    internal AnnotationToolCommand GetProject() => GetSource();
    internal AnnotationToolCommand Current() => GetSource();
    internal AnnotationToolCommand GetAnalysisResults() => GetSource();
    internal AnnotationToolCommand omn() => GetSource();
    internal AnnotationToolCommand kbp() => GetSource();
    internal AnnotationToolCommand jsb() => GetSource();
    internal AnnotationToolCommand GetBuildingModel() => GetSource();
    internal AnnotationToolCommand GetApplicationModel() => GetSource();

    // The analysed storeys (GetItems).
    internal List<FrameAnalysis> ujj() => GetItems();
    internal List<FrameAnalysis> GetFrameAnalyses() => GetItems();
    internal List<FrameAnalysis> GetAnalyses() => GetItems();
    internal List<FrameAnalysis> GetFrames() => GetItems();
    internal List<FrameAnalysis> GetLevels() => GetItems();
    internal List<FrameAnalysis> Stories() => GetItems();
    internal FrameAnalysis GetFrameAnalysis(StoryInfo story) => FindItem(story);

    // The members of every storey (GetAllItems).
    internal IEnumerable<StructuralMember> GetMembers() => GetAllItems();
    internal IEnumerable<StructuralMember> GetElements() => GetAllItems();
    internal IEnumerable<StructuralMember> GetStories() => GetAllItems();
    internal IEnumerable<StructuralMember> ulr() => GetAllItems();
    internal IEnumerable<StructuralMember> ulq() => GetAllItems();

    internal int NextElementId() => NextId();

    // The messages of the build (the options it was made with).
    internal BuildOptions uhw => Diagnostics;
    internal BuildOptions Messages => Diagnostics;
    internal BuildOptions Warnings => Diagnostics;
    internal BuildOptions Log => Diagnostics;

    // Whether node positions are taken on the alternative axis (GetNodePosition's flag).
    internal bool ApplyOffsets => UseAltAxis;
    internal bool ugp => UseAltAxis;
    internal bool UseGlobal => UseAltAxis;
    internal bool UseDeformedShape => UseAltAxis;
    internal bool ShowDeformed => UseAltAxis;

    // The program may change the model only when activated (the callers then check _points[13]).
    internal bool IsLoaded => IsActivated;
    internal bool IsConnectedETABS => IsActivated;
    internal bool SyncToEtabs => IsActivated;

    // The load lists the members add to, by the shape of their entries.
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem)> UniformLoads => Markers;
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem)> PointLoads => styledLabels;
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)> DistributedLoads => Segments;
    internal List<(FramePlanItem, LoadCaseElement, string, string, double, double, double, double)> LinearLoads => sheetLabels;
    internal List<(FramePlanItem, LoadCaseElement, double, string)> ScalarLoads => sheetWeights;
    internal List<(HatchFill, LoadCaseElement, string, double, NamedItem, double)> LoadEntries => dimensionOffsets;
    internal List<(RegionProfile, LoadCaseElement, string, double, NamedItem, double)> ugj => textOffsets;
    internal List<(Bucket, SegmentProfile, double, double, double)> ugn => itemBounds;
    internal List<(FrameAnalysis, Bucket, Assignment, double)> PlateValues => itemWeights;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> BeamStartValues => HatchEntries;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> BeamEndValues => SourceLowerItems;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> ColumnStartValues => itemOffsetsC;
    internal List<(FrameAnalysis, Bucket, Assignment, double, double, double)> ColumnEndValues => itemOffsetsD;

    /// <summary>The distributed loads of one member.</summary>
    internal List<(FramePlanItem, LoadCaseElement, string, string, string, double, string, double, double, double, NamedItem)> GetDistributedLoadsFor(FramePlanItem member)
    {
        return DistributedLoads.Where(load => ReferenceEquals(load.Item1, member)).ToList();
    }

    // The caches the members fill while the model is built.
    internal Dictionary<NamedItem3, SweepParameters> SweepCache => regionsById;
    internal Dictionary<EntityRecord, SegmentSpec> SegmentCache => statesByKey;
    internal Dictionary<DynamicResult24, ScaleFactors> FactorCache => stylesByKey;
    internal Dictionary<NamedItem3, ColumnSection> ColumnSections => FrameDataByEntity;
    internal Dictionary<NamedItem3, ColumnSection> FrameSections => FrameDataByEntity;
    internal Dictionary<NamedItem3, ColumnSection> uic => FrameDataByEntity;
    internal Dictionary<NamedItem3, RebarBeamSection> BeamSections => BeamDataByEntity;
    internal Dictionary<NamedItem3, RebarBeamSection> BraceSections => BeamDataByEntity;
    internal Dictionary<NamedItem3, RebarBeamSection> uid => BeamDataByEntity;
    internal Dictionary<Rebar, (double, NodePoint)> RebarLookup => PointCoordinates;
    internal Dictionary<Rebar, (double, NodePoint)> Rebars => PointCoordinates;
    internal Dictionary<OperatorKind, NodePoint> CodeMaterials => PointIndexByNode;
    internal Dictionary<ArcRecord, (bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool, bool)> EndReleases => flagsByKey;

    /// <summary>The released degrees of freedom of each member end (0-5 start, 6-11 end), by member key.</summary>
    internal Dictionary<ArcRecord, List<int>> ReleaseIndices = new Dictionary<ArcRecord, List<int>>();

    // The node displacements by case name, mode and rounded coordinates (AnalysisDrawing fills it).
    internal System.Collections.Concurrent.ConcurrentDictionary<string, (double, double, double)> Displacements => labelPositions;
    internal System.Collections.Concurrent.ConcurrentDictionary<string, (double, double, double)> unit_d_jc_key_x_y_z => labelPositions;
}
