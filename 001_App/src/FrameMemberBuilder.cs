using App.Views;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Draws a frame member of the analysis view: its section regions swept from the start point to
/// the end point, as RegionEntityBuilder draws a bounded item (the same arguments in the same
/// places: regions, the two points, the symmetric and "none" section flags, the elevation offset,
/// the section's turn and its shift across the axis, the flattened mode and the member). A frame
/// member also carries its end releases, the offset of its section centre from the insertion
/// point (the section is moved by it before it is swept), its thickness and whether it snaps.
/// </summary>
internal sealed class FrameMemberBuilder : EntityBase2
{
    private readonly IEnumerable<RegionWrapper> sections;
    private readonly Bucket firstPoint;
    private readonly Bucket secondPoint;
    private readonly bool symmetric;
    private readonly bool noSection;
    private readonly double offset;
    private readonly double rotation;
    private readonly double shift;
    private readonly bool flatten;
    private readonly (bool, bool) endFlags;
    private readonly double centerX;
    private readonly double centerY;
    private readonly double thickness;
    private readonly bool snaps;

    public FrameMemberBuilder(object key, AnalysisContext context, IEnumerable<Region> regions, Point3D start, Point3D end, bool symmetric, bool noSection, double offset, double rotation, double shift, bool flatten, (bool, bool) endFlags, BuildContext2 member, double centerX, double centerY, double thickness, bool snaps)
        : base(EN_DataChangeType.Add, new[] { key }, context, null, member)
    {
        // Each region is moved by the section centre's offset, so the member's axis runs through
        // the insertion point.
        sections = (regions ?? Enumerable.Empty<Region>()).Select(region => new RegionWrapper(Shifted(region, centerX, centerY))).ToList();
        firstPoint = new Bucket(start);
        secondPoint = new Bucket(end);
        this.symmetric = symmetric;
        this.noSection = noSection;
        this.offset = offset;
        this.rotation = rotation;
        this.shift = shift;
        this.flatten = flatten;
        this.endFlags = endFlags;
        this.centerX = centerX;
        this.centerY = centerY;
        this.thickness = thickness;
        this.snaps = snaps;
        foreach (RegionWrapper section in sections)
        {
            HashCode = (HashCode * 23) + section.GetHashCode();
        }
        HashCode = (HashCode * 23) + firstPoint.GetHashCode();
        HashCode = (HashCode * 23) + secondPoint.GetHashCode();
        HashCode = (HashCode * 23) + symmetric.GetHashCode();
        HashCode = (HashCode * 23) + noSection.GetHashCode();
        HashCode = (HashCode * 23) + offset.GetHashCode();
        HashCode = (HashCode * 23) + rotation.GetHashCode();
        HashCode = (HashCode * 23) + shift.GetHashCode();
        HashCode = (HashCode * 23) + flatten.GetHashCode();
        HashCode = (HashCode * 23) + endFlags.GetHashCode();
        HashCode = (HashCode * 23) + centerX.GetHashCode();
        HashCode = (HashCode * 23) + centerY.GetHashCode();
        HashCode = (HashCode * 23) + thickness.GetHashCode();
        HashCode = (HashCode * 23) + snaps.GetHashCode();
    }

