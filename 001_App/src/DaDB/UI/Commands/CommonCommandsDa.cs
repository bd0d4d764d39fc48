using System.Windows.Input;

namespace DaDB.UI.Commands
{
    /// <summary>
    /// The routed commands shared by the drawing and editing tools: the tools compare the command a
    /// button or key raised with these, bind Undo/Redo to them and raise RightClick themselves.
    /// </summary>
    public static class CommonCommandsDa
    {
        public static readonly RoutedCommand Ok = new RoutedCommand(nameof(Ok), typeof(CommonCommandsDa));

        public static readonly RoutedCommand Cancel = new RoutedCommand(nameof(Cancel), typeof(CommonCommandsDa));

        public static readonly RoutedCommand RightClick = new RoutedCommand(nameof(RightClick), typeof(CommonCommandsDa));

        public static readonly RoutedCommand Undo = new RoutedCommand(nameof(Undo), typeof(CommonCommandsDa));

        public static readonly RoutedCommand Redo = new RoutedCommand(nameof(Redo), typeof(CommonCommandsDa));
    }
}
