/*
 * Defines a serializable command descriptor with thirteen editable cells: one ColumnSection2
 * selection, eleven numeric values and one boolean flag. Each cell is identified by a static key
 * shared by all instances, and each key has a matching Create method that builds its property item
 * through a GetOrCreate factory on the item type. The constructor passes its arguments to the base
 * class and, when p is set, writes a default literal into every cell. AddCells later adds the base
 * items and then one item per key, calling the Create methods in the same order as the key
 * declarations.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class SheetLayout : CommandDescriptor
{
	/// <summary>
	/// Key for the selection cell. Unlike the numeric keys, it is a CalcerKey typed as
	/// ColumnSection2, and its ResourceKey uses 11 where the TypedValueNode keys use 12.
	/// </summary>
	internal static readonly CalcerKey TitleCell = new CalcerKey(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994684213)), StringDecoder.GetString(994682277), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), typeof(ColumnSection2), null, false, false);

	/// <summary>
	/// Each of the eleven numeric keys from here to TotalCell is built the same way: a
	/// TypedValueNode with AnnotationToolCommand.Standard2 and a descriptor that differs only in
	/// its first two StringDecoder ids. Adding another numeric cell therefore means copying this
	/// pattern with new ids, a default in the constructor, a Create method and a call in AddCells.
	/// </summary>
	internal static readonly TypedValueNode WidthCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684317)), StringDecoder.GetString(994694052), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode HeightCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684342)), StringDecoder.GetString(994684011), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode DepthCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994683911)), StringDecoder.GetString(994683960), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode MarginCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684116)), StringDecoder.GetString(994684041), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode PaddingCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684065)), StringDecoder.GetString(994684762), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode BorderCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684786)), StringDecoder.GetString(994684711), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode OffsetCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684867)), StringDecoder.GetString(994684916), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode ScaleCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684816)), StringDecoder.GetString(994684485), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode WeightCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684541)), StringDecoder.GetString(994684438), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode RatioCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684622)), StringDecoder.GetString(994684643), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	internal static readonly TypedValueNode TotalCell = new TypedValueNode(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994684575)), StringDecoder.GetString(994684592), string.Empty, StringDecoder.GetString(994684398), default(System.Nullable<(bool, byte, byte, byte, byte)>)), AnnotationToolCommand.Standard2, null, null);

	/// <summary>
	/// This is the only boolean key. Unlike every other key, its descriptor passes string.Empty as
	/// the fourth argument instead of the shared StringDecoder value.
	/// </summary>
	internal static readonly CalcerKey VisibleCell = new CalcerKey(typeof(SheetLayout), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994685292)), StringDecoder.GetString(994683223), string.Empty, string.Empty, default(System.Nullable<(bool, byte, byte, byte, byte)>)), typeof(bool), null, false, false);

	/// <summary>
	/// b, e, i, m and r go straight to the base constructor. p is used only here, to decide whether
	/// the default literals are written.
	/// </summary>
	internal SheetLayout(CalcerNode b, AnnotationToolCommand e, string i, DesignCodeKind m, bool p, params ICalcerHost[] r)
		: base(b, e, i, m, r)
	{
		// Creates the slot for CommandDescriptor.ItemsKey and hands it, together with the key, to
		// a new EtabsVersionValidator. This runs whether or not p is set.
		new ETABS_Integration.Model.ETABS_Object.Data.Files.EtabsVersionValidator(CreateCalcerSlot(CommandDescriptor.ItemsKey, false), CommandDescriptor.ItemsKey);
		// When p is false, no cell receives a literal from this constructor.
		if (p)
		{
			// The default selection is a ColumnSection2 built from ColumnShape value 1. The false
			// passed here is passed in the same way for every cell below.
			SetCalcerLiteral(TitleCell, false, new ColumnSection2((ColumnShape)1));
			// Every numeric cell starts at 1.0, so a freshly seeded sheet holds eleven ones rather
			// than zeros.
			SetCalcerLiteral(WidthCell, false, 1.0);
			SetCalcerLiteral(HeightCell, false, 1.0);
			SetCalcerLiteral(DepthCell, false, 1.0);
			SetCalcerLiteral(MarginCell, false, 1.0);
			SetCalcerLiteral(PaddingCell, false, 1.0);
			SetCalcerLiteral(BorderCell, false, 1.0);
			SetCalcerLiteral(OffsetCell, false, 1.0);
			SetCalcerLiteral(ScaleCell, false, 1.0);
			SetCalcerLiteral(WeightCell, false, 1.0);
			SetCalcerLiteral(RatioCell, false, 1.0);
			SetCalcerLiteral(TotalCell, false, 1.0);
			SetCalcerLiteral(VisibleCell, false, true);
		}
	}

	/// <summary>
	/// Base items are added first, then this sheet's thirteen items. The order of the calls below
	/// sets the order in which they are added.
	/// </summary>
	protected override void AddCells(Dictionary<object, IPropertyItem> b)
	{
		base.AddCells(b);
		AddPropertyItem(CreateTitleCell());
		AddPropertyItem(CreateWidthCell());
		AddPropertyItem(CreateHeightCell());
		AddPropertyItem(CreateDepthCell());
		AddPropertyItem(CreateMarginCell());
		AddPropertyItem(CreatePaddingCell());
		AddPropertyItem(CreateBorderCell());
		AddPropertyItem(CreateOffsetCell());
		AddPropertyItem(CreateScaleCell());
		AddPropertyItem(CreateWeightCell());
		AddPropertyItem(CreateRatioCell());
		AddPropertyItem(CreateTotalCell());
		AddPropertyItem(CreateVisibleCell());
	}

	/// <summary>
	/// The key is passed twice, as for every cell on this sheet. Only this creator also passes
	/// ColumnSection2.GetShape() and an extra string.
	/// </summary>
	internal CalcItem<ColumnSection2> CreateTitleCell()
	{
		// Besides the key pair, this passes the result of ColumnSection2.GetAll() right after the
		// two leading flags. It also passes the same context, CaseTextSource and ButtonStyle 2 as
		// the numeric cells.
		return CalcItem<ColumnSection2>.GetOrCreate(false, TitleCell, TitleCell, this, false, true, ColumnSection2.GetAll(), (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateWidthCell()
	{
		// Numeric cells are created with DoublePropertyItem.GetOrCreate, passing the key twice and
		// ColumnMode 2. The eleven numeric creators differ only in their key, so a setting changed
		// here needs the same change in all of them to keep the cells consistent.
		return DoublePropertyItem.GetOrCreate(WidthCell, WidthCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateHeightCell()
	{
		return DoublePropertyItem.GetOrCreate(HeightCell, HeightCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateDepthCell()
	{
		return DoublePropertyItem.GetOrCreate(DepthCell, DepthCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateMarginCell()
	{
		return DoublePropertyItem.GetOrCreate(MarginCell, MarginCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreatePaddingCell()
	{
		return DoublePropertyItem.GetOrCreate(PaddingCell, PaddingCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateBorderCell()
	{
		return DoublePropertyItem.GetOrCreate(BorderCell, BorderCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateOffsetCell()
	{
		return DoublePropertyItem.GetOrCreate(OffsetCell, OffsetCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateScaleCell()
	{
		return DoublePropertyItem.GetOrCreate(ScaleCell, ScaleCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateWeightCell()
	{
		return DoublePropertyItem.GetOrCreate(WeightCell, WeightCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateRatioCell()
	{
		return DoublePropertyItem.GetOrCreate(RatioCell, RatioCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal DoublePropertyItem CreateTotalCell()
	{
		return DoublePropertyItem.GetOrCreate(TotalCell, TotalCell, this, false, true, (ColumnMode)2, true, true, false, false, true, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null);
	}

	internal AlignmentProperty CreateVisibleCell()
	{
		// Differs from the numeric cells in three ways: ColumnMode 0 instead of 2, false where
		// they pass true just before GetContext(), and two extra trailing arguments, false and
		// HorizontalAlignment.Left.
		return AlignmentProperty.GetOrCreate(VisibleCell, VisibleCell, this, false, true, (ColumnMode)0, true, true, false, false, false, GetContext(), CaseTextSource, (ButtonStyle)2, null, false, null, false, System.Windows.HorizontalAlignment.Left);
	}
}
