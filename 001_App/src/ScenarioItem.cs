/*
 * Adapts a calculation module descriptor into an item that dialogs can show as a large button and
 * run as a command. Explicit interface members forward to the internal getters. The header is the
 * title, the display name is the description, and both category and tag are the descriptor's
 * category. The descriptor resource comes from the owner.
 */
using System.Windows.Input;

internal sealed class ScenarioItem : ItemBase, Dialogs.ICommandProvider, Dialogs.IPropertyItem
{
    private readonly object key;
    private readonly bool isAllowed;
    private readonly CalcerDescriptor moduleDesc;
    private readonly ICommand command;

    internal ScenarioItem(object key, CalcerDescriptor moduleDesc, bool isAllowed, ICommand command)
        : base(true, true)
    {
        this.key = key;
        this.moduleDesc = moduleDesc;
        this.isAllowed = isAllowed;
        this.command = command;
    }

    object Dialogs.IPropertyItem.Key => key;

    internal CalcerDescriptor GetSource() => moduleDesc;

    internal string GetTitle() => moduleDesc.Title;

    internal string GetDescription() => moduleDesc.Description;

    internal string GetKeyName() => moduleDesc.GetCategory();

    /// <summary>
    /// isAllowed is fixed at construction, so the enabled state does not change during the item's
    /// lifetime.
    /// </summary>
    internal bool GetIsEnabled() => isAllowed;

    internal ButtonStyle GetKind() => ButtonStyle.Large;

    ICommand Dialogs.ICommandProvider.GetCommand()
    {
        return command;
    }

    /// <summary>
    /// This item supplies no command parameter; null is returned.
    /// </summary>
    object Dialogs.ICommandProvider.GetParameter() => null;

    object Dialogs.ICommandProvider.GetTag() => GetKeyName();

    ResourceKey Dialogs.IDisplayable.GetDescriptor() => moduleDesc.GetOwner();

    string Dialogs.IDisplayable.GetHeader() => GetTitle();

    string Dialogs.IDisplayable.GetDisplayName() => GetDescription();

    string Dialogs.IDisplayable.GetCategory() => GetKeyName();

    ButtonStyle Dialogs.IDisplayable.GetFormatter() => GetKind();
}
