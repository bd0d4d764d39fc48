using System;

internal partial class ItemCalcer
{
    /// <summary>
    /// The standard row shown after the title (name) row: the one a sibling with a single standard
    /// row adds after its own (BandPlot, NamedItem3: CaptionRow).
    /// </summary>
    internal AlignmentProperty CreateBaseElement()
    {
        return CaptionRow();
    }
}
