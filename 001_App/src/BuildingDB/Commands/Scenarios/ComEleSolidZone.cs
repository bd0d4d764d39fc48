/*
 * Pairs a routed command with a static text field that code in the same assembly can share.
 */
using System.Windows;
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    public static class ComEleSolidZone
    {
        /// <summary>
        /// Null until some code assigns it.
        /// </summary>
        internal static string SolidZoneNameText;

        public static RoutedUICommand AddNewSolidZone = new RoutedUICommand("", "", typeof(ComEleSolidZone), new InputGestureCollection());
    }
}
