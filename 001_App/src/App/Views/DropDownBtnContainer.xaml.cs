/*
 * User control that hosts a drop-down button and exposes it through a getter.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views
{
    /// <summary>
    /// Interaction logic for DropDownBtnContainer.xaml
    /// </summary>
    public sealed partial class DropDownBtnContainer
    {
        public DropDownBtnContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands out the XAML-named button so outside code can reach it.
        /// </summary>
        public Xceed.Wpf.Toolkit.DropDownButton GetMenuTrigger()
        {
            return MenuTrigger;
        }
    }
}
