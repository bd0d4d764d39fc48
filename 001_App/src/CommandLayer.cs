/*
 * An abstract layer that holds a tracked list of command descriptors and shows it as one result
 * set. That result set carries a single item command, which passes the chosen items to the
 * subclass's ExecuteCommand. Subclasses supply that method, and the layer reports the result set
 * as its only command group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal abstract class CommandLayer : DimensionLayer
{
    internal readonly TrackedList<CommandDescriptor> commands;

    /// <summary>
    /// Runs when the result set's single item command is invoked, and receives the chosen items as
    /// an untyped IEnumerable.
    /// </summary>
    protected abstract void ExecuteCommand(IEnumerable items);

    internal CommandLayer(ModelDocument document, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(document, command, name, hosts)
    {
        // The list is bound to this layer with the comparer from GetComparer. The field is
        // readonly, so later code changes the list's contents rather than replacing the list.
        commands = new TrackedList<CommandDescriptor>(this, true, GetComparer());
    }

    /// <summary>
    /// The empty body means overrides have no effect on this layer; the dictionary is left
    /// untouched.
    /// </summary>
    protected override void ApplyOverrides(Dictionary<object, OverrideEntry> overrides)
    {
    }

    public SortedObservableList<CommandDescriptor> BuildResultSet()
    {
        // Wraps the commands list with ColumnCaptions and one ItemCommand whose action is
        // ExecuteCommand. Invoking that command therefore routes the selected items to the
        // subclass.
        return SortedObservableList<CommandDescriptor>.GetOrCreate(
            new CalcerDescriptor(
                new ResourceKey((byte)1, StringDecoder.GetString(994691734)),
                StringDecoder.GetString(994692427),
                StringDecoder.GetString(994692427),
                StringDecoder.GetString(994818859),
                null),
            commands,
            true,
            ColumnCaptions,
            false,
            false,
            default(ViewMode),
            new ItemCommand[]
            {
                new ItemCommand(
                    new CalcerDescriptor(
                        new ResourceKey((byte)20, StringDecoder.GetString(994692434)),
                        StringDecoder.GetString(994692359),
                        string.Empty,
                        string.Empty,
                        null),
                    new Action<IEnumerable>(ExecuteCommand),
                    StringDecoder.GetString(994774351),
                    null,
                    string.Empty)
            },
            null,
            null,
            null,
            false);
    }

    internal override IEnumerable<IEnumerable<CommandDescriptor>> GetCommandGroups()
    {
        // Exactly one group is returned, and it is the result set that BuildResultSet produces on
        // each call.
        return new SortedObservableList<CommandDescriptor>[] { BuildResultSet() };
    }
}
