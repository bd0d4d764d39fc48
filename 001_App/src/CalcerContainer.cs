using System;
using Dialogs;

/// <summary>A calculated object that passes a change of its own on to the objects it holds.</summary>
[Serializable]
internal abstract class CalcerContainer : CalcerBase
{
    internal CalcerContainer(CalcerNode owner, AnnotationToolCommand command, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
    }

    internal virtual void PropagateChange() { }
}
