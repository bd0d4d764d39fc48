/// <summary>
/// A control of the main bar that stands for a command or tab: it carries the resource key of
/// what it stands for and the descriptor (title, description) shown for it, which the language
/// switch replaces.
/// </summary>
internal interface ElementRef
{
    ResourceKey GetCurrentEntry();

    CalcerDescriptor GetCurrentInfo();

    CalcerDescriptor GetItemInfo();

    void SetItemInfo(CalcerDescriptor info);
}
