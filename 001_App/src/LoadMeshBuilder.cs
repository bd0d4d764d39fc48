/*
 * Turns an ordered outline of 3D points into display geometry and an optional text label for a
 * scene view. When projection is on, LoadMeshBuilder lays a flat region mesh on the raised
 * outline. Otherwise it extrudes a slab of the given thickness, centred on the outline, and shifts
 * it sideways by the given height. Geometry is built once; later passes only recolour the cached
 * entities. Hash and equality cover every construction field. PropertyBag is a separate holder of
 * option/value pairs with a label and two heights.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using Color = System.Drawing.Color;
using Region = devDept.Eyeshot.Entities.Region;

internal sealed class PropertyBag
{
	private Dictionary<string, string> design;

	private string loadCombination;

	private double storyMaxHeight;

	private double storyMinHeight;

	/// <summary>
	/// Keeps the caller's dictionary instance itself, so RemoveKey and any outside edits act on the
	/// same object.
	/// </summary>
	public PropertyBag(Dictionary<string, string> design, string loadCombination, double storyMaxHeight, double storyMinHeight)
	{
		this.design = design;
		this.loadCombination = loadCombination;
		this.storyMaxHeight = storyMaxHeight;
		this.storyMinHeight = storyMinHeight;
	}

	public PropertyBag(string loadCombination, double storyMaxHeight, params (string Option, string Value)[] design)
		: this(loadCombination, storyMaxHeight, 0.0, design) { }

	public PropertyBag(string loadCombination, double storyMaxHeight, double storyMinHeight, params (string Option, string Value)[] design)
	{
		this.loadCombination = loadCombination;
		this.storyMaxHeight = storyMaxHeight;
		this.storyMinHeight = storyMinHeight;
		this.design = new Dictionary<string, string>();
		(string Option, string Value)[] array = design;
		for (int i = 0; i < array.Length; i++)
		{
			(string Option, string Value) tuple = array[i];
			// Indexer assignment means a repeated option keeps its last value instead of throwing.
			this.design[tuple.Option] = tuple.Value;
		}
	}

	/// <summary>
	/// Returns the live dictionary, not a copy.
	/// </summary>
	public Dictionary<string, string> GetProperties()
	{
		return design;
	}

	public string GetLabel()
	{
		return loadCombination;
	}

	public double GetFirstValue()
	{
		return storyMaxHeight;
	}

	public double GetSecondValue()
	{
		return storyMinHeight;
	}

	internal bool ContainsKey(string key)
	{
		return design.Keys.Contains(key);
	}

	/// <summary>
	/// True only when every pair's option exists with an ordinally equal value; an empty array
	/// gives true. With design {a:1, b:2}, the pairs [(a,1)] give true and [(a,2)] give false.
	/// </summary>
	internal bool HasAllPairs((string, string)[] pairs)
	{
		foreach ((string option, string value) pair in pairs)
		{
			if (!design.Keys.Contains(pair.option) || !(design[pair.option] == pair.value))
			{
				return false;
			}
		}
		return true;
	}

	internal void RemoveKey(string key)
	{
		design.Remove(key);
	}

	internal (string Option, string value)[] ToPairs()
	{
		// Pair order follows the dictionary's key enumeration.
		return (from key in design.Keys
				select (key, design[key])).ToArray();
	}
}

internal sealed class LoadMeshBuilder : EntityBase2
{
	/// <summary>
	/// Outline vertices in order; the first edge sets the direction used for the slab normal and
	/// the sideways shift.
	/// </summary>
	private PointChain pointChain;

	private bool hidden;

	private bool selectable;

	private double elevationOffset;

	private bool allowProjection;

	private EntityRecord profileType;

	private bool snappable;

	private double thickness;

	private double height;

	/// <summary>
	/// The owner becomes the single base argument, later stored as EntityData on every generated
	/// mesh.
	/// </summary>
	public LoadMeshBuilder(object owner, App.Views.AnalysisContext context, IEnumerable<Point3D> points, EntityRecord profileType, bool snappable, double thickness, bool hidden, bool selectable, double elevationOffset, double height, bool allowProjection, BuildContext2 buildContext, object edata = null)
		: base(1, new object[1] { owner }, context, edata, buildContext)
	{
		this.selectable = selectable;
		this.hidden = hidden;
		this.elevationOffset = elevationOffset;
		this.allowProjection = allowProjection;
		this.profileType = profileType;
		this.thickness = thickness;
		this.height = height;
		this.snappable = snappable;
		pointChain = new PointChain(points, false);
		// Folds each of the nine construction fields into the base hash with the multiply-by-23
		// pattern, matching the fields Equals compares.
		HashCode = HashCode * 23 + pointChain.GetHashCode();
		HashCode = HashCode * 23 + selectable.GetHashCode();
		HashCode = HashCode * 23 + hidden.GetHashCode();
		HashCode = HashCode * 23 + elevationOffset.GetHashCode();
		HashCode = HashCode * 23 + profileType.GetHashCode();
		HashCode = HashCode * 23 + thickness.GetHashCode();
		HashCode = HashCode * 23 + height.GetHashCode();
		HashCode = HashCode * 23 + snappable.GetHashCode();
		HashCode = HashCode * 23 + allowProjection.GetHashCode();
	}

	public override bool Equals(object b)
	{
		if (!base.Equals(b))
		{
			return false;
		}
		LoadMeshBuilder other = b as LoadMeshBuilder;
		// Base equality must hold first; then all nine construction fields must match.
		return other != null && pointChain == other.pointChain && selectable == other.selectable && hidden == other.hidden && elevationOffset == other.elevationOffset && profileType == other.profileType && thickness == other.thickness && height == other.height && snappable == other.snappable && allowProjection == other.allowProjection;
	}

	/// <summary>
	/// Fills group 0 of entities and labels, then hands both groups to UpdateCollections.
	/// </summary>
	internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState displayState, RegionBuilder2 generationContext)
	{
		List<Entity> entities = new List<Entity>();
		Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>>();
		entityGroups[0] = entities;
		List<Label> labels = new List<Label>();
		Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>>();
		labelGroups[0] = labels;
		// The master selection object supplies visibility, an override colour (Empty when none)
		// and the label lines.
		var (visible, displayColor, labelLines) = displayState.GetMasterSelectObject().CollectAppearance(displayState, base.Arguments[0], PrilaFens.WinMain.MBuilding, base.Parameter);
		if (!visible)
		{
			// When invisible, the groups go out empty.
			return UpdateCollections(entityGroups, labelGroups);
		}
		// Geometry is generated only when nothing is cached yet; otherwise the cached layer-0
		// entities are reused and recoloured.
		if (!GetEntities().Any())
		{
			List<Point3D> closedPoints = new List<Point3D>(pointChain.Points);
			// Repeats the first point so the path closes; an empty chain would fail here at index
			// 0.
			closedPoints.Add(closedPoints[0]);
			List<Point3D> outline = new List<Point3D>(from point in closedPoints
													  select new Point3D(point.X, point.Y, point.Z + elevationOffset));
			devDept.Geometry.Vector3D direction = new devDept.Geometry.Vector3D(outline[0], outline[1]);
			// Crossing the first edge with Z gives a horizontal perpendicular: an edge along
			// (1,0,0) gives (0,-1,0).
			devDept.Geometry.Vector3D normal = devDept.Geometry.Vector3D.Cross(direction, devDept.Geometry.Vector3D.AxisZ);
			normal.Normalize();
			if (allowProjection)
			{
				Mesh mesh = null;
				Region region = new Region(new LinearPath(outline));
				if (region != null)
				{
					mesh = region.ConvertToMesh(1.0, Mesh.natureType.MulticolorSmooth);
					mesh.ColorMethod = colorMethodType.byEntity;
					mesh.LineWeightMethod = colorMethodType.byEntity;
					mesh.LineWeight = 3f;
					mesh.EntityData = base.Arguments[0];
					mesh.ColorMethod = colorMethodType.byEntity;
					mesh.Color = ResolveColor(displayColor);
					entities.Add(mesh);
				}
			}
			else
			{
				double thickness = this.thickness;
				// Shifting by half the thickness, then extruding by the full thickness against the
				// normal, centres the slab on the outline. With thickness 0.2 and normal (0,-1,0),
				// the shift is (0,-0.1,0) and the extrusion is (0,0.2,0), so the slab spans y from
				// -0.1 to 0.1.
				devDept.Geometry.Vector3D halfOffset = new devDept.Geometry.Vector3D(normal.X * thickness / 2.0, normal.Y * thickness / 2.0, normal.Z * thickness / 2.0);
				devDept.Geometry.Vector3D extrusion = new devDept.Geometry.Vector3D(0.0 - normal.X * thickness, 0.0 - normal.Y * thickness, (0.0 - normal.Z) * thickness);
				List<Point3D> shifted = new List<Point3D>();
				Translation translation = new Translation(halfOffset);
				foreach (Point3D point in outline)
				{
					Point3D moved = point.Clone() as Point3D;
					moved.TransformBy(translation);
					shifted.Add(moved);
				}
				Region region = new Region(new LinearPath(shifted));
				Mesh extruded = region.ConvertToMesh(1.0, Mesh.natureType.MulticolorSmooth);
				// Adds 90 degrees to the first edge's angle from the raw points; an edge along +X
				// gives π/2.
				double angle = 1.5707963267948966 + System.Math.Atan2(pointChain.Points[1].Y - pointChain.Points[0].Y, pointChain.Points[1].X - pointChain.Points[0].X);
				extruded.ExtrudePlanar(extrusion);
				// Moves the slab by height opposite that angle: for an edge along +X and height
				// 0.5, the move is about (0,-0.5,0).
				extruded.Translate((0.0 - height) * System.Math.Cos(angle), (0.0 - height) * System.Math.Sin(angle), 0.0);
				extruded.EntityData = base.Arguments[0];
				extruded.ColorMethod = colorMethodType.byEntity;
				extruded.Color = ResolveColor(displayColor);
				// Only this solid-derived mesh is added; the extruded mesh just feeds it.
				Mesh solidMesh = extruded.ConvertToSolid().ConvertToMesh(regen: true);
				solidMesh.EntityData = base.Arguments[0];
				solidMesh.ColorMethod = colorMethodType.byEntity;
				solidMesh.Color = ResolveColor(displayColor);
				entities.Add(solidMesh);
			}
		}
		else
		{
			entities.AddRange(base.EntitiesByLayer[0]);
			Color color = ResolveColor(displayColor);
			foreach (Entity entity in entities)
			{
				// Colour is assigned only where it differs from the resolved one.
				if (color != entity.Color)
				{
					entity.Color = color;
				}
			}
		}
		// Joins the lines with the decoded separator, adding one only once some text has been
		// collected.
		string labelText = string.Empty;
		if (labelLines != null && labelLines.Length != 0)
		{
			foreach (string text in labelLines)
			{
				if (labelText != string.Empty)
				{
					labelText += StringDecoder.GetString(994830606);
				}
				labelText += text;
			}
		}
		// A label needs both lines of text and at least one entity to anchor to.
		if (labelLines != null && labelLines.Length != 0 && entityGroups[0].Any())
		{
			// The anchor is the plain mean of all vertices, so entities with more vertices pull it
			// harder; null Vertices add nothing.
			double centerX = entityGroups[0].SelectMany((Entity entity) =>
				entity.Vertices?.Select((Point3D vertex) => vertex.X) ?? new double[0]
			).Average();
			double centerY = entityGroups[0].SelectMany((Entity entity) =>
				entity.Vertices?.Select((Point3D vertex) => vertex.Y) ?? new double[0]
			).Average();
			double centerZ = entityGroups[0].SelectMany((Entity entity) =>
				entity.Vertices?.Select((Point3D vertex) => vertex.Z) ?? new double[0]
			).Average();
			TextOnly textOnly = EntityBase2.CreateTextLabel(new Point3D(centerX, centerY, centerZ), labelText, Color.Red, displayState.GetFontSize());
			// Alpha 150 gives a semi-transparent white backing behind the red text.
			textOnly.FillColor = Color.FromArgb(150, 255, 255, 255);
			labels.Add(textOnly);
		}
		return UpdateCollections(entityGroups, labelGroups);
	}

	/// <summary>
	/// Replaces only Color.Empty. Not hidden gives translucent light blue; hidden and selectable
	/// gives dark green. Hidden and not selectable gives grey for root items, otherwise translucent
	/// purple if snappable and translucent orange if not.
	/// </summary>
	private Color ResolveColor(Color color)
	{
		if (color == Color.Empty)
		{
			if (hidden)
			{
				if (!selectable)
				{
					if (profileType.IsRootItem())
					{
						color = Color.FromArgb(180, 180, 180);
					}
					else if (snappable)
					{
						color = Color.FromArgb(170, 140, 20, 255);
					}
					else
					{
						color = Color.FromArgb(170, 255, 105, 0);
					}
				}
				else
				{
					color = Color.FromArgb(0, 100, 0);
				}
			}
			else
			{
				color = Color.FromArgb(100, 179, 255, 255);
			}
		}
		return color;
	}
}
