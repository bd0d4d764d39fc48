/*
 * Partial window whose constructor only loads its XAML-defined content.
 */
namespace App.Views
{
    public sealed partial class BlankWindow
    {
        public BlankWindow()
        {
            InitializeComponent();
        }
    }
}
