using System.Windows.Controls;
using System.Windows;

namespace App.Scenarios
{
    /// <summary>
    /// Interaction logic for TemplateWay.xaml
    /// </summary>
    public sealed partial class PlaceholderView : UserControl
    {
        /// <summary>
        /// Empty control with no behaviour of its own.
        /// </summary>
        public PlaceholderView()
        {
            InitializeComponent();
        }
    }
}
