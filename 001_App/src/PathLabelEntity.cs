/*
 * Draws a path label entity. It either builds a LinearPath of weight 2 from its stored points or
 * reuses and recolours existing layer entities, and picks a fixed colour from its preview,
 * emphasis and warning flags. When the appearance supplies text lines, it adds a red caption at
 * the average vertex position. The constructor folds each stored field into HashCode and Equals
 * compares the same fields, so labels with equal fields hash and compare alike as far as the base
 * class allows. ClassifyItems returns its groups, both keyed 0, through UpdateCollections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

internal sealed class PathLabelEntity : EntityBase2
{
    private bool isEmphasized;
    private bool isPreview;
    private bool extraFlag;
    private double measure;
    private PointChain points;
    private bool isWarning;

    public PathLabelEntity(object owner, AnalysisContext context, IEnumerable<Point3D> points, bool isEmphasized, bool isPreview, double measure, bool extraFlag, bool isWarning, BuildContext2 buildContext)
        : base(1, new object[] { owner }, context, null, buildContext)
    {
        this.isPreview = isPreview;
        this.isEmphasized = isEmphasized;
        this.measure = measure;
        this.extraFlag = extraFlag;
        this.points = new PointChain(points, false);
        this.isWarning = isWarning;
        // Each field is mixed in with the multiply-by-23 step in a fixed order; a field compared
        // in Equals must also be mixed in here, or equal objects could hash differently.
        HashCode = HashCode * 23 + this.points.GetHashCode();
        HashCode = HashCode * 23 + isPreview.GetHashCode();
        HashCode = HashCode * 23 + isEmphasized.GetHashCode();
        HashCode = HashCode * 23 + measure.GetHashCode();
        HashCode = HashCode * 23 + extraFlag.GetHashCode();
        HashCode = HashCode * 23 + isWarning.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Base equality must hold first; only then are this class's six fields compared.
        if (!base.Equals(obj))
        {
            return false;
        }
        PathLabelEntity other = obj as PathLabelEntity;
        return !ReferenceEquals(other, null)
            && points == other.points
            && isPreview == other.isPreview
            && isEmphasized == other.isEmphasized
            && measure == other.measure
            && isWarning == other.isWarning
            && extraFlag == other.extraFlag;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        List<Entity> entities = new List<Entity>();
        List<Label> labels = new List<Label>();
        // Both dictionaries wrap the lists created above, so items added to entities or labels
        // later end up in the returned groups.
        Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>>();
        entityGroups[0] = entities;
        Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>>();
        labelGroups[0] = labels;

        (bool, Color, string[]) style = state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], builder, Parameter);
        // When the appearance says not to show, the still-empty groups are returned.
        if (!style.Item1)
        {
            return UpdateCollections(entityGroups, labelGroups);
        }

        // With no entities from GetEntities(), a 2-weight path is built from the points. A preview path
        // gets no EntityData, so it is not linked back to Arguments[0].
        if (!GetEntities().Any())
        {
            LinearPath path = new LinearPath(new List<Point3D>(points.Points));
            path.LineWeight = 2f;
            if (!isPreview)
            {
                path.EntityData = Arguments[0];
            }
            path.ColorMethod = colorMethodType.byLayer;
            path.LineWeightMethod = colorMethodType.byLayer;
            path.Color = GetColor(style.Item2);
            entities.Add(path);
        }
        else
        {
            // Entities from EntitiesByLayer[0] are recoloured in place, and only where the colour differs.
            entities.AddRange(EntitiesByLayer[0]);
            Color color = GetColor(style.Item2);
            foreach (Entity entity in entities)
            {
                if (color != entity.Color)
                {
                    entity.Color = color;
                }
            }
        }

        // The caption joins the style.Item3 lines with a StringDecoder separator placed only
        // between lines, so a single line is used unchanged.
        string text = string.Empty;
        if (style.Item3 != null && style.Item3.Length != 0)
        {
            foreach (string line in style.Item3)
            {
                if (text != string.Empty)
                {
                    text += StringDecoder.GetString(994830606);
                }
                text += line;
            }
        }

        if (style.Item3 != null && style.Item3.Length != 0 && entityGroups[0].Any())
        {
            // The average runs over all vertices, not per entity: vertices at x = 0 and 2 in one
            // entity and 4 in another give (0 + 2 + 4) / 3 = 2. Entities with null Vertices add
            // nothing; if none in the group has any, Average gets an empty sequence and throws.
            double x = entityGroups[0].SelectMany(entity => Coordinates(entity, vertex => vertex.X)).Average();
            double y = entityGroups[0].SelectMany(entity => Coordinates(entity, vertex => vertex.Y)).Average();
            double z = entityGroups[0].SelectMany(entity => Coordinates(entity, vertex => vertex.Z)).Average();
            TextOnly label = EntityBase2.CreateTextLabel(new Point3D(x, y, z), text, Color.Red, state.GetFontSize());
            // White at alpha 150 behind the red caption text.
            label.FillColor = Color.FromArgb(150, 255, 255, 255);
            labels.Add(label);
        }
        return UpdateCollections(entityGroups, labelGroups);
    }

    private static IEnumerable<double> Coordinates(Entity entity, Func<Point3D, double> selector)
    {
        if (entity.Vertices == null)
        {
            return new double[0];
        }
        return entity.Vertices.Select(selector);
    }

    /// <summary>
    /// Every branch overwrites the incoming colour, so the result depends only on the flags;
    /// preview wins over emphasis, and the warning flag matters only when emphasized.
    /// </summary>
    private Color GetColor(Color color)
    {
        if (isPreview)
        {
            color = Color.FromArgb(255, 230, 128);
        }
        else if (isEmphasized)
        {
            if (isWarning)
            {
                color = Color.FromArgb(200, 255, 51, 0);
            }
            else
            {
                color = Color.FromArgb(200, 0, 0, 255);
            }
        }
        else
        {
            color = Color.FromArgb(200, 0, 0, 250);
        }
        return color;
    }
}
