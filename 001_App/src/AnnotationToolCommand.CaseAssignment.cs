/*
 * Adds a load case assignment to the document's blocks and collects label settings from a modal
 * dialog. AddCaseAssignment skips any element whose kind already has a block; otherwise it creates
 * an equation named after the element and stores the element and a factor of 1 through an
 * accessor. ShowLabelDialog passes the accepted dialog values to BuildStructure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dialogs;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    private void AddCaseAssignment(LoadCaseElement element)
    {
        // The context carries the element so that its HasSameKind method can serve as the
        // predicate for Any.
        AnnotationToolCommand.CalcContext context = new AnnotationToolCommand.CalcContext();
        context.Element = element;
        // An existing assignment of the same kind stops a new one being added.
        if (Blocks.Any(context.HasSameKind))
            return;
        TermEquation node = new TermEquation(
            Blocks,
            this, context.Element.GetName(),
            FlagKind.None, null,
            System.Array.Empty<ICalcerHost>());
        // The accessor works on the new equation's leading terms, so both literals below land in
        // that node.
        Accessor accessor = new Accessor(
            node.LeadingTerms.Children, this,
            node.LeadingTerms, System.Array.Empty<ICalcerHost>());
        accessor.SetCalcerLiteral(Accessor.ElementKey, false, context.Element);
        // The factor starts at 1, boxed as a double.
        accessor.SetCalcerLiteral(Accessor.FactorKey, false,
            (object)1d);
    }

    private void ShowLabelDialog(System.Collections.IEnumerable items)
    {
        App.Views.LabelDialog dialog =
            new App.Views.LabelDialog(
                StringDecoder.GetString(994733508), false);
        // The owner is set before ShowDialog so the dialog opens over the topmost open dialog.
        dialog.Owner = PrilaFens.WinMain.winMainThis.GetToppestDialog();
        dialog.ShowDialog();
        if (dialog.IsAccepted())
        {
            double x = dialog.GetX();
            double y = dialog.GetY();
            double size = dialog.GetTextSize();
            double rotation = dialog.GetRotation();
            bool bold = dialog.GetIsBold();
            BuildStructure(dialog.GetText(), size, x, y, rotation, bold);
        }

        // The status is set and the document refreshed whether or not the dialog was accepted.
        GetDocument().SetStatus(StringDecoder.GetString(994746002));
        GetDocument().Refresh();
    }
}
