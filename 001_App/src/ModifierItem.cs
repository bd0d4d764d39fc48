using System;

/// <summary>
/// The plain modifier step that ItemGroup2's menu adds beside FrameModifiers and AreaModifierCalcer. Its
/// only caller makes it with the list, the model, a unique name and an empty second text, as those two
/// are made; nothing reads anything of it beyond what every step (CalcItemBase) has, so it adds no member.
/// </summary>
[Serializable]
internal sealed class ModifierItem : CalcItemBase
{
    /// <summary>
    /// The text argument is not passed on, as in FrameModifiers.
    /// </summary>
    internal ModifierItem(CalcerList<CalcItemBase> owner, AnnotationToolCommand command, string name, string text, params Dialogs.ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
    }
}
