/*
 * Describes one drawable section and turns it into display entities. The constructor stores every
 * input and folds it into HashValue. It passes the base a source list that CollectSources builds
 * from the source object and the two optional groups' keys. Equals compares the same inputs.
 * GenerateEntities first asks the view's master select object to prepare, then either reuses the
 * first cached entity set or builds new entities. The new entities are translucent meshes for the
 * two optional groups, dimension or marker shapes for groups with a target, and two black lines
 * per segment pair.
 */
using System.Collections.Generic;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Color = System.Drawing.Color;
using Label = devDept.Eyeshot.Labels.Label;

/// <summary>
/// Labels are never produced; GenerateEntities always returns an empty label set at key 0.
/// </summary>
internal sealed class SectionEntity : EntityBase2
{
    /// <summary>
    /// Every constructor input is kept so Equals can compare it; the region is stored inside a new
    /// RegionWrapper.
    /// </summary>
    private bool _option1;
    private bool _option2;
    private bool _option3;
    private bool _isHighlighted;
    private double _elevation;
    private RegionWrapper _region;
    private Group _firstGroup;
    private Group _secondGroup;
    private IEnumerable<Group> _groups;
    private IEnumerable<(Segment2D, Segment2D)> _segmentPairs;

    public SectionEntity(
        object source,
        DynamicValue[] values,
        AnalysisContext context,
        bool option1,
        bool option2,
        bool option3,
        bool isHighlighted,
        double elevation,
        Region region,
        Group firstGroup,
        Group secondGroup,
        IEnumerable<Group> groups,
        IEnumerable<(Segment2D, Segment2D)> segmentPairs)
        : base(1, CollectSources(source, firstGroup, secondGroup), context, null, null)
    {
        _option1 = option1;
        _option2 = option2;
        _option3 = option3;
        _isHighlighted = isHighlighted;
        _elevation = elevation;
        _region = new RegionWrapper(region);
        _firstGroup = firstGroup;
        _secondGroup = secondGroup;
        _groups = groups;
        _segmentPairs = segmentPairs;

        // Each step multiplies by 23 before adding, so order matters. Starting from 0 with option1
        // true and option2 false gives 0*23+1=1, then 1*23+0=23, since a bool hashes to 1 or 0.
        HashValue = HashValue * 23 + option1.GetHashCode();
        HashValue = HashValue * 23 + option2.GetHashCode();
        HashValue = HashValue * 23 + option3.GetHashCode();
        HashValue = HashValue * 23 + isHighlighted.GetHashCode();
        HashValue = HashValue * 23 + elevation.GetHashCode();
        HashValue = HashValue * 23 + region.GetHashCode();
        // Null groups are skipped rather than hashed, so a missing group adds no step.
        if (firstGroup != null)
        {
            HashValue = HashValue * 23 + firstGroup.GetHashCode();
        }
        if (secondGroup != null)
        {
            HashValue = HashValue * 23 + secondGroup.GetHashCode();
        }
        // groups and segmentPairs must not be null. They are enumerated here and again in Equals
        // and GenerateEntities, so they must give the same items in the same order each time, and
        // reordering them changes the hash.
        foreach (Group group in groups)
        {
            HashValue = HashValue * 23 + group.GetHashCode();
        }
        foreach ((Segment2D, Segment2D) pair in segmentPairs)
        {
            HashValue = HashValue * 23 + pair.GetHashCode();
        }
    }

    /// <summary>
    /// Flattens an object[] source into the list, or adds a single non-null source, then adds the
    /// keys of the groups that are present. For example, source {a, b} with only firstGroup g gives
    /// {a, b, g.Key}, and a null source with no groups gives an empty array.
    /// </summary>
    private static object[] CollectSources(object source, Group firstGroup, Group secondGroup)
    {
        var result = new List<object>();
        if (source is object[] array)
        {
            result.AddRange(array);
        }
        else if (source != null)
        {
            result.Add(source);
        }
        if (firstGroup != null)
        {
            result.Add(firstGroup.Key);
        }
        if (secondGroup != null)
        {
            result.Add(secondGroup.Key);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Checks base equality first, then the fields; groups and segment pairs must match item by
    /// item in order.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }
        SectionEntity other = obj as SectionEntity;
        return (object)other != null
            && _elevation == other._elevation
            && _region == other._region
            && _firstGroup == other._firstGroup
            && _secondGroup == other._secondGroup
            && _groups.SequenceEqual(other._groups)
            && _segmentPairs.SequenceEqual(other._segmentPairs)
            && _option1 == other._option1
            && _option2 == other._option2
            && _option3 == other._option3
            && _isHighlighted == other._isHighlighted;
    }

