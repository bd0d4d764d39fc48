/*
 * Declares two WPF routed UI commands owned by this class; their empty gesture collections give
 * them no default keyboard shortcuts.
 */
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    public static class ComMoveX
    {
        public static RoutedUICommand MoveX = new RoutedUICommand("Move X", "Move X", typeof(ComMoveX), new InputGestureCollection());
        public static RoutedUICommand SelectedElements = new RoutedUICommand("Select Elements", "Select Elements", typeof(ComMoveX), new InputGestureCollection());
    }
}
