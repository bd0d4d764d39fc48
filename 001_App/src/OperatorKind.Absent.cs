using System;

internal partial class OperatorKind
{
    // The two standard rows after the title (name) row, in the order the siblings list them after
    // the name (CurvedEntity, DesignCheckElement: CommentRow, then CaptionRow).
    internal AlignmentProperty CreateHeaderElement()
    {
        return CommentRow();
    }

    internal AlignmentProperty CreateNoteElement()
    {
        return CaptionRow();
    }
}

internal partial class OperatorKind
{
    // The material a steel section is imported with into ETABS (PropFrame.ImportProp's material argument): the material's name,
    // the name the model's materials carry as ETABS names them (the main window reads them by that name into Properties).
    internal string ToEtabsIranSteelSection() => ToString();
}
