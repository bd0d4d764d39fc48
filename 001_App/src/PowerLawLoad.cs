/*
 * Spreads a load over the nodes whose height lies above StartStation and at or below EndStation.
 * Each node's share is proportional to its mass times its height above StartStation raised to
 * Exponent. ComputeWeights normalises the shares so that the values over all nodes in the range
 * add up to Coefficient times their total mass, so it must run on the node set before ApplyLoad or
 * AddJacobianTerms. Each enabled flag claims one consecutive entry index: first the three position
 * flags, then the three rotation flags. The index helpers, load methods and output rows all follow
 * that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

internal sealed class PowerLawLoad
{
    internal bool IsPrimary;
    private RegionBuilder2 _regionBuilder;
    internal string Label;
    internal double Coefficient;
    internal double Exponent;
    internal FrameAnalysis EndStation;
    internal FrameAnalysis StartStation;
    internal bool HasLeftPos;
    internal bool HasMidPos;
    internal bool HasRightPos;
    internal bool HasLeftRot;
    internal bool HasMidRot;
    internal bool HasRightRot;
    internal List<int> FlagValues;
    internal List<int> IndexList;
    internal List<int> OrderIndices;
    internal double Spacing;
    private double _weightedSum;
    private double _totalWeight;
    private double _startDistance;
    private double _endDistance;
    /// <summary>
    /// Stays true unless the element is a SensitivityReport, in which case the setting read from
    /// the builder's source decides it.
    /// </summary>
    private bool _resetStart = true;

    internal PowerLawLoad(RegionBuilder2 builder, string label, ElementSchema element, bool isPrimary)
    {
        _regionBuilder = builder;
        Label = label;
        IsPrimary = isPrimary;
        Coefficient = builder.ApplyConversions(element, new ConversionKey[] { ElementSchema.CoefficientKey });
        Exponent = builder.ApplyConversions(element, new ConversionKey[] { ElementSchema.ExponentKey });
        var report = element as SensitivityReport;
        if (report != null)
        {
            _startDistance = builder.ApplyConversions(report.RiskCell.GetHost(), new ConversionKey[] { RangeSchema.StartKey });
            _endDistance = builder.ApplyConversions(report.RiskCell.GetHost(), new ConversionKey[] { RangeSchema.EndKey });
            _resetStart = builder.ApplyConversions(builder.GetSource().GetSettings(), new ConversionKey[] { AxisKind.ResetKey });
        }
        var startIndex = (int)builder.ApplyConversions(element, new ConversionKey[] { RangeSchema.StartKey });
        var endIndex = (int)builder.ApplyConversions(element, new ConversionKey[] { RangeSchema.EndKey });
        HasLeftPos = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.Option1Property });
        HasMidPos = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.Option2Property });
        HasRightPos = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.Option3Property });
        HasLeftRot = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.Option4Property });
        HasMidRot = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.Option5Property });
        HasRightRot = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.Option6Property });
        Spacing = builder.ApplyConversions(element, new ConversionKey[] { ElementFlag.ValueProperty });

        // Records the six flags as 1 or 0, in the same order in which entry indices are assigned.
        FlagValues = new List<int>();
        FlagValues.Add(HasLeftPos ? 1 : 0);
        FlagValues.Add(HasMidPos ? 1 : 0);
        FlagValues.Add(HasRightPos ? 1 : 0);
        FlagValues.Add(HasLeftRot ? 1 : 0);
        FlagValues.Add(HasMidRot ? 1 : 0);
        FlagValues.Add(HasRightRot ? 1 : 0);

        // Indices are clamped into the item list; with 5 items, an end index of 9 becomes 3 and a
        // start index of 9 becomes 4. A set reset flag then forces the start index to 0.
        if (endIndex >= builder.GetItems().Count)
            endIndex = builder.GetItems().Count - 2;
        if (startIndex >= builder.GetItems().Count)
            startIndex = builder.GetItems().Count - 1;
        if (endIndex < 0)
            endIndex = 0;
        if (startIndex < 0)
            startIndex = 0;
        if (_resetStart)
            startIndex = 0;

        // The start index counts from the end of the list: with 5 items and start index 0,
        // EndStation is items[4], while StartStation is taken directly at the end index.
        StartStation = builder.GetItems()[endIndex];
        EndStation = builder.GetItems()[builder.GetItems().Count - startIndex - 1];
    }

    /// <summary>
    /// Given the first index for this load, returns the consecutive indices of its position
    /// entries; for example, with left and right position set and tag 10 the result is [10, 11].
    /// </summary>
    internal int[] GetPosIndices(int tag)
    {
        var returnArray = new List<int>();
        if (HasLeftPos) returnArray.Add(tag++);
        if (HasMidPos) returnArray.Add(tag++);
        if (HasRightPos) returnArray.Add(tag++);
        return returnArray.ToArray();
    }

    /// <summary>
    /// Skips past the position entries before numbering rotation entries, so with two position
    /// flags, mid rotation set and tag 10 the result is [12].
    /// </summary>
    internal int[] GetRotIndices(int tag)
    {
        var returnArray = new List<int>();
        if (HasLeftPos) tag++;
        if (HasMidPos) tag++;
        if (HasRightPos) tag++;
        if (HasLeftRot) returnArray.Add(tag++);
        if (HasMidRot) returnArray.Add(tag++);
        if (HasRightRot) returnArray.Add(tag++);
        return returnArray.ToArray();
    }

    internal void ApplyLoad(Node2 point, ref int iStart)
    {
        // A point outside the range returns here without advancing iStart, whereas
        // AddJacobianTerms always advances it once per enabled flag.
        if (point.Location.GetHeight() > EndStation.Elevation || point.Location.GetHeight() <= StartStation.Elevation)
            return;

        // Example: two in-range nodes of mass 1 at heights 1 and 2 above StartStation, with
        // Exponent 1 and Coefficient 0.5, give _totalWeight 2 and _weightedSum 3. F is then
        // 0.5·2·1/3 ≈ 0.33 and 0.5·2·2/3 ≈ 0.67, which sum to Coefficient times the total mass.
        var F = Coefficient * _totalWeight * point.selfMass * Math.Pow(point.Y - StartStation.Elevation, Exponent) / _weightedSum;

        // Position entries write to slot 0 and rotation entries to slot 1, each at the next index.
        if (HasLeftPos)
        {
            point.ApplyLoad(iStart, 0, F);
            iStart++;
        }
        if (HasMidPos)
        {
            point.ApplyLoad(iStart, 0, F);
            iStart++;
        }
        if (HasRightPos)
        {
            point.ApplyLoad(iStart, 0, F);
            iStart++;
        }
        if (HasLeftRot)
        {
            point.ApplyLoad(iStart, 1, F);
            iStart++;
        }
        if (HasMidRot)
        {
            point.ApplyLoad(iStart, 1, F);
            iStart++;
        }
        if (HasRightRot)
        {
            point.ApplyLoad(iStart, 1, F);
            iStart++;
        }
    }

    internal void AddJacobianTerms(double mass, double X, double Z, Node2 point, ref int iStart, double widthX, double widthZ)
    {
        // Computes the same share as ApplyLoad, but with the passed mass rather than the node's
        // own, and gives zero outside the range instead of skipping the node.
        var x = point.Y <= EndStation.Elevation && point.Y > StartStation.Elevation
            ? Coefficient * _totalWeight * mass * Math.Pow(point.Y - StartStation.Elevation, Exponent) / _weightedSum
            : 0d;

        if (HasLeftPos)
        {
            // Slot 5 gets the share times a lever arm: position entries use the Z offset from the
            // point to Z, and rotation entries use the X offset. The mid entry adds widthZ·Spacing
            // (or widthX·Spacing) and the right entry subtracts it.
            point.ApplyLoad(iStart, 5, -x * (Z - point.Z));
            point.ApplyLoad(iStart, 0, x);
            iStart++;
        }
        if (HasMidPos)
        {
            point.ApplyLoad(iStart, 5, -x * (Z - point.Z + widthZ * Spacing));
            point.ApplyLoad(iStart, 0, x);
            iStart++;
        }
        if (HasRightPos)
        {
            point.ApplyLoad(iStart, 5, -x * (Z - point.Z - widthZ * Spacing));
            point.ApplyLoad(iStart, 0, x);
            iStart++;
        }
        if (HasLeftRot)
        {
            point.ApplyLoad(iStart, 5, x * (X - point.X));
            point.ApplyLoad(iStart, 1, x);
            iStart++;
        }
        if (HasMidRot)
        {
            point.ApplyLoad(iStart, 5, x * (X - point.X + widthX * Spacing));
            point.ApplyLoad(iStart, 1, x);
            iStart++;
        }
        if (HasRightRot)
        {
            point.ApplyLoad(iStart, 5, x * (X - point.X - widthX * Spacing));
            point.ApplyLoad(iStart, 1, x);
            iStart++;
        }
    }

    /// <summary>
    /// Each row reads FX, FY and FZ at index results.Count, taken before the Add, so row k of m
    /// must correspond to the k-th entry added to results.
    /// </summary>
    internal void AddOutputRows(Node2 point, Matrix<double> m, List<ValueTuple<string, string, double, double, double>> results)
    {
        if (HasLeftPos)
        {
            results.Add(new ValueTuple<string, string, double, double, double>(Label, "Fx", point.Load_FX.GetValue(m, results.Count), point.Load_FY.GetValue(m, results.Count), point.Load_FZ.GetValue(m, results.Count)));
        }
        if (HasMidPos)
        {
            results.Add(new ValueTuple<string, string, double, double, double>(Label, "Fx", point.Load_FX.GetValue(m, results.Count), point.Load_FY.GetValue(m, results.Count), point.Load_FZ.GetValue(m, results.Count)));
        }
        if (HasRightPos)
        {
            results.Add(new ValueTuple<string, string, double, double, double>(Label, "Fz", point.Load_FX.GetValue(m, results.Count), point.Load_FY.GetValue(m, results.Count), point.Load_FZ.GetValue(m, results.Count)));
        }
        if (HasLeftRot)
        {
            results.Add(new ValueTuple<string, string, double, double, double>(Label, "F[x]", point.Load_FX.GetValue(m, results.Count), point.Load_FY.GetValue(m, results.Count), point.Load_FZ.GetValue(m, results.Count)));
        }
        if (HasMidRot)
        {
            results.Add(new ValueTuple<string, string, double, double, double>(Label, "F[y]", point.Load_FX.GetValue(m, results.Count), point.Load_FY.GetValue(m, results.Count), point.Load_FZ.GetValue(m, results.Count)));
        }
        if (HasRightRot)
        {
            results.Add(new ValueTuple<string, string, double, double, double>(Label, "F[z]", point.Load_FX.GetValue(m, results.Count), point.Load_FY.GetValue(m, results.Count), point.Load_FZ.GetValue(m, results.Count)));
        }
    }

    /// <summary>
    /// Both sums cover only nodes in the range, tested on Y as in AddJacobianTerms.
    /// </summary>
    internal void ComputeWeights(Node2[] points)
    {
        _totalWeight = points.Where(x => x.Y <= EndStation.Elevation && x.Y > StartStation.Elevation).Sum(x => x.selfMass);
        _weightedSum = points.Where(x => x.Y <= EndStation.Elevation && x.Y > StartStation.Elevation).Sum(x => x.selfMass * Math.Pow(x.Y - StartStation.Elevation, Exponent));
    }
}
