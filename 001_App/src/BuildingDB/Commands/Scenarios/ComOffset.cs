/*
 * Exposes one shared WPF routed UI command for offset actions.
 */
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The offset command.
    /// </summary>
    public static class ComOffset
    {
        /// <summary>
        /// Display text and command name are both "Offset", with ComOffset as owner.
        /// </summary>
        public static RoutedUICommand Offset = new RoutedUICommand("Offset", "Offset", typeof(ComOffset));
    }
}
