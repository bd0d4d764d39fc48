/*
 * Holds the inputs for one surface drawable: polygon outlines flattened onto z = 0, a center
 * point, a section record, dimensions, ending and wall segments, several flags and a fill alpha.
 * The constructor folds all of these into hasher and Equals compares the same set, so identical
 * inputs make equal items. GetFillColor maps the flags to a fill color, and the nested
 * DelegateCache holds lazily created delegates for flattening points and for reading X, Y or Z
 * from an entity's vertices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class SurfaceDrawItem : EntityBase2
{
	private PointChain centerChain;

	private PointChain[] polygonChains;

	private bool isSelected;

	private bool isLoadCase;

	private bool hasLocalOrientation;

	private bool isShell;

	private double width;

	private double depth;

	private bool isOpening;

	private EntityRecord sectionRecord;

	private double length;

	private List<Segment3D> endings;

	private Segment3D[] walls;

	private bool isInfill;

	private bool isTemporary;

	private bool hasProperty;

	private bool isActual;

	private double fillAlpha;

	/// <summary>
	/// Static counter read and post-incremented by each constructor, so the first item gets id 0;
	/// instanceId takes no part in hashing or Equals.
	/// </summary>
	private static int instanceCount;

	private int instanceId;

	/// <summary>
	/// pol and sa must not be null: Enumerable.Select throws ArgumentNullException on a null source
	/// and sa.GetHashCode() would throw NullReferenceException; ending and walls may be null.
	/// Unlike the region items, hex is passed to the base as its fourth argument.
	/// </summary>
	public SurfaceDrawItem(object type, AnalysisContext pi, Point3D[][] pol, Point3D cen, EntityRecord sa, double len, bool isSelected, bool isLoadCase, bool hasLocalOrientation, bool isShell, double wid, bool isOpening, List<Segment3D> ending, Segment3D[] walls, bool inf, int hex, bool temp, bool prop, bool actual, double filAlp, BuildContext2 fi) : base(1, new object[]
	{
		type
	}, pi, hex, fi)
	{
		this.instanceId = SurfaceDrawItem.instanceCount++;
		this.isLoadCase = isLoadCase;
		this.hasLocalOrientation = hasLocalOrientation;
		this.isShell = isShell;
		this.isSelected = isSelected;
		this.isTemporary = temp;
		this.hasProperty = prop;
		this.isActual = actual;
		this.fillAlpha = filAlp;
		this.width = wid;
		this.isOpening = isOpening;
		this.sectionRecord = sa;
		this.length = len;
		this.endings = ending;
		this.walls = walls;
		this.isInfill = inf;
		// Each polygon goes through CreatePointSet, so (1, 2, 5) is stored as (1, 2, 0) and
		// polygons differing only in Z hash and compare alike. ToArray fixes the result so later
		// enumerations do not rerun the projection.
		this.polygonChains = Enumerable.ToArray<PointChain>(Enumerable.Select<Point3D[], PointChain>(pol, SurfaceDrawItem.DelegateCache.CreatePointSetFunc ?? (SurfaceDrawItem.DelegateCache.CreatePointSetFunc = new Func<Point3D[], PointChain>(SurfaceDrawItem.DelegateCache.Instance.CreatePointSet))));
		this.centerChain = new PointChain(new Point3D[]
		{
			cen
		}, false);
		// Polygons are hashed in order, matching the order-sensitive SequenceEqual in Equals.
		foreach (PointChain chain in this.polygonChains)
		{
			this.hasher = this.hasher * 23 + chain.GetHashCode();
		}
		this.hasher = this.hasher * 23 + this.centerChain.GetHashCode();
		this.hasher = this.hasher * 23 + isLoadCase.GetHashCode();
		this.hasher = this.hasher * 23 + hasLocalOrientation.GetHashCode();
		this.hasher = this.hasher * 23 + isShell.GetHashCode();
		this.hasher = this.hasher * 23 + isSelected.GetHashCode();
		this.hasher = this.hasher * 23 + wid.GetHashCode();
		this.hasher = this.hasher * 23 + sa.GetHashCode();
		this.hasher = this.hasher * 23 + len.GetHashCode();
		this.hasher = this.hasher * 23 + isOpening.GetHashCode();
		this.hasher = this.hasher * 23 + temp.GetHashCode();
		this.hasher = this.hasher * 23 + prop.GetHashCode();
		this.hasher = this.hasher * 23 + actual.GetHashCode();
		this.hasher = this.hasher * 23 + filAlp.GetHashCode();
		// Null segment lists add nothing to the hash, so null and an empty list hash alike; Equals
		// still tells them apart, since when either side is null the lists are compared by
		// reference.
		if (ending != null)
		{
			foreach (Segment3D segment3D in ending)
			{
				this.hasher = this.hasher * 23 + segment3D.GetHashCode();
			}
		}
		if (walls != null)
		{
			foreach (Segment3D segment3D2 in walls)
			{
				this.hasher = this.hasher * 23 + segment3D2.GetHashCode();
			}
		}
		this.hasher = this.hasher * 23 + inf.GetHashCode();
		this.hasher = this.hasher * 23 + this.depth.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		bool result;
		if (!base.Equals(obj))
		{
			result = false;
		}
		else
		{
			SurfaceDrawItem other = obj as SurfaceDrawItem;
			// sectionRecord is compared by reference, segment lists element by element with
			// SegmentComparer, and the Length check lets polygon arrays of different size fail
			// before SequenceEqual runs.
			result = (other != null && this.polygonChains.Length == other.polygonChains.Length && Enumerable.SequenceEqual<PointChain>(this.polygonChains, other.polygonChains) && this.centerChain == other.centerChain && this.isLoadCase == other.isLoadCase && this.hasLocalOrientation == other.hasLocalOrientation && this.isShell == other.isShell && this.isSelected == other.isSelected && this.width == other.width && ReferenceEquals(this.sectionRecord, other.sectionRecord) && this.length == other.length && this.isOpening == other.isOpening && (this.endings == null || other.endings == null ? this.endings == other.endings : Enumerable.SequenceEqual<Segment3D>(this.endings, other.endings, new SegmentComparer())) && (this.walls == null || other.walls == null ? this.walls == other.walls : Enumerable.SequenceEqual<Segment3D>(this.walls, other.walls, new SegmentComparer())) && this.depth == other.depth && this.fillAlpha == other.fillAlpha && this.isTemporary == other.isTemporary && this.hasProperty == other.hasProperty && this.isActual == other.isActual && this.isInfill == other.isInfill);
		}
		return result;
	}

	/// <summary>
	/// A shell always gets opaque (255, 230, 128), overriding any view color. Otherwise a non-empty
	/// view color is kept; for Color.Empty a selected item is checked for infill, then load case,
	/// then local orientation, in that order, and an unselected one gets (255, 255, 200) at alpha
	/// 179. The four-argument FromArgb calls take alpha first, so (200, 0, 0, 250) is blue at alpha
	/// 200.
	/// </summary>
	private Color GetFillColor(Color clr)
	{
		if (clr == Color.Empty || this.isShell)
		{
			if (this.isShell)
			{
				clr = Color.FromArgb(255, 230, 128);
			}
			else if (this.isSelected)
			{
				if (this.isInfill)
				{
					clr = Color.FromArgb(200, 0, 0, 250);
				}
				else if (this.isLoadCase)
				{
					clr = Color.FromArgb(0, 100, 0);
				}
				else if (this.hasLocalOrientation)
				{
					clr = Color.FromArgb(100, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				else
				{
					clr = Color.FromArgb(200, 230, 230, 230);
				}
			}
			else
			{
				clr = Color.FromArgb(179, 255, 255, 200);
			}
		}
		return clr;
	}

	/// <summary>
	/// Each Func field starts null and is assigned the first time its helper needs it, then reused
	/// by every later call.
	/// </summary>
	[Serializable]
	private sealed class DelegateCache
	{
		public static readonly SurfaceDrawItem.DelegateCache Instance = new SurfaceDrawItem.DelegateCache();

		public static Func<Point3D, Point3D> FlattenPointFunc;

		public static Func<Point3D[], PointChain> CreatePointSetFunc;

		public static Func<PointChain, IEnumerable<Point3D>> GetPointsFunc;

		public static Func<Point3D, double> PointXFunc;

		public static Func<Entity, IEnumerable<double>> EntityXValuesFunc;

		public static Func<Point3D, double> PointYFunc;

		public static Func<Entity, IEnumerable<double>> EntityYValuesFunc;

		public static Func<Point3D, double> ReadYFunc;

		public static Func<Entity, IEnumerable<double>> EntityYCoordsFunc;

		public static Func<Point3D, double> PointZFunc;

		public static Func<Entity, IEnumerable<double>> EntityZValuesFunc;

		public static Func<Point3D, double> ReadXFunc;

		public static Func<Entity, IEnumerable<double>> EntityXCoordsFunc;

		public static Func<Point3D, double> ReadYCoordFunc;

		public static Func<Entity, IEnumerable<double>> EntityYSequenceFunc;

		public static Func<Point3D, double> ReadZFunc;

		public static Func<Entity, IEnumerable<double>> EntityZSequenceFunc;

		/// <summary>
		/// Projects every point onto z = 0 through the cached FlattenToPlane delegate before
		/// building the chain.
		/// </summary>
		internal PointChain CreatePointSet(Point3D[] points)
		{
			return new PointChain(Enumerable.Select<Point3D, Point3D>(points, SurfaceDrawItem.DelegateCache.FlattenPointFunc ?? (SurfaceDrawItem.DelegateCache.FlattenPointFunc = new Func<Point3D, Point3D>(SurfaceDrawItem.DelegateCache.Instance.FlattenToPlane))), true);
		}

		internal Point3D FlattenToPlane(Point3D point)
		{
			return new Point3D(point.X, point.Y, 0.0);
		}

		internal IEnumerable<Point3D> GetPoints(PointChain chain)
		{
			return chain.Points;
		}

		/// <summary>
		/// An entity with null Vertices yields an empty array rather than throwing; otherwise the X
		/// values are read lazily, when the returned sequence is enumerated.
		/// </summary>
		internal IEnumerable<double> GetXValues(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			return Enumerable.Select<Point3D, double>(entity.Vertices, (Point3D point) => point.X);
		}

		internal IEnumerable<double> GetXCoords(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			return Enumerable.Select<Point3D, double>(entity.Vertices, (Point3D point) => point.X);
		}

		internal IEnumerable<double> GetYValues(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			// ReadY and ReadYCoord both return point.Y, so GetYValues, GetYCoords and
			// GetYCachedValues give the same sequence for the same entity.
			return Enumerable.Select<Point3D, double>(entity.Vertices, SurfaceDrawItem.DelegateCache.ReadYFunc ?? (SurfaceDrawItem.DelegateCache.ReadYFunc = new Func<Point3D, double>(SurfaceDrawItem.DelegateCache.Instance.ReadY)));
		}

		internal double ReadY(Point3D point)
		{
			return point.Y;
		}

		internal IEnumerable<double> GetYCoords(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			return Enumerable.Select<Point3D, double>(entity.Vertices, (Point3D point) => point.Y);
		}

		internal IEnumerable<double> GetXCachedValues(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			// Same X projection as GetXValues, but through the cached ReadX delegate.
			return Enumerable.Select<Point3D, double>(entity.Vertices, SurfaceDrawItem.DelegateCache.ReadXFunc ?? (SurfaceDrawItem.DelegateCache.ReadXFunc = new Func<Point3D, double>(SurfaceDrawItem.DelegateCache.Instance.ReadX)));
		}

		internal double ReadX(Point3D point)
		{
			return point.X;
		}

		internal IEnumerable<double> GetYCachedValues(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			return Enumerable.Select<Point3D, double>(entity.Vertices, SurfaceDrawItem.DelegateCache.ReadYCoordFunc ?? (SurfaceDrawItem.DelegateCache.ReadYCoordFunc = new Func<Point3D, double>(SurfaceDrawItem.DelegateCache.Instance.ReadYCoord)));
		}

		internal double ReadYCoord(Point3D point)
		{
			return point.Y;
		}

		internal IEnumerable<double> GetZValues(Entity entity)
		{
			if (entity.Vertices == null)
			{
				return new double[0];
			}
			// Z counterpart of the helpers above; null Vertices again yields an empty array.
			return Enumerable.Select<Point3D, double>(entity.Vertices, SurfaceDrawItem.DelegateCache.ReadZFunc ?? (SurfaceDrawItem.DelegateCache.ReadZFunc = new Func<Point3D, double>(SurfaceDrawItem.DelegateCache.Instance.ReadZ)));
		}

		internal double ReadZ(Point3D point)
		{
			return point.Z;
		}
	}
}
