/*
 * Holds three model types behind selection and profile features: a notice that shows a point and
 * can select objects, a named section profile, and a ranked source of extruded-path labels. The
 * notice writes the point's X, Y and Z into its text, each divided by 100 and rounded to two
 * decimals. Its select action adds stored members to the main window's selection. SectionProfile
 * takes its points, unit and offsets from its origin member, and the values it copies depend on
 * whether that origin is a ProfileSketch or a HatchFill. ExtrudedPath keeps (position, rank) label
 * pairs and builds its point list in its constructor, from either a sketch or a hatch.
 */
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

sealed class PointSelectionInfo : ValidationNotice
{
    private Point3D _point;
    private IEnumerable<SelectableObject> _members;

    /// <summary>
    /// Each coordinate is divided by 100 before rounding, so an X of 12345.6 becomes 123.456 and
    /// shows as 123.46.
    /// </summary>
    internal PointSelectionInfo(Point3D _point, IEnumerable<SelectableObject> members) : base(DialogKind.Information, string.Empty, string.Empty, null, null)
    {
        Title = StringDecoder.GetString(994836273);

        Text =
            StringDecoder.GetString(994836351) + Math.Round(_point.X / 100, 2) +
            StringDecoder.GetString(994836342) + Math.Round(_point.Y / 100, 2) +
            StringDecoder.GetString(994836230) + Math.Round(_point.Z / 100, 2);

        // The action reads this._members when it runs, not when it is created. It therefore sees
        // the value assigned further down in this constructor.
        Action_Select = () =>
        {
            // With an existing selection, the members are appended through a lazy Concat, so the
            // new selection is a deferred sequence over the old one. With no selection, the
            // members replace it outright.
            if (PrilaFens.WinMain.SelectedObjects != null)
            {
                PrilaFens.WinMain.SelectedObjects = PrilaFens.WinMain.SelectedObjects.Concat<object>(this._members);
                return;
            }
            PrilaFens.WinMain.SelectedObjects = this._members;
        };

        this._point = _point;
        this._members = members;
    }

    internal void Refresh()
    {
    }
}

sealed class SectionProfile : NamedSource
{
    private string title;
    private string description;
    internal int level;
    private List<(double, double)> points;
    private List<SegmentBehavior> segments;
    private StructuralMember origin;
    internal string category;
    internal string unit;
    internal double offsetX;
    internal double offsetY;

    /// <summary>
    /// The segments array is copied into a new list, so later changes to the caller's array do not
    /// reach this profile.
    /// </summary>
    internal SectionProfile(string name, string title, string description, int level, StructuralMember origin, string category, params SegmentBehavior[] segments) : base(name)
    {
        this.title = title;
        this.description = description;
        this.level = level;
        this.origin = origin;
        this.category = category;
        this.segments = new List<SegmentBehavior>(segments);

        // A sketch origin supplies a copy of its samples, its kind text as the unit, and Extent
        // and Thickness as the offsets. The return skips the hatch branch.
        if (origin is ProfileSketch sketch)
        {
            points = new List<(double, double)>(sketch.Samples);
            unit = sketch.DescribeKind();
            offsetX = sketch.Extent;
            offsetY = sketch.Thickness;
            return;
        }

        // A hatch origin sets the unit and offsets but no points, so points stays null. Any other
        // origin type leaves points and unit null and both offsets 0.
        if (origin is HatchFill hatch)
        {
            unit = StringDecoder.GetString(995012531);
            offsetX = hatch.ContourDepth;
            offsetY = hatch.ContourHeight;
        }
    }

    internal string GetTitle()
    {
        return title;
    }

    internal void SetTitle(string value)
    {
        title = value;
    }

    internal StructuralMember GetOrigin()
    {
        return origin;
    }

    internal void SetOrigin(StructuralMember value)
    {
        origin = value;
    }

    internal string GetDescription()
    {
        return description;
    }

    internal void SetDescription(string value)
    {
        description = value;
    }

    internal override IEnumerable<SegmentBehavior> Segments
    {
        get
        {
            return segments;
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so callers that change it change this profile.
    /// </summary>
    internal List<(double, double)> GetPoints()
    {
        return points;
    }

    internal void SetPoints(List<(double, double)> value)
    {
        points = value;
    }
}

sealed class ExtrudedPath : RankedItemSource
{
    private string name2;
    private string layer;
    private List<(double, double)> points;
    private List<(LabelPosition, int)> labels;
    private ProfileSketch geometry;
    private HatchFill solid;

    /// <summary>
    /// The sketch constructor copies the labels and the sketch's samples, and solid stays null.
    /// </summary>
    internal ExtrudedPath(string name, string name2, string layer, ProfileSketch geometry, params (LabelPosition, int)[] labels) : base(name)
    {
        this.name2 = name2;
        this.layer = layer;
        this.geometry = geometry;
        this.labels = new List<(LabelPosition, int)>(labels);
        points = new List<(double, double)>(geometry.Samples);
    }

    /// <summary>
    /// In the hatch constructor, geometry stays null and points gets two identical pairs of half
    /// the thickness for each entry in segments. For example, 3 segments with thickness 0.2 give
    /// six (0.1, 0.1) pairs.
    /// </summary>
    internal ExtrudedPath(string name, string name2, string layer, HatchFill solid, List<Segment2D> segments, double thickness, params (LabelPosition, int)[] labels) : base(name)
    {
        this.name2 = name2;
        this.layer = layer;
        this.solid = solid;
        this.labels = new List<(LabelPosition, int)>(labels);

        points = new List<(double, double)>();
        foreach (Segment2D segment in segments)
        {
            points.Add((thickness / 2, thickness / 2));
            points.Add((thickness / 2, thickness / 2));
        }
    }

    internal string GetName2()
    {
        return name2;
    }

    internal void SetName2(string value)
    {
        name2 = value;
    }

    internal ProfileSketch GetGeometry()
    {
        return geometry;
    }

    internal void SetGeometry(ProfileSketch value)
    {
        geometry = value;
    }

    internal string GetLayer()
    {
        return layer;
    }

    internal void SetLayer(string value)
    {
        layer = value;
    }

    internal override IEnumerable<(LabelPosition, int)> GetRankedPositions()
    {
        return labels;
    }

    /// <summary>
    /// Builds a flat array: the label count, then every label's text in order, then every rank in
    /// the same order. For example, (A, 3) and (B, 5) give [2, textA, textB, 3, 5].
    /// </summary>
    internal object[] Summary
    {
        get
        {
            List<object> result = new List<object>();
            result.Add(labels.Count);
            foreach ((LabelPosition, int) label in labels)
            {
                result.Add(label.Item1.GetText());
            }
            foreach ((LabelPosition, int) label in labels)
            {
                result.Add(label.Item2);
            }
            return result.ToArray();
        }
    }

    internal List<(double, double)> GetPoints()
    {
        return points;
    }

    internal void SetPoints(List<(double, double)> value)
    {
        points = value;
    }

    internal HatchFill GetSolid()
    {
        return solid;
    }

    internal void SetSolid(HatchFill value)
    {
        solid = value;
    }
}
