/*
 * Lets the user pick stories from the element rules, listed by descending GetOrder value, then
 * adds every child of each picked story's owner node to the current selection.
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
        private void btn_Select_By_Story_Click2(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetCurrent() != null)
            {
                OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // For example, rules with orders 1, 2 and 3 appear in the dialog as 3, 2, 1.
            var imgbox = new ImgBoxAdder(building, building.ElementRules.OrderByDescending(b => b.GetOrder()), StringDecoder.GetString(994784810));
            imgbox.Owner = this;
            imgbox.ShowDialog();
            if (imgbox.GetDialogAccepted())
            {
                var objectsIn = imgbox.GetSelectedItems();
                if (objectsIn != null && objectsIn.Count() > 0)
                {
                    // Picked items are cast to StoryInfo; Distinct stops an owner node shared by
                    // several picked stories from adding its children twice.
                    var objects = objectsIn.Select(b => ((StoryInfo)b).GetOwnerNode()).Distinct().SelectMany(b => b.GetChildren());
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

    }
}
