using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The trim and extend commands.
    /// </summary>
    public static class ComTrimExtend
    {
        public static RoutedUICommand Trim = new RoutedUICommand("Trim", "Trim", typeof(ComTrimExtend));

        public static RoutedUICommand Extend = new RoutedUICommand("Extend", "Extend", typeof(ComTrimExtend));
    }
}
