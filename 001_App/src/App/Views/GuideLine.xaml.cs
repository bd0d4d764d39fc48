using System.Windows;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for GuideLine.xaml
    /// </summary>
    public sealed partial class GuideLineWindow : Window
    {
        /// <summary>
        /// Shows guidance in a read-only wrapping text box.
        /// </summary>
        public GuideLineWindow()
        {
            this.InitializeComponent();
        }
    }
}
