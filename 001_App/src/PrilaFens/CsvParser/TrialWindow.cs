/*
 * A WPF window whose constructor loads its markup-defined controls, with a click handler wired for
 * reading a file.
 */
using System.Windows;

namespace PrilaFens.CsvParser
{
    public sealed partial class TrialWindow : Window
    {
        internal TrialWindow()
        {
            //
            // Required to initialize variables
            //
            InitializeComponent();
        }

        private void ReadFileClick(object sender, RoutedEventArgs e)
        {

        }
    }
}
