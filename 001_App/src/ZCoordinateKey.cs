/*
 * Holds a scale and a label height for a grid row as calcer values stored under two static keys,
 * and offers them to a property editor. The constructor hands the base an empty host array and
 * then stores both numbers. RegisterItems adds four editor items after the base ones.
 * BuildCalcCell builds the scale's double editor, and the getters read the stored values back.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ZCoordinateKey : GridRow {
	/// <summary>
	/// Key under which every instance stores and reads its scale.
	/// </summary>
	internal static readonly TypedValueNode ScaleLiteral
	= new TypedValueNode(typeof(ZCoordinateKey), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(0x3B488B66)), StringDecoder.GetString(0x3B4ADACF), StringDecoder.GetString(0x3B48B9FC), StringDecoder.GetString(0x3B48B99F), null), AnnotationToolCommand.Standard3, null, null);

	internal static readonly TypedValueNode LabelLiteral
	= new TypedValueNode(typeof(ZCoordinateKey), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(0x3B488B1B)), StringDecoder.GetString(0x3B48B86D), string.Empty, StringDecoder.GetString(0x3B48B99F), null), AnnotationToolCommand.Standard3, null, null);

	/// <summary>
	/// The cast throws if Owner is not an ArcModel.
	/// </summary>
	internal ArcModel GetOwner3() => (ArcModel)(object)this.Owner;

	internal ZCoordinateKey(CalcerNode context, AnnotationToolCommand command, ArcModel arc, string name, double scale, double labelHeight, bool option, AggregateMode mode) : base(context,
		command, arc, name, option, mode, Array.Empty<Dialogs.ICalcerHost>()) {
		// Stores the constructor arguments so GetScale and GetLabelHeight can return them.
		this.SetCalcerLiteral(ZCoordinateKey.ScaleLiteral, false, scale);
		this.SetCalcerLiteral(ZCoordinateKey.LabelLiteral,
		false, labelHeight);
	}

	protected override void RegisterItems(Dictionary<object, Dialogs.IPropertyItem> items) {
		// The base items are registered first, so these four come after them.
		base.RegisterItems(items);
		this.AddPropertyItem(this.CreateTextEditor());
		this.AddPropertyItem(this.BuildCalcCell());
		this.AddPropertyItem(this.CreateToggleEditor());
		this.AddPropertyItem(this.CreateSelectorField());
	}

	internal DoublePropertyItem BuildCalcCell() {
		TypedValueNode primary = ZCoordinateKey.ScaleLiteral;
		TypedValueNode secondary = ZCoordinateKey.ScaleLiteral;
		ZCoordinateKey row = this;
		bool firstFlag = false;
		bool secondFlag = true;
		int columnMode = 2;
		bool thirdFlag = false;
		// The owner's visibility flag is passed in two argument positions of the call below.
		bool isVisible = (bool)this.Owner.GetValue(ColumnDrawingBase.IsVisibleDescriptor);
		return DoublePropertyItem.GetOrCreate(primary,
		secondary, 
		row, firstFlag, secondFlag,
		(ColumnMode)columnMode, thirdFlag, isVisible,
		(bool)this.Owner.GetValue(ColumnDrawingBase.IsVisibleDescriptor), false, false,
		this.GetPropertyContext(), CaseTextSource, ButtonStyle.ajmg, null, true, null);
	}

	internal double GetScale() {
		return this.GetValue(ZCoordinateKey.ScaleLiteral);
	}

	internal double GetLabelHeight() {
		return this.GetValue(ZCoordinateKey.LabelLiteral);
	}
}
