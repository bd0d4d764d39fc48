/*
 * Renders a read-only list of grouped entries. Setting ItemsSource runs a static
 * dependency-property callback, which raises ItemsSourceChanged, and the panel's own handler then
 * builds one GroupBox per ahvv() key with a text line per entry. The build runs only once per
 * control, so later ItemsSource values are ignored. A trailing note that advises the horizontal
 * scroll bar is added when more than 17 entries are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    /// <summary> Interaction logic for UC_SectionProperties.xaml </summary>
    public sealed partial class SectionPropertiesPanel : UserControl
    {
        public event PropertyChangedEventHandler ItemsSourceChanged;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(SectionPropertiesPanel), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));
        public IEnumerable<object> ItemsSource { get => (IEnumerable<object>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        private bool isBuilt;

        public SectionPropertiesPanel()
        {
            InitializeComponent();
            ItemsSourceChanged += UC_SectionProperties_ItemsSourceChanged;
        }

        /// <summary>
        /// The callback is static, so it recovers the instance from d before raising the instance
        /// event.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SectionPropertiesPanel;
            control.ItemsSourceChanged?.Invoke(control, new PropertyChangedEventArgs("ItemsSource"));
        }

        private void UC_SectionProperties_ItemsSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null value neither builds nor clears what is already shown.
            if (ItemsSource != null)
            {
                BuildSections();
            }
        }

        private void BuildSections()
        {
            // After the first non-null ItemsSource has been built, later assignments leave the
            // existing sections in place.
            if (isBuilt)
            {
                return;
            }
            isBuilt = true;
            sectionsPanel.Children.Clear();

            // The value is read as a sequence of NamedItem; if the sequence is of another type the
            // as-cast gives null and GroupBy throws.
            var groups = ItemsSource as IEnumerable<NamedItem>;
            foreach (var group in groups.GroupBy(x => x.ahvv()))
            {
                var groupbox = new GroupBox();
                sectionsPanel.Children.Add(groupbox);
                groupbox.Header = group.Key;
                var panel = new StackPanel();
                groupbox.Content = panel;

                foreach (var item in group)
                {
                    var txt = new TextBlock();
                    // Each line joins three values with ==> separators. The number is formatted
                    // with the invariant culture in scientific form with up to six decimals, so
                    // 12345.678 becomes 1.234568E+04.
                    txt.Text = item.ahvw() + "   ==>   " + item.ahvy().ToString("0.######E+00", System.Globalization.CultureInfo.InvariantCulture) + "   ==>   " + item.ahvz();
                    txt.Tag = item;
                    panel.Children.Add(txt);
                }
            }

            // Counts entries, not groups, by enumerating the source a second time; with 18 entries
            // the note is appended after every group box.
            if (groups.Count() > 17)
            {
                var groupbox = new GroupBox();
                sectionsPanel.Children.Add(groupbox);
                groupbox.Header = "Note";
                var panel = new StackPanel();
                groupbox.Content = panel;
                var txt = new TextBlock();
                txt.Text = "WARNING: Lots of properties are selected. To see data use horizontal scroll bar instead of the mouse scroll wheel to swipe and look at values";
                txt.TextWrapping = TextWrapping.Wrap;
                panel.Children.Add(txt);

            }
        }
    }
}
