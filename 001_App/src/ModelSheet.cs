/*
 * Builds a sheet node that holds seven double values and one dropdown value, and shows each of
 * them as an editable column. Static node descriptors name each value. The constructor writes a
 * starting literal for every one of them, and for the name, label and line color, through
 * SetCalcerLiteral. RegisterColumns then adds the base columns, followed by one property item per
 * value, each built by its Create method. Every Create method passes the same key as its first two
 * arguments and this sheet as owner, so each column reads and writes the value the constructor
 * seeded.
 */
using System.Collections.Generic;
using System.Windows;

[System.Serializable]
class ModelSheet : CalcerBase
{
	/// <summary>
	/// InitialAmount is the only value node built with AnnotationToolCommand.Standard. Rate,
	/// Principal and Fees use GramMeterDegree, and Discount, Adjustment and Balance use GramDegree.
	/// </summary>
	internal static readonly TypedValueNode InitialAmount = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994658031 ) ), StringDecoder.GetString ( 994810905 ), StringDecoder.GetString ( 994657920 ), StringDecoder.GetString ( 994764356 ), default ), AnnotationToolCommand.Standard, null, null );

	/// <summary>
	/// Rate and every node after it share the same decoded fourth descriptor string, while
	/// InitialAmount uses a different one.
	/// </summary>
	internal static readonly TypedValueNode Rate = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994658639 ) ), StringDecoder.GetString ( 994658656 ), StringDecoder.GetString ( 994658572 ), StringDecoder.GetString ( 994658623 ), default ), AnnotationToolCommand.GramMeterDegree, null, null );

	internal static readonly TypedValueNode Principal = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994658764 ) ), StringDecoder.GetString ( 994658785 ), StringDecoder.GetString ( 994658701 ), StringDecoder.GetString ( 994658623 ), default ), AnnotationToolCommand.GramMeterDegree, null, null );

	internal static readonly TypedValueNode Fees = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994658748 ) ), StringDecoder.GetString ( 994658385 ), StringDecoder.GetString ( 994658429 ), StringDecoder.GetString ( 994658623 ), default ), AnnotationToolCommand.GramMeterDegree, null, null );

	internal static readonly TypedValueNode Discount = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994658348 ) ), StringDecoder.GetString ( 994658497 ), StringDecoder.GetString ( 994658542 ), StringDecoder.GetString ( 994658623 ), default ), AnnotationToolCommand.GramDegree, null, null );

	internal static readonly TypedValueNode Adjustment = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994658433 ) ), StringDecoder.GetString ( 994658490 ), StringDecoder.GetString ( 994659139 ), StringDecoder.GetString ( 994658623 ), default ), AnnotationToolCommand.GramDegree, null, null );

	internal static readonly TypedValueNode Balance = new TypedValueNode ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 12, StringDecoder.GetString ( 994659194 ) ), StringDecoder.GetString ( 994659119 ), StringDecoder.GetString ( 994659124 ), StringDecoder.GetString ( 994658623 ), default ), AnnotationToolCommand.GramDegree, null, null );

	/// <summary>
	/// Dates is a CalcerKey rather than a TypedValueNode, typed to
	/// dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd, with an empty third descriptor string and
	/// both trailing flags false; unlike the value nodes, its ResourceKey uses 11 instead of 12.
	/// </summary>
	internal static readonly CalcerKey Dates = new CalcerKey ( typeof ( ModelSheet ), new CalcerDescriptor ( new ResourceKey ( 11, StringDecoder.GetString ( 994659311 ) ), StringDecoder.GetString ( 994659200 ), string.Empty, StringDecoder.GetString ( 994658623 ), default ), typeof ( dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd ), null, false, false );

	/// <summary>
	/// The base receives a one-element host array taken from command.GetKey06(). Every literal
	/// below is written with false as its second argument.
	/// </summary>
	internal ModelSheet ( CalcerNode owner, AnnotationToolCommand command, string name, double initialAmount ) : base ( owner, command, new Dialogs.ICalcerHost [] { command.GetKey06 () } )
	{
		// The name goes under ItemCountKey, which is the key the header column later displays.
		SetCalcerLiteral ( CalcerKeys2.ItemCountKey, false, name );

		SetCalcerLiteral ( CalcerKeys2.Label2, false, StringDecoder.GetString ( 994657996 ) );

		// Only the starting amount comes from the caller; every other double starts at 0.0, so a
		// new sheet built with initialAmount 250 holds 250 and six zeros.
		SetCalcerLiteral ( InitialAmount, false, initialAmount );

		SetCalcerLiteral ( Rate, false, 0.0 );

		SetCalcerLiteral ( Principal, false, 0.0 );

		SetCalcerLiteral ( Fees, false, 0.0 );

		SetCalcerLiteral ( Discount, false, 0.0 );

		SetCalcerLiteral ( Adjustment, false, 0.0 );

		SetCalcerLiteral ( Balance, false, 0.0 );

		// Dates starts from an instance built with the default NumberKind.
		SetCalcerLiteral ( Dates, false, new dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd ( default ( NumberKind ) ) );

		// The color is drawn randomly for each sheet, so two sheets built with identical arguments
		// can still differ in line color.
		SetCalcerLiteral ( CalcerKeys2.LineColorKey, false, AnnotationToolCommand.RandomLineColor () );
	}

	/// <summary>
	/// Base columns are registered first. The AddPropertyItem calls below then add this sheet's columns in
	/// this fixed sequence, so reordering the calls changes the order the columns are added.
	/// </summary>
	protected override void RegisterColumns ( Dictionary<object, Dialogs.IPropertyItem> registry )
	{
		// Calling the base first places the inherited columns ahead of this sheet's columns.
		base.RegisterColumns ( registry );

		AddPropertyItem ( CreateHeaderColumn () );

		AddPropertyItem ( CreateInitialAmountColumn () );

		AddPropertyItem ( CreateRateColumn () );

		AddPropertyItem ( CreatePrincipalColumn () );

		AddPropertyItem ( CreateFeesColumn () );

		AddPropertyItem ( CreateDiscountColumn () );

		AddPropertyItem ( CreateAdjustmentColumn () );

		AddPropertyItem ( CreateBalanceColumn () );

		AddPropertyItem ( CreateDatesColumn () );
	}

	internal AlignmentProperty CreateHeaderColumn ()
	{
		// The header column is text aligned left. Its flag arguments differ from the double
		// columns in the eighth and eleventh positions, where it passes false.
		return AlignmentProperty.GetOrCreate ( CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, default ( ColumnMode ), false, false, false, false, false, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left );
	}

	internal DoublePropertyItem CreateInitialAmountColumn ()
	{
		// All seven double columns pass the same flag arguments and differ only in the key, so a
		// change to one call's flags makes that column behave differently from the rest.
		return DoublePropertyItem.GetOrCreate ( InitialAmount, InitialAmount, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	internal DoublePropertyItem CreateRateColumn ()
	{
		// Same argument pattern as InitialAmount, bound to Rate.
		return DoublePropertyItem.GetOrCreate ( Rate, Rate, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	internal DoublePropertyItem CreatePrincipalColumn ()
	{
		// Same argument pattern, bound to Principal.
		return DoublePropertyItem.GetOrCreate ( Principal, Principal, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	internal DoublePropertyItem CreateFeesColumn ()
	{
		// Same argument pattern, bound to Fees.
		return DoublePropertyItem.GetOrCreate ( Fees, Fees, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	internal DoublePropertyItem CreateDiscountColumn ()
	{
		// Same argument pattern, bound to Discount.
		return DoublePropertyItem.GetOrCreate ( Discount, Discount, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	internal DoublePropertyItem CreateAdjustmentColumn ()
	{
		// Same argument pattern, bound to Adjustment.
		return DoublePropertyItem.GetOrCreate ( Adjustment, Adjustment, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	internal DoublePropertyItem CreateBalanceColumn ()
	{
		// Same argument pattern, bound to Balance; this is the last double column added.
		return DoublePropertyItem.GetOrCreate ( Balance, Balance, this, false, true, default ( ColumnMode ), false, true, false, false, true, GetContext (), CaseTextSource, ButtonStyle.Hidden, null, false, null );
	}

	/// <summary>
	/// Dates is the only dropdown column. Its choices come from GetAll(), and it is the only column
	/// given an extra decoded string argument.
	/// </summary>
	internal CalcItem < dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd > CreateDatesColumn ()
	{
		// Unlike the other columns, this call has a leading false argument and passes
		// ColumnMode.Dropdown explicitly instead of the default mode.
		return CalcItem < dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd >.GetOrCreate ( false, Dates, Dates, this, false, true, dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd.GetAll (), ColumnMode.Dropdown, false, true, false, false, true, GetContext (), CaseTextSource, false, StringDecoder.GetString ( 994812518 ), ButtonStyle.Hidden, null, false, null );
	}
}
