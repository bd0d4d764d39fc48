using System;

/// <summary>
/// A child of a drawn member that refers to a load case with a plain value (beside EdgeRef, which
/// adds a category, and CompositeMember, which groups several): the case is the item's own
/// (ChildItem2.Descriptor), the value is kept under ValueKey. DynamicValue reads both and adds no
/// assignment for it.
/// </summary>
[Serializable]
internal sealed class ScalarRef : ChildItem2
{
    internal static readonly TypedValueNode ValueKey = CalcerKey.FrameworkValue(typeof(ScalarRef), "Value", AnnotationToolCommand.Standard);

    internal ScalarRef(ModelContext owner, AnnotationToolCommand command, string name, LoadCaseElement element, double value, params Dialogs.ICalcerHost[] hosts) : base(owner, command, name, element, hosts)
    {
        SetCalcerLiteral(ValueKey, false, value);
    }
}
