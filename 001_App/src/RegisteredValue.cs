/*
 * Holds a value bound to a parent FilterContext, which the constructor stores and passes to
 * DoAddValue before returning.
 */
using System;

[Serializable]
sealed class RegisteredValue : ValueBase
{
    readonly FilterContext parent;

    internal RegisteredValue(ValueOwner owner, CalcerKey source, String name, FilterContext parentContext, params CalcerKey[] dependencies)
        : base(owner, source, name, dependencies)
    {
        parent = parentContext;
        DoAddValue(parentContext);
    }

    internal FilterContext GetParent()
    {
        return parent;
    }

    internal override Boolean IsEnabled()
    {
        return base.IsEnabled();
    }

    internal override Boolean IsReadOnly()
    {
        // Always read-only, whatever the base class would report.
        return true;
    }
}
