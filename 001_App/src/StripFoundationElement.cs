using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// The strip foundation BuildingElement.AddStrip makes: a run of points of the storey with the
/// strip's section, its width and the kind of element it is laid as.
/// </summary>
[Serializable]
internal sealed class StripFoundationElement : FoundationElement
{
    internal static readonly CalcerKey SectionKey = CalcerKey.Framework(typeof(StripFoundationElement), "Section", typeof(Contour));
    internal static readonly CalcerKey LayerKey = CalcerKey.Framework(typeof(StripFoundationElement), "Layer", typeof(ElementKind));

    internal readonly List<PlacementCalcer> Points = new List<PlacementCalcer>();

    internal StripFoundationElement(BuildingElement element, Contour section, double width, ElementKind layer, WeightedEntry[] points)
        : base(element.GetOwnedElements(), element, element.GetContext())
    {
        SetCalcerLiteral(SectionKey, false, section);
        SetCalcerLiteral(WidthKey, false, width);
        SetCalcerLiteral(LayerKey, false, layer);
        foreach (WeightedEntry point in points)
        {
            Points.Add(new PlacementCalcer(this, element.GetCommand(), null, point.GetAmount(), point.GetWeight(), point.GetCategory(), point.GetIndex()));
        }
    }

    internal Contour Section => GetValue(SectionKey) as Contour;

    internal double Width => GetValue(WidthKey) is double width ? width : 0d;

    internal ElementKind Layer => GetValue(LayerKey) is ElementKind layer ? layer : default(ElementKind);

    internal override IEnumerable<object> GetNodes()
    {
        return Points;
    }

    /// <summary>Two strips match when they run through the same points in the same order.</summary>
    internal override bool MatchesOther(SceneObject other)
    {
        return other is StripFoundationElement strip && strip.Points.Count == Points.Count
            && Points.Zip(strip.Points, (a, b) => a.IsSameGeometry(b)).All(same => same);
    }

    internal override void ApplyContext(BuildOptions options)
    {
    }

    /// <summary>The copy of the strip moved by the offset, made on the storey given.</summary>
    internal override SceneObject Calculate(double dx, double dy, BuildingElement target)
    {
        return target.AddStrip(Section, Width, Layer, Points.Select(p => new WeightedEntry(p.GetX() + dx, p.GetY() + dy, p.GetCachedHead(), p.GetCachedLevel())).ToArray());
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
