/*
 * Read-only panel that lists section properties in group boxes, built from the items assigned to
 * ItemsSource. Only the first non-null assignment builds the panel, and later changes are ignored.
 * Each item becomes one line with its name, value and description, and more than 17 items add a
 * note box at the end.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Activation {

	public sealed partial class SectionPropertiesView : UserControl {

		public SectionPropertiesView() {
			InitializeComponent();

			ItemsSourceChanged += UC_SectionProperties_ItemsSourceChanged;
		}
		public static readonly DependencyProperty ItemsSourceProperty
			= DependencyProperty.Register("ItemsSource", typeof(System.Collections.Generic.IEnumerable<object>), typeof(SectionPropertiesView),
			new FrameworkPropertyMetadata(default(System.Collections.Generic.IEnumerable<object>), (b, e) => {
				var item = b as SectionPropertiesView;
				item.ItemsSourceChanged?.Invoke(item, new PropertyChangedEventArgs(nameof(ItemsSource)));
			}));

		public IEnumerable<object> ItemsSource {
			get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public event PropertyChangedEventHandler ItemsSourceChanged;

		private void UC_SectionProperties_ItemsSourceChanged(object sender, PropertyChangedEventArgs e) {
			if (ItemsSource != null) {
				DisgualifiedPropertiesUpdate();
			}
		}

		bool isFirstTimeSetup = true;
		private void DisgualifiedPropertiesUpdate() {
			// The flag turns false on the first build, so assigning ItemsSource again leaves the
			// first contents on screen.
			if (isFirstTimeSetup) {
				isFirstTimeSetup = false;
			}
			else {
				return;
			}

			ItemsPanel.Children.Clear();

			// Items are read as SectionItem, and the groups keep the order in which each
			// PropertyGroup first appears.
			var groups = (ItemsSource as IEnumerable<SectionItem>).GroupBy(x => x.PropertyGroup);

			NumberFormatInfo nfi = (NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
			foreach (var group in groups) {
				var gb = new GroupBox();
				ItemsPanel.Children.Add(gb);
				gb.Header = group.Key;

				var groupStack = new StackPanel();
				gb.Content = groupStack;
				foreach (var item in group) {
					var textBlock = new TextBlock();
					// Invariant format with at most four decimals and no trailing zeros:
					// 1234.56789 gives 1234.5679, and 2.0 gives 2.
					textBlock.Text = $"{item.Name} = {item.Value.ToString("0.####", nfi)} {item.Description}";
					// Tag keeps the source item, so code holding the line can read the item back
					// from it.
					textBlock.Tag = item;
					groupStack.Children.Add(textBlock);
				}
			}
			// All items are counted, not groups: 18 items in any number of groups show the note,
			// 17 do not.
			if ((ItemsSource as IEnumerable<SectionItem>).Count() > 17)
			{
				var gb = new GroupBox();
				ItemsPanel.Children.Add(gb);
				gb.Header = "Note:";

				var groupStack = new StackPanel();
				gb.Content = groupStack;
				var textBlock = new TextBlock();
				textBlock.Text =
					$"Sometimes some Section Properties can't be displayed because of APIs limitations. If you need one of the disqualified properties, you should create your own intended section of the desired type and then add it to ETABS using the API (reference documentation).";
				textBlock.TextWrapping = TextWrapping.Wrap;
				groupStack.Children.Add(textBlock);
			}
		}
	}
}
