/*
 * Abstract base for annotation layers that keep a list of CommandDescriptor items and show them
 * through an ID filter list whose one extra command, inverting the selection, is routed to the
 * subclass's ApplyItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal abstract class SheetBase : DimensionLayer
{
    internal readonly CalcerList<CommandDescriptor>
        Descriptors;

    /// <summary>
    /// Subclasses receive the items from the inverse-selection command and decide how to apply
    /// them.
    /// </summary>
    protected abstract void ApplyItems(IEnumerable items);

    internal SheetBase(CalcerNode owner,
        AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
        Descriptors = new CalcerList<CommandDescriptor>(this, true,
            GetContext());
    }

    protected override void FillProperties(Dictionary<object, Dialogs.IPropertyItem> properties)
    {
        base.FillProperties(properties);
    }

    /// <summary>
    /// Passes Descriptors and CaseTextSource to SortedObservableList.GetOrCreate along with the
    /// filter descriptor and the single ItemCommand bound to ApplyItems.
    /// </summary>
    public SortedObservableList<CommandDescriptor> BuildElements()
    {
        return SortedObservableList<CommandDescriptor>.GetOrCreate(
            new CalcerDescriptor(new ResourceKey(1, "filter"), "ID filter",
                "ID filter", "Select objects to display", null),
            Descriptors, true, CaseTextSource, false, false, default(ViewMode), new[]
            {
                new ItemCommand(new CalcerDescriptor(new ResourceKey(20, "inverseSelection"),
                        "Show Unselected Objects", string.Empty, string.Empty, null), ApplyItems, "Invert selection",
                    null, string.Empty)
            }, null, null, null, false);
    }

    /// <summary>
    /// Exposes that filter list as the only command group.
    /// </summary>
    internal override IEnumerable<IEnumerable<CommandDescriptor>> GetCommandGroups()
    {
        return new[] { BuildElements() };
    }
}
