using System;
using Dialogs;

/// <summary>
/// The handle at the start of one segment of a marker line (ConstraintKind): its segment index and
/// its size. ConstraintKind makes one per segment and copies them one to one in its copy methods.
/// </summary>
[Serializable]
internal class StartHandle : CalcerBase
{
    internal static readonly CalcerKey WidthKey = CalcerKey.Framework(typeof(StartHandle), "Width", typeof(double));
    internal static readonly CalcerKey HeightKey = CalcerKey.Framework(typeof(StartHandle), "Height", typeof(double));

    internal readonly ConstraintKind Marker;
    internal readonly int Index;

    internal StartHandle(CalcerNode owner, AnnotationToolCommand command, ConstraintKind marker, int index, double width, double height, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        Marker = marker;
        Index = index;
        SetCalcerLiteral(WidthKey, false, width);
        SetCalcerLiteral(HeightKey, false, height);
    }

    internal double GetWidth() => (double)GetCalcerLiteral(WidthKey);

    internal double GetHeight() => (double)GetCalcerLiteral(HeightKey);

    /// <summary>Takes over the size of the other handle (the copy of a marker keeps its handles' sizes).</summary>
    internal void CopySizeFrom(StartHandle source)
    {
        CopyValue(source, this, WidthKey);
        CopyValue(source, this, HeightKey);
    }
}
