using System;
using Dialogs;

/// <summary>
/// A default shape profile of the model's profile list (a composite profile of older models, removed when a model is opened), made in the list it belongs to and known by its name.
/// </summary>
[Serializable]
internal sealed class LegacyProfile : CalcerBase
{
    internal LegacyProfile(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    public override string ToString()
    {
        return GetName();
    }
}
