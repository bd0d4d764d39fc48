using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// A list of a row's choices of which several can be ticked. SelectedItems is a bindable list:
/// ticking writes a new list to it, and a list set from the row ticks those choices.
/// </summary>
internal sealed class MultiSelectComboBox : ListBox
{
    public new static readonly DependencyProperty SelectedItemsProperty =
        DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(MultiSelectComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemsChanged));

    private bool syncing;

    internal MultiSelectComboBox()
    {
        SelectionMode = SelectionMode.Multiple;
    }

    public new IList SelectedItems
    {
        get => (IList)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (syncing)
        {
            return;
        }
        syncing = true;
        SelectedItems = base.SelectedItems.Cast<object>().ToList();
        syncing = false;
    }

    protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        Tick(SelectedItems);
    }

    private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        MultiSelectComboBox box = (MultiSelectComboBox)d;
        if (!box.syncing)
        {
            box.Tick(e.NewValue as IList);
        }
    }

    private void Tick(IList chosen)
    {
        syncing = true;
        base.SelectedItems.Clear();
        if (chosen != null)
        {
            HashSet<object> wanted = new HashSet<object>(chosen.Cast<object>());
            foreach (object item in Items)
            {
                if (wanted.Contains(item))
                {
                    base.SelectedItems.Add(item);
                }
            }
        }
        syncing = false;
    }
}
