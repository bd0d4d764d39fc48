using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;

/// <summary>
/// Splits each selected frame where another selected frame crosses it, the counterpart of the
/// join tool: the frame is removed and rebuilt as one frame per piece between its crossings (on
/// its own element and levels, keeping its source), so a beam crossed by two others becomes three.
/// Frames no other selected frame crosses are left as they are. One run is one undo step.
/// </summary>
internal sealed class SplitCommand : ToolBase
{
    internal SplitCommand(ToolContext context) : base(context, context.GetModel())
    {
    }

    public override string ToString() => "Split Frames";

    internal override IEnumerable<ICommand> GetCommands() => new ICommand[] { ComSplit.Split };

    internal override bool CanExecuteCommand(CommandState state)
    {
        return state.GetCommand() == ComSplit.Split && state.GetCommandParameter() is IEnumerable<object> selected && selected.OfType<NodeMerger>().Skip(1).Any();
    }

    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == ComSplit.Split)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() != ComSplit.Split || !(state.GetCommandParameter() is IEnumerable<object> selected))
        {
            return CommandResult.None;
        }
        state.SetEnabled(true);
        NodeMerger[] frames = selected.OfType<NodeMerger>().Where(frame => !frame.IsRemoved()).Distinct().ToArray();
        // Every frame's ends are read before anything is removed, so the crossings are those of
        // the frames as selected.
        var ends = new List<(NodeMerger Frame, FrameAnalysis Story, double X0, double Y0, double X1, double Y1)>();
        foreach (NodeMerger frame in frames)
        {
            FrameAnalysis story = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().FirstOrDefault(analysis => analysis.Spec.GetChildrenCache().Contains<object>(frame.GetOwner()));
            if (story == null)
            {
                continue;
            }
            var start = story.GetNodeStates()[frame.GetStartNode()];
            var end = story.GetNodeStates()[frame.GetEndNode()];
            ends.Add((frame, story, start.X, start.Y, end.X, end.Y));
        }
        foreach (var item in ends)
        {
            double[] cuts = SplitParameters(item.X0, item.Y0, item.X1, item.Y1,
                ends.Where(other => other.Frame != item.Frame && other.Story == item.Story).Select(other => (other.X0, other.Y0, other.X1, other.Y1))).ToArray();
            if (cuts.Length == 0)
            {
                continue;
            }
            var first = item.Frame.GetStartNode();
            var last = item.Frame.GetEndNode();
            var source = item.Frame.GetValue(NodeMerger.SourceProperty) as NamedItem3;
            var owner = item.Frame.GetSourceInfo();
            item.Frame.Remove();
            double[] bounds = new[] { 0d }.Concat(cuts).Concat(new[] { 1d }).ToArray();
            for (int i = 0; i < bounds.Length - 1; i++)
            {
                // Inner points stand on the start's level; the frame's own ends keep theirs.
                var toNode = i == bounds.Length - 2 ? last : first;
                owner.CreateBeamPiece(
                    item.X0 + (item.X1 - item.X0) * bounds[i], item.Y0 + (item.Y1 - item.Y0) * bounds[i],
                    item.X0 + (item.X1 - item.X0) * bounds[i + 1], item.Y0 + (item.Y1 - item.Y0) * bounds[i + 1],
                    first.GetLevel(), toNode.GetLevel(), i == 0 ? first.GetIndex() : 0, i == bounds.Length - 2 ? last.GetIndex() : 0,
                    source);
            }
        }
        GetContext().AddStopPoint(ToString());
        Refresh();
        return CommandResult.None;
    }

    /// <summary>
    /// Where the segment (x0, y0)-(x1, y1) is crossed by the others, as fractions of its length
    /// strictly between its ends, ascending and each once. Parallel segments and crossings at an
    /// end (within 1E-7) do not split it.
    /// </summary>
    internal static IEnumerable<double> SplitParameters(double x0, double y0, double x1, double y1, IEnumerable<(double X0, double Y0, double X1, double Y1)> others)
    {
        const double tolerance = 1E-07;
        var result = new List<double>();
        double dx = x1 - x0;
        double dy = y1 - y0;
        foreach (var other in others)
        {
            double ex = other.X1 - other.X0;
            double ey = other.Y1 - other.Y0;
            double denominator = dx * ey - dy * ex;
            if (Math.Abs(denominator) < tolerance)
            {
                continue;
            }
            double t = ((other.X0 - x0) * ey - (other.Y0 - y0) * ex) / denominator;
            double u = ((other.X0 - x0) * dy - (other.Y0 - y0) * dx) / denominator;
            if (t > tolerance && t < 1 - tolerance && u >= -tolerance && u <= 1 + tolerance
                && !result.Any(existing => Math.Abs(existing - t) < tolerance))
            {
                result.Add(t);
            }
        }
        return result.OrderBy(t => t);
    }
}
