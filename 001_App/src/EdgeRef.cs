/*
 * Defines a child node holding two stored values: a ChangeRecord built from the category argument
 * and a double scale. Static descriptors NumberLiteral and ScaleLiteral are the keys for storing
 * and reading those values, and they also feed the property items. The constructor stores both
 * values and then registers the node in its command's source table. Populate then turns the values
 * into editable items.
 */
using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
internal sealed partial class EdgeRef : ChildRef
{
	internal EdgeRef(OwnerNode b, AnnotationToolCommand e, string i, LoadCaseElement m, RecordCategory p, double r, params CalcerInterop.ICalcerHost[] s) : base(b, e, i, m, s)
	{
		BaseText = StringDecoder.GetString(994634258);
		// The category p is wrapped in a new ChangeRecord, and ConvertToValue reads it back
		// through the same key.
		SetCalcerLiteral(NumberLiteral, false, new ChangeRecord(p));
		SetCalcerLiteral(ScaleLiteral, false, r);
		// Registration runs only after both values are stored.
		GetCommand().GetSourceTable().DoAddValue(this);
	}

	/// <summary>
	/// A single static descriptor is shared by every instance and is passed as both descriptor
	/// arguments in BuildValueProperty.
	/// </summary>
	internal static readonly ObjectValueNode NumberLiteral = new ObjectValueNode(typeof(EdgeRef), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994634293)), StringDecoder.GetString(994650029), string.Empty, StringDecoder.GetString(994651868)), typeof(ChangeRecord), null, false, false);

	internal static readonly TypedValueNode ScaleLiteral = new TypedValueNode(typeof(EdgeRef), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994634478)), StringDecoder.GetString(994634605), StringDecoder.GetString(994634371), StringDecoder.GetString(994651868)), AnnotationToolCommand.DefaultValueKind);

	internal override void InitializeFieldState(BuildOptions b)
	{
		base.InitializeFieldState(b);
		// As the same hooks end in IKindedElement.AppendChild and Cell3.RegisterState.
		Invalidate();
	}

	protected override void Populate(Dictionary<object, CalcerInterop.IPropertyItem> b)
	{
		base.Populate(b);
		// Items are appended after the base ones, in this order: typed element, value, then scale.
		AddItem(CreateTypedElement());
		AddItem(BuildValueProperty());
		AddItem(BuildScaleProperty());
	}

	internal CalcItem<ChangeRecord> BuildValueProperty() => CalcItem<ChangeRecord>.GetOrCreate(false, NumberLiteral, NumberLiteral, this, false, true, ChangeRecord.GetChoices(), ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);

	internal DoublePropertyItem BuildScaleProperty() => DoublePropertyItem.GetOrCreate(ScaleLiteral, ScaleLiteral, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);

	/// <summary>
	/// Reads through ChildItem2's descriptor, not through a key declared in this class.
	/// </summary>
	internal LoadCaseElement ConvertToUnit() => GetCalcerValue(ChildItem2.Descriptor);

	internal ChangeRecord ConvertToValue() => GetCalcerValue(NumberLiteral);
}
