using System;
using Dialogs;

/// <summary>
/// A frame section of the model as the design steps read it: a named section made of a material
/// (MaterialKey). The sections of the model's section list derive from it.
/// </summary>
[Serializable]
internal class SectionProperty : CalcerBase
{
    internal static readonly CalcerKey MaterialKey = CalcerKey.Framework(typeof(SectionProperty), "Material", typeof(object));

    /// <summary>The names the design steps read the material key by.</summary>
    internal static CalcerKey Material => MaterialKey;
    internal static CalcerKey auou => MaterialKey;

    internal SectionProperty(CalcerNode owner, AnnotationToolCommand command, string name, object material, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(MaterialKey, false, material);
    }

    internal object GetMaterial()
    {
        return GetValue(MaterialKey);
    }

    public override string ToString()
    {
        return GetName();
    }
}
