/*
 * Holds a record of six values: a base value, a Rebar label, a threshold, a DynamicResultH mode, a
 * tolerance and an enabled flag. One constructor seeds fixed defaults, and the other copies each
 * value from another record through RegionBuilder2.ApplyConversions. Both constructors end by
 * adding the new record to the command's source table. EnsureDefaults refills the tolerance and
 * flag when they are invalid, and ValidateBase reports a base value under 20. The record reaches
 * its owning ArcEntity two parent levels up.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

#region "Variable nodes"

[Serializable]
internal sealed class BeamRecord : CalcerBase
{
    /// <summary>
    /// ValidateBase rejects a double below 20 here; the constructor starts it at 100.
    /// </summary>
    internal static readonly TypedValueNode BaseValue = new TypedValueNode(typeof(BeamRecord), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994643387)), StringDecoder.GetString(994810879), StringDecoder.GetString(994643052), StringDecoder.GetString(994642953), null), AnnotationToolCommand.Standard, null, null);

    internal static readonly ValueNode Label = new ValueNode(typeof(BeamRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994642982)), StringDecoder.GetString(994767041), StringDecoder.GetString(994657716), StringDecoder.GetString(994642953), null), typeof(Rebar), null, false, false);

    internal static readonly TypedValueNode Threshold = new TypedValueNode(typeof(BeamRecord), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994643163)), StringDecoder.GetString(994643084), StringDecoder.GetString(994643089), StringDecoder.GetString(994642953), null), AnnotationToolCommand.Standard, null, null);

    internal static readonly ValueNode Mode = new ValueNode(typeof(BeamRecord), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994643782)), StringDecoder.GetString(994643835), StringDecoder.GetString(994643739), StringDecoder.GetString(994642953), null), typeof(DynamicResultH), null, false, false);

    internal static readonly TypedValueNode Tolerance = new TypedValueNode(typeof(BeamRecord), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994643934)), StringDecoder.GetString(994643955), StringDecoder.GetString(994643871), StringDecoder.GetString(994643890), null), AnnotationToolCommand.Literal, null, null);

    internal static readonly ValueNode IsEnabled = new ValueNode(typeof(BeamRecord), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994643469)), StringDecoder.GetString(994643494), StringDecoder.GetString(994643661), StringDecoder.GetString(994643890), null), typeof(bool), null, false, false);

    internal BeamRecord(CalcerNode b, AnnotationToolCommand e) : base(b, e, Array.Empty<ICalcerHost>())
    {
        SetCalcerLiteral(BaseValue, false, 100.0);
        // The label starts as whatever the owning command's GetWindow returns.
        SetCalcerLiteral(Label, false, GetCommand().GetWindow());
        SetCalcerLiteral(Threshold, false, 15);
        SetCalcerLiteral(Mode, false, new DynamicResultH(DynamicResultKind.Envelope));
        SetCalcerLiteral(Tolerance, false, 2.0);
        SetCalcerLiteral(IsEnabled, false, true);
        // Registration comes last, so the record is added only once all six values hold literals.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Copy constructor: it takes its command from the source record e, and i converts each of e's
    /// values in turn.
    /// </summary>
    public BeamRecord(CalcerNode b, BeamRecord e, RegionBuilder2 i) : base(b, e.GetCommand(), Array.Empty<ICalcerHost>())
    {
        // Each call reads one node from e; all six are read before any is written to this record.
        double m = i.ApplyConversions(e, new ValueNode[] { BaseValue });
        Rebar p = i.ApplyConversions(e, new ValueNode[] { Label });
        double r = i.ApplyConversions(e, new ValueNode[] { Threshold });
        DynamicResultH s = i.ApplyConversions(e, new ValueNode[] { Mode });
        double x = i.ApplyConversions(e, new ValueNode[] { Tolerance });
        bool y = i.ApplyConversions(e, new ValueNode[] { IsEnabled });
        SetCalcerLiteral(BaseValue, false, m);
        SetCalcerLiteral(Label, false, p);
        SetCalcerLiteral(Threshold, false, r);
        SetCalcerLiteral(Mode, false, s);
        SetCalcerLiteral(Tolerance, false, x);
        SetCalcerLiteral(IsEnabled, false, y);
        // The copy is added to the source table as its own entry, just as a fresh record is.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Only Tolerance and IsEnabled are refilled, using the same 2.0 and true as the first
    /// constructor; a tolerance that is still valid is kept. The other four values are left to the
    /// base class.
    /// </summary>
    internal override void EnsureDefaults()
    {
        if (!IsValid(Tolerance))
        {
            SetCalcerLiteral(Tolerance, false, 2.0);
        }

        if (!IsValid(IsEnabled))
        {
            SetCalcerLiteral(IsEnabled, false, true);
        }

        // The base defaults run after this record's own refills.
        base.EnsureDefaults();
    }

    /// <summary>
    /// The check applies only when the base value is a double: 15.0 adds an error and sets the
    /// flag, 20.0 passes, and any other value is skipped. Base validation runs afterwards in every
    /// case.
    /// </summary>
    internal override void ValidateBase(BuildOptions b)
    {
        double e;
        var i = GetCalcerValue(BaseValue);
        if (i is double)
        {
            e = (double)i;
            if (e < 20.0)
            {
                b.GetErrors().Add(StringDecoder.GetString(994643614));
                b.SetHasErrors(true);
            }
        }

        base.ValidateBase(b);
    }

    protected override void RegisterColumns(Dictionary<object, ColumnInfo> b)
    {
        // Base columns come first, then this record's columns in the order below, which differs
        // from the order the nodes are declared.
        base.RegisterColumns(b);

        AddColumn(BuildBaseColumn());
        AddColumn(BuildModeColumn());
        AddColumn(BuildLabelColumn());
        AddColumn(BuildThresholdColumn());
        AddColumn(BuildToleranceColumn());
        AddColumn(BuildEnabledColumn());
    }

    internal DoublePropertyItem BuildBaseColumn()
    {
        return DoublePropertyItem.GetOrCreate(BaseValue, BaseValue, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<Rebar> BuildLabelColumn()
    {
        // The label's choices come from GetCommand().CreateLoopList(), which is called each time
        // the column is built.
        return CalcItem<Rebar>.GetOrCreate(false, Label, Label, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildThresholdColumn()
    {
        return DoublePropertyItem.GetOrCreate(Threshold, Threshold, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal CalcItem<DynamicResultH> BuildModeColumn()
    {
        // The mode's choices come from DynamicResultH.GetAll().
        return CalcItem<DynamicResultH>.GetOrCreate(false, Mode, Mode, this, false, true, DynamicResultH.GetAll(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }

    internal DoublePropertyItem BuildToleranceColumn()
    {
        return DoublePropertyItem.GetOrCreate(Tolerance, Tolerance, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null);
    }

    internal AlignmentProperty BuildEnabledColumn()
    {
        // The enabled flag uses AlignmentProperty with left alignment rather than a double or list
        // column.
        return AlignmentProperty.GetOrCreate(IsEnabled, IsEnabled, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    /// <summary>
    /// Goes through the ArcEntity two levels up and returns its source info.
    /// </summary>
    internal BuildingElement GetRecord() => GetSingletonRecord().GetSourceInfo();

    internal ArcEntity GetSingletonRecord()
    {
        // Requires the record to sit two levels below an ArcEntity; any other grandparent makes
        // the cast throw.
        return (ArcEntity)ParentNode.ParentNode;
    }

    internal bool IsCurrentInstance()
    {
        // Compares object identity, not equality, so this is true only when this exact object is
        // the grandparent's GetStartLinked result.
        return ReferenceEquals(this, GetSingletonRecord().GetStartLinked());
    }
}

#endregion "Variable nodes"
