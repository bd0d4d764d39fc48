/*
 * Brings together small pieces that rely on no shared state and need no call order: a name joined
 * from two named objects, a document step that inserts an Aspose.Words break through a
 * DocumentBuilder, a mutable box around one object, an item offering two ranked label positions
 * with value equality, and a point subclass for the Eyeshot entities.
 */
using System.Collections.Generic;
using Aspose.Words;

internal sealed class CombinedPath : NamedObject
{
	private NamedObject first;

	private NamedObject second;

	internal CombinedPath(NamedObject V_0, NamedObject V_1)
	{
		first = V_0;
		second = V_1;
	}

	internal CombinedPath(string V_0, string V_1)
		: this(new TextLabel(V_0), new TextLabel(V_1))
	{
	}

	internal override string GetDisplayName()
	{
		// If either part is missing, the name is empty rather than partial, so a null part never
		// throws here.
		if (first == null || second == null)
		{
			return string.Empty;
		}
		return StringDecoder.GetString(994821517) + first.GetDisplayName() + second.GetDisplayName() + StringDecoder.GetString(994821533) + StringDecoder.GetString(994830606);
	}
}

internal sealed class BreakInsertion : Block2
{
	/// <summary>
	/// Set once in the constructor, so every call to ApplyTo inserts this same kind of break.
	/// </summary>
	private BreakType breakType;

	public BreakInsertion(BreakType atp, bool V_1)
		: base(V_1)
	{
		breakType = atp;
	}

	internal override void ApplyTo(DocumentBuilder V_0, BuildContext V_1)
	{
		V_0.InsertBreak(breakType);
	}
}

/// <summary>
/// Being a struct, each copy has its own value field, so SetValue on a copy leaves the original
/// unchanged.
/// </summary>
internal struct ObjectBox
{
	private object value;

	public ObjectBox(object V_0)
	{
		value = V_0;
	}

	internal object GetValue()
	{
		return value;
	}

	internal void SetValue(object V_0)
	{
		value = V_0;
	}
}

internal sealed class SegmentEntry : RankedItemSource
{
	private string caption;

	private LabelPosition primary;

	private LabelPosition secondary;

	private int weight;

	private bool visible;

	internal SegmentEntry(string key, string caption, LabelPosition primary, LabelPosition secondary, int weight, bool visible)
		: base(key)
	{
		this.caption = caption;
		this.primary = primary;
		this.secondary = secondary;
		this.weight = weight;
		this.visible = visible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override IEnumerable<(LabelPosition, int)> GetRankedPositions()
	{
		// The primary position always ranks 0 and the secondary takes the weight; for example,
		// weight 3 gives (primary, 0) then (secondary, 3).
		return new (LabelPosition, int)[2]
		{
			(primary, 0),
			(secondary, weight)
		};
	}

	internal string GetCaption()
	{
		return caption;
	}

	internal void SetCaption(string value)
	{
		caption = value;
	}

	internal LabelPosition GetPrimary()
	{
		return primary;
	}

	internal void SetPrimary(LabelPosition value)
	{
		primary = value;
	}

	internal LabelPosition GetSecondary()
	{
		return secondary;
	}

	internal void SetSecondary(LabelPosition value)
	{
		secondary = value;
	}

	internal int GetWeight()
	{
		return weight;
	}

	internal void SetWeight(int value)
	{
		weight = value;
	}

	internal bool IsVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}

	public override bool Equals(object obj)
	{
		// Caption and visibility are left out, so two entries that differ only there are equal.
		return obj is SegmentEntry other
			&& EqualityComparer<LabelPosition>.Default.Equals(primary, other.primary)
			&& EqualityComparer<LabelPosition>.Default.Equals(secondary, other.secondary)
			&& weight == other.weight;
	}

	public override int GetHashCode()
	{
		// Hashes the same three fields that Equals compares, so equal entries get equal hashes;
		// changing primary, secondary or weight while an entry sits in a hash set or serves as a
		// dictionary key would lose it.
		int hash = 1154533751;
		hash = hash * -1521134295 + EqualityComparer<LabelPosition>.Default.GetHashCode(primary);
		hash = hash * -1521134295 + EqualityComparer<LabelPosition>.Default.GetHashCode(secondary);
		return hash * -1521134295 + weight.GetHashCode();
	}
}

internal sealed class LabeledPoint : devDept.Eyeshot.Entities.Point
{
	/// <summary>
	/// Starts empty rather than null.
	/// </summary>
	private string label = string.Empty;

	public LabeledPoint(devDept.Geometry.Point3D V_0)
		: base(V_0)
	{
	}

	public LabeledPoint(double V_0, double V_1, double V_2)
		: base(V_0, V_1, V_2)
	{
	}
}
