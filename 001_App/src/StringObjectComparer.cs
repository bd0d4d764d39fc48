/*
 * Orders arbitrary objects by comparing their ToString results with culture-sensitive
 * String.Compare.
 */
using System;
using System.Collections;

internal sealed class StringObjectComparer : IComparer
{
    public StringObjectComparer() { }

    public int Compare(object x, object y)
    {
        return String.Compare(x.ToString(), y.ToString());
    }
}
