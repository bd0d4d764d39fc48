/*
 * Base for labelled items holding a replaceable name set, ordered by hash code, and building no
 * child items unless overridden.
 */
using System;
using System.Collections.Generic;

internal abstract partial class NamedItem : IComparable<NamedItem>
{
    private HashSet<string> names = new HashSet<string>();

    internal abstract string GetLabel(Scope2 scope);

    internal HashSet<string> GetNames()
    {
        return names;
    }

    /// <summary>
    /// Stores the given set itself, so later edits to it show through GetNames.
    /// </summary>
    internal void SetNames(HashSet<string> value)
    {
        names = value;
    }

    public int CompareTo(NamedItem other)
    {
        // Subtracts this hash from the other's, so the higher hash code sorts first.
        return other.GetHashCode() - GetHashCode();
    }

    internal virtual List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool flag, Scope2 scope)
    {
        return new List<ChildItem>();
    }
}
