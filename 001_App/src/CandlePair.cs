using Dialogs;
using System;
using System.Collections.Generic;

/// <summary>
/// Grid row of a dimension layout joining candles two by two (a leader: its first series candle and
/// its detail row candle). DimensionLayout makes one per leader style in LeaderItems/ExtraLeaderItems,
/// like ArcModel's DesignItemList.
/// </summary>
[Serializable]
internal sealed class CandlePair : GridRow
{
    internal readonly List<(Candle First, Candle Second)> Pairs;

    internal CandlePair(CalcerNode owner, AnnotationToolCommand command, DimensionLayout layout, string name, bool flag, AggregateMode mode, params (Candle, Candle)[] pairs)
        : base(owner, command, layout, name, flag, mode, Array.Empty<ICalcerHost>())
    {
        Pairs = new List<(Candle, Candle)>(pairs);
    }

}
