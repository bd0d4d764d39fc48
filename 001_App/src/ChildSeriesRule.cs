/*
 * Yields the series list of the child item that a PartCollector supplies, reading it through a
 * pair made from the host's first source and that child.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class ChildSeriesRule : CalcRuleBase
{
	internal ChildSeriesRule(CalcNode parent, CalcerKey key, PartCollector partCollector) : base(parent, key, false, StringDecoder.GetString(994725065))
	{
		this.partCollector = partCollector;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object value)
	{
		ICalcerHost source;
		ValuePair valuePair;
		// A ValuePair host contributes its First() as the source; any other host is replaced by an
		// empty data source.
		if ((valuePair = (host as ValuePair)) != null)
		{
			source = valuePair.First();
		}
		else
		{
			source = new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		bool result = true;
		new ValuePair(source, this.partCollector);
		SeriesHost seriesHost = this.partCollector.GetChildItem();
		ValuePair childPair = new ValuePair(source, seriesHost);
		object item;
		// A missing series list makes evaluation fail, returning false with a null value.
		if (!childPair.TryGetValue(SeriesHost.SeriesList, out item))
		{
			value = null;
			return false;
		}
		value = item;
		return result;
	}

	private PartCollector partCollector;
}
