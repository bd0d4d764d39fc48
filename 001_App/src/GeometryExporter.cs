/*
 * Records, per node context id, the text of a node's selected items, then uses those recorded
 * names to filter the building's stories and pass the matching frame axes and shell outlines to a
 * shared selection call. RegisterGroup must run before ApplySelection for a group's names to reach
 * the intersection step. All of ApplySelection's work runs on the main window's dispatcher.
 */
using PrilaFens;
using CSiAPIv1;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable()]
internal sealed class GeometryExporter : NamedGuid
{
    internal Dictionary<Guid, List<string>> GroupNames = new Dictionary<Guid, List<string>>();

    public GeometryExporter(string name) : base(name)
    {
    }

    internal void RegisterGroup(NodeBase node)
    {
        List<string> names = new List<string>();
        foreach (object child in node.GetSelectedData(null))
        {
            names.Add(node.GetItemText(child));
        }
        // Assigning through the indexer replaces any earlier list for the same context id instead
        // of throwing.
        GroupNames[node.Context.GetId()] = names;
    }

    public override string ToString()
    {
        return base.ToString();
    }

    // Sends the selected frames and shells to ETABS
    internal override void ApplySelection(SelectMode Whom, cSapModel EtabsModel, EtabsData2 OpsiModel)
    {
        // Nothing happens when no master select object exists. Otherwise the body runs
        // synchronously through Invoke.
        if (WinMain.MasterSelectObject != null) WinMain.winMainThis.Dispatcher.Invoke(() =>
        {

            // When a command is active, a one-step command is executed before the selection is
            // gathered.
            if (WinMain.MBuilding.GetSource().CommandSet.GetActiveCommand() != null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), WinMain.winMainThis);
            }


            var Selected = WinMain.winMainThis.AllSelectables(new[] { 1 });

            var MaskMStoriesDetailed = WinMain.MasterSelectObject.IntersectResults(new ViewDisplayState(), WinMain.MBuilding, Selected, GroupNames);

            // Frame-plan items supply line segments and dynamic values supply point lists.
            // Distinct drops repeated items before the casts.
            var MaskSegments = WinMain.MBuilding.GetStories().Where(x => x is FramePlanItem && MaskMStoriesDetailed.Contains(x.GetPrimaryKey())).Distinct().Cast<FramePlanItem>().ToArray(); //beam
            var MaskPlanars = WinMain.MBuilding.GetStories().Where(x => x is DynamicValue && MaskMStoriesDetailed.Contains(x.GetPrimaryKey())).Distinct().Cast<DynamicValue>().ToArray(); //shell

            List<Segment3D> Segs = MaskSegments.Select(x => x.Axis).ToList();
            List<List<Point3D>> planes = MaskPlanars.Select(x => x.GetPointList()).ToList();

            NamedGuid.SelectFramesAndAreas(Segs, planes, Whom, EtabsModel, OpsiModel);
        });
    }
}
