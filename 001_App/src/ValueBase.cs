/*
 * Evaluates a value by following a chain of keys from a host. Each key except the last yields the
 * next host, and the last key's source yields the result. The constructor rejects an empty chain
 * and registers each segment's dependency. Any dependency makes the value read-only.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Dialogs;

[Serializable]
internal class ValueBase : ValueEvaluator
{
	private readonly CalcerKey[] segments;

	internal ValueBase(CalcerOwner owner, CalcerKey key, string name, params CalcerKey[] path)
		: base(owner, key, recalc: false, name)
	{
		if (path.Length == 0)
		{
			throw new Exception(StringDecoder.GetString(994995078));
		}
		segments = path;
		foreach (CalcerKey segment in path)
		{
			if (segment.GetDependency() != null)
			{
				DoAddValue(segment.GetDependency());
			}
		}
	}

	internal CalcerKey[] GetSegments()
	{
		return segments;
	}

	internal override bool IsReadOnly()
	{
		CalcerKey[] array = segments;
		foreach (CalcerKey segment in array)
		{
			if (segment.GetDependency() != null)
			{
				return true;
			}
		}
		return false;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ICalcerHost pairFirst = null;
		if (host is ValuePair pair)
		{
			pairFirst = pair.First();
			pair.Second();
		}
		// The result starts as the first segment's default, so on a false return it still holds
		// that default.
		result = segments[0].DefaultValue;
		ICalcerHost current = host;
		// For example, with keys [A, B, C], A's value becomes the host for B, B's value becomes
		// the host for C, and C's value is returned. A missing source or a failed evaluation at
		// any step returns false.
		for (int i = 0; i < segments.Length - 1; i++)
		{
			if (current.TryGetSource(segments[i], out IValueSource source))
			{
				if (source.TryEvaluate(current, out var value))
				{
					if (pairFirst == null)
					{
						current = value as ICalcerHost;
						continue;
					}
					// For a ValuePair host, each intermediate value is paired again with the
					// original first element.
					current = new ValuePair(pairFirst, (dynamic)value);
					continue;
				}
				return false;
			}
			return false;
		}
		if (current.TryGetSource(segments[segments.Length - 1], out IValueSource lastSource))
		{
			if (lastSource.TryEvaluate(current, out var lastValue))
			{
				result = lastValue;
				return true;
			}
			return false;
		}
		return false;
	}

	public override string ToString()
	{
		string text = StringDecoder.GetString(994830660);
		CalcerKey[] array = segments;
		foreach (CalcerKey segment in array)
		{
			text = text + StringDecoder.GetString(994834334) + segment.ToString();
		}
		return text + StringDecoder.GetString(994835602);
	}
}
