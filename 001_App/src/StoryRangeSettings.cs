/// <summary>
/// The settings of the calc engine that leave stories out of the story reports: how many at the top
/// and how many at the bottom (the summary table skips them; the story drift table hands the same
/// two values to the drift check). Keys of their own: a calc engine that holds no value for them
/// reads 0, every story taking part.
/// </summary>
internal static class StoryRangeSettings
{
    internal static readonly CalcerKey TopStoryCountKey = CalcerKey.Framework(typeof(StoryRangeSettings), "TopStoryCount", typeof(double));

    internal static readonly CalcerKey BottomStoryCountKey = CalcerKey.Framework(typeof(StoryRangeSettings), "BottomStoryCount", typeof(double));
}
