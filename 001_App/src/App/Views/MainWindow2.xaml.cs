/*
 * Main WPF window whose constructor only loads its XAML-defined layout.
 */
using System.Windows;

namespace App.Views
{
    public sealed partial class MainWindow2 : Window
    {
        internal MainWindow2()
        {
            InitializeComponent();
        }
    }
}
