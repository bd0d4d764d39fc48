/*
 * Models a section whose kind and depth pick rows in StepTables. From those rows it derives point
 * positions, design zone ratios and a text row. The constructor seeds literal values and attaches
 * calcers, including a StressCalcer under StressKey, and it can build the child hosts at once.
 * RefreshValues creates fifteen child hosts a single time, each tagged with an Axis, Offset and
 * Scale, and StressCalcer turns those values plus the kind, depth and visibility into a Point2D
 * per host. Validate keeps the depth inside the kind's first table column, the same list
 * CreateDepthResult offers, and ResolveZoneFactors reads sizes at that depth for
 * NamedItem3.SelectZone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

/// <summary>
/// Besides what the base holds, the only instance state is the child host list that RefreshValues
/// builds on demand.
/// </summary>
[Serializable]
internal sealed class PlateSection : EvaluatorBase
{
    /// <summary>
    /// Null until RefreshValues runs, and never rebuilt once set. Because of that guard,
    /// EnumerateChildren yields an empty array before the first build and the same fifteen hosts
    /// afterwards.
    /// </summary>
    private CalcerList<CalcerInterop.ICalcerHost> Corners;

    /// <summary>
    /// When buildChildren is false, the child hosts appear only on a later RefreshValues call. The
    /// depth, kind and visibility literals are written before that call either way.
    /// </summary>
    internal PlateSection(
        CalcerNode parent,
        AnnotationToolCommand command,
        string name,
        double depth,
        Dimension dimension,
        SectionKind kind,
        bool isStandard,
        bool buildChildren
    )
        : base(parent, command, name, dimension, isStandard)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995041341));
        // The depth is stored exactly as passed in. Validate later swaps it for 10.0 if the kind's
        // table column does not contain it.
        SetCalcerLiteral(Depth, false, depth);
        // The kind is wrapped in a SectionState and stored under CentroidPoint. Every later kind
        // check in this file reads state.Kind from this value.
        SetCalcerLiteral(CentroidPoint, false, new SectionState(kind));
        new StressCalcer(ForceAdd(NamedItem3.StressKey, true), NamedItem3.StressKey);
        // Visibility starts false. Until it is changed, StressCalcer adds no inset and
        // ComputeElements adds no extra prefix.
        SetCalcerLiteral(IsVisible, false, false);

        // Children are built here only on request, which is before the region, geometry and
        // inherited calcers below are attached.
        if (buildChildren)
            RefreshValues();

        // The region list from the operator key (CalcValueKey), as RegionMatchEvaluator computes it
        // (the only calcer that takes the list key and the operator key; RegionListCalcer takes an element set).
        new RegionMatchEvaluator(
            ForceAdd(NamedItem3.RegionList, true),
            NamedItem3.RegionList,
            NamedItem3.CalcValueKey
        );
        new PolylineGeometryCalcer(ForceAdd(NamedItem3.GeometryKey, false), NamedItem3.GeometryKey, this);
        new InheritedValueCalcer(
            ForceAdd(NamedItem3.Inherited, false),
            NamedItem3.Inherited,
            this
        );
    }

    /// <summary>
    /// Despite its name, the value type registered here is SectionState, which carries the section
    /// kind rather than a point.
    /// </summary>
    internal static readonly CalcerProperty CentroidPoint = new(
        typeof(PlateSection),
        new(
            new((byte)11, StringDecoder.GetString(995041486)),
            StringDecoder.GetString(994810521),
            StringDecoder.GetString(994830809),
            StringDecoder.GetString(995041507),
            default
        ),
        typeof(SectionState),
        null,
        false,
        false
    );

    /// <summary>
    /// This is the depth key read by Validate, ResolveZoneFactors, ComputeElements and
    /// StressCalcer. The UI offers values from the kind's first StepTables column.
    /// </summary>
    internal static readonly TypedValueNode Depth = new(
        typeof(PlateSection),
        new(
            new((byte)12, StringDecoder.GetString(995041408)),
            StringDecoder.GetString(994831115),
            StringDecoder.GetString(995041461),
            StringDecoder.GetString(995042118),
            default
        ),
        AnnotationToolCommand.Standard,
        null,
        null
    );

    /// <summary>
    /// An int set per child host in RefreshValues: 0 for the origin host, 1 for six hosts and 2 for
    /// eight. StressCalcer branches on it to choose which table sizes to use.
    /// </summary>
    internal static readonly CalcerProperty Axis = new(
        typeof(PlateSection),
        new(
            new((byte)11, StringDecoder.GetString(995042165)),
            StringDecoder.GetString(995042094),
            string.Empty,
            string.Empty,
            default
        ),
        typeof(int),
        null,
        false,
        false
    );
    /// <summary>
    /// A double set per child host to -0.5, 0.0 or 0.5. StressCalcer multiplies it by the web
    /// thickness on axis 1, or by the width on axis 2, to get x.
    /// </summary>
    internal static readonly CalcerProperty Offset = new(
        typeof(PlateSection),
        new(
            new((byte)11, StringDecoder.GetString(995042108)),
            StringDecoder.GetString(994611067),
            string.Empty,
            string.Empty,
            default
        ),
        typeof(double),
        null,
        false,
        false
    );
    /// <summary>
    /// A double set per child host to -0.5, 0.0 or 0.5. It multiplies the radius on axis 1, or the
    /// depth on axis 2, to get y, and it is also the argument of the runtime-bound Math member in
    /// the inset term.
    /// </summary>
    internal static readonly CalcerProperty Scale = new(
        typeof(PlateSection),
        new(
            new((byte)11, StringDecoder.GetString(995042257)),
            StringDecoder.GetString(994610978),
            string.Empty,
            string.Empty,
            default
        ),
        typeof(double),
        null,
        false,
        false
    );

    /// <summary>
    /// A bool that StressCalcer reads as "apply an inset" and that ComputeElements reads as
    /// "prepend an extra prefix".
    /// </summary>
    internal static readonly CalcerProperty IsVisible = new(
        typeof(PlateSection),
        new(
            new((byte)11, StringDecoder.GetString(995042186)),
            StringDecoder.GetString(994748804),
            StringDecoder.GetString(995042239),
            StringDecoder.GetString(995041507),
            default
        ),
        typeof(bool),
        null,
        false,
        false
    );

    /// <summary>
    /// The depth must belong to the first column of the kind's table. For example, if the kind
    /// changes and the stored depth is not in the new kind's column, the depth becomes 10.0. The
    /// correction runs before base.Validate, so base validation sees the corrected value.
    /// </summary>
    internal override void Validate(BuildOptions options)
    {
        double depth = GetValue(Depth);
        SectionState state = GetValue(CentroidPoint);
        if (!StepTables.SelectFirstColumn(state.Kind).Contains(depth))
            SetCalcerLiteral(Depth, false, 10.0);
        base.Validate(options);
    }

    internal override (
        ItemKind2,
        double,
        double
    ) ResolveZoneFactors(
        RegionBuilder2 regions,
        DesignOption option,
        double factor
    )
    {
        // Values pass through regions.ApplyConversions instead of GetValue, so the converted kind
        // and depth drive the lookups below.
        SectionState state = regions.ApplyConversions(this, CentroidPoint);
        double depth = regions.ApplyConversions(this, Depth);
        double width = 0.0;
        double webThickness = 0.0;
        double flangeThickness = 0.0;
        // Each branch reads the width, web thickness and flange thickness at the given depth from
        // the kind's own table. All three stay 0.0 only if no branch assigns them.
        if (state.Kind == SectionKind.HBeam)
        {
            width = StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.FlangeThickness, depth);
            StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.Radius, depth);
        }
        else if (state.Kind == SectionKind.IBeam)
        {
            width = StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.FlangeThickness, depth);
            StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.Radius, depth);
        }
        else if (state.Kind == SectionKind.Channel)
        {
            width = StepTables.LookupValue(SectionKind.Channel, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(SectionKind.Channel, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(SectionKind.Channel, ComponentIndex.FlangeThickness, depth);
            StepTables.LookupValue(SectionKind.Channel, ComponentIndex.Radius, depth);
        }
        else
        {
            // Any other kind (a tee or an angle among them) reads its own table, the one Validate
            // checks the depth against.
            width = StepTables.LookupValue(state.Kind, ComponentIndex.Width, depth);
            webThickness = StepTables.LookupValue(state.Kind, ComponentIndex.WebThickness, depth);
            flangeThickness = StepTables.LookupValue(state.Kind, ComponentIndex.FlangeThickness, depth);
        }
        // Half the width over the flange thickness. For example, width 200 and flange thickness 10
        // give 10. A zero flange thickness yields infinity or NaN in double arithmetic, not an
        // exception.
        double flangeRatio = width * 0.5 / flangeThickness;
        // Clear web height over web thickness. For example, depth 400, flange 10 and web 8 give
        // (400 - 20) / 8 = 47.5.
        double webRatio = (depth - 2.0 * flangeThickness) / webThickness;
        // A constant, the square root of 5/6, about 0.9129, that is passed to SelectZone the same
        // way for every kind.
        double shearFactor = Math.Sqrt(0.8333333333333334);
        // SelectZone always gets SectionShape.Plate, whatever the kind, together with both ratios,
        // the caller's factor and ComputeMaxRatio(regions). The two ratios are also returned
        // alongside the zone.
        return
        (
            NamedItem3.SelectZone(
                SectionShape.Plate,
                option,
                flangeRatio,
                webRatio,
                shearFactor,
                factor,
                ComputeMaxRatio(regions)
            ),
            flangeRatio,
            webRatio
        );
    }

    /// <summary>
    /// The base outputs are registered first. After them come the kind selector, the depth list,
    /// the value cell and the visibility toggle, in that order.
    /// </summary>
    protected override void RegisterOutputs(
        Dictionary<object, Dialogs.IPropertyItem> outputs
    )
    {
        base.RegisterOutputs(outputs);
        AddItem(CreateCentroidResult());
        AddItem(CreateDepthResult());
        AddItem(BuildValueCell());
        AddItem(CreateLabelResult());
    }

    #region ---- UI ----
    /// <summary>
    /// The options are the tool command's calc list, narrowed to Dimension items whose primary item
    /// is not CalcerTypeCodeValue.Reference.
    /// </summary>
    internal override CalcItem<ConvertedValue> BuildValueCell()
    {
        return CalcItem<ConvertedValue>.GetOrCreate(
            false,
            NamedItem3.CalcValueKey,
            NamedItem3.CalcValueKey,
            this,
            false,
            true,
            GetToolCommand().BuildCalcList()
                .Where(
                    (ConvertedValue item) => item is Dimension && item.GetPrimaryItem() != CalcerTypeCodeValue.Reference
                ),
            ColumnMode.Stretch,
            false,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// The option list is the first column of the current kind's table, the same set Validate
    /// checks against. A depth picked here therefore never triggers the 10.0 fallback.
    /// </summary>
    internal CalcItem<double> CreateDepthResult()
    {
        return CalcItem<double>.GetOrCreate(
            false,
            Depth,
            Depth,
            this,
            DefaultFlag,
            true,
            StepTables.SelectFirstColumn(((SectionState)GetValue(CentroidPoint)).Kind),
            ColumnMode.Stretch,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Unlike the other cells, this one is keyed by the tuple (1, CentroidPoint) rather than the
    /// bare property. Its options come from SectionState.GetOptions().
    /// </summary>
    internal CalcItem<SectionState> CreateCentroidResult()
    {
        return CalcItem<SectionState>.GetOrCreate(
            false,
            (1, CentroidPoint),
            CentroidPoint,
            this,
            true,
            true,
            SectionState.GetOptions(),
            ColumnMode.Stretch,
            false,
            false,
            false,
            false,
            false,
            GetContext(),
            CaseTextSource,
            false,
            StringDecoder.GetString(994812518),
            ButtonStyle.Flat,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// A left-aligned toggle bound to IsVisible, the flag that drives both the inset in
    /// StressCalcer and the prefix in ComputeElements.
    /// </summary>
    internal AlignmentProperty CreateLabelResult()
    {
        return AlignmentProperty.GetOrCreate(
            IsVisible,
            IsVisible,
            this,
            DefaultFlag,
            true,
            ColumnMode.Stretch,
            false,
            true,
            true,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    #endregion

    #region ---- Physical module ----
    /// <summary>
    /// Returning an empty array before the first build lets callers enumerate without a null check.
    /// </summary>
    internal override IEnumerable<CalcerInterop.ICalcerHost> EnumerateChildren()
    {
        if (Corners == null)
            return new CalcerInterop.ICalcerHost[0];
        return Corners;
    }

    /// <summary>
    /// Builds the child hosts one time only; later calls return at once, so changing the kind or
    /// depth never recreates them. Each host gets a label under ItemCountKey and its Axis, Offset
    /// and Scale. Only those three values are set per host.
    /// </summary>
    internal override void RefreshValues()
    {
        if (Corners != null)
            return;
        // Axis 0 with zero offset and scale. StressCalcer gives this host the point (0, 0).
        var origin = new CalcerKeys2(
            this,
            GetContext()
        );
        origin.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(994800054)
        );
        origin.SetCalcerLiteral(Axis, true, 0);
        origin.SetCalcerLiteral(Offset, true, 0.0);
        origin.SetCalcerLiteral(Scale, true, 0.0);
        // Six axis-1 hosts at offsets ±0.5 and scales 0.5, 0.0 and -0.5. This places points at ±
        // half the web thickness and at + or - half the radius, or at zero height.
        var firstTopLeft = new CalcerKeys2(
            this,
            GetContext()
        );
        firstTopLeft.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041876)
        );
        firstTopLeft.SetCalcerLiteral(Axis, true, 1);
        firstTopLeft.SetCalcerLiteral(Offset, true, -0.5);
        firstTopLeft.SetCalcerLiteral(Scale, true, 0.5);
        var firstTopRight = new CalcerKeys2(
            this,
            GetContext()
        );
        firstTopRight.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041902)
        );
        firstTopRight.SetCalcerLiteral(Axis, true, 1);
        firstTopRight.SetCalcerLiteral(Offset, true, 0.5);
        firstTopRight.SetCalcerLiteral(Scale, true, 0.5);
        var firstMidLeft = new CalcerKeys2(
            this,
            GetContext()
        );
        firstMidLeft.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041888)
        );
        firstMidLeft.SetCalcerLiteral(Axis, true, 1);
        firstMidLeft.SetCalcerLiteral(Offset, true, -0.5);
        firstMidLeft.SetCalcerLiteral(Scale, true, 0.0);
        var firstMidRight = new CalcerKeys2(
            this,
            GetContext()
        );
        firstMidRight.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041914)
        );
        firstMidRight.SetCalcerLiteral(Axis, true, 1);
        firstMidRight.SetCalcerLiteral(Offset, true, 0.5);
        firstMidRight.SetCalcerLiteral(Scale, true, 0.0);
        var firstBottomLeft = new CalcerKeys2(
            this,
            GetContext()
        );
        firstBottomLeft.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041804)
        );
        firstBottomLeft.SetCalcerLiteral(Axis, true, 1);
        firstBottomLeft.SetCalcerLiteral(Offset, true, -0.5);
        firstBottomLeft.SetCalcerLiteral(Scale, true, -0.5);
        var firstBottomRight = new CalcerKeys2(
            this,
            GetContext()
        );
        firstBottomRight.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041798)
        );
        firstBottomRight.SetCalcerLiteral(Axis, true, 1);
        firstBottomRight.SetCalcerLiteral(Offset, true, 0.5);
        firstBottomRight.SetCalcerLiteral(Scale, true, -0.5);
        // Eight axis-2 hosts: corners at ±0.5 of the width and ±0.5 of the depth, centres at
        // offset 0, and mid-side points at scale 0.
        var secondTopLeft = new CalcerKeys2(
            this,
            GetContext()
        );
        secondTopLeft.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041816)
        );
        secondTopLeft.SetCalcerLiteral(Axis, true, 2);
        secondTopLeft.SetCalcerLiteral(Offset, true, -0.5);
        secondTopLeft.SetCalcerLiteral(Scale, true, 0.5);
        var secondTopCenter = new CalcerKeys2(
            this,
            GetContext()
        );
        secondTopCenter.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041810)
        );
        secondTopCenter.SetCalcerLiteral(Axis, true, 2);
        secondTopCenter.SetCalcerLiteral(Offset, true, 0.0);
        secondTopCenter.SetCalcerLiteral(Scale, true, 0.5);
        var secondTopRight = new CalcerKeys2(
            this,
            GetContext()
        );
        secondTopRight.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041828)
        );
        secondTopRight.SetCalcerLiteral(Axis, true, 2);
        secondTopRight.SetCalcerLiteral(Offset, true, 0.5);
        secondTopRight.SetCalcerLiteral(Scale, true, 0.5);
        var secondMidLeft = new CalcerKeys2(
            this,
            GetContext()
        );
        secondMidLeft.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041854)
        );
        secondMidLeft.SetCalcerLiteral(Axis, true, 2);
        secondMidLeft.SetCalcerLiteral(Offset, true, -0.5);
        secondMidLeft.SetCalcerLiteral(Scale, true, 0.0);
        var secondMidRight = new CalcerKeys2(
            this,
            GetContext()
        );
        secondMidRight.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041840)
        );
        secondMidRight.SetCalcerLiteral(Axis, true, 2);
        secondMidRight.SetCalcerLiteral(Offset, true, 0.5);
        secondMidRight.SetCalcerLiteral(Scale, true, 0.0);
        var secondBottomLeft = new CalcerKeys2(
            this,
            GetContext()
        );
        secondBottomLeft.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995041994)
        );
        secondBottomLeft.SetCalcerLiteral(Axis, true, 2);
        secondBottomLeft.SetCalcerLiteral(Offset, true, -0.5);
        secondBottomLeft.SetCalcerLiteral(Scale, true, -0.5);
        var secondBottomCenter = new CalcerKeys2(
            this,
            GetContext()
        );
        secondBottomCenter.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995042012)
        );
        secondBottomCenter.SetCalcerLiteral(Axis, true, 2);
        secondBottomCenter.SetCalcerLiteral(Offset, true, 0.0);
        secondBottomCenter.SetCalcerLiteral(Scale, true, -0.5);
        var secondBottomRight = new CalcerKeys2(
            this,
            GetContext()
        );
        secondBottomRight.SetCalcerLiteral(
            CalcerKeys2.ItemCountKey,
            true,
            StringDecoder.GetString(995042006)
        );
        secondBottomRight.SetCalcerLiteral(Axis, true, 2);
        secondBottomRight.SetCalcerLiteral(Offset, true, 0.5);
        secondBottomRight.SetCalcerLiteral(Scale, true, -0.5);
        // The list order differs from creation order. It runs origin; axis-1 corners top-left,
        // top-right, bottom-right, bottom-left, then the mids; then axis-2 corners in the same
        // turn, centres and mids. EnumerateChildren returns hosts in this order.
        Corners = new CalcerList<
            CalcerInterop.ICalcerHost
        >(
            this,
            false,
            new CalcerInterop.ICalcerHost[]
            {
                origin,
                firstTopLeft,
                firstTopRight,
                firstBottomRight,
                firstBottomLeft,
                firstMidLeft,
                firstMidRight,
                secondTopLeft,
                secondTopRight,
                secondBottomRight,
                secondBottomLeft,
                secondTopCenter,
                secondBottomCenter,
                secondMidLeft,
                secondMidRight
            }
        );
    }

    /// <summary>
    /// Adds at most one row to the base elements for the given host.
    /// </summary>
    internal override IEnumerable<PropertyBag> ComputeElements(CalcerInterop.ICalcerHost host)
    {
        string prefix;
        var values = new ValuePair(
            host,
            this
        );
        // If any of kind, depth or visibility is missing, the base elements come back without the
        // extra row.
        var list = new List<PropertyBag>(base.ComputeElements(host));
        dynamic centroid;
        if (!values.TryGetValue(CentroidPoint, out centroid))
            return list;
        SectionState state = centroid;
        dynamic depthValue;
        if (!values.TryGetValue(Depth, out depthValue))
            return list;
        double depth = depthValue;
        dynamic visibleValue;
        if (!values.TryGetValue(IsVisible, out visibleValue))
            return list;
        bool visible = visibleValue;
        // Only the five listed kinds get a prefix; any other kind leaves it empty.
        prefix = string.Empty;
        switch (state.Kind)
        {
            case SectionKind.HBeam:
                prefix = StringDecoder.GetString(994760660);
                break;
            case SectionKind.IBeam:
                prefix = StringDecoder.GetString(994760692);
                break;
            case SectionKind.Channel:
                prefix = StringDecoder.GetString(994760596);
                break;
            case SectionKind.Tee:
                prefix = StringDecoder.GetString(994804453);
                break;
            case SectionKind.Angle:
                prefix = StringDecoder.GetString(994760628);
                break;
        }
        // When visible is true, a second decoded string is prepended ahead of the kind prefix.
        if (visible)
            prefix = StringDecoder.GetString(994833601) + prefix;
        // The second pair's value is the prefix followed by ten times the depth, formatted with
        // the default double ToString. For example, depth 30 gives "300" and 12.5 gives "125".
        var row = new PropertyBag(
            StringDecoder.GetString(995059556),
            1.0,
            new (string, string)[]
            {
                (StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                (StringDecoder.GetString(994796021), prefix + (depth * 10.0).ToString())
            }
        );
        list.Add(row);
        return list;
    }

    #endregion

    /// <summary>
    /// Computes a Point2D for one child host from that host's Axis, Offset and Scale and from the
    /// section's kind, depth and visibility.
    /// </summary>
    [Serializable]
    internal sealed class StressCalcer : ValueSourceBase
    {
        /// <summary>
        /// A static call site, built once and reused. It invokes a member whose name comes from
        /// StringDecoder, passing a static type as the first argument and one dynamic value as the
        /// second.
        /// </summary>
        private static readonly CallSite<Func<CallSite, Type, object, object>> MathMemberSite =
            CallSite<Func<CallSite, Type, object, object>>.Create(
                Binder.InvokeMember(
                    CSharpBinderFlags.None,
                    StringDecoder.GetString(995041320),
                    null,
                    typeof(StressCalcer),
                    new[]
                    {
                        CSharpArgumentInfo.Create(
                            CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType,
                            null
                        ),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }
                )
            );

        internal StressCalcer(CalcerNode parent, CalcerProperty key)
            : base(parent, key, false, StringDecoder.GetString(994725065)) { }

        /// <summary>
        /// Binds on typeof(Math) with the given value. Both the member and the result type are
        /// resolved at runtime.
        /// </summary>
        private static dynamic InvokeMathMember(object value)
        {
            return MathMemberSite.Target(MathMemberSite, typeof(Math), value);
        }

        internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result)
        {
            // Every missing input clears the flag, but evaluation goes on, so the return value
            // reports whether all six inputs were found.
            var flag = true;
            dynamic axis;
            if (!host.TryGetValue2(Axis, out axis))
                flag = false;
            dynamic offset;
            if (!host.TryGetValue2(Offset, out offset))
                flag = false;
            dynamic scale;
            if (!host.TryGetValue2(Scale, out scale))
                flag = false;
            dynamic centroid;
            if (!host.TryGetValue2(CentroidPoint, out centroid))
                flag = false;
            SectionState state = centroid;
            dynamic depthValue;
            if (!host.TryGetValue2(Depth, out depthValue))
                flag = false;
            double depth = depthValue;
            dynamic visibleValue;
            if (!host.TryGetValue2(IsVisible, out visibleValue))
                flag = false;
            bool hasInset = visibleValue;
            // A channel never gets the inset, even when IsVisible is true.
            if (state.Kind == SectionKind.Channel)
                hasInset = false;
            var inset = 0.0;
            // The inset is a quarter of the depth; for example, depth 400 gives 100. Otherwise it
            // stays 0.0 and the Math term drops out of y.
            if (hasInset)
                inset = depthValue / 4.0;
            // The origin is the default. Axis 0, kinds other than the three handled below, and
            // axis values other than 1 or 2 all keep it.
            result = new Point2D(0.0, 0.0);
            if (state.Kind == SectionKind.HBeam)
            {
                // Axis 0 does not return here; it falls through to the final return with result at
                // (0, 0).
                if (axis == 0)
                    result = new Point2D(0.0, 0.0);
                // Here x is web thickness times offset, and y is the Math term times inset plus
                // radius times scale. For example, web 8, offset 0.5, radius 20, scale 0.5 and no
                // inset give (4, 10).
                if (axis == 1)
                {
                    double webThickness = StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.WebThickness, depth);
                    double radius = StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.Radius, depth);
                    result = new Point2D(
                        webThickness * offset,
                        InvokeMathMember(scale) * inset + radius * scale
                    );
                    return flag;
                }
                // Here x is width times offset, and y uses the depth itself as the height. For
                // example, width 200, depth 400, offset 0.5, scale -0.5 and no inset give (100,
                // -200).
                if (axis == 2)
                {
                    double width = StepTables.LookupValue(SectionKind.HBeam, ComponentIndex.Width, depth);
                    double height = depth;
                    result = new Point2D(
                        width * offset,
                        InvokeMathMember(scale) * inset + height * scale
                    );
                    return flag;
                }
            }
            else if (state.Kind == SectionKind.IBeam)
            {
                // Uses the same formulas as the H-beam branch, but reads the I-beam table.
                if (axis == 0)
                    result = new Point2D(0.0, 0.0);
                if (axis == 1)
                {
                    double webThickness = StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.WebThickness, depth);
                    double radius = StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.Radius, depth);
                    result = new Point2D(
                        webThickness * offset,
                        InvokeMathMember(scale) * inset + radius * scale
                    );
                    return flag;
                }
                if (axis == 2)
                {
                    double width = StepTables.LookupValue(SectionKind.IBeam, ComponentIndex.Width, depth);
                    double height = depth;
                    result = new Point2D(
                        width * offset,
                        InvokeMathMember(scale) * inset + height * scale
                    );
                    return flag;
                }
            }
            else if (state.Kind == SectionKind.Channel)
            {
                // Uses the same formulas as the other branches, but reads the channel table.
                // Because the inset is forced to zero above, y reduces to radius times scale or
                // depth times scale.
                if (axis == 0)
                    result = new Point2D(0.0, 0.0);
                if (axis == 1)
                {
                    double webThickness = StepTables.LookupValue(SectionKind.Channel, ComponentIndex.WebThickness, depth);
                    double radius = StepTables.LookupValue(SectionKind.Channel, ComponentIndex.Radius, depth);
                    result = new Point2D(
                        webThickness * offset,
                        InvokeMathMember(scale) * inset + radius * scale
                    );
                    return flag;
                }
                if (axis == 2)
                {
                    double width = StepTables.LookupValue(SectionKind.Channel, ComponentIndex.Width, depth);
                    double height = depth;
                    result = new Point2D(
                        width * offset,
                        InvokeMathMember(scale) * inset + height * scale
                    );
                    return flag;
                }
            }
            // Reached for axis 0, for axis values other than 1 or 2, and for every other kind. In
            // each case result stays at the origin.
            return flag;
        }
    }
}
