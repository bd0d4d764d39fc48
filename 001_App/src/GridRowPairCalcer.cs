/*
 * Lets the user pick an X grid row and a Y grid row from a DimensionLayout, then asks the layout
 * to compute a range from them. The constructor stores the initial rows as literals under XKey and
 * YKey. FillValues then adds one column for each key, and each column's choice list merges two
 * series of the layout. ComputeBounds reads the current X and Y values back through a ValuePair of
 * the host and this calcer, then passes them to the layout's ComputeRange.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class GridRowPairCalcer : BoundsCalcerBase
{
	internal GridRowPairCalcer(CalcNode parent, AnnotationToolCommand command, string name, DimensionLayout layout, GridRow xRow, GridRow yRow, CalcerBase calcer, params ICalcerHost[] hosts) : base(parent, command, name, layout, hosts)
	{
		this.calcer = calcer;
		// These literals are the values that ComputeBounds later reads back under the same keys.
		base.SetCalcerLiteral(GridRowPairCalcer.XKey, false, xRow);
		base.SetCalcerLiteral(GridRowPairCalcer.YKey, false, yRow);
	}

	internal DimensionLayout GetCalcerNode()
	{
		// The layout given to the constructor.
		return this.GetLayout();
	}

	protected override void FillValues(Dictionary<object, PropertyEntry> properties)
	{
		// Base values are filled first, then the X column is added before the Y column.
		base.FillValues(properties);
		base.AddChild(this.CreateXColumn());
		base.AddChild(this.CreateYColumn());
	}

	internal MergedCollection<GridRow> BuildXDefinition()
	{
		CalcerDescriptor parent = new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994607547)), StringDecoder.GetString(994607212), StringDecoder.GetString(994607212), StringDecoder.GetString(994700919), null);
		var lookup = CaseTextSource;
		// The X choices merge the layout's FirstSeries and then LeaderItems into one collection.
		IEnumerable<GridRow>[] array = new IEnumerable<GridRow>[2];
		array[0] = this.GetCalcerNode().FirstSeries;
		int num = 1;
		DimensionLayout layout = this.GetCalcerNode();
		array[num] = layout.LeaderItems;
		return MergedCollection<GridRow>.Create(parent, true, lookup, false, null, null, null, array);
	}

	internal CalcItem<GridRow> CreateXColumn()
	{
		// The column is identified by the tuple of XKey and this calcer's type, and it takes its
		// choices from BuildXDefinition in stretch mode with a flat button.
		return CalcItem<GridRow>.GetOrCreate(false, new ValueTuple<CalcerKey, Type>(GridRowPairCalcer.XKey, typeof(GridRowPairCalcer)), GridRowPairCalcer.XKey, this, false, true, this.BuildXDefinition(), ColumnMode.Stretch, false, false, false, false, true, base.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal MergedCollection<GridRow> BuildYDefinition()
	{
		CalcerDescriptor parent = new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994607230)), StringDecoder.GetString(994607123), StringDecoder.GetString(994607123), StringDecoder.GetString(994700919), null);
		var lookup = CaseTextSource;
		IEnumerable<GridRow>[] array = new IEnumerable<GridRow>[2];
		// The Y choices mirror the X ones, merging the layout's DetailRows and then
		// ExtraLeaderItems.
		array[0] = this.GetCalcerNode().DetailRows;
		int num = 1;
		DimensionLayout layout = this.GetCalcerNode();
		array[num] = layout.ExtraLeaderItems;
		return MergedCollection<GridRow>.Create(parent, true, lookup, false, null, null, null, array);
	}

	internal CalcItem<GridRow> CreateYColumn()
	{
		// Built the same way as the X column, but keyed by YKey and fed by BuildYDefinition.
		return CalcItem<GridRow>.GetOrCreate(false, new ValueTuple<CalcerKey, Type>(GridRowPairCalcer.YKey, typeof(GridRowPairCalcer)), GridRowPairCalcer.YKey, this, false, true, this.BuildYDefinition(), ColumnMode.Stretch, false, false, false, false, true, base.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal override System.ValueTuple<double, double> ComputeBounds(FrameAnalysis analysis, ICalcerHost host)
	{
		// The dynamic conversion resolves at run time, so a stored value that is not a GridRow
		// throws here.
		GridRow xRow = (dynamic)new ValuePair(host, this).GetValue(GridRowPairCalcer.XKey);
		GridRow yRow = (dynamic)new ValuePair(host, this).GetValue(GridRowPairCalcer.YKey);
		ValueTuple<double, double> valueTuple = this.GetCalcerNode().ComputeRange(analysis, xRow, yRow);
		return new ValueTuple<double, double>(valueTuple.Item1, valueTuple.Item2);
	}

	/// <summary>
	/// Both keys are registered against GridRowPairCalcer with typeof(Candle) and differ only in
	/// their descriptors.
	/// </summary>
	internal static readonly CalcerKey XKey = new CalcerKey(typeof(GridRowPairCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994607597)), StringDecoder.GetString(994622317), StringDecoder.GetString(994622304), StringDecoder.GetString(994655651), null), typeof(Candle), null, false, false);

	internal static readonly CalcerKey YKey = new CalcerKey(typeof(GridRowPairCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994607494)), StringDecoder.GetString(994622403), StringDecoder.GetString(994622422), StringDecoder.GetString(994655651), null), typeof(Candle), null, false, false);

	private CalcerBase calcer;
}
