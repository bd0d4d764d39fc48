/*
 * Keeps two lists of CommandDescriptor, a primary and a secondary, for subclasses to fill. The
 * lists are created in the constructor and shown through two list views. Each view carries one
 * ItemCommand that calls the subclass's matching Load method. GetSectionLists returns both views,
 * primary first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[Serializable]
internal abstract class DualSectionLayer : DimensionLayer
{
    /// <summary>
    /// Both lists are readonly and created in the constructor, so they are never null after
    /// construction.
    /// </summary>
    internal readonly CalcerList<CommandDescriptor> PrimarySections;
    internal readonly CalcerList<CommandDescriptor> SecondarySections;

    /// <summary>
    /// Subclasses supply these loaders; each is passed as a delegate to the ItemCommand of the
    /// matching list view.
    /// </summary>
    protected abstract void LoadPrimarySections(IEnumerable items);

    protected abstract void LoadSecondarySections(IEnumerable items);

    internal DualSectionLayer(
        CalcerNode                   b,
        AnnotationToolCommand        e,
        string                       i,
        params Dialogs.ICalcerHost[] m) : base(b, e, i, m)
    {
        PrimarySections = new CalcerList<CommandDescriptor>(this, true, GetContext());
        SecondarySections = new CalcerList<CommandDescriptor>(this, true, GetContext());
    }

    /// <summary>
    /// Adds no descriptors of its own and only defers to the base.
    /// </summary>
    protected override void BuildDescriptors(Dictionary<Object, Dialogs.IPropertyItem> dict)
    {
        base.BuildDescriptors(dict);
    }

    /// <summary>
    /// Built over PrimarySections, with one item command whose action is LoadPrimarySections.
    /// </summary>
    public SortedObservableList<CommandDescriptor>? CreatePrimaryList()
    {
        return SortedObservableList<CommandDescriptor>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994674325)), StringDecoder.GetString(994675022), StringDecoder.GetString(994675022), StringDecoder.GetString(994818859), null), PrimarySections, true, CaseTextSource, false, false, ViewMode.SnapDefaultLeft, new[] { new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994675024)), StringDecoder.GetString(994692359), string.Empty, string.Empty, null), LoadPrimarySections, StringDecoder.GetString(994774351), null, string.Empty) }, null, null, null, false);
    }

    /// <summary>
    /// Same as the primary list, but built over SecondarySections with LoadSecondarySections as its
    /// action.
    /// </summary>
    public SortedObservableList<CommandDescriptor>? CreateSecondaryList()
    {
        return SortedObservableList<CommandDescriptor>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994674949)), StringDecoder.GetString(994675006), StringDecoder.GetString(994675006), StringDecoder.GetString(994818859), null), SecondarySections, true, CaseTextSource, false, false, ViewMode.SnapDefaultLeft, new[] { new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994675164)), StringDecoder.GetString(994692359), string.Empty, string.Empty, null), LoadSecondarySections, StringDecoder.GetString(994774351), null, string.Empty) }, null, null, null, false);
    }

    /// <summary>
    /// Builds both views anew on each call and returns them in a two-element array, primary first.
    /// </summary>
    [SpecialName]
    internal override IEnumerable<IEnumerable<CommandDescriptor>?> GetSectionLists()
    {
        return new SortedObservableList<CommandDescriptor>?[] { CreatePrimaryList(), CreateSecondaryList() };
    }
}
