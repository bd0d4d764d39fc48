/*
 * Chooses which stories an export covers by grouping them on a key value read through the filter's
 * calc cell. A key of zero means ungrouped. GetSegments returns every story that shares the
 * current story's key, or just the current story when that key is zero. GetSegmentGroups splits
 * all stories by key and gives each zero-keyed story a group of its own. SetStory replaces the
 * filter, which changes what both methods return.
 */
using PrilaFens;
using System.Collections.Generic;
using System.Linq;

#nullable disable

internal sealed class StoryGroupProvider : ExportSource
{
    private FilterContext filter;

    public StoryGroupProvider(FilterContext context) : base(context.Name, context)
    {
        filter = context;
    }

    internal FilterContext GetStory()
    {
        return filter;
    }

    internal void SetStory(FilterContext context)
    {
        filter = context;
    }

    internal override StoryInfo[] GetSegments()
    {
        List<StoryInfo> stories = new();

        var current = WinMain.CurrentStoryMain;
        double currentKey = current.GetValue(filter.GetCalcCell());
        if (currentKey != 0d)
        {
            foreach (var story in WinMain.Building.ElementRules.Items)
            {
                double storyKey = story.GetValue(filter.GetCalcCell());
                // Exact equality of doubles decides membership. With the current key 2 and stories
                // keyed [2, 0, 2], two stories are returned.
                if (currentKey == storyKey)
                {
                    stories.Add(story);
                }
            }
        }
        else
        {
            stories.Add(current);
        }

        return stories.ToArray();
    }

    internal override StoryInfo[][] GetSegmentGroups()
    {
        var groups = new List<StoryInfo[]>();

        // GroupBy yields the groups in the order their keys first appear. For example, stories a,
        // b, c, d with keys [1, 0, 1, 0] give [[a, c], [b], [d]].
        foreach (var group in WinMain.Building.ElementRules.Items
            .Select(KeyStory)
            .GroupBy(entry => entry.Item1))
        {
            var members = new List<StoryInfo>();
            if (group.Key == 0d)
            {
                foreach (var (_, x) in group)
                {
                    groups.Add([ x ]);
                }
            }
            else
            {
                foreach (var (_, x) in group)
                {
                    members.Add(x);
                }
            }
            // The 0 key has already added its groups of one above.
            if (group.Key != 0d)
            {
                groups.Add(members.ToArray());
            }
        }

        return groups.ToArray();
    }

    private (double, StoryInfo) KeyStory(StoryInfo story)
    {
        // The key is cast to double so it groups and compares against the 0d checks above.
        return ((double)story.GetValue(filter.GetCalcCell()), story);
    }
}
