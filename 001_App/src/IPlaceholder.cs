/*
 * Defines an abstract scene object whose constructor seeds a fixed set of calculated properties
 * with literal defaults under the static keys declared below. MergeFrom pushes this object's
 * settings onto another scene object, copying a calculation reference when one is set and
 * otherwise the literal value. CollectState runs the base collection first and then registers one
 * editor descriptor per property through the factory methods. Each factory binds a key to this
 * object, its context and a list of choices from the tool command.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable()]
internal abstract partial class IPlaceholder : SceneObject
{
    /// <summary>
    /// Builds on the owning element b: the base receives b's owned elements, flags e and r, context
    /// i and a single host taken from b's tool command. Every literal is then set, so a new
    /// instance starts with handler m as its name, a manual profile source, no design results,
    /// argument set p, and both bounds at 100.0.
    /// </summary>
    internal IPlaceholder(BuildingElement b, bool e, CalcerContext i, RequestHandlerBase m, ArgSet p, bool r = false)
    : base(b.GetOwnedElements(), e, b, i, true, false, r, new ICalcerHost[] { b.GetToolCommand().GetDefaultHost() })
    {
        // Set Literal Value
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994631030));
        // Set Literal Value
        SetCalcerLiteral(NameField, false, m);
        // Set Literal Value
        SetCalcerLiteral(ValueField, false, new ProfileSourceType(ProfileSourceKind.Manual));
        // Set Literal Value
        SetCalcerLiteral(EntityRelation.RawDesignResults, false, new ChildRef[] { });
        // Set Literal Value
        SetCalcerLiteral(ItemsField, false, p);
        // Set Literal Value
        SetCalcerLiteral(MinBoundField, false, 100.0);
        // Set Literal Value
        SetCalcerLiteral(MaxBoundField, false, 100.0);
    }

    /// <summary>
    /// Static keys shared by all instances tie each property to this type, a descriptor and the
    /// value type stored under it; the constructor, MergeFrom and the descriptor factories all read
    /// and write through them.
    /// </summary>
    internal static readonly PropertyKey NameField = new PropertyKey(typeof(IPlaceholder), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994630937)), StringDecoder.GetString(994766837), StringDecoder.GetString(994630962), StringDecoder.GetString(994631030), default(System.Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), typeof(RequestHandlerBase), null, false, false);
    internal static readonly PropertyKey ValueField = new PropertyKey(typeof(IPlaceholder), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994631123)), StringDecoder.GetString(994768778), StringDecoder.GetString(994768457), StringDecoder.GetString(994631030), default(System.Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), typeof(ProfileSourceType), null, false, false);
    internal static readonly PropertyKey ItemsField = new PropertyKey(typeof(IPlaceholder), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994631044)), StringDecoder.GetString(994763993), StringDecoder.GetString(994739800), StringDecoder.GetString(994644596), default(System.Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), typeof(ArgSet), null, false, false);
    /// <summary>
    /// The two bound nodes take Standard3 from AnnotationToolCommand where the other keys take a
    /// value type, and both start at 100.0 in the constructor.
    /// </summary>
    internal static readonly TypedValueNode MinBoundField = new TypedValueNode(typeof(IPlaceholder), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994631097)), StringDecoder.GetString(994630738), StringDecoder.GetString(994630783), StringDecoder.GetString(994631030), default(System.Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode MaxBoundField = new TypedValueNode(typeof(IPlaceholder), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994630698)), StringDecoder.GetString(994630879), StringDecoder.GetString(994630888), StringDecoder.GetString(994631030), default(System.Nullable<ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard3, null, null);

    public override string ToString()
    {
        // Subtracting int.MinValue shifts the id by 2^31 with wrap-around in an unchecked context,
        // so int.MinValue prints as 0 and int.MinValue + 5 prints as 5.
        return StringDecoder.GetString(994630807) + (EncodedId - int.MinValue).ToString() + StringDecoder.GetString(994836406);
    }

    /// <summary>
    /// Copies state from this object into b, not the other way round. A null target is ignored, and
    /// a target that is not an IPlaceholder only receives the base class's copy.
    /// </summary>
    internal override void MergeFrom(SceneObject b)
    {
        if (b == null)
            return;

        base.MergeFrom(b);

        if (!(b is IPlaceholder))
            return;

        // For the raw flag, the items and both bounds, a calculation reference wins over a
        // literal, and a null literal leaves b's current value untouched; name and value are not
        // copied here.
        var keyCalc = GetCalcerRef(EntityRelation.UseRaw);
        if (keyCalc != null)
            keyCalc.WriteTo(b, EntityRelation.UseRaw);
        else
        {
            var value = GetCalcerLiteral(EntityRelation.UseRaw);
            if (value != null)
            {
                b.SetCalcerLiteral(EntityRelation.UseRaw, false, value);
            }
        }
        var itemsCalc = GetCalcerRef(ItemsField);
        if (itemsCalc != null)
            itemsCalc.WriteTo(b, ItemsField);
        else
        {
            var value = GetCalcerLiteral(ItemsField);
            if (value != null)
            {
                b.SetCalcerLiteral(ItemsField, false, value);
            }
        }
        var minCalc = GetCalcerRef(MinBoundField);
        if (minCalc != null)
            minCalc.WriteTo(b, MinBoundField);
        else
        {
            var value = GetCalcerLiteral(MinBoundField);
            if (value != null)
            {
                b.SetCalcerLiteral(MinBoundField, false, value);
            }
        }
        var maxCalc = GetCalcerRef(MaxBoundField);
        if (maxCalc != null)
            maxCalc.WriteTo(b, MaxBoundField);
        else
        {
            var value = GetCalcerLiteral(MaxBoundField);
            if (value != null)
            {
                b.SetCalcerLiteral(MaxBoundField, false, value);
            }
        }

        // Design results go into a fresh array, so b does not hold this object's list instance.
        // Each element must cast to ChildItem2, and an empty list gives b an empty array.
        System.Collections.IList childItems = GetCalcerLiteral(EntityRelation.RawDesignResults);
        var local = new List<ChildItem2>();
        foreach (var item in childItems)
        {
            local.Add((ChildItem2)item);
        }
        b.SetCalcerLiteral(EntityRelation.RawDesignResults, false, local.ToArray());
    }

    protected override void CollectState(Dictionary<object, StateEntry> b)
    {
        // Write the base class first
        base.CollectState(b);

        // Write the Properties
        AddDescriptor(CreateNameDescriptor());
        AddDescriptor(CreateItemsDescriptor());
        AddDescriptor(CreateKeyDescriptor());
        AddDescriptor(CreateMinBoundDescriptor());
        AddDescriptor(CreateMaxBoundDescriptor());
        AddDescriptor(CreateChildrenDescriptor());
    }

    /// <summary>
    /// Each factory passes the same key twice, this object, its context and CaseTextSource to
    /// GetOrCreate, and differs mainly in the choice list it takes; this one pairs NameField with
    /// IFlaggedElement in a tuple as its first key.
    /// </summary>
    internal CalcItem<RequestHandlerBase> CreateNameDescriptor()
    {
        return CalcItem<RequestHandlerBase>
        .GetOrCreate(false, ((PropertyKey, Type))(NameField, typeof(IFlaggedElement)), NameField, this, false, true, GetToolCommand().BuildActionList(), ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal CalcItem<DynamicResult24> CreateKeyDescriptor()
    {
        // Choices for the raw flag come from the tool command's hingeParameters.
        return CalcItem<DynamicResult24>
        .GetOrCreate(false, EntityRelation.UseRaw, EntityRelation.UseRaw, this, false, true, GetToolCommand().hingeParameters, ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal CalcItem<ProfileSourceType> CreateValueDescriptor()
    {
        // Offers the options of ProfileSourceType; CollectState does not register this descriptor.
        return CalcItem<ProfileSourceType>
        .GetOrCreate(false, ValueField, ValueField, this, false, true, ProfileSourceType.GetOptions(), ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal CalcItem<ChildItem2> CreateChildrenDescriptor()
    {
        // Unlike the other factories, this one passes true as its first argument and turns off
        // three of the middle flags, and it materializes the child list before handing it over.
        return CalcItem<ChildItem2>
        .GetOrCreate(true, EntityRelation.RawDesignResults, EntityRelation.RawDesignResults, this, false, true, GetToolCommand().BuildChildList().Materialize(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal CalcItem<ArgSet> CreateItemsDescriptor()
    {
        // Sets the flag after CaseTextSource to true and passes a different string from the other
        // factories.
        return CalcItem<ArgSet>
        .GetOrCreate(false, ItemsField, ItemsField, this, false, true, GetToolCommand().BuildItemList(), ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994656357), ButtonStyle.Compact, null, false, null);
    }

    internal DoublePropertyItem CreateMinBoundDescriptor()
    {
        // The bounds use DoublePropertyItem, which takes no choice list.
        return DoublePropertyItem.GetOrCreate
        (MinBoundField, MinBoundField, this, false, true, ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }

    internal DoublePropertyItem CreateMaxBoundDescriptor()
    {
        return DoublePropertyItem.GetOrCreate
        (MaxBoundField, MaxBoundField, this, false, true, ColumnMode.Fill, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null);
    }
}
