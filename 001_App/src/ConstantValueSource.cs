/*
 * A value source that returns the object given at construction and ignores the host; it has an
 * empty name and reports itself as writable.
 */
using Fluent;
using Xceed.Wpf.Toolkit;
using System.Windows;
using System.Windows.Controls;


internal sealed class ConstantValueSource : Dialogs.IValueSource
{
    private object value;
    public ConstantValueSource(object value)
    {
        this.value = value;
    }
    public string Name
    {
        get
        {
            return string.Empty;
        }
    }
    public bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        result = this.value;
        return true;
    }
    public bool IsReadOnly()
    {
        return false;
    }
}
