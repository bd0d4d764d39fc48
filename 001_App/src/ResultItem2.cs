using System;
using Dialogs;

/// <summary>
/// The crossing an arc grid finds nearest to a point (ArcModel.FindClosestIntersection): the ring or top line and the
/// ray or bottom line that cross there, made in the owner the placement passes, as the rectangular grid makes a
/// GridRowPairCalcer from its two crossing rows. The rows are kept under their own keys, as that twin keeps its X and Y
/// rows; the placement only tests whether a crossing was found.
/// </summary>
[Serializable]
internal sealed class ResultItem2 : CalcerBase
{
    internal static readonly CalcerKey FirstRowKey = CalcerKey.Framework(typeof(ResultItem2), "FirstRow", typeof(GridRow));

    internal static readonly CalcerKey SecondRowKey = CalcerKey.Framework(typeof(ResultItem2), "SecondRow", typeof(GridRow));

    private readonly ArcModel model;

    private readonly CalcerBase calcer;

    internal ResultItem2(CalcerNode owner, AnnotationToolCommand command, string name, ArcModel model, GridRow firstRow, GridRow secondRow, CalcerBase calcer, params ICalcerHost[] hosts) : base(owner, command, name, hosts)
    {
        this.model = model;
        this.calcer = calcer;
        SetCalcerLiteral(FirstRowKey, false, firstRow);
        SetCalcerLiteral(SecondRowKey, false, secondRow);
    }

    /// <summary>The arc grid the crossing belongs to.</summary>
    internal ArcModel GetModel() => model;

    /// <summary>The object placed at the crossing.</summary>
    internal CalcerBase GetCalcer() => calcer;
}
