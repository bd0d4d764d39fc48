using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The command that offsets one edge of a region.
    /// </summary>
    public static class ComOffsetEdge
    {
        public static RoutedUICommand OffsetEdge = new RoutedUICommand("OffsetEdge", "OffsetEdge", typeof(ComOffsetEdge));
    }
}
