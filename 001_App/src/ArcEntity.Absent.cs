/// <summary>
/// Members of the area reference that the plan and 3D views call and no other file holds.
/// </summary>
internal sealed partial class ArcEntity
{
    /// <summary>
    /// The pier the area belongs to: the name of the story of its element and the label it was
    /// made with (DisplayName, the pier label); none for an area without a label or story, which
    /// is no pier.
    /// </summary>
    internal PierLabel arde
    {
        get
        {
            StoryInfo story = GetSourceInfo()?.GetStory();
            if (story == null || string.IsNullOrEmpty(DisplayName))
            {
                return null;
            }
            return new PierLabel(story, DisplayName);
        }
    }
}

internal sealed partial class ArcEntity
{
    // The value the element-lookup node shows (0.5..1, only when not negative, flagged with Tag): the pier ratio the results
    // reader keeps beside the required area and the primary flag (Ratio, -1 until read).
    internal double Value => Ratio;

    // DynamicValue reads the arc wall's mode, then MinBoundKey: ScaleKey, the number ArcEntity declares and sets right after
    // ModeKey, which nothing else reads (order and the unread key the only evidence).
    internal static TypedValueNode MinBoundKey => ScaleKey;
}

internal sealed partial class ArcEntity
{
    // The horizontal (shear) steel area per length the main window's wall design keeps for the wall, the largest over its
    // piers' force records (reset to -1 before each design, as the other cached results); not stored with the model.
    [System.NonSerialized]
    private double horizontalSteel = -1;

    internal double HorizontalSteel { get => horizontalSteel; set => horizontalSteel = value; }
}
