using System;
using System.Collections.Generic;

/// <summary>
/// A node holding one value of T for its owner. A change is a step of the context's history
/// (unless the holder is transient, as counters are), tells the nodes depending on the holder and
/// raises onChangeThis; when the value is itself a node, the holder depends on it.
/// </summary>
[Serializable]
internal partial class CalcerHolder<T> : CalcerNode
{
    private T value;
    private readonly bool transient;
    private readonly bool tracksValue;

    [field: NonSerialized]
    internal event EventHandler<EventArgs> onChangeThis;

    internal CalcerHolder(CalcerNode owner, CalcerContext context, bool transient, bool tracksValue) : base(owner, context)
    {
        this.transient = transient;
        this.tracksValue = tracksValue;
    }

    internal CalcerContext GetDatabase()
    {
        return GetContext();
    }

    internal T GetValue()
    {
        return value;
    }

    /// <summary>The held item; for a placement's connection, the placement at its other end.</summary>
    internal T GetOppositePlacement() => GetValue();
    internal T GetItem() => GetValue();
    internal T GetPrimary() => GetValue();
    internal T Get() => GetValue();
    internal T GetStored() => GetValue();
    internal T GetStoredValue() => GetValue();

    /// <summary>Sets the value; false when the holder takes no change now (removed, or history moving).</summary>
    internal bool SetValue(T newValue)
    {
        if (Verified || Checking)
        {
            return false;
        }
        if (EqualityComparer<T>.Default.Equals(value, newValue))
        {
            return true;
        }
        if (!transient && GetContext().IsJumping())
        {
            return false;
        }
        T old = value;
        Put(newValue);
        if (!transient)
        {
            GetContext().Record(() => Put(old), () => Put(newValue));
        }
        return true;
    }

    internal bool SetItem(T newValue) => SetValue(newValue);
    internal bool SetStored(T newValue) => SetValue(newValue);
    internal bool StoreValue(T newValue) => SetValue(newValue);
    internal bool Set(T newValue) => SetValue(newValue);

    /// <summary>Puts the value the holder starts with (no step of the history).</summary>
    internal void Initialize(T initial)
    {
        value = initial;
    }

    // The same set and get under the names the model command gives them (one material or
    // setting kept per holder: Add puts it, Build and CreateDefault hand it out).
    internal bool Add(T newValue) => SetValue(newValue);
    internal bool SetLocationCode(T newValue) => SetValue(newValue);
    internal T Build() => GetValue();
    internal T CreateDefault() => GetValue();

    private void Put(T newValue)
    {
        if (tracksValue && value is CalcerNode oldNode)
        {
            oldNode.RemoveDependency(this);
        }
        value = newValue;
        if (tracksValue && value is CalcerNode newNode)
        {
            newNode.AddDependency(this);
        }
        Recalculate();
        onChangeThis?.Invoke(this, EventArgs.Empty);
    }
}
