/*
 * Ribbon button handlers for the main window build dialogs over the shared building model. All but
 * the grid-line handler hand the dialog to DialogShow with an owner, a key string and a callback
 * that copies the bool it receives into IsInSubDialogs. The three combination handlers differ only
 * in which building factory supplies the edited collection, and ShowCommonEdit accepts any
 * collection from its caller. The grid-line handler reuses one cached options dialog and, once
 * accepted, sends the sorted distinct top-point coordinates of frame plan items to a grid line
 * command.
 */
using App.Views;
using Dialogs;
using Fluent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// The collection shown comes from building.CreateFirstEntityFactory(); the sibling
        /// handlers below change only this factory, the caption key and the name strings.
        /// </summary>
        private void btn_Piers(object sender, RoutedEventArgs e)
        {
            CombinationsDialog dialog = new CombinationsDialog(building, building.CreateFirstEntityFactory(), new DialogInfo(new DialogCaption(8, StringDecoder.GetString(994786401)), "Piers", "Piers", string.Empty, null), true, null, string.Empty, null, true, false);
            DialogShow(dialog, winMainThis, "Piers", (b) => { IsInSubDialogs = b; });
        }

        private void btn_Spandrels(object sender, RoutedEventArgs e)
        {
            CombinationsDialog dialog = new CombinationsDialog(building, building.CreateSecondEntityFactory(), new DialogInfo(new DialogCaption(8, StringDecoder.GetString(994786350)), "Spandrels", "Spandrels", string.Empty, null), true, null, string.Empty, null, true, false);
            DialogShow(dialog, winMainThis, "Spandrels", (b) => { IsInSubDialogs = b; });
        }

        private void btn_Groups(object sender, RoutedEventArgs e)
        {
            CombinationsDialog dialog = new CombinationsDialog(building, building.CreateThirdEntityFactory(), new DialogInfo(new DialogCaption(8, StringDecoder.GetString(994786515)), "Groups", "Groups", string.Empty, null), true, null, string.Empty, null, true, false);
            DialogShow(dialog, winMainThis, "Groups", (b) => { IsInSubDialogs = b; });
        }

        /// <summary>
        /// Being internal, this can be called from outside the window class. It uses
        /// Application.Current.MainWindow as owner instead of winMainThis, passes the caller's
        /// title as both name strings, and keeps "Diaphragms" as the DialogShow key whatever the
        /// title is.
        /// </summary>
        internal void ShowCommonEdit(IEditableCollection editableCollection, string title)
        {
            CombinationsDialog dialog = new CombinationsDialog(building, editableCollection, new DialogInfo(new DialogCaption(8, StringDecoder.GetString(994786459)), title, title, string.Empty, null), true, null, string.Empty, null, true, false);
            DialogShow(dialog, Application.Current.MainWindow, "Diaphragms", (b) => { IsInSubDialogs = b; });
        }

        /// <summary>
        /// Each code dialog takes only the building and is shown under its own key.
        /// </summary>
        private void btn_CodeConcreteClick(object sender, RoutedEventArgs e)
        {
            CodeConcreteDialog dialog = new CodeConcreteDialog(building);
            DialogShow(dialog, winMainThis, "Code: Concrete", (b) => { IsInSubDialogs = b; });
        }

        private void btn_CodeCompositeBeamClick(object sender, RoutedEventArgs e)
        {
            CodeCompositeBeamDialog dialog = new CodeCompositeBeamDialog(building);
            DialogShow(dialog, winMainThis, "Code: Composite Beam", (b) => { IsInSubDialogs = b; });
        }

        private void btn_CodeSteelClick(object sender, RoutedEventArgs e)
        {
            CodeSteelDialog dialog = new CodeSteelDialog(building);
            DialogShow(dialog, winMainThis, "Code: Steel", (b) => { IsInSubDialogs = b; });
        }

        private void btn_CodeShearWallClick(object sender, RoutedEventArgs e)
        {
            CodeShearWallDialog dialog = new CodeShearWallDialog(building);
            DialogShow(dialog, winMainThis, "Code: Shear Wall", (b) => { IsInSubDialogs = b; });
        }

        private void btn_CodeSlabClick(object sender, RoutedEventArgs e)
        {
            CodeSlabDialog dialog = new CodeSlabDialog(building);
            DialogShow(dialog, winMainThis, "Code: Slab", (b) => { IsInSubDialogs = b; });
        }

        private void btn_CodeFoundationClick(object sender, RoutedEventArgs e)
        {
            CodeFoundationDialog dialog = new CodeFoundationDialog(building);
            DialogShow(dialog, winMainThis, "Code: Foundation", (b) => { IsInSubDialogs = b; });
        }

        private void btn_AutoGridLines(object sender, RoutedEventArgs e)
        {
            #region Auto Grid Line and Labeling
            // The dialog is created once and kept in a field, so later clicks reuse the same
            // instance.
            if (win_Grid_Labeling == null)
            {
                win_Grid_Labeling = new OptionsDialog();
                win_Grid_Labeling.Owner = this;
            }
            win_Grid_Labeling.Visibility = Visibility.Visible;
            // Accepted is cleared before each showing because the instance persists between
            // clicks.
            win_Grid_Labeling.Accepted = false;
            // Owner is set again on every call, not only when the instance is first created.
            win_Grid_Labeling.Owner = this;
            win_Grid_Labeling.ShowDialog();
            if (win_Grid_Labeling.IsAccepted())
            {
                // The sets keep one copy of each coordinate: columns with top X values 0, 0 and 6
                // yield {0, 6}. Values are compared exactly, so 6.0 and 6.0000001 stay separate.
                HashSet<double> xCoordinate = new HashSet<double>();
                HashSet<double> yCoordinate = new HashSet<double>();
                // The pattern match with the TopPoint null check means every element reached in
                // the loop is a FramePlanItem with a point to read. If no item matches, both
                // arrays passed on are empty.
                foreach (FramePlanItem elm3D in MBuilding.GetAllItemsWithChildren().Where(a => a is FramePlanItem f && f.TopPoint != null))
                {
                    xCoordinate.Add(elm3D.TopPoint.X);
                    yCoordinate.Add(elm3D.TopPoint.Y);
                }
                // The coordinates are passed as ascending arrays. X follows the first option flag
                // and Y follows the second, between the default radio state and the third option
                // flag.
                BuildingDB.Commands.Scenarios.ComGridLine.AutoGridLines.Execute(new BoundsState(
                    win_Grid_Labeling.FirstOptionDefaultRadio.IsChecked.Value,
                    win_Grid_Labeling.IsFirstOptionSelected(),
                    xCoordinate.OrderBy(c => c).ToArray(),
                    win_Grid_Labeling.IsSecondOptionSelected(),
                    yCoordinate.OrderBy(c => c).ToArray(),
                    win_Grid_Labeling.IsThirdOptionSelected()), this);
            }
            #endregion //Auto Grid Line and labeling
        }

    }
}
