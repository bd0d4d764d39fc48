using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dialogs;

namespace App.Views
{
	/// <summary>
	/// The property panel's selector of a group row's host (a grip point of a section): the data
	/// context is the hosts the row accepts, SelectedValue is the row's value (two-way), and
	/// GripPoint is the host the row's partner already holds. LoadGroup fills the choices from the
	/// data context; an exclusive row does not offer its partner's host.
	/// </summary>
	public sealed class GroupSelectorControl : UserControl
	{
		public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(nameof(SelectedValue), typeof(object), typeof(GroupSelectorControl), new FrameworkPropertyMetadata(null)
		{
			BindsTwoWayByDefault = true,
			DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
		});

		private readonly ComboBox choices = new ComboBox();

		public GroupSelectorControl()
		{
			choices.SetBinding(ComboBox.SelectedItemProperty, new Binding(nameof(SelectedValue)) { Source = this, Mode = BindingMode.TwoWay });
			Content = choices;
		}

		public object SelectedValue
		{
			get => GetValue(SelectedValueProperty);
			set => SetValue(SelectedValueProperty, value);
		}

		/// <summary>The host the row's partner holds.</summary>
		internal ICalcerHost GripPoint { get; set; }

		internal void LoadGroup(IGroupItem group)
		{
			IEnumerable<object> hosts = (DataContext as IEnumerable)?.Cast<object>() ?? group.GetGroups();
			if (group.IsExclusive() && GripPoint != null)
			{
				hosts = hosts.Where(host => !ReferenceEquals(host, GripPoint));
			}
			choices.ItemsSource = hosts.ToList();
			choices.SelectedItem = SelectedValue;
		}
	}
}
