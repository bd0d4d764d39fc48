using System;
using System.Collections.Generic;

/// <summary>
/// The selection mode chosen in a SelectionToggleControl (SelectedItem): one SelectionKind per click.
/// </summary>
[Serializable]
internal sealed class SelectionItem : IEquatable<SelectionItem>
{
    internal SelectionItem(SelectionKind value)
    {
        Kind = value;
    }

    internal SelectionKind Kind { get; }

    public bool Equals(SelectionItem other)
    {
        return other != null && EqualityComparer<SelectionKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as SelectionItem);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
