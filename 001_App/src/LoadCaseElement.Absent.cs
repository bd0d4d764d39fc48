using System;

internal sealed partial class LoadCaseElement
{
    // The three standard rows of the object, first, middle and last, in the order its siblings
    // list them (CurvedEntity, DeckUnfilledSection, DesignCheckElement: NameRow, CommentRow,
    // CaptionRow), as this case lists header, description and footer around its own rows.
    internal AlignmentProperty CreateHeaderProperty()
    {
        return NameRow();
    }

    internal AlignmentProperty CreateDescriptionProperty()
    {
        return CommentRow();
    }

    internal AlignmentProperty CreateFooterProperty()
    {
        return CaptionRow();
    }

    /// <summary>The title the case's modifier writes its report under: the case's shown name.</summary>
    internal string GetTitle()
    {
        return GetDisplayText();
    }

    /// <summary>Tells the views of the model that the case (its state, modifier and states offered) changed.</summary>
    private void NotifyChanged()
    {
        Invalidate();
        GetContext()?.NotifyChanged();
    }
}
