using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The command that moves a grid system's lines onto the columns. The grid system and its index
    /// are the last ones chosen in the grid dialogs; CommandName names the layout the command works on.
    /// </summary>
    public static class ComUpdateGridToColumn
    {
        internal static string CommandName;

        internal static object CurrentGridSystem;

        internal static int SelectedSystemIndex;

        public static RoutedUICommand UpdateGridToColumn = new RoutedUICommand("UpdateGridToColumn", "UpdateGridToColumn", typeof(ComUpdateGridToColumn));
    }
}
