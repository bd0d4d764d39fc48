/*
 * Holds per-element state for a member of a frame analysis. This includes an id drawn from the
 * model, an optional parent, two scene keys, a cached calculation result with two check flags, and
 * caches for scalars, matrices and weighted points. The constructor stores the owning model and
 * keys first, because the cached-value reads and queries that follow use OwnerModel and
 * PrimaryKey. Queries go through EvaluateQuery, which memoises by host and keys. The virtual
 * members are empty defaults that derived element types can override.
 */
using System;
using System.Collections.Generic;

using Dialogs;

using MathNet.Numerics.LinearAlgebra;

internal partial class StructuralMember : ChangeNotifyingCalcerWrapper, BuildContext2
{
    internal readonly int ElementId;
    internal readonly StructuralMember ParentElement;

    internal bool IsEnabled2;

    internal NamedItem4 InitialState;
    internal FinalState FinalState;

    protected SceneObject PrimaryKey;
    protected SceneObject SecondaryKey;
    internal double CharacteristicLength;

    internal bool IsDetailed;

    protected FrameAnalysis OwnerModel;
    internal bool IsSymmetric;
    protected bool IsValidated;

    internal Dictionary<double, double> DoubleCache = new Dictionary<double, double> ();
    internal Dictionary<(double, double), Matrix<double>> MatrixCache = new Dictionary<(double, double), Matrix<double>> ();
    internal List<(devDept.Geometry.Point3D, PointWeight)> WeightedPoints = new List<(devDept.Geometry.Point3D, PointWeight)> ();

    private ItemCalcer cachedResult;
    private bool satisfied;
    private bool ratioExceeded;

    internal string Label = string.Empty;

    /// <summary>
    /// The base gets a data source over host and the spec's detail calcer. It is keyed by
    /// secondaryKey when one is given, otherwise by primaryKey.
    /// </summary>
    internal StructuralMember (AnnotationToolCommand command, ICalcerHost host, FrameAnalysis model, SceneObject primaryKey, SceneObject secondaryKey, string label, StructuralMember parent = null) : base (command, host, new ValuePair (new EmptyDataSource (new ICalcerHost[] { host, model.GetSpec ().GetDetailCalcer () }), secondaryKey == null ? primaryKey : secondaryKey))
    {
        // Each construction asks the model for a new id.
        ElementId = model.Model.NextElementId ();

        ParentElement = parent;

        Label = label;

        PrimaryKey = primaryKey;
        SecondaryKey = secondaryKey;

        OwnerModel = model;

        var key = secondaryKey == null ? primaryKey : secondaryKey;

        // Relies on OwnerModel being assigned above; GetOwnerModel would return null before that.
        cachedResult = (ItemCalcer)GetOwnerModel ().ResolveCached (primaryKey, SceneObject.CountProperty);

        var satisfiedValue = GetOwnerModel ().ResolveCached (primaryKey, SceneObject.SatisfiedKey);
        var exceededValue = GetOwnerModel ().ResolveCached (primaryKey, SceneObject.RatioExceededKey);

        // A missing stored flag defaults to false; a non-null value that is not a bool would make
        // the cast throw.
        satisfied = satisfiedValue == null ? false : (bool)satisfiedValue;

        ratioExceeded = exceededValue == null ? false : (bool)exceededValue;

        object symmetric = EvaluateQuery (key, CalcerBase.SymmetricKey);

        // IsSymmetric keeps its default of false unless the query returns a bool.
        if (symmetric is bool isSymmetric)
            IsSymmetric = isSymmetric;

        // The detailed flag is only queried when a primary key exists; otherwise IsDetailed stays
        // false.
        if (primaryKey != null)
        {
            var detailed = EvaluateQuery (key, SceneObject.DetailedKey);

            if (detailed is bool isDetailed)
                IsDetailed = isDetailed;
        }
    }

    internal SceneObject GetPrimaryKey() => PrimaryKey;
    internal SceneObject GetSecondaryKey() => SecondaryKey;
    internal FrameAnalysis GetOwnerModel() => OwnerModel;
    internal bool GetValidationFlag() => IsValidated;
    internal void SetValidationFlag(bool value) => IsValidated = value;

    internal virtual IEnumerable<devDept.Geometry.Point3D> GetSamplePoints() => Array.Empty<devDept.Geometry.Point3D>();

    internal ItemCalcer GetCachedResult () => cachedResult;
    internal void SetCachedResult (ItemCalcer value) => cachedResult = value;

    public bool GetSatisfied() => satisfied;
    public void SetSatisfied (bool value) => satisfied = value;

    public bool GetRatioExceeded() => ratioExceeded;
    public void SetRatioExceeded (bool value) => ratioExceeded = value;

    /// <summary>
    /// Returns an empty string regardless of Label; derived types can override it.
    /// </summary>
    public virtual string GetLabel () => string.Empty;

    public int GetElementId () => ElementId;

    public object GetPrimaryKeyObject () => PrimaryKey;

    internal dynamic EvaluateQuery(ICalcerHost host, params QueryKey[] keys)
    {
        // Memoises per host and key set. The result is stored even when it is null, so a repeated
        // call returns it without resolving again.
        var argsKey = new ArgsKey(host, keys);

        if (cache.TryGetValue(argsKey, out var cached))
            return cached;

        // The resolution context pairs this member's PrimaryKey, under the command's owner key,
        // with the given host.
        object result = GetOwnerModel().ResolveCached(new ValuePair(new KeyedValueStore((AnnotationToolCommand.OwnerKey, (object)PrimaryKey)), host), keys);

        cache[argsKey] = result;

        return result;
    }

    /// <summary>
    /// Does nothing in this class; derived types override it.
    /// </summary>
    internal virtual void ApplyResults (Dictionary<string, double> results, double factor, IDictionary<PointKey, double> values) { }

    /// <summary>
    /// Does nothing in this class; derived types override it.
    /// </summary>
    internal virtual void ApplyDesignLoads (Dictionary<PointKey, Node2> nodes, List<SolverBase> solvers, double factor, int index, double[] values, bool first, bool second) { }
}
