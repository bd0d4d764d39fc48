using devDept.Geometry;

/// <summary>
/// The other names the drawing files call the members of a strip (Dialogs.IBeamSpec) by; each
/// hands on to the member it names.
/// </summary>
internal static class IBeamSpecExtensions
{
    internal static Point2D GetCenterPoint(this Dialogs.IBeamSpec spec) => spec.GetOffsetPoint();

    // The object a wall strip was made from, which NamedItem3 pairs with the host to read its name and load.
    internal static Dialogs.ICalcerHost GetSection(this Dialogs.IBeamSpec spec) => spec.GetTag() as Dialogs.ICalcerHost;

    // The strip's two sizes as RegionAreaEvaluator names them (its length and its width).
    internal static double GetLength(this Dialogs.IBeamSpec spec) => spec.GetSpan();

    internal static double GetHeight(this Dialogs.IBeamSpec spec) => spec.GetOffset();

    // The strip's one flag under the names of the section readers: RegionAreaEvaluator counts the
    // strips that have it (as NamedItem3 counts the walls by GetReversed), SectionPropertiesCalcer
    // leaves them out of its graph.
    internal static bool IsCurved(this Dialogs.IBeamSpec spec) => spec.GetReversed();

    internal static bool IsHidden(this Dialogs.IBeamSpec spec) => spec.GetReversed();

    // FramePlanItem keeps the active strips of a section for its drawing, as SectionPropertiesCalcer
    // keeps the strips without the flag for its graph.
    internal static bool IsActive(this Dialogs.IBeamSpec spec) => !spec.GetReversed();

    internal static Dialogs.IBeamSpec ApplyTransform(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);

    internal static Dialogs.IBeamSpec ApplyTransformation(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);

    internal static Dialogs.IBeamSpec TransformBy(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);
}
