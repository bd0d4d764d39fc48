using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>The command that copies the selected objects in rows and columns (ArrayCopyTool).</summary>
    public static class ComArray
    {
        public static RoutedUICommand ArrayCopy = new RoutedUICommand("ArrayCopy", "ArrayCopy", typeof(ComArray));
    }
}
