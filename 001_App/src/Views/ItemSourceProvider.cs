using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Views
{
    /// <summary>
    /// The two item lists a DualListWindow shows, taken once when the window is made.
    /// </summary>
    public sealed class ItemSourceProvider
    {
        private readonly List<object> primary;
        private readonly List<object> secondary;

        internal ItemSourceProvider(IEnumerable primary, IEnumerable secondary)
        {
            this.primary = primary == null ? new List<object>() : primary.Cast<object>().ToList();
            this.secondary = secondary == null ? new List<object>() : secondary.Cast<object>().ToList();
        }

        internal IEnumerable GetPrimaryItems()
        {
            return primary;
        }

        internal IEnumerable GetSecondaryItems()
        {
            return secondary;
        }
    }
}
