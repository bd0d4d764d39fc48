/*
 * Removes from the current selection the column objects found in containers that match at least
 * one element rule.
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
        private void btn_DeSelect_Columns_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var objects = building.Containers.Where(b =>
            {
                // A fresh EntityIdFilter2 is built for each container, with that container as its
                // Target, so Any tests every rule against it and stops at the first rule that
                // matches.
                var filter = new EntityIdFilter2();
                filter.Target = b;
                return building.ElementRules.Any(filter.IsTargetEntity);
            }).SelectMany(DelegateCache.Instance.ExpandDeselectColumns).Where(DelegateCache.Instance.IsDeselectColumn);
            if (SelectedObjects != null)
            {
                SelectedObjects = SelectedObjects.Except(objects);
            }
        }
    }
}
