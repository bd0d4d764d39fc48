/*
 * Holds a calcer with a name and ten numeric literals. Eight of them start at the shared
 * constructor value p, and the other two start at 1. Each literal is keyed by a static
 * TypedValueNode whose descriptor holds a resource label, a short identifier and the unit "m".
 * AddRowItems adds a name row and then one double row per literal, in the order the literals are
 * declared. Every row factory is given the same isLocked flag, so one constructor argument governs
 * all eleven rows together.
 */
using System;
using System.Collections.Generic;
using Dialogs;
using static System.Math;

[System.Serializable]
internal sealed class DynamicResult24 : CalcerBase {
	/// <summary>
	/// Set only in the constructor from m and never changed afterwards; it is passed as the same
	/// argument to every row factory below.
	/// </summary>
	bool isLocked;
	/// <summary>
	/// For example, passing p = 0.5 sets the eight factors from HeightFactor through
	/// DuctilityFactor to 0.5, while the two pier reduction factors still start at 1.
	/// </summary>
	internal DynamicResult24(CalcerOwner b, AnnotationToolCommand e, string i, bool m, double p) : base(b, e, e.GetKey06()) {
		isLocked = m;
		SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, i);
		SetCalcerLiteral(HeightFactor, false, p);
		SetCalcerLiteral(WidthFactor, false, p);
		SetCalcerLiteral(DepthFactor, false, p);
		SetCalcerLiteral(MassFactor, false, p);
		SetCalcerLiteral(DampingFactor, false, p);
		SetCalcerLiteral(StiffnessFactor, false, p);
		SetCalcerLiteral(StrengthFactor, false, p);
		SetCalcerLiteral(DuctilityFactor, false, p);
		// These two literals ignore p and always begin at 1d, whatever the caller passes.
		SetCalcerLiteral(UnitWeightFactor, false, 1d);
		SetCalcerLiteral(UnitLengthFactor, false, 1d);
	}
	/// <summary>
	/// Every descriptor below follows this pattern: a resource key with group 12 and a label, an
	/// identifier, an empty description, the unit "m", and AnnotationToolCommand.Standard2.
	/// </summary>
	internal static readonly TypedValueNode HeightFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CLB: "), "hw", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode WidthFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CLT: "), "dnt1", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode DepthFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CLC: "), "l2", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode MassFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "COC: "), "l1", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode DampingFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CTT: "), "w_T1", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode StiffnessFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CTC: "), "w_T2", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode StrengthFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CCT: "), "w_T3", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode DuctilityFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "CCC: "), "w_C", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// This literal and the next one carry full-phrase labels rather than the three-letter codes
	/// used above, and their constructor default differs too.
	/// </summary>
	internal static readonly TypedValueNode UnitWeightFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "Pier Reduction Factor Trib. Area: "), "P_RF_Trib_ar", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode UnitLengthFactor = new TypedValueNode(typeof(DynamicResult24),
		new CalcerDescriptor(new ResourceKey(12, "Pier Reduction Factor Throughput: "), "P_RF_Throughput", string.Empty, "m", null), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// The rows follow the declaration order of the literals, with the name row first, after any
	/// rows the base class adds; CreateUnitWeightRow and CreateUnitLengthRow close the list.
	/// </summary>
	protected override void AddRowItems(Dictionary<object, RowInfo> b) {
		base.AddRowItems(b);
		AddRow(CreateNameRow());
		AddRow(CreateHeightRow());
		AddRow(CreateWidthRow());
		AddRow(CreateDepthRow());
		AddRow(CreateMassRow());
		AddRow(CreateDampingRow());
		AddRow(CreateStiffnessRow());
		AddRow(CreateStrengthRow());
		AddRow(CreateDuctilityRow());
		AddRow(CreateUnitWeightRow());
		AddRow(CreateUnitLengthRow());
	}
	/// <summary>
	/// This matches BandPlot's CreateGroupLabel in form, left-aligned and on the same key, except
	/// that isLocked replaces the fixed false.
	/// </summary>
	internal AlignmentProperty CreateNameRow() {
		return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, isLocked, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
	/// <summary>
	/// The double rows all share one argument set: ColumnMode.Normal, with true in the eighth and
	/// eleventh flag positions. Only the key pair differs from row to row.
	/// </summary>
	internal DoublePropertyItem CreateHeightRow() {
		return DoublePropertyItem.GetOrCreate(HeightFactor, HeightFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateWidthRow() {
		return DoublePropertyItem.GetOrCreate(WidthFactor, WidthFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateDepthRow() {
		return DoublePropertyItem.GetOrCreate(DepthFactor, DepthFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateMassRow() {
		return DoublePropertyItem.GetOrCreate(MassFactor, MassFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateDampingRow() {
		return DoublePropertyItem.GetOrCreate(DampingFactor, DampingFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateStiffnessRow() {
		return DoublePropertyItem.GetOrCreate(StiffnessFactor, StiffnessFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateStrengthRow() {
		return DoublePropertyItem.GetOrCreate(StrengthFactor, StrengthFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	internal DoublePropertyItem CreateDuctilityRow() {
		return DoublePropertyItem.GetOrCreate(DuctilityFactor, DuctilityFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	/// <summary>
	/// This row is built exactly like the eight factor rows, even though its literal starts at 1
	/// rather than p.
	/// </summary>
	internal DoublePropertyItem CreateUnitWeightRow() {
		return DoublePropertyItem.GetOrCreate(UnitWeightFactor, UnitWeightFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
	/// <summary>
	/// This is the last row added; it uses the same arguments as CreateUnitWeightRow apart from its
	/// key.
	/// </summary>
	internal DoublePropertyItem CreateUnitLengthRow() {
		return DoublePropertyItem.GetOrCreate(UnitLengthFactor, UnitLengthFactor, this, isLocked, true, ColumnMode.Normal, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
}
