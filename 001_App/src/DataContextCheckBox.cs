/*
 * Shows its data context through a ColorSwatchView: each time the check box's data context
 * changes, a new view bound to that same context replaces its content.
 */
using System.Windows;
using System.Windows.Controls;
using App.Views;

internal sealed class DataContextCheckBox : CheckBox
{
    private ColorSwatchView _view;

    public DataContextCheckBox()
    {
        this.DataContextChanged += new DependencyPropertyChangedEventHandler(DataContextCheckBox_DataContextChanged);
    }

    private void DataContextCheckBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _view = new ColorSwatchView();
        _view.DataContext = this.DataContext;
        this.Content = _view;
    }

    public void SetLabel(string Name)
    {
    }
}
