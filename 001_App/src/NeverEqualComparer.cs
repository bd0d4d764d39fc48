/*
 * Orders comparable values by their own CompareTo, except that a tie is never reported as equal.
 */
using System;
using System.Collections.Generic;

internal sealed class NeverEqualComparer<T0> : System.Collections.Generic.IComparer<T0> where T0 : System.IComparable
{
    public NeverEqualComparer()
    {
    }

    // Methods
    public int Compare(T0 b, T0 e)
    {
        int i = b.CompareTo(e);
        if (i == 0)
        {
            // On a tie the first argument ranks after the second.
            return 1;
        }
        return i;
    }
}
