/*
 * Builds the sorted, observable list that shows this.Elements as Annotation2 items, and attaches
 * three commands to it. One command adds a single element with a generated name, one removes every
 * element, and one asks for a label in a dialog and then builds four weighted combinations from
 * whichever layer and plot fields of this object are set. Each command changes Elements first and
 * then calls RecordChange and Refresh on the model returned by GetModel. The list is ordered with
 * a NaturalOrderComparer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
#nullable enable

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Passes a descriptor, Elements as the source, CaseTextSource, three commands and a
    /// NaturalOrderComparer to SortedObservableList.GetOrCreate, and returns its result. None of
    /// the commands runs here. Each delegate runs only when its command is invoked, so it reads the
    /// layer and plot fields as they are at that moment, not as they were when the list was built.
    /// </summary>
    public SortedObservableList<Annotation2> BuildList()
    {
        // The three ItemCommand entries come in a fixed order: add one element, remove all
        // elements, then build the combinations from a dialog. Each one pairs its own descriptor
        // with a delegate and a further decoded string.
        return SortedObservableList<Annotation2>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994730724)), StringDecoder.GetString(994730649), StringDecoder.GetString(994730649), StringDecoder.GetString(994818859), default((bool, byte, byte, byte, byte)?)), this.Elements, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[3]{ new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994731343)), StringDecoder.GetString(994745824), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), delegate (IEnumerable b)
{
    // The new Annotation2 is not kept in a local, because Elements and this are handed to its
    // constructor. Its name comes from MakeUniqueName over the current Elements, with a base
    // string and a starting number of 1.
    new Annotation2(this.Elements, this, MakeUniqueName(this.Elements, StringDecoder.GetString(994797241), 1, false, true, string.Empty), false, false, false, false, default(AnnotationFlags), false, false, true);
    // Records the change before refreshing. The other two commands use the same order.
    this.GetModel().RecordChange(StringDecoder.GetString(994730507));
    this.GetModel().Refresh();
}, StringDecoder.GetString(994774351), null, string.Empty), new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994731360)), StringDecoder.GetString(994745446), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), delegate (IEnumerable b)
{
    // Loops over an array copy made by ToArray, so RemoveValue can change Elements while the loop
    // runs. If Elements is empty, the loop does nothing, but the change is still recorded and the
    // model is still refreshed.
    foreach (Annotation2 element in this.Elements.ToArray())
    {
        this.Elements.RemoveValue(element);
    }
    this.GetModel().RecordChange(StringDecoder.GetString(994731458));
    this.GetModel().Refresh();
}, StringDecoder.GetString(994835995), null, string.Empty), new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994731285)), StringDecoder.GetString(994730998), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), delegate (IEnumerable b)
{
    // The dialog is owned by the top-most dialog of the main window, so it opens above whatever is
    // already showing. ShowDialog blocks until the user closes it.
    global::App.Views.LabelDialog dialog = new global::App.Views.LabelDialog(StringDecoder.GetString(994731470), false);
    dialog.Owner = global::PrilaFens.WinMain.winMainThis.GetToppestDialog();
    dialog.ShowDialog();
    // If the dialog is not confirmed, no combination is built. Recording and refreshing at the end
    // of the delegate still run either way, because they sit outside this block.
    if (dialog.IsConfirmed())
    {
        this.ResolveCallSites();
        dialog.GetFirstOption();
        dialog.GetSecondOption();
        dialog.GetFourthOption();
        dialog.GetThirdOption();
        dialog.GetFifthOption();
        // The label is the common prefix for all four combination names and for each of the four
        // variant names. Each name appends its own decoded suffix.
        string text = dialog.GetLabel();
        // First combination. When every field is set, it gets sixteen entries: four base layers,
        // six ghost layers and six plot entries. When none is set, it is still created, but with
        // no entries.
        Annotation2 first = new Annotation2(this.Elements, this, text + StringDecoder.GetString(994730931), false, false, false, false, default(AnnotationFlags), false, false, true);
        // The four base layers always enter at 1.0, in every combination.
        if (this.BaseLayerOne != null)
        {
            first.CreateEntry(this.BaseLayerOne, 1.0, false, false);
        }
        if (this.BaseLayerTwo != null)
        {
            first.CreateEntry(this.BaseLayerTwo, 1.0, false, false);
        }
        if (this.BaseLayerThree != null)
        {
            first.CreateEntry(this.BaseLayerThree, 1.0, false, false);
        }
        if (this.BaseLayerFour != null)
        {
            first.CreateEntry(this.BaseLayerFour, 1.0, false, false);
        }
        if (this.GhostLayerOne != null)
        {
            // Every case is added only if it is present, so a model missing some cases still gets
            // all four combinations with the rest. The cases from GhostLayerOne through GhostLayerFive or
            // GhostLayerSeven are scaled by 0.2, and all others by 1.0 or -1.0. For example, a load of 50 in
            // GhostLayerOne contributes 10.
            first.CreateEntry(this.GhostLayerOne, 0.2, false, false);
        }
        if (this.GhostLayerTwo != null)
        {
            first.CreateEntry(this.GhostLayerTwo, 0.2, false, false);
        }
        if (this.GhostLayerThree != null)
        {
            first.CreateEntry(this.GhostLayerThree, 0.2, false, false);
        }
        if (this.GhostLayerFour != null)
        {
            first.CreateEntry(this.GhostLayerFour, 0.2, false, false);
        }
        if (this.GhostLayerSix != null)
        {
            first.CreateEntry(this.GhostLayerSix, 0.2, false, false);
        }
        if (this.GhostLayerFive != null)
        {
            first.CreateEntry(this.GhostLayerFive, 0.2, false, false);
        }
        // PlotSeriesA, LinkedPlotC and the four MarkerPlot fields follow the ghost layers, each at
        // 1.0 in this combination.
        if (this.PlotSeriesA != null)
        {
            first.CreateEntry(this.PlotSeriesA, 1.0, false, false);
        }
        if (this.LinkedPlotC != null)
        {
            first.CreateEntry(this.LinkedPlotC, 1.0, false, false);
        }
        if (this.MarkerPlotB != null)
        {
            first.CreateEntry(this.MarkerPlotB, 1.0, false, false);
        }
        if (this.MarkerPlotC != null)
        {
            first.CreateEntry(this.MarkerPlotC, 1.0, false, false);
        }
        if (this.MarkerPlotD != null)
        {
            first.CreateEntry(this.MarkerPlotD, 1.0, false, false);
        }
        if (this.MarkerPlotE != null)
        {
            first.CreateEntry(this.MarkerPlotE, 1.0, false, false);
        }
        if (this.LinkedPlotD != null)
        {
            // Only runs when LinkedPlotD exists. It adds a paired variant of this combination under its
            // own suffix, passing the LinkedPlotC and LinkedPlotD pair with a factor of +1.0, which matches the
            // sign LinkedPlotC has in this combination.
            this.CreateVariant(first, text + StringDecoder.GetString(994730570), null, false, false, true, (this.LinkedPlotC!, this.LinkedPlotD!, 1.0));
        }
        // Second combination. It takes the same fields in the same order as the first, including
        // GhostLayerSix before GhostLayerFive. For example, a value of 30 in LinkedPlotC is
        // weighted to 30 in the first combination and to -30 here.
        Annotation2 second = new Annotation2(this.Elements, this, text + StringDecoder.GetString(994730589), false, false, false, false, default(AnnotationFlags), false, false, true);
        if (this.BaseLayerOne != null)
        {
            second.CreateEntry(this.BaseLayerOne, 1.0, false, false);
        }
        if (this.BaseLayerTwo != null)
        {
            second.CreateEntry(this.BaseLayerTwo, 1.0, false, false);
        }
        if (this.BaseLayerThree != null)
        {
            second.CreateEntry(this.BaseLayerThree, 1.0, false, false);
        }
        if (this.BaseLayerFour != null)
        {
            second.CreateEntry(this.BaseLayerFour, 1.0, false, false);
        }
        // As in the first combination, the ghost layers are weighted by 0.2. A value of 50 in
        // GhostLayerTwo becomes 10, while a value of 100 in BaseLayerOne stays 100.
        if (this.GhostLayerOne != null)
        {
            second.CreateEntry(this.GhostLayerOne, 0.2, false, false);
        }
        if (this.GhostLayerTwo != null)
        {
            second.CreateEntry(this.GhostLayerTwo, 0.2, false, false);
        }
        if (this.GhostLayerThree != null)
        {
            second.CreateEntry(this.GhostLayerThree, 0.2, false, false);
        }
        if (this.GhostLayerFour != null)
        {
            second.CreateEntry(this.GhostLayerFour, 0.2, false, false);
        }
        if (this.GhostLayerSix != null)
        {
            second.CreateEntry(this.GhostLayerSix, 0.2, false, false);
        }
        if (this.GhostLayerFive != null)
        {
            second.CreateEntry(this.GhostLayerFive, 0.2, false, false);
        }
        // PlotSeriesA and the MarkerPlot fields keep their 1.0 factor here. Only LinkedPlotC
        // changes sign.
        if (this.PlotSeriesA != null)
        {
            second.CreateEntry(this.PlotSeriesA, 1.0, false, false);
        }
        if (this.LinkedPlotC != null)
        {
            // This is the only factor that differs from the first combination. LinkedPlotC enters at -1.0
            // here and at +1.0 there, so the first two combinations form a positive and negative
            // pair on that case.
            second.CreateEntry(this.LinkedPlotC, -1.0, false, false);
        }
        if (this.MarkerPlotB != null)
        {
            second.CreateEntry(this.MarkerPlotB, 1.0, false, false);
        }
        if (this.MarkerPlotC != null)
        {
            second.CreateEntry(this.MarkerPlotC, 1.0, false, false);
        }
        if (this.MarkerPlotD != null)
        {
            second.CreateEntry(this.MarkerPlotD, 1.0, false, false);
        }
        if (this.MarkerPlotE != null)
        {
            second.CreateEntry(this.MarkerPlotE, 1.0, false, false);
        }
        if (this.LinkedPlotD != null)
        {
            // The pair factor here is -1.0, which mirrors the negated LinkedPlotC in this combination.
            // The sign of each variant must stay in step with the LinkedPlotC factor of the combination
            // it derives from.
            this.CreateVariant(second, text + StringDecoder.GetString(994730580), null, false, false, true, (this.LinkedPlotC!, this.LinkedPlotD!, -1.0));
        }
        // Third combination. It swaps GhostLayerSeven in for GhostLayerFive, and LinkedPlotC is
        // back at +1.0.
        Annotation2 third = new Annotation2(this.Elements, this, text + StringDecoder.GetString(994730607), false, false, false, false, default(AnnotationFlags), false, false, true);
        if (this.BaseLayerOne != null)
        {
            third.CreateEntry(this.BaseLayerOne, 1.0, false, false);
        }
        if (this.BaseLayerTwo != null)
        {
            third.CreateEntry(this.BaseLayerTwo, 1.0, false, false);
        }
        if (this.BaseLayerThree != null)
        {
            third.CreateEntry(this.BaseLayerThree, 1.0, false, false);
        }
        if (this.BaseLayerFour != null)
        {
            third.CreateEntry(this.BaseLayerFour, 1.0, false, false);
        }
        if (this.GhostLayerOne != null)
        {
            third.CreateEntry(this.GhostLayerOne, 0.2, false, false);
        }
        if (this.GhostLayerTwo != null)
        {
            third.CreateEntry(this.GhostLayerTwo, 0.2, false, false);
        }
        if (this.GhostLayerThree != null)
        {
            third.CreateEntry(this.GhostLayerThree, 0.2, false, false);
        }
        if (this.GhostLayerFour != null)
        {
            third.CreateEntry(this.GhostLayerFour, 0.2, false, false);
        }
        if (this.GhostLayerSix != null)
        {
            third.CreateEntry(this.GhostLayerSix, 0.2, false, false);
        }
        // The third and fourth combinations take GhostLayerSeven at 0.2 where the first two take
        // GhostLayerFive. In every other respect, the third combination repeats the first.
        if (this.GhostLayerSeven != null)
        {
            third.CreateEntry(this.GhostLayerSeven, 0.2, false, false);
        }
        if (this.PlotSeriesA != null)
        {
            third.CreateEntry(this.PlotSeriesA, 1.0, false, false);
        }
        if (this.LinkedPlotC != null)
        {
            third.CreateEntry(this.LinkedPlotC, 1.0, false, false);
        }
        if (this.MarkerPlotB != null)
        {
            third.CreateEntry(this.MarkerPlotB, 1.0, false, false);
        }
        if (this.MarkerPlotC != null)
        {
            third.CreateEntry(this.MarkerPlotC, 1.0, false, false);
        }
        if (this.MarkerPlotD != null)
        {
            third.CreateEntry(this.MarkerPlotD, 1.0, false, false);
        }
        if (this.MarkerPlotE != null)
        {
            third.CreateEntry(this.MarkerPlotE, 1.0, false, false);
        }
        // Each variant is requested only after all entries of its base combination have been
        // added. The pair factor of +1.0 matches the LinkedPlotC factor just used for the third
        // combination.
        if (this.LinkedPlotD != null)
        {
            this.CreateVariant(third, text + StringDecoder.GetString(994730598), null, false, false, true, (this.LinkedPlotC!, this.LinkedPlotD!, 1.0));
        }
        // Fourth combination. It takes GhostLayerSeven like the third, with LinkedPlotC negated
        // like the second.
        Annotation2 fourth = new Annotation2(this.Elements, this, text + StringDecoder.GetString(994730617), false, false, false, false, default(AnnotationFlags), false, false, true);
        if (this.BaseLayerOne != null)
        {
            fourth.CreateEntry(this.BaseLayerOne, 1.0, false, false);
        }
        if (this.BaseLayerTwo != null)
        {
            fourth.CreateEntry(this.BaseLayerTwo, 1.0, false, false);
        }
        if (this.BaseLayerThree != null)
        {
            fourth.CreateEntry(this.BaseLayerThree, 1.0, false, false);
        }
        if (this.BaseLayerFour != null)
        {
            fourth.CreateEntry(this.BaseLayerFour, 1.0, false, false);
        }
        if (this.GhostLayerOne != null)
        {
            fourth.CreateEntry(this.GhostLayerOne, 0.2, false, false);
        }
        if (this.GhostLayerTwo != null)
        {
            fourth.CreateEntry(this.GhostLayerTwo, 0.2, false, false);
        }
        if (this.GhostLayerThree != null)
        {
            fourth.CreateEntry(this.GhostLayerThree, 0.2, false, false);
        }
        if (this.GhostLayerFour != null)
        {
            fourth.CreateEntry(this.GhostLayerFour, 0.2, false, false);
        }
        if (this.GhostLayerSix != null)
        {
            fourth.CreateEntry(this.GhostLayerSix, 0.2, false, false);
        }
        // With GhostLayerSeven set and GhostLayerFive not set, only the third and fourth
        // combinations get a sixth ghost entry. The first two get five.
        if (this.GhostLayerSeven != null)
        {
            fourth.CreateEntry(this.GhostLayerSeven, 0.2, false, false);
        }
        if (this.PlotSeriesA != null)
        {
            fourth.CreateEntry(this.PlotSeriesA, 1.0, false, false);
        }
        if (this.LinkedPlotC != null)
        {
            // LinkedPlotC is negated again here. The third and fourth combinations therefore form the
            // same +/- pair on LinkedPlotC as the first and second, but with GhostLayerSeven in place of
            // GhostLayerFive.
            fourth.CreateEntry(this.LinkedPlotC, -1.0, false, false);
        }
        if (this.MarkerPlotB != null)
        {
            fourth.CreateEntry(this.MarkerPlotB, 1.0, false, false);
        }
        if (this.MarkerPlotC != null)
        {
            fourth.CreateEntry(this.MarkerPlotC, 1.0, false, false);
        }
        if (this.MarkerPlotD != null)
        {
            fourth.CreateEntry(this.MarkerPlotD, 1.0, false, false);
        }
        if (this.MarkerPlotE != null)
        {
            fourth.CreateEntry(this.MarkerPlotE, 1.0, false, false);
        }
        // The pair factor of -1.0 follows the -1.0 that LinkedPlotC took in this combination. If a
        // LinkedPlotC factor above is ever changed, the matching variant factor has to change with
        // it.
        if (this.LinkedPlotD != null)
        {
            this.CreateVariant(fourth, text + StringDecoder.GetString(994730608), null, false, false, true, (this.LinkedPlotC!, this.LinkedPlotD!, -1.0));
        }
    }
    // Runs whether or not the dialog was confirmed. This one change record covers all four
    // combinations and their variants, and it comes before the refresh, as in the other two
    // commands.
    this.GetModel().RecordChange(StringDecoder.GetString(994746002));
    this.GetModel().Refresh();
}, StringDecoder.GetString(994743382), null, string.Empty)}, null, null, new NaturalOrderComparer<Annotation2>(), false);
    }
}
