/*
 * Abstract base for export sources whose identity depends only on the key object, not the display
 * name, so sources with equal keys compare and hash alike.
 */
using System;
using System.Collections.Generic;

internal abstract class ExportSource : IEquatable<ExportSource>
{
	private string displayName;
	/// <summary>
	/// Sole basis of equality and hashing; it may be null, and two null keys count as equal.
	/// </summary>
	private object key;

	internal abstract StoryInfo[] GetSegments();

	internal abstract StoryInfo[][] GetSegmentGroups();

	public ExportSource(string name, object sourceKey)
	{
		displayName = name;
		key = sourceKey;
	}

	public override string ToString()
	{
		return displayName;
	}

	public override bool Equals(object other)
	{
		return Equals(other as ExportSource);
	}

	public bool Equals(ExportSource other)
	{
		if (other != null)
		{
			return EqualityComparer<object>.Default.Equals(key, other.key);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return -567139149 + EqualityComparer<object>.Default.GetHashCode(key);
	}

	public static bool operator ==(ExportSource left, ExportSource right)
	{
		// The default comparer handles null operands, so two null references are equal.
		return EqualityComparer<ExportSource>.Default.Equals(left, right);
	}

	public static bool operator !=(ExportSource left, ExportSource right)
	{
		return !(left == right);
	}
}
