/*
 * Main WPF window whose constructor loads the content declared in its XAML markup.
 */
using System.Windows;

namespace App.Controls
{
	public sealed partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();
		}
	}
}
