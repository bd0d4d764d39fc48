/// <summary>
/// Holds a curve with a start and an end value.
/// </summary>
internal struct EdgeSpan
{
    private Tuple1 m1unk;
    private double start;
    private double end;

    /// <summary>
    /// Wraps the range kind in a Tuple1 and defers to the main constructor.
    /// </summary>
    internal EdgeSpan(RangeKind unk, double tcu, double koti) : this(new Tuple1(unk), tcu, koti) { }
    internal EdgeSpan(Tuple1 unk, double tcu, double koti)
    {
        m1unk = unk;
        start = tcu;
        end = koti;
    }
    internal Tuple1 GetCurve() => m1unk;
    internal double GetStart() => start;
    internal double GetEnd() => end;
}
