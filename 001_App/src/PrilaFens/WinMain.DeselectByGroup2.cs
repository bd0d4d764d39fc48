/*
 * Lets the user pick groups in an ImgBoxAdder dialog, then removes from the current selection each
 * object from the filtered and expanded containers whose children list shares an item with the
 * picked groups.
 */
using App.Views;
using static BuildingDB.Commands.Scenarios.ComOneStep;
using Fluent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : RibbonWindow
    {
        private void btn_DeSelect_By_Group_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var imgbox = new ImgBoxAdder(building, building.UIList_Groups(), StringDecoder.GetString(994784984));
            imgbox.Owner = this;
            // ShowDialog blocks until the dialog closes, so the accepted flag and the selected
            // items read below are final.
            imgbox.ShowDialog();
            if (imgbox.GetDialogAccepted())
            {
                var objectsIn = imgbox.GetSelectedItems();
                // A null or empty pick leaves the selection untouched.
                if (objectsIn != null && objectsIn.Count() > 0)
                {
                    var all = building.Containers.Where(DelegateCache.Instance.FilterDeselectGroup).SelectMany(DelegateCache.Instance.ExpandDeselectGroup);
                    var toRemove = new HashSet<SceneObject>();
                    foreach (var item in all)
                    {
                        object[] element = item.GetPropertyValue(SceneObject.ChildrenProperty);
                        // Intersect compares the picked items with the object's children values
                        // using default equality, and one shared item is enough to mark the object
                        // for removal.
                        if (imgbox.GetSelectedItems().Intersect(element).Any())
                        {
                            toRemove.Add(item);
                        }
                    }
                    if (SelectedObjects != null)
                    {
                        SelectedObjects = SelectedObjects.Except(toRemove);
                    }
                }
            }
        }
    }
}
