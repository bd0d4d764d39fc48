using System;

internal sealed partial class FinalState
{
    // The two standard rows after the object's own name row, in the order its siblings list them
    // after the name (CurvedEntity, DeckUnfilledSection, DesignCheckElement: __n8de3..., then __n4e57...).
    internal AlignmentProperty CreateExpressionItem()
    {
        return __n8de34750f79f951bf404276e();
    }

    internal AlignmentProperty CreateDisplayedItem()
    {
        return __n4e5751d054e65b50b2e6f2b0();
    }
}
