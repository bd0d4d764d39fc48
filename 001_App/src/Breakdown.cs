/*
 * Builds a named item from an ordered list of children; its text and label are the children's
 * results joined in order with no separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class Breakdown : NamedItem, IEquatable<Breakdown>
{
    private List<NamedItem> _stack;

    public Breakdown(params NamedItem[] prams)
    {
        // Copies the arguments into a new list, so later changes to the passed array do not reach
        // this item.
        this._stack = new List<NamedItem>(prams);
    }

    internal List<NamedItem> GetChildren()
    {
        return _stack;
    }

    internal void SetChildren(List<NamedItem> nsl)
    {
        _stack = nsl;
    }

    public override string ToString()
    {
        return string.Join("", GetChildren().Select((Func<NamedItem, string>)(e => e.ToString())));
    }

    internal override string GetLabel(Scope2 cgen)
    {
        return string.Join("", GetChildren().Select(e => e.GetLabel(cgen)));
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Breakdown);
    }

    public bool Equals(Breakdown other)
    {
        // List does not override Equals, so two instances match only when they share the same list
        // object, not when their contents are equal.
        return other != null &&
               EqualityComparer<List<NamedItem>>.Default.Equals(_stack, other._stack);
    }

    public override int GetHashCode()
    {
        return 78195384 + EqualityComparer<List<NamedItem>>.Default.GetHashCode(_stack);
    }

    public static bool operator ==(Breakdown left, Breakdown right)
    {
        return EqualityComparer<Breakdown>.Default.Equals(left, right);
    }

    public static bool operator !=(Breakdown left, Breakdown right)
    {
        return !(left == right);
    }
}
