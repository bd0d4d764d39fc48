using System;

internal abstract partial class FoundationElement
{
    /// <summary>The mat a hatched region of the foundation was turned into (the convert-to-mat command).</summary>
    internal static readonly CalcerKey MatKey = Key("Mat", typeof(FoundMat));

    /// <summary>
    /// Keeps the mat that the convert-to-mat command built from one of this foundation's hatched regions;
    /// the command then passes the change on (Recalculate). Several regions give several mats; the last one is kept.
    /// </summary>
    internal void SetMat(FoundMat mat)
    {
        SetCalcerLiteral(MatKey, false, mat);
    }
}
