using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

/// <summary>
/// Divides the distance between two picked points into equal parts and places a node at every
/// inner division point (N parts give N - 1 nodes), on the story of the first point. Each pair of
/// picks is one undo step; Cancel takes back everything placed since the command started.
/// </summary>
internal sealed class DividePointsScenario : ToolBase
{
    private List<IPropertyItem> items;
    private readonly DoubleValueItem parts = new DoubleValueItem(2d, AnnotationToolCommand.Literal);
    private ProfileSpec? firstPoint;
    private int start;

    internal DividePointsScenario(ToolContext context) : base(context, context.GetModel())
    {
    }

    public override string ToString() => "Divide Between Points";

    internal override void ResetCore()
    {
        items = null;
        firstPoint = null;
    }

    internal override IEnumerable<ICommand> GetCommands() => new ICommand[]
    {
        ComDivideN.DivideN,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel,
        CommonCommandsDa.RightClick
    };

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = new List<IPropertyItem>();
            items.Add(new PropertyItem2(DrawMode.Draw));
            items.Add(new PropertyItem("Parts", new CalcerDescriptor(new ResourceKey(1, "Parts"), "Parts", "Number of equal parts", "Divide"), parts, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new ActionItem2("Close", new CalcerDescriptor(new ResourceKey(1, "Close"), "Close", "Keep the nodes placed and close", "Divide"), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "Close"));
            items.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Remove the nodes placed and close", "Divide"), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
        }
        return items;
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        return state.GetCommand() == ComDivideN.DivideN && state.GetCommandParameter() is StoryInfo;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == BuildingCommands.PointTwoD || state.GetCommand() == CommonCommandsDa.Ok
            || state.GetCommand() == CommonCommandsDa.Cancel || state.GetCommand() == CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComDivideN.DivideN && state.GetCommandParameter() is StoryInfo)
        {
            ResetCore();
            start = GetContext().GetCurrentIndex();
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (state.GetCommand() == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec point)
        {
            state.SetEnabled(true);
            if (firstPoint == null)
            {
                firstPoint = point;
                return CommandResult.Continue;
            }
            ProfileSpec first = firstPoint.Value;
            firstPoint = null;
            BuildingElement element = first.GetFirstKind().GetOwnerNode();
            foreach ((double X, double Y) division in DivisionPoints(first.GetWidth(), first.GetHeight(), point.GetWidth(), point.GetHeight(), (int)parts.ValueDouble))
            {
                element.AddNode(element, division.X, division.Y, PrilaFens.WinMain.CurrentLevel, 0);
            }
            GetContext().AddStopPoint(ToString());
            return CommandResult.Continue;
        }
        if (state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            ResetCore();
            return CommandResult.Done;
        }
        if (state.GetCommand() == CommonCommandsDa.Cancel)
        {
            state.SetEnabled(true);
            GetContext().RollbackTo(start);
            ResetCore();
            return CommandResult.Cancel;
        }
        return CommandResult.None;
    }

    /// <summary>
    /// The inner points dividing the segment from (x0, y0) to (x1, y1) into equal parts, from the
    /// first end on; fewer than two parts give none.
    /// </summary>
    internal static IEnumerable<(double X, double Y)> DivisionPoints(double x0, double y0, double x1, double y1, int parts)
    {
        for (int i = 1; i < parts; i++)
        {
            double t = (double)i / parts;
            yield return (x0 + (x1 - x0) * t, y0 + (y1 - y0) * t);
        }
    }
}
