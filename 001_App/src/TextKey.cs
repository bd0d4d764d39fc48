/*
 * Holds a mutable name used as a NamedItem label; equality and hashing compare only that name.
 */
using System;
using System.Collections.Generic;

internal sealed class TextKey : NamedItem, IEquatable<TextKey>
{
    private string variableName;

    public TextKey(string variableName)
    {
        this.variableName = variableName;
    }

    public string GetText()
    {
        return variableName;
    }

    /// <summary>
    /// Changing the text changes the hash, stranding instances already stored as dictionary keys or
    /// set members.
    /// </summary>
    public void SetText(string variableName)
    {
        this.variableName = variableName;
    }

    /// <summary>
    /// The scope is ignored; the label is always the raw text.
    /// </summary>
    internal override string GetLabel(Scope2 scope)
    {
        return variableName;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TextKey);
    }

    public bool Equals(TextKey other)
    {
        return other != null &&
               variableName == other.variableName;
    }

    public override int GetHashCode()
    {
        return -1349951472 + EqualityComparer<string>.Default.GetHashCode(variableName);
    }

    public static bool operator ==(TextKey left, TextKey right)
    {
        // The default comparer handles nulls itself: two nulls are equal, and a single null is
        // unequal.
        return EqualityComparer<TextKey>.Default.Equals(left, right);
    }

    public static bool operator !=(TextKey left, TextKey right)
    {
        return !(left == right);
    }
}
