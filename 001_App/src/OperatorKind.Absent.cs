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
