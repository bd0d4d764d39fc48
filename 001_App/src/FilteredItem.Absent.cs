using System.Collections.Generic;
using System.Linq;
using Dialogs;

internal sealed partial class FilteredItem
{
    // The hosts a grip row offers are the named item's children (its grip points, which the grip
    // editor resolves BarPosition on) that the row's filter accepts.
    bool IGroupItem.HasGroups() {
        return ((IGroupItem)this).GetGroups().Any();
    }

    IEnumerable<ICalcerHost> IGroupItem.GetGroups() {
        if (namedItem == null) {
            return Enumerable.Empty<ICalcerHost>();
        }
        return namedItem.EnumerateChildren().Where(((IGroupItem)this).Accepts).ToList();
    }
}
