/*
 * ArcCalcer derives a point for a longitudinal rebar element as (centre x, centre y, rounded
 * height), using values read from an ICalcerHost and offsets computed from the element's inner
 * element within a frame. ChildGroupNode is a node whose constructor sets default literals for
 * three calcer keys: a column, a double and a boolean. It registers one view item for each of
 * these keys. Those view items reuse the node's context and CaseTexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class ArcCalcer : ComputedCalcer
{
    /// <summary>
    /// Supplies the inner element whose x, y and width offsets feed the height calculation.
    /// </summary>
    private LongitudinalRebarItem element;

    internal ArcCalcer(ModelContext context, CalcerKey key, LongitudinalRebarItem element)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        this.element = element;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // Cumulative flag: after any lookup fails it stays false, and every later numeric value
        // falls back to 0.0.
        bool ok = true;

        object context;
        // The value read here is not used; the lookup only affects the ok flag.
        if (!host.TryGetValue2(AnnotationToolCommand.KeyNode1, out context))
        {
            ok = false;
        }

        FrameAnalysis frame = null;
        object frameValue;
        if (!host.TryGetValue2(BuildingLevel.FrameKey, out frameValue))
        {
            ok = false;
        }
        else
        {
            frame = (dynamic)frameValue;
        }

        object centerXValue;
        if (!host.TryGetValue2(BuildingLevel.CenterXKey, out centerXValue))
        {
            ok = false;
        }
        // Depends on ok at this point, so centerX becomes 0.0 if any earlier lookup failed, even
        // when this one succeeded.
        double centerX = ok ? (dynamic)centerXValue : 0.0;

        object centerYValue;
        if (!host.TryGetValue2(BuildingLevel.CenterYKey, out centerYValue))
        {
            ok = false;
        }
        double centerY = ok ? (dynamic)centerYValue : 0.0;

        object tagValue;
        if (!host.TryGetValue2(BuildingLevel.TagKey, out tagValue))
        {
            ok = false;
        }

        // Returns before the inner element is asked for offsets, because those calls need a frame.
        if (frame == null)
        {
            result = null;
            return false;
        }

        bool absolute = true;
        double pointX = element.GetInnerElement().ComputeOffsetX(frame, absolute);
        double pointY = element.GetInnerElement().ComputeOffsetY(frame, absolute);
        // In absolute mode the element's width serves as the top level that the height is measured
        // down from.
        double topLevel = element.GetInnerElement().ComputeWidth(frame, absolute);

        object offsetValue;
        if (!host.TryGetValue2(LongitudinalRebarItem.EndOffsetMeta, out offsetValue))
        {
            ok = false;
        }
        double offset = ok ? (dynamic)offsetValue : 0.0;

        object radiusValue;
        if (!host.TryGetValue2(LongitudinalRebarItem.StartOffsetMeta, out radiusValue))
        {
            ok = false;
        }
        double radius = ok ? (dynamic)radiusValue : 0.0;

        // The arc is evaluated only when every lookup succeeded; otherwise the result is null.
        if (ok)
        {
            double distance = Math.Sqrt((pointX - centerX) * (pointX - centerX) + (pointY - centerY) * (pointY - centerY));
            // Inside the radius, the height gains the arc's rise at that distance. For example,
            // with centre (0,0), point (3,4), radius 10, top level 20 and offset 1, distance is 5
            // and rise is 10·sin(acos(0.5)) ≈ 8.66, giving 20 − 10 + 8.66 + 1 ≈ 19.66 before
            // rounding.
            if (distance < radius)
            {
                double angle = Math.Acos(distance / radius);
                double rise = radius * Math.Sin(angle);
                double height = topLevel - radius + rise + offset;
                // Only the height goes through RoundValue; the centre coordinates are returned
                // as read.
                result = (centerX, centerY, AnnotationToolCommand.RoundValue(height));
            }
            else
            {
                // At or beyond the radius there is no rise: with top level 20, radius 10 and
                // offset 1, the height is 11.
                double height = topLevel - radius + offset;
                result = (centerX, centerY, AnnotationToolCommand.RoundValue(height));
            }
        }
        else
        {
            result = null;
        }
        return ok;
    }
}

/// <summary>
/// A node holding three editable values, each keyed by one of the static descriptors below.
/// </summary>
[Serializable]
internal sealed class ChildGroupNode : BaseNode
{
    internal ChildGroupNode(ModelContext context, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts)
        : base(context, command, binder, hosts)
    {
        // Defaults are the command's first column (null if Columns is empty), 99.0 for the value
        // and false for the flag.
        SetCalcerLiteral(StartDescriptor, false, command.Columns.FirstOrDefault<LoadCaseElement>());
        SetCalcerLiteral(ValueDescriptor, false, 99.0);
        SetCalcerLiteral(EnabledDescriptor, false, false);
    }

    internal static readonly CalcerKey StartDescriptor = new CalcerKey(
        typeof(ChildGroupNode),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994602424)), StringDecoder.GetString(994640204), string.Empty, StringDecoder.GetString(994640217), null),
        typeof(ColumnElementBase), null, false, false);

    internal static readonly TypedValueNode ValueDescriptor = new TypedValueNode(
        typeof(ChildGroupNode),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994602093)), StringDecoder.GetString(994601518), StringDecoder.GetString(994614183), StringDecoder.GetString(994640217), null),
        AnnotationToolCommand.Standard2, null, null);

    internal static readonly CalcerKey EnabledDescriptor = new CalcerKey(
        typeof(ChildGroupNode),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994601990)), StringDecoder.GetString(994601706), string.Empty, StringDecoder.GetString(994601714), null),
        typeof(bool), null, false, false);

    /// <summary>
    /// Factory that creates a node with no extra hosts.
    /// </summary>
    internal static BaseNode Create(ModelContext context, AnnotationToolCommand command, BinderBase binder)
    {
        return new ChildGroupNode(context, command, binder);
    }

    /// <summary>
    /// Adds the items for the start column, the numeric value and the flag, in that order.
    /// </summary>
    protected override void RegisterLayers(Dictionary<object, IViewItem> layers)
    {
        AddItem(BuildStartLayer());
        AddItem(BuildValueLayer());
        AddItem(BuildEnabledLayer());
    }

    internal CalcItem<ColumnElementBase> BuildStartLayer()
    {
        // The selectable entries come from the command's CreateRepeatList.
        return CalcItem<ColumnElementBase>.GetOrCreate(false, StartDescriptor, StartDescriptor, this, false, true, GetCommand().CreateRepeatList(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildValueLayer()
    {
        return DoublePropertyItem.GetOrCreate(ValueDescriptor, ValueDescriptor, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);
    }

    internal AlignmentProperty BuildEnabledLayer()
    {
        return AlignmentProperty.GetOrCreate(EnabledDescriptor, EnabledDescriptor, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
}
