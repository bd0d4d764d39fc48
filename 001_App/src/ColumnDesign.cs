/*
 * Defines a column-design calculation node, with its stored inputs, its editing cells and one
 * derived result row. The first constructor stores each input through SetCalcerLiteral under a
 * static descriptor node and creates four child objects. The second constructor takes existing
 * children and a source node, and Duplicate uses it. CollectOutputItems publishes one cell per
 * input, each built through a GetOrCreate factory. ComputeElements reads the stored values back
 * through ValuePair lookups. It then follows the Height bar to its kind and that kind's secondary
 * property to compute the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class ColumnDesign : AngleKeys
{
	/// <summary>
	/// Optional parameters supply the defaults; the eight leading arguments go to the base
	/// constructor. The rest are written as literals in the body, and the four children are built
	/// last.
	/// </summary>
	internal ColumnDesign(CalcerNode parent, AnnotationToolCommand command, string name, double start, double end, ConvertedValue source, Rebar roughness, Rebar width, Rebar height, int slope, int pressure, bool firstFlag, bool secondFlag, double diameter, double friction = 2d, double depth = 2d, bool isClosed = false, double margin = 10d, double tolerance = 10d, double flow = 15d, bool isEnabled = true, bool isReversed = true) : base(parent, command, name, start, end, source, firstFlag, secondFlag)
	{
		// IsReversed is written only when it is false. When it is true (the default), nothing is
		// stored for it.
		if (!isReversed)
		{
			SetCalcerLiteral(IsReversed, false, isReversed);
		}
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995050199));
		SetCalcerLiteral(Diameter, false, diameter);
		SetCalcerLiteral(IsClosed, false, isClosed);
		// Margin and Tolerance are stored only for closed designs. When isClosed is false, the
		// margin and tolerance arguments are dropped.
		if (isClosed)
		{
			SetCalcerLiteral(Margin, false, margin);
			SetCalcerLiteral(Tolerance, false, tolerance);
		}
		SetCalcerLiteral(Roughness, false, roughness);
		SetCalcerLiteral(Width, false, width);
		SetCalcerLiteral(Height, false, height);
		SetCalcerLiteral(IsEnabled4, false, isEnabled);
		SetCalcerLiteral(Slope, false, slope);
		SetCalcerLiteral(Pressure, false, pressure);
		SetCalcerLiteral(Flow, false, flow);
		SetCalcerLiteral(Depth, false, depth);
		SetCalcerLiteral(Friction, false, friction);
		// Each child is built from GetChild with the same NamedItem3 key it is passed. The new
		// instances are not kept in a field here.
		new RectangularColumnPattern(GetChild(NamedItem3.PointList, false), NamedItem3.PointList);
		new PressureLiteral(GetChild(NamedItem3.Caption, false), NamedItem3.Caption);
		new EmptyResultOperation(GetChild(NamedItem3.Unit, false), NamedItem3.Unit);
		new DescriptionNote(GetChild(NamedItem3.Description, false), NamedItem3.Description);
	}

	/// <summary>
	/// Used by Duplicate, which passes the existing children and the node being copied as source.
	/// Nothing beyond the base constructor runs, so no literals or children are set up here.
	/// </summary>
	internal ColumnDesign(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<ICalcerHost> children, CalcerBase source) : base(parent, command, name, children, source)
	{
	}

	/// <summary>
	/// Descriptor keys for the stored values. TypedValueNode entries use ResourceKey 12 and a
	/// command mode: Standard here and for Flow, Tolerance and Margin, Literal for Slope, Pressure,
	/// Depth and Friction.
	/// </summary>
	internal static readonly TypedValueNode Diameter = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995050136)), StringDecoder.GetString(994763993), StringDecoder.GetString(995050829), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// ObjectPropertyNode entries use ResourceKey 11 and declare the value type. It is Rebar for
	/// Roughness, Width and Height, and bool for IsEnabled4, IsClosed and IsReversed.
	/// </summary>
	internal static readonly ObjectPropertyNode Roughness = new ObjectPropertyNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995050874)), StringDecoder.GetString(994767041), StringDecoder.GetString(994657716), StringDecoder.GetString(995063807), null), typeof(Rebar), null, false, false);

	internal static readonly ObjectPropertyNode Width = new ObjectPropertyNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995050799)), StringDecoder.GetString(995050944), StringDecoder.GetString(995050962), StringDecoder.GetString(995063807), null), typeof(Rebar), null, false, false);

	internal static readonly ObjectPropertyNode Height = new ObjectPropertyNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995050891)), StringDecoder.GetString(994750178), StringDecoder.GetString(994750081), StringDecoder.GetString(995063807), null), typeof(Rebar), null, false, false);

	internal static readonly ObjectPropertyNode IsEnabled4 = new ObjectPropertyNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995050940)), StringDecoder.GetString(994676292), StringDecoder.GetString(994676326), StringDecoder.GetString(995063807), null), typeof(bool), null, false, false);

	internal static readonly TypedValueNode Slope = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995050577)), StringDecoder.GetString(995050506), StringDecoder.GetString(995064057), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Literal, null, null);

	internal static readonly TypedValueNode Pressure = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995050551)), StringDecoder.GetString(995050728), StringDecoder.GetString(995064585), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Literal, null, null);

	internal static readonly TypedValueNode Flow = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995050645)), StringDecoder.GetString(995058823), StringDecoder.GetString(995059525), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode Depth = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995051342)), StringDecoder.GetString(995051363), StringDecoder.GetString(995051309), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Literal, null, null);

	internal static readonly TypedValueNode Friction = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995051490)), StringDecoder.GetString(995051415), StringDecoder.GetString(995051073), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Literal, null, null);

	internal static readonly ObjectPropertyNode IsClosed = new ObjectPropertyNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995051030)), StringDecoder.GetString(995063768), StringDecoder.GetString(994676326), StringDecoder.GetString(995063807), null), typeof(bool), null, false, false);

	internal static readonly TypedValueNode Tolerance = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995051211)), StringDecoder.GetString(995064732), StringDecoder.GetString(995063414), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode Margin = new TypedValueNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995051260)), StringDecoder.GetString(995064445), StringDecoder.GetString(995064361), StringDecoder.GetString(995063807), null), AnnotationToolCommand.Standard, null, null);

	internal static readonly ObjectPropertyNode IsReversed = new ObjectPropertyNode(typeof(ColumnDesign), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995051153)), StringDecoder.GetString(995051850), StringDecoder.GetString(995051884), StringDecoder.GetString(995063807), null), typeof(bool), null, false, false);

	/// <summary>
	/// Editable exactly when DefaultFlag is clear.
	/// </summary>
	internal override bool IsEditable()
	{
		return !DefaultFlag;
	}

	/// <summary>
	/// The copy keeps the parent and command, appends a decoded suffix to the name, and takes this
	/// node's enumerated children. The new node registers through the constructor, so its instance
	/// is not returned.
	/// </summary>
	internal override void Duplicate()
	{
		new ColumnDesign(GetParent(), GetCommand(), GetName() + StringDecoder.GetString(994829646), EnumerateChildren(), this);
	}

	/// <summary>
	/// Base items are collected first, then ten cells, one per input. Margin, Tolerance and
	/// IsClosed are not among them, and neither is IsReversed.
	/// </summary>
	protected override void CollectOutputItems(Dictionary<object, IDataItem> b)
	{
		base.CollectOutputItems(b);
		AddItem(DiameterColumn());
		AddItem(RoughnessResult());
		AddItem(HeightResult());
		AddItem(SlopeColumn());
		AddItem(PressureColumn());
		AddItem(EnabledColumn());
		AddItem(WidthResult());
		AddItem(DepthColumn());
		AddItem(FrictionColumn());
		AddItem(FlowColumn());
	}

	/// <summary>
	/// The choice list is the command's calc list filtered to ConcreteMaterial instances. Any other
	/// ConvertedValue kind is never offered.
	/// </summary>
	internal override CalcItem<ConvertedValue> BuildValueCell()
	{
		return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, Enumerable.Where(GetCommand().BuildCalcList(), (ConvertedValue b) => b is ConcreteMaterial), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
	}

	/// <summary>
	/// The choices come from the command's loop list. This cell, HeightResult, SlopeColumn,
	/// PressureColumn and EnabledColumn pass DefaultFlag as the fifth argument; the other cells
	/// pass false.
	/// </summary>
	internal CalcItem<Rebar> RoughnessResult()
	{
		return CalcItem<Rebar>.GetOrCreate(false, Roughness, Roughness, this, DefaultFlag, true, GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
	}

	/// <summary>
	/// Bound to the Width node, despite the method name.
	/// </summary>
	internal CalcItem<Rebar> HeightResult()
	{
		return CalcItem<Rebar>.GetOrCreate(false, Width, Width, this, DefaultFlag, true, GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
	}

	/// <summary>
	/// Bound to the Height node. This is the bar that ComputeElements reads.
	/// </summary>
	internal CalcItem<Rebar> WidthResult()
	{
		return CalcItem<Rebar>.GetOrCreate(false, Height, Height, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem DiameterColumn()
	{
		return DoublePropertyItem.GetOrCreate(Diameter, Diameter, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
	}

	internal AlignmentProperty EnabledColumn()
	{
		// Unlike the numeric cells, this uses ColumnMode.None, turns the following flags off, and
		// aligns left.
		return AlignmentProperty.GetOrCreate(IsEnabled4, IsEnabled4, this, DefaultFlag, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
	}

	internal DoublePropertyItem SlopeColumn()
	{
		return DoublePropertyItem.GetOrCreate(Slope, Slope, this, DefaultFlag, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem PressureColumn()
	{
		return DoublePropertyItem.GetOrCreate(Pressure, Pressure, this, DefaultFlag, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem FlowColumn()
	{
		return DoublePropertyItem.GetOrCreate(Flow, Flow, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem DepthColumn()
	{
		return DoublePropertyItem.GetOrCreate(Depth, Depth, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
	}

	internal DoublePropertyItem FrictionColumn()
	{
		return DoublePropertyItem.GetOrCreate(Friction, Friction, this, false, true, ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Hidden, null, false, null);
	}

	/// <summary>
	/// Starts from the base elements. If any value read from this node is missing (Height,
	/// Friction, Depth, Flow, FirstValue, SecondValue, Diameter), the base list is returned
	/// unchanged. If a lookup fails later along the bar chain, an empty array is returned instead,
	/// so the base elements are dropped too.
	/// </summary>
	internal override IEnumerable<PropertyBag> ComputeElements(ICalcerHost b)
	{
		ValuePair values = new ValuePair(b, this);
		List<PropertyBag> list = new List<PropertyBag>(base.ComputeElements(b));
		if (!values.TryGetValue(Height, out var barValue))
		{
			return list;
		}
		// Stored values come back untyped and are cast through dynamic. A stored value of a
		// different runtime type fails here at run time.
		Rebar bar = (dynamic)barValue;
		if (!values.TryGetValue(Friction, out var frictionValue))
		{
			return list;
		}
		double friction = (dynamic)frictionValue;
		if (!values.TryGetValue(Depth, out var depthValue))
		{
			return list;
		}
		double depth = (dynamic)depthValue;
		if (!values.TryGetValue(Flow, out var flowValue))
		{
			return list;
		}
		double flow = (dynamic)flowValue;
		if (!values.TryGetValue(AngleKeys.FirstValue, out var firstValue))
		{
			return list;
		}
		double first = (dynamic)firstValue;
		if (!values.TryGetValue(AngleKeys.SecondValue, out var secondValue))
		{
			return list;
		}
		double second = (dynamic)secondValue;
		if (!values.TryGetValue(Diameter, out var diameterValue))
		{
			return list;
		}
		double diameter = (dynamic)diameterValue;
		// A second ValuePair over the selected bar reads its kind (Rebar.Label2) and size
		// (Rebar.Value). A third ValuePair over the kind then reads
		// OperatorKind.SecondaryProperty.
		ValuePair barValues = new ValuePair(b, bar);
		if (!barValues.TryGetValue(Rebar.Label2, out var kindValue))
		{
			return new PropertyBag[0];
		}
		OperatorKind kind = (dynamic)kindValue;
		if (!barValues.TryGetValue(Rebar.Value, out var sizeValue))
		{
			return new PropertyBag[0];
		}
		double size = (dynamic)sizeValue;
		ValuePair kindValues = new ValuePair(b, kind);
		if (!kindValues.TryGetValue(OperatorKind.SecondaryProperty, out var heightValue))
		{
			return new PropertyBag[0];
		}
		double height = (dynamic)heightValue;
		// Circle area from the bar size, scaled by the kind's secondary property. For example,
		// size 12 and height 3 give π·144/4·3 ≈ 339.29.
		double area = Math.PI * size * size / 4.0 * height;
		// The row carries a per-unit value and that value times area. The per-unit value is
		// (friction·(second − 2·first) + depth·(diameter − 2·first)) / flow. With friction 2,
		// depth 2, flow 15, first 1, second 10 and diameter 8, that is (2·8 + 2·6)/15 ≈ 1.867.
		// With the area above, the second value is ≈ 633.3. The three string pairs include the
		// bar's own name.
		PropertyBag item = new PropertyBag(StringDecoder.GetString(995059556), (friction * (second - 2.0 * first) + depth * (diameter - 2.0 * first)) / flow, area * (friction * (second - 2.0 * first) + depth * (diameter - 2.0 * first)) / flow, new (string, string)[3]
		{
			(StringDecoder.GetString(994810521), StringDecoder.GetString(994795802)),
			(StringDecoder.GetString(994795802), bar.GetName()),
			(StringDecoder.GetString(994661072), StringDecoder.GetString(995059576))
		});
		// The derived row is appended after the base elements, so it always comes last in the
		// returned list.
		list.Add(item);
		return list;
	}
}
