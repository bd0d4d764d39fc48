/*
 * Builds the drawable for a rectangular region: a width-by-length mesh offset by an origin, turned
 * about Z by an angle in degrees, then moved to a position, with an optional text label. Every
 * constructor value is folded into HashCode and compared in Equals, so items built from the same
 * values count as equal. ClassifyItems asks the view for an appearance, creates the mesh only on
 * first use, and later reuses and recolors the stored layer-0 entities, with GetFillColor
 * supplying the color in both paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

internal sealed class RectangularRegionDrawItem : EntityBase2
{
	private CoordinateTriple position;

	private double width;

	private double length;

	private double xOrigin;

	private double yOrigin;

	private double angle;

	private bool isSelected;

	private bool isLoadCase;

	private bool isActual;

	private bool isInfill;

	private bool isTemporary;

	/// <summary>
	/// Each step multiplies the running HashCode by 23 and adds one value's hash, so order is part
	/// of the result; a field added to Equals should be folded in here too, or equal items could
	/// hash differently.
	/// </summary>
	public RectangularRegionDrawItem(object type, AnalysisContext pi, bool isSelected, bool isLoadCase, bool actual, bool inf, bool temp, double x, double y, double z, double wid, double length, double xOrigin, double yOrigin, double angle, BuildContext2 fi) : base(1, new object[]
	{
		type
	}, pi, null, fi)
	{
		this.isActual = actual;
		this.isLoadCase = isLoadCase;
		this.isInfill = inf;
		this.isSelected = isSelected;
		this.position = new CoordinateTriple(x, y, z);
		this.width = wid;
		this.length = length;
		this.xOrigin = xOrigin;
		this.yOrigin = yOrigin;
		this.angle = angle;
		this.isTemporary = temp;
		this.HashCode = this.HashCode * 23 + isLoadCase.GetHashCode();
		this.HashCode = this.HashCode * 23 + actual.GetHashCode();
		this.HashCode = this.HashCode * 23 + inf.GetHashCode();
		this.HashCode = this.HashCode * 23 + isSelected.GetHashCode();
		this.HashCode = this.HashCode * 23 + temp.GetHashCode();
		this.HashCode = this.HashCode * 23 + this.position.GetHashCode();
		this.HashCode = this.HashCode * 23 + wid.GetHashCode();
		this.HashCode = this.HashCode * 23 + length.GetHashCode();
		this.HashCode = this.HashCode * 23 + xOrigin.GetHashCode();
		this.HashCode = this.HashCode * 23 + yOrigin.GetHashCode();
		this.HashCode = this.HashCode * 23 + angle.GetHashCode();
	}

	/// <summary>
	/// Base equality is checked first; the doubles are then compared exactly, so a width of 0.1 +
	/// 0.2 does not equal a width of 0.3.
	/// </summary>
	public override bool Equals(object obj)
	{
		bool result;
		if (!base.Equals(obj))
		{
			result = false;
		}
		else
		{
			RectangularRegionDrawItem other = obj as RectangularRegionDrawItem;
			result = (other != null && this.position == other.position && this.width == other.width && this.length == other.length && this.xOrigin == other.xOrigin && this.yOrigin == other.yOrigin && this.angle == other.angle && this.isLoadCase == other.isLoadCase && this.isActual == other.isActual && this.isInfill == other.isInfill && this.isSelected == other.isSelected && this.isTemporary == other.isTemporary);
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
		// Item1 decides whether anything is drawn, Item2 is the view's color (Color.Empty means
		// use the default), and Item3 holds the label lines.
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
				Mesh mesh = new RectangularRegion(this.width, this.length, true).ConvertToMesh(0.0, (Mesh.natureType)5);
				// Order matters: the origin offset comes first, the rotation then turns about the
				// Z axis through the world origin, and only then is the mesh moved to position;
				// with origin (1, 0) and angle 90 the offset point ends at (0, 1) before the final
				// move.
				mesh.Translate(this.xOrigin, this.yOrigin, this.position.Z);
				mesh.Rotate(this.angle * 3.141592653589793 / 180.0, Vector3D.AxisZ);
				mesh.Translate(this.position.X, this.position.Y, 0.0);
				mesh.ColorMethod = (colorMethodType)0;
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
				mesh.LineWeightMethod = (colorMethodType)0;
				mesh.LineWeight = 2f;
				mesh.Color = this.GetFillColor(valueTuple.Item2);
				list.Add(mesh);
			}
			else
			{
				// Reuse path: stored geometry is kept as is, and only entities whose color differs
				// from the current fill color are updated.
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
			// Puts the separator only between lines, so [A, B] becomes A, separator, B and a
			// single line is used unchanged.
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
			// A label is added only when there are lines and layer 0 holds an entity; it sits at
			// position, not at the rotated rectangle, in red over white at alpha 150.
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
	/// Infill always gets (255, 230, 128), even over a view color; otherwise the view color is kept
	/// unless it is Color.Empty, in which case selected items get (255, 140, 102) and others (179,
	/// 255, 255), all opaque.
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
				clr = Color.FromArgb(255, 140, 102);
			}
			else
			{
				clr = Color.FromArgb(179, 255, 255);
			}
		}
		return clr;
	}
}
