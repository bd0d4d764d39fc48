/*
 * Defines small serializable value holders and a calculated column that sets up its width, height
 * and scale settings and exposes editor bindings for them. The CalcColumn constructor writes
 * default values first and then adds the column to its tool command's source table.
 * RegisterChildren adds the width, height and scale bindings after the base items. ApplyDefaults
 * passes those same three settings to another column through CopyValue.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
sealed class StateHolder {
	int state;
}

[Serializable]
readonly struct DoubleSpan {
	readonly double start;
	readonly double end;
	internal DoubleSpan(double b, double e) {
		start = b;
		end = e;
	}
	internal double Start() => start;
	internal double End() => end;
}

[Serializable]
sealed class ValuePair : EmptyDataSource {
	readonly ICalcerHost second;
	readonly ICalcerHost first;
	/// <summary>
	/// Both hosts also go to the base in the order b, e, so b is First() and e is Second().
	/// </summary>
	internal ValuePair(ICalcerHost b, ICalcerHost e) : base(new ICalcerHost[] { b , e }) {
		second = e;
		first = b;
	}
	internal ICalcerHost Second() => second;
	internal ICalcerHost First() => first;
}

[Serializable]
sealed class CalcColumn : CalcerBase {
	protected readonly AreaRef area;
	/// <summary>
	/// The area argument is stored as given and returned unchanged by GetCalcer.
	/// </summary>
	internal CalcColumn(CalcerOwner b, AnnotationToolCommand e, AreaRef i, params ICalcerHost[] m) : base(b, e, m) {
		area = i;
		// Width and height both start at 100 and scale at a percent ScaleValue before the column
		// is added below.
		SetCalcerLiteral(DefaultWidth, false, (object)100d);
		SetCalcerLiteral(DefaultHeight, false, (object)100d);
		SetCalcerLiteral(DefaultScale, false, new ScaleValue(ValueKind2.Percent));
		// Registration comes last, after all three defaults are set.
		GetToolCommand().GetSourceTable().DoAddValue(this);
	}
	internal static readonly CalcerProperty Count = new CalcerProperty(typeof(CalcColumn), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994635046)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(994647336), default((bool, byte, byte, byte, byte)?)), typeof(int), null, false, false);
	// Width and height are in the centimetre-bound length unit, as the columns of BoundaryMarker (the sibling
	// zones of the same AreaRef: same count descriptor, same category, 100 defaults, shared description texts).
	internal static readonly TypedValueNode DefaultWidth = new TypedValueNode(typeof(CalcColumn), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994635227)), StringDecoder.GetString(994765081), StringDecoder.GetString(994635148), StringDecoder.GetString(994647336), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);
	internal static readonly TypedValueNode DefaultHeight = new TypedValueNode(typeof(CalcColumn), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994635177)), StringDecoder.GetString(994807373), StringDecoder.GetString(994634818), StringDecoder.GetString(994647336), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);
	internal static readonly CalcerProperty DefaultScale = new CalcerProperty(typeof(CalcColumn), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994634853)), StringDecoder.GetString(994810521), StringDecoder.GetString(994830809), StringDecoder.GetString(994647336), default((bool, byte, byte, byte, byte)?)), typeof(ScaleValue), null, false, false);
	internal AlignmentProperty CreateCountBinding() => AlignmentProperty.GetOrCreate(Count, Count, this, true, true, ColumnMode.Default, false, false, false, false, false, GetDisplayOptions(), CaseTextSource, ButtonStyle.Normal, null, false, null, false, System.Windows.HorizontalAlignment.Left);

	/// <summary>
	/// Width and height bindings share the same flags and differ only in which property they edit.
	/// </summary>
	internal DoublePropertyItem CreateWidthBinding() => DoublePropertyItem.GetOrCreate(DefaultWidth, DefaultWidth, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetDisplayOptions(), CaseTextSource, ButtonStyle.Editor, null, false, null);

	internal DoublePropertyItem CreateHeightBinding() => DoublePropertyItem.GetOrCreate(DefaultHeight, DefaultHeight, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetDisplayOptions(), CaseTextSource, ButtonStyle.Editor, null, false, null);

	/// <summary>
	/// Unlike width and height, the scale editor takes its choices from ScaleValue.GetOptions().
	/// </summary>
	internal CalcItem<ScaleValue> CreateScaleBinding() => CalcItem<ScaleValue>.GetOrCreate(false, DefaultScale, DefaultScale, this, false, true, ScaleValue.GetOptions(), ColumnMode.Stretch, false, true, false, false, true, GetDisplayOptions(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Editor, null, false, null);

	internal AreaRef GetCalcer() => area;
	/// <summary>
	/// Reads the current Count value through GetCalcerValue.
	/// </summary>
	internal int GetCountValue() => GetCalcerValue(Count);
	/// <summary>
	/// Base items are added first, then width, height and scale in that order; no Count binding is
	/// added here.
	/// </summary>
	protected override void RegisterChildren(Dictionary<object, IPropertyItem> b) {
		base.RegisterChildren(b);
		AddItem(CreateWidthBinding());
		AddItem(CreateHeightBinding());
		AddItem(CreateScaleBinding());
	}
	internal override void ResetState() {
		base.ResetState();
	}
	/// <summary>
	/// A null b does nothing; otherwise only width, height and scale pass through CopyValue, and
	/// Count does not.
	/// </summary>
	internal void ApplyDefaults(CalcColumn b) {
		if (b == null) return;
		CopyValue(DefaultWidth, b);
		CopyValue(DefaultHeight, b);
		CopyValue(DefaultScale, b);
	}
}
