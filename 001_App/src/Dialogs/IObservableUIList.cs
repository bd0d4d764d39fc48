/*
 * Lists implementing this expose their items as a plain sequence and raise two change events.
 */
namespace Dialogs
{
    using System;
    using System.Collections;

    internal interface IObservableUIList
    {
        event EventHandler<EventArgs> onChangeSubsOrUseds_UIList;
        event EventHandler<EventArgs> onChangeThis_UIList;

        IEnumerable GetItems();
    }
}