    /// <summary>
    /// Both result dictionaries use key 0 and hold the same list objects that are filled below, so
    /// adding to entities also fills entitySets.
    /// </summary>
    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) GenerateEntities(ViewDisplayState view, RegionBuilder2 builder)
    {
        var entities = new List<Entity>();
        var labels = new List<Label>();
        var entitySets = new Dictionary<int, IEnumerable<Entity>>();
        entitySets[0] = entities;
        var labelSets = new Dictionary<int, IEnumerable<Label>>();
        labelSets[0] = labels;

        // When preparation on the first source reports false, empty sets are returned and nothing
        // is built.
        if (!view.GetMasterSelectObject().Prepare(view, Sources[0], builder, Options).Item1)
        {
            return CreateResult(entitySets, labelSets);
        }

        // Builds entities only when no cached ones exist; otherwise the branch below reuses the
        // first cached set unchanged.
        if (!GetCachedEntities().Any())
        {
            if (_firstGroup != null)
            {
                entities.Add(CreateGroupMesh(_firstGroup));
            }
            if (_secondGroup != null)
            {
                entities.Add(CreateGroupMesh(_secondGroup));
            }

            foreach (Group group in _groups.Where(g => g.Target != null))
            {
                // For an axis from (0,0) to (10,0) with width 4 and gap 0.5, the midpoint is
                // (5,0), the end is (10,0), and the third point lies 1.5 to one side of the
                // midpoint, taken as P0 of the offset segment.
                Point2D midPoint = new Point2D(
                    (group.Axis.P0.X + group.Axis.P1.X) / 2d,
                    (group.Axis.P0.Y + group.Axis.P1.Y) / 2d);
                Point2D endPoint = group.Axis.P1;
                Point2D offsetPoint = new Segment2D(midPoint, endPoint).Offset(group.Width / 2d - group.Gap).P0;

                // An open group with a measure above 2 gets a linear dimension; a closed group, or
                // one measuring 2 or less, gets a marker.
                EntityKind kind = !group.IsClosed() && group.GetMeasure() > 2d
                    ? EntityKind.LinearDimension
                    : EntityKind.Marker;

                ChartSeries series = new ChartSeries(
                    new SeriesStyle(kind),
                    group.Target,
                    null,
                    5d,
                    0d,
                    0d,
                    new EdgeSpan(RangeKind.Fixed, 10d, 90d),
                    new EdgeSpan(RangeKind.Fixed, 10d, 90d),
                    new object[]
                    {
                        midPoint, endPoint, offsetPoint, group.Text, group.GetMeasure(),
                        group.Target, group.Target, group.Target, -1, null, true, group.Tag, group.Tag
                    });

                var shapes = new List<Entity>();
                shapes.AddRange(ShapeBuilder.BuildShapeEntities(series));
                foreach (Entity shape in shapes)
                {
                    shape.ColorMethod = colorMethodType.byEntity;
                    // The group key is attached to each shape only when the section is not
                    // highlighted; all shapes are drawn black by entity.
                    if (!_isHighlighted)
                    {
                        shape.EntityData = group.Key;
                    }
                    shape.Color = Color.FromArgb(0, 0, 0);
                    entities.Add(shape);
                }
            }

            // Each pair adds two lines, one per segment, in pair order.
            foreach ((Segment2D, Segment2D) pair in _segmentPairs)
            {
                entities.Add(CreateEdgeLine(pair.Item1));
                entities.Add(CreateEdgeLine(pair.Item2));
            }
        }
        else
        {
            entities.AddRange(CachedEntitySets[0]);
        }
        return CreateResult(entitySets, labelSets);
    }

    /// <summary>
    /// Builds a rounded rectangle on the axis midpoint, as long as the axis and as wide as width
    /// minus gap, turned to the axis angle; a width of 10 and a gap of 2 give 8. It is converted to
    /// a mesh tagged with the group key.
    /// </summary>
    private static Mesh CreateGroupMesh(Group group)
    {
        Segment2D axis = group.Axis;
        Mesh mesh = Region.CreateRoundedRectangle(
                axis.MidPoint.X,
                axis.MidPoint.Y,
                axis.Length,
                group.Width - group.Gap,
                3d,
                axis.Tan().Angle,
                true)
            .ConvertToMesh(0d, (Mesh.natureType)5);
        mesh.ColorMethod = colorMethodType.byEntity;
        mesh.LineWeightMethod = colorMethodType.byEntity;
        mesh.LineTypeMethod = colorMethodType.byEntity;
        mesh.LineWeight = 1f;
        mesh.EdgeStyle = (Mesh.edgeStyleType)0;
        mesh.EntityData = group.Key;
        // An alpha of 70 out of 255 makes the red fill mostly transparent.
        mesh.Color = Color.FromArgb(70, 255, 33, 33);
        return mesh;
    }

    /// <summary>
    /// Both ends sit at elevation plus 30, so an elevation of 100 puts the line at z 130, in black
    /// with weight 1.
    /// </summary>
    private Line CreateEdgeLine(Segment2D segment)
    {
        Line line = new Line(
            new Point3D(segment.P0.X, segment.P0.Y, _elevation + 30d),
            new Point3D(segment.P1.X, segment.P1.Y, _elevation + 30d));
        line.ColorMethod = colorMethodType.byEntity;
        line.LineWeightMethod = colorMethodType.byEntity;
        line.LineWeight = 1f;
        line.Color = Color.FromArgb(0, 0, 0);
        return line;
    }

    private Color ResolveColor(Color color)
    {
        if (color == Color.Empty || _isHighlighted)
        {
            if (_isHighlighted)
            {
                color = Color.FromArgb(150, 220, 225, 0);
            }
            else
            {
                color = Color.FromArgb(150, 0, 100, 0);
            }
        }
        return color;
    }
}
