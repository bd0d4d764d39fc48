/*
 * One shared routed command with empty text and name, and no keyboard shortcut.
 */
using System.Windows;
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    public static class ComAssignLocalAngle
    {
        public static RoutedUICommand AssignLocalAngle = new RoutedUICommand("", "", typeof(ComAssignLocalAngle), new InputGestureCollection());
    }
}
