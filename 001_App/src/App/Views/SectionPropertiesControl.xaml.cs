/*
 * Renders a read-only list of named values, one GroupBox per group key with one text line per
 * item. Setting ItemsSource raises ItemsSourceChanged through the dependency property callback,
 * and the control's own handler builds the content the first time a non-null source arrives. Later
 * source changes do not rebuild it, because _built stays true once set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    public sealed partial class SectionPropertiesControl : UserControl
    {
        /// <summary>
        /// Set on the first build and never cleared, so the content reflects only the first
        /// non-null source.
        /// </summary>
        private bool _built;

        public SectionPropertiesControl()
        {
            InitializeComponent();
            ItemsSourceChanged += UC_SectionProperties_ItemsSourceChanged;
        }

        /// <summary>
        /// The change callback forwards every change to the ItemsSourceChanged event, which the
        /// constructor hooks.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(StringDecoder.GetString(994805341), typeof(IEnumerable<object>), typeof(SectionPropertiesControl), new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        private void UC_SectionProperties_ItemsSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ItemsSource != null)
            {
                BuildContent();
            }
        }

        private void BuildContent()
        {
            if (_built)
            {
                return;
            }
            _built = true;

            ContentPanel.Children.Clear();

            var items = ItemsSource as IEnumerable<NamedItem2>;
            // GroupBy keeps groups in the order each key first appears, and items within a group
            // in source order.
            IEnumerable<IGrouping<string, NamedItem2>> groups = items.GroupBy(item => item.GetGroup());
            // A cloned invariant number format keeps the decimal separator independent of the
            // user's locale.
            var format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();

            foreach (IGrouping<string, NamedItem2> group in groups)
            {
                var groupBox = new GroupBox();
                ContentPanel.Children.Add(groupBox);
                groupBox.Header = group.Key;

                var panel = new StackPanel();
                groupBox.Content = panel;

                foreach (NamedItem2 item in group)
                {
                    var text = new TextBlock();
                    // Each line is the name, a separator, the value formatted with the invariant
                    // format, another separator, then the unit; the item itself is kept in Tag.
                    text.Text = item.GetName() + StringDecoder.GetString(994807546) + item.GetValue().ToString(StringDecoder.GetString(994815396), format) + StringDecoder.GetString(994823963) + item.GetUnit();
                    text.Tag = item;
                    panel.Children.Add(text);
                }
            }

            // Counts items across all groups, so for example 18 items spread over three groups
            // still appends the extra note box after the groups.
            if (items.Count() > 17)
            {
                var noteBox = new GroupBox();
                ContentPanel.Children.Add(noteBox);
                noteBox.Header = StringDecoder.GetString(994807438);

                var notePanel = new StackPanel();
                noteBox.Content = notePanel;

                var note = new TextBlock();
                note.Text = StringDecoder.GetString(994807455);
                note.TextWrapping = TextWrapping.Wrap;
                notePanel.Children.Add(note);
            }
        }

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public event PropertyChangedEventHandler ItemsSourceChanged;

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SectionPropertiesControl;
            control.ItemsSourceChanged?.Invoke(control, new PropertyChangedEventArgs(StringDecoder.GetString(994805341)));
        }
    }
}
