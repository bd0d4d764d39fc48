using System;

/// <summary>
/// The third named tag of a scene object, beside its primary tag (NamedItem4) and its secondary
/// tag (FinalState): a named row of the model the scene object's attribute key points at, which
/// an area assignment of the export model keeps with the other two. Made like NamedItem4, its
/// name stored under the item-count key.
/// </summary>
[Serializable]
internal sealed class SceneAttribute : CalcerBase
{
    internal SceneAttribute(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    public override string ToString()
    {
        return GetName();
    }
}
