using System;
using Dialogs;

/// <summary>
/// The limits of a drawing: the corners of the area the model is drawn and exported in (the
/// limits tool sets them from two picked points, first the minimum then the maximum corner) and
/// the margins left around it.
/// </summary>
[Serializable]
internal sealed class TimerState : CalcerBase
{
    internal static readonly CalcerKey LimitMinX = CalcerKey.Framework(typeof(TimerState), "MinX", typeof(double));
    internal static readonly CalcerKey LimitMinY = CalcerKey.Framework(typeof(TimerState), "MinY", typeof(double));
    internal static readonly CalcerKey LimitMaxX = CalcerKey.Framework(typeof(TimerState), "MaxX", typeof(double));
    internal static readonly CalcerKey LimitMaxY = CalcerKey.Framework(typeof(TimerState), "MaxY", typeof(double));
    internal static readonly CalcerKey MarginLeft = CalcerKey.Framework(typeof(TimerState), "MarginLeft", typeof(double));
    internal static readonly CalcerKey MarginTop = CalcerKey.Framework(typeof(TimerState), "MarginTop", typeof(double));

    /// <summary>The corners read back are the limits.</summary>
    internal static readonly CalcerKey CornerX1 = LimitMinX;
    internal static readonly CalcerKey CornerY1 = LimitMinY;
    internal static readonly CalcerKey CornerX2 = LimitMaxX;
    internal static readonly CalcerKey CornerY2 = LimitMaxY;

    internal TimerState(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
        SetCalcerLiteral(LimitMinX, false, 0d);
        SetCalcerLiteral(LimitMinY, false, 0d);
        SetCalcerLiteral(LimitMaxX, false, 0d);
        SetCalcerLiteral(LimitMaxY, false, 0d);
        SetCalcerLiteral(MarginLeft, false, 0d);
        SetCalcerLiteral(MarginTop, false, 0d);
    }
}
