/// <summary>The other names the windows call the members of a main bar control (ElementRef) by.</summary>
internal static class ElementRefExtensions
{
    /// <summary>The resource key of what the control stands for.</summary>
    internal static ResourceKey UniqueID(this ElementRef element) => element.GetCurrentEntry();

    /// <summary>The descriptor shown for the control.</summary>
    internal static CalcerDescriptor __nb6661a890e55575a4f05b6b2(this ElementRef element) => element.GetItemInfo();

    internal static CalcerDescriptor GetTabInfo(this ElementRef element) => element.GetCurrentInfo();

    /// <summary>Shows the descriptor given (the one of the language chosen).</summary>
    internal static void OnLanguageContainer(this ElementRef element, CalcerDescriptor info) => element.SetItemInfo(info);
}
