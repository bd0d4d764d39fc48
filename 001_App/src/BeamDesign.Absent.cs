using System.Collections.Generic;
using System.Linq;
using Dialogs;

internal sealed partial class BeamDesign
{
    /// <summary>
    /// The hosts the design was made with; a copy (Duplicate) takes the same ones, as a column
    /// design's copy takes its children.
    /// </summary>
    internal IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return GetParentHosts().ToArray();
    }
}
