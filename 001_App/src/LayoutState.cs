/*
 * Holds DynamicValue entries alongside a hash set of position, level-name and offset tuples, each
 * stored once.
 */
using System.Collections.Generic;

sealed class LayoutState
{
    internal List<DynamicValue> Entries = new List<DynamicValue>();

    internal HashSet<(double x, double y, double z, string levelName, double XOffset, double YOffset)> UniqueKeys =
        new HashSet<(double x, double y, double z, string levelName, double XOffset, double YOffset)>();
}
