/*
 * KeyedValueStore answers key lookups from a fixed array of key/value pairs by scanning it in
 * order, and exposes those lookups through host, provider and property-list interfaces. Several
 * host members return fixed answers or do nothing, and the property list is always empty.
 * OffsetState is a plain holder whose constructor fills the source, tolerance, endpoints and one
 * starting candidate, leaving the rest for later code to set.
 */
using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed class KeyedValueStore : Dialogs.ICalcerHost, Dialogs.ICalcerProvider, Dialogs.IPropertyEntryList
{
    /// <summary>
    /// Duplicate keys are allowed, but every lookup stops at the first matching pair, so later
    /// duplicates are never returned.
    /// </summary>
    private (CalcerKey Key, object Value)[] entries;

    internal KeyedValueStore(params (CalcerKey, object)[] b) => entries = b;

    private System.EventHandler<ItemsChangedArgs> changePropertiesHandler;

    private object syncRoot = new();

    internal event System.EventHandler<ItemsChangedArgs> changeProperties
    {
        add
        {
            // Lock-free subscribe: combine from a snapshot, then swap only if the field still
            // equals that snapshot; if another thread changed it meanwhile, retry with the newer
            // value so neither handler is lost.
            System.EventHandler<ItemsChangedArgs> current = changePropertiesHandler, seen;
            do
            {
                seen = current;
                var combined = (System.EventHandler<ItemsChangedArgs>)System.Delegate.Combine(seen, value);
                current = System.Threading.Interlocked.CompareExchange(ref changePropertiesHandler, combined, seen);
            } while (current != seen);
        }
        remove
        {
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the list unchanged.
            System.EventHandler<ItemsChangedArgs> current = changePropertiesHandler, seen;
            do
            {
                seen = current;
                var reduced = (System.EventHandler<ItemsChangedArgs>)System.Delegate.Remove(seen, value);
                current = System.Threading.Interlocked.CompareExchange(ref changePropertiesHandler, reduced, seen);
            } while (current != seen);
        }
    }

    event System.EventHandler<ItemsChangedArgs> Dialogs.IPropertyEntryList.changeProperties
    {
        add
        {
            // The interface event also takes a lock, then forwards to the lock-free accessors
            // above, so both paths update the same handler field.
            lock (syncRoot)
                changeProperties += value;
        }
        remove
        {
            lock (syncRoot)
                changeProperties -= value;
        }
    }

    System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> Dialogs.IPropertyEntryList.GetProperties() => CreateEmptyItems();

    internal System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> CreateEmptyItems()
    {
        // Returns a new zero-length array on every call.
        return new Dialogs.IPropertyItem[0];
    }

    bool Dialogs.ICalcerHost.TryGetValue2(CalcerKey b, out object e) => TryFindValue(b, out e);

    /// <summary>
    /// Compares keys with ==, so the result depends on how CalcerKey defines that operator; a miss
    /// sets e to null.
    /// </summary>
    internal bool TryFindValue(CalcerKey b, out object e)
    {
        foreach (var p in entries)
            if (p.Key == b)
            {
                e = p.Value;
                return true;
            }
        e = null;
        return false;
    }

    object Dialogs.ICalcerHost.GetValue(CalcerKey b) => GetValueOrNull(b);

    internal object GetValueOrNull(CalcerKey b)
    {
        // The found flag is dropped, so a missing key and a key stored with null both give null.
        this.TryFindValue(b, out var e);
        return e;
    }

    bool Dialogs.ICalcerHost.TryGetSource(CalcerKey b, out Dialogs.IValueSource e) => TryResolveValue(b, out e);

    internal bool TryResolveValue(CalcerKey b, out Dialogs.IValueSource e)
    {
        // Compares with Equals rather than ==.
        foreach (var p in entries)
            if (p.Key.Equals(b))
            {
                // The dynamic cast makes the ConstantValueSource2 constructor overload be chosen
                // at run time from the stored value's actual type.
                e = new ConstantValueSource2((dynamic)p.Value);
                return true;
            }
        e = default;
        return false;
    }

    bool Dialogs.ICalcerHost.IsEmpty(CalcerKey b) => IsDisabledFor(b);

    internal bool IsDisabledFor(CalcerKey b)
    {
        return false;
    }

    bool Dialogs.ICalcerHost.IsValid(CalcerKey b) => ScanContainsKey(b);

    /// <summary>
    /// Same scan as TryFindValue, reporting presence only; it is true even when the stored value is
    /// null.
    /// </summary>
    internal bool ScanContainsKey(CalcerKey b)
    {
        foreach (var p in entries)
            if (p.Key == b)
                return true;
        return false;
    }

    bool Dialogs.ICalcerHost.IsEnabled(CalcerKey b) => IsFrozenFor(b);

    internal bool IsFrozenFor(CalcerKey b)
    {
        return false;
    }

    bool? Dialogs.ICalcerHost.GetFlag(CalcerKey b) => GetFlagState(b);

    internal bool? GetFlagState(CalcerKey b)
    {
        return false;
    }

    FilterContext Dialogs.ICalcerHost.GetCalcerRef(CalcerKey b) => null;

    FilterContext Dialogs.ICalcerHost.CreateCalcerRef(CalcerKey b) => null;

    void Dialogs.ICalcerHost.SetCalcerLiteral(CalcerKey b, bool e, object i) { }

    void Dialogs.ICalcerHost.SetCalcer(CalcerKey b, bool e, string i, FilterContext m, CalcerKey[] p) { }

    bool Dialogs.ICalcerHost.IsSameHost(Dialogs.ICalcerHost b) => false;
}

/// <summary>
/// Holds offset working data; only entities starts non-null besides the constructor-set fields.
/// </summary>
internal sealed class OffsetState
{
    internal Group first;
    internal Group second;
    internal NamedItem4 source;
    internal double tolerance;
    internal List<(DynamicValue, bool)> candidates;
    internal FramePlanItem start;
    internal FramePlanItem end;
    internal Segment2D segment;
    internal List<(Segment2D, Segment2D, Segment2D, DynamicValue, bool)> segmentTriples;
    internal List<Group> entities = new();
    internal Region region;
    internal double minX;
    internal double maxX;
    internal double minY;
    internal double maxY;

    public OffsetState(NamedItem4 b, double e, DynamicValue i, bool m, FramePlanItem p, FramePlanItem r)
    {
        source = b;
        tolerance = e;
        // The list starts with exactly one candidate, the constructor's value and flag pair.
        candidates = new() { (i, m) };
        start = p;
        end = r;
    }
}
