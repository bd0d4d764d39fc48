using System;

/// <summary>
/// A grid row joining bars two by two, as CandlePair joins candles; the property panel shows a
/// list of them (SortedObservableList&lt;BarPair&gt;) in a button gallery like the candle pairs.
/// No code makes a list of them, so it carries no members.
/// </summary>
[Serializable]
internal sealed class BarPair
{
}
