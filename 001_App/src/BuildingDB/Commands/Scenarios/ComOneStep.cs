using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The command that ends the running tool's current step (menus, tool buttons and the selection buttons send it before the selection changes).
    /// </summary>
    public static class ComOneStep
    {
        public static RoutedUICommand OneStep = new RoutedUICommand("OneStep", "OneStep", typeof(ComOneStep));
    }
}
