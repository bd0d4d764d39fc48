/*
 * Defines a serializable calculation node holding five columns, an int quantity and four amounts,
 * exposed as typed getters and as property items for editing. The constructor seeds every column
 * with a literal default, and RegisterColumns adds the built items after the base registration.
 * ApplyRowValues copies the four amount columns onto another instance, either through a
 * FilterContext stored in the column or through a dynamically bound member call whose call site is
 * cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;

[Serializable]
internal sealed class BoundaryMarker : CalcerBase
{
	protected readonly AreaRef Context;

	protected readonly DetailPresenter Presenter;

	/// <summary>
	/// The base gets the key from e first, then the hosts in m, merged with Union so duplicates
	/// appear once. Quantity then starts at 0 and each amount column at 100.
	/// </summary>
	internal BoundaryMarker(CalcerNode b, AnnotationToolCommand e, AreaRef i, params CalcerInterop.ICalcerHost[] m) : base(b, e, (new[] { e.GetKey06() }.Union(m).ToArray()))
	{
		Context = i;
		SetCalcerLiteral(QuantityColumn, false, 0);
		SetCalcerLiteral(PriceColumn, false, 100);
		SetCalcerLiteral(CostColumn, false, 100);
		SetCalcerLiteral(TaxColumn, false, 100);
		SetCalcerLiteral(TotalColumn, false, 100);
	}

	/// <summary>
	/// Column nodes are static, so all instances share them; quantity is typed int, while the four
	/// amount nodes share AnnotationToolCommand.Standard3 in the same position.
	/// </summary>
	internal static readonly ValueNode QuantityColumn = new ValueNode(typeof(BoundaryMarker), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994627825)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(994647336), null), typeof(int), null, false, false);

	internal static readonly TypedValueNode PriceColumn = new TypedValueNode(typeof(BoundaryMarker), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994627754)), StringDecoder.GetString(994826535), StringDecoder.GetString(994628447), StringDecoder.GetString(994647336), null), AnnotationToolCommand.Standard3, null, null);

	internal static readonly TypedValueNode CostColumn = new TypedValueNode(typeof(BoundaryMarker), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994628352)), StringDecoder.GetString(994826559), StringDecoder.GetString(994628405), StringDecoder.GetString(994647336), null), AnnotationToolCommand.Standard3, null, null);

	internal static readonly TypedValueNode TaxColumn = new TypedValueNode(typeof(BoundaryMarker), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994628576)), StringDecoder.GetString(994832893), StringDecoder.GetString(994634818), StringDecoder.GetString(994647336), null), AnnotationToolCommand.Standard3, null, null);

	internal static readonly TypedValueNode TotalColumn = new TypedValueNode(typeof(BoundaryMarker), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994628501)), StringDecoder.GetString(994831115), StringDecoder.GetString(994628174), StringDecoder.GetString(994647336), null), AnnotationToolCommand.Standard3, null, null);

	internal DetailPresenter GetPresenter() => Presenter;

	/// <summary>
	/// Each getter converts the stored object through dynamic at runtime, so a value that can't
	/// convert, such as null for the int quantity, throws RuntimeBinderException.
	/// </summary>
	internal int GetQuantity() => (dynamic)GetCalcerValue(QuantityColumn);
	internal double GetPrice() => (dynamic)GetCalcerValue(PriceColumn);
	internal double GetCost() => (dynamic)GetCalcerValue(CostColumn);
	internal double GetTax() => (dynamic)GetCalcerValue(TaxColumn);
	internal double GetTotal() => (dynamic)GetCalcerValue(TotalColumn);

	protected override void RegisterColumns(Dictionary<object, CalcerInterop.IPropertyItem> b)
	{
		// Base columns come first, then the five built items in the order quantity, price, cost,
		// tax, total.
		base.RegisterColumns(b);
		AddColumn(BuildQuantityColumn()); AddColumn(BuildPriceColumn()); AddColumn(BuildCostColumn()); AddColumn(BuildTaxColumn()); AddColumn(BuildTotalColumn());
	}

	/// <summary>
	/// Unlike the amount builders, quantity uses an AlignmentProperty with default mode, no button
	/// and left alignment.
	/// </summary>
	internal AlignmentProperty BuildQuantityColumn() => AlignmentProperty.GetOrCreate(QuantityColumn, QuantityColumn, this, true, true, ColumnMode.Default, false, false, false, false, false, GetContext(), ColumnLookup, ButtonStyle.none, null, false, null, false, HorizontalAlignment.Left);

	/// <summary>
	/// The four amount builders differ only in their node, each giving a numeric DoublePropertyItem
	/// with the num button style.
	/// </summary>
	internal DoublePropertyItem BuildPriceColumn() => DoublePropertyItem.GetOrCreate(PriceColumn, PriceColumn, this, false, true, ColumnMode.Numeric, false, false, false, false, true, GetContext(), ColumnLookup, ButtonStyle.num, null, false, null);

	internal DoublePropertyItem BuildCostColumn() => DoublePropertyItem.GetOrCreate(CostColumn, CostColumn, this, false, true, ColumnMode.Numeric, false, false, false, false, true, GetContext(), ColumnLookup, ButtonStyle.num, null, false, null);

	internal DoublePropertyItem BuildTaxColumn() => DoublePropertyItem.GetOrCreate(TaxColumn, TaxColumn, this, false, true, ColumnMode.Numeric, false, false, false, false, true, GetContext(), ColumnLookup, ButtonStyle.num, null, false, null);

	internal DoublePropertyItem BuildTotalColumn() => DoublePropertyItem.GetOrCreate(TotalColumn, TotalColumn, this, false, true, ColumnMode.Numeric, false, false, false, false, true, GetContext(), ColumnLookup, ButtonStyle.num, null, false, null);

	/// <summary>
	/// Copies price, cost, total and tax, in that order, onto b; quantity is not copied and a null
	/// b does nothing.
	/// </summary>
	internal void ApplyRowValues(BoundaryMarker b)
	{
		if (b == null) return;
		// A FilterContext in the column writes itself to b; otherwise the value is copied only
		// when not null, so a null leaves b's column untouched.
		if (FindValue(PriceColumn) is FilterContext priceFilter) priceFilter.WriteTo(b, PriceColumn);
		else { object f = GetCalcerValue(PriceColumn); if ((dynamic)f != null) SetRowValue(ref RowBinderSites.FirstSetValueSite, StringDecoder.GetString(994628207), b, PriceColumn, f); }
		if (FindValue(CostColumn) is FilterContext costFilter) costFilter.WriteTo(b, CostColumn);
		else { object f = GetCalcerValue(CostColumn); if ((dynamic)f != null) SetRowValue(ref RowBinderSites.SecondSetValueSite, StringDecoder.GetString(994628192), b, CostColumn, f); }
		if (FindValue(TotalColumn) is FilterContext totalFilter) totalFilter.WriteTo(b, TotalColumn);
		else { object f = GetCalcerValue(TotalColumn); if ((dynamic)f != null) SetRowValue(ref RowBinderSites.ThirdSetValueSite, StringDecoder.GetString(994628213), b, TotalColumn, f); }
		if (FindValue(TaxColumn) is FilterContext taxFilter) taxFilter.WriteTo(b, TaxColumn);
		else { object f = GetCalcerValue(TaxColumn); if ((dynamic)f != null) SetRowValue(ref RowBinderSites.FourthSetValueSite, StringDecoder.GetString(994628110), b, TaxColumn, f); }
	}

	/// <summary>
	/// Calls the member named memberName on target with (column, false, value), discarding any
	/// result. The site is built on first call and stored through ref in the caller's static field,
	/// so later calls reuse it.
	/// </summary>
	private static void SetRowValue(ref CallSite<Action<CallSite, BoundaryMarker, TypedValueNode, bool, object>> site, string memberName, BoundaryMarker target, TypedValueNode column, object value)
	{
		if (site == null)
		{
			// Receiver and column bind by compile-time type and false as a constant, but value
			// binds by its runtime type, so overload choice follows the actual value.
			site = CallSite<Action<CallSite, BoundaryMarker, TypedValueNode, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, memberName, null, typeof(BoundaryMarker), new[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
			}));
		}
		site.Target(site, target, column, false, value);
	}

	/// <summary>
	/// One site per amount column used in ApplyRowValues; each starts null until SetRowValue fills
	/// it.
	/// </summary>
	private static class RowBinderSites
	{
		public static CallSite<Action<CallSite, BoundaryMarker, TypedValueNode, bool, object>> FirstSetValueSite;
		public static CallSite<Action<CallSite, BoundaryMarker, TypedValueNode, bool, object>> SecondSetValueSite;
		public static CallSite<Action<CallSite, BoundaryMarker, TypedValueNode, bool, object>> ThirdSetValueSite;
		public static CallSite<Action<CallSite, BoundaryMarker, TypedValueNode, bool, object>> FourthSetValueSite;
	}
}
