/*
 * Defines a calculation element that keeps three numeric limits and a boolean flag as per-instance
 * values, with defaults set in the constructor. BuildOutputs lays out its property rows, and
 * GetExtraItems reads the bound shape's properties plus the element's own values to add one result
 * row after the base rows. CreateMeasurement reads the same limits and flag back through the
 * building model to build a drawn label. The static keys are therefore the shared link between
 * editing, results and drawing, so renaming or retyping one affects all three paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

[Serializable]
internal sealed class DesignCheckElement : CalcElementBase
{
	/// <summary>
	/// The keys are static, so every instance shares one key object per value, while the value
	/// itself is stored per instance through SetCalcerLiteral.
	/// </summary>
	internal static readonly TypedValueNode SpanRatioLimit = new TypedValueNode(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994637569)), StringDecoder.GetString(994637626), StringDecoder.GetString(994637761), StringDecoder.GetString(994637704), null), AnnotationToolCommand.Standard, null, null);
	internal static readonly TypedValueNode ColumnHeightLimit = new TypedValueNode(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994637759)), StringDecoder.GetString(994810905), StringDecoder.GetString(994637392), StringDecoder.GetString(994637704), null), AnnotationToolCommand.Standard, null, null);
	internal static readonly TypedValueNode BeamDepthLimit = new TypedValueNode(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994637433)), StringDecoder.GetString(994801154), StringDecoder.GetString(994637330), StringDecoder.GetString(994637704), null), AnnotationToolCommand.Standard, null, null);
	/// <summary>
	/// Unlike the numeric nodes, this key is typed as bool, so values stored and read under it are
	/// cast to bool.
	/// </summary>
	internal static readonly CalcerKey IsCompositeFlag = new CalcerKey(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994637531)), StringDecoder.GetString(994637452), StringDecoder.GetString(994637471), StringDecoder.GetString(994637704), null), typeof(bool), null, false, false);
	/// <summary>
	/// These three nodes use AnnotationToolCommand.Ratio instead of Standard.
	/// </summary>
	internal static readonly TypedValueNode LoadFactorRatio = new TypedValueNode(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994637492)), StringDecoder.GetString(994638185), StringDecoder.GetString(994638178), StringDecoder.GetString(994637704), null), AnnotationToolCommand.Ratio, null, null);
	internal static readonly TypedValueNode DesignMomentRatio = new TypedValueNode(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994638117)), StringDecoder.GetString(994638302), StringDecoder.GetString(994638291), StringDecoder.GetString(994637704), null), AnnotationToolCommand.Ratio, null, null);
	internal static readonly TypedValueNode ShearCapacityRatio = new TypedValueNode(typeof(DesignCheckElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994638208)), StringDecoder.GetString(994832893), StringDecoder.GetString(994638261), StringDecoder.GetString(994637704), null), AnnotationToolCommand.Ratio, null, null);
	/// <summary>
	/// Without arguments, 34 and SectionKind.aqrm are passed on to the base constructor.
	/// </summary>
	internal DesignCheckElement(CalcerNode b, AnnotationToolCommand e, string i, CalculatedColumn m, double p = 34d, SectionKind r = SectionKind.aqrm) : base(b, e, i, p, m, r)
	{
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994637666));
		// Default limits are 7, 20 and 30, and the flag starts false; GetExtraItems and
		// CreateMeasurement read these back.
		SetCalcerLiteral(SpanRatioLimit, false, 7d);
		SetCalcerLiteral(ColumnHeightLimit, false, 20d);
		SetCalcerLiteral(BeamDepthLimit, false, 30d);
		SetCalcerLiteral(IsCompositeFlag, false, false);
		// Both objects are built on slots created for Pressure and Strain; no reference to either
		// is kept here.
		new dje_zK9KWLGLHKL2H5KSRR8SPPDMAU9EAUK2P4S7DGDT9VKW8MZ4ZY3XUHMC799B8B27QY6YX8VLU5LBB332_ejd(CreateCalcerSlot(EntityRecord.Pressure, false), EntityRecord.Pressure, this);
		new RowExporter(CreateCalcerSlot(EntityRecord.Strain, false), EntityRecord.Strain);
	}

	internal override void ResetCalcerLiterals()
	{
		// The label is set before the base reset runs, and it uses a different string from the
		// constructor's default.
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994637910));
		base.ResetCalcerLiterals();
	}

	protected override void BuildOutputs(Dictionary<object, Dialogs.IPropertyItem> b)
	{
		AddPropertyItem(NameRow());
		string e = GetValue(CalcerKeys2.Label2) as string;
		// A null, non-string or empty label skips the comment row.
		if (e != null && e != string.Empty) {
			AddPropertyItem(CommentRow());
		}

		// Rows appear in the order they are added, so reordering these calls reorders the
		// displayed properties.
		AddPropertyItem(CreateView());
		AddPropertyItem(CaptionRow());
		AddPropertyItem(BuildLinkedItems());
		AddPropertyItem(BuildSourceItems());
		AddPropertyItem(CreateSummaryCalcer());
		AddPropertyItem(CreateSpanRatioItem());
		AddPropertyItem(CreateColumnHeightItem());
		AddPropertyItem(CreateBeamDepthItem());
		AddPropertyItem(CreateTotalCalcer());
	}

	[SpecialName]
	internal override CalcItem<ConvertedValue> BuildSourceItems()
	{
		// Only CalculatedColumn entries from the command's calculation list are offered as
		// sources.
		return CalcItem<ConvertedValue>.GetOrCreate(false, Shape, Shape, this, false, true, GetCommand().BuildCalcList().Where(x => x is CalculatedColumn), ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateSpanRatioItem() => DoublePropertyItem.GetOrCreate(SpanRatioLimit, SpanRatioLimit, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	internal DoublePropertyItem CreateColumnHeightItem() => DoublePropertyItem.GetOrCreate(ColumnHeightLimit, ColumnHeightLimit, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	internal DoublePropertyItem CreateBeamDepthItem() => DoublePropertyItem.GetOrCreate(BeamDepthLimit, BeamDepthLimit, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	/// <summary>
	/// The flag is edited through a left-aligned AlignmentProperty, not a DoublePropertyItem.
	/// </summary>
	internal AlignmentProperty CreateShearItem() => AlignmentProperty.GetOrCreate(IsCompositeFlag, IsCompositeFlag, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);

	internal override IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost b)
	{
		// Each lookup below returns an empty array as soon as one value is missing, which drops
		// the base rows as well, not just the extra row.
		var c = new ValuePair(b, this);
		object d, f;
		if (!c.TryGetValue2(Shape, out d)) {
			return new PropertyBag[0];
		}

		// The shape value is cast through dynamic, and its own properties are then read with a
		// second ValuePair bound to it.
		ConvertedValue i = (dynamic)d;
		if (!new ValuePair(b, i).TryGetValue2(OperatorKind.PrimaryProperty, out f)) {
			return new PropertyBag[0];
		}

		double k = (dynamic)f;
		if (!c.TryGetValue2(EntityRecord.Spacing, out object g)) {
			return new PropertyBag[0];
		}

		double x = (dynamic)g;
		if (!c.TryGetValue2(SpanRatioLimit, out object h)) {
			return new PropertyBag[0];
		}

		double m = (dynamic)h;
		if (!c.TryGetValue2(ColumnHeightLimit, out object n)) {
			return new PropertyBag[0];
		}

		double v = (dynamic)n;
		if (!c.TryGetValue2(BeamDepthLimit, out object o)) {
			return new PropertyBag[0];
		}

		double u = (dynamic)o;
		if (!c.TryGetValue2(IsCompositeFlag, out object p)) {
			return new PropertyBag[0];
		}

		bool t = (dynamic)p;
		if (!c.TryGetValue2(EntityRecord.Curvature, out object q)) {
			return new PropertyBag[0];
		}

		double r = (dynamic)q;
		// The first row value is spacing times curvature, for example 2 × 3 = 6.
		var s = x * r;
		var y = new ValuePair(b, i);
		if (!y.TryGetValue2(OperatorKind.SecondaryProperty, out object z)) {
			return new PropertyBag[0];
		}

		// The second row value scales that product by the shape's secondary property, so with 1.5
		// it becomes 6 × 1.5 = 9.
		double aa = (dynamic)z;
		// Base rows come first and the new row is appended last.
		var ab = new List<PropertyBag>(base.GetExtraItems(b));
		// The row's second label pair carries the shape's name from ReadName.
		var ac = new PropertyBag(StringDecoder.GetString(994821724), s, s * aa, new ValueTuple<string, string>[] { new ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795787)), new ValueTuple<string, string>(StringDecoder.GetString(994796004), i.ReadName()) });
		ab.Add(ac);
		return ab.ToArray();
	}

	internal override ProfileItem CreateMeasurement()
	{
		string ac = GetCaption();
		string ad = GetCaptionOrName();
		// A non-empty result from GetCaptionOrName replaces the plain caption.
		if (ad != null && ad != string.Empty) {
			ac = ad;
		}

		// Each value is read with its own call, passing a single-key array to ukf.
		double e = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { EntityRecord.Spacing });
		double f = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { EntityRecord.Pressure });
		double b = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { SpanRatioLimit });
		double c = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { ColumnHeightLimit });
		double d = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { BeamDepthLimit });
		bool g = PrilaFens.WinMain.MBuilding.ukf(this, new CalcerKey[] { IsCompositeFlag });
		// Pressure is multiplied by 10000, so 0.002 becomes 20. The flag chooses which prefix goes
		// before the caption and is also passed on as the last argument. ColumnHeightLimit is
		// passed twice, and the label colour is opaque grey.
		return new ScaledLabel(0d, g ? StringDecoder.GetString(994637978) + ac : StringDecoder.GetString(994638059) + ac, e, -1d, f * 10000d, System.Drawing.Color.FromArgb(255, 150, 150, 150), b, c, c, d, g);
	}
}
