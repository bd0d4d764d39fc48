/*
 * Defines a base list of object values that implements IValueSource by forwarding each interface
 * member to an internal member. Subclasses supply TryEvaluate and may override IsReadOnly. The
 * list can be seeded from a property's value.
 */
using System;
using Dialogs;

[Serializable]
abstract class ValueSourceBase : CalcerList<object>, IValueSource
{
    readonly string sourceName;
    internal abstract bool TryEvaluate(ICalcerHost host, out object value);
    /// <summary>
    /// The base constructor is given node.GetContext(), so node must not be null.
    /// </summary>
    internal ValueSourceBase(CalcerNode node, CalcerProperty property, bool recalc, string name) : base(node, recalc, node.GetContext(), false)
    {
        sourceName = name;
        // The list is seeded only when both the property and its value are non-null. Otherwise it
        // starts empty.
        if (property != (CalcerProperty) null && property.GetValue() != null)
        {
            DoAddValue(property.GetValue());
        }
    }
    bool IValueSource.TryEvaluate(ICalcerHost host, out object value)
    {
        return TryEvaluate(host, out value);
    }
    string IValueSource.Name
    {
        get
        {
            return sourceName;
        }
    }
    bool IValueSource.IsReadOnly()
    {
        return IsReadOnly();
    }
    /// <summary>
    /// Sources are writable by default. A subclass overrides this to change what
    /// IValueSource.IsReadOnly reports.
    /// </summary>
    internal virtual bool IsReadOnly()
    {
        return false;
    }
}
