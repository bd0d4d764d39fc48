/*
 * Represents an open or closed contour as an ordered list of vertices built from weighted entries,
 * and registers each new instance in its command's source table. The three Calculate variants map
 * every vertex to a new position (a shift, an offset around a center by an angle, or a projection
 * onto a segment). Each keeps the vertex's cached head and index and asks the building element for
 * a matching contour, existing or new. When that contour is not this one it is passed to
 * MergeFrom. Geometry is compared vertex by vertex in order, and validation reports empty or
 * coincident vertices as build errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using PrilaFenS;
using System.Runtime.CompilerServices;
using System.Collections;

[Serializable]
internal sealed class ContourGroup : SceneObject
{
	/// <summary>
	/// Vertex order matters: MatchesOther compares by position and the Calculate methods keep the
	/// same order.
	/// </summary>
	internal List<ContourVertex> Vertices;

	private bool closed;


	/// <summary>
	/// Each entry becomes one vertex carrying its amount, weight, category and index. An empty
	/// array gives a contour with no vertices, which ApplyContext later rejects.
	/// </summary>
	internal ContourGroup(BuildingElement element, ElementData data, bool isClosed, WeightedEntry[] points) : base(element.GetCommand(), false, element, data, true, false, false, new Dialogs.ICalcerHost[0])
	{
		SetCalcerLiteral(CalcerKeys2.Label2, false, "n");

		closed = isClosed;
		Vertices = new List<ContourVertex>();

		for (int i = 0; i < points.Length; i++)
		{
			ContourVertex p = new ContourVertex(this, GetCommand(), null, points[i].GetAmount(), points[i].GetWeight(), points[i].GetCategory(), points[i].GetIndex(), false, true);
			Vertices.Add(p);
		}

		// Registration comes last, so the table receives the object only after its vertices are
		// filled.
		GetCommand().GetSourceTable().DoAddValue(this);
	}

	[SpecialName]
	internal override IEnumerable<object> GetChildObjects()
	{
		return Vertices;
	}

	internal bool IsClosed()
	{
		return closed;
	}

	public override string ToString()
	{
		return "I" + (SerialNumber - int.MinValue).ToString() + "H";
	}

	
	internal override void Initialize(BuildOptions options)
	{
		base.Initialize(options);
		// The shape is rebuilt after the base setup has run: the object is invalidated so its drawing is made again, as the
		// same hook ends in IKindedElement.AppendChild and the other SceneObjects.
		Invalidate();
	}

	internal override SceneObject Calculate(double dx, double dy, BuildingElement element)
	{
		WeightedEntry[] multicurvePoints = Vertices.Select(v => new WeightedEntry(v.GetX() + dx, v.GetY() + dy, v.GetCachedHead(), v.GetIndex())).Cast<WeightedEntry>().ToArray();

		// For example, a vertex at (2, 3) shifted by dx 1 and dy -1 is looked up at (3, 2).
		ContourGroup multicurve = element.FindOrAddContour(closed, multicurvePoints);

		if (multicurve == null)
		{
			return null;
		}

		// If the element hands back this very contour, no merge is done.
		if (multicurve != null && this != multicurve)
		{
			MergeFrom(multicurve);
		}

		return multicurve;
	}

	internal override SceneObject CalculateAt(Point2D center, double angle, BuildingElement element)
	{
		WeightedEntry[] multicurvePoints = Vertices.Select(v => (v, AnnotationToolCommand.OffsetPoint(v.GetX(), v.GetY(), center, angle))).Select(t => new WeightedEntry(t.Item2.X, t.Item2.Y, t.Item1.GetCachedHead(), t.Item1.GetIndex())).Cast<WeightedEntry>().ToArray();

		ContourGroup multicurve = element.FindOrAddContour(closed, multicurvePoints);

		if (multicurve == null)
		{
			return null;
		}

		if (multicurve != null && this != multicurve)
		{
			MergeFrom(multicurve);
		}

		return multicurve;
	}

	internal override SceneObject CalculateOnSegment(Segment2D axis, BuildingElement element)
	{
		WeightedEntry[] multicurvePoints = Vertices.Select(v => (v, AnnotationToolCommand.ProjectOntoSegment(v.GetX(), v.GetY(), axis))).Select(t => new WeightedEntry(t.Item2.X, t.Item2.Y, t.Item1.GetCachedHead(), t.Item1.GetIndex())).Cast<WeightedEntry>().ToArray();

		ContourGroup multicurve = element.FindOrAddContour(closed, multicurvePoints);

		if (multicurve == null)
		{
			return null;
		}

		if (multicurve != null && this != multicurve)
		{
			MergeFrom(multicurve);
		}

		return multicurve;
	}

	internal override void MergeFrom(SceneObject target)
	{
		if (target == null)
		{
			return;
		}

		base.MergeFrom(target);
	}

	protected override void CopyTo(Dictionary<object, Dialogs.IPropertyItem> map)
	{
		base.CopyTo(map);
	}

	internal override bool MatchesOther(SceneObject other)
	{
		ContourGroup o = other as ContourGroup;

		if (o != null)
		{
			// Contours with the same points in a different order or from a different starting
			// vertex do not match, since the loop compares index to index.
			if (Vertices.Count != o.Vertices.Count)
			{
				return false;
			}

			bool same = true;
			for (int i = 0; i < Vertices.Count; i++)
			{
				if (!Vertices[i].IsSameGeometry(o.Vertices[i]))
				{
					same = false;
					break;
				}
			}

			if (same)
			{
				return true;
			}
		}

		return false;
	}

	internal override void ApplyContext(BuildOptions options)
	{
		if (Vertices.Count < 1)
		{
			options.GetErrors().Add("There are no points");
			options.SetHasErrors(true);
			return;
		}

		foreach (ContourVertex pi in Vertices)
		{
			// Equals excludes the vertex itself, so only a different vertex with the same geometry
			// fails. The scan is quadratic in the vertex count and stops at the first duplicate.
			if (Vertices.Where(pj => !pj.Equals(pi) && pj.IsSameGeometry(pi)).Any())
			{
				options.GetErrors().Add("There are two or more points with the same coordinates; please only keep one");
				options.SetHasErrors(true);
				return;
			}
		}

	}
}
