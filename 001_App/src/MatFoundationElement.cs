using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// The mat foundation BuildingElement.BuildFoundMat makes: a closed outline of points of the
/// storey, with the mat's section, its thickness (or subgrade modulus) and the kind of value given.
/// The classifier tells it from the strip foundations by this type.
/// </summary>
[Serializable]
internal sealed class MatFoundationElement : FoundMat
{
    internal static readonly CalcerKey SectionKey = CalcerKey.Framework(typeof(MatFoundationElement), "Section", typeof(ElementGroupCalcer));
    internal static readonly CalcerKey ThicknessKey = CalcerKey.Framework(typeof(MatFoundationElement), "Thickness", typeof(double));
    internal static readonly CalcerKey KindKey = CalcerKey.Framework(typeof(MatFoundationElement), "Kind", typeof(ArgKind));
    // RegionProfile reads the mat's tooling (a ToolingSpec, which wraps an ArgKind) and, when there
    // is one, a length: the mat's two values are its kind (an ArgKind) and its thickness.
    internal static readonly CalcerKey ToolingKey = CalcerKey.Framework(typeof(MatFoundationElement), "Tooling", typeof(ToolingSpec));

    internal readonly List<PlacementCalcer> Corners = new List<PlacementCalcer>();

    internal MatFoundationElement(BuildingElement element, ElementGroupCalcer section, double thickness, ArgKind kind, WeightedEntry[] entries)
        : base(element.GetOwnedElements(), element, element.GetContext())
    {
        SetCalcerLiteral(SectionKey, false, section);
        SetCalcerLiteral(ThicknessKey, false, thickness);
        SetCalcerLiteral(KindKey, false, kind);
        SetCalcerLiteral(ToolingKey, false, new ToolingSpec(kind));
        foreach (WeightedEntry entry in entries)
        {
            Corners.Add(new PlacementCalcer(this, element.GetCommand(), null, entry.GetAmount(), entry.GetWeight(), entry.GetCategory(), entry.GetIndex()));
        }
    }

    internal ElementGroupCalcer Section => GetValue(SectionKey) as ElementGroupCalcer;

    internal double Thickness => GetValue(ThicknessKey) is double value ? value : 0d;

    internal ArgKind Kind => GetValue(KindKey) is ArgKind kind ? kind : default(ArgKind);

    /// <summary>The corner list under the callers' name (RegionUnionTool, ChamferCommand).</summary>
    internal List<PlacementCalcer> CornerPoints => Corners;

    /// <summary>The corners RegionProfile builds the mat's outline from.</summary>
    internal IEnumerable<PlacementCalcer> GetCorners() => Corners;

    /// <summary>The property row of the mat's section (as CalcerBase's name/caption rows); its Value is
    /// the section the merge and chamfer tools hand back to BuildFoundMat.</summary>
    internal AlignmentProperty SectionPropertyRow()
    {
        return AlignmentProperty.GetOrCreate(this, SectionKey, this, false, true, default(ColumnMode), false, false, false, false, false, GetContext(), CaseTextSource);
    }

    /// <summary>The outline's points as the factory takes them, each moved by the offset given.</summary>
    internal WeightedEntry[] GetEntries(double dx, double dy)
    {
        return Corners.Select(c => new WeightedEntry(c.GetX() + dx, c.GetY() + dy, c.GetCachedHead(), c.GetCachedLevel())).ToArray();
    }

    /// <summary>Two mats match when their outlines have the same points in the same order.</summary>
    internal override bool MatchesOther(SceneObject other)
    {
        return other is MatFoundationElement mat && mat.Corners.Count == Corners.Count
            && Corners.Zip(mat.Corners, (a, b) => a.IsSameGeometry(b)).All(same => same);
    }

    internal override void ApplyContext(BuildOptions options)
    {
    }

    /// <summary>The copy of the mat moved by the offset, made on the storey given.</summary>
    internal override SceneObject Calculate(double dx, double dy, BuildingElement target)
    {
        FoundMat copy = target.BuildFoundMat(Section, Thickness, Kind, GetEntries(dx, dy));
        CopyPropertiesTo(copy);
        return copy;
    }

    internal override SceneObject CalculateAt(Point2D point, double distance, BuildingElement target)
    {
        return null;
    }

    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement target)
    {
        return null;
    }
}
