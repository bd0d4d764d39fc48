using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

/// <summary>
/// Sets the height of the selected stories (the amount each story is made with, 300 by default).
/// The field starts at the height of the lowest selected story; Ok applies it to all of them as
/// one undo step.
/// </summary>
internal sealed class StoryHeightCommand : ToolBase
{
    private List<IPropertyItem> items;
    private readonly DoubleValueItem height = new DoubleValueItem(300d, AnnotationToolCommand.Standard);
    private StoryInfo[] stories;

    internal StoryHeightCommand(ToolContext context) : base(context, context.GetHistory())
    {
    }

    public override string ToString() => "Story Height";

    internal override void ResetCore()
    {
        items = null;
        stories = null;
    }

    internal override IEnumerable<ICommand> GetCommands() => new ICommand[]
    {
        ComStoryHeight.SetStoryHeight,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel
    };

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = new List<IPropertyItem>();
            items.Add(new PropertyItem2(DrawMode.Select));
            items.Add(new PropertyItem("Height", new CalcerDescriptor(new ResourceKey(1, "Height"), "Height", "Height of each selected story", "Story Height"), height, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new ActionItem2("OK", new CalcerDescriptor(new ResourceKey(1, "OK"), "OK", "Apply the height", "Story Height"), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "OK"));
            items.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Close without changes", "Story Height"), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
        }
        return items;
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        // The stories come as a list of objects: the main window's story list sends its selected items.
        return state.GetCommand() == ComStoryHeight.SetStoryHeight && state.GetCommandParameter() is System.Collections.IEnumerable selected && selected.OfType<StoryInfo>().Any();
    }

    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.Cancel)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComStoryHeight.SetStoryHeight && state.GetCommandParameter() is System.Collections.IEnumerable selected && selected.OfType<StoryInfo>().Any())
        {
            ResetCore();
            stories = selected.OfType<StoryInfo>().OrderBy(story => story.GetOrder()).ToArray();
            height.ValueDouble = stories[0].GetAmount();
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            state.SetEnabled(true);
            // A story needs a height: zero or less leaves the stories as they are.
            if (stories != null && height.ValueDouble > 0)
            {
                foreach (StoryInfo story in stories)
                {
                    story.SetCalcerLiteral(StoryInfo.Amount, false, height.ValueDouble);
                }
                GetContext().AddStopPoint(ToString());
            }
            ResetCore();
            return CommandResult.Done;
        }
        if (state.GetCommand() == CommonCommandsDa.Cancel)
        {
            state.SetEnabled(true);
            ResetCore();
            return CommandResult.Cancel;
        }
        return CommandResult.None;
    }
}
