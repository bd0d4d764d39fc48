using System.Collections.Generic;

/// <summary>
/// The options of a tool that moves, mirrors, rotates or copies a selection: the story the
/// copies go to (null: each stays on its own story) and whether the originals are deleted.
/// </summary>
internal sealed class TipStoryMoveOptions : ItemBase
{
    private readonly List<object> stories;
    private BuildingElement tipStory;
    private bool deleteOrigin;

    /// <summary>
    /// The stories offered for TipStory; null offers none.
    /// </summary>
    internal TipStoryMoveOptions(List<object> stories) : base(true, true)
    {
        this.stories = stories ?? new List<object>();
    }

    public BuildingElement TipStory
    {
        get => tipStory;
        set
        {
            if (ReferenceEquals(tipStory, value)) return;
            tipStory = value;
            OnPropertyChanged(nameof(TipStory));
        }
    }

    public bool DeleteOrigin
    {
        get => deleteOrigin;
        set
        {
            if (deleteOrigin == value) return;
            deleteOrigin = value;
            OnPropertyChanged(nameof(DeleteOrigin));
        }
    }
}
