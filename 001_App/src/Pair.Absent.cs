/// <summary>The second value of the pair (the region builder's pair tests compare both ends).</summary>
internal sealed partial class Pair<TFirst, TSecond>
{
    internal TSecond GetSecond()
    {
        return second;
    }
}
