using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The command that adds a rectangular mat foundation.
    /// </summary>
    public static class ComRectMat
    {
        public static RoutedUICommand AddNewRectMat = new RoutedUICommand("AddNewRectMat", "AddNewRectMat", typeof(ComRectMat));
    }
}
