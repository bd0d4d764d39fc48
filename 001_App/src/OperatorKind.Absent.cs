using System;

internal partial class OperatorKind
{
    // The two standard rows after the title (name) row, in the order the siblings list them after
    // the name (CurvedEntity, DesignCheckElement: __n8de3..., then __n4e57...).
    internal AlignmentProperty CreateHeaderElement()
    {
        return __n8de34750f79f951bf404276e();
    }

    internal AlignmentProperty CreateNoteElement()
    {
        return __n4e5751d054e65b50b2e6f2b0();
    }
}

internal partial class OperatorKind
{
    // The material a steel section is imported with into ETABS (PropFrame.ImportProp's material argument): the material's name,
    // the name the model's materials carry as ETABS names them (the main window reads them by that name into Properties).
    internal string ToEtabsIranSteelSection() => ToString();
}
