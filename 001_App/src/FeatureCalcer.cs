using System;
using Dialogs;

/// <summary>A named calculated object that also computes a value of its own for a host.</summary>
[Serializable]
internal abstract class FeatureCalcer : CalcerBase
{
    internal FeatureCalcer(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
    }

    internal abstract bool TryEvaluate(ICalcerHost host, out object result);
}
