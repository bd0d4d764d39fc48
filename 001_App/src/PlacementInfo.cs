using System;

/// <summary>
/// Where along a column's height a result or a label belongs: bottom, middle or top (or not
/// known). Each is one shared instance, so they compare by reference.
/// </summary>
[Serializable]
internal sealed class PlacementInfo
{
    internal static readonly PlacementInfo Undefined = new PlacementInfo("Undefined");
    internal static readonly PlacementInfo Bottom = new PlacementInfo("Bottom");
    internal static readonly PlacementInfo Middle = new PlacementInfo("Middle");
    internal static readonly PlacementInfo Top = new PlacementInfo("Top");

    private readonly string name;

    private PlacementInfo(string name)
    {
        this.name = name;
    }

    /// <summary>The name results are sorted and shown by (bottom, middle, top sort in that order).</summary>
    internal string GetDisplayName() => name;

    public override string ToString() => name;
}
