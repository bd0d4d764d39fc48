using Dialogs;

/// <summary>
/// A property row that stands for another row's value (Inner): the property panel unwraps it
/// and edits the inner value with a combo box when the inner value is a node without children.
/// Its key is the inner row's key.
/// </summary>
internal sealed class WrappedPropertyItem : IPropertyItem
{
    internal WrappedPropertyItem(IPropertyItemValue inner)
    {
        Inner = inner;
    }

    /// <summary>The wrapped row's value.</summary>
    internal IPropertyItemValue Inner { get; }

    public object Key => Inner?.Key;
}
