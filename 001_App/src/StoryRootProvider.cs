/*
 * Export source with no grouping: GetSegments returns only the current story, and GetSegmentGroups
 * puts each story of the building's element rules into its own group, in list order.
 */
using PrilaFens;
using System;
using System.Collections.Generic;

#nullable disable

internal sealed class StoryRootProvider : ExportSource
{
    /// <summary>
    /// Each instance gets a new Guid.
    /// </summary>
    public StoryRootProvider() : base(StringDecoder.GetString(994824542), Guid.NewGuid())
    {

    }

    internal override StoryInfo[] GetSegments()
    {
        List<StoryInfo> stories = new();
        var current = WinMain.CurrentStoryMain;
        stories.Add(current);

        return stories.ToArray();
    }

    internal override StoryInfo[][] GetSegmentGroups()
    {
        List<StoryInfo[]> groups = new();

        foreach (var story in WinMain.Building.ElementRules.Items)
        {
            groups.Add(new StoryInfo[] {story});
        }

        return groups.ToArray();
    }
}
