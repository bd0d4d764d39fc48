/*
 * Keeps a set of values belonging to an owner node, where adding or removing a value is a guarded
 * step that records the context's current index and moves back to it if Recalculate fails. Values
 * that are CalcerNode instances are also linked both ways as dependencies. That dependency set is
 * copied into an array when serializing and rebuilt from it after deserializing. For ordered
 * lists, HasSubscriber calls a member bound by name at run time through cached call sites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Microsoft.CSharp.RuntimeBinder;

[Serializable]
internal class CalcerList<T> : IItemSource<T>
{
	/// <summary>
	/// Filled only during serialization and only when dependencies is non-empty, otherwise null;
	/// read back by OnDeserialized.
	/// </summary>
	private CalcerNode[] serializedDependencies;

	/// <summary>
	/// Not serialized, so OnDeserialized must rebuild it before any add or remove touches it.
	/// </summary>
	[NonSerialized]
	private UndoableSet<CalcerNode> dependencies;

	private bool ordered;

	private bool allowNull;

	/// <summary>
	/// Set for the duration of an add or remove so that a nested add or remove returns false
	/// instead of re-entering.
	/// </summary>
	private bool isChanging;

	internal CalcerList(CalcerNode owner, bool ordered, CalcerContext context, bool allowNull = false) : base(owner, context)
	{
		this.allowNull = allowNull;
		// Reuses the deserialization hook to create the empty dependency set;
		// serializedDependencies is still null here, so nothing is copied in.
		OnDeserialized(default(StreamingContext));
		this.ordered = ordered;
	}

	internal CalcerList(CalcerNode owner, bool ordered, params T[] items) : this(owner, ordered, owner.GetContext(), false)
	{
		if (items != null)
		{
			foreach (T item in items)
			{
				// The result is ignored, so a rejected item, such as a null or a duplicate, is
				// simply not added.
				DoAddValue(item);
			}
		}
	}

	[OnSerializing]
	private void OnSerializing(StreamingContext context)
	{
		// An empty set is stored as null, which makes OnDeserialized skip its copy loop.
		if (dependencies != null && dependencies.AsEnumerable().Count() > 0)
		{
			serializedDependencies = dependencies.AsEnumerable().ToArray();
			return;
		}
		serializedDependencies = null;
	}

	[OnDeserialized]
	private void OnDeserialized(StreamingContext context)
	{
		isChanging = false;
		dependencies = new UndoableSet<CalcerNode>(GetContext(), this);
		if (serializedDependencies != null)
		{
			foreach (CalcerNode node in serializedDependencies)
			{
				dependencies.TryAdd(node, false);
			}
		}
	}

	internal bool IsOrdered()
	{
		return ordered;
	}

	internal override IEnumerable<CalcerNode> GetSubscribers()
	{
		return GetContext().GetAllNodes();
	}

	internal override IEnumerable<CalcerNode> GetDependencies()
	{
		return dependencies;
	}

	internal override bool ValidateItems()
	{
		int index = GetContext().GetCurrentIndex();
		// Iterates over a copy because RemoveValue changes values; on the first failed removal the
		// context is truncated back to the index taken before the loop.
		foreach (T item in new List<T>(values))
		{
			if (!RemoveValue(item))
			{
				GetContext().TruncateAndMoveTo(index);
				return false;
			}
		}
		return true;
	}

	internal override bool AcceptsChild(object value)
	{
		return false;
	}

	internal override bool CanVerifyFrom(object value)
	{
		return false;
	}

	internal override bool HasSubscriber(object value)
	{
		if (!ordered)
		{
			return IsActive();
		}
		// The call sites are created lazily and then shared by all lists with the same T, since
		// the cache is a static class nested in the generic type.
		if (CallSiteCache.ToBool == null)
		{
			CallSiteCache.ToBool = CallSite<Func<CallSite, object, bool>>.Create(
				Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(CalcerList<T>)));
		}
		if (CallSiteCache.Invoke == null)
		{
			CallSiteCache.Invoke = CallSite<Func<CallSite, CalcerList<T>, object, object>>.Create(
				Binder.InvokeMember(
					CSharpBinderFlags.InvokeSimpleName,
					StringDecoder.GetString(994995601),
					null,
					typeof(CalcerList<T>),
					new[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
		}
		object result = CallSiteCache.Invoke.Target(CallSiteCache.Invoke, this, value);
		return CallSiteCache.ToBool.Target(CallSiteCache.ToBool, result);
	}

	internal bool DoAddValue(T newValue)
	{
		// Already checking or verified counts as success with no change, and an existing value is
		// also a no-op success.
		if (Checking || Verified)
		{
			return true;
		}
		if (newValue == null && !allowNull)
		{
			return false;
		}
		if (values.Contains(newValue))
		{
			return true;
		}
		if (GetContext().IsJumping())
		{
			return false;
		}
		if (newValue is CalcerNode candidate && (candidate.Verified || candidate.Checking))
		{
			return false;
		}
		if (isChanging)
		{
			return false;
		}
		GetContext().ShowPendingAlert();
		isChanging = true;
		// The index is taken before anything changes, so a failed Recalculate can move the context
		// back to it; isChanging is cleared on both paths.
		int index = GetContext().GetCurrentIndex();
		values.TryAdd(newValue, true);
		if (newValue is CalcerNode node)
		{
			dependencies.TryAdd(node, true);
			node.AddDependency(this);
		}
		if (!Recalculate())
		{
			GetContext().MoveToIndex(index);
			isChanging = false;
			return false;
		}
		isChanging = false;
		return true;
	}

	internal bool Remove(T value) => RemoveValue(value);

	internal override bool RemoveValue(T value)
	{
		if (Checking || Verified)
		{
			return true;
		}
		// Null or absent values count as already removed and return true.
		if (value == null)
		{
			return true;
		}
		if (!values.Contains(value))
		{
			return true;
		}
		if (GetContext().IsJumping())
		{
			return false;
		}
		if (isChanging)
		{
			return false;
		}
		GetContext().ShowPendingAlert();
		isChanging = true;
		int index = GetContext().GetCurrentIndex();
		values.TryRemove(value);
		if (value is CalcerNode node)
		{
			dependencies.TryRemove(node);
			node.RemoveDependency(this);
		}
		if (!Recalculate())
		{
			GetContext().MoveToIndex(index);
			isChanging = false;
			return false;
		}
		isChanging = false;
		return true;
	}

	private static class CallSiteCache
	{
		public static CallSite<Func<CallSite, CalcerList<T>, object, object>> Invoke;

		public static CallSite<Func<CallSite, object, bool>> ToBool;
	}
}
