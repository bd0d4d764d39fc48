/*
 * Removes from the current selection the children of containers that pass the beam deselect
 * filter, keeping only those IsDeselectBeam accepts, after handling any command still running.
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
        private void btn_DeSelect_Beams_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // Except removes every matching object and also collapses duplicates in what remains
            // of the selection.
            var objects = building.Containers.Where(DelegateCache.Instance.FilterDeselectBeams).SelectMany(b => b.GetChildren()).Where(DelegateCache.Instance.IsDeselectBeam);
                if (SelectedObjects != null)
                {
                    SelectedObjects = SelectedObjects.Except(objects);
                }
        }
    }
}
