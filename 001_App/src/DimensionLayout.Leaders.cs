/*
 * Adds candles and candle pairs to a layout's four item collections, and builds the command lists
 * that trigger these additions. Single candles go into FirstSeries or DetailRows, each placed 100
 * above the highest GetRateA value already there, and the collection is then arranged. Pairs link
 * the first two items of FirstSeries with the first two of DetailRows, and go into LeaderItems or
 * ExtraLeaderItems. Every new item is named against all four collections at once. Command handlers
 * run the addition, then set a status on the property context and commit it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DimensionLayout : LayoutBase
{
	internal void AddFirstSeriesCandle()
	{
		// The name is picked from the union of all four collections, not only from the one that
		// receives the candle.
		IEnumerable<GridRow> b = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		// After sorting by GetRateA, the largest rate comes last, so rates 0 and 250 give the new
		// candle 350. An empty series starts the new candle at 0.
		if (Enumerable.Count<Candle>(this.FirstSeries) > 0)
		{
			// The constructor receives FirstSeries and this layout, and the returned object is not
			// kept here.
			new Candle(this.FirstSeries, this.GetModel(), this, AnnotationToolCommand.GetNextLetterName(b), Enumerable.Last<Candle>(Enumerable.OrderBy<Candle, double>(this.FirstSeries, candle => candle.GetRateA())).GetRateA() + 100d, 0d, true, AggregateMode.Alternate);
		}
		else
		{
			new Candle(this.FirstSeries, this.GetModel(), this, AnnotationToolCommand.GetNextLetterName(b), 0d, 0d, true, AggregateMode.Alternate);
		}
		// Arranging runs after the add in both branches, including the first candle of an empty
		// series.
		this.ArrangeDescending(this.FirstSeries, false, false);
	}

	internal void AddDetailCandle()
	{
		// Works like AddFirstSeriesCandle, but targets DetailRows and uses AggregateMode.Default
		// instead of Alternate.
		IEnumerable<GridRow> b = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		if (Enumerable.Count<Candle>(this.DetailRows) > 0)
		{
			new Candle(this.DetailRows, this.GetModel(), this, AnnotationToolCommand.GetNextLetterName(b), Enumerable.Last<Candle>(Enumerable.OrderBy<Candle, double>(this.DetailRows, candle => candle.GetRateA())).GetRateA() + 100d, 0d, true, AggregateMode.Default);
		}
		else
		{
			new Candle(this.DetailRows, this.GetModel(), this, AnnotationToolCommand.GetNextLetterName(b), 0d, 0d, true, AggregateMode.Default);
		}
		this.ArrangeDescending(this.DetailRows, false, false);
	}

	/// <summary>
	/// Builds two ways of adding a leader pair plus a delete entry. Their handlers ignore the
	/// IEnumerable they are given.
	/// </summary>
	private ItemCommand[] GetLeaderCommands()
	{
		return new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994623236)), StringDecoder.GetString(994623289), string.Empty, string.Empty, null), new Action<System.Collections.IEnumerable>(this.OnAddLeader), StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994623425)), StringDecoder.GetString(994623482), string.Empty, string.Empty, null), new Action<System.Collections.IEnumerable>(this.OnAddLeaderAlt), StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994623362)), StringDecoder.GetString(994835995), string.Empty, string.Empty, null), new Action<System.Collections.IEnumerable>(this.OnDeleteItems), StringDecoder.GetString(994835995), null, string.Empty)
		};
	}

	/// <summary>
	/// Mirrors the leader commands, but the first two entries run AddExtraLeaderPairs and
	/// FindIntersectionPairs inline and share one status string.
	/// </summary>
	private ItemCommand[] GetExtraLeaderCommands()
	{
		return new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994623415)), StringDecoder.GetString(994623080), string.Empty, string.Empty, null), delegate(System.Collections.IEnumerable b)
			{
				this.AddExtraLeaderPairs();
				this.GetPropertyContext().SetStatus(StringDecoder.GetString(994623216));
				this.GetPropertyContext().Commit();
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994623088)), StringDecoder.GetString(994623013), string.Empty, string.Empty, null), delegate(System.Collections.IEnumerable b)
			{
				this.FindIntersectionPairs();
				this.GetPropertyContext().SetStatus(StringDecoder.GetString(994623216));
				this.GetPropertyContext().Commit();
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994623181)), StringDecoder.GetString(994835995), string.Empty, string.Empty, null), new Action<System.Collections.IEnumerable>(this.OnDeleteItems), StringDecoder.GetString(994835995), null, string.Empty)
		};
	}

	/// <summary>
	/// SetStatus and Commit run even when AddLeaderPairsAlt added nothing because a series had
	/// fewer than two candles.
	/// </summary>
	private void OnAddLeaderAlt(System.Collections.IEnumerable b)
	{
		this.AddLeaderPairsAlt();
		this.GetPropertyContext().SetStatus(StringDecoder.GetString(994623206));
		this.GetPropertyContext().Commit();
	}

	/// <summary>
	/// Differs from OnAddLeaderAlt only in which pair method it calls.
	/// </summary>
	private void OnAddLeader(System.Collections.IEnumerable b)
	{
		this.AddLeaderPairs();
		this.GetPropertyContext().SetStatus(StringDecoder.GetString(994623206));
		this.GetPropertyContext().Commit();
	}

	internal void AddLeaderPairs()
	{
		IEnumerable<GridRow> b = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		// If either series has fewer than two candles, nothing is added and the caller gets no
		// signal.
		if (Enumerable.Count<Candle>(this.FirstSeries) > 1 && Enumerable.Count<Candle>(this.DetailRows) > 1)
		{
			// Index 0 is paired with 0 and 1 with 1, in enumeration order, so a third first-series
			// candle is left out. The name comes from the number sequence.
			new CandlePair(this.LeaderItems, this.GetModel(), this, AnnotationToolCommand.GetNextNumberName(b), true, AggregateMode.Alternate, new ValueTuple<Candle, Candle>[]
			{
				new ValueTuple<Candle, Candle>(Enumerable.ToArray<Candle>(this.FirstSeries)[0], Enumerable.ToArray<Candle>(this.DetailRows)[0]),
				new ValueTuple<Candle, Candle>(Enumerable.ToArray<Candle>(this.FirstSeries)[1], Enumerable.ToArray<Candle>(this.DetailRows)[1])
			});
		}
	}

	internal void AddLeaderPairsAlt()
	{
		IEnumerable<GridRow> b = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		if (Enumerable.Count<Candle>(this.FirstSeries) > 1 && Enumerable.Count<Candle>(this.DetailRows) > 1)
		{
			// Uses the same pairing and target as AddLeaderPairs, but takes its name from the
			// letter sequence.
			new CandlePair(this.LeaderItems, this.GetModel(), this, AnnotationToolCommand.GetNextLetterName(b), true, AggregateMode.Alternate, new ValueTuple<Candle, Candle>[]
			{
				new ValueTuple<Candle, Candle>(Enumerable.ToArray<Candle>(this.FirstSeries)[0], Enumerable.ToArray<Candle>(this.DetailRows)[0]),
				new ValueTuple<Candle, Candle>(Enumerable.ToArray<Candle>(this.FirstSeries)[1], Enumerable.ToArray<Candle>(this.DetailRows)[1])
			});
		}
	}

	internal void AddExtraLeaderPairs()
	{
		IEnumerable<GridRow> b = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		if (Enumerable.Count<Candle>(this.FirstSeries) > 1 && Enumerable.Count<Candle>(this.DetailRows) > 1)
		{
			// Uses the same pairing and numbering as AddLeaderPairs, but the pair goes into
			// ExtraLeaderItems instead of LeaderItems.
			new CandlePair(this.ExtraLeaderItems, this.GetModel(), this, AnnotationToolCommand.GetNextNumberName(b), true, AggregateMode.Alternate, new ValueTuple<Candle, Candle>[]
			{
				new ValueTuple<Candle, Candle>(Enumerable.ToArray<Candle>(this.FirstSeries)[0], Enumerable.ToArray<Candle>(this.DetailRows)[0]),
				new ValueTuple<Candle, Candle>(Enumerable.ToArray<Candle>(this.FirstSeries)[1], Enumerable.ToArray<Candle>(this.DetailRows)[1])
			});
		}
	}
}
