/*
 * WPF user control that builds its content in InitializeComponent and hands its Xceed
 * DropDownButton, held in DropDownTrigger, to callers through GetDropDownTrigger.
 */
#pragma warning disable 1591

namespace App.Controls {
    
    
    /// <summary>
    /// DropDownButtonHost
    /// </summary>
    public sealed partial class DropDownButtonHost : System.Windows.Controls.UserControl {

        public DropDownButtonHost() {
            this.InitializeComponent();
        }
        
        public Xceed.Wpf.Toolkit.DropDownButton GetDropDownTrigger() {
            return this.DropDownTrigger;
        }
    }
}

#pragma warning restore 1591
