/*
 * Wraps a name string whose text is also its identity.
 */
using System.Windows;

internal sealed class Token
    {
    private readonly string nameWithType;

    internal Token(string NameWithType)
        {
        nameWithType = NameWithType;
        }

    /// <summary>
    /// Ordinal string match, so two tokens with null names also compare equal.
    /// </summary>
    public override bool Equals(object obj)
        {
        return obj is Token other && nameWithType == other.nameWithType;
        }

    public override string ToString()
        {
        return nameWithType;
        }
    }
