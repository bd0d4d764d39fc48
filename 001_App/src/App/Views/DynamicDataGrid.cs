/*
 * Wraps an inner DataGrid, MainGrid, in a user control that exposes an items source, a selected
 * item, selected items and a selection mode as dependency properties, and builds the grid's
 * columns from the items themselves. Each property's change callback raises a matching event on
 * the control. The constructor binds MainGrid's ItemsSource to this control and binds this
 * control's selection properties to MainGrid. It also listens to its own ItemsSourceChanged event.
 * A new source, or an event raised by an observable source, then leads to OnItemCollectionChanged,
 * which generates columns once from the editable properties that every row shares.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Linq;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using Dialogs;

namespace App.Views
{
	public sealed partial class DynamicDataGrid : UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		/// <summary>
		/// Typed as IList with a null default, so any source must implement IList. Every change,
		/// including a reset to null, passes through ItemsSourcePropertyChangedCallback.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(StringDecoder.GetString(994805341), typeof(IList), typeof(DynamicDataGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ItemsSourcePropertyChangedCallback)));

		public IList ItemsSource
		{
			get
			{
				return (IList)GetValue(ItemsSourceProperty);
			}
			set
			{
				this.SetValue(ItemsSourceProperty, value);
			}
		}

		public event PropertyChangedEventHandler ItemsSourceChanged;

		/// <summary>
		/// Static because the property metadata holds it. It forwards the change to the instance's
		/// ItemsSourceChanged event, which the constructor subscribes OnItemsSourceChanged to, so
		/// column building depends on this callback firing.
		/// </summary>
		private static void ItemsSourcePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DynamicDataGrid;

			if (control.ItemsSourceChanged != null)
			{
				control.ItemsSourceChanged(control, new PropertyChangedEventArgs(StringDecoder.GetString(994805341)));
			}
		}

		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(StringDecoder.GetString(994813753), typeof(object), typeof(DynamicDataGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SelectedItemPropertyChangedCallback)));

		public object SelectedItem
		{
			get
			{
				return GetValue(SelectedItemProperty);
			}
			set
			{
				SetValue(SelectedItemProperty, value);
			}
		}

		public event PropertyChangedEventHandler SelectedItemChanged;

		private static void SelectedItemPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DynamicDataGrid;

			if (control.SelectedItemChanged != null)
			{
				control.SelectedItemChanged(control, new PropertyChangedEventArgs(StringDecoder.GetString(994813753)));
			}
		}

		public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(StringDecoder.GetString(994813898), typeof(IList), typeof(DynamicDataGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SelectedItemsPropertyChangedCallback)));

		public IList SelectedItems
		{
			get
			{
				return (IList)GetValue(SelectedItemsProperty);
			}
			set
			{
				SetValue(SelectedItemsProperty, value);
			}
		}

		public event PropertyChangedEventHandler SelectedItemsChanged;

		private static void SelectedItemsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DynamicDataGrid;

			if (control.SelectedItemsChanged != null)
			{
				control.SelectedItemsChanged(control, new PropertyChangedEventArgs(StringDecoder.GetString(994813898)));
			}
		}

		/// <summary>
		/// Defaults to SelectionMode.Single when nothing else supplies a value.
		/// </summary>
		public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(StringDecoder.GetString(994806115), typeof(SelectionMode), typeof(DynamicDataGrid), new FrameworkPropertyMetadata(SelectionMode.Single, new PropertyChangedCallback(SelectionModePropertyChangedCallback)));

		public SelectionMode SelectionMode
		{
			get
			{
				return (SelectionMode)GetValue(SelectionModeProperty);
			}
			set
			{
				SetValue(SelectionModeProperty, value);
			}
		}

		public event PropertyChangedEventHandler SelectionModeChanged;

		private static void SelectionModePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DynamicDataGrid;

			if (control.SelectionModeChanged != null)
			{
				control.SelectionModeChanged(control, new PropertyChangedEventArgs(StringDecoder.GetString(994806115)));
			}
		}

		/// <summary>
		/// InitializeComponent must run first, because MainGrid is created by it and the later
		/// lines subscribe to and bind against it.
		/// </summary>
		public DynamicDataGrid()
		{
			this.InitializeComponent();

			// Re-raised through the internal SelectionChanged event, so callers never touch
			// MainGrid directly.
			MainGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid1_SelectionChanged);

			// Source is set to this control, so the binding does not depend on the DataContext.
			MainGrid.SetBinding(DataGrid.ItemsSourceProperty, new Binding(StringDecoder.GetString(994805341)) { Source = this });

			// SelectedItem and SelectionMode are bound both ways with MainGrid. SelectedItems runs
			// from MainGrid to this control, so a value set on it is overwritten by the inner grid's.
			this.SetBinding(SelectedItemProperty, new Binding(StringDecoder.GetString(994813753)) { Source = MainGrid, Mode = BindingMode.TwoWay });
			this.SetBinding(SelectedItemsProperty, new Binding(StringDecoder.GetString(994813898)) { Source = MainGrid });
			this.SetBinding(SelectionModeProperty, new Binding(StringDecoder.GetString(994806115)) { Source = MainGrid, Mode = BindingMode.TwoWay });

			this.Loaded += new RoutedEventHandler(DynamicDataGridLoaded);

			ItemsSourceChanged += new PropertyChangedEventHandler(OnItemsSourceChanged);
		}

		internal event SelectionChangedEventHandler SelectionChanged;

		void DynamicDataGridLoaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Forwards the inner grid's own sender and arguments, so handlers see MainGrid as the
		/// sender, not this control.
		/// </summary>
		void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(sender, e);
			}
		}

		/// <summary>
		/// Subscribes through WeakEventManager, so the source collection holds no strong reference
		/// to this control. It then calls OnItemCollectionChanged with null arguments so columns
		/// are built for the new source at once.
		/// </summary>
		void OnItemsSourceChanged(object sender, PropertyChangedEventArgs args)
		{
			var notifyCollectionChanged = this.ItemsSource as System.Collections.Specialized.INotifyCollectionChanged;

			if (notifyCollectionChanged != null)
				WeakEventManager<System.Collections.Specialized.INotifyCollectionChanged, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.AddHandler(notifyCollectionChanged, StringDecoder.GetString(994806031), OnItemCollectionChanged);

			OnItemCollectionChanged(null, null);
		}

		/// <summary>
		/// Returns at once while MainGrid has any columns. Columns are therefore generated at most
		/// once, from the first source that yields some, and later sources or collection events
		/// leave them unchanged.
		/// </summary>
		void OnItemCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (MainGrid.Columns.Count > 0)
			{
				return;
			}

			MainGrid.Columns.Clear();

			TaggedGridColumn newColumn;
			// Only a source that also implements IEnumerable<IPropertyEntryList> yields columns. A
			// null source, any other kind of list, or an empty one leaves the grid without
			// columns.
			var roots = ItemsSource as IEnumerable<IPropertyEntryList>;

			if (roots != null && roots.FirstOrDefault() != null)
				{
				var properties = new List<IPropertyItem>();
				// Candidates are the first row's properties whose IDisplayable formatter is
				// Dropdown or Editable; every other property is skipped.
				properties.AddRange(roots.First().GetProperties().Where(bn => bn is IDisplayable displayable && (displayable.GetFormatter() == ButtonStyle.Dropdown || displayable.GetFormatter() == ButtonStyle.Editable)));

				// Keeps only candidates found in every row, judged by Contains on each row's
				// GetProperties. For example, rows with {A, B} and {A, C} leave only A.
				foreach (var root in roots)
				{
					// Iterates over a copy, because candidates are removed from the list inside
					// this loop.
					foreach (var property in properties.ToArray())
					{
						if (!root.GetProperties().Contains(property))
						{
							properties.Remove(property);
						}
					}
				}

				if (roots.Count() > 0)
				{
					// The cast to IDisplayable holds, because the filter kept only IDisplayable
					// items.
					foreach (IDisplayable property in properties)
					{
						// A column is added only when both the display factory and the editing
						// factory come back non-null; otherwise the property gets no column.
						ColumnTemplateBuilder.CreateEditor(property, false, null, out var frameworkElementFactory, out var frameworkElementFactoryForEditableCell);

						if (frameworkElementFactory != null && frameworkElementFactoryForEditableCell != null)
						{
							newColumn = new TaggedGridColumn();

							// The Tag carries the property's descriptor, so code holding a column
							// can find the property it shows.
							newColumn.Tag = property.GetDescriptor();
							newColumn.Header = property.GetHeader();

							DataTemplate dataTemplate = new DataTemplate();
							dataTemplate.VisualTree = frameworkElementFactory;
							newColumn.CellTemplate = dataTemplate;

							DataTemplate dataTemplateEditing = new DataTemplate();
							dataTemplateEditing.VisualTree = frameworkElementFactoryForEditableCell;
							newColumn.CellEditingTemplate = dataTemplateEditing;

							newColumn.MinWidth = 80;

							// IItemNode properties that have children get an Auto length with
							// value 1.2, and all others get 1.
							if (property is IItemNode vfNotf && vfNotf.HasChildren())
							{
								newColumn.Width = new DataGridLength(1.2, DataGridLengthUnitType.Auto);
							}
							else
							{
								newColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
							}

							MainGrid.Columns.Add(newColumn);
						}
					}
				}
			}
		}

        private void OnCellPreviewMouseLeftButtonUp(object sender, EventArgs e)
        {
            // Only one item is selected.
            if (MainGrid.SelectedItems.Count == 1)
            {
                // The cast means this handler must be attached only to DataGridCell senders; any
                // other sender throws InvalidCastException.
                var _cell = (DataGridCell)sender;

                // It's the same as the selected item, enter edit mode directly.
                if (_cell.DataContext == MainGrid.SelectedItem)
                {
                    _cell.IsEditing = true;
                }
            }
        }
    }
}
