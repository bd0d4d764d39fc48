/*
 * Edits a fixed twelve-slot ArrayValue through twelve text boxes, Cell0 to Cell11. A value arrives
 * either through the SelectedItem setter or through a direct dependency-property change. Both
 * routes copy each slot's ToString text into its cell, and a null slot leaves its cell empty.
 * Values go back out only when keyboard focus leaves the whole control. At that point OnLostFocus
 * parses every cell with ParseCell and assigns a new ArrayValue. Because the property binds
 * two-way by default, any bound source is updated as well.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DaDB.UI;

namespace App.Views
{
	public sealed partial class ArrayEditor : UserControl
	{
		private bool _isUpdating;

		private bool _isReadOnly;

		/// <summary>
		/// Registered two-way with PropertyChanged as the trigger, so a binding pushes each newly
		/// assigned ArrayValue to its source at once. Every change of the stored value runs
		/// OnSelectedItemPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(ArrayValue), typeof(ArrayEditor), new FrameworkPropertyMetadata(null, OnSelectedItemPropertyChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		public ArrayValue SelectedItem
		{
			get
			{
				return (ArrayValue)GetValue(SelectedItemProperty);
			}
			set
			{
				// The cells are filled before the value is stored, and the slot reads require
				// GetValues to return at least twelve elements. A null value skips the fill, so
				// the cells keep their previous text.
				if (value != null)
				{
					ArrayValue arrayValue = value;
					Cell0.Text = ((arrayValue.GetValues()[0] == null) ? null : arrayValue.GetValues()[0].ToString());
					Cell1.Text = ((arrayValue.GetValues()[1] == null) ? null : arrayValue.GetValues()[1].ToString());
					Cell2.Text = ((arrayValue.GetValues()[2] == null) ? null : arrayValue.GetValues()[2].ToString());
					Cell3.Text = ((arrayValue.GetValues()[3] == null) ? null : arrayValue.GetValues()[3].ToString());
					Cell4.Text = ((arrayValue.GetValues()[4] == null) ? null : arrayValue.GetValues()[4].ToString());
					Cell5.Text = ((arrayValue.GetValues()[5] == null) ? null : arrayValue.GetValues()[5].ToString());
					Cell6.Text = ((arrayValue.GetValues()[6] == null) ? null : arrayValue.GetValues()[6].ToString());
					Cell7.Text = ((arrayValue.GetValues()[7] == null) ? null : arrayValue.GetValues()[7].ToString());
					Cell8.Text = ((arrayValue.GetValues()[8] == null) ? null : arrayValue.GetValues()[8].ToString());
					Cell9.Text = ((arrayValue.GetValues()[9] == null) ? null : arrayValue.GetValues()[9].ToString());
					Cell10.Text = ((arrayValue.GetValues()[10] == null) ? null : arrayValue.GetValues()[10].ToString());
					Cell11.Text = ((arrayValue.GetValues()[11] == null) ? null : arrayValue.GetValues()[11].ToString());
				}
				// When the value differs from the stored one, this raises SelectedItemChanged,
				// whose handler fills the cells again with the same text.
				SetValue(SelectedItemProperty, value);
			}
		}

		public event PropertyChangedEventHandler SelectedItemChanged;

		public ArrayEditor()
		{
			InitializeComponent();
			// WPF bindings set the dependency property without calling the CLR setter, so this
			// handler repeats the cell fill for that route.
			SelectedItemChanged += delegate(object sender, PropertyChangedEventArgs e)
			{
				ArrayValue selectedItem2 = SelectedItem;
				if (selectedItem2 != null)
				{
					Cell0.Text = ((selectedItem2.GetValues()[0] == null) ? null : selectedItem2.GetValues()[0].ToString());
					Cell1.Text = ((selectedItem2.GetValues()[1] == null) ? null : selectedItem2.GetValues()[1].ToString());
					Cell2.Text = ((selectedItem2.GetValues()[2] == null) ? null : selectedItem2.GetValues()[2].ToString());
					Cell3.Text = ((selectedItem2.GetValues()[3] == null) ? null : selectedItem2.GetValues()[3].ToString());
					Cell4.Text = ((selectedItem2.GetValues()[4] == null) ? null : selectedItem2.GetValues()[4].ToString());
					Cell5.Text = ((selectedItem2.GetValues()[5] == null) ? null : selectedItem2.GetValues()[5].ToString());
					Cell6.Text = ((selectedItem2.GetValues()[6] == null) ? null : selectedItem2.GetValues()[6].ToString());
					Cell7.Text = ((selectedItem2.GetValues()[7] == null) ? null : selectedItem2.GetValues()[7].ToString());
					Cell8.Text = ((selectedItem2.GetValues()[8] == null) ? null : selectedItem2.GetValues()[8].ToString());
					Cell9.Text = ((selectedItem2.GetValues()[9] == null) ? null : selectedItem2.GetValues()[9].ToString());
					Cell10.Text = ((selectedItem2.GetValues()[10] == null) ? null : selectedItem2.GetValues()[10].ToString());
					Cell11.Text = ((selectedItem2.GetValues()[11] == null) ? null : selectedItem2.GetValues()[11].ToString());
				}
			};
		}

		public bool GetIsReadOnly()
		{
			return _isReadOnly;
		}

		public void SetIsReadOnly(bool value)
		{
			_isReadOnly = value;
		}

		/// <summary>
		/// Forwards each change of the stored value to SelectedItemChanged, passing the editor as
		/// sender and "SelectedItem" as the property name.
		/// </summary>
		private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ArrayEditor arrayEditor = d as ArrayEditor;
			if (arrayEditor.SelectedItemChanged != null)
			{
				arrayEditor.SelectedItemChanged(arrayEditor, new PropertyChangedEventArgs("SelectedItem"));
			}
		}

		private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_isUpdating = false;
		}

		/// <summary>
		/// Accepts only whole numbers from 0 to 39. For example, "12" becomes the int 12, while
		/// "40", "-1", "abc" or an empty cell becomes a null slot.
		/// </summary>
		private object ParseCell(string text)
		{
			if (int.TryParse(text, out var result) && result >= 0 && result < 40)
			{
				return result;
			}
			return null;
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			// Moving focus from one cell to another does nothing here. The value is rebuilt only
			// once focus has left every child, so an edit is committed once per visit rather than
			// once per cell.
			if (!IsKeyboardFocusWithin)
			{
				SelectedItem = new ArrayValue(new object[] { ParseCell(Cell0.Text), ParseCell(Cell1.Text), ParseCell(Cell2.Text), ParseCell(Cell3.Text), ParseCell(Cell4.Text), ParseCell(Cell5.Text), ParseCell(Cell6.Text), ParseCell(Cell7.Text), ParseCell(Cell8.Text), ParseCell(Cell9.Text), ParseCell(Cell10.Text), ParseCell(Cell11.Text) });
			}
		}
	}
}
