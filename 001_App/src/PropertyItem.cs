using System;

/// <summary>
/// A dialog row bound to a property of an object (or to the object itself when no property name
/// is given): the row reads and writes the value through the binding path.
/// </summary>
internal class PropertyItem : BindableBase
{
    internal PropertyItem(object key, CalcerDescriptor descriptor, object instance, string propertyName = "", Type valueUnit = null, bool isReadOnly = false, bool isVisible = true)
        : base(key, descriptor, instance, propertyName, valueUnit ?? instance?.GetType() ?? typeof(object), isReadOnly, ButtonStyle.Default)
    {
        IsVisible2 = isVisible;
    }

    /// <summary>
    /// A read-only row showing a value under a calculation key's descriptor.
    /// </summary>
    internal PropertyItem(CalcerKey key, object value)
        : this(key, key.GetDescriptor(), value, string.Empty, value?.GetType() ?? typeof(object), true, true)
    {
    }
}
