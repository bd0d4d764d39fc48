using System;

namespace DaDB.UI.PropertyItemValue
{
    /// <summary>
    /// A text value of a property row that spans several lines: the property panel shows it
    /// wrapped and right-to-left, in a text box that accepts returns. Only the value's type is
    /// tested; the text itself is the row's bound value.
    /// </summary>
    [Serializable]
    internal sealed class MultilineText
    {
    }
}
