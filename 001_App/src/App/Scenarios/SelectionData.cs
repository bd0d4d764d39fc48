using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace App.Scenarios
{
    /// <summary>
    /// The two lists a TwoListWindow shows side by side: the entries that can be chosen and the
    /// ones chosen. An entry of both lists is shown only among the chosen ones.
    /// </summary>
    public sealed class SelectionData
    {
        private readonly List<object> available;
        private readonly List<object> selected;

        internal SelectionData(IEnumerable available, IEnumerable selected)
        {
            this.selected = selected == null ? new List<object>() : selected.Cast<object>().ToList();
            this.available = available == null ? new List<object>() : available.Cast<object>().Where(item => !this.selected.Contains(item)).ToList();
        }

        internal IEnumerable GetAvailableItems()
        {
            return available;
        }

        internal IEnumerable GetSelectedItems()
        {
            return selected;
        }
    }
}
