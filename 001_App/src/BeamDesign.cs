/*
 * Defines a design job based on ColumnDesignLegacyJob that holds seven calcer values, shows them
 * as editable property items and adds a hoop rebar line to the base job's results. The first
 * constructor stores the arguments as literals and attaches helper objects to four named calcers.
 * The copy constructor leaves all state to the base. CalculateResults reads values from the job,
 * then from the chosen rebar, then from that rebar's OperatorKind, with ValuePair lookups at each
 * step, and derives a bar count and weight from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Fluent;
using devDept.Geometry;
using Dialogs;
using MathNet.Numerics;
using System.Windows;
using System.Windows.Controls;

[Serializable]
internal sealed partial class BeamDesign : ColumnDesignLegacyJob
{
    internal BeamDesign(CalcerNode parent, AnnotationToolCommand command, string name, double factor, ColumnMaterial material, Rebar diameterRebar, Rebar innerDiameterRebar, double length, double height, bool primaryOption, bool secondaryOption, double spacing = 15, bool isFixed = true) : base(parent, command, name, factor, material, primaryOption, secondaryOption)
    {
        // Each argument is stored as a literal on its node; IsHollow is always set to false here,
        // whatever was passed in.
        SetCalcerLiteral(Length, false, length);
        SetCalcerLiteral(Diameter, false, diameterRebar);
        SetCalcerLiteral(InnerDiameter, false, innerDiameterRebar);
        SetCalcerLiteral(IsFixed, false, isFixed);
        SetCalcerLiteral(IsHollow, false, false);
        SetCalcerLiteral(Height, false, height);
        SetCalcerLiteral(Spacing, false, spacing);

        // These four objects are built only for what their constructors do; the instances are not
        // kept in this class.
        new SpatialEntityDeserializer(GetCalcer(NamedItem3.PointList, false), NamedItem3.PointList);
        new SummaryExporter(GetCalcer(NamedItem3.Caption, false), NamedItem3.Caption);
        new UnitReportBuilder(GetCalcer(NamedItem3.Unit, false), NamedItem3.Unit);
        new SectionReportBuilder(GetCalcer(NamedItem3.GroupedNotes, false), NamedItem3.GroupedNotes);
    }

    /// <summary>
    /// Used by Duplicate: the hosts and the source job go to the base constructor, and this body
    /// adds no state of its own.
    /// </summary>
    internal BeamDesign(CalcerNode parent, AnnotationToolCommand command, string name, IEnumerable<ICalcerHost> hosts, CalcerBase source) : base(parent, command, name, hosts, source)
    {
    }

    /// <summary>
    /// Each node below is static and typed to BeamDesign, so all instances share the same keys, and
    /// each instance keeps its own value for each key.
    /// </summary>
    internal static readonly TypedValueNode Length = new TypedValueNode(
        typeof(BeamDesign),
        new CalcerDescriptor(new ResourceKey(12, "Spacing between bars"), "spacingBetweenBars",
            "inches", "Number of Bars", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

    internal static readonly ObjectValueNode Diameter =
        new ObjectValueNode(
            typeof(BeamDesign),
            new CalcerDescriptor(new ResourceKey(11, "Hoop Rebars"),
                "transverseRebars", "Rebar", "Use Transverse Rebars", default((bool, byte, byte, byte, byte)?)), typeof(Rebar), null, false, false);

    internal static readonly ObjectValueNode InnerDiameter =
        new ObjectValueNode(
            typeof(BeamDesign),
            new CalcerDescriptor(new ResourceKey(11, "Longitudinal Bars"),
                "longitudinalRebars", "Rebar", "Use Longitudinal Rebars", default((bool, byte, byte, byte, byte)?)),
            typeof(Rebar), null, false, false);

    internal static readonly ObjectValueNode IsFixed =
        new ObjectValueNode(
            typeof(BeamDesign),
            new CalcerDescriptor(new ResourceKey(11, "Consider Spalling"), "considerSpalling",
                "Boolean", "Consider Spalling (Diameter Method)", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal static readonly ObjectValueNode IsHollow =
        new ObjectValueNode(
            typeof(BeamDesign),
            new CalcerDescriptor(new ResourceKey(11, "Consider Continuity"),
                "considerContinuity", "Boolean", "Development Length Substantiation  (Provide Full if cutoff is required)", default((bool, byte, byte, byte, byte)?)),
            typeof(bool), null, false, false);

    internal static readonly TypedValueNode Height =
        new TypedValueNode(
            typeof(BeamDesign),
            new CalcerDescriptor(new ResourceKey(12, "Clear cover"), "clearCover", "inches",
                "Clear cover for transverse rebars", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Literal, null, null);

    internal static readonly TypedValueNode Spacing =
        new TypedValueNode(
            typeof(BeamDesign),
            new CalcerDescriptor(new ResourceKey(12, "Reduction Factor End"),
                "reductionFactorLongitudinalRebarsAtEnds", "number", "Reduction Factor End (0.7 - 1.0)", default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// The job can be edited only while DefaultFlag is false.
    /// </summary>
    internal override bool CanEdit => !DefaultFlag;

    internal override void Duplicate()
    {
        // The copy gets this job's parent, command and children, with a suffix added to the name;
        // the new instance is not stored or returned here.
        new BeamDesign(GetParent(), GetCommand(), GetName() + StringDecoder.GetString(994829646), EnumerateChildren(), this);
    }

    protected override void RegisterComponents(System.Collections.Generic.Dictionary<object, IPropertyItem> components)
    {
        // The base components are registered first; this job's seven items are added after them,
        // in the order listed.
        base.RegisterComponents(components);

        AddComponent(BuildLengthSpec());
        AddComponent(BuildDiameterTerm());
        AddComponent(BuildHeightSpec());
        AddComponent(BuildFixedFlag());
        AddComponent(BuildInnerDiameterTerm());
        AddComponent(BuildSpacingSpec());
        AddComponent(BuildHollowFlag());
    }

    /// <summary>
    /// Lists only the entries from the command's calc list that are ColumnMaterial.
    /// </summary>
    internal override CalcItem<ConvertedValue> TypedItems => CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, GetCommand().BuildCalcList().Where(item => item is ColumnMaterial), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);

    /// <summary>
    /// Unlike BuildInnerDiameterTerm, this passes DefaultFlag instead of false as the fifth
    /// argument, and both items draw their choices from CreateLoopList.
    /// </summary>
    internal CalcItem<Rebar> BuildDiameterTerm() => CalcItem<Rebar>.GetOrCreate(false, Diameter, Diameter, this, DefaultFlag, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);

    internal CalcItem<Rebar> BuildInnerDiameterTerm() => CalcItem<Rebar>.GetOrCreate(false, InnerDiameter, InnerDiameter, this, false, true, GetCommand().CreateLoopList(), ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);

    internal DoublePropertyItem BuildLengthSpec() => DoublePropertyItem.GetOrCreate(Length, Length, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);

    /// <summary>
    /// The two boolean items use ColumnMode.None, left alignment and false for the flags that the
    /// numeric items set to true.
    /// </summary>
    internal AlignmentProperty BuildFixedFlag() => AlignmentProperty.GetOrCreate(IsFixed, IsFixed, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);

    /// <summary>
    /// Like BuildDiameterTerm, this passes DefaultFlag where the other numeric items pass false.
    /// </summary>
    internal DoublePropertyItem BuildHeightSpec() => DoublePropertyItem.GetOrCreate(Height, Height, this, DefaultFlag, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);

    internal DoublePropertyItem BuildSpacingSpec() => DoublePropertyItem.GetOrCreate(Spacing, Spacing, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);

    internal AlignmentProperty BuildHollowFlag() => AlignmentProperty.GetOrCreate(IsHollow, IsHollow, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);

    /// <summary>
    /// Adds at most one result to the base results. If a value is missing on the job itself, the
    /// base results come back unchanged. If a value is missing further down, on the rebar or its
    /// kind, an empty array is returned and the base results are dropped too.
    /// </summary>
    internal override IEnumerable<PropertyBag> CalculateResults(ICalcerHost host)
    {
        ValuePair values = new ValuePair(host, this);

        // The base results are copied into a new list, so adding the hoop entry does not change
        // the base sequence.
        var results = new List<PropertyBag>(base.CalculateResults(host));

        dynamic rebarValue;
        if (!values.TryGetValue(InnerDiameter, out rebarValue))
        {
            return results;
        }

        // Assigning a dynamic value to a typed local is converted at run time, and a value of the
        // wrong type throws at this point.
        Rebar rebar = rebarValue;

        dynamic spacingValue;
        if (!values.TryGetValue(Spacing, out spacingValue))
        {
            return results;
        }

        double spacing = spacingValue;

        dynamic widthValue;
        if (!values.TryGetValue(ColumnDesignLegacyJob.WidthKey, out widthValue))
        {
            return results;
        }

        double width = widthValue;

        dynamic coverValue;
        // The value stored under Length is the one used as cover in the formulas below.
        if (!values.TryGetValue(Length, out coverValue))
        {
            return results;
        }

        double cover = coverValue;

        ValuePair rebarValues = new ValuePair(host, rebar);
        if (!rebarValues.TryGetValue(Rebar.Label2, out dynamic kindValue))
        {
            // From here on, a failed lookup returns an empty array and not the base results.
            return new PropertyBag[0];
        }

        OperatorKind kind = kindValue;

        if (!rebarValues.TryGetValue(Rebar.Value, out dynamic diameterValue))
        {
            return new PropertyBag[0];
        }

        double barDiameter = diameterValue;

        ValuePair kindValues = new ValuePair(host, kind);
        if (!kindValues.TryGetValue(OperatorKind.TertiaryProperty, out dynamic weightValue))
        {
            return new PropertyBag[0];
        }

        double unitWeight = weightValue;

        // Cross-section area πd²/4 times the unit weight of the kind. For example, d = 0.5 and
        // unitWeight = 10 give π·0.25/4·10 ≈ 1.963.
        double weightPerLength = (Math.PI * barDiameter * barDiameter) / 4 * unitWeight;

        // Count is π(width − 2·cover)/spacing and weight is that count times weightPerLength. For
        // example, width 24, cover 2 and spacing 6 give π·20/6 ≈ 10.47, and with weightPerLength
        // 1.963 the weight is ≈ 20.56. If spacing is zero, both doubles become infinite, and if
        // 2·cover is larger than width, both are negative.
        var hoopRebar = new PropertyBag(
            @"Hoop Rebar", Math.PI * (width - 2 * cover) / spacing,
            weightPerLength * (Math.PI * (width - 2 * cover)) / spacing,
            new (string, string)[]
            {
                ("Length of Hoop Rebar", ""),
                ("", rebar.Describe()),
                (StringDecoder.GetString(994661072), StringDecoder.GetString(995059576))
            });

        results.Add(hoopRebar);

        return results;
    }
}
