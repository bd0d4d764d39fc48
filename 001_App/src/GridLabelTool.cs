using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using Dialogs;

/// <summary>
/// Chooses at which ends the selected grid lines show their labels (none, start, end or both).
/// Ok writes the choice to every selected line as one undo step.
/// </summary>
internal sealed class GridLabelTool : ToolBase
{
    /// <summary>The choice the panel edits.</summary>
    private sealed class LabelSettings
    {
        public CutSettings Side { get; set; } = new CutSettings(AggregateMode.Both);
    }

    private List<IPropertyItem> items;
    private readonly LabelSettings settings = new LabelSettings();
    private GridRow[] lines;

    internal GridLabelTool(ToolContext context) : base(context, context.GetCommandHost())
    {
    }

    public override string ToString() => "Grid Labels";

    internal override void ResetCore()
    {
        items = null;
        lines = null;
    }

    internal override IEnumerable<ICommand> GetCommands() => new ICommand[]
    {
        ComGridLabel.GridLabels,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel
    };

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = new List<IPropertyItem>();
            items.Add(new PropertyItem2(DrawMode.Select));
            items.Add(new KeyedPropertyItem("Labels", new CalcerDescriptor(new ResourceKey(1, "Labels"), "Labels", "Ends of the grid lines that show the label", "Grid Labels"), settings, nameof(LabelSettings.Side), typeof(CutSettings), false, true, CutSettings.GetOptions(), false, string.Empty, false));
            items.Add(new ActionItem2("OK", new CalcerDescriptor(new ResourceKey(1, "OK"), "OK", "Apply to the selected grid lines", "Grid Labels"), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "OK"));
            items.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Close without changes", "Grid Labels"), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
        }
        return items;
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        return state.GetCommand() == ComGridLabel.GridLabels && state.GetCommandParameter() is IEnumerable<object> selected && selected.OfType<GridRow>().Any();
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
        if (state.GetCommand() == ComGridLabel.GridLabels && state.GetCommandParameter() is IEnumerable<object> selected && selected.OfType<GridRow>().Any())
        {
            ResetCore();
            lines = selected.OfType<GridRow>().Distinct().ToArray();
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            state.SetEnabled(true);
            if (lines != null)
            {
                foreach (GridRow line in lines)
                {
                    line.SetCalcerLiteral(GridRow.KindKey, false, settings.Side);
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
