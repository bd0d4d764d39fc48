/*
 * Implementers yield their property items and raise a changeProperties event carrying
 * PropertyChangeArgs.
 */
namespace Dialogs
{
    using System;
    using System.Collections.Generic;

    internal interface IPropertyEntryList
    {
        event EventHandler<PropertyChangeArgs> changeProperties;

        IEnumerable<IPropertyItem> GetProperties();
    }
}
