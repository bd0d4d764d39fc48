/*
 * Builds a property panel from the DataContext when that is an IPropertyEntryList, grouping
 * displayable entries into one captioned GroupBox per category, and shows a description for
 * whichever entry has focus. DataContextChanged moves a weak subscription to the list's
 * changeProperties event, and both the event and the context change run the same rebuild, which
 * clears stackPanel1 and refills it. DoPause and DoUnPause set a shared flag: while paused, each
 * rebuild only clears the panel, and unpausing rebuilds from the current DataContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dialogs;

namespace PrilaFens.UI
{
    /// <summary>
    /// Interaction logic for UC_Properties2.xaml
    /// </summary>
    public partial class UC_Properties2 : UserControl
    {





        /// <summary>
        /// The DataContextChanged hook is the only route by which the panel first gets filled,
        /// because the constructor itself builds nothing.
        /// </summary>
        public UC_Properties2()
        {
            this.InitializeComponent();

            DataContextChanged += UserControlProperties_DataContextChanged;
        }


        /// <summary>
        /// While true, every rebuild clears stackPanel1 and returns without adding anything.
        /// </summary>
        bool isPaused;
        bool isInited;

        /// <summary>
        /// The value is read only when item controls are created, and there is no change callback,
        /// so changing it later has no effect until the next rebuild.
        /// </summary>
        public static readonly DependencyProperty DaIsOnRibbonProperty =
          DependencyProperty.Register("DaIsOnRibbon", typeof(bool), typeof(UC_Properties2), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Clears the panel at once instead of waiting for the next change event.
        /// </summary>
        internal void DoPause()
        {
            this.isPaused = true;
            this.PropertyList_changeProperties(null, null);
        }

        /// <summary>
        /// Rebuilds straight away from whatever DataContext is current.
        /// </summary>
        internal void DoUnPause()
        {
            this.isPaused = false;
            PropertyList_changeProperties(null, null);
        }



        private void UserControlProperties_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Weak handlers let the panel be collected even if the old IPropertyEntryList outlives it; the old
            // subscription is removed first so one DataContext never feeds two rebuilds.
            if (e.OldValue is IPropertyEntryList oldValue)
            {
                WeakEventManager<IPropertyEntryList, ItemsChangedArgs>.RemoveHandler(oldValue, nameof(oldValue.changeProperties), this.PropertyList_changeProperties);
            }

            if (e.NewValue is IPropertyEntryList newValue)
            {
                WeakEventManager<IPropertyEntryList, ItemsChangedArgs>.AddHandler(newValue, nameof(newValue.changeProperties), this.PropertyList_changeProperties);
            }

            // Rebuild now, so a null or non-IPropertyEntryList DataContext leaves an empty panel.
            this.PropertyList_changeProperties(null, null);
        }


        /// <summary>
        /// Runs for list change events, for context changes and for pause toggles, so sender and e
        /// are never used.
        /// </summary>
        private void PropertyList_changeProperties(object sender, ItemsChangedArgs e)
        {
            if (this.isPaused)
            {
                this.stackPanel1.Children.RemoveRange(0, this.stackPanel1.Children.Count);
                return;
            }

            try
            {
                this.stackPanel1.Children.RemoveRange(0, this.stackPanel1.Children.Count);


                if (this.DataContext is IPropertyEntryList VM)
                {



                    // Maps each category name to its GroupBox, so every category gets a single
                    // box, in the order its first item appears.
                    var keyValues = new Dictionary<string, GroupBox>();


                    GroupBox constrainedWidthGroupBox = null;


                    // Only IDisplayable entries whose formatter is InputValue or Default are
                    // shown; the filter also guarantees that the cast in the foreach succeeds.
                    foreach (IDisplayable Item in VM.GetProperties().Where(i => (i is IDisplayable ui) && (ui.GetFormatter() == ButtonStyle.InputValue || ui.GetFormatter() == ButtonStyle.Default)))
                    {


                        UC_PropertyItem2 uC_PropertyItem = new UC_PropertyItem2(this.DaIsOnRibbon)
                        {
                            MinWidth = 80,
                            PropertyItem = Item
                        };

                        // Items whose DaCildControl is null are dropped: they are not added to any
                        // group and get no focus handler.
                        if (uC_PropertyItem.DaCildControl != null)
                        {
                            // A LanguageResolver entry for the descriptor overrides the item's own
                            // category.
                            var definition = LanguageResolver.FindEntry(Item.GetDescriptor(), null);

                            var categoryName = Item.GetCategory();
                            if (definition != null)
                            {
                                categoryName = definition.GetCategory();

                            }



                            // For example, items A in X, B in Y and C in X give the boxes X
                            // holding A and C, then Y holding B.
                            if (keyValues.TryGetValue(categoryName, out var groupBox))
                            {
                                (groupBox.Content as StackPanel).Children.Add(uC_PropertyItem);
                            }
                            else
                            {
                                GroupBox uC_GroupBox = new GroupBox()
                                {

                                    Background = Brushes.LightGray

                                };

                                RtlAwareLabel textBlock = new RtlAwareLabel()
                                {

                                    Foreground = Brushes.Gray

                                };

                                textBlock.SetLocalizedText(categoryName);

                                uC_GroupBox.Header = textBlock;

                                System.Windows.Controls.StackPanel stackPanel = new StackPanel()
                                {

                                    Orientation = System.Windows.Controls.Orientation.Vertical

                                };

                                uC_GroupBox.Content = stackPanel;

                                keyValues[categoryName] = uC_GroupBox;

                                stackPanel.Children.Add(uC_PropertyItem);

                                // The box for this single category is held back and not added in
                                // sequence.
                                if (categoryName == StringDecoder.GetString(994807603))
                                    constrainedWidthGroupBox = uC_GroupBox;
                                else
                                    this.stackPanel1.Children.Add(uC_GroupBox);


                            }




                            uC_PropertyItem.GotFocus += U_GotFocus;
                        }

                    };

                    // Appending it after the loop places that category below every other group.
                    if (constrainedWidthGroupBox != null)
                        this.stackPanel1.Children.Add(constrainedWidthGroupBox);


                }
            }

            catch
            {
                return;
            }
        }

        /// <summary>
        /// Fills the description area for the focused item, preferring the LanguageResolver
        /// description and falling back to the item's display name.
        /// </summary>
        private void U_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is UC_PropertyItem2 uC_PropertyItem)
            {
                var converter = LanguageResolver.FindEntry(uC_PropertyItem.propertyItemUI.GetDescriptor(), null);

                if (converter != null)
                {
                    this.txtblk_Description.Text = converter.Description;
                }
                else
                {
                    this.txtblk_Description.Text = uC_PropertyItem.PropertyItem.GetDisplayName();
                }

            }
            else
            {
                // Any sender that is not a property item clears the description.
                this.txtblk_Description.Text = string.Empty;

            }
        }


        /// <summary>
        /// CLR wrapper over DaIsOnRibbonProperty, so bindings and styles can set it.
        /// </summary>
        public bool DaIsOnRibbon
        {
            get { return (bool)GetValue(DaIsOnRibbonProperty); }
            set { SetValue(DaIsOnRibbonProperty, value); }
        }
    }





}
