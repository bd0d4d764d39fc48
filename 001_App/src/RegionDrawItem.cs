/*
 * Builds the drawable for a set of regions placed at one position: each region becomes a mesh
 * turned -90 degrees about Z and moved to the position, and a circle of diameter width is added
 * there, with an optional text label. Regions are wrapped in RegionWrapper so their order and
 * equality feed HashCode and Equals. As with the rectangular item, ClassifyItems creates entities
 * once and afterwards only recolors them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using Region = devDept.Eyeshot.Entities.Region;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

internal sealed class RegionDrawItem : EntityBase2
{
	private IEnumerable<RegionWrapper> regions;

	private CoordinateTriple position;

	private double width;

	private bool isSelected;

	private bool isLoadCase;

	private bool isActual;

	private bool isInfill;

	private bool isTemporary;

	/// <summary>
	/// A null or empty reg yields an empty list; otherwise each region is wrapped through the
	/// cached delegate and copied into a List, so later enumerations see the same wrappers. The
	/// wrappers are hashed in order, matching the order-sensitive SequenceEqual in Equals.
	/// </summary>
	public RegionDrawItem(object type, AnalysisContext pi, bool isSelected, bool isLoadCase, bool actual, bool inf, bool temp, IEnumerable<Region> reg, double x, double y, double z, double wid, BuildContext2 fi) : base(1, new object[]
	{
		type
	}, pi, null, fi)
	{
		this.isActual = actual;
		this.isLoadCase = isLoadCase;
		this.isInfill = inf;
		this.isSelected = isSelected;
		if (reg != null && reg.Any<Region>())
		{
			this.regions = new List<RegionWrapper>(Enumerable.Select<Region, RegionWrapper>(reg, RegionDrawItem.RegionDelegateCache.RegionWrapperFunc ?? (RegionDrawItem.RegionDelegateCache.RegionWrapperFunc = new Func<Region, RegionWrapper>(RegionDrawItem.RegionDelegateCache.Instance.WrapRegion))));
		}
		else
		{
			this.regions = new List<RegionWrapper>();
		}
		this.position = new CoordinateTriple(x, y, z);
		this.width = wid;
		this.isTemporary = temp;
		foreach (RegionWrapper region in this.regions)
		{
			this.HashCode = this.HashCode * 23 + region.GetHashCode();
		}
		this.HashCode = this.HashCode * 23 + isLoadCase.GetHashCode();
		this.HashCode = this.HashCode * 23 + actual.GetHashCode();
		this.HashCode = this.HashCode * 23 + inf.GetHashCode();
		this.HashCode = this.HashCode * 23 + isSelected.GetHashCode();
		this.HashCode = this.HashCode * 23 + temp.GetHashCode();
		this.HashCode = this.HashCode * 23 + this.position.GetHashCode();
		this.HashCode = this.HashCode * 23 + wid.GetHashCode();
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
			RegionDrawItem other = obj as RegionDrawItem;
			result = (other != null && Enumerable.SequenceEqual<RegionWrapper>(this.regions, other.regions) && this.position == other.position && this.width == other.width && this.isSelected == other.isSelected && this.isLoadCase == other.isLoadCase && this.isActual == other.isActual && this.isInfill == other.isInfill && this.isTemporary == other.isTemporary);
		}
		return result;
	}

	internal override ValueTuple<IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>> ClassifyItems(ViewDisplayState typeOfEntity, RegionBuilder2 da)
	{
		List<Entity> list = new List<Entity>();
		Dictionary<int, IEnumerable<Entity>> dictionary = new Dictionary<int, IEnumerable<Entity>>();
		dictionary[0] = list;
		List<Label> list2 = new List<Label>();
		Dictionary<int, IEnumerable<Label>> dictionary2 = new Dictionary<int, IEnumerable<Label>>();
		dictionary2[0] = list2;
		ValueTuple<bool, Color, string[]> valueTuple = typeOfEntity.GetMasterSelectObject().CollectAppearance(typeOfEntity, Arguments[0], da, this.Parameter);
		ValueTuple<IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>> result;
		if (!valueTuple.Item1)
		{
			result = this.UpdateCollections(dictionary, dictionary2);
		}
		else
		{
			if (!Enumerable.Any<Entity>(this.GetEntities()))
			{
				foreach (RegionWrapper regionWrapper in this.regions)
				{
					// The -π/2 turn about Z happens before the move, so a region point at (1, 0)
					// goes to (0, -1) and then to (X, Y - 1, Z).
					Mesh mesh = regionWrapper.GetRegion().ConvertToMesh(0.0, (Mesh.natureType)5);
					mesh.Rotate(-1.5707963267948966, Vector3D.AxisZ);
					mesh.Translate(this.position.X, this.position.Y, this.position.Z);
					mesh.ColorMethod = (colorMethodType)0;
					mesh.EdgeStyle = (Mesh.edgeStyleType)2;
					if (!this.isInfill)
					{
						mesh.EntityData = Arguments[0];
					}
					if (this.isInfill)
					{
						mesh.EdgeStyle = (Mesh.edgeStyleType)0;
					}
					else
					{
						mesh.EdgeStyle = (Mesh.edgeStyleType)2;
					}
					mesh.Color = this.GetFillColor(valueTuple.Item2);
					list.Add(mesh);
				}
				// The circle starts centered on the world origin, so the rotation leaves its
				// center in place and it ends centered at position; width 4 gives radius 2. It is
				// added even when there are no regions, so layer 0 is never empty after a first
				// build.
				Circle circle = new Circle(0.0, 0.0, 0.0, this.width / 2.0);
				circle.Rotate(-1.5707963267948966, Vector3D.AxisZ);
				circle.Translate(this.position.X, this.position.Y, this.position.Z);
				circle.ColorMethod = (colorMethodType)0;
				if (!this.isInfill)
				{
					circle.EntityData = Arguments[0];
				}
				circle.LineWeightMethod = (colorMethodType)0;
				circle.LineWeight = 2f;
				circle.Color = this.GetFillColor(valueTuple.Item2);
				list.Add(circle);
			}
			else
			{
				// The reuse path recolors every stored entity, the circle included, to the same
				// fill color.
				list.AddRange(this.EntitiesByLayer[0]);
				Color color = this.GetFillColor(valueTuple.Item2);
				foreach (Entity entity in list)
				{
					if (color != entity.Color)
					{
						entity.Color = color;
					}
				}
			}
			string text = string.Empty;
			string[] item = valueTuple.Item3;
			if (item != null && item.Length != 0)
			{
				foreach (string text2 in item)
				{
					if (text != string.Empty)
					{
						text += StringDecoder.GetString(994830606);
					}
					text += text2;
				}
			}
			// Because the circle is always present after a first build, a label appears there
			// whenever the view supplies at least one line; it is anchored at position.
			if (item != null && item.Length != 0 && Enumerable.Any<Entity>(dictionary[0]))
			{
				double minx = this.position.X;
				double miny = this.position.Y;
				double minz = this.position.Z;
				TextOnly textOnly = EntityBase2.CreateTextLabel(new Point3D(minx, miny, minz), text, Color.Red, typeOfEntity.GetFontSize());
				textOnly.FillColor = Color.FromArgb(150, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				list2.Add(textOnly);
			}
			result = this.UpdateCollections(dictionary, dictionary2);
		}
		return result;
	}

	/// <summary>
	/// Unlike the rectangular item, a selected load-case region without infill gets dark green (0,
	/// 100, 0) instead of (255, 140, 102); infill still overrides any view color with (255, 230,
	/// 128).
	/// </summary>
	private Color GetFillColor(Color clr)
	{
		if (clr == Color.Empty || this.isInfill)
		{
			if (this.isInfill)
			{
				clr = Color.FromArgb(255, 230, 128);
			}
			else if (this.isSelected)
			{
				if (!this.isLoadCase)
				{
					clr = Color.FromArgb(255, 140, 102);
				}
				else
				{
					clr = Color.FromArgb(0, 100, 0);
				}
			}
			else
			{
				clr = Color.FromArgb(179, 255, 255);
			}
		}
		return clr;
	}

	/// <summary>
	/// Keeps one instance and a lazily created Func, so the constructor's Select reuses the same
	/// delegate for every RegionDrawItem after the first.
	/// </summary>
	[Serializable]
	private sealed class RegionDelegateCache
	{
		public static readonly RegionDrawItem.RegionDelegateCache Instance = new RegionDrawItem.RegionDelegateCache();

		public static Func<Region, RegionWrapper> RegionWrapperFunc;

		internal RegionWrapper WrapRegion(Region region)
		{
			return new RegionWrapper(region);
		}
	}
}
