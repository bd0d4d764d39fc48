using System;

/// <summary>
/// The plain literal-initializer step that ItemGroup2's menu adds beside DefaultLiteralInitializer, made
/// with the same three arguments. Nothing reads anything of it beyond what every step (CalcItemBase) has,
/// so it adds no member.
/// </summary>
[Serializable]
internal sealed class LiteralInitializer : CalcItemBase
{
    internal LiteralInitializer(CalcerList<CalcItemBase> owner, AnnotationToolCommand command, string name, params Dialogs.ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
    }
}
