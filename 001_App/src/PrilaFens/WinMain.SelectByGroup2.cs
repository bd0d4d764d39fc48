/*
 * Lets the user pick groups in a dialog, then adds to the current selection each object from the
 * filtered and expanded containers whose children list holds at least one picked group.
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
        private void btn_Select_By_Group_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var imgbox = new ImgBoxAdder(building, building.UIList_Groups(), StringDecoder.GetString(994784984));
            // The dialog is owned by this window and shown modally, so the code below runs only
            // after it closes.
            imgbox.Owner = this;
            imgbox.ShowDialog();
            if (imgbox.GetDialogAccepted())
            {
                var objectsIn = imgbox.GetSelectedItems();
                if (objectsIn != null && objectsIn.Count() > 0)
                {
                    var all = building.Containers.Where(DelegateCache.Instance.FilterSelectGroup).SelectMany(DelegateCache.Instance.ExpandSelectGroup);
                    // A HashSet collects the matches, so an object reached through two containers
                    // is added only once.
                    var toAdd = new HashSet<SceneObject>();
                    foreach (var item in all)
                    {
                        object[] element = item.GetPropertyValue(SceneObject.ChildrenProperty);
                        // Default equality decides whether the picked items and the object's
                        // children values overlap.
                        if (imgbox.GetSelectedItems().Intersect(element).Any())
                        {
                            toAdd.Add(item);
                        }
                    }
                    // With no prior selection the set itself becomes the selection; otherwise it
                    // is appended.
                    if (SelectedObjects == null)
                    {
                        SelectedObjects = toAdd;
                    }
                    else
                    {
                        SelectedObjects = SelectedObjects.Concat(toAdd);
                    }
                }
            }
        }
    }
}
