using System;
using Dialogs;

/// <summary>
/// A default shape profile of the model's profile list (a circle), made in the list it belongs to and known by its name.
/// </summary>
[Serializable]
internal sealed class CircleProfile : CalcerBase
{
    internal CircleProfile(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    public override string ToString()
    {
        return GetName();
    }
}
