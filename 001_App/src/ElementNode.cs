/*
 * Supplies a node whose lookup returns a named seismic rule from the builder's source, and whose
 * resolved values for an arc entity with an attached arde are a single colored label that places
 * the level's pier members in plan. The color comes from the pier centroid scaled across the
 * building extents, and it is darkened when the level lies above the matching measure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;
using devDept.Geometry;

[Serializable]
internal sealed class ElementNode : NodeBase
{
    internal ElementNode(ItemRegistry registry, List<NodeBase> nodes, string key, Action onUpdate, Action<NodeBase> onAdd, Action<NodeBase, bool, ChangeArgs> onChange, bool isEnabled, Action<NodeBase> onRemove) : base(registry, nodes, key, onUpdate, onAdd, onChange, isEnabled, onRemove)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994992207));
    }
    internal override object FindValue(string name, RegionBuilder2 builder)
    {
        // Returns the first rule whose name matches exactly, or null when none does.
        var match = Enumerable.FirstOrDefault(Enumerable.Where<NamedItem4>(builder.GetSource().SeismicRules, u => u.ReadName() == name));
        if (match != null)
        {
            return match;
        }
        return null;
    }
    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object entity, RegionBuilder2 builder, object context, bool flag)
    {
        var arc = entity as ArcEntity;
        if (arc is object && arc.arde is object)
        {
            double range;
            byte red, green;
            var isAbove = false;
            // The measure is matched to this arc by reference identity; without one, isAbove stays
            // false and the color is not darkened.
            var measure = Enumerable.FirstOrDefault(Enumerable.Where<DynamicValue>(ItemSource.GetMeasures(builder), f => ReferenceEquals(f.GetPrimaryKey(), arc)));
            if (measure is object)
            {
                isAbove = arc.arde.Level.tdf > measure.GetMinZ();
            }
            // Each distinct (X, Y) pair counts once, so points stacked at different Z do not
            // weight the average.
            var points = Enumerable.Distinct(Enumerable.Select(Enumerable.SelectMany<DynamicValue, Point3D>(arc.arde.Level.GetPierMembers(), v => v.GetPointList()), v => (v.X, v.Y))).ToArray();
            var centerX = Enumerable.Average(Enumerable.Select(points, v => v.Item1));
            var centerY = Enumerable.Average(Enumerable.Select(points, v => v.Item2));
            range = 100 + 54;
            // Maps the center into 100..254; for example, a center halfway between GetSpanY and
            // GetScaleX gives 100 + 154 * 0.5 = 177.
            red = (byte)(100 + range * (centerX - WinMain.MBuilding.GetSpanY()) / (WinMain.MBuilding.GetScaleX() - WinMain.MBuilding.GetSpanY()));
            green = (byte)(100 + range * (centerY - WinMain.MBuilding.GetSpanZ()) / (WinMain.MBuilding.GetScaleY() - WinMain.MBuilding.GetSpanZ()));
            var shade = (byte)(100 + range);
            if (isAbove)
            {
                red = (byte)(red / 1.5);
                green = (byte)(green / 1.5);
                shade = (byte)(shade / 1.5);
            }
            var label = Math.Round(centerX).ToString() + StringDecoder.GetString(994831036) + Math.Round(centerY).ToString();
            return new object[] { new ColoredLabel((true, 255, red, green, 0), label) };
        }
        return new object[0];
    }
}
