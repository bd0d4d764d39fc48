using System;

internal sealed partial class LoadCaseElement
{
    // The three standard rows of the object, first, middle and last, in the order its siblings
    // list them (CurvedEntity, DeckUnfilledSection, DesignCheckElement: __n86c0..., __n8de3...,
    // __n4e57...), as this case lists header, description and footer around its own rows.
    internal AlignmentProperty CreateHeaderProperty()
    {
        return __n86c0740e53e46fc064f1f3b0();
    }

    internal AlignmentProperty CreateDescriptionProperty()
    {
        return __n8de34750f79f951bf404276e();
    }

    internal AlignmentProperty CreateFooterProperty()
    {
        return __n4e5751d054e65b50b2e6f2b0();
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
