/*
 * Defines a calculation element that stores two rebar selections, two bar counts and a bar
 * spacing, registers editors for them, and derives extra output rows from the chosen bars. The
 * constructor seeds default literals under the static node fields. Each Build method binds one
 * editor to one of those nodes, and ApplyValues registers these editors together with the
 * inherited header, summary and total items. GetExtraItems reads the stored values back through a
 * host, follows each rebar to its kind and that kind's factor, and turns diameter, factor and
 * count into one output bag per bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
internal sealed class SlabArea : CalcElementBase
{
    /// <summary>
    /// Seeds defaults so a new element has values before any editor is used: spacing 3.0, both
    /// counts 15, and both rebar slots set to whatever the command's GetWindow returns.
    /// </summary>
    internal SlabArea(CalcerScope scope, AnnotationToolCommand command, string name, double order, ConcreteMaterial source, CalcerPlacement placement = CalcerPlacement.Standard) : base(scope, command, name, order, source, placement)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994623833));
        SetCalcerLiteral(BarSpacing, false, (object)3.0);
        SetCalcerLiteral(DiameterDescriptor, false, GetCommand().GetWindow());
        SetCalcerLiteral(LengthDescriptor, false, GetCommand().GetWindow());
        SetCalcerLiteral(PrimaryBarCount, false, (object)15);
        SetCalcerLiteral(BarCount, false, (object)15);
    }


    #region Static Calc Literals

    /// <summary>
    /// These static nodes are shared by every SlabArea and act as lookup keys: the constructor, the
    /// editors and GetExtraItems all reach a value through the same node object.
    /// </summary>
    internal static readonly ReferenceValueNode DiameterDescriptor = new ReferenceValueNode(typeof(SlabArea),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994623856)), StringDecoder.GetString(994767041), StringDecoder.GetString(994623781), StringDecoder.GetString(994623833)),
         typeof(Rebar), null, false, false);

    internal static readonly ReferenceValueNode LengthDescriptor = new ReferenceValueNode(typeof(SlabArea),
         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994623958)), StringDecoder.GetString(994750178), StringDecoder.GetString(994623883), StringDecoder.GetString(994623833)),
         typeof(Rebar), null, false, false);

    /// <summary>
    /// In GetExtraItems, PrimaryBarCount is the divisor for the bar chosen under
    /// DiameterDescriptor, and BarCount is the divisor for the bar under LengthDescriptor.
    /// </summary>
    internal static readonly TypedValueNode PrimaryBarCount = new TypedValueNode(typeof(SlabArea),
         new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994623924)), StringDecoder.GetString(994643084), StringDecoder.GetString(994623593), StringDecoder.GetString(994623833)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode BarCount = new TypedValueNode(typeof(SlabArea),
         new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994623508)), StringDecoder.GetString(994623689), StringDecoder.GetString(994623699), StringDecoder.GetString(994623833)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode BarSpacing = new TypedValueNode(typeof(SlabArea),
         new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994623646)), StringDecoder.GetString(994676716), StringDecoder.GetString(994661178), StringDecoder.GetString(994623833)), AnnotationToolCommand.Standard, null, null);

    #endregion

    #region Registration

    /// <summary>
    /// Registers items in a fixed sequence: inherited header, item count, linked records, source
    /// materials, inherited summary, spacing, the first bar and its count, the second bar and its
    /// count, then the inherited total. The values argument is not read here.
    /// </summary>
    protected override void ApplyValues(Dictionary<object, Dialogs.IPropertyItem> values)
    {
        AddItem(CreateHeaderCalcer());
        AddItem(BuildItemCountEditor());
        AddItem(BuildLinkedItems());
        AddItem(BuildSourceItems());
        AddItem(CreateSummaryCalcer());
        AddItem(BuildBarSpacingEditor());
        AddItem(
            BuildDiameterEditor());
        AddItem(
            BuildPrimaryBarCountEditor());
        AddItem(BuildLengthEditor());
        AddItem(BuildBarCountEditor());
        AddItem(CreateTotalCalcer());
    }
    #endregion

    #region Values
    /// <summary>
    /// The dynamic conversion binds at run time, so a stored value that cannot convert to string
    /// throws at this point rather than at compile time.
    /// </summary>
    internal string GetItemCountText()
    {
        return (dynamic)GetCalcerValue(CalcerKeys2.ItemCountKey);
    }

    /// <summary>
    /// Writes under the same key that GetItemCountText reads and that BuildItemCountEditor binds
    /// to.
    /// </summary>
    internal void
        SetItemCountText(string text)
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, text);
    }
    #endregion

    #region Encoders & Input Encoders
    internal AlignmentProperty BuildItemCountEditor()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey,
            CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Inline, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override CalcItem<ConvertedValue> BuildSourceItems()
    {
        // Offers only the entries of the command's calc list that are ConcreteMaterial instances.
        // The list is rebuilt by BuildCalcList on every call.
        return CalcItem<ConvertedValue>.GetOrCreate(false, CalcElementBase.Shape,
          CalcElementBase.Shape, this, false, true, Enumerable.Where(GetCommand().BuildCalcList(), (ConvertedValue item) => item is ConcreteMaterial), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    #endregion

    #region Encoders

    internal CalcItem<Rebar> BuildDiameterEditor()
    {
        // The diameter and length editors use the same arguments and differ only in their node.
        // Each asks the command for its own CreateLoopList result.
        return CalcItem<Rebar>.GetOrCreate(false, DiameterDescriptor, DiameterDescriptor, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<Rebar> BuildLengthEditor()
    {
        return CalcItem<Rebar>.GetOrCreate(false, LengthDescriptor, LengthDescriptor, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem BuildPrimaryBarCountEditor()
    {
        // The three numeric editors are built alike and differ only in the TypedValueNode they
        // edit.
        return DoublePropertyItem.GetOrCreate(PrimaryBarCount, PrimaryBarCount, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem BuildBarCountEditor()
    {
        return DoublePropertyItem.GetOrCreate(BarCount, BarCount, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem BuildBarSpacingEditor()
    {
        return DoublePropertyItem.GetOrCreate(BarSpacing, BarSpacing, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
    #endregion

    #region Group/Layout
    [System.Runtime.CompilerServices.SpecialName]
    internal CalcItem<ConfigRecord> BuildLinkedItems()
    {
        // Offers every record returned by ConfigRecord.GetAll as a choice for the inherited
        // linked-items node.
        return CalcItem<ConfigRecord>.GetOrCreate(false, CalcElementBase.LinkedItemsDescriptor, CalcElementBase.LinkedItemsDescriptor, this, false, true, ConfigRecord.GetAll(), ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
    #endregion

    #region Output
    /// <summary>
    /// Extends the base items with up to two bags, one per selected bar. Each bag needs the bar,
    /// its count, the bar's kind and diameter, and that kind's factor.
    /// </summary>
    internal override IEnumerable<PropertyBag> GetExtraItems(Dialogs.ICalcerHost host)
    {
        ValuePair values = new ValuePair(host, this);
        // Copies the base items into a list so the bar bags are added after them.
        List<PropertyBag> e = new List<PropertyBag>(base.GetExtraItems(host));

        // A missing bar or count ends the method early but keeps the items gathered so far.
        if (!values.TryGetValue(DiameterDescriptor, out object firstBarValue))
        {
            return e;
        }
        Rebar firstBar = (dynamic)firstBarValue;
        if (!values.TryGetValue(PrimaryBarCount, out object firstCountValue))
        {
            return e;
        }
        double firstCount = (dynamic)firstCountValue;
        ValuePair firstBarValues = new ValuePair(host, firstBar);
        if (!firstBarValues.TryGetValue(Rebar.Label2, out object firstKindValue))
        {
            // A bar without a kind, a diameter or a factor makes the method return an empty array,
            // which drops the base items as well.
            return new PropertyBag[0];
        }
        OperatorKind firstKind = (dynamic)firstKindValue;
        if (!firstBarValues.TryGetValue(Rebar.Value, out object firstDiameterValue))
        {
            return new PropertyBag[0];
        }
        double firstDiameter = (dynamic)firstDiameterValue;
        ValuePair firstKindValues = new ValuePair(host, firstKind);
        if (!firstKindValues.TryGetValue(OperatorKind.SecondaryProperty, out object firstFactorValue))
        {
            return new PropertyBag[0];
        }
        double firstFactor = (dynamic)firstFactorValue;
        // Circle area πd²/4 scaled by the kind's factor. For example, a diameter of 12 with factor
        // 1 gives π·144/4 ≈ 113.10.
        double firstArea = Math.PI * firstDiameter * firstDiameter / 4.0 * firstFactor;
        // Stores 2/count and area·2/count. With count 15 and the area above, these are about
        // 0.1333 and 15.08. Because the division is done in double, a count of 0 gives infinity
        // rather than an exception.
        PropertyBag s = new PropertyBag(StringDecoder.GetString(994661085), 2.0 / firstCount, firstArea * 2.0 / firstCount, new (string, string)[] { (StringDecoder.GetString(994810521), StringDecoder.GetString(994795802)), (StringDecoder.GetString(994795802), firstBar.GetDisplayName()), (StringDecoder.GetString(994661072), StringDecoder.GetString(994661091)) });
        e.Add(s);

        // The second bar is optional: without it or its count, the method still returns the first
        // bag.
        if (!values.TryGetValue(LengthDescriptor, out object secondBarValue))
        {
            return e;
        }
        Rebar secondBar = (dynamic)secondBarValue;
        if (!values.TryGetValue(BarCount, out object secondCountValue))
        {
            return e;
        }
        double secondCount = (dynamic)secondCountValue;
        ValuePair secondBarValues = new ValuePair(host, secondBar);
        if (!secondBarValues.TryGetValue(Rebar.Label2, out object secondKindValue))
        {
            return new PropertyBag[0];
        }
        OperatorKind secondKind = (dynamic)secondKindValue;
        if (!secondBarValues.TryGetValue(Rebar.Value, out object secondDiameterValue))
        {
            return new PropertyBag[0];
        }
        double secondDiameter = (dynamic)secondDiameterValue;
        ValuePair secondKindValues = new ValuePair(host, secondKind);
        if (!secondKindValues.TryGetValue(OperatorKind.SecondaryProperty, out object secondFactorValue))
        {
            return new PropertyBag[0];
        }
        double secondFactor = (dynamic)secondFactorValue;
        // Same area formula as the first bar, applied to the second bar's diameter and factor.
        double secondArea = Math.PI * secondDiameter * secondDiameter / 4.0 * secondFactor;
        // Uses the same labels as the first bag and differs only in the bar's display name and
        // numbers.
        PropertyBag j = new PropertyBag(StringDecoder.GetString(994661085), 2.0 / secondCount, secondArea * 2.0 / secondCount, new (string, string)[] { (StringDecoder.GetString(994810521), StringDecoder.GetString(994795802)), (StringDecoder.GetString(994795802), secondBar.GetDisplayName()), (StringDecoder.GetString(994661072), StringDecoder.GetString(994661091)) });
        e.Add(j);
        // Returns a new array, so the caller gets the base items followed by both bar bags.
        return e.ToArray();
    }
    #endregion
}
