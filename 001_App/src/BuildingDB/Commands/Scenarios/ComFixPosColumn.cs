/*
 * Two distinct routed commands share one owner type; each needs its own CommandBinding.
 */
using System.Windows;
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    public static class ComFixPosColumn
    {
        public static RoutedUICommand FixPosColumn = new RoutedUICommand("", "", typeof(ComFixPosColumn), new InputGestureCollection());
        /// <summary>
        /// Like FixPosColumn, it has no display text and no shortcut.
        /// </summary>
        public static RoutedUICommand FixPosGhaleb = new RoutedUICommand("", "", typeof(ComFixPosColumn), new InputGestureCollection());
    }
}
