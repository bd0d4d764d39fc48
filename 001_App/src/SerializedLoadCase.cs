/*
 * Load case item that passes all of its constructor arguments straight to ChildItem2 and adds no
 * state of its own.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal class SerializedLoadCase : ChildItem2
{
    #region Methods / Initialization
    internal SerializedLoadCase(
        ModelContext owner,
        AnnotationToolCommand command,
        string name,
        LoadCaseElement element,
        params Dialogs.ICalcerHost[] hosts) : base(owner, command, name, element, hosts)
    {

    }

    protected override void RestoreState(
        Dictionary<object, Dialogs.IPropertyItem> items)
    {
        // Restoring is left entirely to the base, so load cases restore exactly as other
        // ChildItem2 items.
        base.RestoreState(items);
    }
    #endregion
}
