using System;
using System.Windows.Media;

namespace Activation
{
    /// <summary>
    /// An entry a ListItemControl shows: its resource id and text (the context menu it gets is
    /// made from them and its colour), and the action its info and edit buttons run (true for
    /// info, false for edit), given the entry itself.
    /// </summary>
    internal sealed class ItemViewModel
    {
        internal ItemViewModel(ResourceKey iid, string text, Color color, Action<bool, ItemViewModel> buttonAction)
        {
            IID = iid;
            Text = text;
            Color = color;
            ButtonAction = buttonAction;
        }

        internal ResourceKey IID { get; }

        public string Text { get; }

        public Color Color { get; }

        internal Action<bool, ItemViewModel> ButtonAction { get; }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
