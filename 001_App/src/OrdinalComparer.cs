using System;
using System.Collections.Generic;

public sealed class OrdinalComparer : IComparer<string>
{
    public OrdinalComparer()
    {
    }

    public int Compare(string left, string right)
    {
        (string, int) tuple = SplitTrailingNumber(left);
        (string, int) tuple2 = SplitTrailingNumber(right);
        // Prefixes decide first; numbers decide when the prefixes match, and a text without a
        // parsed suffix precedes numbered ones. "Item2" precedes
        // "Item10", and "Item02" compares equal to "Item2".
        int prefixOrder = tuple.Item1.CompareTo(tuple2.Item1);
        if (prefixOrder == 0)
        {
            return tuple.Item2.CompareTo(tuple2.Item2);
        }
        return prefixOrder;
    }

    private (string, int) SplitTrailingNumber(string text)
    {
        // All-digit, empty or overflowing suffixes return -1, which falls back to string
        // comparison.
        for (int index = text.Length - 1; index >= 0; index--)
        {
            int digit;
            if (!int.TryParse(text[index].ToString(), out digit))
            {
                if (index < text.Length - 1)
                {
                    int number;
                    if (int.TryParse(text.Substring(index + 1, text.Length - index - 1), out number))
                    {
                        return (text.Substring(0, index + 1), number);
                    }
                    return (text, -1);
                }
                return (text, -1);
            }
        }
        return (text, -1);
    }
}
