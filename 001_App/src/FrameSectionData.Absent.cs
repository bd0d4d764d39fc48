/// <summary>
/// Members of the frame section that its callers and subclasses use and no other file holds.
/// </summary>
internal partial class FrameSectionData
{
    /// <summary>The full key of a section with its reinforcement (set by the subclasses).</summary>
    internal string CacheKey;

    /// <summary>The key without the fields that let two sections still be shared (cover, spacing).</summary>
    internal string Signature;

    /// <summary>The hash of CacheKey.</summary>
    internal int Id;

    /// <summary>Width of the section (T2).</summary>
    internal double GetWidth() => T2;

    /// <summary>Depth of the section (T3).</summary>
    internal double GetDepth() => T3;

    internal string GetMaterialName() => MaterialName;

    internal void SetName(string name)
    {
        Name = name;
    }
    /// <summary>
    /// The section dimension the minimum moment of each axis takes (1.524 + 0.03 h per unit of
    /// axial force, in cm): the depth for the major axis, the width for the minor one.
    /// </summary>
    internal double GetMajorValue() => T3;

    internal double GetMinorValue() => T2;
}
