/*
 * Models a rectangular panel that has one placement node, a width and a height. The width and
 * height are stored as calculator literals and shown as editable numeric property rows. The three
 * Build*Element overrides copy the panel to a new location: each maps the child nodes to new plan
 * points, reads width and height back through dynamic conversions, and calls a member on the
 * target building by name to create the copy. A copy that is not null and is not this panel is
 * then connected to it. Each dynamic operation caches its binder call site in a static field of a
 * nested holder class.
 */
using devDept.Geometry;
using ETABSv1;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[Serializable]
internal sealed class PanelElement : DesignObjectBase
{
	/// <summary>
	/// The base constructor gets an empty entry list, and ChildElements is then replaced by a
	/// single node built from the entry's amount, weight, category and index. The label, width and
	/// height literals are set before the tool command's bindings are applied to the main window's
	/// building, so the bindings see the final values.
	/// </summary>
	internal PanelElement(BuildingElement building, UnitCategory unitCategory, DesignGroup group, double elevation, double width, double height, ArgKind argKind, WeightedEntry entry) : base(building, unitCategory, group, elevation, argKind, true, Array.Empty<WeightedEntry>())
	{
		this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994671615));
		this.SetCalcerLiteral(PanelElement.WidthLiteral, false, width);
		this.SetCalcerLiteral(PanelElement.HeightLiteral, false, height);
		this.ChildElements = new List<ElementNode>
		{
			new ElementNode(this, this.GetToolCommand(), null, entry.GetAmount(), entry.GetWeight(), entry.GetCategory(), entry.GetIndex(), false, true, false, null, false, false, 0.0)
		};
		this.GetToolCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[]
		{
			this
		});
	}

	/// <summary>
	/// Shifts each child node by (offsetX, offsetY) and keeps its cached head and level. For
	/// example, a node at (2, 3) with offset (1, -1) becomes (3, 2). Only the first shifted entry
	/// is passed to the factory, so the panel needs at least one child node or indexing entries[0]
	/// throws.
	/// </summary>
	internal override SceneObject BuildOffsetElement(double offsetX, double offsetY, BuildingElement building)
	{
		PanelElement.OffsetContext offsetContext = new PanelElement.OffsetContext();
		offsetContext.OffsetX = offsetX;
		offsetContext.OffsetY = offsetY;
		WeightedEntry[] entries = this.ChildElements.Select(new Func<ElementNode, WeightedEntry>(offsetContext.ShiftPoint)).Cast<WeightedEntry>().ToArray<WeightedEntry>();
		double width = PanelElement.ConvertToDouble(ref PanelElement.ProfileCallSites.WidthCallSite, this.GetLiteral(PanelElement.WidthLiteral));
		double height = PanelElement.ConvertToDouble(ref PanelElement.ProfileCallSites.HeightCallSite, this.GetLiteral(PanelElement.HeightLiteral));
		// The factory result is dynamic, and converting null to PanelElement yields null, which is
		// why the next line checks for null. Passing the same instance back is also excluded from
		// connecting, so the panel is never connected to itself.
		PanelElement element = PanelElement.ConvertToPanel(ref PanelElement.ProfileCallSites.ElementConvertCallSite, PanelElement.InvokeFactory(ref PanelElement.ProfileCallSites.OffsetElementCallSite, StringDecoder.GetString(994671163), building, this.GetLiteral(ProfileKey.FirstValue), this.GetLiteral(ProfileKey.SecondValue), width, height, (this.GetLiteral(DesignObjectBase.ToolingLiteral) as ToolingSpec).LayerKind, entries[0]));
		if (element != null && this != element)
		{
			this.ConnectElement(element);
		}
		return element;
	}

	/// <summary>
	/// Moves each node with AnnotationToolCommand.OffsetPoint, relative to origin and distance.
	/// Unlike the offset copy, the new entry drops the head (null) and keeps only the cached level.
	/// </summary>
	internal override SceneObject BuildPointElement(Point2D origin, double distance, BuildingElement building)
	{
		PanelElement.PointShiftContext shiftContext = new PanelElement.PointShiftContext();
		shiftContext.Origin = origin;
		shiftContext.Distance = distance;
		WeightedEntry[] entries = this.ChildElements.Select(new Func<ElementNode, ValueTuple<ElementNode, Point2D>>(shiftContext.PairWithOriginPoint)).Select((ValueTuple<ElementNode, Point2D> pair) => new WeightedEntry(pair.Item2.X, pair.Item2.Y, null, pair.Item1.GetCachedLevel())).Cast<WeightedEntry>().ToArray<WeightedEntry>();
		double width = PanelElement.ConvertToDouble(ref PanelElement.PointCallSites.PointWidthCallSite, this.GetLiteral(PanelElement.WidthLiteral));
		double height = PanelElement.ConvertToDouble(ref PanelElement.PointCallSites.PointHeightCallSite, this.GetLiteral(PanelElement.HeightLiteral));
		PanelElement element = PanelElement.ConvertToPanel(ref PanelElement.PointCallSites.PointConvertCallSite, PanelElement.InvokeFactory(ref PanelElement.PointCallSites.PointElementCallSite, StringDecoder.GetString(994671308), building, this.GetLiteral(ProfileKey.FirstValue), this.GetLiteral(ProfileKey.SecondValue), width, height, (this.GetLiteral(DesignObjectBase.ToolingLiteral) as ToolingSpec).LayerKind, entries[0]));
		if (element != null && this != element)
		{
			this.ConnectElement(element);
		}
		return element;
	}

	/// <summary>
	/// Projects each node onto the segment and maps the result through the cached PointMapCache
	/// delegate. This gives the same mapping as the point variant: the head is dropped and the
	/// level is kept.
	/// </summary>
	internal override SceneObject BuildSegmentElement(Segment2D segment, BuildingElement building)
	{
		PanelElement.SegmentContext segmentContext = new PanelElement.SegmentContext();
		segmentContext.Segment = segment;
		// The mapper delegate is created on first use and stored in the static field, so later
		// calls reuse one instance.
		WeightedEntry[] entries = this.ChildElements.Select(new Func<ElementNode, ValueTuple<ElementNode, Point2D>>(segmentContext.PairWithSegmentPoint)).Select(PanelElement.PointMapCache.SegmentMapper ?? (PanelElement.PointMapCache.SegmentMapper = new Func<ValueTuple<ElementNode, Point2D>, WeightedEntry>(PanelElement.PointMapCache.Instance.ToPlanPoint))).Cast<WeightedEntry>().ToArray<WeightedEntry>();
		double width = PanelElement.ConvertToDouble(ref PanelElement.SegmentCallSites.SegmentWidthCallSite, this.GetLiteral(PanelElement.WidthLiteral));
		double height = PanelElement.ConvertToDouble(ref PanelElement.SegmentCallSites.SegmentHeightCallSite, this.GetLiteral(PanelElement.HeightLiteral));
		PanelElement element = PanelElement.ConvertToPanel(ref PanelElement.SegmentCallSites.SegmentConvertCallSite, PanelElement.InvokeFactory(ref PanelElement.SegmentCallSites.SegmentElementCallSite, StringDecoder.GetString(994671297), building, this.GetLiteral(ProfileKey.FirstValue), this.GetLiteral(ProfileKey.SecondValue), width, height, (this.GetLiteral(DesignObjectBase.ToolingLiteral) as ToolingSpec).LayerKind, entries[0]));
		if (element != null && this != element)
		{
			this.ConnectElement(element);
		}
		return element;
	}

	/// <summary>
	/// Ignores null targets, so base.ConnectElement only ever receives a real object.
	/// </summary>
	internal override void ConnectElement(SceneObject other)
	{
		if (other == null)
		{
			return;
		}
		base.ConnectElement(other);
	}

	/// <summary>
	/// Base rows are registered first, then one width row and one height row are added, both keyed
	/// by the same literals that the constructor sets.
	/// </summary>
	protected override void RegisterProperties(Dictionary<object, Dialogs.PropertyRow> properties)
	{
		base.RegisterProperties(properties);
		this.AddItem(this.BuildWidthDescriptor());
		this.AddItem(this.BuildHeightDescriptor());
	}

	/// <summary>
	/// Numeric row bound to WidthLiteral on this panel, using the panel's unit category so values
	/// appear in its units.
	/// </summary>
	internal DoublePropertyItem BuildWidthDescriptor()
	{
		return DoublePropertyItem.CreateNumeric(PanelElement.WidthLiteral, PanelElement.WidthLiteral, this, false, true, ColumnMode.Numeric, false, true, false, false, true, GetUnitCategory(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	internal DoublePropertyItem BuildHeightDescriptor()
	{
		return DoublePropertyItem.CreateNumeric(PanelElement.HeightLiteral, PanelElement.HeightLiteral, this, false, true, ColumnMode.Numeric, false, true, false, false, true, GetUnitCategory(), CaseTextSource, ButtonStyle.Standard, null, false, null);
	}

	/// <summary>
	/// Panels are equivalent only when they have the same number of child nodes. With equal counts,
	/// only the first node's geometry decides the result. Any other type returns false.
	/// </summary>
	internal override bool IsEquivalentTo(SceneObject other)
	{
		PanelElement otherPanel = other as PanelElement;
		if (otherPanel != null)
		{
			if (this.ChildElements.Count != otherPanel.ChildElements.Count)
			{
				return false;
			}
			if (this.ChildElements[0].IsSameGeometry(otherPanel.ChildElements[0]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads width and height through the dynamic conversion, appends one line to the options' line
	/// list, and marks the options as handled.
	/// </summary>
	internal override void WriteParameters(BuildOptions options)
	{
		PanelElement.ConvertToDouble(ref PanelElement.FaceCallSites.FaceWidthCallSite, this.GetLiteral(PanelElement.WidthLiteral));
		PanelElement.ConvertToDouble(ref PanelElement.FaceCallSites.FaceHeightCallSite, this.GetLiteral(PanelElement.HeightLiteral));
		options.GetLines().Add(StringDecoder.GetString(994671322));
		options.SetHandled(true);
	}

	/// <summary>
	/// Applies a runtime C# conversion to double. The site is created on the first call and stored
	/// through the ref field, so each caller keeps its own cached site. A value with no conversion
	/// to double throws RuntimeBinderException.
	/// </summary>
	private static double ConvertToDouble(ref CallSite<Func<CallSite, object, double>> site, object value)
	{
		if (site == null)
		{
			site = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(PanelElement)));
		}
		return site.Target(site, value);
	}

	/// <summary>
	/// Converts the dynamic factory result to PanelElement with the same lazy site caching. A null
	/// result stays null.
	/// </summary>
	private static PanelElement ConvertToPanel(ref CallSite<Func<CallSite, object, PanelElement>> site, object value)
	{
		if (site == null)
		{
			site = CallSite<Func<CallSite, object, PanelElement>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(PanelElement), typeof(PanelElement)));
		}
		return site.Target(site, value);
	}

	/// <summary>
	/// Calls the method named memberName on building, with the remaining six values as arguments.
	/// The building, the two sizes, the layer kind and the entry bind by their static types, while
	/// first and second bind by their runtime types. The site is bound to the name passed on its
	/// first call, so each ref field must always be used with the same name.
	/// </summary>
	private static object InvokeFactory(ref CallSite<Func<CallSite, BuildingElement, object, object, double, double, ArgKind, WeightedEntry, object>> site, string memberName, BuildingElement building, object first, object second, double width, double height, ArgKind layer, WeightedEntry entry)
	{
		if (site == null)
		{
			site = CallSite<Func<CallSite, BuildingElement, object, object, double, double, ArgKind, WeightedEntry, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, memberName, null, typeof(PanelElement), new CSharpArgumentInfo[]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
			}));
		}
		return site.Target(site, building, first, second, width, height, layer, entry);
	}

	/// <summary>
	/// Key under which the width is stored and read back, and also the name of its property row.
	/// </summary>
	internal static readonly TypedValueNode WidthLiteral = new TypedValueNode(typeof(PanelElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994671512)), StringDecoder.GetString(994671181), StringDecoder.GetString(994671172), StringDecoder.GetString(994671191), null), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// Height counterpart of WidthLiteral, used the same way by the constructor, the Build methods
	/// and the property row.
	/// </summary>
	internal static readonly TypedValueNode HeightLiteral = new TypedValueNode(typeof(PanelElement), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994671228)), StringDecoder.GetString(994671121), StringDecoder.GetString(994671144), StringDecoder.GetString(994671191), null), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// Holds the offsets for the ShiftPoint delegate used by BuildOffsetElement.
	/// </summary>
	private sealed class OffsetContext
	{
		internal WeightedEntry ShiftPoint(ElementNode node)
		{
			return new WeightedEntry(node.GetX() + this.OffsetX, node.GetY() + this.OffsetY, node.GetCachedHead(), node.GetCachedLevel());
		}

		public double OffsetX;

		public double OffsetY;
	}

	/// <summary>
	/// Captures the origin and distance so every node is moved by the same reference.
	/// </summary>
	private sealed class PointShiftContext
	{
		internal ValueTuple<ElementNode, Point2D> PairWithOriginPoint(ElementNode node)
		{
			return new ValueTuple<ElementNode, Point2D>(node, AnnotationToolCommand.OffsetPoint(node.GetX(), node.GetY(), this.Origin, this.Distance));
		}

		public Point2D Origin;

		public double Distance;
	}

	/// <summary>
	/// Stateless mapper with a lazily filled static delegate, shared by every call to
	/// BuildSegmentElement.
	/// </summary>
	[Serializable]
	private sealed class PointMapCache
	{
		internal WeightedEntry ToPlanPoint(ValueTuple<ElementNode, Point2D> pair)
		{
			return new WeightedEntry(pair.Item2.X, pair.Item2.Y, null, pair.Item1.GetCachedLevel());
		}

		public static readonly PanelElement.PointMapCache Instance = new PanelElement.PointMapCache();

		public static Func<ValueTuple<ElementNode, Point2D>, WeightedEntry> SegmentMapper;
	}

	/// <summary>
	/// Captures the target segment so that PairWithSegmentPoint can keep each node paired with its
	/// projected point.
	/// </summary>
	private sealed class SegmentContext
	{
		internal ValueTuple<ElementNode, Point2D> PairWithSegmentPoint(ElementNode node)
		{
			return new ValueTuple<ElementNode, Point2D>(node, AnnotationToolCommand.ProjectOntoSegment(node.GetX(), node.GetY(), this.Segment));
		}

		public Segment2D Segment;
	}

	/// <summary>
	/// Call sites used only by BuildOffsetElement. Each field starts null and is filled on first
	/// use.
	/// </summary>
	private static class ProfileCallSites
	{
		public static CallSite<Func<CallSite, object, double>> WidthCallSite;

		public static CallSite<Func<CallSite, object, double>> HeightCallSite;

		public static CallSite<Func<CallSite, BuildingElement, object, object, double, double, ArgKind, WeightedEntry, object>> OffsetElementCallSite;

		public static CallSite<Func<CallSite, object, PanelElement>> ElementConvertCallSite;
	}

	/// <summary>
	/// Call sites for BuildPointElement. They are kept apart from the others because the factory
	/// site is bound to its own member name.
	/// </summary>
	private static class PointCallSites
	{
		public static CallSite<Func<CallSite, object, double>> PointWidthCallSite;

		public static CallSite<Func<CallSite, object, double>> PointHeightCallSite;

		public static CallSite<Func<CallSite, BuildingElement, object, object, double, double, ArgKind, WeightedEntry, object>> PointElementCallSite;

		public static CallSite<Func<CallSite, object, PanelElement>> PointConvertCallSite;
	}

	/// <summary>
	/// Call sites for BuildSegmentElement, filled lazily like the other holders.
	/// </summary>
	private static class SegmentCallSites
	{
		public static CallSite<Func<CallSite, object, double>> SegmentWidthCallSite;

		public static CallSite<Func<CallSite, object, double>> SegmentHeightCallSite;

		public static CallSite<Func<CallSite, BuildingElement, object, object, double, double, ArgKind, WeightedEntry, object>> SegmentElementCallSite;

		public static CallSite<Func<CallSite, object, PanelElement>> SegmentConvertCallSite;
	}

	/// <summary>
	/// Width and height conversion sites used only by WriteParameters.
	/// </summary>
	private static class FaceCallSites
	{
		public static CallSite<Func<CallSite, object, double>> FaceWidthCallSite;

		public static CallSite<Func<CallSite, object, double>> FaceHeightCallSite;
	}
}
