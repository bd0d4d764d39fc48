using System;
using Dialogs;

/// <summary>
/// The drawing context of a model (units, arc segmentation, pen sets): a named calculated object whose
/// keys every host under it can read.
/// </summary>
[Serializable]
internal class ContextKey : CalcerBase
{
    internal static readonly CalcerKey ArcKey = CalcerKey.Framework(typeof(ContextKey), "ArcKey", typeof(object));
    internal static readonly CalcerKey ArcSegment = CalcerKey.Framework(typeof(ContextKey), "ArcSegment", typeof(object));
    internal static readonly CalcerKey ArcSegmentKey = CalcerKey.Framework(typeof(ContextKey), "ArcSegmentKey", typeof(object));
    internal static readonly CalcerKey ArcValue = CalcerKey.Framework(typeof(ContextKey), "ArcValue", typeof(object));
    internal static readonly CalcerKey PenSetA = CalcerKey.Framework(typeof(ContextKey), "PenSetA", typeof(object));
    internal static readonly CalcerKey PenSetB = CalcerKey.Framework(typeof(ContextKey), "PenSetB", typeof(object));
    internal static readonly CalcerKey PenSetC = CalcerKey.Framework(typeof(ContextKey), "PenSetC", typeof(object));
    internal static readonly CalcerKey PenSetD = CalcerKey.Framework(typeof(ContextKey), "PenSetD", typeof(object));
    internal static readonly CalcerKey Segment = CalcerKey.Framework(typeof(ContextKey), "Segment", typeof(object));
    internal static readonly CalcerKey Unit = CalcerKey.Framework(typeof(ContextKey), "Unit", typeof(object));
    internal static readonly CalcerKey UnitKey = CalcerKey.Framework(typeof(ContextKey), "UnitKey", typeof(object));
    internal static readonly CalcerKey Units = CalcerKey.Framework(typeof(ContextKey), "Units", typeof(object));
    internal static readonly CalcerKey awhk = CalcerKey.Framework(typeof(ContextKey), "awhk", typeof(object));

    internal ContextKey(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }
}
