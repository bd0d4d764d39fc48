using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A set of quotes as the leader export's loop filters read it (LeaderBuilder: GetLoopItems, GetLinkedEdges): the quotes
/// it holds, in order.
/// </summary>
[Serializable]
internal sealed class QuoteCollection
{
    private readonly List<Quote> quotes;

    internal QuoteCollection(IEnumerable<Quote> quotes)
    {
        this.quotes = quotes == null ? new List<Quote>() : quotes.Where(quote => quote != null).ToList();
    }

    internal IEnumerable<Quote> Quotes => quotes;
}
