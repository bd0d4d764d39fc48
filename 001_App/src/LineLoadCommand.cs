/*
 * Models a channel steel section of kind U or P as a calculation node. The constructor stores the
 * label, size and section-state literals and attaches child builders. Section tables, looked up by
 * size, give the width, web thickness and flange thickness, and the slenderness ratios derived
 * from them drive zone selection. RefreshValues builds thirteen reference-point children, each
 * carrying an index and x/y factors, and PointFormulaRule turns those into 2D positions using the
 * same tables. EnumerateChildren stays empty until RefreshValues has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Calculator of a channel section: section dimensions, slenderness ratios and reference points
/// </summary>
[Serializable]
internal sealed class LineLoadCommand : EvaluatorBase
{
    /// <summary>
    /// Reference-point children, built once by RefreshValues; while null, EnumerateChildren reports
    /// no children.
    /// </summary>
    private CalcerList<ICalcerHost> corners;

    /// <summary>
    /// Stores the literals first. Only for native components does it then create the point-rule
    /// child and the reference points, and after that it always attaches the region, outline and
    /// inherited-context children.
    /// </summary>
    internal LineLoadCommand(CalcerNode owner, AnnotationToolCommand command, string name, double size, Dimension dimension, bool first, bool isNativeComponent)
        : base(owner, command, name, dimension, first)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(995045013));
        SetCalcerLiteral(sizeDescriptor, false, size);
        // Every new section starts as the ChannelU kind, whatever size is passed in.
        SetCalcerLiteral(pointDescriptor, false, new SectionState(SectionKind.ChannelU));
        if (isNativeComponent)
        {
            // The rule is built on a child ensured under the centroid key, and RefreshValues then
            // creates the reference points the rule reads its index and factors from.
            new PointFormulaRule(EnsureChild(NamedItem3.CentroidKey, true), NamedItem3.CentroidKey);
            RefreshValues();
        }
        new ProfileCurveBuilder(EnsureChild(NamedItem3.RegionList, true), NamedItem3.RegionList, NamedItem3.CalcValueKey);
        new SectionOutlineBuilder(EnsureChild(NamedItem3.OutlineKey, false), NamedItem3.OutlineKey, this);
        new ContextCalcer(EnsureChild(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
    }

    /// <summary>
    /// Literal that contains the section state
    /// </summary>
    internal static readonly LiteralDescriptor pointDescriptor = new LiteralDescriptor(typeof(LineLoadCommand),
                                                                                       new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995045050)), StringDecoder.GetString(995045743), StringDecoder.GetString(994830809), StringDecoder.GetString(995041507), null),
                                                                                       typeof(SectionState), null, false, false);

    /// <summary>
    /// Literal that contains the section size
    /// </summary>
    internal static readonly TypedValueNode sizeDescriptor = new TypedValueNode(typeof(LineLoadCommand),
                                                                               new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(995045730)), StringDecoder.GetString(995045655), StringDecoder.GetString(995041461), StringDecoder.GetString(995045013), null),
                                                                               AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// Integer stored on each reference point that picks the formula in PointFormulaRule: 0 for the
    /// centroid, 1 for web points, 2 for outline points and 3 for the origin.
    /// </summary>
    internal static readonly LiteralDescriptor indexDescriptor = new LiteralDescriptor(typeof(LineLoadCommand),
                                                                                       new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995045675)), StringDecoder.GetString(995042094), string.Empty, string.Empty, null),
                                                                                       typeof(int), null, false, false);

    /// <summary>
    /// Fraction of the width added in x. Only index-2 points use it; the web formula and the
    /// centroid and origin cases ignore it.
    /// </summary>
    internal static readonly LiteralDescriptor xFactorDescriptor = new LiteralDescriptor(typeof(LineLoadCommand),
                                                                                         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995045852)), StringDecoder.GetString(994611067), string.Empty, string.Empty, null),
                                                                                         typeof(double), null, false, false);

    /// <summary>
    /// Fraction applied in y: index-1 points multiply it by the web depth, index-2 points by the
    /// raw size.
    /// </summary>
    internal static readonly LiteralDescriptor yFactorDescriptor = new LiteralDescriptor(typeof(LineLoadCommand),
                                                                                         new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(995045873)), StringDecoder.GetString(994610978), string.Empty, string.Empty, null),
                                                                                         typeof(double), null, false, false);

    /// <summary>
    /// Calculates the flange and web slenderness ratios and the resulting zone
    /// </summary>
    internal override (ItemKind2, double, double) ResolveZoneFactors(RegionBuilder2 regionBuilder, DesignOption option, double factor)
    {
        // The size literal goes through the region builder's conversions, and the result is the
        // key for every table lookup below.
        double height = regionBuilder.ApplyConversions(this, new LiteralDescriptor[] { sizeDescriptor });
        // Any kind other than ChannelU is looked up as ChannelP.
        SectionKind kind = ((SectionState)GetLiteralValue(pointDescriptor)).Kind == SectionKind.ChannelU ? SectionKind.ChannelU : SectionKind.ChannelP;
        double width = SteelSectionTables.GetValue(kind, Axis.Width, height);
        double webThickness = SteelSectionTables.GetValue(kind, Axis.WebThickness, height);
        double flangeThickness = SteelSectionTables.GetValue(kind, Axis.FlangeThickness, height);
        // Example: width 50 and flange thickness 8 give a flange ratio of 6.25; height 100 and web
        // thickness 6 give a web ratio of (100 - 16) / 6 = 14.
        double flangeRatio = width / flangeThickness;
        double webRatio = (height - 2d * flangeThickness) / webThickness;
        // The square root of 5/6, about 0.913, is passed to zone selection as the channel shape
        // factor.
        double shapeFactor = Math.Sqrt(5d / 6d);
        // The zone is returned together with both ratios, so callers get the values the zone was
        // chosen from.
        return (NamedItem3.SelectZone(SectionShape.Channel, option, flangeRatio, webRatio, shapeFactor, factor, ComputeMaxRatio(regionBuilder)), flangeRatio, webRatio);
    }

    protected override void RegisterOutputs(Dictionary<object, IOutputItem> outputs)
    {
        base.RegisterOutputs(outputs);
        // Each output is appended after the base outputs, in the order state, size, value cell.
        AddOutput(CreatePointOutput());
        AddOutput(CreateDoubleOutput());
        AddOutput(BuildValueCell());
    }

    internal override CalcItem<ConvertedValue> BuildValueCell()
    {
        // Offers as choices only the command's Dimension items whose primary item is not an angle.
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true,
                                                    GetCommand().BuildCalcList().Where(item => item is Dimension && item.GetPrimaryItem() != CalcerTypeCodeValue.Angle),
                                                    ColumnMode.ComboBox, false, true, false, false, true, GetContext(), CaseTextSource, false,
                                                    StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal CalcItem<double> CreateDoubleOutput()
    {
        // The size choices come from the scaled first table column for the kind stored at the
        // moment this runs.
        return CalcItem<double>.GetOrCreate(false, sizeDescriptor, sizeDescriptor, this, DefaultFlag, true,
                                            SteelSectionTables.GetScaledFirstColumn(((SectionState)GetLiteralValue(pointDescriptor)).Kind),
                                            ColumnMode.ComboBox, false, true, false, false, false, GetContext(), CaseTextSource, false,
                                            StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal CalcItem<SectionState> CreatePointOutput()
    {
        // Unlike the size output, this output is keyed by the tuple (2, pointDescriptor) rather
        // than by the descriptor alone.
        return CalcItem<SectionState>.GetOrCreate(false, (2, pointDescriptor), pointDescriptor, this, DefaultFlag, true,
                                                  SectionState.GetOptions(),
                                                  ColumnMode.ComboBox, false, false, false, false, false, GetContext(), CaseTextSource, false,
                                                  StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        if (corners == null)
        {
            // A fresh empty array is returned instead of null, so callers can iterate without
            // checking.
            return new ICalcerHost[0];
        }
        return corners;
    }

    /// <summary>
    /// Creates the reference points of the section
    /// </summary>
    internal override void RefreshValues()
    {
        // Makes the method idempotent: the points are created at most once per instance.
        if (corners != null)
        {
            return;
        }

        // Each point is a new CalcerKeys2 child holding its label, formula index and both factors,
        // which PointFormulaRule later reads back from the host.
        ICalcerHost CreateCorner(string label, int index, double xFactor, double yFactor)
        {
            var corner = new CalcerKeys2(this, GetContext());
            corner.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, label);
            corner.SetCalcerLiteral(indexDescriptor, true, index);
            corner.SetCalcerLiteral(xFactorDescriptor, true, xFactor);
            corner.SetCalcerLiteral(yFactorDescriptor, true, yFactor);
            return corner;
        }

        // The centroid and the origin both have zero factors; only their indices, 0 and 3, tell
        // them apart.
        ICalcerHost centroid = CreateCorner(StringDecoder.GetString(994800054), 0, 0d, 0d);
        ICalcerHost origin = CreateCorner(StringDecoder.GetString(995045802), 3, 0d, 0d);
        // All three web points share index 1, so their x factor is ignored; y factors of 0.5, 0
        // and -0.5 place them at the top, middle and bottom of the web depth.
        ICalcerHost webTop = CreateCorner(StringDecoder.GetString(995041902), 1, 0.5, 0.5);
        ICalcerHost webMiddle = CreateCorner(StringDecoder.GetString(995041914), 1, 0.5, 0d);
        ICalcerHost webBottom = CreateCorner(StringDecoder.GetString(995041798), 1, 0.5, -0.5);
        // The nine outline points use index 2, with factors on a 3 by 3 grid from -0.5 to 0.5.
        ICalcerHost topLeft = CreateCorner(StringDecoder.GetString(995041816), 2, -0.5, 0.5);
        ICalcerHost top = CreateCorner(StringDecoder.GetString(995041810), 2, 0d, 0.5);
        ICalcerHost topRight = CreateCorner(StringDecoder.GetString(995041828), 2, 0.5, 0.5);
        ICalcerHost left = CreateCorner(StringDecoder.GetString(995041854), 2, -0.5, 0d);
        ICalcerHost right = CreateCorner(StringDecoder.GetString(995041840), 2, 0.5, 0d);
        ICalcerHost bottomLeft = CreateCorner(StringDecoder.GetString(995041994), 2, -0.5, -0.5);
        ICalcerHost bottom = CreateCorner(StringDecoder.GetString(995042012), 2, 0d, -0.5);
        ICalcerHost bottomRight = CreateCorner(StringDecoder.GetString(995042006), 2, 0.5, -0.5);

        // The list order, not the creation order, is the order EnumerateChildren yields.
        corners = new CalcerList<ICalcerHost>(this, false, new ICalcerHost[]
        {
            centroid, origin, webTop, webBottom, webMiddle, topLeft, topRight, bottomRight, bottomLeft, top, bottom, left, right
        });
    }

    internal override IEnumerable<PropertyBag> ComputeElements(ICalcerHost host)
    {
        var values = new ValuePair(host, this);
        // Base elements come first; if the size or the state cannot be read, they are returned
        // with nothing added.
        var items = new List<PropertyBag>(base.ComputeElements(host));
        if (!values.TryGetValue(sizeDescriptor, out dynamic sizeValue))
        {
            return items;
        }
        double size = sizeValue;
        if (!values.TryGetValue(pointDescriptor, out dynamic stateValue))
        {
            return items;
        }
        SectionState state = stateValue;
        // A kind other than ChannelU or ChannelP leaves the prefix empty.
        string prefix = string.Empty;
        switch (state.Kind)
        {
            case SectionKind.ChannelU:
                prefix = StringDecoder.GetString(994760628);
                break;
            case SectionKind.ChannelP:
                prefix = StringDecoder.GetString(995044995);
                break;
        }
        // The second pair's text is the prefix followed by the size times ten, formatted by
        // ToString; for example, a size of 12 becomes the prefix plus "120".
        items.Add(new PropertyBag(StringDecoder.GetString(995059556), 1d, new[]
        {
            (StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
            (StringDecoder.GetString(994796021), prefix + (size * 10d).ToString())
        }));
        return items;
    }

    /// <summary>
    /// Rule that calculates the position of a reference point of the section
    /// </summary>
    [Serializable]
    internal sealed class PointFormulaRule : RuleBase
    {
        /// <summary>
        /// Passes the owner and descriptor to the base rule with a false flag and a decoded name.
        /// </summary>
        internal PointFormulaRule(CalcerNode owner, LiteralDescriptor descriptor)
            : base(owner, descriptor, false, StringDecoder.GetString(994725065))
        {
        }

        /// <summary>
        /// Reads five values from the host: index, both factors, state and size. The returned flag
        /// is true only when all five were found, and reading goes on after a miss.
        /// </summary>
        internal override bool TryEvaluate(ICalcerHost host, out object result)
        {
            bool success = true;
            if (!host.TryGetValue2(indexDescriptor, out dynamic index))
            {
                success = false;
            }
            if (!host.TryGetValue2(xFactorDescriptor, out dynamic xFactor))
            {
                success = false;
            }
            if (!host.TryGetValue2(yFactorDescriptor, out dynamic yFactor))
            {
                success = false;
            }
            if (!host.TryGetValue2(pointDescriptor, out dynamic stateValue))
            {
                success = false;
            }
            SectionState state = stateValue;
            if (!host.TryGetValue2(sizeDescriptor, out dynamic sizeValue))
            {
                success = false;
            }
            double size = sizeValue;
            // The default result is (0, 0), kept for index 3 and for any index not handled below.
            result = new Point2D(0d, 0d);

            // Uses the same ChannelU-or-ChannelP mapping as ResolveZoneFactors.
            SectionKind kind = state.Kind == SectionKind.ChannelU ? SectionKind.ChannelU : SectionKind.ChannelP;
            if (index == 0)
            {
                // The centroid lies at x = width/2 - centroidOffset; for example, width 50 and
                // offset 15 give (10, 0).
                double centroidOffset = SteelSectionTables.GetValue(kind, Axis.CentroidOffset, size);
                double width = SteelSectionTables.GetValue(kind, Axis.Width, size);
                result = new Point2D(width / 2d - centroidOffset, 0d);
            }
            else if (index == 3)
            {
                result = new Point2D(0d, 0d);
            }
            else if (index == 1)
            {
                // Web points lie at x = webThickness - centroidOffset and y = webDepth * yFactor;
                // for example, thickness 6, offset 15 and depth 80 with factor 0.5 give (-9, 40).
                double centroidOffset = SteelSectionTables.GetValue(kind, Axis.CentroidOffset, size);
                double webThickness = SteelSectionTables.GetValue(kind, Axis.WebThickness, size);
                double webDepth = SteelSectionTables.GetValue(kind, Axis.WebDepth, size);
                result = new Point2D(-centroidOffset + webThickness, webDepth * yFactor);
            }
            else if (index == 2)
            {
                // Outline points lie at x = width/2 - offset + width * xFactor and y = size *
                // yFactor. For example, width 50, offset 15, size 100 and factors -0.5 and 0.5
                // give (-15, 50); the size here is the unconverted literal.
                double centroidOffset = SteelSectionTables.GetValue(kind, Axis.CentroidOffset, size);
                double width = SteelSectionTables.GetValue(kind, Axis.Width, size);
                result = new Point2D(width / 2d - centroidOffset + width * xFactor, size * yFactor);
            }
            return success;
        }
    }
}
