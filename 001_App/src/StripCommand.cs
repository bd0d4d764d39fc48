/*
 * Provides a tool whose one command merges two selected design strips into a single strip.
 * Execution keeps selected SketchSource items with exactly two joints, reads each strip's
 * endpoints in its story and a weight from its first span, then builds a new strip on the first
 * strip's owner at the weight-averaged endpoints. Both originals are then deleted. The selection
 * is cleared on every run of this command, whether a merge happened or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using devDept.Geometry;
using Fluent;

using BuildingDB.Commands.Scenarios;

internal sealed class StripCommand : ToolBase
{
    internal StripCommand(ToolContext context) : base(context, context.GetView())
    {
    }

    public override string ToString() => "Combine Selected Surfaces";

    internal override IEnumerable<ICommand> GetCommands() => new ICommand[] { ComCombineDesignStrips.CombineDesignStrips };

    internal override bool CanExecuteCommand(CommandState request)
    {
        if (request.GetCommand() == ComCombineDesignStrips.CombineDesignStrips)
        {
            // Enabled only for a non-empty sequence parameter; its contents are filtered later in
            // ExecuteCommand.
            if (request.GetCommandParameter() is IEnumerable<object> collection && collection.Any())
                return true;
        }

        return false;
    }

    internal override void UpdateCommandState(CommandState request)
    {
        if (request.GetCommand() == ComCombineDesignStrips.CombineDesignStrips)
        {
            request.SetEnabled(true);
            request.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState request)
    {
        if (request.GetCommand() == ComCombineDesignStrips.CombineDesignStrips)
        {
            if (request.GetCommandParameter() is IEnumerable<object> collection && collection.Any())
            {
                // Items that aren't two-joint SketchSources are dropped, so only a selection
                // holding exactly two such strips gets merged below.
                var designStrips = collection.Where(b => b is SketchSource source && source.Joints.Count == 2).Cast<SketchSource>().ToArray();

                List<(Point3D, Point3D, double)> stripLines = new List<(Point3D, Point3D, double)>();

                foreach (var designStrip in designStrips)
                {
                    // The story is the first building item whose spec's child cache contains the
                    // strip's owner; it is used to resolve each joint's X and Y, with Z fixed at
                    // 0.
                    var story = PrilaFens.WinMain.MBuilding.GetItems().FirstOrDefault(b => b.Spec.GetChildrenCache().Contains<object>(designStrip.GetOwner()));

                    var s = new Point3D(designStrip.Joints[0].GetX(story, PrilaFens.WinMain.ApplyReshapers), designStrip.Joints[0].GetY(story, PrilaFens.WinMain.ApplyReshapers), 0);
                    var e = new Point3D(designStrip.Joints[1].GetX(story, PrilaFens.WinMain.ApplyReshapers), designStrip.Joints[1].GetY(story, PrilaFens.WinMain.ApplyReshapers), 0);

                    var designLine = designStrip.Spans.First();

                    double dx = designLine.GetValue(SketchSegment.DeltaXKey);
                    double dy = designLine.GetValue(SketchSegment.DeltaYKey);

                    // A strip's weight is its first span's DeltaX plus DeltaY value.
                    stripLines.Add((s, e, dx + dy));
                }

                if (stripLines.Count == 2)
                {
                    var designStrip = designStrips.First();

                    var owner = designStrip.GetSourceInfo();

                    designStrip.GetValue(IKindedElement.IndexLiteral);

                    var total = stripLines[0].Item3 + stripLines[1].Item3;

                    // Example: weights 3 and 1 give a total of 4 and factors 0.75 and 0.25, so
                    // starts at X 0 and X 4 merge to X 1.
                    double firstWeight = stripLines[0].Item3 / total;
                    double secondWeight = stripLines[1].Item3 / total;

                    // Levels come from the first strip's joints; the merged strip also reuses that
                    // strip's index, element kind and strip kind, and both width arguments get
                    // half the total weight.
                    var startPoint = new WeightedEntry((stripLines[0].Item1.X * firstWeight) + (stripLines[1].Item1.X * secondWeight), (stripLines[0].Item1.Y * firstWeight) + (stripLines[1].Item1.Y * secondWeight), designStrip.Joints[0].GetLevel(), 0);
                    var endPoint = new WeightedEntry((stripLines[0].Item2.X * firstWeight) + (stripLines[1].Item2.X * secondWeight), (stripLines[0].Item2.Y * firstWeight) + (stripLines[1].Item2.Y * secondWeight), designStrip.Joints[1].GetLevel(), 0);

                    // Create new design strip
                    owner.BuildSketch(total / 2.0, total / 2.0, designStrip.GetValue(IKindedElement.IndexLiteral) as Dimension, (designStrip.GetValue(IKindedElement.LabelLiteral) as BoundaryOwner).ElementKind, (designStrip.GetValue(IKindedElement.TitleLiteral) as SketchOrientation).StripKind, new WeightedEntry[] { startPoint, endPoint });

                    designStrip.Delete();
                    designStrips.Last().Delete();
                }
            }

            ClearSelection();

            request.SetEnabled(true);

            return CommandResult.None;
        }

        return CommandResult.None;
    }
}
