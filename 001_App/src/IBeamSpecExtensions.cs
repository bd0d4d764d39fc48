using devDept.Geometry;

/// <summary>
/// The other names the drawing files call the members of a strip (Dialogs.IBeamSpec) by; each
/// hands on to the member it names.
/// </summary>
internal static class IBeamSpecExtensions
{
    internal static Point2D __nd69dbb7d4a6cdd4eb64a9dce(this Dialogs.IBeamSpec spec) => spec.GetStartPoint();

    internal static Point2D __n019cc7d8a795d68e980cfadb(this Dialogs.IBeamSpec spec) => spec.GetEndPoint();

    internal static Point2D GetCenterPoint(this Dialogs.IBeamSpec spec) => spec.GetOffsetPoint();

    internal static double __n0d59e322ca19074c95310e9f(this Dialogs.IBeamSpec spec) => spec.GetOffset();

    internal static double __ncfa3b57279b467dc69cd255b(this Dialogs.IBeamSpec spec) => spec.GetSpan();

    // The object a wall strip was made from, which NamedItem3 pairs with the host to read its name and load.
    internal static Dialogs.ICalcerHost __n3d2c136b399163c7c0264a61(this Dialogs.IBeamSpec spec) => spec.GetTag() as Dialogs.ICalcerHost;

    internal static Dialogs.ICalcerHost GetSection(this Dialogs.IBeamSpec spec) => spec.GetTag() as Dialogs.ICalcerHost;

    // The strip's two sizes as RegionAreaEvaluator names them (its length and its width).
    internal static double GetLength(this Dialogs.IBeamSpec spec) => spec.GetSpan();

    internal static double GetHeight(this Dialogs.IBeamSpec spec) => spec.GetOffset();

    internal static OperatorKind __n0451e1aa572884c48ddbafa2(this Dialogs.IBeamSpec spec) => spec.GetStyle();

    internal static bool __n9c97ebd46883bc0fdef071d4(this Dialogs.IBeamSpec spec) => spec.GetReversed();

    // The strip's one flag under the names of the section readers: RegionAreaEvaluator counts the
    // strips that have it (as NamedItem3 counts the walls by __n9c97...), SectionPropertiesCalcer
    // leaves them out of its graph.
    internal static bool IsCurved(this Dialogs.IBeamSpec spec) => spec.GetReversed();

    internal static bool IsHidden(this Dialogs.IBeamSpec spec) => spec.GetReversed();

    // FramePlanItem keeps the active strips of a section for its drawing, as SectionPropertiesCalcer
    // keeps the strips without the flag for its graph.
    internal static bool IsActive(this Dialogs.IBeamSpec spec) => !spec.GetReversed();

    internal static Dialogs.IBeamSpec __n95be551364e173f8ec088450(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);

    internal static Dialogs.IBeamSpec ApplyTransform(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);

    internal static Dialogs.IBeamSpec ApplyTransformation(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);

    internal static Dialogs.IBeamSpec TransformBy(this Dialogs.IBeamSpec spec, Transformation transformation) => spec.Rotate2(transformation);
}
