/// <summary>The two loads of an area section that the builder's dead-load pass reads.</summary>
internal abstract partial class ElementGroupCalcer
{
    // The two number keys of the section (EvaluateQuery gives doubles; the summary has no other).
    // The full load is TotalColumnInfo: a Contour computes it as its thickness times its material's
    // unit weight (MultiplyExpression), the self weight its legend shows. The reduced one is
    // AverageColumnInfo, which a Contour leaves at 0: the reduced entry's NodeLoadSpec starts at 0.
    internal static TypedValueNode aykc => TotalColumnInfo;
    internal static TypedValueNode aykd => AverageColumnInfo;
}
