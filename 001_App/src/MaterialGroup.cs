using System;
using Dialogs;

/// <summary>
/// A group of materials of the model (the default one is made with the model and protected from
/// deletion), made in the model's list of material groups and known by its name.
/// </summary>
[Serializable]
internal sealed class MaterialGroup : CalcerBase
{
    internal static readonly CalcerKey DefaultKey2 = CalcerKey.Framework(typeof(MaterialGroup), "IsDefault", typeof(bool));

    internal MaterialGroup(CalcerNode owner, AnnotationToolCommand command, string name, bool isDefault) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(DefaultKey2, false, isDefault);
    }

    internal bool IsDefault()
    {
        return GetValue(DefaultKey2) is bool value && value;
    }

    public override string ToString()
    {
        return GetName();
    }
}
