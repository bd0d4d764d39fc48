using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

/// <summary>
/// Copies the selected objects in a rectangular array: columns along X and rows along Y at the
/// given spacings (two picked points set both spacings). The original stays where it is, so a
/// 3 x 2 array adds five copies. All copies are one undo step; Cancel takes them back.
/// </summary>
internal sealed class ArrayCopyTool : ToolBase
{
    private List<IPropertyItem> items;
    private readonly DoubleValueItem columns = new DoubleValueItem(2d, AnnotationToolCommand.Literal);
    private readonly DoubleValueItem rows = new DoubleValueItem(1d, AnnotationToolCommand.Literal);
    private readonly DoubleValueItem spacingX = new DoubleValueItem(0d, AnnotationToolCommand.Standard);
    private readonly DoubleValueItem spacingY = new DoubleValueItem(0d, AnnotationToolCommand.Standard);
    private object[] selection;
    private ProfileSpec? basePoint;
    private int start;

    internal ArrayCopyTool(ToolContext context) : base(context, context.GetHistory())
    {
    }

    public override string ToString() => "Array Copy";

    internal override void ResetCore()
    {
        items = null;
        basePoint = null;
    }

    internal override IEnumerable<ICommand> GetCommands() => new ICommand[]
    {
        ComArray.ArrayCopy,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel
    };

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = new List<IPropertyItem>();
            items.Add(new PropertyItem2(DrawMode.Draw));
            items.Add(new PropertyItem("Columns", new CalcerDescriptor(new ResourceKey(1, "Columns"), "Columns", "Number of columns (along X)", "Array Copy"), columns, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new PropertyItem("Rows", new CalcerDescriptor(new ResourceKey(1, "Rows"), "Rows", "Number of rows (along Y)", "Array Copy"), rows, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new PropertyItem("Spacing X", new CalcerDescriptor(new ResourceKey(1, "Spacing X"), "Spacing X", "Distance between columns", "Array Copy"), spacingX, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new PropertyItem("Spacing Y", new CalcerDescriptor(new ResourceKey(1, "Spacing Y"), "Spacing Y", "Distance between rows", "Array Copy"), spacingY, string.Empty, typeof(IDoubleForUI), false, true));
            items.Add(new ActionItem2("OK", new CalcerDescriptor(new ResourceKey(1, "OK"), "OK", "Make the copies", "Array Copy"), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "OK"));
            items.Add(new ActionItem2("Cancel", new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Close without copying", "Array Copy"), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
        }
        return items;
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        return state.GetCommand() == ComArray.ArrayCopy && state.GetCommandParameter() is IEnumerable<object> objects && objects.Any();
    }

    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == BuildingCommands.PointTwoD || state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.Cancel)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComArray.ArrayCopy && state.GetCommandParameter() is IEnumerable<object> objects && objects.Any())
        {
            ResetCore();
            start = GetContext().GetCurrentIndex();
            // Copied, so later changes to the caller's sequence do not change what is arrayed.
            selection = objects.ToArray();
            state.SetEnabled(true);
            return CommandResult.Continue;
        }
        if (state.GetCommand() == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec point)
        {
            state.SetEnabled(true);
            items = null;
            if (basePoint == null)
            {
                basePoint = point;
                return CommandResult.Continue;
            }
            spacingX.ValueDouble = point.GetWidth() - basePoint.Value.GetWidth();
            spacingY.ValueDouble = point.GetHeight() - basePoint.Value.GetHeight();
            basePoint = null;
            return CommandResult.Continue;
        }
        if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            state.SetEnabled(true);
            PrilaFens.WinMain.Building.BeginBatch();
            foreach ((double X, double Y) offset in Offsets((int)columns.ValueDouble, (int)rows.ValueDouble, spacingX.ValueDouble, spacingY.ValueDouble))
            {
                // The same offset copy the copy tool makes, once per cell of the array.
                foreach (SceneObject item in selection.OfType<SceneObject>().Distinct())
                {
                    item.Calculate(offset.X, offset.Y, item.GetSourceInfo());
                }
            }
            PrilaFens.WinMain.Building.EndBatch(PrilaFens.WinMain.MBuilding);
            GetContext().AddStopPoint(ToString());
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
    /// The offsets of the copies: every cell of columns x rows at the spacings, except the first
    /// (where the original stands). Fewer than one column or row counts as one.
    /// </summary>
    internal static IEnumerable<(double X, double Y)> Offsets(int columns, int rows, double spacingX, double spacingY)
    {
        for (int i = 0; i < System.Math.Max(1, columns); i++)
        {
            for (int j = 0; j < System.Math.Max(1, rows); j++)
            {
                if (i != 0 || j != 0)
                {
                    yield return (i * spacingX, j * spacingY);
                }
            }
        }
    }
}
