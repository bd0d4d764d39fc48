/// <summary>
/// The range kind of an edge span, wrapped in the object the span keeps and hands out.
/// </summary>
internal sealed class Tuple1
{
    private readonly RangeKind kind;

    internal Tuple1(RangeKind kind)
    {
        this.kind = kind;
    }
}
