using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The import, export and clone commands of a scenario or a report.
    /// </summary>
    public static class Com_IO
    {
        public static RoutedUICommand Import = new RoutedUICommand("Import", "Import", typeof(Com_IO));

        public static RoutedUICommand Export = new RoutedUICommand("Export", "Export", typeof(Com_IO));

        public static RoutedUICommand Clone = new RoutedUICommand("Clone", "Clone", typeof(Com_IO));
    }
}
