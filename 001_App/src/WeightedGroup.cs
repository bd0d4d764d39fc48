/*
 * Holds a group name, member names and weighted terms sorted by key, and can fuse two groups whose
 * terms differ only in one sign. Each term is a sign, a key and an absolute weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class WeightedGroup
{
	private string file;

	private string[] names;

	private (int item1, string item2, double item3)[] sectionValues;

	public WeightedGroup((string, string, Dictionary<string, double>) section)
	{
		file = section.Item1;
		names = new string[1]
		{
			section.Item2
		};
		// The sign is 1 for positive values and -1 otherwise, so 0.0 becomes (-1, key, 0). Sorting
		// by key lets MergeWith compare terms index by index.
		sectionValues = section.Item3.Select(
			(KeyValuePair<string, double> kv) => (item1: (kv.Value > 0.0) ? 1 : (-1), item2: kv.Key, item3: Math.Abs(kv.Value))
		).OrderBy(
			pair => pair.item2
		).ToArray();
	}

	public WeightedGroup(string file, string[] names, (int item1, string item2, double item3)[] values)
	{
		this.file = file;
		this.names = names;
		sectionValues = values.OrderBy(
			pair => pair.item2
		).ToArray();
	}

	public string GetGroupName()
	{
		return file;
	}

	public void SetGroupName(string value)
	{
		this.file = value;
	}

	public string[] GetMembers()
	{
		return names;
	}

	public void SetMembers(string[] value)
	{
		this.names = value;
	}

	public (int item1, string item2, double item3)[] Terms
	{
		get
		{
			return sectionValues;
		}
		set
		{
			sectionValues = value;
		}
	}

	/// <summary>
	/// This returns null unless the names, lengths, keys and weights all match and exactly one
	/// index has a sign product that is neither 1 nor 0. For example, (1,a,2),(1,b,3) with
	/// (1,a,2),(-1,b,3) gives (1,a,2),(0,b,3), and the members are unioned.
	/// </summary>
	internal WeightedGroup MergeWith(WeightedGroup other)
	{
		if (file != other.file)
		{
			return null;
		}
		if (sectionValues.Length != other.sectionValues.Length)
		{
			return null;
		}
		int num = -1;
		for (int i = 0; i < sectionValues.Length; i = 1 + i)
		{
			if (sectionValues[i].item2 != other.sectionValues[i].item2)
			{
				return null;
			}
			if (sectionValues[i].item3 != other.sectionValues[i].item3)
			{
				return null;
			}
			int num2 = sectionValues[i].item1 * other.sectionValues[i].item1;
			if (num2 != 1)
			{
				if (num2 == 0)
				{
					return null;
				}
				if (num >= 0)
				{
					return null;
				}
				num = i;
			}
		}
		if (num < 0)
		{
			return null;
		}
		(int item1, string item2, double item3)[] array = sectionValues.ToArray();
		array[num] = (item1: 0, item2: array[num].item2, item3: array[num].item3);
		return new WeightedGroup(file, names.Union(other.names).ToArray(), array);
	}
}
