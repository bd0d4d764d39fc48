/*
 * Wraps a NamedItem3 as a calculated component that yields transformed copies of what the item
 * provides: a single point, body sets, span records or beam specs. The constructor stores the item
 * in a holder and gives each host of the item its own labelled key set linked to this component
 * and that host. Each Try method resolves the same placement parameters through layered lookups
 * over the caller's source, a small input/output store and this component. It then builds a
 * PlacementTransform from the angle, first, norm, fourth and fifth values plus Frame and applies
 * it to every element fetched under an item key. A failed parameter lookup returns false before
 * anything is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// The holder field is part of the serialized state, so its type must itself be serializable for
/// serialization of this component to succeed.
/// </summary>
[Serializable]
internal sealed class TransformedCalcer : TransformCalcerBase
{
    /// <summary>
    /// Owns the wrapped item; GetCalcer and CalcerValue both read it from here, so they always
    /// return the same object.
    /// </summary>
    private readonly CalcerHolder<NamedItem3> holder;

    internal TransformedCalcer(int index, CalcerOwner owner, CalcerKeys3 keys, CalcerStyle style, NamedItem3 item, double angle, double first, bool flag, double second, double third, double fourth, CalcerRecord record)
        : base(index, owner, keys, style, angle, first, flag, second, third, item, fourth, record)
    {
        // The holder is created with this component and its scope before the item is stored in it.
        holder = new CalcerHolder<NamedItem3>(this, GetScope(), false, true);
        holder.Set(item);
        // Hosts are refreshed only when the item reports none, either null or empty; the null
        // check below still guards the loop if the refresh leaves them null.
        if (item.GetHosts() == null || !item.GetHosts().Any())
        {
            item.RefreshHosts();
        }
        if (item.GetHosts() != null)
        {
            foreach (ICalcerHost host in item.GetHosts())
            {
                object count;
                // The success flag is discarded; a null count is replaced by an empty string two
                // lines down.
                host.TryGetValue2(CalcerKeys2.ItemCountKey, out count);
                // Each host gets a fresh key set built from Corners and the same scope the holder
                // uses.
                CalcerKeys2 itemKeys = new CalcerKeys2(Corners, GetScope());
                // The label is this component's name, then a fixed separator, then a text form of
                // the host's item count (empty when the host has none).
                string prefix = GetName() + StringDecoder.GetString(994834334);
                // Calls a method on the count that is chosen by name at run time; the empty-string
                // fallback keeps the reflection target non-null when the host has no count.
                object suffix = InvokeByName(count ?? string.Empty, StringDecoder.GetString(994787525));
                // Stores the label on the key set under the item count key through another method
                // resolved by name; if no such method exists, InvokeMember throws
                // MissingMethodException.
                InvokeByName(itemKeys, StringDecoder.GetString(995053511), CalcerKeys2.ItemCountKey, true, prefix + suffix);
                // Ties the key set to this component as primary and to the current host as
                // secondary, so every host has its own linked entry.
                itemKeys.SetCalcerLiteral(CalcerKeys3.CalcerKeyPrimary, true, this);
                itemKeys.SetCalcerLiteral(CalcerKeys3.CalcerKeySecondary, true, host);
            }
        }
    }

    /// <summary>
    /// Returns the same object as CalcerValue, typed as NamedItem3 instead of object.
    /// </summary>
    internal NamedItem3 GetCalcer()
    {
        return holder.Get();
    }

    internal override object CalcerValue
    {
        get { return holder.Get(); }
    }

    /// <summary>
    /// Computes one transformed point. Parameter misses return false with result left null; the
    /// position lookup also searches the caller's context, and its outcome becomes the return
    /// value.
    /// </summary>
    internal override bool TryGetPoint(ICalcerHost source, ICalcerHost context, out object result, ICalcerHost input)
    {
        ICalcerHost values;
        bool found = true;
        result = null;
        CalcerRecord record = null;
        double angle, first;
        bool norm;
        double weight, fifth;
        Point2D position;
        PlacementTransform transform;
        object output;
        // The component's own output, if present, is exposed under OutputKey; otherwise OutputKey
        // maps to null.
        if (TryGetValue(OutputKey, out output))
        {
            // The dynamic cast converts at run time; a stored value of an unconvertible type
            // throws RuntimeBinderException.
            record = (dynamic)output;
        }
        // Pairs a store holding only InputKey and OutputKey with this component, so parameters can
        // resolve from either one.
        values = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), this);
        object angleValue;
        // Each parameter is read through a new pairing of the caller's source with that store; the
        // first miss ends the method.
        if (!new ValuePair(source, values).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        angle = (dynamic)angleValue;
        object firstValue;
        if (!new ValuePair(source, values).TryGet(FirstKey, out firstValue))
        {
            return false;
        }
        first = (dynamic)firstValue;
        object normValue;
        if (!new ValuePair(source, values).TryGet(NormKey, out normValue))
        {
            return false;
        }
        norm = (dynamic)normValue;
        object offsetValue;
        if (!new ValuePair(source, values).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool offset = (dynamic)offsetValue;
        object weightValue;
        if (!new ValuePair(source, values).TryGet(FourthKey, out weightValue))
        {
            return false;
        }
        weight = (dynamic)weightValue;
        object fifthValue;
        if (!new ValuePair(source, values).TryGet(FifthKey, out fifthValue))
        {
            return false;
        }
        fifth = (dynamic)fifthValue;
        // Unlike the parameters, the position may also come from the caller's context; a miss sets
        // found to false, which is what the method returns.
        ValuePair positionPair = new ValuePair(source, new EmptyDataSource(new ICalcerHost[] { context, values }));
        object positionValue;
        if (!positionPair.TryGet(NamedItem3.PositionKey, out positionValue))
        {
            found = false;
        }
        position = (dynamic)positionValue;
        // All four methods pass the arguments in this same order, with Frame last.
        transform = new PlacementTransform(angle, first, norm, weight, fifth, Frame);
        result = transform.Apply(position);
        return found;
    }

    /// <summary>
    /// Transforms every body set provided by the item and registers each result in the registry.
    /// </summary>
    internal override bool TryAppendPoints(ICalcerHost source, EntityRegistry registry, ICalcerHost input)
    {
        ICalcerHost values;
        CalcerRecord record = null;
        double angle, startY;
        bool norm;
        double fourth, fifth;
        PlacementTransform transform;
        object output;
        if (TryGetValue(OutputKey, out output))
        {
            record = (dynamic)output;
        }
        values = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), this);
        object angleValue;
        if (!new ValuePair(source, values).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        angle = (dynamic)angleValue;
        object startYValue;
        if (!new ValuePair(source, values).TryGet(FirstKey, out startYValue))
        {
            return false;
        }
        startY = (dynamic)startYValue;
        object normValue;
        if (!new ValuePair(source, values).TryGet(NormKey, out normValue))
        {
            return false;
        }
        norm = (dynamic)normValue;
        object reversedValue;
        if (!new ValuePair(source, values).TryGet(OffsetKey, out reversedValue))
        {
            return false;
        }
        bool reversed = (dynamic)reversedValue;
        object fourthValue;
        if (!new ValuePair(source, values).TryGet(FourthKey, out fourthValue))
        {
            return false;
        }
        fourth = (dynamic)fourthValue;
        object fifthValue;
        if (!new ValuePair(source, values).TryGet(FifthKey, out fifthValue))
        {
            return false;
        }
        fifth = (dynamic)fifthValue;
        // Bodies are searched over the store and the raw input, not over the caller's context.
        ValuePair bodiesPair = new ValuePair(source, new EmptyDataSource(new ICalcerHost[] { values, input }));
        object bodiesValue;
        if (!bodiesPair.TryGet(NamedItem3.BodiesKey, out bodiesValue))
        {
            return false;
        }
        IEnumerable<BodySet> bodies = (dynamic)bodiesValue;
        transform = new PlacementTransform(angle, startY, norm, fourth, fifth, Frame);
        // Registration starts only after every lookup has succeeded, so a false return registers
        // nothing; an empty sequence registers nothing and still returns true.
        foreach (BodySet body in bodies)
        {
            registry.Register(transform.Apply(body));
        }
        return true;
    }

    /// <summary>
    /// Appends transformed span records to the caller's list. Here the store's fallback is this
    /// component paired with the input, not this component alone.
    /// </summary>
    internal override bool TryAddRecords(ICalcerHost source, List<ISpanRecord> records, ICalcerHost input)
    {
        new ValuePair(source, new EmptyDataSource(new ICalcerHost[] { this, input }));
        ICalcerHost values;
        CalcerRecord record = null;
        double angle, first;
        bool norm;
        double fourth, fifth;
        PlacementTransform transform;
        object output;
        if (TryGetValue(OutputKey, out output))
        {
            record = (dynamic)output;
        }
        values = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), new ValuePair(this, input));
        object angleValue;
        if (!new ValuePair(source, values).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        angle = (dynamic)angleValue;
        object firstValue;
        if (!new ValuePair(source, values).TryGet(FirstKey, out firstValue))
        {
            return false;
        }
        first = (dynamic)firstValue;
        object normValue;
        if (!new ValuePair(source, values).TryGet(NormKey, out normValue))
        {
            return false;
        }
        norm = (dynamic)normValue;
        object offsetValue;
        if (!new ValuePair(source, values).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool offset = (dynamic)offsetValue;
        object fourthValue;
        if (!new ValuePair(source, values).TryGet(FourthKey, out fourthValue))
        {
            return false;
        }
        fourth = (dynamic)fourthValue;
        object fifthValue;
        if (!new ValuePair(source, values).TryGet(FifthKey, out fifthValue))
        {
            return false;
        }
        fifth = (dynamic)fifthValue;
        object recordsValue;
        if (!new ValuePair(source, values).TryGet(NamedItem3.RecordsKey, out recordsValue))
        {
            return false;
        }
        IEnumerable<ISpanRecord> sourceRecords = (dynamic)recordsValue;
        transform = new PlacementTransform(angle, first, norm, fourth, fifth, Frame);
        // Records are appended after any entries already in the list, which are left in place.
        foreach (ISpanRecord sourceRecord in sourceRecords)
        {
            records.Add(transform.Apply(sourceRecord));
        }
        return true;
    }

    /// <summary>
    /// Transforms beam specs stored under the key the caller chooses, so one component can serve
    /// several spec groups. The fifth value is read from FifthKey, as in the other methods.
    /// </summary>
    internal override bool TryAddGroups(ICalcerHost source, List<IBeamSpec> specs, ICalcerHost input, CalcerKey key)
    {
        ICalcerHost values;
        CalcerRecord record = null;
        double angle, first;
        bool norm;
        double fourth, sweep;
        PlacementTransform transform;
        object output;
        if (TryGetValue(OutputKey, out output))
        {
            record = (dynamic)output;
        }
        values = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), this);
        object angleValue;
        if (!new ValuePair(source, values).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        angle = (dynamic)angleValue;
        object firstValue;
        if (!new ValuePair(source, values).TryGet(FirstKey, out firstValue))
        {
            return false;
        }
        first = (dynamic)firstValue;
        object normValue;
        if (!new ValuePair(source, values).TryGet(NormKey, out normValue))
        {
            return false;
        }
        norm = (dynamic)normValue;
        object offsetValue;
        if (!new ValuePair(source, values).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool offset = (dynamic)offsetValue;
        object fourthValue;
        if (!new ValuePair(source, values).TryGet(FourthKey, out fourthValue))
        {
            return false;
        }
        fourth = (dynamic)fourthValue;
        object sweepValue;
        if (!new ValuePair(source, values).TryGet(FifthKey, out sweepValue))
        {
            return false;
        }
        sweep = (dynamic)sweepValue;
        ValuePair specsPair = new ValuePair(source, values);
        object specsValue;
        if (!specsPair.TryGet(key, out specsValue))
        {
            return false;
        }
        IEnumerable<IBeamSpec> sourceSpecs = (dynamic)specsValue;
        transform = new PlacementTransform(angle, first, norm, fourth, sweep, Frame);
        // A spec sequence that is found but empty adds nothing and still returns true.
        foreach (IBeamSpec spec in sourceSpecs)
        {
            specs.Add(transform.Apply(spec));
        }
        return true;
    }

    /// <summary>
    /// Invokes a public or non-public instance method by name. The target must be non-null because
    /// its runtime type selects the method, and exceptions thrown inside it arrive wrapped in
    /// TargetInvocationException.
    /// </summary>
    private static object InvokeByName(object target, string name, params object[] args)
    {
        return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, target, args);
    }
}
