using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The rotate command.
    /// </summary>
    public static class ComRotate
    {
        public static RoutedUICommand Rotate = new RoutedUICommand("Rotate", "Rotate", typeof(ComRotate));
    }
}
