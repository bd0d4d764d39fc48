using System;
using Dialogs;

/// <summary>A named calculated object laid out in a dimension layout that computes the bounds it covers.</summary>
[Serializable]
internal abstract class BoundsCalcerBase : CalcerBase
{
    private readonly DimensionLayout layout;

    internal BoundsCalcerBase(CalcerNode owner, AnnotationToolCommand command, string name, DimensionLayout layout, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
        this.layout = layout;
    }

    internal DimensionLayout GetLayout()
    {
        return layout;
    }

    internal abstract ValueTuple<double, double> ComputeBounds(FrameAnalysis analysis, ICalcerHost host);
}
