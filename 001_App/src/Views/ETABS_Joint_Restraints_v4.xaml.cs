/*
 * An editor for twelve small integer values held in an ArrayValue. The SelectedItem dependency
 * property fills twelve text boxes from the item. When keyboard focus leaves the control, the
 * boxes are parsed back into a new ArrayValue, which is assigned to SelectedItem. A change to the
 * property raises SelectedItemChanged through the static callback, and the handler the constructor
 * attaches then refreshes the boxes, so the display also updates for values pushed in by a
 * binding. The dirty flag is only stored and returned here.
 */
using System;
using System.Windows.Controls;
using DaDB.UI;

namespace Views
{
	public sealed partial class ArrayValueEditor : UserControl, System.Windows.Markup.IComponentConnector
	{
		public ArrayValueEditor()
		{
			this.InitializeComponent();
			// This subscription is what refreshes the boxes when a binding changes the value,
			// because a binding calls SetValue without going through the CLR setter.
			this.SelectedItemChanged += this.OnSelectedItemChanged;
		}

		public ArrayValue SelectedItem
		{
			get
			{
				return (ArrayValue)base.GetValue(SelectedItemProperty);
			}
			set
			{
				// A null value skips the box update, so the boxes keep showing the previous values
				// while the property becomes null.
				if (value != null)
				{
					ArrayValue arrayValue = value;
					// GetValues() must give at least twelve entries or this throws. A null entry shows
					// as an empty box.
					this.Value1Box.Text = ((arrayValue.GetValues()[0] == null) ? null : arrayValue.GetValues()[0].ToString());
					this.Value2Box.Text = ((arrayValue.GetValues()[1] == null) ? null : arrayValue.GetValues()[1].ToString());
					this.Value3Box.Text = ((arrayValue.GetValues()[2] == null) ? null : arrayValue.GetValues()[2].ToString());
					this.Value4Box.Text = ((arrayValue.GetValues()[3] == null) ? null : arrayValue.GetValues()[3].ToString());
					this.Value5Box.Text = ((arrayValue.GetValues()[4] == null) ? null : arrayValue.GetValues()[4].ToString());
					this.Value6Box.Text = ((arrayValue.GetValues()[5] == null) ? null : arrayValue.GetValues()[5].ToString());
					this.Value7Box.Text = ((arrayValue.GetValues()[6] == null) ? null : arrayValue.GetValues()[6].ToString());
					this.Value8Box.Text = ((arrayValue.GetValues()[7] == null) ? null : arrayValue.GetValues()[7].ToString());
					this.Value9Box.Text = ((arrayValue.GetValues()[8] == null) ? null : arrayValue.GetValues()[8].ToString());
					this.Value10Box.Text = ((arrayValue.GetValues()[9] == null) ? null : arrayValue.GetValues()[9].ToString());
					this.Value11Box.Text = ((arrayValue.GetValues()[10] == null) ? null : arrayValue.GetValues()[10].ToString());
					this.Value12Box.Text = ((arrayValue.GetValues()[11] == null) ? null : arrayValue.GetValues()[11].ToString());
				}
				// SetValue runs the change callback only when the stored value differs, and that
				// path fills the boxes a second time through OnSelectedItemChanged.
				base.SetValue(SelectedItemProperty, value);
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler SelectedItemChanged;

		public bool GetDirty()
		{
			return this.isDirty;
		}

		public void SetDirty(bool dirty)
		{
			this.isDirty = dirty;
		}

		private void OnSelectedItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The value is read from the dependency property, so it holds whatever SetValue
			// stored, including values set by a binding.
			ArrayValue SelectedItem = this.SelectedItem;
			if (SelectedItem != null)
			{
				this.Value1Box.Text = ((SelectedItem.GetValues()[0] == null) ? null : SelectedItem.GetValues()[0].ToString());
				this.Value2Box.Text = ((SelectedItem.GetValues()[1] == null) ? null : SelectedItem.GetValues()[1].ToString());
				this.Value3Box.Text = ((SelectedItem.GetValues()[2] == null) ? null : SelectedItem.GetValues()[2].ToString());
				this.Value4Box.Text = ((SelectedItem.GetValues()[3] == null) ? null : SelectedItem.GetValues()[3].ToString());
				this.Value5Box.Text = ((SelectedItem.GetValues()[4] == null) ? null : SelectedItem.GetValues()[4].ToString());
				this.Value6Box.Text = ((SelectedItem.GetValues()[5] == null) ? null : SelectedItem.GetValues()[5].ToString());
				this.Value7Box.Text = ((SelectedItem.GetValues()[6] == null) ? null : SelectedItem.GetValues()[6].ToString());
				this.Value8Box.Text = ((SelectedItem.GetValues()[7] == null) ? null : SelectedItem.GetValues()[7].ToString());
				this.Value9Box.Text = ((SelectedItem.GetValues()[8] == null) ? null : SelectedItem.GetValues()[8].ToString());
				this.Value10Box.Text = ((SelectedItem.GetValues()[9] == null) ? null : SelectedItem.GetValues()[9].ToString());
				this.Value11Box.Text = ((SelectedItem.GetValues()[10] == null) ? null : SelectedItem.GetValues()[10].ToString());
				this.Value12Box.Text = ((SelectedItem.GetValues()[11] == null) ? null : SelectedItem.GetValues()[11].ToString());
			}
		}

		private static void OnSelectedItemPropertyChanged(System.Windows.DependencyObject target, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			ArrayValueEditor editor = target as ArrayValueEditor;
			if (editor.SelectedItemChanged != null)
			{
				editor.SelectedItemChanged(editor, new System.ComponentModel.PropertyChangedEventArgs("SelectedItem"));
			}
		}

		/// <summary>
		/// Only whole numbers from 0 through 39 are accepted. For example, "12" gives a boxed 12,
		/// while "40", "-1", "3.5" or an empty box give null, so out-of-range input is dropped
		/// without notice.
		/// </summary>
		private object ParseValue(string text)
		{
			if(int.TryParse(text, out int num))
			{
				if(num >= 0)
				{
					if(num < 40)
					{
						return num;
					}
				}
			}
			return null;
		}

		private void OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			// The check ignores focus moves that stay inside the control, so editing across
			// several boxes commits only once focus leaves it entirely.
			if (!base.IsKeyboardFocusWithin)
			{
				// A fresh ArrayValue is built each time, so the reference always differs and the
				// change callback fires. Rejected entries become null and then show as empty
				// boxes.
				this.SelectedItem = new ArrayValue(new object[]
				{
					this.ParseValue(this.Value1Box.Text),
					this.ParseValue(this.Value2Box.Text),
					this.ParseValue(this.Value3Box.Text),
					this.ParseValue(this.Value4Box.Text),
					this.ParseValue(this.Value5Box.Text),
					this.ParseValue(this.Value6Box.Text),
					this.ParseValue(this.Value7Box.Text),
					this.ParseValue(this.Value8Box.Text),
					this.ParseValue(this.Value9Box.Text),
					this.ParseValue(this.Value10Box.Text),
					this.ParseValue(this.Value11Box.Text),
					this.ParseValue(this.Value12Box.Text)
				});
			}
		}

		/// <summary>
		/// Two-way by default, so a plain binding writes committed edits back to the source. The
		/// PropertyChanged trigger pushes each new value at once instead of waiting for the binding
		/// target to lose focus.
		/// </summary>
		public static readonly System.Windows.DependencyProperty SelectedItemProperty = System.Windows.DependencyProperty.Register("SelectedItem", typeof(ArrayValue), typeof(ArrayValueEditor), new System.Windows.FrameworkPropertyMetadata(null, OnSelectedItemPropertyChanged)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
		});

		private bool isDirty;
	}
}
