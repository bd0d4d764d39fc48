using System;

internal partial class ItemCalcer
{
    /// <summary>
    /// The standard row shown after the title (name) row: the one a sibling with a single standard
    /// row adds after its own (BandPlot, NamedItem3: __n4e57...).
    /// </summary>
    internal AlignmentProperty CreateBaseElement()
    {
        return __n4e5751d054e65b50b2e6f2b0();
    }
}
