/*
 * Exposes one routed command; bindings match it by instance, as its name is empty.
 */
using System.Windows;
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    public static class ComBeamRebar
    {
        public static RoutedUICommand AddedBars = new RoutedUICommand("", "", typeof(ComBeamRebar), new InputGestureCollection());
    }
}
