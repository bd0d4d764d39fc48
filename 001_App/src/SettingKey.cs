/*
 * A serializable named item that stores a Rebar value under ElementMetadata and starts its bar
 * position at the origin. It owns one CalcerKeys2 child, which holds an item-count literal. Its
 * output grid adds a Rebar calc item after the base items.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class SettingKey : NamedItem3
{
    internal static readonly ObjectValueNode ElementMetadata = new ObjectValueNode(typeof(SettingKey), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995064530)), StringDecoder.GetString(994795802), string.Empty, StringDecoder.GetString(994750916), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(Rebar), null, false, false);
    private readonly CalcerList<ICalcerHost> children;
    internal SettingKey(CalcerOwner owner, AnnotationToolCommand command, string name, Rebar rebar) : base(owner, command, null, name, false)
    {
        SetCalcerLiteral(ElementMetadata, true, rebar);
        // The bar position always starts at (0, 0), whatever rebar is given.
        SetCalcerLiteral(NamedItem3.BarPosition, true, new devDept.Geometry.Point2D(0d, 0d));

        CalcerKeys2 keys = new CalcerKeys2(this, GetContext());
        keys.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994833601));
        // The child list holds only the keys object created just above.
        children = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[] { keys });

        new PointListBinding(GetCalcer(NamedItem3.PointList, false), NamedItem3.PointList);
    }

    protected override void CollectOutputItems(Dictionary<object, GridItem> items)
    {
        base.CollectOutputItems(items);
        Add(CreateDefinition());
    }

    internal CalcItem<Rebar> CreateDefinition()
    {
        // The choice list for the item comes from the command's CreateLoopList.
        return CalcItem<Rebar>.GetOrCreate(false, ElementMetadata, ElementMetadata, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Icon, null, false, null);
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        // Callers receive an empty array instead of null, so they can enumerate without a null
        // check.
        if (children == null)
        {
            return new ICalcerHost[0];
        }
        return children;
    }

    /// <summary>
    /// Intentionally empty override; nothing is recalculated here.
    /// </summary>
    internal override void RefreshValues() { }
}
