using System;

/// <summary>The mode chosen in the floating menu (FloatingMenu.SelectedItem): one ItemKind per click.</summary>
[Serializable]
public sealed class SelectorItem
{
    public SelectorItem(ItemKind kind)
    {
        dje_zY6MQLXAWBZA2N6CLZRJPS_ejd = kind;
    }

    /// <summary>The chosen mode.</summary>
    public ItemKind dje_zY6MQLXAWBZA2N6CLZRJPS_ejd { get; }

}
