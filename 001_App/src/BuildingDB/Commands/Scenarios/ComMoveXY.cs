using System.Windows;
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    public static class ComMoveXY
    {
        /// <summary>The name of the dimension layout (grid system) the move tool last worked on (GridMoveEditor.ResetCore).</summary>
        internal static string LayoutName;

        /// <summary>
        /// No default key gestures; shortcuts must be added to the collection or elsewhere.
        /// </summary>
        public static RoutedUICommand MoveX = new RoutedUICommand("", "", typeof(ComMoveXY), new InputGestureCollection());
        /// <summary>
        /// Separate instance from MoveX, so each direction needs its own binding.
        /// </summary>
        public static RoutedUICommand MoveY = new RoutedUICommand("", "", typeof(ComMoveXY), new InputGestureCollection());
    }
}
