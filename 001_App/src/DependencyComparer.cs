/*
 * Orders GroupCalcerBase items by dependency: an item that depends on the other compares greater,
 * so it sorts after it.
 */
using System.Collections.Generic;

internal sealed class DependencyComparer : IComparer<GroupCalcerBase>
{
    int IComparer<GroupCalcerBase>.Compare(GroupCalcerBase first, GroupCalcerBase second)
    {
        if (first.DependsOn(second))
        {
            return 1;
        }
        if (second.DependsOn(first))
        {
            return -1;
        }
        // Unrelated items compare equal, leaving their order open.
        return 0;
    }
}
