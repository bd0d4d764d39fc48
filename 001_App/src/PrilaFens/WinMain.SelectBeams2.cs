/*
 * Adds to the current selection the beam objects of containers that pass the beam select filter,
 * after handling any command still running.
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
        private void btn_Select_Beams_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var objects = building.Containers.Where(DelegateCache.Instance.FilterSelectBeams).SelectMany(DelegateCache.Instance.ExpandSelectBeams).Where(DelegateCache.Instance.IsSelectBeam);
            // A null selection is replaced by the new sequence; otherwise Concat appends it,
            // keeping earlier entries and not removing repeats.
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
