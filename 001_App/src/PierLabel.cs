using System.Collections.Generic;
using System.Linq;
using PrilaFens;

/// <summary>
/// The pier an area of a wall belongs to, as the analysis program's pier results name it: the
/// story and the pier label (the 3D and plan views match the pier result rows by them), and the
/// pier's level in the analysis model (Level), which the element colouring reads (ElementNode: a
/// pier is coloured by the plan centre of its members and by whether its level lies above the
/// area's lowest point).
/// </summary>
internal sealed class PierLabel
{
    internal readonly string story;
    internal readonly string pier;
    private readonly StoryInfo storyInfo;

    internal PierLabel(StoryInfo storyInfo, string pier)
    {
        this.storyInfo = storyInfo;
        story = storyInfo?.GetName() ?? string.Empty;
        this.pier = pier ?? string.Empty;
    }

    /// <summary>The pier's level: its elevation and the members of all its areas.</summary>
    internal PierLevel Level => new PierLevel(this);

    public override string ToString()
    {
        return story + " / " + pier;
    }

    /// <summary>The level of a pier in the analysis model (WinMain.MBuilding).</summary>
    internal sealed class PierLevel
    {
        private readonly PierLabel owner;

        internal PierLevel(PierLabel owner)
        {
            this.owner = owner;
        }

        /// <summary>The elevation of the pier's story in the analysis model (0 when the story is not in it).</summary>
        internal double tdf
        {
            get
            {
                FrameAnalysis level = owner.storyInfo == null ? null : WinMain.MBuilding?.FindEntity(owner.storyInfo);
                return level == null ? 0d : level.GetElevation();
            }
        }

        /// <summary>
        /// The members of the analysis model (DynamicValue) made for an area of the same pier: the
        /// same story and, without regard to case, the same label.
        /// </summary>
        internal IEnumerable<DynamicValue> GetPierMembers()
        {
            RegionBuilder2 model = WinMain.MBuilding;
            if (model == null)
            {
                return Enumerable.Empty<DynamicValue>();
            }
            return model.GetAllItemsWithChildren().OfType<DynamicValue>()
                .Where(value => (object)value.GetPrimaryKey() is ArcEntity area && area.arde is PierLabel label
                    && label.story == owner.story && string.Equals(label.pier, owner.pier, System.StringComparison.OrdinalIgnoreCase))
                .ToArray();
        }
    }
}
