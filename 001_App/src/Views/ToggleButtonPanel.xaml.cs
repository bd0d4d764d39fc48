/*
 * A horizontal strip of Fluent toggle buttons that all start checked. The constructor adds two
 * fixed buttons whose labels, icons and tooltips come from ResourceStrings. AddToggles appends one
 * button for each tuple and wires in the caller's click handler. Each button is also recorded in
 * toggles under its header text.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed partial class ToggleButtonPanel : UserControl
    {
        /// <summary>
        /// Keyed by header text. A later button with the same header replaces the dictionary entry,
        /// but the earlier button stays in the panel, so both are shown.
        /// </summary>
        private Dictionary<string, Fluent.ToggleButton> toggles;

        public ToggleButtonPanel()
        {
            this.InitializeComponent();
            toggles = new Dictionary<string, Fluent.ToggleButton>();
            this.buttonPanel.Orientation = Orientation.Horizontal;
            Fluent.ToggleButton toggleButton1 = new();
            toggleButton1.Click += ni_call_Click;
            toggleButton1.IsChecked = true;
            toggleButton1.Header = ResourceStrings.Get(-684933785);
            // The same resource is used for Icon and LargeIcon, so both sizes show the same image.
            toggleButton1.Icon = ResourceStrings.Get(-684933742);
            toggleButton1.LargeIcon = ResourceStrings.Get(-684933742);
            toggleButton1.ToolTip = ResourceStrings.Get(-684933705);
            // Header was just set from a string, so the cast succeeds.
            toggles[(string)toggleButton1.Header] = toggleButton1;
            this.buttonPanel.Children.Add(toggleButton1);

            Fluent.ToggleButton toggleButton2 = new();
            toggleButton2.Click += ni_call_Click;
            toggleButton2.IsChecked = true;
            toggleButton2.Header = ResourceStrings.Get(-684933674);
            toggleButton2.Icon = ResourceStrings.Get(-684933689);
            toggleButton2.LargeIcon = ResourceStrings.Get(-684933689);
            toggleButton2.ToolTip = ResourceStrings.Get(-684933654);
            toggles[(string)toggleButton2.Header] = toggleButton2;
            this.buttonPanel.Children.Add(toggleButton2);



        }

        internal void AddToggles(IEnumerable<(string Name, string ToolTip, string Icon, RoutedEventHandler Click)> names)
        {
            // The order of names sets the left-to-right order of the new buttons, after the two
            // fixed ones.
            foreach ((string Name, string ToolTip, string Icon, RoutedEventHandler Click) in names)
            {
                Fluent.ToggleButton toggleButton = new();
                // The click handler comes from the caller, unlike the fixed buttons, which share
                // ni_call_Click.
                toggleButton.Click += Click;
                toggleButton.IsChecked = true;
                toggleButton.Header = Name;
                toggleButton.Icon = Icon;
                toggleButton.LargeIcon = Icon;
                toggleButton.ToolTip = ToolTip;
                toggles[(string)toggleButton.Header] = toggleButton;
                this.buttonPanel.Children.Add(toggleButton);
            }


        }
        private void ni_call_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
