/// <summary>
/// Two values kept together (the region builder pairs the two ends of a segment this way).
/// </summary>
internal sealed partial class Pair<TFirst, TSecond>
{
    private readonly TFirst first;

    private readonly TSecond second;

    internal Pair(TFirst first, TSecond second)
    {
        this.first = first;
        this.second = second;
    }

    internal TFirst GetFirst()
    {
        return first;
    }
}
