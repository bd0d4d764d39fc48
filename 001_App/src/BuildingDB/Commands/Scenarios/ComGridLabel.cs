using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>The command that chooses at which ends the selected grid lines show their labels (GridLabelTool).</summary>
    public static class ComGridLabel
    {
        public static RoutedUICommand GridLabels = new RoutedUICommand("GridLabels", "GridLabels", typeof(ComGridLabel));
    }
}
