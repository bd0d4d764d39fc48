/*
 * Ribbon tab that takes its header, tooltip and foreground from a TabViewModel looked up by id.
 * Setting TabId builds a TabModel and asks LanguageResolver for the matching view model. OnLoaded
 * rebuilds the model, creates a fallback view model from the XAML header and tooltip, attaches an
 * ItemContextMenu and then repeats the lookup. SetTabViewModel applies a given view model
 * directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Scenarios
{
    internal sealed class RibbonPageTab : Fluent.RibbonTabItem, IItemButton
    {
        private TabModel tabModel;
        private TabViewModel tabViewModel;
        /// <summary>
        /// Kind value passed to every TabModel this tab builds.
        /// </summary>
        private byte keyKind = 5;

        public RibbonPageTab()
        {
            Loaded += OnLoaded;
        }

        public TabModel GetTabModel()
        {
            return tabModel;
        }

        public TabViewModel GetTabViewModel()
        {
            return tabViewModel;
        }

        public void StoreTabViewModel(TabViewModel e)
        {
            tabViewModel = e;
        }

        /// <summary>
        /// The explicit ElementRef members forward to the tab's own getters and store, so code
        /// holding the tab as an ElementRef sees the same model state.
        /// </summary>
        ResourceKey ElementRef.GetCurrentEntry() => GetTabModel();
        CalcerDescriptor ElementRef.GetCurrentInfo() => GetTabViewModel();
        CalcerDescriptor ElementRef.GetItemInfo() => GetTabViewModel();
        void ElementRef.SetItemInfo(CalcerDescriptor info) => StoreTabViewModel(info);

        public string TabId
        {
            get
            {
                return tabModel.GetId().ToString();
            }
            set
            {
                tabModel = new TabModel(keyKind, value);
                tabViewModel = LanguageResolver.FindEntry(tabModel, (object)this as ElementRef);

                if (tabViewModel != null)
                {
                    Header = tabViewModel.Title;
                    // An empty description becomes a null tooltip, so no empty tooltip pops up.
                    if (tabViewModel.Description != string.Empty)
                    {
                        ToolTip = tabViewModel.Description;
                    }
                    else
                    {
                        ToolTip = null;
                    }
                }
            }
        }


        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            tabModel = new TabModel(keyKind, TabId);
            if (tabViewModel == null)
            {
                tabViewModel = new TabViewModel(tabModel, Header != null ? Header.ToString() : string.Empty, ToolTip != null ? ToolTip.ToString() : string.Empty, string.Empty, null);
            }
            if (!(ContextMenu is ItemContextMenu))
            {
                ItemContextMenu contextMenu = new ItemContextMenu(GetTabViewModel(), this);
                ContextMenu = contextMenu;
            }

            // The TabId round trip below overwrites tabViewModel, possibly with null; keeping the
            // fallback leaves the tab with a view model when no entry is found.
            TabViewModel fallbackViewModel = tabViewModel;
            TabId = TabId;
            if (tabViewModel == null)
            {
                tabViewModel = fallbackViewModel;
            }
        }

        public void SetTabViewModel(TabViewModel e)
        {
            if (e != null)
            {
                Header = e.Title;
                ToolTip = e.Description;
                tabViewModel = e;

                (bool, byte, byte, byte, byte)? color = e.GetDefaultValue();
                // The default value is converted to a brush; Foreground only changes when that
                // brush is non-null and not Transparent, otherwise the current color stays.
                System.Windows.Media.Brush brush = App.Views.BrushProvider.ToBrush(color);
                if (brush != null && brush.ToString() != System.Windows.Media.Brushes.Transparent.ToString()) //because some tools return Transparent
                {
                    Foreground = brush;
                }
            }
        }
    }
}
