/*
 * Abstract base for result-extraction loads, always passing false to BeamLoad; ApplyState only
 * defers to the base.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal abstract class ResultExtractionBase :
    BeamLoad
{
    internal ResultExtractionBase(LoadHost host,
        AnnotationToolCommand command, string name) : base(host, command, name, false)
    {
    }

    protected override void ApplyState(Dictionary<object, Dialogs.IPropertyItem> state)
    {
        base.ApplyState(state);
    }
}
