/*
 * Adapts a CalcerDescriptor and its context into an item that the Dialogs interfaces can display,
 * key and invoke. Display calls forward to the descriptor: the header is its Title, the display
 * name is its Description, the descriptor is its owner, and the category is its own category.
 * Command calls return the command, parameter and category string given at construction, and the
 * key is the host object. Every field is readonly and set once, so the item never changes after it
 * is built.
 */
using System.Windows;
using System.Windows.Input;


internal sealed class ActionItem2 : ItemBase, Dialogs.ICommandProvider, Dialogs.IDisplayable, Dialogs.IPropertyItem
    {
    private readonly object HostObject;
    private readonly CalcerDescriptor TabDef;
    private readonly bool IsChecked;
    private readonly ButtonStyle IconKind;
    private readonly ICommand HeaderCommand;
    private readonly object HeaderCommandParameter;
    private readonly string Category;
    /// <summary>
    /// Each argument is stored as given; a null TabDef shows up only when a display member
    /// dereferences it.
    /// </summary>
    internal ActionItem2(object HostObject, CalcerDescriptor TabDef, bool IsChecked, ICommand HeaderCommand, object HeaderCommandParameter, ButtonStyle IconKind, string Category) : base(true, true)
        {
        this.HostObject = HostObject;
        this.TabDef = TabDef;
        this.IsChecked = IsChecked;
        this.IconKind = IconKind;
        this.HeaderCommand = HeaderCommand;
        this.HeaderCommandParameter = HeaderCommandParameter;
        this.Category = Category;
        }

    object Dialogs.IPropertyItem.Key
        {
        get
            {
            return HostObject;
            }
        }

    internal CalcerDescriptor GetSource()
        {
        return TabDef;
        }

    ResourceKey Dialogs.IDisplayable.GetDescriptor()
        {
        return TabDef.GetOwner();
        }

    string Dialogs.IDisplayable.GetHeader()
        {
        return TabDef.Title;
        }

    string Dialogs.IDisplayable.GetDisplayName()
        {
        return TabDef.Description;
        }

    string Dialogs.IDisplayable.GetCategory()
        {
        return TabDef.GetCategory();
        }

    internal bool GetIsPinned()
        {
        return IsChecked;
        }

    ButtonStyle Dialogs.IDisplayable.GetFormatter()
        {
        return IconKind;
        }

    ICommand Dialogs.ICommandProvider.GetCommand()
        {
        return HeaderCommand;
        }

    object Dialogs.ICommandProvider.GetParameter()
        {
        return HeaderCommandParameter;
        }

    /// <summary>
    /// The tag is the Category argument, not the descriptor's category that GetCategory returns.
    /// </summary>
    object Dialogs.ICommandProvider.GetTag()
        {
        return Category;
        }
    }
