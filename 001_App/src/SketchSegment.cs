using System;
using Dialogs;

/// <summary>
/// One segment of a schematic sketch (SketchSource): the span between joints index - 1 and index on
/// frame line frameLine, extruded on one side of the centreline. It keeps its widths and offsets as
/// literals, read by the strip drawings (WidthStart/WidthEnd, DeltaX + DeltaY = whole width) and by
/// ProfileSketch (SampleX/SampleY).
/// </summary>
[Serializable]
internal sealed class SketchSegment : CalcerBase
{
    internal static readonly CalcerKey WidthStart = CalcerKey.Framework(typeof(SketchSegment), "WidthStart", typeof(double));
    internal static readonly CalcerKey WidthEnd = CalcerKey.Framework(typeof(SketchSegment), "WidthEnd", typeof(double));
    internal static readonly CalcerKey DeltaXKey = CalcerKey.Framework(typeof(SketchSegment), "DeltaX", typeof(double));
    internal static readonly CalcerKey DeltaYKey = CalcerKey.Framework(typeof(SketchSegment), "DeltaY", typeof(double));
    internal static readonly CalcerKey SampleXKey = CalcerKey.Framework(typeof(SketchSegment), "SampleX", typeof(double));
    internal static readonly CalcerKey SampleYKey = CalcerKey.Framework(typeof(SketchSegment), "SampleY", typeof(double));

    internal readonly SketchSource Sketch;
    internal readonly int FrameLine;
    internal readonly int Index;
    internal readonly iExtrusionPoint Side;

    internal SketchSegment(CalcerNode owner, AnnotationToolCommand command, SketchSource sketch, int frameLine, int index, iExtrusionPoint side, double width, double depth, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        Sketch = sketch;
        FrameLine = frameLine;
        Index = index;
        Side = side;
        SetCalcerLiteral(WidthStart, false, width);
        SetCalcerLiteral(WidthEnd, false, width);
        // The width is split evenly on both sides of the centreline, so DeltaX + DeltaY = width.
        SetCalcerLiteral(DeltaXKey, false, width / 2.0);
        SetCalcerLiteral(DeltaYKey, false, width / 2.0);
        // A profile samples each segment at its position along the sketch and its depth.
        SetCalcerLiteral(SampleXKey, false, (double)index);
        SetCalcerLiteral(SampleYKey, false, depth);
    }

    /// <summary>The numeric value of one of the segment's keys.</summary>
    internal new double GetValue(CalcerKey key) => Convert.ToDouble(base.GetValue(key));

    /// <summary>Takes over the widths, offsets and samples of the same segment of a rebuilt sketch.</summary>
    internal void CopyStateFrom(SketchSegment source)
    {
        foreach (CalcerKey key in new[] { WidthStart, WidthEnd, DeltaXKey, DeltaYKey, SampleXKey, SampleYKey })
        {
            CopyValue(source, this, key);
        }
    }
}
