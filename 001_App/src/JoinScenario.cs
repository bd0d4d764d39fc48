using BuildingDB.Commands.Scenarios;
using System;
using System.Collections.Generic;
using System.Linq;

sealed class JoinScenario : ToolBase {
    internal JoinScenario(ToolContext context)
        : base(context, context.GetModel()) { }

    public override string ToString() {
        return "Component_Label_Join";
    }

    internal override IEnumerable<System.Windows.Input.ICommand> GetCommands() {
        return new System.Windows.Input.ICommand[] {
            ComJoin.Join
        };
    }

    internal override bool CanExecuteCommand(CommandState e) {
        if (ReferenceEquals(e.GetCommand(), ComJoin.Join)) {
            return e.GetCommandParameter() is IEnumerable<object> enm && enm.Any();
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState e) {
        if (ReferenceEquals(e.GetCommand(), ComJoin.Join)) {
            e.SetEnabled(true);
            e.SetKeepOpen(true);
        }
    }

    private bool Eq(double b, double e) {
        return Math.Abs(b - e) < 1e-07;
    }

    internal override CommandResult ExecuteCommand(CommandState e) {
        if (!ReferenceEquals(e.GetCommand(), ComJoin.Join)) {
            return CommandResult.None;
        }
        if (e.GetCommandParameter() is IEnumerable<object> enm && enm.Any()) {


            var lines = new List<List<(NodeMerger, bool)>>();
            var nodes = new List<NodeMerger>(enm.Where(b => b is NodeMerger d && !d.IsRemoved() && d.HasSameKey())
                .Distinct().Cast<NodeMerger>());

            while (CollectionHelpers.HasItems(nodes)) {
                var f = nodes.First();
                nodes.RemoveAt(0);

                var gga = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().FirstOrDefault(b => b.Spec.GetChildrenCache().Contains<object>(f.GetOwner()));
                var ddf = Math.Atan2(gga.GetNodeStates()[f.GetEndNode()].Y - gga.GetNodeStates()[f.GetStartNode()].Y, gga.GetNodeStates()[f.GetEndNode()].X - gga.GetNodeStates()[f.GetStartNode()].X);
                var changed = false;
                foreach (var h in lines) {
                    if (ReferenceEquals(f.GetOwner(), h.First().Item1.GetOwner())) {
                        var jdy = h.First().Item2 ? h.First().Item1.GetEndNode() : h.First().Item1.GetStartNode();
                        var jmy = h.Last().Item2 ? h.Last().Item1.GetStartNode() : h.Last().Item1.GetEndNode();
                        double dre = Math.Atan2(gga.GetNodeStates()[jmy].Y - gga.GetNodeStates()[jdy].Y, gga.GetNodeStates()[jmy].X - gga.GetNodeStates()[jdy].X);
                        if (Eq(ddf, dre) || Eq(ddf + Math.PI, dre) || Eq(ddf - Math.PI, dre)) {
                            if (f.GetEndNode().IsSameAs(jdy)) {
                                changed = true;
                                h.Insert(0, (f, false));
                            } else if (f.GetStartNode().IsSameAs(jdy)) {
                                changed = true;
                                h.Insert(0, (f, true));
                            } else if (f.GetEndNode().IsSameAs(jmy)) {
                                changed = true;
                                h.Add((f, true));
                            } else if (f.GetStartNode().IsSameAs(jmy)) {
                                changed = true;
                                h.Add((f, false));
                            }
                        }
                    }
                }
                if (!changed) {
                    lines.Add(new List<(NodeMerger, bool)> {
                        (f, false)
                    });
                }
            }


            NodeMerger joined;
            foreach (var h in lines.Where(bb => bb.Count > 1)) {
                var first = h.First().Item2 ? h.First().Item1.GetEndNode() : h.First().Item1.GetStartNode();
                var end = h.Last().Item2 ? h.Last().Item1.GetStartNode() : h.Last().Item1.GetEndNode();
                var sst = h.First().Item1;
                var stories = GetModel().GetCount();
                var story = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().FirstOrDefault(pp => 
                    pp.Spec.GetChildrenCache().Contains<object>(sst.GetOwner()));

                do {
                    stories = GetModel().GetCount();
                    foreach (var f in h.Select(b => b.Item1).Where(b => b != null && !b.IsRemoved()).ToArray()) {
                        f.Remove();
                    }
                } while (stories < GetModel().GetCount());


                joined = sst.GetSourceInfo().CreateBeamPiece(
                    story.GetNodeStates()[first].X, story.GetNodeStates()[first].Y, story.GetNodeStates()[end].X, story.GetNodeStates()[end].Y,
                    first.GetLevel(), end.GetLevel(), first.GetIndex(), end.GetIndex(),
                    sst.GetValue(NodeMerger.SourceProperty));
                stories = GetModel().GetCount();

                if (stories < sst.GetContainer().GetCount() && joined != null) {
                    sst.MergeFrom(joined);
                }
            }
        }

        Refresh();
        e.SetEnabled(true);
        return CommandResult.None;
    }
}
