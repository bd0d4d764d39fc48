using System;

/// <summary>
/// A property row of one part of an object (a segment of a frame, the detail of a bar) shown
/// under the part's heading: the wrapped row with its category set to the part's and its key
/// tagged with the part's name, so the same row of two parts is kept apart in one list. The value
/// is read and written through the wrapped row.
/// </summary>
internal sealed class NamedColumn : BindableBase, Dialogs.IPropertyItemValue
{
    private readonly BindableBase inner;

    internal NamedColumn(string name, string category, BindableBase inner)
        : base((name, inner.GetKey()), new CalcerDescriptor(inner.GetDefinitionSource(), inner.GetTitle(), inner.GetDescription(), category), inner.GetInstance(), inner.GetPropertyName(), inner.GetPropertyType(), inner.IsReadOnly, inner.GetEditor())
    {
        this.inner = inner;
        IsVisible2 = inner.GetIsVisible();
        Alignment = inner.GetAlignment();
    }

    internal BindableBase GetInner() => inner;

    object Dialogs.IPropertyItemValue.GetValue()
    {
        return ((Dialogs.IPropertyItemValue)inner).GetValue();
    }

    void Dialogs.IPropertyItemValue.SetValue(object value)
    {
        ((Dialogs.IPropertyItemValue)inner).SetValue(value);
    }
}
