/*
 * Lets the user pick stories in a dialog, listed in descending order of the SortStoryKey delegate,
 * then removes the contents of their owner nodes from the current selection.
 */
using App.Views;
using static BuildingDB.Commands.Scenarios.ComOneStep;
using Fluent;
using System;
using System.Linq;
using System.Windows;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : RibbonWindow
    {
        private void btn_DeSelect_By_Story_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var imgbox = new ImgBoxAdder(building, building.ElementRules.OrderByDescending(DelegateCache.Instance.SortStoryKey), StringDecoder.GetString(994784816));
            imgbox.Owner = this;
            imgbox.ShowDialog();
            if (imgbox.GetDialogAccepted())
            {
                var objectsIn = imgbox.GetSelectedItems();
                if (objectsIn != null && objectsIn.Count() > 0)
                {
                    // Each picked item is cast to StoryInfo, so the dialog list must hold only
                    // StoryInfo objects; Distinct stops two stories with the same owner node from
                    // expanding it twice.
                    var objects = objectsIn.Select(b => ((StoryInfo)b).GetOwnerNode()).Distinct().SelectMany(DelegateCache.Instance.ExpandStoryChildren);
                    if (SelectedObjects != null)
                    {
                        SelectedObjects = SelectedObjects.Except(objects);
                    }
                }
            }
        }

    }
}
