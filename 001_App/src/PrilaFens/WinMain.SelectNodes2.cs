/*
 * Adds to the current selection every Annotation among the expanded children of containers that
 * pass the node select filter.
 */
using static BuildingDB.Commands.Scenarios.ComOneStep;
using Fluent;
using System.Linq;
using System.Windows;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : RibbonWindow
    {
        private void btn_Select_Nodes_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // Only objects of type Annotation, including subclasses, pass the final Where.
            var objects = building.Containers.Where(DelegateCache.Instance.FilterSelectNodes).SelectMany(DelegateCache.Instance.ExpandSelectNodes).Where(b => b is Annotation);
            if (SelectedObjects == null)
            {
                SelectedObjects = objects;
            }
            else
            {
                SelectedObjects = SelectedObjects.Concat(objects);
            }
        }
    }
}
