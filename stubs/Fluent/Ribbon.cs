// Stand-in for the ribbon itself of the Fluent.Ribbon control library (Ribbon, RibbonTabItem, RibbonGroupBox),
// which no registry serves here: plain WPF tab and items controls. A tab holds its groups (XAML puts several
// groups in one tab) in an items control that is the tab's content. The quick access toolbar is only a list of
// the elements put on it (key and value are the element; nothing is shown).
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Fluent
{
    public class Ribbon : TabControl
    {
        private readonly Dictionary<UIElement, UIElement> quickAccessElements = new Dictionary<UIElement, UIElement>();

        public void AddToQuickAccessToolBar(UIElement element)
        {
            if (!quickAccessElements.ContainsKey(element))
            {
                quickAccessElements.Add(element, element);
            }
        }

        public void RemoveFromQuickAccessToolBar(UIElement element) => quickAccessElements.Remove(element);

        // The elements on the quick access toolbar, under the name 001_App calls (WinMain.QuickAccessAndRefresh).
        public IDictionary<UIElement, UIElement> xqi() => quickAccessElements;

        // The elements whose ids the main window writes at closing (WinMain.RecentFilesAndClosing) and puts back on the quick access
        // toolbar at start (WinMain.QuickAccessAndRefresh): in this stand-in, the quick access toolbar's elements.
        public IDictionary<UIElement, UIElement> PopupViewsByTabs() => quickAccessElements;
    }

    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        private readonly ItemsControl groups = new ItemsControl();

        public RibbonTabItem()
        {
            Content = groups;
        }

        public ItemCollection Groups => groups.Items;
    }

    public class RibbonGroupBox : HeaderedItemsControl
    {
    }
}
