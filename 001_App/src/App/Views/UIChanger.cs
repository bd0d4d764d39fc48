/*
 * Holds static layout choices for the UI that all switch on one private flag, _isDarkMode, which
 * IsCompact exposes. Ribbon size definitions, a margin-like string and four labels each pick one
 * of two StringDecoder strings depending on that flag. An instance also carries SharedVisibility,
 * which raises PropertyChanged so bindings update when it is set.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Timers;
using Microsoft.Win32;
using System.Management;
using System.Windows;

namespace App.Views
{
    public sealed class UIChanger : INotifyPropertyChanged
    {
        private static Boolean _isDarkMode = false;

        /// <summary>
        /// Computed once, when the type initializes, from the value _isDarkMode has at that moment.
        /// InverseCompactVisibility reads this field, not the flag.
        /// </summary>
        public static Visibility visibilityA = _isDarkMode ? Visibility.Collapsed : Visibility.Visible;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Instance property meant for binding. Its setter always raises PropertyChanged, even when
        /// the value is unchanged, and its backing field SharedVisibility1 starts as Collapsed.
        /// </summary>
        public Visibility SharedVisibility
        {
            get { return SharedVisibility1; }
            set
            {
                SharedVisibility1 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SharedVisibility"));
            }
        }
        private System.Windows.Visibility SharedVisibility1 = System.Windows.Visibility.Collapsed;



        public static System.Windows.Visibility InverseCompactVisibility
        {
            get { return (visibilityA == System.Windows.Visibility.Collapsed) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; }
        }

        //Fluent Visual
        public static string LayoutName { get { return ((_isDarkMode == true) ? "0,3,3,0" : "0,-1,3,0"); } }
        /// <summary>
        /// Returns a string where a Fluent size definition is expected, so the conversion from
        /// string to RibbonControlSizeDefinition does the parsing.
        /// Element_iconOnly_ControlSizeDefinition1 returns the same pair of strings.
        /// </summary>
        public static Fluent.RibbonControlSizeDefinition GetSizeDefinition()
        {
            return _isDarkMode ? StringDecoder.GetString(994810051) : StringDecoder.GetString(994809913);
        }
        public static Fluent.RibbonControlSizeDefinition Element_iconOnly_ControlSizeDefinition1
        {
            get { return _isDarkMode ? StringDecoder.GetString(994810051) : StringDecoder.GetString(994809913); }
        }
        public static Fluent.RibbonControlSizeDefinition LargeSizeDefinition
        {
            get { return _isDarkMode ? StringDecoder.GetString(994810051) : StringDecoder.GetString(994810051); }
        }
        public static Fluent.RibbonControlSizeDefinition AlternateSizeDefinition
        {
            get { return _isDarkMode ? StringDecoder.GetString(994810086) : StringDecoder.GetString(994810051); }
        }

        /// <summary>
        /// All four label getters below branch on this single flag.
        /// </summary>
        internal static bool IsCompact()
        {
            return _isDarkMode;
        }

        internal static string GetFirstLabel()
        {
            return IsCompact() ? StringDecoder.GetString(994810012) : StringDecoder.GetString(994809992);
        }

        internal static string GetSecondLabel()
        {
            return IsCompact() ? StringDecoder.GetString(994817674) : StringDecoder.GetString(994817777);
        }

        internal static string GetThirdLabel()
        {
            return IsCompact() ? StringDecoder.GetString(994810044) : StringDecoder.GetString(994810001);
        }

        internal static string GetFourthLabel()
        {
            return IsCompact() ? StringDecoder.GetString(994810732) : StringDecoder.GetString(994810699);
        }
    }
}
