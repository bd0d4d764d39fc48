using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// A ramp of a storey (BuildingElement.AddRamp, which the ramp tool calls with the outline it was
/// drawn through): an IPlaceholder holding the ramp's section and floor cover, with the two end
/// conditions the ramp's surface builder reads (FaceKind's left and right ends) and its outline's
/// corner points, made and copied as the mat foundation makes and copies its own.
/// </summary>
[Serializable]
internal sealed class RampElement : IPlaceholder
{
    internal readonly List<PlacementCalcer> Corners = new List<PlacementCalcer>();

    internal RampElement(BuildingElement element, RequestHandlerBase section, ArgSet cover, EndConditionType leftEnd, EndConditionType rightEnd, WeightedEntry[] entries)
        : base(element, false, element.GetContext(), section, cover)
    {
        SetCalcerLiteral(FaceKind.LeftEndKey, false, leftEnd);
        SetCalcerLiteral(FaceKind.RightEndKey, false, rightEnd);
        foreach (WeightedEntry entry in entries)
        {
            Corners.Add(new PlacementCalcer(this, element.GetCommand(), null, entry.GetAmount(), entry.GetWeight(), entry.GetCategory(), entry.GetIndex()));
        }
    }

    internal RequestHandlerBase Section => GetValue(NameField) as RequestHandlerBase;

    internal ArgSet Cover => GetValue(ItemsField) as ArgSet;

    internal EndConditionType LeftEnd => GetValue(FaceKind.LeftEndKey) as EndConditionType;

    internal EndConditionType RightEnd => GetValue(FaceKind.RightEndKey) as EndConditionType;

    /// <summary>The corners are the ramp's only children, as a pile's location is its own (PileElement).</summary>
    internal override IEnumerable<object> GetChildObjects()
    {
        return Corners;
    }

    /// <summary>The outline's points as the factory takes them, each moved by the offset given.</summary>
    internal WeightedEntry[] GetEntries(double dx, double dy)
    {
        return Corners.Select(c => new WeightedEntry(c.GetX() + dx, c.GetY() + dy, c.GetCachedHead(), c.GetCachedLevel())).ToArray();
    }

    /// <summary>Two ramps match when their outlines have the same points in the same order.</summary>
    internal override bool MatchesOther(SceneObject other)
    {
        return other is RampElement ramp && ramp.Corners.Count == Corners.Count
            && Corners.Zip(ramp.Corners, (a, b) => a.IsSameGeometry(b)).All(same => same);
    }

    internal override void ApplyContext(BuildOptions options)
    {
    }

    /// <summary>The copy of the ramp moved by the offset, made on the storey given.</summary>
    internal override SceneObject Calculate(double dx, double dy, BuildingElement target)
    {
        return target.AddRamp(Section, Cover, LeftEnd, RightEnd, GetEntries(dx, dy));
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
