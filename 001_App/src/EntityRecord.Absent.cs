/// <summary>
/// Result keys that the element evaluators fill and the report rows read under the record's
/// name, and no file declares. They carry no descriptor of their own; what an evaluator sets
/// under a key, a row reads under the same key.
/// </summary>
internal abstract partial class EntityRecord
{
    internal static readonly CalcerKey MomentAxisX = CalcerKey.Framework(typeof(EntityRecord), "MomentAxisX", typeof(double));
    internal static readonly CalcerKey MomentAxisY = CalcerKey.Framework(typeof(EntityRecord), "MomentAxisY", typeof(double));
    internal static readonly CalcerKey ShearX = CalcerKey.Framework(typeof(EntityRecord), "ShearX", typeof(double));
    internal static readonly CalcerKey ShearY = CalcerKey.Framework(typeof(EntityRecord), "ShearY", typeof(double));
    internal static readonly CalcerKey AxialForce = CalcerKey.Framework(typeof(EntityRecord), "AxialForce", typeof(double));
    internal static readonly CalcerKey Torque = CalcerKey.Framework(typeof(EntityRecord), "Torque", typeof(double));
    internal static readonly CalcerKey Displacement = CalcerKey.Framework(typeof(EntityRecord), "Displacement", typeof(double));
    internal static readonly CalcerKey Rotation = CalcerKey.Framework(typeof(EntityRecord), "Rotation", typeof(double));
    internal static readonly CalcerKey Drift = CalcerKey.Framework(typeof(EntityRecord), "Drift", typeof(double));
    internal static readonly CalcerKey Curvature = CalcerKey.Framework(typeof(EntityRecord), "Curvature", typeof(double));
    internal static readonly CalcerKey Pressure = CalcerKey.Framework(typeof(EntityRecord), "Pressure", typeof(double));
    internal static readonly CalcerKey Strain = CalcerKey.Framework(typeof(EntityRecord), "Strain", typeof(double));
    internal static readonly CalcerKey Spacing = CalcerKey.Framework(typeof(EntityRecord), "Spacing", typeof(double));
    internal static readonly CalcerKey Note = CalcerKey.Framework(typeof(EntityRecord), "Note", typeof(string));
    internal static readonly CalcerKey ReducedPressure = CalcerKey.Framework(typeof(EntityRecord), "aqrn", typeof(double));
}

internal abstract partial class EntityRecord
{
    /// <summary>
    /// A kind drawn as a line in plan: a wall kind (BeamLoad, the kind the line-drawn wall ArcEntity
    /// takes under its LoadKey), against the floor kinds (PanelItem, RequestHandlerBase) drawn as
    /// areas. The continuous-panel selection (WinMain.SimilarStorySelection) runs along such a panel's upper edge (points 3
    /// and 2) and along the first edge (points 0 and 1) of any other. Doubtful: no other reader.
    /// </summary>
    internal bool IsLinear() => this is BeamLoad;
}
