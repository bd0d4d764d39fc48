/*
 * User control that lists the items of DaSource in its inner ItemList and reports changes to
 * DaList. Setting DaSource replaces ItemList's ItemsSource. Any change to DaList, whether by
 * setter, binding or SetValue, raises DaListChanged; only the CLR setter also marks matching list
 * items as selected.
 */
using Xceed.Wpf.Toolkit;

using PrilaFens.DB_SettingsData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace App.Scene
{
    /// <summary>
    /// MediaButton.xaml 的互動邏輯
    /// </summary>
    public sealed partial class ItemSelector : UserControl
    {
        /// <summary>
        /// Defaults to null; OnDaListChanged runs on every change of value, however it is made.
        /// </summary>
        public static readonly DependencyProperty DaListProperty = DependencyProperty.Register("DaList", typeof(IEnumerable<object>), typeof(ItemSelector), new FrameworkPropertyMetadata(null, OnDaListChanged));

        public static readonly DependencyProperty DaSourceProperty = DependencyProperty.Register("DaSource", typeof(IEnumerable<object>), typeof(ItemSelector), new FrameworkPropertyMetadata(null, OnDaSourceChanged));

        public IEnumerable<object> DaList
        {
            get
            {
                return (IEnumerable<object>)GetValue(DaListProperty);
            }
            set
            {
                SetValue(DaListProperty, value);

                // Selection follows only setter calls from code. Changes made through a binding or
                // SetValue skip this loop. Data items are selected through SelectedItems.
                foreach (object obj in this.ItemList.Items)
                {
                    ListBoxItem lb = obj as ListBoxItem;
                    // ListBoxItem wrappers are matched by their Content, plain data items by
                    // themselves. A null value makes Contains throw, and items not in value keep
                    // any selection they already had.
                    if (value.Contains(lb != null ? lb.Content : obj))
                    {
                        if (lb != null) lb.IsSelected = true;
                        else if (!this.ItemList.SelectedItems.Contains(obj)) this.ItemList.SelectedItems.Add(obj);
                    }
                }
            }
        }

        public event PropertyChangedEventHandler DaListChanged;

        /// <summary>
        /// Raised with the name "DaList" only, so handlers read the property to get the new value.
        /// </summary>
        static void OnDaListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemSelector me = d as ItemSelector;
            if (me.DaListChanged != null)
            {
                me.DaListChanged(me, new PropertyChangedEventArgs("DaList"));
            }
        }

        public IEnumerable<object> DaSource
        {
            get
            {
                return (IEnumerable<object>)GetValue(DaSourceProperty);
            }
            set
            {
                SetValue(DaSourceProperty, value);
            }
        }

        /// <summary>
        /// The new source is assigned directly; a null value empties the list.
        /// </summary>
        static void OnDaSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemSelector me = (ItemSelector)d;
            me.ItemList.ItemsSource = (IEnumerable<object>)e.NewValue;
        }

        public ItemSelector()
        {
            InitializeComponent();
        }
    }
}
