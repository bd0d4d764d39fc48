using System;

/// <summary>
/// The faces of a blended surface and of a slab: the keys of its two ends (BlendedSurfaceBuilder reads the left and the
/// right end under LeftEndKey and RightEndKey) and the shell kind of a top (floor) face.
/// </summary>
[Serializable]
internal sealed class FaceKind
{
    internal static readonly CalcerKey LeftEndKey = CalcerKey.Framework(typeof(FaceKind), "LeftEnd", typeof(object));
    internal static readonly CalcerKey RightEndKey = CalcerKey.Framework(typeof(FaceKind), "RightEnd", typeof(object));

    /// <summary>A top (floor) face is a thin shell, as the default slab of the same floor-section list (AnnotationToolCommand.DefaultContent.cs).</summary>
    internal static ShellKind Top => ShellKind.Thin;
}
