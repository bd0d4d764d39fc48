/*
 * Adds to the current selection the brace objects found by filtering the containers, expanding
 * each one and keeping those IsSelectBrace accepts.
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
        private void btn_Select_Braces_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // The query is deferred LINQ, so the filters run when SelectedObjects is enumerated,
            // not at this line.
            var objects = building.Containers.Where(DelegateCache.Instance.FilterSelectBraces).SelectMany(DelegateCache.Instance.ExpandSelectBraces).Where(DelegateCache.Instance.IsSelectBrace);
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
