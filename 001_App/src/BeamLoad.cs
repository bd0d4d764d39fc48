/*
 * Defines an abstract serializable record holding a lower and an upper numeric value, each seeded
 * with 0 in the constructor and exposed through a compact double property item. The two static
 * keys are shared by all instances. They differ in their descriptor strings and in the
 * AnnotationToolCommand value they carry: Stacked for the lower, Standard for the upper.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal abstract class BeamLoad : EntityRecord {
	/// <summary>
	/// Both literals are set right after the base constructor, so every instance starts with lower
	/// and upper at 0d before any property item reads them.
	/// </summary>
	internal BeamLoad(CalcerNode dd, AnnotationToolCommand table, string specifiedValueOrLocal, bool enabled = false) : base(dd, table, specifiedValueOrLocal, default, enabled) {
		SetCalcerLiteral(LowerLiteral, false, 0d);
		SetCalcerLiteral(UpperLiteral, false, 0d);
	}

#pragma warning disable IDE1006 // Naming Styles

	/// <summary>
	/// Static key for the lower value; the same key is passed as both of the first two arguments
	/// when CreateLowerCalcer builds its item.
	/// </summary>
	internal static readonly TypedValueNode LowerLiteral = new(typeof(BeamLoad), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994628709)), StringDecoder.GetString(994628638), StringDecoder.GetString(994628665), StringDecoder.GetString(994672255), default), AnnotationToolCommand.Stacked, null, null);
	internal static readonly TypedValueNode UpperLiteral = new(typeof(BeamLoad), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994628818)), StringDecoder.GetString(994628743), StringDecoder.GetString(994628777), StringDecoder.GetString(994672255), default), AnnotationToolCommand.Standard, null, null);

#pragma warning restore IDE1006 // Naming Styles
	[System.Runtime.Serialization.OnDeserialized]
	void OnDeserializedCallback(System.Runtime.Serialization.StreamingContext dd) { }

	/// <summary>
	/// Adds nothing beyond the base calcers; the lower and upper items are built by the two Create
	/// methods instead.
	/// </summary>
	protected override void AddCalcers(Dictionary<object, Dialogs.IPropertyItem?> referencePoints) {
		base.AddCalcers(referencePoints);
	}

	/// <summary>
	/// Builds the lower-value item in compact column mode with no button, using the current context
	/// and CaseTextSource; CreateUpperCalcer passes identical flags and differs only in its key.
	/// </summary>
	internal DoublePropertyItem CreateLowerCalcer()
		=> DoublePropertyItem.GetOrCreate(LowerLiteral, LowerLiteral, this, false, true, ColumnMode.Compact, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
	internal DoublePropertyItem CreateUpperCalcer()
		=> DoublePropertyItem.GetOrCreate(UpperLiteral, UpperLiteral, this, false, true, ColumnMode.Compact, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
}
