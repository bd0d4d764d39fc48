/*
 * A window that fills two lists from a ListSource when constructed and closes itself when
 * OnCloseClick runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Scene
{
	public sealed partial class ItemListWindow : Window
	{
		public ItemListWindow(ListSource source)
		{
			// Must run first, because it creates LeftList and RightList before their item sources
			// are set.
			InitializeComponent();
			LeftList.ItemsSource = source.kkh();
			RightList.ItemsSource = source.kki();
		}

		private void OnCloseClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
