/*
 * Defines a serializable calcer holding one double, stored as a literal under its static
 * Definition key. The constructor sets label and value literals; Initialize then adds a numeric
 * property item built from that same Definition.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
internal sealed class DoubleLiteralCalcer : CalcerBase
{
	/// <summary>
	/// Shared key: the constructor writes the double under it and BuildSpec binds the property item
	/// to it.
	/// </summary>
	internal static readonly TypedValueNode Definition = new TypedValueNode(typeof(DoubleLiteralCalcer), new CalcerDescriptor(new ResourceKey((byte)(0xC), StringDecoder.GetString(994612756)), StringDecoder.GetString(994611571), StringDecoder.GetString(994611457), StringDecoder.GetString(994613164), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard2, null, null);
	
	internal DoubleLiteralCalcer(CalcerOwner owner, AnnotationToolCommand command, string name, double value, params Dialogs.ICalcerHost[] hosts) : base(owner, command, name)
	{
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994612811));
		SetCalcerLiteral(Definition, false, (object)value);
		new PointTupleConverter(GetCalcerValue(CalcerBase.PointsDefinition, false), CalcerBase.PointsDefinition);
	}
	
	protected override void Initialize(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> entries)
	{
		base.Initialize(entries);
		AddPropertyItem(BuildSpec());
	}
	
	internal DoublePropertyItem BuildSpec()
	{
		// Definition is passed twice to GetOrCreate, together with this calcer and its context.
		return DoublePropertyItem.GetOrCreate(Definition, Definition, this, false, true, ColumnMode.Numeric, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
	}
}
