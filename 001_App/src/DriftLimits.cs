/// <summary>
/// The two settings of the calc engine the story drift table reads before the drift check: it hands
/// them to CalcDrift as NumStoryTempTop and NumStoryTempBot, the numbers of stories left out at the
/// top and at the bottom, which the summary table reads off the same calc engine as
/// StoryRangeSettings' top and bottom counts.
/// </summary>
internal static class DriftLimits
{
    internal static CalcerProperty MaxDriftProperty => StoryRangeSettings.TopStoryCountKey;

    internal static CalcerProperty MinDriftProperty => StoryRangeSettings.BottomStoryCountKey;
}
