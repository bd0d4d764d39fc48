using System;

/// <summary>
/// A text parameter of the model (one of the tool command's text parameters, the choices of a
/// node merger's offset): a named item, shown by its name.
/// </summary>
[Serializable]
internal sealed class DynamicResult21 : CalcerBase
{
    internal DynamicResult21(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    public override string ToString()
    {
        return GetName();
    }
}
