using System;

internal sealed partial class FinalState
{
    // The two standard rows after the object's own name row, in the order its siblings list them
    // after the name (CurvedEntity, DeckUnfilledSection, DesignCheckElement: CommentRow, then CaptionRow).
    internal AlignmentProperty CreateExpressionItem()
    {
        return CommentRow();
    }

    internal AlignmentProperty CreateDisplayedItem()
    {
        return CaptionRow();
    }
}
