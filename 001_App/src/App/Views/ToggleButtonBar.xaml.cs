namespace App.Views {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Controls;
    using Fluent;
    using System.Windows.Media.Media3D;
    using Dialogs;
    
    public sealed partial class ToggleButtonBar : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        private Dictionary<string, ToggleButton> toggleButtons;

        public ToggleButtonBar() {
            InitializeComponent();
            toggleButtons=new Dictionary<string, ToggleButton>();

            ButtonsPanel.Orientation=Orientation.Horizontal;
            var xTT=new ToggleButton();
            xTT.Click+=Item_Click;
            xTT.IsChecked=true;
            xTT.Header = StringDecoder.GetString(994807907);
                        xTT.Icon = StringDecoder.GetString(994807820);
                        xTT.LargeIcon = StringDecoder.GetString(994807820);
                        xTT.ToolTip = StringDecoder.GetString(994807827);
            toggleButtons[(string)xTT.Header]=xTT;
            ButtonsPanel.Children.Add(xTT);
            var xDD=new ToggleButton();
            xDD.Click+=Item_Click;
            xDD.IsChecked=true;
            xDD.Header = StringDecoder.GetString(994807856);
                        xDD.Icon = StringDecoder.GetString(994808003);
                        xDD.LargeIcon = StringDecoder.GetString(994808003);
                        xDD.ToolTip = StringDecoder.GetString(994808036);
            toggleButtons[(string)xDD.Header]=xDD;
            ButtonsPanel.Children.Add(xDD);    
        }
        internal void AddToggleButtons (IEnumerable <(string, string,string, RoutedEventHandler)> buttonInfos) {
            foreach (var info in buttonInfos)
            {
                ToggleButton xPT = new ToggleButton();
                xPT.Click += info.Item4;
                xPT.IsChecked = true;
                xPT.Header = info.Item1;
                xPT.Icon = info.Item3;
                xPT.LargeIcon = info.Item3;
                xPT.ToolTip = info.Item2;
                toggleButtons[(string)xPT.Header]= xPT;
                ButtonsPanel.Children.Add(xPT); 
            }
        }
        private void Item_Click(object sender, RoutedEventArgs e) {
           
        }
        private bool? IsToggleChecked (string header) {
            if (toggleButtons.ContainsKey(header))
                return toggleButtons[header].IsChecked;
            return false;
        }
    }
}
