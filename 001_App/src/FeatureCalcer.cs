using System;
using Dialogs;

/// <summary>A named calculated object.</summary>
[Serializable]
internal abstract partial class FeatureCalcer : CalcerBase
{
    internal FeatureCalcer(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
    }
}
