using System;

internal sealed partial class ProfileSourceType
{
    /// <summary>The kind read as the direction of a profile it stands for (same order of values, as SupportKind and State read it).</summary>
    internal DirectionKind DirectionKind => (DirectionKind)(int)Kind;

    /// <summary>The kind read as the analysis member kind it stands for (same order of values).</summary>
    internal MemberKind MemberKind => (MemberKind)(int)Kind;
}
