/// <summary>
/// Holds a curve with a start and an end value.
/// </summary>
internal struct EdgeSpan
{
    private Tuple1 m1unk;
    private double mtcu;
    private double mkoti;

    /// <summary>
    /// Wraps the range kind in a Tuple1 and defers to the main constructor.
    /// </summary>
    internal EdgeSpan(RangeKind unk, double tcu, double koti) : this(new Tuple1(unk), tcu, koti) { }
    internal EdgeSpan(Tuple1 unk, double tcu, double koti)
    {
        m1unk = unk;
        mtcu = tcu;
        mkoti = koti;
    }
    internal Tuple1 GetCurve() => m1unk;
    internal double GetStart() => mtcu;
    internal double GetEnd() => mkoti;
}
