using System.Collections.Generic;

/// <summary>Members of the child-item commands that their callers name and their file does not hold.</summary>
internal abstract partial class CommandBase
{
    // The choices a row offers from this command's child items (ProfileKey.ListLiteral: GetListTool().CreateGroup();
    // Annotation.PropertyChildren: GetChildTemplates().AsOptions()): the command's own list of them (BuildQuery), the list
    // titled 994745018 as those rows are.
    internal SortedObservableList<ChildItem2> CreateGroup() => BuildQuery();
    internal SortedObservableList<ChildItem2> AsOptions() => BuildQuery();
    // The same list under the names the element rows call (NodeMerger, EntityRelation, ITagged, IPlaceholder:
    // Materialize): BuildQuery is virtual so each command supplies its own, as these rows expect.
    internal SortedObservableList<ChildItem2> Materialize() => BuildQuery();

    /// <summary>The child items themselves (the records BuildQuery lists).</summary>
    internal new IEnumerable<ChildItem2> GetChildren() => records;
}
