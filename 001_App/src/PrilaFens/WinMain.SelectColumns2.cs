/*
 * Adds to the current selection the members whose two ends share X and Y, found in containers that
 * match an element rule through ColumnFilter.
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
        private void btn_Select_Columns_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var objects = building.Containers.Where(b =>
            {
                var filter = new ColumnFilter();
                filter.Target = b;
                return building.ElementRules.Any(filter.Matches);
            }).SelectMany(DelegateCache.Instance.ExpandSelectColumns).Where(b =>
            {
                var frame = b as NodeMerger;
                // A NodeMerger passes only when its start and end endpoints have exactly equal X
                // and equal Y, so only Z may differ; for example (2,3,0) to (2,3,4) passes, while
                // (2,3,0) to (2.001,3,4) fails because the comparison uses no tolerance.
                return frame != null && frame.GetStartEndpoint().GetX() == frame.GetEndEndpoint().GetX() && frame.GetStartEndpoint().GetY() == frame.GetEndEndpoint().GetY();
            });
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
