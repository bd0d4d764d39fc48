/*
 * Builds a PlacementTransform from up to four reference points and six settings read by key, then
 * applies it to a point, to bodies, to result entries or to beam specs. TryCompute,
 * TryAppendElements, TryAppendResults and TryAppendSegments each follow the same order. They read
 * an optional record, wrap the input and record in a scope, and read angle, first value,
 * normalize, offset, fourth and fifth values. They then resolve the reference points, build the
 * transform and apply it. The constructor gives each source of the item a key set linking it to
 * this calcer. The dynamic call sites it uses are cached statically and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class SegmentCalcer : CalcerBase
{
    /// <summary>
    /// Wraps the item passed to the constructor; GetContext and ContextObject both read the item
    /// back from here.
    /// </summary>
    private readonly CalcerHolder<NamedItem3> holder;
    /// <summary>
    /// The first and second hosts resolve their points paired with the scope, while the third and
    /// fourth resolve theirs paired with the caller's input. The second and fourth may be null,
    /// which passes a null point to the transform.
    /// </summary>
    private readonly ICalcerHost firstElement;
    private readonly ICalcerHost secondElement;
    private readonly ICalcerHost thirdElement;
    private readonly ICalcerHost fourthElement;
    /// <summary>
    /// Holds only the third and fourth hosts, in that order, with this calcer as owner.
    /// </summary>
    private readonly CalcerList<ICalcerHost> cornerHosts;

    internal SegmentCalcer(int index, CalcerOwner owner, CalcerKeys3 keys, CalcerOptions options, NamedItem3 item,
        ICalcerHost first, ICalcerHost second, ICalcerHost third, ICalcerHost fourth,
        double firstValue, double secondValue, bool flag, double thirdValue, CalcerRecord record)
        : base(index, owner, keys, options, firstValue, secondValue, flag, 0d, 0d, item, thirdValue, record)
    {
        // The holder is created before SetItem so the item has a container to be stored in.
        holder = new CalcerHolder<NamedItem3>(this, GetScope(), false, true);
        holder.SetItem(item);
        firstElement = first;
        secondElement = second;
        thirdElement = third;
        fourthElement = fourth;
        cornerHosts = new CalcerList<ICalcerHost>((CalcerOwner)this, false, new ICalcerHost[] { third, fourth });

        // A null or empty source sequence is initialized on the item itself, so the loop below
        // iterates whatever InitSources produced. GetSources is called again rather than reused.
        if (item.GetSources() == null || !item.GetSources().Any())
        {
            item.InitSources();
        }

        // Guards the case where sources are still null after initialization; then no source
        // receives a key set.
        if (item.GetSources() != null)
        {
            foreach (ICalcerHost source in item.GetSources())
            {
                // The count lookup's success is ignored, so the label is built from whatever value
                // comes back; a source without a count gives an empty count text.
                object count;
                source.TryGetValue2(CalcerKeys2.ItemCountKey, out count);
                // Each source gets its own key set built from Corners and this calcer's scope. It
                // is filled with the label, then linked to this calcer and the source.
                CalcerKeys2 sourceKeys = new CalcerKeys2(Corners, GetScope());

                // The call site is created on first use and kept in a static field, so later
                // constructions of any SegmentCalcer reuse the existing binding.
                if (LiteralCalcCache.InvokeDiscardSite == null)
                {
                    // Binds a member invocation on the key set whose result is discarded. The
                    // third argument is marked constant, matching the literal true passed when the
                    // site is invoked.
                    LiteralCalcCache.InvokeDiscardSite = CallSite<Action<CallSite, CalcerKeys2, CalcerKey, bool, object>>.Create(
                        Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995053528), null, typeof(SegmentCalcer),
                            new[]
                            {
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                            }));
                }

                string prefix = GetName() + StringDecoder.GetString(994834334);

                if (LiteralCalcCache.ToObjectSite == null)
                {
                    // Binds a one-argument member call on the count value; its object result is
                    // appended to the name prefix to form the label.
                    LiteralCalcCache.ToObjectSite = CallSite<Func<CallSite, object, object>>.Create(
                        Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994787525), null, typeof(SegmentCalcer),
                            new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                }

                // A missing count is replaced by the empty string before the call, so the bound
                // member never receives null.
                object countText = LiteralCalcCache.ToObjectSite.Target(LiteralCalcCache.ToObjectSite, count ?? string.Empty);
                // The dynamic operand makes the concatenation resolve at run time, so the label's
                // type follows whatever countText holds.
                object label = prefix + (dynamic)countText;
                // Stores the label on this source's key set under the item count key, with the
                // constant true flag.
                LiteralCalcCache.InvokeDiscardSite.Target(LiteralCalcCache.InvokeDiscardSite, sourceKeys, CalcerKeys2.ItemCountKey, true, label);

                // Links the key set back to both ends: this calcer as the primary literal, the
                // current source as the secondary.
                sourceKeys.SetCalcerLiteral(CalcerKeys3.CalcerKeyPrimary, true, this);
                sourceKeys.SetCalcerLiteral(CalcerKeys3.CalcerKeySecondary, true, source);
            }
        }
    }

    /// <summary>
    /// Adds nothing of its own, so the map holds exactly what the base fills in.
    /// </summary>
    protected override void FillDataMap(Dictionary<object, CalcerDatum> map)
    {
        base.FillDataMap(map);
    }

    internal NamedItem3 GetContext()
    {
        return holder.GetItem();
    }

    internal override object ContextObject
    {
        get { return holder.GetItem(); }
    }

    internal ICalcerHost FirstElement()
    {
        return firstElement;
    }

    internal ICalcerHost SecondElement()
    {
        return secondElement;
    }

    internal ICalcerHost ThirdElement()
    {
        return thirdElement;
    }

    internal ICalcerHost FourthElement()
    {
        return fourthElement;
    }

    /// <summary>
    /// Angle, first value, normalize and offset are required, and failing any of them returns false
    /// with result still null. The remaining lookups only clear succeeded, while the transform is
    /// still built and applied. Result can therefore be set while false is returned.
    /// </summary>
    internal override bool TryCompute(ICalcerHost host, ICalcerHost pointSource, out object result, ICalcerHost input)
    {
        bool succeeded = true;
        result = null;
        Point2D secondPoint = null;
        Point2D fourthPoint = null;
        CalcerRecord record = null;

        object recordValue;
        // Without a record under OutputKey, record stays null and the scope stores null under that
        // key.
        if (TryGetInput(OutputKey, out recordValue))
        {
            record = (dynamic)recordValue;
        }

        // Pairs a key store holding the caller's input and the record with this calcer. Every
        // setting below is looked up through the host paired with this scope.
        ICalcerHost scope = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), this);

        object angleValue;
        if (!new ValuePair(host, scope).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        // The dynamic conversion throws at run time when the value cannot become a double, rather
        // than returning false.
        double angle = (dynamic)angleValue;

        object firstValueObject;
        if (!new ValuePair(host, scope).TryGet(FirstKey, out firstValueObject))
        {
            return false;
        }
        double firstValue = (dynamic)firstValueObject;

        object normalizeValue;
        if (!new ValuePair(host, scope).TryGet(NormKey, out normalizeValue))
        {
            return false;
        }
        bool normalize = (dynamic)normalizeValue;

        object offsetValue;
        if (!new ValuePair(host, scope).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool useOffset = (dynamic)offsetValue;

        object fourthValueObject;
        if (!new ValuePair(host, scope).TryGet(FourthKey, out fourthValueObject))
        {
            succeeded = false;
        }
        // The null guard turns a missing value into 0 instead of failing the conversion. For
        // example, an absent fourth value gives fourthValue 0 and succeeded false, yet the
        // transform still uses 0.
        double fourthValue = fourthValueObject == null ? default(double) : (double)(dynamic)fourthValueObject;

        object fifthValueObject;
        if (!new ValuePair(host, scope).TryGet(FifthKey, out fifthValueObject))
        {
            succeeded = false;
        }
        double fifthValue = fifthValueObject == null ? default(double) : (double)(dynamic)fifthValueObject;

        object pointValue;
        // The point to transform lists pointSource before the scope, so pointSource is consulted
        // first for PointKey.
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { pointSource, scope })).TryGet(NamedItem3.PointKey, out pointValue))
        {
            succeeded = false;
        }
        // A null value converts to a null Point2D and is handed to Apply unchanged.
        Point2D point = (dynamic)pointValue;

        object firstPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FirstElement(), scope })).TryGet(NamedItem3.PointKey, out firstPointValue))
        {
            succeeded = false;
        }
        Point2D firstPoint = (dynamic)firstPointValue;

        // The second element is optional; when it is absent, secondPoint stays null and the
        // transform receives null.
        if (SecondElement() != null)
        {
            object secondPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { SecondElement(), scope })).TryGet(NamedItem3.PointKey, out secondPointValue))
            {
                succeeded = false;
            }
            secondPoint = (dynamic)secondPointValue;
        }

        object thirdPointValue;
        // Unlike the first two points, the third lists the caller's input after its element
        // instead of the scope.
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { ThirdElement(), input })).TryGet(NamedItem3.PointKey, out thirdPointValue))
        {
            succeeded = false;
        }
        Point2D thirdPoint = (dynamic)thirdPointValue;

        if (FourthElement() != null)
        {
            object fourthPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FourthElement(), input })).TryGet(NamedItem3.PointKey, out fourthPointValue))
            {
                succeeded = false;
            }
            fourthPoint = (dynamic)fourthPointValue;
        }

        // All ten gathered values plus the base Precision feed one transform, which is applied to
        // the single point.
        PlacementTransform transform = new PlacementTransform(firstPoint, secondPoint, thirdPoint, fourthPoint, angle, firstValue, normalize, useOffset, fourthValue, fifthValue, Precision);
        result = transform.Apply(point);
        return succeeded;
    }

    /// <summary>
    /// Every lookup here is mandatory, and any failure returns false before the loop. The registry
    /// is therefore either left untouched or given one transformed body per source body.
    /// </summary>
    internal override bool TryAppendElements(ICalcerHost host, EntityRegistry registry, ICalcerHost input)
    {
        Point2D secondPoint = null;
        Point2D fourthPoint = null;
        CalcerRecord record = null;

        object recordValue;
        if (TryGetInput(OutputKey, out recordValue))
        {
            record = (dynamic)recordValue;
        }

        ICalcerHost scope = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), this);

        object angleValue;
        if (!new ValuePair(host, scope).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        double angle = (dynamic)angleValue;

        object firstValueObject;
        if (!new ValuePair(host, scope).TryGet(FirstKey, out firstValueObject))
        {
            return false;
        }
        double firstValue = (dynamic)firstValueObject;

        object normalizeValue;
        if (!new ValuePair(host, scope).TryGet(NormKey, out normalizeValue))
        {
            return false;
        }
        bool normalize = (dynamic)normalizeValue;

        object offsetValue;
        if (!new ValuePair(host, scope).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool useOffset = (dynamic)offsetValue;

        object fourthValueObject;
        if (!new ValuePair(host, scope).TryGet(FourthKey, out fourthValueObject))
        {
            return false;
        }
        // There is no null guard here, unlike TryCompute, so a null fourth value fails the
        // conversion to double.
        double fourthValue = (dynamic)fourthValueObject;

        object fifthValueObject;
        if (!new ValuePair(host, scope).TryGet(FifthKey, out fifthValueObject))
        {
            return false;
        }
        double fifthValue = (dynamic)fifthValueObject;

        object firstPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FirstElement(), scope })).TryGet(NamedItem3.PointKey, out firstPointValue))
        {
            return false;
        }
        Point2D firstPoint = (dynamic)firstPointValue;

        if (SecondElement() != null)
        {
            object secondPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { SecondElement(), scope })).TryGet(NamedItem3.PointKey, out secondPointValue))
            {
                return false;
            }
            secondPoint = (dynamic)secondPointValue;
        }

        object thirdPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { ThirdElement(), input })).TryGet(NamedItem3.PointKey, out thirdPointValue))
        {
            return false;
        }
        Point2D thirdPoint = (dynamic)thirdPointValue;

        if (FourthElement() != null)
        {
            object fourthPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FourthElement(), input })).TryGet(NamedItem3.PointKey, out fourthPointValue))
            {
                return false;
            }
            fourthPoint = (dynamic)fourthPointValue;
        }

        object elementsValue;
        // Bodies are read with the scope listed before the input.
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { scope, input })).TryGet(NamedItem3.ElementsKey, out elementsValue))
        {
            return false;
        }
        IEnumerable<BodySet> bodies = (dynamic)elementsValue;

        PlacementTransform transform = new PlacementTransform(firstPoint, secondPoint, thirdPoint, fourthPoint, angle, firstValue, normalize, useOffset, fourthValue, fifthValue, Precision);
        // Each source body is transformed and registered in enumeration order; an empty sequence
        // registers nothing and still returns true.
        foreach (BodySet body in bodies)
        {
            registry.Register(transform.Apply(body));
        }
        return true;
    }

    /// <summary>
    /// Follows the TryAppendElements sequence: any failed lookup returns false before results is
    /// touched, otherwise one transformed entry per source entry is appended.
    /// </summary>
    internal override bool TryAppendResults(ICalcerHost host, List<ResultEntry> results, ICalcerHost input)
    {
        Point2D secondPoint = null;
        Point2D fourthPoint = null;
        CalcerRecord record = null;

        object recordValue;
        if (TryGetInput(OutputKey, out recordValue))
        {
            record = (dynamic)recordValue;
        }

        // Here the key store is paired with this calcer and the input together, so a setting can
        // also come from the input as well as from this calcer.
        ICalcerHost scope = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), new ValuePair(this, input));

        object angleValue;
        if (!new ValuePair(host, scope).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        double angle = (dynamic)angleValue;

        object firstValueObject;
        if (!new ValuePair(host, scope).TryGet(FirstKey, out firstValueObject))
        {
            return false;
        }
        double firstValue = (dynamic)firstValueObject;

        object normalizeValue;
        if (!new ValuePair(host, scope).TryGet(NormKey, out normalizeValue))
        {
            return false;
        }
        bool normalize = (dynamic)normalizeValue;

        object offsetValue;
        if (!new ValuePair(host, scope).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool useOffset = (dynamic)offsetValue;

        object fourthValueObject;
        if (!new ValuePair(host, scope).TryGet(FourthKey, out fourthValueObject))
        {
            return false;
        }
        double fourthValue = (dynamic)fourthValueObject;

        object fifthValueObject;
        if (!new ValuePair(host, scope).TryGet(FifthKey, out fifthValueObject))
        {
            return false;
        }
        double fifthValue = (dynamic)fifthValueObject;

        object firstPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FirstElement(), scope })).TryGet(NamedItem3.PointKey, out firstPointValue))
        {
            return false;
        }
        Point2D firstPoint = (dynamic)firstPointValue;

        if (SecondElement() != null)
        {
            object secondPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { SecondElement(), scope })).TryGet(NamedItem3.PointKey, out secondPointValue))
            {
                return false;
            }
            secondPoint = (dynamic)secondPointValue;
        }

        object thirdPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { ThirdElement(), input })).TryGet(NamedItem3.PointKey, out thirdPointValue))
        {
            return false;
        }
        Point2D thirdPoint = (dynamic)thirdPointValue;

        if (FourthElement() != null)
        {
            object fourthPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FourthElement(), input })).TryGet(NamedItem3.PointKey, out fourthPointValue))
            {
                return false;
            }
            fourthPoint = (dynamic)fourthPointValue;
        }

        object resultsValue;
        // Result entries are read from the host paired only with this calcer, not with the scope,
        // so the input and record do not supply them.
        if (!new ValuePair(host, this).TryGet(NamedItem3.ResultsKey, out resultsValue))
        {
            return false;
        }
        IEnumerable<ResultEntry> entries = (dynamic)resultsValue;

        PlacementTransform transform = new PlacementTransform(firstPoint, secondPoint, thirdPoint, fourthPoint, angle, firstValue, normalize, useOffset, fourthValue, fifthValue, Precision);
        foreach (ResultEntry entry in entries)
        {
            // Appends to the caller's list without clearing it, so entries from earlier calls stay
            // in front.
            results.Add(transform.Apply(entry));
        }
        return true;
    }

    /// <summary>
    /// The key parameter selects which beam-spec collection is read from the scope. Each spec is
    /// appended transformed, and nothing is appended if any lookup fails.
    /// </summary>
    internal override bool TryAppendSegments(ICalcerHost host, List<IBeamSpec> segments, ICalcerHost input, CalcerKey key)
    {
        Point2D secondPoint = null;
        Point2D fourthPoint = null;
        CalcerRecord record = null;

        object recordValue;
        if (TryGetInput(OutputKey, out recordValue))
        {
            record = (dynamic)recordValue;
        }

        ICalcerHost scope = new ValuePair(new KeyedValueStore(new (CalcerKey, object)[] { (InputKey, input), (OutputKey, record) }), this);

        object angleValue;
        if (!new ValuePair(host, scope).TryGet(AngleKey, out angleValue))
        {
            return false;
        }
        double angle = (dynamic)angleValue;

        object firstValueObject;
        if (!new ValuePair(host, scope).TryGet(FirstKey, out firstValueObject))
        {
            return false;
        }
        double firstValue = (dynamic)firstValueObject;

        object normalizeValue;
        if (!new ValuePair(host, scope).TryGet(NormKey, out normalizeValue))
        {
            return false;
        }
        bool normalize = (dynamic)normalizeValue;

        object offsetValue;
        if (!new ValuePair(host, scope).TryGet(OffsetKey, out offsetValue))
        {
            return false;
        }
        bool useOffset = (dynamic)offsetValue;

        object fourthValueObject;
        if (!new ValuePair(host, scope).TryGet(FourthKey, out fourthValueObject))
        {
            return false;
        }
        double fourthValue = (dynamic)fourthValueObject;

        object fifthValueObject;
        if (!new ValuePair(host, scope).TryGet(FifthKey, out fifthValueObject))
        {
            return false;
        }
        double fifthValue = (dynamic)fifthValueObject;

        object firstPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FirstElement(), scope })).TryGet(NamedItem3.PointKey, out firstPointValue))
        {
            return false;
        }
        Point2D firstPoint = (dynamic)firstPointValue;

        if (SecondElement() != null)
        {
            object secondPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { SecondElement(), scope })).TryGet(NamedItem3.PointKey, out secondPointValue))
            {
                return false;
            }
            secondPoint = (dynamic)secondPointValue;
        }

        object thirdPointValue;
        if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { ThirdElement(), input })).TryGet(NamedItem3.PointKey, out thirdPointValue))
        {
            return false;
        }
        Point2D thirdPoint = (dynamic)thirdPointValue;

        if (FourthElement() != null)
        {
            object fourthPointValue;
            if (!new ValuePair(host, new EmptyDataSource(new ICalcerHost[] { FourthElement(), input })).TryGet(NamedItem3.PointKey, out fourthPointValue))
            {
                return false;
            }
            fourthPoint = (dynamic)fourthPointValue;
        }

        object segmentsValue;
        // Unlike the other settings, this key comes from the caller rather than from this calcer.
        if (!new ValuePair(host, scope).TryGet(key, out segmentsValue))
        {
            return false;
        }
        IEnumerable<IBeamSpec> sourceSegments = (dynamic)segmentsValue;

        PlacementTransform transform = new PlacementTransform(firstPoint, secondPoint, thirdPoint, fourthPoint, angle, firstValue, normalize, useOffset, fourthValue, fifthValue, Precision);
        foreach (IBeamSpec segment in sourceSegments)
        {
            segments.Add(transform.Apply(segment));
        }
        return true;
    }

    /// <summary>
    /// Holds the lazily created call sites for the constructor's two dynamic operations. Being
    /// static, each is bound once and shared by every instance.
    /// </summary>
    private static class LiteralCalcCache
    {
        public static CallSite<Func<CallSite, object, object>> ToObjectSite;
        public static CallSite<Action<CallSite, CalcerKeys2, CalcerKey, bool, object>> InvokeDiscardSite;
    }
}
