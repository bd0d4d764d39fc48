/*
 * Removes from the current selection the node objects found in containers that match at least one
 * element rule through EntityFilter.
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
        private void btn_DeSelect_Nodes_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var objects = building.Containers.Where(b =>
            {
                // Each container gets its own EntityFilter with that container as Target; Any
                // returns true at the first rule IsEntity accepts, and false when there are no
                // rules.
                var filter = new EntityFilter();
                filter.Target = b;
                return building.ElementRules.Any(filter.IsEntity);
            })
                .SelectMany(DelegateCache.Instance.ExpandDeselectNodes).Where(DelegateCache.Instance.IsDeselectNode);
            if (SelectedObjects != null)
            {
                SelectedObjects = SelectedObjects.Except(objects);
            }
        }
    }
}
