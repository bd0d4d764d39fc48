/*
 * Dialog that shows three text values and a note and lets the user choose a color from a fixed
 * palette, starting at fontColor. The constructor fills the fields and builds the palette. The two
 * button handlers record whether the user confirmed and then close the window, and callers read
 * that result through Dialogs.AUDD.IsAccepted once it has closed.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Security.Cryptography;
using System.Windows.Markup;
using System.Collections.ObjectModel;

using MessageBox = System.Windows.MessageBox;
using Xceed.Wpf.Toolkit;

using Window = System.Windows.Window;
using Clipboard = System.Windows.Clipboard;
using TextBox = System.Windows.Controls.TextBox;

using Brushes = System.Windows.Media.Brushes;
using System.Windows.Threading;
using System.Numerics;
using ListBox = System.Windows.Controls.ListBox;
using ListBoxItem = System.Windows.Controls.ListBoxItem;



namespace App.Views
{
    /// <summary>
    /// Interaction logic for EditorWindow_test.xaml
    /// </summary>
    public sealed partial class ColorPickerWindow : Window, Dialogs.AUDD
    {
        internal ColorPickerWindow(String title, String shortDesc, String value, System.Windows.Media.Color fontColor, string noteInsideExpander)
        {
            InitializeComponent();


            this.titleBlock.Text = noteInsideExpander;
            this.primaryTextBox.Text = title;
            this.secondaryTextBox.Text = shortDesc;
            this.tertiaryTextBox.Text = value;


            colorPicker.AvailableColorsSortingMode = ColorSortingMode.HueSaturationBrightness;
            ObservableCollection<ColorItem> _cccItems = new ObservableCollection<ColorItem>();
            // Steps of 83 give channel values 0, 83, 166 and 249, since the next step, 332, is
            // past 256. That makes a palette of 4 × 4 × 4 = 64 colors, each named by its own
            // numbers, such as 83,0,249.
            for (int i = 0; i <= 256; i += 83)
            {
                for (int j = 0; j <= 256; j += 83)
                {
                    for (int k = 0; k <= 256; k += 83)
                    {
                        _cccItems.Add(new ColorItem(System.Windows.Media.Color.FromRgb(
                            (byte)(i >= 256 ? 255 : i), (byte)(j >= 256 ? 255 : j), (byte)(k >= 256 ? 255 : k))
                            , (i).ToString()+","+(j).ToString()+","+(k).ToString()));
                    }
                }
            }
            colorPicker.AvailableColors = _cccItems;



            // Starts at the caller's font color, which need not be one of the 64 palette entries.
            this.colorPicker.SelectedColor = fontColor;
        }

        Boolean Dialogs.AUDD.IsAccepted()
        {
            return isConfirmed;
        }
        /// <summary>
        /// Stays false unless the confirm button is clicked, so closing the window any other way
        /// counts as not accepted.
        /// </summary>
        internal Boolean isConfirmed = false;
        private void button_Click_4(object sender, RoutedEventArgs e)
        {
            isConfirmed = true;
            this.Close();
        }

        /// <summary>
        /// Cancel clears the flag before closing, so a dialog reused after a confirm still reports
        /// not accepted.
        /// </summary>
        private void button_Click_3(object sender, RoutedEventArgs e)
        {
            isConfirmed = false;
            this.Close();
        }
    }
}
