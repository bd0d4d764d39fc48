/*
 * Builds a list of export rows for one evaluated item. Each row is a sequence of (label, values)
 * tuples, and every row starts with the item's title. TryEvaluate first reads a fixed set of
 * values from the host, then writes the header rows, one row per node of the stored sheet, and a
 * closing row. Values for each node are read through a ValuePair that joins the host's source with
 * that node.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class DynamicRecordExporter : ExporterBase
{
	/// <summary>
	/// Sheet supplied at construction; its sheet.Nodes list sets how many rows sit between the
	/// header rows and the closing row, and in what order.
	/// </summary>
	private NTColumn layout;
	/// <summary>
	/// Stores the sheet; the other arguments are passed on to ExporterBase.
	/// </summary>
	internal DynamicRecordExporter(CalcerNode context, CalcerKey key, NTColumn sheet) : base(context, key, false, StringDecoder.GetString(994725065)) { layout = sheet; }
	/// <summary>
	/// Returns true with result set to the row list. If any lookup fails, it returns false with a
	/// null result and drops the rows built so far.
	/// </summary>
	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>> rows;
		ValuePair hostPair = host as ValuePair;
		// If the host is not a ValuePair, an EmptyDataSource with no members is used as the
		// source, so per-node pairs can still be built.
		ICalcerHost source = hostPair != null ? hostPair.First() : new EmptyDataSource(System.Array.Empty<ICalcerHost>());
		ValuePair pair;
		NTSectionBeam display;
		Comment comment;
		GroupInfo group;
		BodyRegistry body;
		IPathSegment segment;
		double x, y;
		if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out object titleValue))
		{
			result = null;
			return false;
		}
		// The (dynamic) casts convert at run time, so a value of the wrong type throws instead of
		// returning false.
		string title = (dynamic)titleValue;
		if (!host.TryGetValue2(Assignment.KindKey, out object kindValue))
		{
			result = null;
			return false;
		}
		ItemKind kind = (dynamic)kindValue;
		if (!host.TryGetValue2(Assignment.ParentKey, out object commentValue))
		{
			result = null;
			return false;
		}
		comment = (dynamic)commentValue;
		if (!host.TryGetValue2(Assignment.FlagKey, out object flagValue))
		{
			result = null;
			return false;
		}
		CalcItemHandle handle = (dynamic)flagValue;
		rows = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
		if (!host.TryGetValue2(NTColumn.ResultCalc, out object groupValue))
		{
			result = null;
			return false;
		}
		group = (dynamic)groupValue;
		if (!host.TryGetValue2(NTColumn.SectionCalc, out object modeValue))
		{
			result = null;
			return false;
		}
		display = (dynamic)modeValue;
		if (!host.TryGetValue2(NTColumn.LeftCalc, out object widthValue))
		{
			result = null;
			return false;
		}
		double width = (dynamic)widthValue;
		if (!host.TryGetValue2(NTColumn.RightCalc, out object heightValue))
		{
			result = null;
			return false;
		}
		double height = (dynamic)heightValue;
		if (!host.TryGetValue2(NTColumn.ScaleCalc, out object scaleValue))
		{
			result = null;
			return false;
		}
		double scale = (dynamic)scaleValue;
		// In Scaled mode, both header rows get a fourth tuple carrying scale, each under its own
		// label. Otherwise the same two rows have three tuples.
		if (display.SectionType == DisplayMode2.Scaled)
		{
			rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994758952) }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994757994), new object[] { comment.GetName() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994606328), new object[] { scale }) });
			rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994758141), new object[] { group.GetName() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994758029), new object[] { display.ToString() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994606218), new object[] { scale }) });
		}
		else
		{
			rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994758952) }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994757994), new object[] { comment.GetName() }) });
			rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994758141), new object[] { group.GetName() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994758029), new object[] { display.ToString() }) });
		}
		// The height row always comes after the two header rows and before any node rows.
		rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994758101), new object[] { height }) });
		// With no nodes, the result has four rows: two header rows, the height row and the closing
		// row. With three nodes it has seven.
		foreach (BaseNode node in layout.sheet.Nodes)
		{
			// A new pair is built for each node, so the cursor lookups below resolve against that
			// node and the shared source.
			pair = new ValuePair(source, node);
			if (!pair.TryGetValue(CursorKeys.PrimaryCalcer, out object cellValue))
			{
				result = null;
				return false;
			}
			body = (dynamic)cellValue;
			if (!pair.TryGetValue(CursorKeys.SecondaryCalcer, out object extraValue))
			{
				result = null;
				return false;
			}
			segment = (dynamic)extraValue;
			if (!pair.TryGetValue(CursorKeys.TertiaryCalcer, out object xValue))
			{
				result = null;
				return false;
			}
			x = (dynamic)xValue;
			if (!pair.TryGetValue(CursorKeys.QuaternaryCalcer, out object yValue))
			{
				result = null;
				return false;
			}
			y = (dynamic)yValue;
			// When segment is null, its text tuple is left out. The row then has four tuples
			// instead of five, and x and y move from the fourth and fifth positions to the third
			// and fourth.
			if (segment != null)
			{
				rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759125), new object[] { body.GetLabel() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759608), new object[] { segment.GetText() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994799309), new object[] { x }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759588), new object[] { y }) });
			}
			else
			{
				rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759125), new object[] { body.GetLabel() }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994799309), new object[] { x }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759588), new object[] { y }) });
			}
		}
		// The closing row comes after all node rows and pairs a fixed decoded value with the
		// width.
		rows.Add(new System.ValueTuple<string, object[]>[] { new System.ValueTuple<string, object[]>(StringDecoder.GetString(994759173), new object[] { title }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994606238), new object[] { StringDecoder.GetString(994606250) }), new System.ValueTuple<string, object[]>(StringDecoder.GetString(994758085), new object[] { width }) });
		// The result is the list itself, with its rows in the order they were added.
		result = rows;
		return true;
	}
}
