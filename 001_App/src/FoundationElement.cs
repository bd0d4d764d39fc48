using System;
using System.Collections.Generic;

/// <summary>
/// A foundation element of a storey (a strip or footing drawn between nodes): the hatch the plan
/// draws it with (pattern, line spacing, phase) and its width (WidthKey); its nodes are the points it
/// runs through. The kinds of foundation derive from it.
/// </summary>
[Serializable]
internal abstract partial class FoundationElement : SceneObject
{
    // Its one reader, HatchFill, takes the band's alignment from it (a HatchPattern).
    internal static readonly CalcerKey Pattern = Key("Pattern", typeof(HatchPattern));
    internal static readonly CalcerKey Spacing = Key("Spacing", typeof(double));
    internal static readonly CalcerKey Phase = Key("Phase", typeof(double));
    internal static readonly CalcerKey WidthKey = Key("Width", typeof(double));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(FoundationElement), name, valueType);
    }

    internal FoundationElement(CalcerNode owner, BuildingElement element, CalcerContext history) : base(owner, false, element, history)
    {
        // HatchFill dereferences the pattern without a check, so every foundation starts with one:
        // the band centred on the node line.
        SetCalcerLiteral(Pattern, false, new HatchPattern(AlignmentMode.Center));
    }

    /// <summary>The points the foundation runs through, in order.</summary>
    internal abstract IEnumerable<object> GetNodes();

    /// <summary>The points the foundation runs through, as the node list (the mat's Corners under the same name).</summary>
    internal List<PlacementCalcer> CornerPoints => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<PlacementCalcer>(GetNodes()));
}
