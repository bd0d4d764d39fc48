/*
 * A ribbon button whose caption and tooltip come from a lookup keyed by an ItemKey built from the
 * stat byte and the ItemText string. Setting ItemText builds the key and resolves details through
 * LanguageResolver.FindEntry. On Loaded, the button builds fallback details from its current
 * Header and ToolTip, attaches an ItemContextMenu, reruns the lookup, and keeps the fallback when
 * nothing is found. ApplyDetails overwrites the caption, tooltip and stored details.
 */
using Fluent;

namespace App.Scenarios {
    internal sealed class ItemButton : Fluent.Button, IItemButton
    {
        private ItemKey nstr;
        private ItemDetails morphcode;
        /// <summary>
        /// Stays 4 throughout, so it is the first part of every key this button builds.
        /// </summary>
        private byte stat = 4;
        public ItemButton()
        {
            Loaded += ItemButton_Loaded;
        }

        public ItemKey GetItemKey()
        {
            return nstr;
        }

        public ItemDetails GetItemDetails()
        {
            return morphcode;
        }
        public void SetItemDetails(ItemDetails e)
        {
            this.morphcode = e;
        }

        /// <summary>
        /// Explicit ElementRef members forward to the public accessors.
        /// </summary>
        ResourceKey ElementRef.GetCurrentEntry() => GetItemKey();
        CalcerDescriptor ElementRef.GetCurrentInfo() => GetItemDetails();
        CalcerDescriptor ElementRef.GetItemInfo() => GetItemDetails();
        void ElementRef.SetItemInfo(CalcerDescriptor info) => SetItemDetails(info);
        public string ItemText
        {
            // Returns the key's id as text, or empty when no key exists yet.
            get { if (nstr != null) { return nstr.GetId().ToString(); } return string.Empty; }
            set
            {
                nstr = new ItemKey(this.stat, value);
                morphcode = LanguageResolver.FindEntry(nstr, (object)this as ElementRef);
                if (morphcode != null)
                {
                    this.Header = morphcode.Title;
                    // An empty description clears the tooltip rather than showing an empty one.
                    if (morphcode.Description != string.Empty) this.ToolTip = morphcode.Description;
                    else this.ToolTip = null;
                }
            }
        }

        private void ItemButton_Loaded(object e, System.Windows.RoutedEventArgs p)
        {
            nstr = new ItemKey(this.stat, this.ItemText);
            if (this.morphcode == null) this.morphcode = new ItemDetails(nstr, this.Header != null ? this.Header.ToString() : string.Empty, this.ToolTip != null ? this.ToolTip.ToString() : string.Empty, string.Empty,default);
            if (!(this.ContextMenu is ItemContextMenu))
            {
                ItemContextMenu ff = new ItemContextMenu(this.morphcode, this);
                this.ContextMenu = ff;
            }
            ItemDetails fallbackDetails = this.morphcode;
            // Reassigning ItemText reruns the setter's lookup. Because the setter sets morphcode
            // to null when nothing is found, the next line restores the fallback; the Header is
            // then left as it was.
            this.ItemText = this.ItemText;
            if (this.morphcode == null) this.morphcode = fallbackDetails;
        }

        /// <summary>
        /// Reads nstr before checking anything, so the key must already be set by ItemText or
        /// Loaded.
        /// </summary>
        public void ApplyDetails(ItemDetails e)
        {
            var po = nstr.GetId().ToString();
            if (e != null)
            {
                this.Header = e.Title;
                this.ToolTip = e.Description;
                this.morphcode = e;
                System.Windows.Media.Brush brush = App.Views.BrushProvider.ToBrush(e.GetDefaultValue());
                // Compares string forms, so a transparent default keeps the current Foreground
                // instead of hiding the text.
                if (brush != null && brush.ToString() != System.Windows.Media.Brushes.Transparent.ToString())
                {
                    Foreground = brush;
                }
            }
        }
    }

}
