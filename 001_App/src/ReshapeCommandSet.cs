using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PrilaFens;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Tool that splits selected design strips at a picked point and redraws each as two dashed
/// boundary pieces.
/// </summary>
internal sealed class ReshapeCommandSet : ToolBase
{
    private List<IPropertyItem> ScenarioIndependentTools;
    private SketchSource[] MarkedGridTies;
    private int? MyFileAndWhenSav;

    internal ReshapeCommandSet(ToolContext A_) : base(A_, A_.GetScenDB()) { }
    public override string ToString() => "Auto Strips";

    internal override void ResetState()
    {
        ScenarioIndependentTools = null;
        MyFileAndWhenSav = null;
        base.ResetState();
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[] {
            ComDesignStripSplit.DesignStripSplit,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,CommonCommandsDa.Cancel,CommonCommandsDa.RightClick
        };
    }

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (ScenarioIndependentTools == null)
        {
            ScenarioIndependentTools = new List<IPropertyItem>();

            ScenarioIndependentTools.Add(new PropertyItem2(DrawMode.Draw));
            ScenarioIndependentTools.Add(new ActionItem2("2", new CalcerDescriptor(new ResourceKey(1, ""), "2", "", "", null), false, CommonCommandsDa.Ok, null, ButtonStyle.Large, "2"));
            ScenarioIndependentTools.Add(new ActionItem2("3", new CalcerDescriptor(new ResourceKey(1, ""), "3", "", "", null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Large, "3"));
        }
        return ScenarioIndependentTools;
    }

    internal override Boolean CanExecuteCommand(CommandState A_)
    {
        if (A_.GetCommand() == ComDesignStripSplit.DesignStripSplit)
        {
            var lineList = A_.GetCommandParameter() as IEnumerable<object>;
            if (lineList != null && lineList.Any()) return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState A_)
    {
        if (A_.GetCommand() == BuildingCommands.PointTwoD || A_.GetCommand() == CommonCommandsDa.Ok || A_.GetCommand() == CommonCommandsDa.Cancel || A_.GetCommand() == CommonCommandsDa.RightClick)
        {
            A_.SetEnabled(true);
            A_.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState A_)
    {
        if (A_.GetCommand() == ComDesignStripSplit.DesignStripSplit)
        {
            var Selection = A_.GetCommandParameter() as IEnumerable<object>;
            if (Selection != null && Selection.Any())
            {
                // Only strips with exactly two cuts are kept, because the split below reads
                // Cuts[0] and Cuts[1] as the two ends.
                MarkedGridTies = Selection.Where(X => X is SketchSource && ((SketchSource)X).Joints.Count == 2).Cast<SketchSource>().ToArray();

                // ResetState clears the tool list and the saved transaction handle, so the
                // transaction must be opened after it or it would be discarded.
                ResetState();
                // The handle is kept so that Cancel can abort every change made while the tool is
                // open.
                MyFileAndWhenSav = GetScenDB().InTnx();
                A_.SetEnabled(true);
                return CommandResult.Started;
            }
        }

        if (A_.GetCommand() == BuildingCommands.PointTwoD)
        {
            var point2D = A_.GetCommandParameter();

            if (point2D is ProfileSpec)
            {
                var currentPoint = (ProfileSpec)point2D;
                // Each marked strip is split at the projection of the same picked point onto its
                // own cut line.
                for (int i = 0; i < MarkedGridTies.Length; i++)
                {
                    SketchSource L = MarkedGridTies[i];
                    // Member is null when no frame analysis holds this strip's element; the cut
                    // coordinates are then read with a null member.
                    var member = WinMain.MBuilding.GetFrameAnalyses().Where(TA => TA.Spec.GetChildrenCache().Contains<object>(L.GetSourceInfo())).FirstOrDefault();

                    var t1 = new Point2D(L.Joints[0].GetX(member, WinMain.ApplyReshapers), L.Joints[0].GetY(member, WinMain.ApplyReshapers));
                    var t2 = new Point2D(L.Joints[1].GetX(member, WinMain.ApplyReshapers), L.Joints[1].GetY(member, WinMain.ApplyReshapers));

                    var segment = L.Spans.First();
                    double widthStart = segment.GetValue(SketchSegment.WidthStart);
                    double widthEnd = segment.GetValue(SketchSegment.WidthEnd);
                    // Total strip width; each dashed line is drawn with half of it on either side,
                    // so start 2 and end 4 give 3 per side.
                    double s = widthStart + widthEnd;

                    var lineSegment = new Segment2D(t1, t2);
                    // Project gives the parameter of the picked point along t1 to t2, and PointAt
                    // turns it back into the point on the line.
                    var cp = lineSegment.Project(new Point2D(currentPoint.GetWidth(), currentPoint.GetHeight()));
                    var ep = lineSegment.PointAt(cp);

                    var p1 = new WeightedEntry((t1.X + t1.X) / 2, (t1.Y + t1.Y) / 2, L.Joints[0].GetLevel(), 0);
                    var p2 = new WeightedEntry((t2.X + t2.X) / 2, (t2.Y + t2.Y) / 2, L.Joints[1].GetLevel(), 0);
                    // The split point takes its free coordinate from the second cut.
                    var p3 = new WeightedEntry((ep.X + ep.X) / 2, (ep.Y + ep.Y) / 2, L.Joints[1].GetLevel(), 0);

                    var direc = L.GetSourceInfo();
                    // Two pieces are drawn, cut one to split point and split point to cut two, so
                    // the split point becomes a shared vertex.
                    direc.BuildDesignStripPoly(s / 2, s / 2, L.GetValue(IKindedElement.IndexLiteral), (L.GetValue(IKindedElement.LabelLiteral) as BoundaryOwner).Kind, (L.GetValue(IKindedElement.TitleLiteral) as SketchOrientation).Strip, new[] { p1, p3 });
                    direc.BuildDesignStripPoly(s / 2, s / 2, L.GetValue(IKindedElement.IndexLiteral), (L.GetValue(IKindedElement.LabelLiteral) as BoundaryOwner).Kind, (L.GetValue(IKindedElement.TitleLiteral) as SketchOrientation).Strip, new[] { p3, p2 });

                    L.Delete();
                }
                A_.SetEnabled(true);
                // Dropping the cached tool items makes ToolItems rebuild them on the next request.
                ScenarioIndependentTools = null;
                return CommandResult.Done;
            }
        }
        if (A_.GetCommand() == CommonCommandsDa.Ok)
        {
            A_.SetEnabled(true);
            return CommandResult.Done;
        }

        if (A_.GetCommand() == CommonCommandsDa.RightClick)
        {
            A_.SetEnabled(true);
            return CommandResult.Done;
        }

        if (A_.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Rolls back the transaction opened when the split started.
            GetScenDB().AbortTnx(MyFileAndWhenSav);
            A_.SetEnabled(true);

            return CommandResult.Done;
        }
        return CommandResult.Done;
    }
}
