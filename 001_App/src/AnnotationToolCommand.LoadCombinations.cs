/*
 * Builds the collections behind three menus of this command: a merged view over Blocks and
 * braceRows, a sorted list over BuildingStore, and a sorted list over braceRows. The column and
 * brace menus mirror each other. Each has commands that add an empty entry, add an entry from the
 * selected items, clear every entry, fill a ladder from dialog values, and run further handlers.
 * Each handler defined in this file changes its collection and then calls GetHistory().AddEntry
 * followed by Commit, so each of these menu actions ends as one recorded history step. Where the
 * brace code and the column code both build Annotation2 objects or ladders, the brace code passes
 * true in the flag slot where the column code passes false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using App.Views;
using PrilaFens;

internal sealed partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Joins Blocks and braceRows into one MergedCollection, in that array order, so both sources
    /// show in one menu. Items are read through the shared DelegateCache.Instance.ReadDetailKeyAlt
    /// delegate.
    /// </summary>
    public MergedCollection<ModelItem> BuildFrameMenu()
    {
        var descriptor = new CalcerDescriptor(
            new ResourceKey(1, StringDecoder.GetString(994745678)),
            StringDecoder.GetString(994745699),
            StringDecoder.GetString(994745699),
            StringDecoder.GetString(994818859),
            null);

        return MergedCollection<ModelItem>.Create(
            descriptor,
            true,
            CaseTextSource,
            false,
            null,
            DelegateCache.Instance.ReadDetailKeyAlt,
            null,
            new IEnumerable<ModelItem>[] { Blocks, braceRows });
    }

    /// <summary>
    /// Backs the column menu with BuildingStore. Entries are ordered by NaturalOrderComparer, and
    /// the commands below are passed in array order.
    /// </summary>
    public SortedObservableList<Annotation2> BuildColumnMenu()
    {
        var descriptor = new CalcerDescriptor(
            new ResourceKey(1, StringDecoder.GetString(994745714)),
            StringDecoder.GetString(994745639),
            StringDecoder.GetString(994745639),
            StringDecoder.GetString(994818859),
            null);

        // Every command here pairs a descriptor, whose ResourceKey has 20 as its first argument,
        // with a handler that takes the current items as an IEnumerable.
        var commands = new ItemCommand[]
        {
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994745807)), StringDecoder.GetString(994745824), string.Empty, string.Empty, null),
                (IEnumerable b) =>
                {
                    // MakeUniqueName is called with BuildingStore and a base string, with 1 as its
                    // numeric argument.
                    string name = MakeUniqueName(BuildingStore, StringDecoder.GetString(994797241), 1, false, true, string.Empty);
                    // The new Annotation2 is not assigned to anything, so any link to
                    // BuildingStore comes only through its constructor arguments.
                    new Annotation2(BuildingStore, this, name, false, false, false, false, AnnotationFlags.None, false, false, false);
                    GetHistory().AddEntry(StringDecoder.GetString(994746002));
                    GetHistory().Commit();
                },
                StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994745743)), StringDecoder.GetString(994745760), string.Empty, string.Empty, null),
                (IEnumerable b) =>
                {
                    // The annotation is created lazily, on the first item only. A selection of
                    // three items therefore yields one Annotation2 with three entries, each with
                    // weight 1.0.
                    Annotation2 annotation = null;
                    // A null argument skips the loop, and so does an empty sequence, and in both
                    // cases no annotation is made.
                    if (b != null)
                    {
                        foreach (ModelItem item in b)
                        {
                            if (annotation == null)
                            {
                                string name = MakeUniqueName(BuildingStore, StringDecoder.GetString(994745900), 1, false, true, string.Empty);
                                annotation = new Annotation2(BuildingStore, this, name, false, false, false, false, AnnotationFlags.FromSelection, false, false, false);
                            }
                            annotation.CreateEntry(item, 1d, false, false);
                        }
                    }
                    // A null annotation here means nothing was selected, and the user sees a
                    // message box instead. The history entry below is still added and committed in
                    // that case.
                    if (annotation == null)
                    {
                        MessageBox.Show(StringDecoder.GetString(994745889), StringDecoder.GetString(994759729), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    GetHistory().AddEntry(StringDecoder.GetString(994746102));
                    GetHistory().Commit();
                },
                StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994745421)), StringDecoder.GetString(994745446), string.Empty, string.Empty, null),
                (IEnumerable b) =>
                {
                    // ToArray takes a snapshot first, so RemoveValue never changes the sequence
                    // while the loop is enumerating it.
                    foreach (Annotation2 annotation in BuildingStore.ToArray())
                    {
                        BuildingStore.RemoveValue(annotation);
                    }
                    GetHistory().AddEntry(StringDecoder.GetString(994746039));
                    GetHistory().Commit();
                },
                StringDecoder.GetString(994835995), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994745365)), StringDecoder.GetString(994745550), string.Empty, string.Empty, null),
                (IEnumerable b) =>
                {
                    // Passing false as the second argument selects the plain ladder variant.
                    // EditBraceParameters passes true and builds a cross ladder instead.
                    var dialog = new LabelDialog(StringDecoder.GetString(994730325), false);
                    dialog.Owner = WinMain.winMainThis.GetToppestDialog();
                    // ShowDialog is modal, so the values below are read only after the user closes
                    // the dialog.
                    dialog.ShowDialog();
                    // If the dialog is cancelled, no ladder is built, but the history entry is
                    // still added and committed.
                    if (dialog.IsAccepted())
                    {
                        double start = dialog.GetStart();
                        double end = dialog.GetEnd();
                        double step = dialog.GetStep();
                        double width = dialog.GetWidth();
                        bool alternate = dialog.GetAlternate();
                        // BuildLadder takes step before start and end, so the order of these
                        // arguments differs from the order in which they are read.
                        BuildLadder(BuildingStore, false, dialog.GetLabel(), step, start, end, width, alternate);
                    }
                    GetHistory().AddEntry(StringDecoder.GetString(994746002));
                    GetHistory().Commit();
                },
                StringDecoder.GetString(994743382), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994745533)), StringDecoder.GetString(994746198), string.Empty, string.Empty, null),
                ShowLabelDialog,
                StringDecoder.GetString(994743382), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994746151)), StringDecoder.GetString(994746328), string.Empty, string.Empty, null),
                ApplyDialogValues,
                StringDecoder.GetString(994743382), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994746277)), StringDecoder.GetString(994745950), string.Empty, string.Empty, null),
                EnableBuildings,
                StringDecoder.GetString(994745881), null, string.Empty)
        };

        // Target is BuildingStore. This passes the column commands, the CaseTextSource and
        // ViewMode.Default.
        return SortedObservableList<Annotation2>.GetOrCreate(
            descriptor,
            BuildingStore,
            true,
            CaseTextSource,
            false,
            false,
            ViewMode.Default,
            commands,
            null,
            null,
            new NaturalOrderComparer<Annotation2>(),
            false);
    }

    /// <summary>
    /// Same layout as BuildColumnMenu, but over braceRows, with six commands, most of them wired to
    /// named handlers in this file.
    /// </summary>
    public SortedObservableList<Annotation2> BuildBraceMenu()
    {
        var descriptor = new CalcerDescriptor(
            new ResourceKey(1, StringDecoder.GetString(994730345)),
            StringDecoder.GetString(994730242),
            StringDecoder.GetString(994730242),
            StringDecoder.GetString(994818859),
            null);

        // The descriptor titles reuse several string ids from the column commands; only the
        // resource keys differ.
        var commands = new ItemCommand[]
        {
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730273)), StringDecoder.GetString(994745824), string.Empty, string.Empty, null),
                AddBraceEntry,
                StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730458)), StringDecoder.GetString(994745760), string.Empty, string.Empty, null),
                ReportColumnRows,
                StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730383)), StringDecoder.GetString(994745446), string.Empty, string.Empty, null),
                ClearBraceRows,
                StringDecoder.GetString(994835995), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730400)), StringDecoder.GetString(994730069), string.Empty, string.Empty, null),
                (IEnumerable b) =>
                {
                    var dialog = new LabelDialog(StringDecoder.GetString(994730325), false);
                    dialog.Owner = WinMain.winMainThis.GetToppestDialog();
                    dialog.ShowDialog();
                    if (dialog.IsAccepted())
                    {
                        double start = dialog.GetStart();
                        double end = dialog.GetEnd();
                        double step = dialog.GetStep();
                        double width = dialog.GetWidth();
                        bool alternate = dialog.GetAlternate();
                        // The true flag is what separates this brace ladder from the column
                        // ladder, which passes false for the same slot.
                        BuildLadder(braceRows, true, dialog.GetLabel(), step, start, end, width, alternate);
                    }
                    // Brace actions record a different history string from the matching column
                    // actions.
                    GetHistory().AddEntry(StringDecoder.GetString(994730207));
                    GetHistory().Commit();
                },
                StringDecoder.GetString(994743382), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994730026)), StringDecoder.GetString(994746328), string.Empty, string.Empty, null),
                EditBraceParameters,
                StringDecoder.GetString(994743382), null, string.Empty),
            new ItemCommand(
                new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994746277)), StringDecoder.GetString(994745950), string.Empty, string.Empty, null),
                EnableBuildings,
                StringDecoder.GetString(994745881), null, string.Empty)
        };

        // Identical to the column list apart from the braceRows source and the brace command set.
        return SortedObservableList<Annotation2>.GetOrCreate(
            descriptor,
            braceRows,
            true,
            CaseTextSource,
            false,
            false,
            ViewMode.Default,
            commands,
            null,
            null,
            new NaturalOrderComparer<Annotation2>(),
            false);
    }

    /// <summary>
    /// Mirrors the column menu's selection handler, but stores into braceRows and passes true as
    /// the ninth constructor argument. A null or empty selection still shows the message and still
    /// commits history.
    /// </summary>
    private void ReportColumnRows(IEnumerable b)
    {
        Annotation2 annotation = null;
        if (b != null)
        {
            foreach (ModelItem item in b)
            {
                if (annotation == null)
                {
                    // The unique name is scoped to braceRows, so these names do not depend on
                    // BuildingStore.
                    string name = MakeUniqueName(braceRows, StringDecoder.GetString(994745900), 1, false, true, string.Empty);
                    annotation = new Annotation2(braceRows, this, name, false, false, false, false, AnnotationFlags.FromSelection, true, false, false);
                }
                annotation.CreateEntry(item, 1d, false, false);
            }
        }
        if (annotation == null)
        {
            MessageBox.Show(StringDecoder.GetString(994745889), StringDecoder.GetString(994759729), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        GetHistory().AddEntry(StringDecoder.GetString(994746102));
        GetHistory().Commit();
    }

    /// <summary>
    /// Adds one empty Annotation2, using AnnotationFlags.None rather than FromSelection, and
    /// ignores its argument.
    /// </summary>
    private void AddBraceEntry(IEnumerable b)
    {
        string name = MakeUniqueName(braceRows, StringDecoder.GetString(994797241), 1, false, true, string.Empty);
        new Annotation2(braceRows, this, name, false, false, false, false, AnnotationFlags.None, true, false, false);
        GetHistory().AddEntry(StringDecoder.GetString(994730207));
        GetHistory().Commit();
    }

    /// <summary>
    /// Snapshot first, for the same reason as in the column clear handler: removing items while
    /// enumerating braceRows directly would change the live sequence mid-loop.
    /// </summary>
    private void ClearBraceRows(IEnumerable b)
    {
        foreach (Annotation2 annotation in braceRows.ToArray())
        {
            braceRows.RemoveValue(annotation);
        }
        GetHistory().AddEntry(StringDecoder.GetString(994730239));
        GetHistory().Commit();
    }

    /// <summary>
    /// Unlike the ladder lambdas, this opens the dialog with true as its second argument and a
    /// different title id, and then calls BuildCrossLadder. Cancelling skips the build but still
    /// commits a history step.
    /// </summary>
    private void EditBraceParameters(IEnumerable b)
    {
        var dialog = new LabelDialog(StringDecoder.GetString(994730136), true);
        dialog.Owner = WinMain.winMainThis.GetToppestDialog();
        dialog.ShowDialog();
        if (dialog.IsAccepted())
        {
            double start = dialog.GetStart();
            double end = dialog.GetEnd();
            double step = dialog.GetStep();
            double width = dialog.GetWidth();
            bool alternate = dialog.GetAlternate();
            // Arguments follow the BuildLadder order: target, flag, label, step, start, end,
            // width, alternate.
            BuildCrossLadder(braceRows, true, dialog.GetLabel(), step, start, end, width, alternate);
        }
        GetHistory().AddEntry(StringDecoder.GetString(994730207));
        GetHistory().Commit();
    }
}
