/*
 * Supplies a view's entities for one source object, adding them only when the master selection
 * object reports that source's appearance as collected; no labels are added here.
 */
using System.Collections.Generic;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using Label = devDept.Eyeshot.Labels.Label;

internal sealed class ViewEntityCollector : EntityBase2
{
    /// <summary>
    /// The source goes to the base as the only argument and is read back later as Arguments[0].
    /// </summary>
    public ViewEntityCollector(object source, AnalysisContext context, BuildContext2 buildContext) : base(1, new object[] { source }, context, null, buildContext)
    {
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
            return false;

        return obj is ViewEntityCollector;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        var entities = new List<Entity>();
        var labels = new List<Label>();

        var entityGroups = new Dictionary<int, IEnumerable<Entity>>();
        // Both groups use key 0 and hold the list references, so entities added to the list later
        // show through the dictionary.
        entityGroups[0] = entities;

        var labelGroups = new Dictionary<int, IEnumerable<Label>>();
        labelGroups[0] = labels;

        if (!state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter).Item1)
            return UpdateCollections(entityGroups, labelGroups);

        if (GetEntities().Any())
            entities.AddRange(GetEntities());

        return UpdateCollections(entityGroups, labelGroups);
    }
}
