/*
 * Defines a column element that holds two numeric limits, which default to 1500 and 400, and an
 * owner literal. Each of the three Calculate methods maps the entity's points to new coordinates
 * and keeps each point's cached head and level. It then asks the given BuildingElement to create
 * an area between this entity's start and end points. When that call returns a different object,
 * MergeFrom copies this entity's values, including both limits, onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

[Serializable]
internal sealed class ColumnEntity : IFlaggedElement
{
	/// <summary>
	/// Passes the owned elements of b and the entries p to the base, then seeds the defaults, so a
	/// new column starts with length 1500 and width 400.
	/// </summary>
	internal ColumnEntity(BuildingElement b, CalcerContext e, RequestHandlerBase i, ArgSet m, params WeightedEntry[] p) : base(b.GetOwnedElements(), b, e, i, m, 0d, false, p)
	{
		SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994645303));
		SetCalcerLiteral(LengthLimit, false, 1500d);
		SetCalcerLiteral(WidthLimit, false, 400d);
		SetCalcerLiteral(OwnerLiteral, false, new dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd(default(dje_zYJRPLR7K2T7CRMFHE9LKQ5LWFQ8RL4PKDPAP8BGDV9B2K8A_ejd)));
	}

	/// <summary>
	/// Static keys shared by every instance; the constructor, MergeFrom and the property items all
	/// reach the two limits through them.
	/// </summary>
	internal static readonly TypedValueNode LengthLimit = new TypedValueNode(typeof(ColumnEntity), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994645462)), StringDecoder.GetString(994654948), StringDecoder.GetString(994645387), StringDecoder.GetString(994645394), null), AnnotationToolCommand.Total, null, null);

	internal static readonly TypedValueNode WidthLimit = new TypedValueNode(typeof(ColumnEntity), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994645433)), StringDecoder.GetString(994645074), StringDecoder.GetString(994645091), StringDecoder.GetString(994645394), null), AnnotationToolCommand.Total, null, null);

	internal static readonly CalcerKey OwnerLiteral = new CalcerKey(typeof(ColumnEntity), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994645018)), StringDecoder.GetString(994645199), StringDecoder.GetString(994645200), StringDecoder.GetString(994645394), null), typeof(dje_z6ZWRJJBELZJX5VESCQBURXXHEAYQ7TVLVDKMCG97_ejd), null, false, false);

	public override string ToString()
	{
		// Subtracting int.MinValue makes the lowest serial print as 0; a SerialNumber of
		// int.MinValue + 5 prints as 5.
		return StringDecoder.GetString(994645243) + (SerialNumber - int.MinValue).ToString() + StringDecoder.GetString(994836406);
	}

	internal override SceneObject Calculate(double b, double e, BuildingElement i)
	{
		// Each point is shifted by (b, e) and keeps its cached head and level, so a point at (10,
		// 20) with b = 5 and e = -2 becomes (15, 18).
		WeightedEntry[] p = Elements.Select(x => new WeightedEntry(x.GetX() + b, x.GetY() + e, x.GetCachedHead(), x.GetCachedLevel())).Cast<WeightedEntry>().ToArray();
		ColumnEntity r = i.CreateArea(GetValue(IFlaggedElement.StartPointDescriptor), GetValue(IFlaggedElement.EndPointDescriptor), true, 0d, true, string.Empty, p);
		// Nothing is copied when CreateArea returns null or this same instance; otherwise the new
		// object receives this entity's settings.
		if (r != null && (object)this != (object)r)
		{
			MergeFrom(r);
		}
		return r;
	}

	internal override SceneObject CalculateAt(Point2D b, double e, BuildingElement i)
	{
		// Works like Calculate, but each new position comes from OffsetPoint with b and e instead
		// of a plain shift.
		WeightedEntry[] p = Elements.Select(x => (x, AnnotationToolCommand.OffsetPoint(x.GetX(), x.GetY(), b, e))).Select(t => new WeightedEntry(t.Item2.X, t.Item2.Y, t.Item1.GetCachedHead(), t.Item1.GetCachedLevel())).Cast<WeightedEntry>().ToArray();
		ColumnEntity r = i.CreateArea(GetValue(IFlaggedElement.StartPointDescriptor), GetValue(IFlaggedElement.EndPointDescriptor), true, 0d, true, string.Empty, p);
		if (r != null && (object)this != (object)r)
		{
			MergeFrom(r);
		}
		return r;
	}

	internal override SceneObject CalculateOnSegment(Segment2D b, BuildingElement e)
	{
		// Each point is replaced by the result ProjectOntoSegment gives for segment b.
		WeightedEntry[] m = Elements.Select(x => (x, AnnotationToolCommand.ProjectOntoSegment(x.GetX(), x.GetY(), b))).Select(t => new WeightedEntry(t.Item2.X, t.Item2.Y, t.Item1.GetCachedHead(), t.Item1.GetCachedLevel())).Cast<WeightedEntry>().ToArray();
		ColumnEntity p = e.CreateArea(GetValue(IFlaggedElement.StartPointDescriptor), GetValue(IFlaggedElement.EndPointDescriptor), true, 0d, true, string.Empty, m);
		if (p != null && (object)this != (object)p)
		{
			MergeFrom(p);
		}
		return p;
	}

	/// <summary>
	/// Copies this entity's state into b rather than reading from it: first the base part, then
	/// both limits, but the limits only when b is also a ColumnEntity.
	/// </summary>
	internal override void MergeFrom(SceneObject b)
	{
		if (b == null)
		{
			return;
		}
		base.MergeFrom(b);
		if (!(b is ColumnEntity))
		{
			return;
		}
		FilterContext e = FindValue(LengthLimit);
		FilterContext i;
		// A FilterContext found for the key is written to b as is, and only without one is the
		// plain value copied; a null value leaves b's own limit unchanged.
		if (e != null)
		{
			e.WriteTo(b, LengthLimit);
		}
		else
		{
			dynamic m = GetValue(LengthLimit);
			if (m != null)
			{
				b.SetCalcerLiteral(LengthLimit, false, m);
			}
		}
		i = FindValue(WidthLimit);
		if (i != null)
		{
			i.WriteTo(b, WidthLimit);
		}
		else
		{
			dynamic o = GetValue(WidthLimit);
			if (o != null)
			{
				b.SetCalcerLiteral(WidthLimit, false, o);
			}
		}
	}

	protected override void RegisterDescriptors(Dictionary<object, Dialogs.IPropertyItem> b)
	{
		// Adds the four property items in this order.
		AddPropertyItem(BuildValueColumn());
		AddPropertyItem(BuildAttributeView());
		AddPropertyItem(BuildLengthItem2());
		AddPropertyItem(BuildWidthItem());
	}

	internal DoublePropertyItem BuildLengthItem2()
	{
		// The length and width items are built identically and differ only in the key they bind
		// to.
		return DoublePropertyItem.GetOrCreate(LengthLimit, LengthLimit, this, false, true, ColumnMode.ExplicitTypeSelector, false, true, true, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.ParameterAndVariableObjectToExcel, null, false, null);
	}

	internal DoublePropertyItem BuildWidthItem()
	{
		return DoublePropertyItem.GetOrCreate(WidthLimit, WidthLimit, this, false, true, ColumnMode.ExplicitTypeSelector, false, true, true, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.ParameterAndVariableObjectToExcel, null, false, null);
	}
}
