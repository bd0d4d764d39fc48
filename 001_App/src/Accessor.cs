using System;
using Dialogs;

/// <summary>
/// A term of a combination list (a binder's item): which element, column or anchor it reads, the
/// load case and the factor it applies.
/// </summary>
[Serializable]
internal class Accessor : BaseNode
{
    internal static readonly CalcerKey LoadCase = CalcerKey.Framework(typeof(Accessor), "LoadCase", typeof(object));
    internal static readonly CalcerKey ElementKey = CalcerKey.Framework(typeof(Accessor), "ElementKey", typeof(object));
    internal static readonly CalcerKey AnchorKey = CalcerKey.Framework(typeof(Accessor), "AnchorKey", typeof(object));
    internal static readonly CalcerKey FactorKey = CalcerKey.Framework(typeof(Accessor), "FactorKey", typeof(object));
    internal static readonly CalcerKey ColumnKey = CalcerKey.Framework(typeof(Accessor), "ColumnKey", typeof(object));
    internal static readonly CalcerKey ValueKey = CalcerKey.Framework(typeof(Accessor), "ValueKey", typeof(object));
    internal static readonly CalcerKey CoefficientKey = CalcerKey.Framework(typeof(Accessor), "CoefficientKey", typeof(double));
    internal static readonly CalcerKey ElementProperty = CalcerKey.Framework(typeof(Accessor), "ElementProperty", typeof(object));
    internal static readonly CalcerKey ElementStep = CalcerKey.Framework(typeof(Accessor), "ElementStep", typeof(object));
    internal static readonly CalcerKey FactorStep = CalcerKey.Framework(typeof(Accessor), "FactorStep", typeof(object));
    internal static readonly CalcerKey RatioKey = CalcerKey.Framework(typeof(Accessor), "RatioKey", typeof(double));
    internal static readonly CalcerKey TargetKey = CalcerKey.Framework(typeof(Accessor), "TargetKey", typeof(object));
    internal static readonly CalcerKey TermKey = CalcerKey.Framework(typeof(Accessor), "TermKey", typeof(object));

    internal Accessor(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, hosts)
    {
        SetCalcerLiteral(RatioKey, false, 1d);
    }
}
