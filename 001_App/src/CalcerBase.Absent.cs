using System;
using System.Collections.Generic;

internal partial class CalcerBase
{
    /// <summary>
    /// The pairs of table names (first: the name used) that a load case's modifier gives for the
    /// tables it is written to (LoadCaseElement.GetTableNames); a modifier without them gives none.
    /// </summary>
    internal static readonly CalcerKey TableNamesKey = Key2("TableNames", typeof((string, string)[]));

    /// <summary>
    /// The report rows of the object (a load case's modifier writes its lines here, see
    /// ElementSchema and SensitivityReport); an object that writes none returns an empty list.
    /// </summary>
    internal virtual List<ChildItem> BuildReport(ReportBuilder builder, RegionBuilder2 region, BuildContext context, string suffix)
    {
        return new List<ChildItem>();
    }

    /// <summary>
    /// The one standard row a simple object shows (GridRow after its own rows): the row a sibling
    /// with a single standard row adds (BandPlot, NamedItem3: CaptionRow).
    /// </summary>
    internal AlignmentProperty CreateDefaultItem()
    {
        return CaptionRow();
    }

    private ResourceKey identityKey;

    /// <summary>
    /// The object's own key: made once, kept with the object (saved with it), so names built from
    /// it stay unique (BlockSource appends its id to its block names) and a table that records an
    /// object by it finds the same object again (the analysis frames' keys, RebarSizingCommand).
    /// </summary>
    internal ResourceKey GetIdentityKey()
    {
        if (identityKey == null)
        {
            identityKey = new ResourceKey(0);
        }
        return identityKey;
    }

    /// <summary>
    /// The command that made the object, read as its source: the filled deck's summary report goes from its slab material through
    /// the command to the steel the command pairs with its default concrete on a deck (AnnotationToolCommand.GetDefinition).
    /// </summary>
    internal AnnotationToolCommand GetSource() => GetCommand();
}
