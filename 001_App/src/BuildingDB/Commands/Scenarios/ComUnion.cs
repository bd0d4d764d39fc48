using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The commands that add regions to a union or take them out of it.
    /// </summary>
    public static class ComUnion
    {
        public static RoutedUICommand UnionAdd = new RoutedUICommand("UnionAdd", "UnionAdd", typeof(ComUnion));

        public static RoutedUICommand UnionRemove = new RoutedUICommand("UnionRemove", "UnionRemove", typeof(ComUnion));
    }
}
