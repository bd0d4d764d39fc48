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
