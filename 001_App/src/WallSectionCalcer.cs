/*
 * Models a wall section as a calculator node: it stores eight numeric inputs under static keys,
 * owns an upper and a lower rebar layer, and builds a 3×3 grid of child hosts whose points are
 * scaled from depth and span. The constructor writes the inputs and optionally builds the layers
 * and grid. Populate exposes the inputs and layers as editable display items. ResolveZoneFactors
 * turns converted inputs into an aspect value and a spacing value for zone selection.
 * ComputeElements adds one property bag per layer element to the base output, and the nested
 * PointBuilder evaluates each grid host's 2D point.
 */
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[Serializable]
internal sealed class WallSectionCalcer : EvaluatorBase
{
	/// <summary>
	/// Grid of nine child hosts, null until RefreshValues first runs; EnumerateChildren treats null
	/// as no children.
	/// </summary>
	private CalcerList<ICalcerHost> Corners;

	/// <summary>
	/// Created by the constructor only when not restoring; Populate and ComputeElements skip it
	/// while null.
	/// </summary>
	internal RebarLayer UpperLayer = null;

    internal RebarLayer LowerLayer = null;

	internal (double, double)[] UpperBounds;

	internal (double, double)[] LowerBounds;

	/// <summary>
	/// Input keys with resource group 12, each registered against this type; the constructor writes
	/// them and Populate builds one editable item per key.
	/// </summary>
	internal static readonly TypedValueNode SpanKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995056066)), StringDecoder.GetString(994751659), StringDecoder.GetString(995056119), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode DepthKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995056062)), StringDecoder.GetString(994807373), StringDecoder.GetString(995055699), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode OffsetKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995055644)), StringDecoder.GetString(995055665), StringDecoder.GetString(995055810), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode StressKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995055871)), StringDecoder.GetString(995055760), StringDecoder.GetString(995055805), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode ThicknessKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995056472)), StringDecoder.GetString(994752414), StringDecoder.GetString(994752420), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode LoadKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995056397)), StringDecoder.GetString(994752118), StringDecoder.GetString(994752024), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode RatioKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995056422)), StringDecoder.GetString(994752230), StringDecoder.GetString(994752140), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode FactorKey = new TypedValueNode(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995056603)), StringDecoder.GetString(994752856), StringDecoder.GetString(994752866), StringDecoder.GetString(994752326), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// Per-host double multiplier on depth, set to -0.5, 0 or 0.5 on each grid host and read by
	/// PointBuilder for the point's X.
	/// </summary>
	internal static readonly ValueKey LeftFactorKey = new ValueKey(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995056524)), StringDecoder.GetString(994611067), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(double), null, false, false);

	/// <summary>
	/// Per-host double multiplier on span, set to -0.5, 0 or 0.5 and used for the point's Y.
	/// </summary>
	internal static readonly ValueKey VerticalFactorKey = new ValueKey(typeof(WallSectionCalcer), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995056545)), StringDecoder.GetString(994610978), string.Empty, string.Empty, default((bool, byte, byte, byte, byte)?)), typeof(double), null, false, false);

	internal WallSectionCalcer(CalcerNode owner, AnnotationToolCommand command, string name, double span, Dimension dimension, bool isRestoring, double depth, double offset, double thickness, double load, double ratio, double factor, bool createItems)
	: base(owner, command, name, dimension, isRestoring)
	{
		// All inputs are written before the layers and builders are created, so they already hold
		// values when RefreshValues builds the grid.
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994752326));
		SetCalcerLiteral(SpanKey, false, span);
		SetCalcerLiteral(DepthKey, false, depth);
		SetCalcerLiteral(OffsetKey, false, offset);
		SetCalcerLiteral(StressKey, false, offset);
		SetCalcerLiteral(ThicknessKey, false, thickness);
		SetCalcerLiteral(LoadKey, false, load);
		SetCalcerLiteral(RatioKey, false, ratio);
		SetCalcerLiteral(FactorKey, false, factor);
		// Layers and the grid are built only for a new node, and the grid only when createItems is
		// set; a restored node leaves them as they are.
		if (!isRestoring)
		{
			UpperLayer = new RebarLayer(this, command, StringDecoder.GetString(995055583), StringDecoder.GetString(995055583), 0, isRestoring);
			LowerLayer = new RebarLayer(this, command, StringDecoder.GetString(995055570), StringDecoder.GetString(995055570), 0, isRestoring);
			if (createItems)
			{
				RefreshValues();
			}
		}
		// These three builders are created on every path, restore included; the instances are not
		// kept here, so their effect comes from their constructors acting on the child nodes
		// returned by GetOrCreateChild.
		_ = new SectionProfileBuilder4(GetOrCreateChild(NamedItem3.RegionList, true), NamedItem3.RegionList, NamedItem3.CalcValueKey, this);
		_ = new SectionBuilder(GetOrCreateChild(NamedItem3.SectionKey, false), NamedItem3.SectionKey, this);
		_ = new SectionProfileBuilder2(GetOrCreateChild(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
	}

    /// <summary>
    /// Reads every input through builder.ApplyConversions, so the values used are the converted
    /// ones, not the raw literals.
    /// </summary>
    internal override (ItemKind2, double, double) ResolveZoneFactors(RegionBuilder2 builder, DesignOption option, double value)
    {
        double depth = (double)builder.ApplyConversions(this, DepthKey);
        double span = (double)builder.ApplyConversions(this, SpanKey);
        double offset = (double)builder.ApplyConversions(this, OffsetKey);
        double stress = (double)builder.ApplyConversions(this, StressKey);
        // Ratio and thickness are halved before use, e.g. ratio 10 gives 5 and thickness 6 gives
        // 3.
        double halfRatio = (double)(0.5 * builder.ApplyConversions(this, RatioKey));
        double factor = (double)builder.ApplyConversions(this, FactorKey);
        double halfThickness = (double)(0.5 * builder.ApplyConversions(this, ThicknessKey));
        double load = (double)builder.ApplyConversions(this, LoadKey);
        // The larger of two quotients wins: with halfRatio 5, factor 2, halfThickness 3 and load
        // 1, the quotients are 2.5 and 3, so aspect is 3. A zero factor or load gives infinity, or
        // NaN when the numerator is also zero, and that value goes on into SelectZone.
        double aspect = Math.Max(halfRatio / factor, halfThickness / load);
        // Each extent loses twice a margin and is then divided: span 100, factor 2 and stress 8
        // give 96/8 = 12; depth 50, load 1 and offset 6 give 48/6 = 8; spacing is 12.
        double spacing = Math.Max((span - 2.0 * factor) / stress, (depth - 2.0 * load) / offset);
        double limit = Math.Sqrt(0.8695652173913044);
        // The zone comes from SelectZone with the flanged shape and ComputeMaxRatio over both
        // layers; aspect and spacing are also returned so callers can use them.
        return (NamedItem3.SelectZone(SectionShape.Flanged, option, aspect, spacing, limit, value, ComputeMaxRatio(builder, UpperLayer, LowerLayer)), aspect, spacing);
    }

    /// <summary>
    /// The base items come first, then the value cell, then the eight inputs in a fixed order, then
    /// a data source for each layer that exists.
    /// </summary>
    protected override void Populate(Dictionary<object, IDisplayEntry> items)
	{
		base.Populate(items);
		AddItem(BuildValueCell());
		AddItem(CreateSpanDimension());
		AddItem(CreateDepthDimension());
		AddItem(CreateOffsetDimension());
		AddItem(CreateStressDimension());
		AddItem(CreateThicknessDimension());
		AddItem(CreateLoadDimension());
		AddItem(CreateRatioDimension());
		AddItem(CreateFactorDimension());
		if (UpperLayer != null)
		{
			AddItem(UpperLayer.CreateDataSource());
		}
        if (LowerLayer != null)
        {
            AddItem(LowerLayer.CreateDataSource());
        }
    }

    [SpecialName]
	internal override CalcItem<ConvertedValue> BuildValueCell()
	{
		// The list is limited to build-list entries that are Dimension instances and whose primary
		// item is not Text.
		return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, Enumerable.Where(GetToolCommand().BuildCalcList(), (ConvertedValue b) => b is Dimension && b.GetPrimaryItem() != CalcerTypeCodeValue.Text), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateSpanDimension()
	{
		// Each input item is fetched or created for its own key with identical display options;
		// only the key changes among these eight methods.
		return DoublePropertyItem.GetOrCreate(SpanKey, SpanKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateDepthDimension()
	{
		return DoublePropertyItem.GetOrCreate(DepthKey, DepthKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateOffsetDimension()
	{
		return DoublePropertyItem.GetOrCreate(OffsetKey, OffsetKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateStressDimension()
	{
		return DoublePropertyItem.GetOrCreate(StressKey, StressKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateThicknessDimension()
	{
		return DoublePropertyItem.GetOrCreate(ThicknessKey, ThicknessKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateLoadDimension()
	{
		return DoublePropertyItem.GetOrCreate(LoadKey, LoadKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateRatioDimension()
	{
		return DoublePropertyItem.GetOrCreate(RatioKey, RatioKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	internal DoublePropertyItem CreateFactorDimension()
	{
		return DoublePropertyItem.GetOrCreate(FactorKey, FactorKey, this, DefaultFlag, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
	}

	[SpecialName]
	internal override IEnumerable<ICalcerHost> EnumerateChildren()
	{
		// Returns an empty array instead of null, so callers can enumerate before the grid exists.
		if (this.Corners == null)
		{
			return new ICalcerHost[0] ;
		}
		return this.Corners;
	}

	/// <summary>
	/// Builds the grid once; after Corners is set, later calls do nothing.
	/// </summary>
	internal override void RefreshValues()
	{
		if (Corners == null)
		{
			// Creates the point builder under the points child, which evaluates each grid host's
			// point from its two factors.
			_ = new PointBuilder(GetOrCreateChild(NamedItem3.PointsKey, true), NamedItem3.PointsKey);
			// Each host gets a label and a pair of factors on the -0.5/0/0.5 grid; (-0.5, 0.5) is
			// the top-left position.
			CalcerKeys2 topLeft = new CalcerKeys2(this, GetContext());
			topLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059288));
			topLeft.SetCalcerLiteral(LeftFactorKey, true, -0.5);
			topLeft.SetCalcerLiteral(VerticalFactorKey, true, 0.5);
			CalcerKeys2 topCenter = new CalcerKeys2(this, GetContext());
			topCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059283));
			topCenter.SetCalcerLiteral(LeftFactorKey, true, 0.0);
			topCenter.SetCalcerLiteral(VerticalFactorKey, true, 0.5);
			CalcerKeys2 topRight = new CalcerKeys2(this, GetContext());
			topRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059306));
			topRight.SetCalcerLiteral(LeftFactorKey, true, 0.5);
			topRight.SetCalcerLiteral(VerticalFactorKey, true, 0.5);
			CalcerKeys2 middleLeft = new CalcerKeys2(this, GetContext());
			middleLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059325));
			middleLeft.SetCalcerLiteral(LeftFactorKey, true, -0.5);
			middleLeft.SetCalcerLiteral(VerticalFactorKey, true, 0.0);
			CalcerKeys2 center = new CalcerKeys2(this, GetContext());
			center.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994800054));
			center.SetCalcerLiteral(LeftFactorKey, true, 0.0);
			center.SetCalcerLiteral(VerticalFactorKey, true, 0.0);
			CalcerKeys2 middleRight = new CalcerKeys2(this, GetContext());
			middleRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059316));
			middleRight.SetCalcerLiteral(LeftFactorKey, true, 0.5);
			middleRight.SetCalcerLiteral(VerticalFactorKey, true, 0.0);
			CalcerKeys2 bottomLeft = new CalcerKeys2(this, GetContext());
			bottomLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059215));
			bottomLeft.SetCalcerLiteral(LeftFactorKey, true, -0.5);
			bottomLeft.SetCalcerLiteral(VerticalFactorKey, true, -0.5);
			CalcerKeys2 bottomCenter = new CalcerKeys2(this, GetContext());
			bottomCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994690885));
			bottomCenter.SetCalcerLiteral(LeftFactorKey, true, 0.0);
			bottomCenter.SetCalcerLiteral(VerticalFactorKey, true, -0.5);
			CalcerKeys2 bottomRight = new CalcerKeys2(this, GetContext());
			bottomRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059206));
			bottomRight.SetCalcerLiteral(LeftFactorKey, true, 0.5);
			bottomRight.SetCalcerLiteral(VerticalFactorKey, true, -0.5);
			// The list order is not the order of creation: the four corners clockwise from
			// top-left come first, then top and bottom centre, then middle left and right, then
			// the centre. Code that walks the children by index depends on this order.
			Corners = new CalcerList<ICalcerHost>(this, false, topLeft, topRight, bottomRight, bottomLeft, topCenter, bottomCenter, middleLeft, middleRight, center);
		}
	}

	/// <summary>
	/// Keeps the base elements and then appends one bag per element of the upper layer and then the
	/// lower layer, in layer order.
	/// </summary>
	internal override IEnumerable<PropertyBag> ComputeElements(ICalcerHost host)
	{
		ValuePair valuePair = new ValuePair(host, this);
		List<PropertyBag> list = new List<PropertyBag>(base.ComputeElements(host));
		if (UpperLayer != null)
		{
			foreach (ElementDescriptor upperElement in UpperLayer.items)
			{
                ValuePair upperPair = new ValuePair(host, upperElement);
				// The TryGet result is not checked; the out value is cast through dynamic to
				// double.
				upperPair.TryGet(ElementDescriptor.DepthKey, out var upperDepth);
				double num = (double)(dynamic)upperDepth;
                upperPair.TryGet(ElementDescriptor.EndValue, out var upperEnd);
				double num2 = (double)(dynamic)upperEnd;
                string name = StringDecoder.GetString(995059556);
				// Upper-layer bags carry 1.0 and lower-layer bags carry 2.0 in this slot; the name
				// and first property pair are the same for both layers.
				double dia = 1.0;
				(string, string)[] upperProperties = new(string, string)[2]
				{
					(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
					(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (num * 10.0).ToString() + StringDecoder.GetString(994823860) + (num2 * 10.0).ToString())
				};
                PropertyBag item = new PropertyBag(name, dia, upperProperties);
				list.Add(item);
			}
		}
		if (LowerLayer != null)
		{
			foreach (ElementDescriptor lowerElement in LowerLayer.items)
            {
                ValuePair lowerPair = new ValuePair(host, lowerElement);
				lowerPair.TryGet(ElementDescriptor.DepthKey, out var lowerDepth);
				double num3 = (double)(dynamic)lowerDepth;
                lowerPair.TryGet(ElementDescriptor.EndValue, out var lowerEnd);
				double num4 = (double)(dynamic)lowerEnd;
                string name = StringDecoder.GetString(995059556);
				// The lower layer is handled the same way as the upper one and differs only in the
				// 2.0 passed here.
				double dia = 2.0;
				(string, string)[] lowerProperties = new(string, string)[2]
				{
					(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
					(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (num3 * 10.0).ToString() + StringDecoder.GetString(994823860) + (num4 * 10.0).ToString())
				};
                PropertyBag item2 = new PropertyBag(name, dia, lowerProperties);
				list.Add(item2);
			}
		}
		return list;
	}

	[Serializable]
	internal sealed class PointBuilder : NodeBuilder
	{
		internal PointBuilder(CalcerNode owner, ValueKey key)
		: base(owner, key, false, StringDecoder.GetString(994725065))
		{
		}

		internal override bool TryEvaluate(ICalcerHost host, out object result)
		{
			// All four lookups are attempted even after one fails, and any failure leaves result
			// null and returns false.
			bool success = true;
			if (!host.TryGetValue2(LeftFactorKey, out object xFactor))
			{
				success = false;
			}
			if (!host.TryGetValue2(VerticalFactorKey, out object yFactor))
			{
				success = false;
			}
			if (!host.TryGetValue2(DepthKey, out object depth))
			{
				success = false;
			}
			if (!host.TryGetValue2(SpanKey, out object span))
			{
				success = false;
			}
			if (!success)
			{
				result = null;
				return false;
			}
			// X is depth times the horizontal factor and Y is span times the vertical factor, with
			// arithmetic resolved at run time through dynamic. For depth 40 and span 100, the
			// top-right host (0.5, 0.5) maps to (20, 50) and the centre maps to (0, 0), so the
			// grid is centred on the origin.
			result = new Point2D((dynamic)depth * (dynamic)xFactor, (dynamic)span * (dynamic)yFactor);
			return success;
		}
	}
}
