/// <summary>Keys of the literals every calculated item of a list has (its place in the list).</summary>
internal static class CalcLiterals
{
    internal static readonly CalcerKey Order = CalcerKey.Framework(typeof(CalcLiterals), "Order", typeof(int));
}
