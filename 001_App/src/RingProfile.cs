using System;
using Dialogs;

/// <summary>
/// A default shape profile of the model's profile list (a ring (hollow circle)), made in the list it belongs to and known by its name.
/// </summary>
[Serializable]
internal sealed class RingProfile : CalcerBase
{
    internal RingProfile(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    public override string ToString()
    {
        return GetName();
    }
}
