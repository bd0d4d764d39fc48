using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Views
{
	/// <summary>
	/// The property panel's gallery of a series' points, laid out as ButtonGalleryView lays out
	/// its rows: the list (the data context) on the left, the selected point's properties on the
	/// right with the panel's title width.
	/// </summary>
	public sealed class SeriesGalleryView : UserControl
	{
		public static readonly DependencyProperty TitleWidthProperty = DependencyProperty.Register(nameof(TitleWidth), typeof(int), typeof(SeriesGalleryView), new FrameworkPropertyMetadata(50));

		private readonly ListBox itemsList = new ListBox { MinWidth = 150 };
		private readonly PrilaFens.UI.UC_Properties propertiesView = new PrilaFens.UI.UC_Properties();

		public SeriesGalleryView()
		{
			DockPanel panel = new DockPanel();
			DockPanel.SetDock(itemsList, Dock.Left);
			panel.Children.Add(itemsList);
			panel.Children.Add(propertiesView);
			Content = panel;
			itemsList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
			propertiesView.SetBinding(PrilaFens.UI.UC_Properties.DaTitleWidthProperty, new Binding(nameof(TitleWidth)) { Source = this, Mode = BindingMode.OneWay });
			propertiesView.SetBinding(FrameworkElement.DataContextProperty, new Binding(nameof(ListBox.SelectedItem)) { Source = itemsList });
			// The first point is selected whenever the list changes, as the button gallery does.
			DataContextChanged += (sender, args) => itemsList.SelectedItem = (DataContext as IEnumerable<object>)?.FirstOrDefault();
		}

		public int TitleWidth
		{
			get => (int)GetValue(TitleWidthProperty);
			set => SetValue(TitleWidthProperty, value);
		}
	}
}
