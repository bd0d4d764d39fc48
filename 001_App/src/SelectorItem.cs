using System;

/// <summary>The mode chosen in the floating menu (FloatingMenu.SelectedItem): one ItemKind per click.</summary>
[Serializable]
public sealed class SelectorItem
{
    public SelectorItem(ItemKind kind)
    {
        Kind = kind;
    }

    /// <summary>The chosen mode.</summary>
    public ItemKind Kind { get; }

}
