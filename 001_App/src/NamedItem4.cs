using System;
using Dialogs;

/// <summary>
/// A named tag of the model (a seismic rule, a primary tag of imported members ...), made in the
/// list it belongs to; members refer to it by object and it is shown by its name.
/// </summary>
[Serializable]
internal sealed class NamedItem4 : CalcerBase
{
    internal NamedItem4(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
    }

    internal string ToText()
    {
        return GetName();
    }

    public override string ToString()
    {
        return GetName();
    }
}
