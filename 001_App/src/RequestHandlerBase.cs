/*
 * Declares an empty serializable payload type and an abstract serializable handler base that
 * forwards construction and value application to EntityRecord.
 */
using Dialogs;
using System.Collections.Generic;

[System.Serializable]
internal sealed class EmptyPayload
{
    public EmptyPayload()
    {
    }
}

[System.Serializable]
internal abstract partial class RequestHandlerBase : EntityRecord
{
    /// <summary>
    /// Each handler passes its owner, command and name through, with a fixed load mode and flag
    /// that subclasses cannot choose.
    /// </summary>
    internal RequestHandlerBase(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command, name, (LoadMode2)1, true) { }

    protected override void ApplyValues(Dictionary<object, Dialogs.IPropertyItem> values)
    {
        base.ApplyValues(values);
    }
}
