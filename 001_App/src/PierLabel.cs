/// <summary>
/// The pier an area of a wall belongs to, as the analysis program's pier results name it: the
/// story and the pier label (the 3D and plan views match the pier result rows by them).
/// </summary>
internal sealed class PierLabel
{
    internal readonly string story;
    internal readonly string pier;

    internal PierLabel(string story, string pier)
    {
        this.story = story ?? string.Empty;
        this.pier = pier ?? string.Empty;
    }

    public override string ToString()
    {
        return story + " / " + pier;
    }
}
