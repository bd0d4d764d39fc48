internal abstract partial class NamedItem
{
    /// <summary>
    /// The text a report line puts after an item's title: its label at the default scope (for a
    /// ChildItem, the labels of its children joined, as its GetLabel spells it out).
    /// </summary>
    internal string GetSummary() => GetLabel(default(Scope2));
}
