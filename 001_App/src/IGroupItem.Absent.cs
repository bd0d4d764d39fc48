using System.Collections.Generic;
using Dialogs;

internal partial interface IGroupItem
{
    /// <summary>Whether the named item has a host this row accepts (a row without one gets no selector).</summary>
    bool HasGroups();

    /// <summary>The hosts of the named item (its grip points) that this row accepts, offered by the group selector.</summary>
    IEnumerable<ICalcerHost> GetGroups();
}
