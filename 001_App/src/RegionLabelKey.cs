/*
 * Serves as a hashable key for a region annotation and builds the entities that draw it. The
 * constructor folds the wrapped region and a force value into the inherited hash, and Equals
 * compares both after the base check. ClassifyItems creates a transparent mesh from the region
 * outline and a caption at the outline's average point on the first call. Later calls reuse the
 * layer 0 entities already stored. Every path returns through UpdateCollections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using Region = devDept.Eyeshot.Entities.Region;

internal sealed class RegionLabelKey : EntityBase2
{
    private RegionWrapper region;
    private double forceValue;

    public RegionLabelKey(object owner, AnalysisContext context, Region region, double forceValue)
        : base(1, new object[] { owner }, context, null, null)
    {
        this.region = new RegionWrapper(region);
        this.forceValue = forceValue;
        // Multiplying by 23 before each addition mixes the region and force value into the base
        // hash in order, so keys that are equal here also hash alike.
        this.HashCode = (this.HashCode * 23) + this.region.GetHashCode();
        this.HashCode = (this.HashCode * 23) + forceValue.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }

        RegionLabelKey other = obj as RegionLabelKey;
        return other != null && this.region == other.region && this.forceValue == other.forceValue;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        var entities = new List<Entity>();
        var entityGroups = new Dictionary<int, IEnumerable<Entity>> { [0] = entities };
        var labels = new List<Label>();
        var labelGroups = new Dictionary<int, IEnumerable<Label>> { [0] = labels };
        // Both early exits return the group dictionaries with empty lists, so nothing is drawn
        // when there is no master object or it declines.
        if (state.GetMasterSelectObject() == null) return UpdateCollections(entityGroups, labelGroups);
        if (!state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], builder, Parameter).Item1) return UpdateCollections(entityGroups, labelGroups);
        if (!GetEntities().Any())
        {
            var elevation = 1200d;
            var outline = region.GetRegion();
            // The outline is lowered 10 units below the text, so the mesh sits at 1190 and the
            // caption at 1200, which keeps the text above the fill.
            outline.Translate(0, 0, elevation - 10);
            var mesh = outline.ConvertToMesh(0.0, Mesh.natureType.ColorSmooth);
            mesh.ColorMethod = colorMethodType.byEntity;
            mesh.EdgeStyle = Mesh.edgeStyleType.Free;
            // An alpha of 0 makes the fill fully transparent.
            mesh.Color = Color.FromArgb(0, 250, 250, 250);
            entities.Add(mesh);
            var points = outline.GetPointsForBb().ToArray();
            // The centre is the mean of all points except the last. For example,
            // (0,0),(4,0),(4,2),(0,2),(0,0) gives (2,1). With no points, Average throws.
            var centerX = points.Take(points.Length - 1).Select(u => u.X).Average();
            var centerY = points.Take(points.Length - 1).Select(u => u.Y).Average();
            // The force is rounded to four decimals, so 12.345678 shows as 12.3457.
            var caption = StringDecoder.GetString(994826352) + (Math.Round(forceValue, 4)).ToString() + StringDecoder.GetString(994826245);
            var text = new Text(centerX, centerY, 400, caption, 20, Text.alignmentType.MiddleCenter);
            text.Translate(0, 0, elevation);
            text.Color = Color.FromArgb(0, 0, 0);
            text.ColorMethod = colorMethodType.byEntity;
            entities.Add(text);
        }
        else
        {
            entities.AddRange(EntitiesByLayer[0]);
        }

        return UpdateCollections(entityGroups, labelGroups);
    }

    private Color GetColorOrDefault(Color c)
    {
        // An empty colour is replaced by a semi-transparent one with alpha 150.
        if (c == Color.Empty) c = Color.FromArgb(150, 220, 225, 0);
        return c;
    }
}
