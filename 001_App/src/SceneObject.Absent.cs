/// <summary>
/// The design flags a structural member reads off its primary key through the storey analysis
/// (StructuralMember: satisfied, ratio exceeded, detailed). They are plain stored flags; a key
/// that holds none reads as false there.
/// </summary>
internal abstract partial class SceneObject
{
    internal static readonly CalcerKey SatisfiedKey = CalcerKey.Framework(typeof(SceneObject), "Satisfied", typeof(bool));

    internal static readonly CalcerKey RatioExceededKey = CalcerKey.Framework(typeof(SceneObject), "RatioExceeded", typeof(bool));

    internal static readonly CalcerKey DetailedKey = CalcerKey.Framework(typeof(SceneObject), "Detailed", typeof(bool));

    /// <summary>
    /// The key the analysis tables record a plan element by: the main window writes it for each
    /// pier (Layers[name] = Get4DesignInfo()) and finds the element again by GetKey(), so both
    /// give the object's own key (aqpa), which RebarSizingCommand compares with the same table.
    /// </summary>
    internal ResourceKey Get4DesignInfo() => aqpa();

    internal ResourceKey GetKey() => aqpa();
}
