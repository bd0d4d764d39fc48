using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The commands of the section designer: build a section, add a sub-section, move a grip point.
    /// </summary>
    public static class ComSection
    {
        public static RoutedUICommand StartBuildSectionMultiNew = new RoutedUICommand("StartBuildSectionMultiNew", "StartBuildSectionMultiNew", typeof(ComSection));

        public static RoutedUICommand StartAddSubSection = new RoutedUICommand("StartAddSubSection", "StartAddSubSection", typeof(ComSection));

        public static RoutedUICommand GripPoint = new RoutedUICommand("GripPoint", "GripPoint", typeof(ComSection));
    }
}
