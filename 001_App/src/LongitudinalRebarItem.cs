/*
 * A serializable rebar element that keeps a start and an end offset as calcer literals and wraps
 * one RebarDetail built from its constructor arguments. That detail is returned both as the inner
 * element and as the only child. Its grid items are merged into this element's property grid after
 * the two offset properties. The static TypedValueNode descriptors key the offset literals and
 * back the property items built for them.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class LongitudinalRebarItem : RebarElementBase
{
    private readonly RebarDetail detail;
    internal LongitudinalRebarItem(CalcerOwner owner, AnnotationToolCommand command, string name, double startOffset, double endOffset, double firstValue, double secondValue, BuildingLevel level, int count, params ICalcerHost[] hosts) : base(owner, command, name)
    {
        // The offsets are stored before the detail is built; neither the hosts array nor the name
        // is passed on to the detail.
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994613756));
        SetCalcerLiteral(EndOffsetMeta, false, endOffset);
        SetCalcerLiteral(StartOffsetMeta, false, startOffset);

        detail = new RebarDetail(this, GetCommand(), null, firstValue, secondValue, level, count, false, true, false, null, false, false, 0d);

        // Constructed with this element's ArcKey calcer, the key itself and this element; no
        // reference to the instance is kept.
        new ArcCalcer(GetCalcer(RebarElementBase.ArcKey, false), RebarElementBase.ArcKey, this);
    }

    /// <summary>
    /// Static initializers run before any instance constructor, so the constructor can use these
    /// descriptors even though they are declared after it.
    /// </summary>
    internal static readonly TypedValueNode EndOffsetMeta = new TypedValueNode(typeof(LongitudinalRebarItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994613637)), StringDecoder.GetString(994765350), StringDecoder.GetString(994612388), StringDecoder.GetString(994613756), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode StartOffsetMeta = new TypedValueNode(typeof(LongitudinalRebarItem), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994613694)), StringDecoder.GetString(994811214), StringDecoder.GetString(994613108), StringDecoder.GetString(994613756), default(ValueTuple<bool, byte, byte, byte, byte>?)), AnnotationToolCommand.Standard3, null, null);

    internal RebarDetail GetInnerElement()
    {
        return detail;
    }

    internal override IEnumerable<object> GetChildren()
    {
        // A fresh one-element array is returned on each call, holding the same detail instance.
        return new RebarDetail[] { detail };
    }

    /// <summary>
    /// Order in the grid: base items, end offset, start offset, then each detail item.
    /// </summary>
    protected override void PopulateContents(Dictionary<object, GridItem> items)
    {
        base.PopulateContents(items);
        Add(BuildEndOffsetProperty());
        Add(BuildStartOffsetProperty());
        foreach (GridItem item in detail.BuildDetailItems())
        {
            // Bindable detail items are wrapped in a NamedColumn with two fixed captions; all
            // other items are added unchanged.
            var bindable = item as BindableBase;
            if (bindable != null)
            {
                Add(new NamedColumn(StringDecoder.GetString(994829646), StringDecoder.GetString(994613054), bindable));
            }
            else
            {
                Add(item);
            }
        }
    }

    internal DoublePropertyItem BuildEndOffsetProperty()
    {
        // The same descriptor is passed as both of the first two arguments.
        return DoublePropertyItem.GetOrCreate(EndOffsetMeta, EndOffsetMeta, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Icon, null, false, null);
    }

    internal DoublePropertyItem BuildStartOffsetProperty()
    {
        return DoublePropertyItem.GetOrCreate(StartOffsetMeta, StartOffsetMeta, this, false, true, ColumnMode.Stretch, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Icon, null, false, null);
    }
}
