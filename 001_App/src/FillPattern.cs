/*
 * Pairs two NamedItem parts and joins their labels as "title: value". Equality and hashing use
 * both parts.
 */
using System;
using System.Collections.Generic;

internal sealed class FillPattern : NamedItem, IEquatable<FillPattern>
{
    private NamedItem _title;
    private NamedItem _value;

    public FillPattern(NamedItem title,
          NamedItem value)
    {
        this._title = title;
        this._value = value;
    }

    internal NamedItem GetLeft()
    {
        return this._title;
    }

    internal void SetLeft(NamedItem value)
    {
        this._title = value;
    }

    internal NamedItem GetRight()
    {
        return this._value;
    }

    internal void SetRight(NamedItem value)
    {
        this._value = value;
    }

    /// <summary>
    /// Null parts are skipped, and both null give an empty string.
    /// </summary>
    internal override string GetLabel(Scope2 para)
    {
        string output = string.Empty;
        if (this._title != null)
        {
            output += this._title.GetLabel(para);
        }
        // The separator depends on the title's text, so a null or blank title gives just the
        // value's label.
        if (output != string.Empty)
        {
            output += ": ";
        }
        if (this._value != null)
        {
            output += this._value.GetLabel(para);
        }
        return output;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as FillPattern);
    }

    public bool Equals(FillPattern other)
    {
        // Parts are compared with the default comparer, so two null titles or two null values
        // count as equal.
        return other != null &&
               EqualityComparer<NamedItem>.Default.Equals(this._title, other._title) &&
               EqualityComparer<NamedItem>.Default.Equals(this._value, other._value);
    }

    public override int GetHashCode()
    {
        // Mixes both part hashes, and a null part hashes as zero under the default comparer.
        return (-178030580 + EqualityComparer<NamedItem>.Default.GetHashCode(this._title)) * -1521134295
               + EqualityComparer<NamedItem>.Default.GetHashCode(this._value);
    }
}
