/// <summary>The other names the windows call the members of a main bar control (ElementRef) by.</summary>
internal static class ElementRefExtensions
{
    /// <summary>The resource key of what the control stands for.</summary>
    internal static ResourceKey UniqueID(this ElementRef element) => element.GetCurrentEntry();

    /// <summary>The resource key again: the closing writes its id for each quick-access entry.</summary>
    internal static ResourceKey GetTabInfo(this ElementRef element) => element.GetCurrentEntry();

    /// <summary>Shows the descriptor given (the one of the language chosen).</summary>
    internal static void OnLanguageContainer(this ElementRef element, CalcerDescriptor info) => element.SetItemInfo(info);
}
