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
    /// give the object's own key (GetIdentityKey), which RebarSizingCommand compares with the same table.
    /// </summary>
    internal ResourceKey Get4DesignInfo() => GetIdentityKey();

    internal ResourceKey GetKey() => GetIdentityKey();

    // The appearance a rule host hands to its scene objects: fill colour, line colour and texture. The wall rule clears all
    // three (AnnotationToolCommand.DefaultContent.cs), so its objects take their own; colours in the model's (set, a, r, g, b) form.
    internal static readonly CalcerKey FillKey = CalcerKey.Framework(typeof(SceneObject), "Fill", typeof((bool, byte, byte, byte, byte)?));

    internal static readonly CalcerKey LineKey = CalcerKey.Framework(typeof(SceneObject), "Line", typeof((bool, byte, byte, byte, byte)?));

    internal static readonly CalcerKey TextureKey = CalcerKey.Framework(typeof(SceneObject), "Texture", typeof(object));

    /// <summary>
    /// The placement points this object made: every PlacementCalcer keeps the object it was made with as owner and enters the
    /// command's source table (as BuildingElement.GetItems finds a storey's points). The grid-column command moves these, as its
    /// twin GridMoveEditor moves each scene object's points; for a column's merger they are its two end points.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<PlacementCalcer> GetPlacements()
    {
        var table = GetCommand()?.GetSourceTable();
        if (table == null)
        {
            return new PlacementCalcer[0];
        }
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(System.Linq.Enumerable.OfType<PlacementCalcer>(table), p => ReferenceEquals(p.GetOwner(), this)));
    }
}

internal abstract partial class SceneObject
{
    /// <summary>
    /// The storey the object is drawn on (the storey of its element): the model repair moves a
    /// placement of the object in that storey (PlacementCalcer.MoveTo).
    /// </summary>
    internal StoryInfo GetDefinition() => GetSourceInfo()?.GetStory();
}

internal abstract partial class SceneObject
{
    /// <summary>
    /// The object's third tag (a SceneAttribute), read beside PrimaryKeyProperty (NamedItem4) and SecondaryKeyProperty
    /// (FinalState) when the export model's area assignments are made; an object that holds none reads null, as the
    /// other two start null.
    /// </summary>
    internal static readonly CalcerKey AttributeKey = CalcerKey.Framework(typeof(SceneObject), "Attribute", typeof(SceneAttribute));
}
