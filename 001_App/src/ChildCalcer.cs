/*
 * Defines a value source whose constructor may seed a boolean layout setting and attaches an
 * expression evaluator to the items slot. The layout property item joins the entries only for a
 * non-derived source whose descriptor value reports a nonzero kind number.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ChildCalcer : ValueSource {
	internal ChildCalcer(CalcerNode dd, AnnotationToolCommand table, string? specifiedValueOrLocal, DimensionLayer dim, bool massSpitted, params Dialogs.ICalcerHost[] variants) : base(dd, table, specifiedValueOrLocal, dim, massSpitted, variants) {
		// When massSpitted is true, the layout literal is not seeded with false here.
		if (!massSpitted) {
			SetCalcerLiteral(LayoutDescriptor, false, false);
		}

		// The reference is discarded; the evaluator receives the slot created for the items key,
		// plus this instance.
		_ = new ExpressionEvaluator2(CreateCalcerSlot(CommandDescriptor.ItemsKey, false), CommandDescriptor.ItemsKey, this);
	}

	internal static readonly CalcerKey LayoutDescriptor = new(typeof(ChildCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994673382)), StringDecoder.GetString(994673307), string.Empty, StringDecoder.GetString(994684398), default), typeof(bool), null, false, false);

	protected override void AddEntries(Dictionary<object, Dialogs.IPropertyItem?> referencePoints) {
		base.AddEntries(referencePoints);

		if (!isDerived) {
			// A kind number of 0 leaves the layout item out; the descriptor value must be a
			// StateResult for this read to succeed.
			if ((GetValue(ValueSource.Descriptor) as StateResult).KindNumber != 0)
				AddPropertyItem(BuildLayout());
		}
	}

	/// <summary>
	/// Builds the layout item as a left-aligned alignment property in default column mode.
	/// </summary>
	internal AlignmentProperty BuildLayout() => AlignmentProperty.GetOrCreate(LayoutDescriptor, LayoutDescriptor, this, false, true, ColumnMode.Default, true, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, System.Windows.HorizontalAlignment.Left);
}
