using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The commands of the stories: add above or below (with or without a new tip), delete, move up and down.
    /// </summary>
    public static class ComStory
    {
        public static RoutedUICommand AddStoryAbove = new RoutedUICommand("AddStoryAbove", "AddStoryAbove", typeof(ComStory));

        public static RoutedUICommand AddStoryAboveNewTip = new RoutedUICommand("AddStoryAboveNewTip", "AddStoryAboveNewTip", typeof(ComStory));

        public static RoutedUICommand AddStoryAboveNewTipMulti = new RoutedUICommand("AddStoryAboveNewTipMulti", "AddStoryAboveNewTipMulti", typeof(ComStory));

        public static RoutedUICommand AddStoryBelow = new RoutedUICommand("AddStoryBelow", "AddStoryBelow", typeof(ComStory));

        public static RoutedUICommand AddStoryBelowNewTip = new RoutedUICommand("AddStoryBelowNewTip", "AddStoryBelowNewTip", typeof(ComStory));

        public static RoutedUICommand DeleteStories = new RoutedUICommand("DeleteStories", "DeleteStories", typeof(ComStory));

        public static RoutedUICommand MoveStoriesUp = new RoutedUICommand("MoveStoriesUp", "MoveStoriesUp", typeof(ComStory));

        public static RoutedUICommand MoveStoriesDown = new RoutedUICommand("MoveStoriesDown", "MoveStoriesDown", typeof(ComStory));
    }
}
