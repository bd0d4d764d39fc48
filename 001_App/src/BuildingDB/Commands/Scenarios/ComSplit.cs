using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>The command that splits the selected frames where they cross each other (SplitCommand).</summary>
    public static class ComSplit
    {
        public static RoutedUICommand Split = new RoutedUICommand("Split", "Split", typeof(ComSplit));
    }
}
