/*
 * Lays out and edits two candle collections, FirstSeries and DetailRows, for a property grid. The
 * arrange methods rewrite each candle's rate and scale literals from the collection's sort order.
 * ArrangeAscending stacks candles upward from the lowest RateB, and ArrangeDescending sets each
 * scale from the gap to the next-higher RateA. AddPropertyRows builds the grid from sorted lists
 * of each collection plus merged views that pair them with the leader collections, and those lists
 * carry add, secondary-add and delete commands. Each command handler that finishes without error
 * adds a stop point and commits through the property context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

internal sealed partial class DimensionLayout : ColumnDrawingBase
{
	/// <summary>
	/// Places candles end to end in ascending RateB order. Each candle starts where the previous
	/// one ends, so the running position grows by each ScaleA.
	/// </summary>
	internal void ArrangeAscending(IEnumerable<Candle> items, bool firstFlag, bool secondFlag)
	{
		// When the IsVisible value is set, the candles are left unchanged.
		bool flag = GetValue(ColumnDrawingBase.IsVisibleDescriptor);
		if (!flag)
		{
			// The first candle is anchored at the lowest existing RateB. Example: RateB 5, 8, 20
			// with ScaleA 10, 3, 4 gives starts of 5, 15 and 18.
			double num = items.OrderBy((Candle z) => z.GetRateB()).First<Candle>().GetRateB();
			foreach (Candle candle in (from z in items
			orderby z.GetRateB()
			select z).ToArray<Candle>())
			{
				double num2 = candle.GetScaleA();
				IValueSource source;
				bool flag4 = candle.TryReadValue(Candle.RateAProperty, out source);
				if (flag4)
				{
					// Only candles whose RateA comes from a numeric or constant cell get new
					// literals, so values driven by any other source are left alone.
					bool flag5 = source is NumericCell || source is ConstantCell;
					if (flag5)
					{
						candle.SetCalcerLiteral(Candle.RateAProperty, false, num);
						candle.SetCalcerLiteral(Candle.RateBProperty, false, num);
						candle.SetCalcerLiteral(Candle.ScaleBProperty, false, num2);
					}
				}
				// The position advances even for candles that were not rewritten, so the space
				// they take up is still kept.
				num += num2;
			}
		}
	}

	/// <summary>
	/// Walks candles from highest to lowest RateA and gives each one a scale equal to its distance
	/// from the candle above it.
	/// </summary>
	internal void ArrangeDescending(IEnumerable<Candle> items, bool firstFlag, bool secondFlag)
	{
		// A null or empty sequence returns at once, before the OrderBy and Last calls below.
		bool flag = items == null || Enumerable.Count<Candle>(items) == 0;
		if (!flag)
		{
			bool flag3 = GetValue(ColumnDrawingBase.IsVisibleDescriptor);
			if (!flag3)
			{
				// The highest RateA seeds the previous position, so the top candle gets a gap of
				// 0.
				double num = items.OrderBy((Candle @as) => @as.GetRateA()).Last<Candle>().GetRateA();
				double num2 = num;
				foreach (Candle candle in (from @as in items
				orderby @as.GetRateA() descending
				select @as).ToArray<Candle>())
				{
					num2 = candle.GetRateA();
					// Example: RateA values 300, 100 and 0 give gaps of 0, 200 and 100.
					double num3 = num - num2;
					IValueSource source;
					bool flag5 = candle.TryReadValue(Candle.RateAProperty, out source);
					if (flag5)
					{
						bool flag6 = source is NumericCell || source is ConstantCell;
						if (flag6)
						{
							// ScaleA and ScaleB both get the gap, and RateB is pinned to the
							// candle's own RateA.
							candle.SetCalcerLiteral(Candle.ScaleAProperty, false, num3);
							candle.SetCalcerLiteral(Candle.ScaleBProperty, false, num3);
							candle.SetCalcerLiteral(Candle.RateBProperty, false, num2);
						}
					}
					// The current RateA becomes the reference for the next, lower candle, whether
					// or not this candle was rewritten.
					num = num2;
				}
			}
		}
	}

	/// <summary>
	/// The rows are added in order: header, opening properties, footer, the two sorted lists, then
	/// the two merged views.
	/// </summary>
	protected override void AddPropertyRows(Dictionary<object, IPropertyItem> b)
	{
		this.AddPropertyItem(this.CreateHeaderProperty());
		foreach (IPropertyItem i in this.openings.GetProperties())
		{
			this.AddPropertyItem(i);
		}
		this.AddPropertyItem(this.CreateFooterProperty());
		this.AddPropertyItem(this.CreateFirstSeriesList());
		this.AddPropertyItem(this.CreateDetailRowsList());
		this.AddPropertyItem(this.CreateFirstMergedList());
		this.AddPropertyItem(this.CreateDetailMergedList());
	}

	public SortedObservableList<Candle> CreateFirstSeriesList()
	{
		// The per-item selector is created on first use and stored in DelegateCache, so later
		// calls pass the same delegate instance.
		return SortedObservableList<Candle>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994622017)), StringDecoder.GetString(994622074), StringDecoder.GetString(994622074), StringDecoder.GetString(994621955), null), this.FirstSeries, true, CaseTextSource, false, false, ViewMode.Grid, this.GetFirstSeriesCommands(), null, DimensionLayout.DelegateCache.ItemSizeB ?? (DimensionLayout.DelegateCache.ItemSizeB = new Func<Candle, double>(DimensionLayout.DelegateCache.Instance.ItemPercent)), null, false);
	}

	public SortedObservableList<Candle> CreateDetailRowsList()
	{
		return SortedObservableList<Candle>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994621990)), StringDecoder.GetString(994622171), StringDecoder.GetString(994622171), StringDecoder.GetString(994621955), null), this.DetailRows, true, CaseTextSource, false, false, ViewMode.Grid, this.GetDetailRowsCommands(), null, DimensionLayout.DelegateCache.ItemOffsetA ?? (DimensionLayout.DelegateCache.ItemOffsetA = new Func<Candle, double>(DimensionLayout.DelegateCache.Instance.ItemPercentAlt)), null, false);
	}

	public SortedObservableList<CandlePair> CreateLeaderList()
	{
		// The leader lists pass no per-item selector, unlike the FirstSeries and DetailRows lists.
		return SortedObservableList<CandlePair>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994622176)), StringDecoder.GetString(994767673), StringDecoder.GetString(994767673), StringDecoder.GetString(994622101), null), this.LeaderItems, true, CaseTextSource, false, false, ViewMode.Grid, this.GetLeaderCommands(), null, null, null, false);
	}

	public SortedObservableList<CandlePair> CreateExtraLeaderList()
	{
		return SortedObservableList<CandlePair>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994622140)), StringDecoder.GetString(994767757), StringDecoder.GetString(994767757), StringDecoder.GetString(994622101), null), this.ExtraLeaderItems, true, CaseTextSource, false, false, ViewMode.Grid, this.GetExtraLeaderCommands(), null, null, null, false);
	}

	internal MergedCollection<GridRow> CreateFirstMergedList()
	{
		// Shows FirstSeries and LeaderItems as one GridRow sequence and uses the leader commands.
		return MergedCollection<GridRow>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994622801)), StringDecoder.GetString(994622730), StringDecoder.GetString(994622730), StringDecoder.GetString(994622736), null), true, CaseTextSource, false, this.GetLeaderCommands(), null, null, new IEnumerable<GridRow>[]
		{
			this.FirstSeries,
			this.LeaderItems
		});
	}

	internal MergedCollection<GridRow> CreateDetailMergedList()
	{
		return MergedCollection<GridRow>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994622777)), StringDecoder.GetString(994622930), StringDecoder.GetString(994622930), StringDecoder.GetString(994622736), null), true, CaseTextSource, false, this.GetExtraLeaderCommands(), null, null, new IEnumerable<GridRow>[]
		{
			this.DetailRows,
			this.ExtraLeaderItems
		});
	}

	/// <summary>
	/// Holds add, secondary add and delete. The delete handler is shared with the DetailRows list.
	/// </summary>
	private ItemCommand[] GetFirstSeriesCommands()
	{
		return new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622968)), StringDecoder.GetString(994622893), string.Empty, string.Empty, null), new Action<IEnumerable>(this.OnAddFirstSeries), StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622907)), StringDecoder.GetString(994622572), string.Empty, string.Empty, null), new Action<IEnumerable>(this.OnFirstSeriesSecondary), StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622586)), StringDecoder.GetString(994648003), string.Empty, string.Empty, null), new Action<IEnumerable>(this.OnDeleteItems), StringDecoder.GetString(994835995), null, string.Empty)
		};
	}

	private ItemCommand[] GetDetailRowsCommands()
	{
		return new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622511)), StringDecoder.GetString(994622656), string.Empty, string.Empty, null), delegate(IEnumerable items)
			{
				// After the row is added, a stop point is recorded and committed so the add
				// becomes one history step.
				this.AddDetailRowsItem();
				this.GetPropertyContext().AddStopPoint(StringDecoder.GetString(994623341));
				this.GetPropertyContext().Commit();
			}, StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622702)), StringDecoder.GetString(994622595), string.Empty, string.Empty, null), new Action<IEnumerable>(this.OnDetailSecondary), StringDecoder.GetString(994774351), null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622633)), StringDecoder.GetString(994648003), string.Empty, string.Empty, null), new Action<IEnumerable>(this.OnDeleteItems), StringDecoder.GetString(994835995), null, string.Empty)
		};
	}

	private void OnAddFirstSeries(IEnumerable items)
	{
		this.AddFirstSeriesItem();
		this.GetPropertyContext().AddStopPoint(StringDecoder.GetString(994623298));
		this.GetPropertyContext().Commit();
	}

	private void OnFirstSeriesSecondary(IEnumerable items)
	{
		this.AddFirstSeriesCandle();
		this.GetPropertyContext().AddStopPoint(StringDecoder.GetString(994623298));
		this.GetPropertyContext().Commit();
	}

	private void OnDetailSecondary(IEnumerable items)
	{
		this.AddDetailCandle();
		this.GetPropertyContext().AddStopPoint(StringDecoder.GetString(994623341));
		this.GetPropertyContext().Commit();
	}

	private void OnDeleteItems(IEnumerable items)
	{
		// The history index is saved first, so any exception in the loop can roll back every
		// change made so far.
		int num = this.GetPropertyContext().GetHistoryIndex();
		try
		{
			foreach (object obj in items)
			{
				CalcerNode item = obj as CalcerNode;
				// Entries for which IsVerified() is true are skipped, and non-matching objects are
				// ignored rather than reported.
				bool flag2 = item != null && !item.IsVerified();
				if (flag2)
				{
					item.Recalculate();
				}
			}
		}
		catch
		{
			// On failure, state is restored to the saved index and no stop point is added.
			this.GetPropertyContext().RestoreCheckpoint(num);
			return;
		}
		this.GetPropertyContext().AddStopPoint(StringDecoder.GetString(994623356));
		this.GetPropertyContext().Commit();
	}

	internal void AddFirstSeriesItem()
	{
		// The name for the new candle is computed from the rows of all four collections, not only
		// FirstSeries.
		IEnumerable<GridRow> enumerable = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		bool flag = Enumerable.Count<Candle>(this.FirstSeries) > 0;
		if (flag)
		{
			// A new candle goes 100 above the highest RateA. Example: existing 0 and 100 give 200.
			// An empty collection starts at 0.
			new Candle(this.FirstSeries, this.GetCommand(), this, AnnotationToolCommand.GetNextLetterName(enumerable), Enumerable.Last<Candle>(Enumerable.OrderBy<Candle, double>(this.FirstSeries, (Candle b) => b.GetRateA())).GetRateA() + 100.0, 0.0, true, AggregateMode.Series);
		}
		else
		{
			new Candle(this.FirstSeries, this.GetCommand(), this, AnnotationToolCommand.GetNextLetterName(enumerable), 0.0, 0.0, true, AggregateMode.Series);
		}
		// Rearranging recomputes every scale: with RateA 200, 100 and 0, the scales become 0, 100
		// and 100.
		this.ArrangeDescending(this.FirstSeries, false, false);
	}

	internal void AddDetailRowsItem()
	{
		// Same as AddFirstSeriesItem but for DetailRows, and it creates candles with
		// AggregateMode.None.
		IEnumerable<GridRow> enumerable = Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Concat<GridRow>(Enumerable.Cast<GridRow>(this.FirstSeries), this.DetailRows), this.LeaderItems), this.ExtraLeaderItems);
		bool flag = Enumerable.Count<Candle>(this.DetailRows) > 0;
		if (flag)
		{
			new Candle(this.DetailRows, this.GetCommand(), this, AnnotationToolCommand.GetNextLetterName(enumerable), Enumerable.Last<Candle>(Enumerable.OrderBy<Candle, double>(this.DetailRows, (Candle b) => b.GetRateA())).GetRateA() + 100.0, 0.0, true, AggregateMode.None);
		}
		else
		{
			new Candle(this.DetailRows, this.GetCommand(), this, AnnotationToolCommand.GetNextLetterName(enumerable), 0.0, 0.0, true, AggregateMode.None);
		}
		this.ArrangeDescending(this.DetailRows, false, false);
	}
}
