// Stand-in for the multi-selection lists of Xceed.Wpf.Toolkit (Primitives.Selector, CheckComboBox), which no
// registry serves here: plain WPF items controls; SelectedItemsOverride holds the list bound to it, nothing more.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemsOverrideProperty =
            DependencyProperty.Register(nameof(SelectedItemsOverride), typeof(IList), typeof(Selector), new FrameworkPropertyMetadata(null));

        public IList SelectedItemsOverride { get => (IList)GetValue(SelectedItemsOverrideProperty); set => SetValue(SelectedItemsOverrideProperty, value); }
    }
}

namespace Xceed.Wpf.Toolkit
{
    public class CheckComboBox : Primitives.Selector
    {
    }
}
