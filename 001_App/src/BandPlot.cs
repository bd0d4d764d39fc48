/*
 * Builds a container calcer whose entries come from two SortableRow groups, a start side and an
 * end side, both created in the constructor. AddRowItems lays out a label row, a caption, each
 * side's tag column and a group row. GetItems and WriteData both read the two sides in the same
 * start-then-end order. GetItems turns their items into property nodes, and WriteData turns them
 * into one WallCoverData record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens.DB_SettingsData;
using Dialogs;
using static System.Math;

[System.Serializable]
internal sealed partial class BandPlot : CalcerBase {
	internal SortableRow StartSide;
	internal SortableRow EndSide;
	/// <summary>
	/// Union puts e.GetKey06() first and drops duplicates, so a host in m that equals that key
	/// appears only once in the host array.
	/// </summary>
	internal BandPlot(CalcerOwner b, AnnotationToolCommand e, string i, params ICalcerHost[] m) : base(b, e, new ICalcerHost[]{e.GetKey06()}.Union(m).ToArray()) {
		SetCalcerLiteral(CalcerKeys2.Label2, false, "Nonlinear Story Data");
		// The item-count literal holds the caller's name string i, and CreateGroupLabel later
		// shows it as a row.
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
		// StartSide is built with true and EndSide with false; the sides differ otherwise only in
		// their labels.
		StartSide = new SortableRow (this, e, "Modeling", "Modeling Properties – Ground Motion Link", true);
		EndSide = new SortableRow (this, e, "Behavior", "Behavior", false);
		new ItemInitializer(GetNode(GroupKey, false), GroupKey, this);
	}
	internal static readonly TypedValueNode GroupKey = new TypedValueNode(typeof(BandPlot),
		new CalcerDescriptor(new ResourceKey(12, "Link/Support "), "WLpack",
			"Property Name",
			"Link Properties", null), AnnotationToolCommand.Stacked, null, null);
	public override bool IsContainer() {
		return true;
	}
	/// <summary>
	/// Base rows come first; the start side's tag column is added before the end side's, matching
	/// the order used in GetItems and WriteData.
	/// </summary>
	protected override void AddRowItems(Dictionary<object, RowInfo> b) {
		base.AddRowItems(b);
		AddRow(CreateGroupLabel());
		AddRow(CaptionRow());
		AddRow(StartSide.CreateTagColumn());
		AddRow(EndSide.CreateTagColumn());
		AddRow(CreateGroupRow());
	}
	internal AlignmentProperty CreateGroupLabel() {
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
	internal DoublePropertyItem CreateGroupRow() {
		return DoublePropertyItem.GetOrCreate(GroupKey, GroupKey, this, true, true, ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	/// <summary>
	/// Start-side nodes come before end-side nodes; if both sides have no items, the result is an
	/// empty array.
	/// </summary>
	internal IEnumerable<PropertyBag> GetItems(ICalcerHost b) {
		new ValuePair(b, this);
		var auj = new List<PropertyBag>();
		foreach (var a in StartSide.Items) {
			auj.AddRange(a.CreateNodes(b));
		}
		foreach (var s in EndSide.Items) {
			auj.AddRange(s.CreateNodes(b));
		}
		return auj.ToArray();
	}
	internal override bool IsTerminal() {
		return true;
	}
	/// <summary>
	/// Each side's item states are read into arrays when WriteData runs, so the record holds the
	/// values at that moment, start side first.
	/// </summary>
	internal override void WriteData(DBFile_Solid b) {
		var aui = new WallCoverData(GetName(),
			StartSide.Items.Select(x => x.ReadState()).ToArray(),
			EndSide.Items.Select(x => x.ReadState()).ToArray());
		b.AddData(aui);
	}
}
