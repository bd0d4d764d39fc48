/*
 * Keeps an inner ComboBox in step with this control's own dependency properties. Each property
 * callback raises a matching C# event, and the constructor subscribes handlers that forward the
 * value to comboBox. Selection flows both ways: the SelectedItemChanged handler pushes
 * SelectedItem into comboBox, and Said_SelectionChanged pushes the user's picks back out. The list
 * the inner combo shows is rebuilt in ComboBoxTextV2_ItemsSourceChanged, which puts
 * SelectionSentinels.Marker and a Token in front when needed. Both selection paths and NullTitle
 * changes call back into that rebuild, and _isDynamicText is recomputed from SelectedItem at each
 * entry point. A browse button, shown only for longer lists, opens a picker dialog as a second way
 * to choose.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections;
using System.ComponentModel;

using System.Security.Cryptography;
using System.Windows.Markup;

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
    /// Interaction logic for ComboBoxTextV2.xaml
    /// </summary>
    public sealed partial class ComboBoxTextV2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Wraps an inner ComboBox and mirrors SelectedItem both ways. When IsNullable is set, a
        /// Token built from NullTitle stands in for a null selection. SelectionSentinels.Marker is kept
        /// in the list only while it is the selected value.
        /// </summary>
        public ComboBoxTextV2()
        {
            InitializeComponent();

            // From here on, every ItemsSource change rebuilds the inner list and updates the
            // browse button.
            this.ItemsSourceChanged += ComboBoxTextV2_ItemsSourceChanged;
            // Runs for every SelectedItem change, including ones made by a binding. A binding
            // calls SetValue directly and skips the CLR setter, so _isDynamicText has to be
            // recomputed here as well as in the setter.
            this.SelectedItemChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                if (this.SelectedItem == SelectionSentinels.Marker)
                {
                    this._isDynamicText = true;
                }
                else
                {
                    this._isDynamicText = false;
                }

                //Display Token if SelectedItem is null
                if(this.IsNullable && this.SelectedItem == null)
                {
                    // A Token that is already selected is left alone, so it is not replaced by a
                    // fresh Token and no extra inner SelectionChanged fires.
                    if (!(this.comboBox.SelectedItem is Token))
                    {
                        this.comboBox.SelectedItem = new Token(this.NullTitle);
                    }
                }
                else if (this.SelectedItem != null)
                {
                    if (this.comboBox.SelectedItem != this.SelectedItem)
                    {
                        // When Marker becomes the value, it may not be in the inner list yet. The
                        // list is rebuilt first with Marker at the front so the inner combo can
                        // select it.
                        if (this._isDynamicText) ComboBoxTextV2_ItemsSourceChanged(this, null);
                        this.comboBox.SelectedItem = this.SelectedItem;
                    }
                }
                else
                {
                    // Reached when SelectedItem is null and IsNullable is false, so the inner
                    // combo shows no selection at all.
                    this.comboBox.SelectedItem = null;
                }
            };

            this.NullTitleChanged += ComboBoxTextV2_NullTitleChanged;

            this.FlowDirectionChanged += delegate (Object sender, PropertyChangedEventArgs e)
            {
                this.comboBox.FlowDirection = this.FlowDirection;
            };

            this.HorizontalContentAlignmentChanged += delegate (object sender, PropertyChangedEventArgs e) {

                this.comboBox.HorizontalContentAlignment = this.HorizontalContentAlignment;
            };

            // This runs before the SelectionChanged subscription below, so the initial Token never
            // reaches Said_SelectionChanged and cannot write back to SelectedItem.
            this.comboBox.SelectedItem = new Token(NullTitle);
            this.comboBox.SelectionChanged += Said_SelectionChanged;
        }

        private bool _syncing;

        public bool GetSyncing()
        {
            return _syncing;
        }

        public void SetSyncing(bool value)
        {
            _syncing = value;
        }



        #region ==---- () #region APPEARANCE ----==
        public String NullTitle
        {
            get { return (String)GetValue(NullTitleProperty); }
            set { SetValue(NullTitleProperty, value); }
        }
        /// <summary>
        /// The default text comes from StringDecoder. The callback only raises NullTitleChanged,
        /// which the constructor wires to ComboBoxTextV2_NullTitleChanged so the Token is rebuilt
        /// with the new text.
        /// </summary>
        public static readonly DependencyProperty NullTitleProperty =
            DependencyProperty.Register(
                "NullTitle",
                typeof(String), typeof(ComboBoxTextV2),
                new FrameworkPropertyMetadata(
                    StringDecoder.GetString(994807044),
                    new PropertyChangedCallback(
                        delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
                        {
                            ComboBoxTextV2 n = o as ComboBoxTextV2;
                            if (n.NullTitleChanged != null)
                            {
                                n.NullTitleChanged(n, new PropertyChangedEventArgs("NullTitle"));
                            }
                        })
                    )
                );
        public event PropertyChangedEventHandler NullTitleChanged;

        public Boolean IsNullable
        {
            get { return (Boolean)GetValue(IsNullableProperty); }
            set { SetValue(IsNullableProperty, value); }
        }
        /// <summary>
        /// The callback raises IsNullableChanged, but the constructor does not subscribe to it.
        /// Toggling IsNullable therefore does not rebuild the list on its own; the Token appears or
        /// disappears on the next ItemsSource, NullTitle or inner-selection change.
        /// </summary>
        public static readonly DependencyProperty IsNullableProperty =
            DependencyProperty.Register(
                "IsNullable",
                typeof(Boolean), typeof(ComboBoxTextV2),
                new FrameworkPropertyMetadata(
                    false,
                    new PropertyChangedCallback(
                        delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
                        {
                            ComboBoxTextV2 n = o as ComboBoxTextV2;


                            if (n.IsNullableChanged != null)
                            {
                                n.IsNullableChanged(n, new PropertyChangedEventArgs("IsNullable"));
                            }
                        })
                    )
                );
        public event PropertyChangedEventHandler IsNullableChanged;
        #endregion





        #region ==---- () #region Combobox Mechanism ----==
        
        /// <summary>
        /// The caller's list. The inner comboBox gets either this same object or a copied List with
        /// Marker and/or a Token in front.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(IEnumerable), typeof(ComboBoxTextV2),
                new FrameworkPropertyMetadata(
                    null,
                    new PropertyChangedCallback(
                        delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
                        {
                            ComboBoxTextV2 cb = o as ComboBoxTextV2;


                            if (cb.ItemsSourceChanged != null)
                            {
                                cb.ItemsSourceChanged(cb, new PropertyChangedEventArgs("ItemsSource"));
                            }
                        })
                    )
                );
        public event PropertyChangedEventHandler ItemsSourceChanged;
        /// <summary>
        /// Rebuilds comboBox.ItemsSource in one of three shapes. Nullable gives Marker (only while
        /// dynamic), then Token, then the items. Non-nullable and dynamic gives Marker, then the
        /// items. Otherwise the caller's ItemsSource is passed through unchanged. The selection
        /// handlers also call this with null event args, so e must not be read.
        /// </summary>
        private void ComboBoxTextV2_ItemsSourceChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Recomputed on entry because this method also runs right after selection changes,
            // when the flag may be stale.
            if (this.SelectedItem == SelectionSentinels.Marker) this._isDynamicText = true;
            else if (this._isDynamicText == true) this._isDynamicText = false;

            if (this.IsNullable)
            {
                List<Object> full = new List<Object>();

                if (this._isDynamicText) full.Add(SelectionSentinels.Marker);

                full.Add(new Token(this.NullTitle));

                if (this.ItemsSource != null) foreach (Object i in this.ItemsSource) full.Add(i);

                // A new List is built on every call, so the inner ItemsSource always changes
                // reference and the combo reloads its items even when the contents are the same.
                this.comboBox.ItemsSource = full;

                // After the reload, a Token or empty inner selection is replaced by a Token for
                // the current NullTitle, so a null value keeps showing its placeholder text.
                if ((this.comboBox.SelectedItem is Token || this.comboBox.SelectedItem == null))
                {
                    this.comboBox.SelectedItem = new Token(this.NullTitle);
                }
            }
            else
            {
                if (this._isDynamicText == true)
                {
                    List<Object> full = new List<Object>();

                    full.Add(SelectionSentinels.Marker);

                    if (this.ItemsSource != null)
                    {
                        foreach (Object i in this.ItemsSource)
                        {
                            full.Add(i);
                        }
                    }

                    this.comboBox.ItemsSource = full;
                }
                else
                {
                    // Here the same object is passed through, so change notifications from the
                    // caller's collection reach the inner combo directly. The copied lists above
                    // do not follow later changes made to ItemsSource.
                    this.comboBox.ItemsSource = this.ItemsSource;
                }
            }

            {
                // The browse button depends only on the caller's items, not on the added Marker or
                // Token. It is shown with a 15-pixel column when there are more than 5 items: 6
                // items show it, while 5 hide it and shrink the column to 0.
                var pp = this.ItemsSource;
                if (pp != null)
                {
                    // The items are copied only to count them, since IEnumerable has no Count.
                    var qq = new List<Object>();
                    foreach (var q in pp)
                    {
                        qq.Add(q);
                    }

                    if (qq.Count > 5)
                    {
                        this.browseButton.Visibility = Visibility.Visible;
                        this.buttonColumn.Width = new GridLength(15, GridUnitType.Pixel);
                    }
                    else
                    {
                        this.browseButton.Visibility = Visibility.Collapsed;
                        this.buttonColumn.Width = new GridLength(0, GridUnitType.Pixel);
                    }
                    
                }
                else
                {
                    this.browseButton.Visibility = Visibility.Collapsed;
                    this.buttonColumn.Width = new GridLength(0, GridUnitType.Pixel);
                }
            }
        }

        // SelectedItem
        public Object SelectedItem
        {
            get { return (Object)GetValue(SelectedItemProperty); }
            // Only callers that assign through this CLR property get _isDynamicText updated before
            // the value is stored. The constructor's changed handler recomputes the flag for
            // bindings and direct SetValue callers.
            set {
                if(value == SelectionSentinels.Marker)
                {
                    this._isDynamicText = true;
                }
                else if(this._isDynamicText == true)
                {
                    this._isDynamicText = false;
                }
                SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// Binds two-way by default and updates the source on every change, so a plain binding on
        /// SelectedItem sees picks made in the inner combo without extra settings.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                "SelectedItem",
                typeof(Object), typeof(ComboBoxTextV2),
                new FrameworkPropertyMetadata(
                    null,
                    new PropertyChangedCallback(
                        delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
                        {
                            ComboBoxTextV2 cb = o as ComboBoxTextV2;
                            if (cb.SelectedItemChanged != null)
                            {
                                cb.SelectedItemChanged(cb, new PropertyChangedEventArgs("SelectedItem"));
                            }
                        })
                    )
                    {
                        BindsTwoWayByDefault = true
                        , DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    }
                );
        public event PropertyChangedEventHandler SelectedItemChanged;

        /// <summary>
        /// True while SelectedItem is SelectionSentinels.Marker. It decides whether Marker is
        /// placed at the front of the inner list.
        /// </summary>
        Boolean _isDynamicText = false;
        #endregion








        #region ==---- () #region APPEARANCE ----==
        /// <summary>
        /// Hides the inherited FlowDirection with a separately registered property. Its value
        /// reaches comboBox through the constructor's handler.
        /// </summary>
        public new System.Windows.FlowDirection FlowDirection
        {
            get { return (System.Windows.FlowDirection)GetValue(FlowDirectionProperty); }
            set { SetValue(FlowDirectionProperty, value); }
        }
        public static readonly DependencyProperty FlowDirectionProperty =
            DependencyProperty.Register(
                "FlowDirection",
                typeof(FlowDirection), typeof(ComboBoxTextV2),
                new FrameworkPropertyMetadata(
                    FlowDirection.LeftToRight,
                    new PropertyChangedCallback(
                        delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
                        {
                            ComboBoxTextV2 n = o as ComboBoxTextV2;

                            if (n.FlowDirectionChanged != null)
                            {
                                n.FlowDirectionChanged(n, new PropertyChangedEventArgs("FlowDirection"));
                            }
                        })
                    )
                    {
                        BindsTwoWayByDefault = true
                        , DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    }
                );
        public event PropertyChangedEventHandler FlowDirectionChanged;

        /// <summary>
        /// Also hides the inherited property of the same name, and is forwarded to comboBox the
        /// same way through the constructor's handler.
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
            DependencyProperty.Register(
                "HorizontalContentAlignment",
                typeof(HorizontalAlignment), typeof(ComboBoxTextV2),
                new FrameworkPropertyMetadata(
                    HorizontalAlignment.Left,
                    new PropertyChangedCallback(
                        delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
                        {
                            ComboBoxTextV2 n = o as ComboBoxTextV2;

                            if (n.HorizontalContentAlignmentChanged != null)
                            {
                                n.HorizontalContentAlignmentChanged(n, new PropertyChangedEventArgs("HorizontalContentAlignment"));
                            }
                        })
                    )
                    {
                        BindsTwoWayByDefault = true
                        , DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    }
                );
        public event PropertyChangedEventHandler HorizontalContentAlignmentChanged;
        #endregion

        /// <summary>
        /// Rebuilds the list the same way as ComboBoxTextV2_ItemsSourceChanged so the Token carries
        /// the new NullTitle. It does nothing while ItemsSource is null, leaves a passed-through
        /// ItemsSource untouched when neither nullable nor dynamic, and does not touch the browse
        /// button.
        /// </summary>
        private void ComboBoxTextV2_NullTitleChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (this.SelectedItem == SelectionSentinels.Marker) this._isDynamicText = true;
            else this._isDynamicText = false;

            if (this.ItemsSource == null) return;

            if (this.IsNullable)
            {
                List<Object> full = new List<Object>();

                if (this._isDynamicText) full.Add(SelectionSentinels.Marker);

                full.Add(new Token(this.NullTitle));

                foreach (Object i in this.ItemsSource) full.Add(i);

                this.comboBox.ItemsSource = full;

                if ((this.comboBox.SelectedItem is Token || this.comboBox.SelectedItem == null))
                {
                    this.comboBox.SelectedItem = new Token(this.NullTitle);
                }
            }
            else
            {
                if (this._isDynamicText == true)
                {
                    List<Object> full = new List<Object>();

                    full.Add(SelectionSentinels.Marker);

                    foreach (Object i in this.ItemsSource)
                    {
                        full.Add(i);
                    }

                    this.comboBox.ItemsSource = full;
                }
            }
        }

        /// <summary>
        /// Pushes the inner pick out to SelectedItem: a Token maps to null, Marker is never pushed,
        /// and any other item is copied only if it differs. That difference check stops the
        /// SelectedItemChanged handler from writing the same value back. Picking anything but
        /// Marker then rebuilds the list, which drops Marker because SelectedItem is no longer
        /// Marker.
        /// </summary>
        private void Said_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (this.comboBox.SelectedItem is Token && this.SelectedItem != null)
            {
                this.SelectedItem = null;
            }
            else if (!(this.comboBox.SelectedItem is Token) && this.comboBox.SelectedItem != SelectionSentinels.Marker && this.SelectedItem != this.comboBox.SelectedItem)
            {
                this.SelectedItem = this.comboBox.SelectedItem;
            }

            if(this.comboBox.SelectedItem != SelectionSentinels.Marker)
            {
                ComboBoxTextV2_ItemsSourceChanged(sender, null);
            }
        }

        /// <summary>
        /// Copies the caller's items for ItemPickerWindow2 and shows it modally, owned by the main
        /// window. Only an accepted, non-null pick is applied, through the SelectedItem setter,
        /// whose changed handler then selects it in comboBox. Cancelling, or accepting with nothing
        /// picked, leaves the selection unchanged.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            List<Object> items = new List<Object>();
            if (this.ItemsSource != null)
            {
                foreach (Object i in this.ItemsSource)
                {
                    items.Add(i);
                }
            }

            ItemPickerWindow2 picker = new ItemPickerWindow2(items, StringDecoder.GetString(994807255), true);
            picker.Owner = PrilaFens.WinMain.winMainThis;
            picker.ShowDialog();

            if (picker.GetAccepted())
            {
                Object selected = picker.GetSelectedItem();
                if (selected != null)
                {
                    this.SelectedItem = selected;
                }
            }
        }
    }
}
