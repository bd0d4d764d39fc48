/*
 * Provides a drop-down control holding a list box, with two dependency properties. DaSource fills
 * the list through its change callback. Setting DaList through the CLR setter also selects the
 * matching list entries, and every change of DaList raises DaListChanged. The setter only adds
 * selections and never clears them.
 */
#pragma warning disable

using System.Linq;

namespace Activation
{
    public sealed class MultiSelectDropDown :
        global::System.Windows.Controls.UserControl,
        global::System.Windows.Markup
        .IComponentConnector {
        internal Xceed.Wpf.Toolkit.DropDownButton SelectionDropDown;
        internal System.Windows.Controls.ListBox OptionsList;
        private bool contentLoaded;

        public MultiSelectDropDown() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Registered with a null default and OnDaListChanged as its change callback. It uses the
        /// same decoded name that the change event reports.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty
        DaListProperty = global::System.Windows.DependencyProperty.Register(
            Strings.dhu(763021004), typeof(global::System.Collections.Generic
            .IEnumerable<object>),
            typeof(MultiSelectDropDown),
            new global::System.Windows.FrameworkPropertyMetadata(null,
            new global::System.Windows.PropertyChangedCallback(OnDaListChanged)));

        public static readonly global::System.Windows.DependencyProperty DaSourceProperty =
            global::System.Windows.DependencyProperty.Register(Strings.dhu(763021055),
            typeof(global::System.Collections.Generic.IEnumerable<object>),
            typeof(MultiSelectDropDown),
            new global::System.Windows.FrameworkPropertyMetadata(null,
            new global::System.Windows.PropertyChangedCallback(OnDaSourceChanged)));

        public global::System.Collections.Generic.IEnumerable<object> DaList {
            get => (global::System.Collections.Generic.IEnumerable<object>)this
                .GetValue(MultiSelectDropDown.DaListProperty);

            // Only this setter syncs the selection. A binding or a direct SetValue changes the
            // value and raises DaListChanged, but it selects nothing.
            set {
                this.SetValue(MultiSelectDropDown
                    .DaListProperty, value);

                foreach (object item
                    in this.OptionsList.Items) {
                    // Throws if value is null.
                    global::System.Windows.Controls.ListBoxItem listBoxItem =
                        item as global::System.Windows.Controls.ListBoxItem;
                    if (listBoxItem != null) {
                        // A ListBoxItem entry is matched by its Content and gets IsSelected set. A
                        // plain data item is matched by itself and added to SelectedItems only if
                        // absent, so setting the same list twice adds no duplicates.
                        if (value.Contains(listBoxItem.Content)) {
                            listBoxItem.IsSelected = true;
                        }
                    } else if (value.Contains(item) &&
                        !this.OptionsList.SelectedItems.Contains(item)) {
                        this.OptionsList.SelectedItems.Add(item);
                    }
                }
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler
            DaListChanged;

        /// <summary>
        /// Runs on every change of DaList, whatever set it, and raises the event with the control
        /// as sender.
        /// </summary>
        private static void OnDaListChanged(global::System.Windows.DependencyObject d,
            global::System.Windows.DependencyPropertyChangedEventArgs args) {
            MultiSelectDropDown control = d as
                MultiSelectDropDown;

            if (control.DaListChanged != null) {
                control.DaListChanged
                    (control, new
                    System.ComponentModel.PropertyChangedEventArgs(Strings.dhu(763021004)));
            }
        }

        /// <summary>
        /// Replaces the list's ItemsSource with the new value, so a null value leaves the list
        /// empty.
        /// </summary>
        private static void OnDaSourceChanged(global::System.Windows.DependencyObject d,
            global::System.Windows.DependencyPropertyChangedEventArgs args) {
            MultiSelectDropDown control = (MultiSelectDropDown)d;
            control.OptionsList.ItemsSource =
                (global::System.Collections.Generic.IEnumerable<object>)args.NewValue;
        }

        public System.Collections.Generic.IEnumerable<object> DaSource {
            get => (global::System.Collections.Generic.IEnumerable<object>)this
                .GetValue(MultiSelectDropDown.DaSourceProperty);

            set {
                this.SetValue(MultiSelectDropDown
                    .DaSourceProperty, value);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks",
            "4.0.0.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }

            this.contentLoaded = true;

            global::System.Uri resourceLocator = new global::System.Uri(Strings.dhu(763021032),
                global::System.UriKind.Relative);

            global::System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks",
            "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsable(global::System
            .ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId,
            object target) {
            // Id 1 is the drop-down button and id 2 is the list that DaSource and DaList work on.
            // Any other id only sets contentLoaded.
            switch (connectionId) {
            case 1: {
                    this.SelectionDropDown = target as Xceed.Wpf.Toolkit.DropDownButton;
                    return;
                }
            case 2: {
                    this.OptionsList = target as System.Windows.Controls.ListBox;
                }
                return;
            default:
                this.contentLoaded = true;
                return;
            }
        }
    }
}
