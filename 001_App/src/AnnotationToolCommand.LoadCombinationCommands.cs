/*
 * Both handlers finish by adding a stop point to the property context and then committing it. One
 * shows a modal label dialog and, only if the user accepts it, passes its name, four numbers and
 * switch state to BuildCrossLadder. The other applies a value to every annotation in the given
 * sequence.
 */
using System.Collections.Generic;
using App.Views;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    private void ApplyDialogValues(System.Collections.IEnumerable b)
    {
        LabelDialog OpeningArea = new
            LabelDialog(StringDecoder.GetString(994730136), true);
        OpeningArea.Owner = PrilaFens.WinMain.winMainThis.GetToppestDialog();
        OpeningArea.ShowDialog();
        if (OpeningArea.IsAccepted())
        {
            double factor = OpeningArea.GetFirstNumber();
            double holevert = OpeningArea.GetSecondNumber();
            // The fourth number goes to the horizontal value, and BuildCrossLadder takes it before
            // the factor.
            double holehoriz = OpeningArea.GetFourthNumber();
            double dimholevert = OpeningArea.GetThirdNumber();
            bool wallchecked = OpeningArea.IsSwitchChecked();
            BuildCrossLadder(BuildingStore, false, OpeningArea.GetNameText(), holehoriz, factor, holevert, dimholevert, wallchecked);
        }
        // These lines run whether or not the dialog was accepted, so a cancelled dialog still
        // commits.
        GetPropertyContext().AddStopPoint(StringDecoder.GetString(994746002));
        GetPropertyContext().Commit();
    }

    private void EnableBuildings(System.Collections.IEnumerable b)
    {
        if (b != null)
        {
            // Each element is cast to Annotation2, and a null sequence goes straight to the
            // commit.
            foreach (Annotation2 annotation in b)
            {
                annotation.ApplyValue(true, PrilaFens.WinMain.MBuilding);
            }
        }
        GetPropertyContext().AddStopPoint(StringDecoder.GetString(994746002));
        GetPropertyContext().Commit();
    }
}
