/*
 * Holds a serializable price record for one symbol and market: open, high, low, close and volume,
 * plus optional text details.
 */
using System;

[Serializable]
internal sealed class Quote {
    internal ArgumentInfo Market;
    internal string Symbol;
    internal double Open, High, Low, Close, Volume;
    /// <summary>
    /// The constructor leaves these four fields null.
    /// </summary>
    internal string Currency, Description, Source, Timestamp;
    public Quote(ArgumentInfo market, string symbol, double open, double high, double low, double close, double volume) {
        Market = market;
        Symbol = symbol;
        Open = open;
        High = high;
        Low = low;
        Close = close;
        Volume = volume;
    }
}
