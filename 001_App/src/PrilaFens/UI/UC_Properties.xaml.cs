/*
 * Builds a property editor from an IPropertyEntryList placed in DataContext. It keeps only
 * IDisplayable entries whose formatter is Small or Large and wraps each in a UC_PropertyItem.
 * Items go into stackPanel1, or into stackPanel2 when their descriptor id is in
 * WinMain.hiddenFields. In PropertyHorizental mode items are grouped by category in GroupBoxes.
 * Every rebuild clears both panels first and runs again whenever the list raises its change event,
 * the DataContext changes, or pausing is toggled. The title column width is shared with every item
 * through the DaTitleWidth binding and is kept in step with the splitter and control size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Dialogs;

namespace PrilaFens.UI
{
    /// <summary>
    /// Interaction logic for UC_Properties.xaml
    /// </summary>
    public partial class UC_Properties : UserControl
    {
        /// <summary>
        /// isPaused turns every rebuild into a plain clear. isInited becomes true once the column
        /// ratio has been set from DaTitleWidth or the splitter has been touched; after that, size
        /// changes copy the column width back instead.
        /// </summary>
        bool isPaused = false, isInited = false;
        public UC_Properties()
        {
            InitializeComponent();
            this.DataContextChanged += UserControlProperties_DataContextChanged;
        }
        /// <summary>
        /// Read once per rebuild and passed to each UC_PropertyItem constructor; there is no change
        /// callback, so a new value only shows after the next rebuild.
        /// </summary>
        public static readonly DependencyProperty DaIsOnRibbonProperty =
            DependencyProperty.Register(StringDecoder.GetString(994807578), typeof(bool), typeof(UC_Properties), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defaults to 50; the callback raises DaTitleWidthChanged, and each built item binds one
        /// way to this value.
        /// </summary>
        public static readonly DependencyProperty DaTitleWidthProperty =
            DependencyProperty.Register(StringDecoder.GetString(994815508), typeof(int), typeof(UC_Properties), new FrameworkPropertyMetadata(50, OnDaTitleWidthPropertyChanged));

        internal void DoPause()
        {
            this.isPaused = true;
            // Rebuilding while paused empties both panels and adds nothing.
            PropertyList_changeProperties(null, null);
        }
        internal void DoUnPause()
        {
            this.isPaused = false;
            // Rebuilds the panels from the current DataContext now that pausing is off.
            PropertyList_changeProperties(null, null);
        }

        /// <summary>
        /// No change callback; the layout tweaks live in the CLR setter, which WPF bindings and
        /// styles bypass because they call SetValue directly.
        /// </summary>
        public static readonly DependencyProperty DaArrangeCaseProperty =
            DependencyProperty.Register(StringDecoder.GetString(994807591), typeof(ArrangeCase), typeof(UC_Properties), new FrameworkPropertyMetadata(ArrangeCase.PropertyHorizental));
        private void UserControlProperties_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Weak handlers keep the list's event from holding the control alive; the old list is
            // detached before the new one is attached, so only the current list triggers rebuilds.
            if (e.OldValue is IPropertyEntryList oldPL)
                WeakEventManager<IPropertyEntryList, ItemsChangedArgs>.RemoveHandler(oldPL, StringDecoder.GetString(994827531), PropertyList_changeProperties);
            if (e.NewValue is IPropertyEntryList newPL)
                WeakEventManager<IPropertyEntryList, ItemsChangedArgs>.AddHandler(newPL, StringDecoder.GetString(994827531), PropertyList_changeProperties);
            PropertyList_changeProperties(null, null);

            if (isInited)
            {
                // Once widths are initialised, republishes the title width from the column so the
                // newly built items pick it up.
                DaTitleWidth = (int)colW.ActualWidth - 7;
            }
        }
        void PropertyList_changeProperties(object sender, ItemsChangedArgs e)
        {
            if (isPaused)
            {
                stackPanel1.Children.RemoveRange(0, stackPanel1.Children.Count);
                stackPanel2.Children.RemoveRange(0, stackPanel2.Children.Count);
                return;
            }
            try
            {
                stackPanel1.Children.RemoveRange(0, stackPanel1.Children.Count);
                stackPanel2.Children.RemoveRange(0, stackPanel2.Children.Count);
                if (this.DataContext is IPropertyEntryList propertyList)
                {
                    // Reassigning the same value runs the setter's visual changes and then returns
                    // early, so border, margin and orientation match the mode before items are
                    // added.
                    this.DaArrangeCase = this.DaArrangeCase;
                    var gboxShown = new Dictionary<string, GroupBox>();
                    // gbox is switched per item between the shown and hidden dictionaries, so each
                    // panel has its own category groups.
                    var gbox = gboxShown;
                    CalcerDescriptor ex;
                    var gboxHidden = new Dictionary<string, GroupBox>();

                    GroupBox titleGroupBox = null;
                    var isOnRibbon = DaIsOnRibbon;
                    var arrangeCase = DaArrangeCase;
                    // ToArray takes a snapshot, so a change to the list during the loop does not
                    // disturb the enumeration.
                    foreach (IDisplayable p in propertyList.GetProperties().Where(d => d is IDisplayable ui && (ui.GetFormatter() == ButtonStyle.Small || ui.GetFormatter() == ButtonStyle.Large)).ToArray())
                    {
                        var item = new UC_PropertyItem(isOnRibbon) { ArrangeCase = arrangeCase, MinWidth = 80, PropertyItem = p };
                        // An item without a child control is dropped: it is not added, bound or
                        // hooked to focus.
                        if (item.DaCildControl != null)
                        {
                            ex = LanguageResolver.FindEntry(p.GetDescriptor(), null);
                            var isHiden = WinMain.hiddenFields.Contains(p.GetDescriptor().GetId());
                            gbox = isHiden ? gboxHidden : gboxShown;
                            var contentPnl = isHiden ? stackPanel2 : stackPanel1;

                            var desc = p.GetCategory();
                            // A category from the language entry replaces the property's own
                            // category and decides the grouping key.
                            if (ex != null) desc = ex.GetCategory();

                            if (this.DaArrangeCase == ArrangeCase.PropertyHorizental)
                            {
                                if (gbox.TryGetValue(desc, out GroupBox group))
                                {
                                    ((StackPanel)group.Content).Children.Add(item);
                                }
                                else
                                {
                                    var header = new RtlAwareLabel() { Foreground = Brushes.Gray };
                                    header.SetLocalizedText(desc);
                                    var groupPnl = new StackPanel() { Orientation = Orientation.Vertical };
                                    group = new GroupBox()
                                    {
                                        Background = Brushes.LightGray,
                                        Header = header,
                                        Content = groupPnl
                                    };
                                    gbox[desc] = group;
                                    groupPnl.Children.Add(item);
                                    // The shown group with this category is held back and added to
                                    // stackPanel1 after the loop, so it follows the other shown
                                    // groups. If several are created, only the last one is kept.
                                    if (!isHiden && desc == StringDecoder.GetString(994807603))
                                        titleGroupBox = group;
                                    else
                                        contentPnl.Children.Add(group);
                                }
                            }
                            else
                            {
                                // In non-horizontal modes items are added directly with no
                                // grouping, and the splitter is hidden.
                                contentPnl.Children.Add(item);
                                splitter1.Visibility = Visibility.Hidden;
                            }

                            // Recomputed for every item, so the expander shows exactly when the
                            // hidden panel holds at least one child.
                            if (stackPanel2.Children.Count > 0)
                                expn.Visibility = Visibility.Visible;
                            else
                                expn.Visibility = Visibility.Hidden;

                            // The binding path is the same string used to register
                            // DaTitleWidthProperty, so each item follows this control's
                            // DaTitleWidth.
                            item.SetBinding(UC_PropertyItem.DaTitleWidthProperty, new Binding(StringDecoder.GetString(994815508))
                            {
                                Source = this,
                                Mode = System.Windows.Data.BindingMode.OneWay
                            });
                            // Focusing an item shows its description in the text block below.
                            item.GotFocus += U_GotFocus;
                        }
                    }
                    // Adding it after the loop puts the held-back group after every other shown
                    // group.
                    if (titleGroupBox != null)
                        stackPanel1.Children.Add(titleGroupBox);
                }
                else
                {
                    // With no property list, both panels stay empty, so this always hides the
                    // expander.
                    if (stackPanel2.Children.Count > 0)
                        expn.Visibility = Visibility.Visible;
                    else
                        expn.Visibility = Visibility.Hidden;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Builds an item the same way the rebuild loop does and returns it paired with its
        /// property.
        /// </summary>
        private (IDisplayable p, UC_PropertyItem u) BuildU(IDisplayable p, bool isOnRibbon, ArrangeCase arrangeCase)
        {
            var item = new UC_PropertyItem(isOnRibbon) { ArrangeCase = arrangeCase, MinWidth = 80, PropertyItem = p };
            return (p, item);
        }
        private void U_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is UC_PropertyItem item)
            {
                // Prefers the language entry's description; if there is none, the property's
                // display name is shown instead.
                var ex = LanguageResolver.FindEntry(item.propertyItemUI.GetDescriptor(), null);
                if (ex != null)
                    txtblk_Description.Text = ex.Description;
                else
                    txtblk_Description.Text = item.PropertyItem.GetDisplayName();
            }
            else
            {
                txtblk_Description.Text = string.Empty;
            }
        }

        public bool DaIsOnRibbon
        {
            get { return (bool)GetValue(DaIsOnRibbonProperty); }
            set
            {
                SetValue(DaIsOnRibbonProperty, value);
            }
        }
        public int DaTitleWidth
        {
            get { return (int)GetValue(DaTitleWidthProperty); }
            set
            {
                SetValue(DaTitleWidthProperty, value);
            }
        }
        public event PropertyChangedEventHandler DaTitleWidthChanged;
        /// <summary>
        /// Forwards each change of DaTitleWidth as a PropertyChanged-style event whose name is the
        /// registration string.
        /// </summary>
        private static void OnDaTitleWidthPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {            
            var owner = dependencyObject as UC_Properties;
            if (owner.DaTitleWidthChanged != null)
                owner.DaTitleWidthChanged(owner, new PropertyChangedEventArgs(StringDecoder.GetString(994815508)));

        }
        /// <summary>
        /// Visual changes are applied before the equality check, so assigning the current value
        /// still reapplies them; Command gets a horizontal, borderless layout with no description,
        /// and every other mode gets the same vertical, bordered one.
        /// </summary>
        public ArrangeCase DaArrangeCase
        {
            get { return (ArrangeCase)GetValue(DaArrangeCaseProperty); }
            set 
            {
                if (value == ArrangeCase.Command)
                {
                    txtblk_Description.Visibility = Visibility.Collapsed;
                    stackPanel1.Orientation = Orientation.Horizontal;
                    borderMain.BorderThickness = new Thickness(0);
                    borderMain.Margin = new Thickness(0);
                    borderDescription.BorderThickness = new Thickness(0);
                    borderDescription.Margin = new Thickness(0);
                }
                else if (value == ArrangeCase.PropertyHorizental)
                {
                    txtblk_Description.Visibility = Visibility.Visible;
                    stackPanel1.Orientation = Orientation.Vertical;
                    borderMain.BorderThickness = new Thickness(1);
                    borderMain.Margin = new Thickness(1);
                    borderDescription.BorderThickness = new Thickness(1);
                    borderDescription.Margin = new Thickness(1);
                }
                else
                {
                    txtblk_Description.Visibility = Visibility.Visible;
                    stackPanel1.Orientation = Orientation.Vertical;
                    borderMain.BorderThickness = new Thickness(1);
                    borderMain.Margin = new Thickness(1);
                    borderDescription.BorderThickness = new Thickness(1);
                    borderDescription.Margin = new Thickness(1);
                }
                if (value == (ArrangeCase)GetValue(DaArrangeCaseProperty))
                    return;
                SetValue(DaArrangeCaseProperty, value);
            }
        }

        /// <summary>
        /// Ending a drag fixes the title width at the column's width minus 7 and returns the
        /// splitter to a transparent background.
        /// </summary>
        private void splitter1_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            isInited = true;
            DaTitleWidth = (int)colW.ActualWidth - 7;
            splitter1.Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Any splitter interaction marks widths as initialised, so later size changes track the
        /// column rather than recompute the ratio.
        /// </summary>
        private void splitter1_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            isInited = true;
            splitter1.Background = new SolidColorBrush(Colors.LightGray);
        }

        /// <summary>
        /// Keeps DaTitleWidth in step with the column throughout the drag, so bound items resize
        /// live.
        /// </summary>
        private void splitter1_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            isInited = true;

            DaTitleWidth = (int)colW.ActualWidth - 7;
        }

        /// <summary>
        /// The first usable resize turns DaTitleWidth into a star ratio; later resizes copy the
        /// column width back into DaTitleWidth.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!isInited)
            {
                if (grid1.ActualWidth > 7 && DaTitleWidth > 0)
                {
                    // Set before the range check, so an out-of-range ratio is not tried again and
                    // the next resize reads the column instead.
                    isInited = true;
                    var allWidth = grid1.ActualWidth - 5;
                    var percentTitle = (allWidth - DaTitleWidth - 7) / allWidth;
                    // Reduces to (T+7)/(A-T-7). With a grid width of 405 and T=50: A=400,
                    // percentTitle=343/400=0.8575, percentValue=57/343≈0.166, so the first column
                    // gets about 57 of the 400 star-shared pixels.
                    var percentValue = (allWidth - percentTitle * allWidth) / allWidth / percentTitle;

                    // Rejects ratios where the title would fill nearly all the width or almost
                    // none; a negative or infinite value from A-T-7 ≤ 0 also fails this test.
                    if (percentValue > 0.001 && percentValue < 20)
                    {
                        colW.Width = new GridLength(percentValue, GridUnitType.Star);
                        colW2.Width = new GridLength(1, GridUnitType.Star);
                    }
                }
            }
            else
            {
                DaTitleWidth = (int)colW.ActualWidth - 7;
            }
        }
    }
}
