using System;
using Dialogs;

/// <summary>The fourteen value slots of a section, each a key of the section object.</summary>
[Serializable]
internal class SectionSlotKeys : CalcerBase
{
    internal static readonly CalcerKey Value1 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value1", typeof(object));
    internal static readonly CalcerKey Value2 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value2", typeof(object));
    internal static readonly CalcerKey Value3 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value3", typeof(object));
    internal static readonly CalcerKey Value4 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value4", typeof(object));
    internal static readonly CalcerKey Value5 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value5", typeof(object));
    internal static readonly CalcerKey Value6 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value6", typeof(object));
    internal static readonly CalcerKey Value7 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value7", typeof(object));
    internal static readonly CalcerKey Value8 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value8", typeof(object));
    internal static readonly CalcerKey Value9 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value9", typeof(object));
    internal static readonly CalcerKey Value10 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value10", typeof(object));
    internal static readonly CalcerKey Value11 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value11", typeof(object));
    internal static readonly CalcerKey Value12 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value12", typeof(object));
    internal static readonly CalcerKey Value13 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value13", typeof(object));
    internal static readonly CalcerKey Value14 = CalcerKey.Framework(typeof(SectionSlotKeys), "Value14", typeof(object));

    internal SectionSlotKeys(CalcerNode owner, AnnotationToolCommand command, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
    }
}
