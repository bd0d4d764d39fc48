using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>The command that sets the height of the selected stories (StoryHeightCommand).</summary>
    public static class ComStoryHeight
    {
        public static RoutedUICommand SetStoryHeight = new RoutedUICommand("SetStoryHeight", "SetStoryHeight", typeof(ComStoryHeight));
    }
}
