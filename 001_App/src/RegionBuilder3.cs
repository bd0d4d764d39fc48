/*
 * Builds planar regions from point-valued inputs and sums numeric sources for a calculation graph.
 * RegionBuilder3 registers its inputs when constructed. On evaluation it resolves a bar position
 * for each input, joins the outer values into one path and each group into a further path, and
 * wraps them in a single region tagged with the operator read through its selector key.
 * SumAggregator adds the evaluated values of its sources and stops at the first one that fails.
 */
using System;
using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class ParameterizedNode : CalcItemBase
{
    internal ParameterizedNode(NodeCollection<CalcItemBase> owner, AnnotationToolCommand command, string name, params ICalcerHost[] inputs) : base(owner, command, name, inputs)
    {
    }

    protected override void Populate(Dictionary<object, PropertyEntry> items)
    {
        base.Populate(items);
    }
}

[Serializable]
internal sealed class RegionBuilder3 : RegionCalcerBase
{
    protected readonly IEnumerable<ICalcerHost> Values;
    protected readonly IEnumerable<IEnumerable<ICalcerHost>> ValueGroups;
    protected readonly CalcerKey Selector;

    /// <summary>
    /// Every input, both the outer values and each group's members, goes through DoAddValue before
    /// the sequences are stored. TryEvaluate later walks the same sequences again, so each is
    /// enumerated twice.
    /// </summary>
    internal RegionBuilder3(CalcerContext context, CalcerKey key, IEnumerable<ICalcerHost> values, IEnumerable<IEnumerable<ICalcerHost>> valueGroups, CalcerKey selector) : base(context, key, false, StringDecoder.GetString(994725065))
    {
        foreach (ICalcerHost value in values)
        {
            DoAddValue(value);
        }
        foreach (IEnumerable<ICalcerHost> group in valueGroups)
        {
            foreach (ICalcerHost value in group)
            {
                DoAddValue(value);
            }
        }
        Values = values;
        ValueGroups = valueGroups;
        Selector = selector;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // When the host is a ValuePair, its first part stays the outer side of every lookup and
        // its second part is paired with each input. Otherwise the host itself is paired with the
        // input.
        ICalcerHost first = null;
        ICalcerHost second = null;
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            first = pair.First();
            second = pair.Second();
        }

        bool success = true;

        CalcerRecord record = null;
        dynamic output;
        // The output record is only used further down, to check whether the node is disabled.
        if (host.TryGetValue2(CalcerKeys.OutputKey, out output))
        {
            record = output;
        }

        List<ICurve> curves = new List<ICurve>();

        List<Point2D> outerPoints = new List<Point2D>();
        foreach (ICalcerHost value in Values)
        {
            ICalcerHost source;
            if (first == null)
            {
                source = new EmptyDataSource(new ICalcerHost[] { host, value });
            }
            else
            {
                source = new ValuePair(first, new EmptyDataSource(new ICalcerHost[] { second, value }));
            }

            object point;
            // A failed lookup marks the whole result unsuccessful, but evaluation goes on and the
            // point is still added. The 'as Point2D' conversion yields null for anything that is
            // not a Point2D.
            if (!source.TryGetValue2(NamedItem3.BarPosition, out point))
            {
                success = false;
            }
            outerPoints.Add(point as Point2D);
        }
        // The outer values form the first curve, and each group appends one more, so curve order
        // follows Values and then ValueGroups.
        curves.Add(new LinearPath(Plane.XY, outerPoints.ToArray()));

        foreach (ICalcerHost[] group in ValueGroups)
        {
            List<Point2D> innerPoints = new List<Point2D>();
            foreach (ICalcerHost value in group)
            {
                ICalcerHost source;
                if (first == null)
                {
                    source = new EmptyDataSource(new ICalcerHost[] { host, value });
                }
                else
                {
                    source = new ValuePair(first, new EmptyDataSource(new ICalcerHost[] { second, value }));
                }

                object point;
                if (!source.TryGetValue2(NamedItem3.BarPosition, out point))
                {
                    success = false;
                }
                innerPoints.Add(point as Point2D);
            }
            curves.Add(new LinearPath(Plane.XY, innerPoints.ToArray()));
        }

        dynamic selection;
        if (!host.TryGetValue2(Selector, out selection))
        {
            success = false;
        }
        OperatorKind operatorKind = selection;
        // A disabled output record clears the operator, so the region is built with no operator
        // kind.
        if (record != null && record.Flag == NodeFlag.Disabled)
        {
            operatorKind = null;
        }

        // All curves go into one Region. The result is an array holding exactly one
        // RegionCollection, and it is returned even when success is false.
        RegionCollection regions = new RegionCollection(operatorKind, new Region[] { new Region(curves) });
        result = new BodySet[] { regions };
        return success;
    }
}

[Serializable]
internal sealed class SumAggregator : AggregatorBase
{
    internal SumAggregator(CalcerContext context, CalcerKey key, params IValueSource[] sources) : base(context, key, sources)
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // With no sources the loop does not run, and the result is 0.0 with true.
        double sum = 0d;
        foreach (IValueSource source in Sources)
        {
            dynamic value;
            if (source.TryEvaluate(host, out value))
            {
                sum += value;
            }
            else
            {
                // Any failing source stops the loop and discards the partial sum. For example,
                // sources yielding 2 and 3.5 give 5.5 and true, but if the second fails the result
                // is the integer 0 and false.
                result = 0;
                return false;
            }
        }
        result = sum;
        return true;
    }
}
