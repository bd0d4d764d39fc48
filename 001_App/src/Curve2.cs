/*
 * Holds a named drawable item: a label, a strict flag, stroke and width, fill, transform, ordered
 * segments and an optional point sequence, plus mutable order, hidden, locked and shadow fields.
 * The segment list is exposed to callers through the overridden Segments property.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using devDept.Graphics;

internal sealed class Curve2 : NamedSource
{
	internal Curve2(string name, string label, bool isStrict, CalcerBase stroke, double width, GridSheet fill, StructuralMember transform, params SegmentBehavior[] segments) : base(name)
	{
		this.label = label;
		this.isStrict = isStrict;
		this.stroke = stroke;
		this.width = width;
		this.fill = fill;
		this.transform = transform;
		// Copies the params array into a new list, so later changes to the caller's array do not
		// reach this object.
		this.segments = new List<SegmentBehavior>(segments);
	}

	internal string GetLabel()
	{
		return this.label;
	}

	internal void SetLabel(string label)
	{
		this.label = label;
	}

	internal override IEnumerable<SegmentBehavior> Segments
	{
		get
		{
			return this.segments;
		}
	}

	internal IEnumerable<ValueTuple<double, double>> GetPoints()
	{
		return this.points;
	}

	internal void SetPoints(IEnumerable<ValueTuple<double, double>> points)
	{
		// Stores the sequence reference as given, without copying, so a lazy sequence is evaluated
		// each time a caller enumerates it.
		this.points = points;
	}

	private string label;

	internal bool isStrict;

	private IEnumerable<ValueTuple<double, double>> points;

	private List<SegmentBehavior> segments;

	internal CalcerBase stroke;

	internal double width;

	internal GridSheet fill;

	internal int order;

	internal StructuralMember transform;

	internal bool isHidden;

	internal bool isLocked;

	internal DynamicResult24 shadow;
}
