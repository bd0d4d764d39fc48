namespace Dialogs
{
    using System;
    using System.Collections.Generic;

    internal interface DUPIL
    {
        /// <summary>
        /// Raised so views can refresh after a property changes.
        /// </summary>
        event EventHandler<PropertyChangeArgs> changeProperties;

        IEnumerable<DUPI> GetProperties();
    }
}