    private static Region Shifted(Region region, double dx, double dy)
    {
        if (dx == 0d && dy == 0d)
        {
            return region;
        }
        Region moved = (Region)region.Clone();
        moved.Translate(dx, dy, 0d);
        return moved;
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj)) { return false; }
        FrameMemberBuilder other = obj as FrameMemberBuilder;
        return other != null
            && sections.SequenceEqual(other.sections)
            && firstPoint == other.firstPoint
            && secondPoint == other.secondPoint
            && symmetric == other.symmetric
            && noSection == other.noSection
            && offset == other.offset
            && rotation == other.rotation
            && shift == other.shift
            && flatten == other.flatten
            && endFlags.Equals(other.endFlags)
            && centerX == other.centerX
            && centerY == other.centerY
            && thickness == other.thickness
            && snaps == other.snaps;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        List<Entity> entities = new List<Entity>();
        Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>>();
        entityGroups[0] = entities;
        Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>>();
        labelGroups[0] = new List<Label>();

        var appearance = state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);
        if (appearance.Item1 != true) { return UpdateCollections(entityGroups, labelGroups); }

        System.Drawing.Color color = GetColor(appearance.Item2);
        if (!GetEntities().Any())
        {
            if (flatten || noSection)
            {
                // A flattened view, or a member without a section, is drawn as its axis line at
                // the elevation offset.
                Line line = new Line(new Point3D(firstPoint.Point.X, firstPoint.Point.Y, firstPoint.Point.Z + offset), new Point3D(secondPoint.Point.X, secondPoint.Point.Y, secondPoint.Point.Z + offset));
                line.ColorMethod = colorMethodType.byLayer;
                line.LineWeightMethod = colorMethodType.byLayer;
                line.LineWeight = 3;
                line.EntityData = Arguments[0];
                line.Color = color;
                entities.Add(line);
            }
            else
            {
                foreach (RegionWrapper section in sections)
                {
                    // A section that cannot be swept is skipped, as RegionEntityBuilder does.
                    try
                    {
                        Mesh block = CreateBlock(section);
                        block.EntityData = Arguments[0];
                        block.ColorMethod = colorMethodType.byLayer;
                        block.Color = color;
                        entities.Add(block);
                    }
                    catch { }
                }
            }
        }
        else
        {
            entities.AddRange(GetEntities());
            foreach (Entity entity in entities)
            {
                if (entity.Color != color) { entity.Color = color; }
            }
        }
        return UpdateCollections(entityGroups, labelGroups);
    }

    /// <summary>A colour from the display state wins; a symmetric member is grey, any other translucent light blue.</summary>
    private System.Drawing.Color GetColor(System.Drawing.Color color)
    {
        if (color == System.Drawing.Color.Empty)
        {
            return symmetric ? System.Drawing.Color.FromArgb(180, 180, 180) : System.Drawing.Color.FromArgb(100, 179, 255, 255);
        }
        return color;
    }

    /// <summary>
    /// The section swept along the member: extruded over the member's length, shifted across the
    /// axis, turned about it and laid along it, in the steps RegionEntityBuilder places its blocks.
    /// </summary>
    private Mesh CreateBlock(RegionWrapper section)
    {
        Point3D startPt = firstPoint.Point;
        Point3D endPt = new Point3D(secondPoint.Point.X + 0.001, secondPoint.Point.Y, secondPoint.Point.Z);
        Vector3D axisZ = Vector3D.AxisZ;
        Vector3D direction = new Vector3D(startPt, endPt);
        Mesh block = section.GetRegion().ExtrudeAsMesh(new Vector3D(0, 0, endPt.DistanceTo(startPt)), 0.1, Mesh.natureType.Plain);
        if (shift != 0)
        {
            block.Translate(0, shift, 0);
        }
        if (rotation != 0)
        {
            block.Rotate(rotation, Vector3D.AxisZ);
        }
        if (endPt.X != startPt.X || endPt.Y != startPt.Y)
        {
            double plan = Math.Atan2(endPt.Y - startPt.Y, endPt.X - startPt.X);
            if (plan != 0) { block.Rotate(plan, Vector3D.AxisZ); }
            block.Rotate(Math.Acos(Vector3D.Dot(axisZ, direction) / (axisZ.Length * direction.Length)), Vector3D.Cross(axisZ, direction));
        }
        else if (endPt.Z < startPt.Z)
        {
            block.Translate(0, 0, startPt.Z - endPt.Z);
        }
        block.Translate(startPt.X, startPt.Y, startPt.Z + offset);
        return block;
    }
}
