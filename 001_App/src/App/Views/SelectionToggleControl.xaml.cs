/*
 * Keeps four toggle controls and a two-way bindable SelectedItem in step. Clicking a toggle stores
 * a new SelectionItem of that toggle's kind, and the property setter checks the toggle that
 * matches the item's kind. Every change to the dependency property raises SelectedItemChanged
 * through the static callback. SyncToggles, subscribed in the constructor, then checks the
 * matching toggle again. This means values set by a binding, which skip the CLR setter, still
 * show.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;


namespace App.Views {
    /// <summary>
    /// Interaction logic for SelectionToggleControl.xaml
    /// </summary>
    public partial class SelectionToggleControl : UserControl {

        /// <summary>
        /// Two-way by default with PropertyChanged updates, so a bound source is written as soon as
        /// a click changes the selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(StringDecoder.GetString(994813753), typeof(object),
                typeof(SelectionToggleControl),
                new FrameworkPropertyMetadata(null, OnSelectedItemPropertyChanged)
        { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        public event PropertyChangedEventHandler SelectedItemChanged;
        public object SelectedItem {
            get => GetValue(SelectedItemProperty);
            set  {
                // A null or non-SelectionItem value leaves the toggles as they are but is still
                // stored by SetValue below. A kind outside the four cases does the same.
                if (value is SelectionItem item) {
                    switch (item.Kind) {
                        case SelectionKind.Three:
                            // Clearing first leaves only one toggle checked: going from Zero to
                            // Two unchecks ToggleZero before ToggleTwo is set.
                            ClearToggles();
                            ToggleThree.IsChecked = true;
                            break;
                        case SelectionKind.Zero:
                            ClearToggles();
                            ToggleZero.IsChecked = true;
                            break;
                        case SelectionKind.One:
                            ClearToggles();
                            ToggleOne.IsChecked = true;
                            break;
                        case SelectionKind.Two:
                            ClearToggles();
                            ToggleTwo.IsChecked = true;
                            break;
                    }
                }
                // Stored after the toggles are set, so the change callback and SyncToggles find
                // the matching toggle already checked.
                SetValue(SelectedItemProperty, value);

            }
        }


        private void ClearToggles(){
            ToggleThree.IsChecked = false;
            ToggleZero.IsChecked = false;
            ToggleOne.IsChecked = false;
            ToggleTwo.IsChecked = false;
        }

        private bool suppressUpdates;

        public bool GetSuppressUpdates() => suppressUpdates;

        public void SetSuppressUpdates(bool value) => suppressUpdates = value;

        public SelectionToggleControl() {
            InitializeComponent();
            SelectedItemChanged += SyncToggles;
        }

        /// <summary>
        /// Unlike the setter, this does not clear the other toggles; it only checks the one
        /// matching the current kind.
        /// </summary>
        private void SyncToggles(object sender, PropertyChangedEventArgs e) {
            if (SelectedItem is SelectionItem item) {
                switch (item.Kind) {
                    case SelectionKind.Three:
                        ToggleThree.IsChecked = true;
                        break;
                    case SelectionKind.Zero:
                        ToggleZero.IsChecked = true;
                        break;
                    case SelectionKind.One:
                        ToggleOne.IsChecked = true;
                        break;
                    case SelectionKind.Two:
                        ToggleTwo.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs for each value change, whether it comes from the setter or from a binding.
        /// </summary>
        private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = d as SelectionToggleControl;
            control.SelectedItemChanged?.Invoke(control, new PropertyChangedEventArgs(StringDecoder.GetString(994813753)));
        }

        /// <summary>
        /// Goes through the setter, so the toggles update there and the new item reaches any
        /// two-way binding.
        /// </summary>
        private void OnThreeClick(object sender, RoutedEventArgs e) {
            SelectedItem = new SelectionItem(SelectionKind.Three);
        }

        private void OnZeroClick(object sender, RoutedEventArgs e) {
            SelectedItem = new SelectionItem(SelectionKind.Zero);

        }

        private void OnOneClick(object sender, RoutedEventArgs e) {
            SelectedItem = new SelectionItem(SelectionKind.One);
        }

        private void OnTwoClick(object sender, RoutedEventArgs e) {
            SelectedItem = new SelectionItem(SelectionKind.Two);
        }
    }
}
