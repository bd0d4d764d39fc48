/// <summary>
/// Models a rectangular section command that holds four sizing values (YCoordinate, XCoordinate,
/// MRatio, PRatio) and up to two element groups of start/end ranges. The constructor seeds these
/// values and groups. When not loading, it can also attach a PointBuilder and call RefreshValues,
/// which creates nine child hosts at normalized offsets; PointBuilder later scales each host's
/// offset by the section sizes to give a Point2D. ResolveZoneFactors turns the converted sizes into
/// two factors for zone selection, RegisterOutputs exposes the editable items, and ComputeElements
/// appends text rows for sizes, ratios and every group range. The groups can stay null after
/// loading, so each reader checks them before use.
/// </summary>
[System.SerializableAttribute()]
internal sealed class BeamSpanCommand : EvaluatorBase
{
    internal System.ValueTuple<double, double>[] FirstVertices;

    internal System.ValueTuple<double, double>[] SecondVertices;

    /// <summary>
    /// Nine child hosts built once by RefreshValues; stays null until then, and EnumerateChildren
    /// reports an empty sequence while it is null.
    /// </summary>
    private CalcerList<Dialogs.ICalcerHost> corners;

    /// <summary>
    /// Group of range entries from firstStart/firstEnd. It is null after loading when those inputs
    /// are not both positive, so RegisterOutputs and ComputeElements check it before use.
    /// </summary>
    internal ElementGroup PrimaryChild;

    internal ElementGroup SecondaryChild;

    /// <summary>
    /// The same ratio seeds both MRatio and PRatio, so the two start out equal and ComputeElements
    /// prints a single ratio until one is changed.
    /// </summary>
    internal BeamSpanCommand(CalcerNode parent, AnnotationToolCommand command, string name, double yValue, double xValue, Dimension dimension, bool isLoading, double ratio, double firstStart, double firstEnd, double secondStart, double secondEnd, bool createPoints) : 
            base(parent, command, name, dimension, isLoading)
    {
        this.SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994748990));
        this.SetCalcerLiteral(YCoordinate, false, yValue);
        this.SetCalcerLiteral(XCoordinate, false, xValue);
        this.SetCalcerLiteral(MRatio, false, ratio);
        this.SetCalcerLiteral(PRatio, false, ratio);
        this.SetCalcerLiteral(NamedItem3.IsEnabled, false, true);
        // A group gets its first entry only when both bounds are positive; for example, firstStart
        // 2 with firstEnd 0 creates no group here.
        if (firstStart > 0 && firstEnd > 0)
        {
            this.PrimaryChild = new ElementGroup(this, command, StringDecoder.GetString(995055583), StringDecoder.GetString(995055583), 0, isLoading, new Dialogs.ICalcerHost[0]);
            this.PrimaryChild.InsertEntryAfter(null, firstStart, firstEnd);
        }

        if (secondStart > 0 && secondEnd > 0)
        {
            this.SecondaryChild = new ElementGroup(this, command, StringDecoder.GetString(995055570), StringDecoder.GetString(995055570), 0, isLoading, new Dialogs.ICalcerHost[0]);
            this.SecondaryChild.InsertEntryAfter(null, secondStart, secondEnd);
        }

        // On a fresh command, both groups are guaranteed to exist (possibly empty), so later code
        // never sees null. When loading, they may stay null.
        if (isLoading == false)
        {
            if (this.PrimaryChild == null)
            {
                this.PrimaryChild = new ElementGroup(this, command, StringDecoder.GetString(995055583), StringDecoder.GetString(995055583), 0, isLoading, new Dialogs.ICalcerHost[0]);
            }

            if (this.SecondaryChild == null)
            {
                this.SecondaryChild = new ElementGroup(this, command, StringDecoder.GetString(995055570), StringDecoder.GetString(995055570), 0, isLoading, new Dialogs.ICalcerHost[0]);
            }

            // Points are set up only for a fresh command: the PointBuilder is registered on the
            // point list node, and RefreshValues then creates the nine hosts it evaluates against.
            if (createPoints == true)
            {
                new BeamSpanCommand.PointBuilder(this.GetChildNode(NamedItem3.PointList, true), NamedItem3.PointList);
                this.RefreshValues();
            }
        }

        // These three builders are registered whether or not the command is loading, each on its
        // own child node and given this command.
        new SectionProfileBuilder(this.GetChildNode(NamedItem3.RegionList, false), NamedItem3.RegionList, NamedItem3.CalcValueKey, this);
        new SectionProfileBuilder3(this.GetChildNode(NamedItem3.SegmentKey, false), NamedItem3.SegmentKey, this);
        new SectionGeometryBuilder(this.GetChildNode(NamedItem3.Inherited, false), NamedItem3.Inherited, this);
    }

    /// <summary>
    /// Descriptor for the Y size, read back through ApplyConversions in ResolveZoneFactors and
    /// through TryGetValue in ComputeElements and PointBuilder.
    /// </summary>
    internal static readonly TypedValueNode YCoordinate = new TypedValueNode(typeof(BeamSpanCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995055585)), StringDecoder.GetString(995055514), StringDecoder.GetString(995055524), StringDecoder.GetString(994748990), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode XCoordinate = new TypedValueNode(typeof(BeamSpanCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995055213)), StringDecoder.GetString(995055110), StringDecoder.GetString(995055120), StringDecoder.GetString(994748990), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode MRatio = new TypedValueNode(typeof(BeamSpanCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995055299)), StringDecoder.GetString(995055348), StringDecoder.GetString(994752719), StringDecoder.GetString(994748990), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);

    internal static readonly TypedValueNode PRatio = new TypedValueNode(typeof(BeamSpanCommand), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995055261)), StringDecoder.GetString(995055286), StringDecoder.GetString(994752450), StringDecoder.GetString(994748990), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);

    /// <summary>
    /// Per-host double offset, set to -0.5, 0 or 0.5 on each child host by RefreshValues and read
    /// by PointBuilder to place that host's point.
    /// </summary>
    internal static readonly CalcerProperty NormalizedX = new CalcerProperty(typeof(BeamSpanCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995055938)), StringDecoder.GetString(994611067), string.Empty, string.Empty, default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(double), default(System.Enum), false, false);

    internal static readonly CalcerProperty NormalizedY = new CalcerProperty(typeof(BeamSpanCommand), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995055991)), StringDecoder.GetString(994610978), string.Empty, string.Empty, default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), typeof(double), default(System.Enum), false, false);

    /// <summary>
    /// Derives two factors from the converted sizes. Each subtracts twice one ratio from a size and
    /// divides by the other ratio. For example, xSize 30, ySize 50, MRatio 4 and PRatio 3 give
    /// xFactor (30 - 6) / 4 = 6 and yFactor (50 - 8) / 3 = 14.
    /// </summary>
    internal override System.ValueTuple<ItemKind2, double, double> ResolveZoneFactors(RegionBuilder2 builder, DesignOption option, double factor)
    {
        double xSize = builder.ApplyConversions(this, XCoordinate);
        double ySize = builder.ApplyConversions(this, YCoordinate);
        double mRatio = builder.ApplyConversions(this, MRatio);
        double pRatio = builder.ApplyConversions(this, PRatio);
        // With double arithmetic, a zero divisor yields infinity or NaN instead of throwing.
        double xFactor = (xSize - (2 * pRatio)) / mRatio;
        double yFactor = (ySize - (2 * mRatio)) / pRatio;
        var reduction = System.Math.Sqrt(0.8695652173913044);
        // The zone is chosen by SelectZone with a rectangle shape, the two factors, the fixed
        // reduction, the caller's factor and the maximum ratio computed over both groups. The
        // factors are also returned alongside the chosen zone.
        return new System.ValueTuple<ItemKind2, double, double>(NamedItem3.SelectZone(SectionShape.Rectangle, option, xFactor, yFactor, reduction, factor, this.ComputeMaxRatio(builder, new ElementGroup[] { this.PrimaryChild, this.SecondaryChild })), xFactor, yFactor);
    }

    /// <summary>
    /// Adds the base outputs first, then the value cell, the Y, X, M and P items in that order, and
    /// finally a data source for each group that exists.
    /// </summary>
    protected override void RegisterOutputs(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> outputs)
    {
        base.RegisterOutputs(outputs);
        this.AddOutputItem(this.BuildValueCell());
        this.AddOutputItem(this.CreateYSeries());
        this.AddOutputItem(this.CreateXSeries());
        this.AddOutputItem(this.CreateMSeries());
        this.AddOutputItem(this.CreatePSeries());
        if (this.PrimaryChild != null)
        {
            this.AddOutputItem(this.PrimaryChild.CreateDataSource());
        }

        if (this.SecondaryChild != null)
        {
            this.AddOutputItem(this.SecondaryChild.CreateDataSource());
        }
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal override CalcItem<ConvertedValue> BuildValueCell()
    {
        // Offers only the tool command's calc list entries that are Dimension values whose primary
        // item is not HvacDuctCurved.
        return CalcItem<ConvertedValue>.GetOrCreate(false, NamedItem3.CalcValueKey, NamedItem3.CalcValueKey, this, false, true, System.Linq.Enumerable.Where<ConvertedValue>(this.GetToolCommand().BuildCalcList(), value => (value is Dimension) && (value.GetPrimaryItem() != CalcerTypeCodeValue.HvacDuctCurved)), ColumnMode.Auto, false, true, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.On, null, false, null);
    }

    internal DoublePropertyItem CreateYSeries()
    {
        // Gets or creates the property item bound to YCoordinate on this command, using
        // DefaultFlag; the X, M and P variants below differ only in their descriptor.
        return DoublePropertyItem.GetOrCreate(YCoordinate, YCoordinate, this, this.DefaultFlag, true, ColumnMode.Auto, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.On, null, false, null);
    }

    internal DoublePropertyItem CreateXSeries()
    {
        return DoublePropertyItem.GetOrCreate(XCoordinate, XCoordinate, this, this.DefaultFlag, true, ColumnMode.Auto, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.On, null, false, null);
    }

    internal DoublePropertyItem CreateMSeries()
    {
        return DoublePropertyItem.GetOrCreate(MRatio, MRatio, this, this.DefaultFlag, true, ColumnMode.Auto, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.On, null, false, null);
    }

    internal DoublePropertyItem CreatePSeries()
    {
        return DoublePropertyItem.GetOrCreate(PRatio, PRatio, this, this.DefaultFlag, true, ColumnMode.Auto, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.On, null, false, null);
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal override System.Collections.Generic.IEnumerable<Dialogs.ICalcerHost> EnumerateChildren()
    {
        if (this.corners == null)
        {
            return new Dialogs.ICalcerHost[] {};
        }

        return this.corners;
    }

    internal override void RefreshValues()
    {
        // The hosts are built once; later calls leave the existing list and any changed values
        // untouched.
        if (this.corners == null)
        {
            var topLeft = new CalcerKeys2(this, this.GetContext());
            topLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059288));
            // Offsets are fractions of the section sizes with the origin at the center. Here x
            // -0.5 and y 0.5 place this host at the top-left.
            topLeft.SetCalcerLiteral(NormalizedX, true, -0.5);
            topLeft.SetCalcerLiteral(NormalizedY, true, 0.5);
            var topCenter = new CalcerKeys2(this, this.GetContext());
            topCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059283));
            topCenter.SetCalcerLiteral(NormalizedX, true, 0.0d);
            topCenter.SetCalcerLiteral(NormalizedY, true, 0.5);
            var topRight = new CalcerKeys2(this, this.GetContext());
            topRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059306));
            topRight.SetCalcerLiteral(NormalizedX, true, 0.5);
            topRight.SetCalcerLiteral(NormalizedY, true, 0.5);
            var middleLeft = new CalcerKeys2(this, this.GetContext());
            middleLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059325));
            middleLeft.SetCalcerLiteral(NormalizedX, true, -0.5);
            middleLeft.SetCalcerLiteral(NormalizedY, true, 0.0d);
            var center = new CalcerKeys2(this, this.GetContext());
            center.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994800054));
            center.SetCalcerLiteral(NormalizedX, true, 0.0d);
            center.SetCalcerLiteral(NormalizedY, true, 0.0d);
            var middleRight = new CalcerKeys2(this, this.GetContext());
            middleRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059316));
            middleRight.SetCalcerLiteral(NormalizedX, true, 0.5);
            middleRight.SetCalcerLiteral(NormalizedY, true, 0.0d);
            var bottomLeft = new CalcerKeys2(this, this.GetContext());
            bottomLeft.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059215));
            bottomLeft.SetCalcerLiteral(NormalizedX, true, -0.5);
            bottomLeft.SetCalcerLiteral(NormalizedY, true, -0.5);
            var bottomCenter = new CalcerKeys2(this, this.GetContext());
            bottomCenter.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(994690885));
            bottomCenter.SetCalcerLiteral(NormalizedX, true, 0.0d);
            bottomCenter.SetCalcerLiteral(NormalizedY, true, -0.5);
            var bottomRight = new CalcerKeys2(this, this.GetContext());
            bottomRight.SetCalcerLiteral(CalcerKeys2.ItemCountKey, true, StringDecoder.GetString(995059206));
            bottomRight.SetCalcerLiteral(NormalizedX, true, 0.5);
            bottomRight.SetCalcerLiteral(NormalizedY, true, -0.5);
            // List order is the four corners clockwise from top-left, then the top, bottom, left
            // and right midpoints, then the center; it differs from the order of creation above.
            this.corners = new CalcerList<Dialogs.ICalcerHost>(this, false, new Dialogs.ICalcerHost[] { topLeft, topRight, bottomRight, bottomLeft, topCenter, bottomCenter, middleLeft, middleRight, center });
        }
    }

    /// <summary>
    /// Starts from the base rows and adds one summary row plus one row per group entry. If any of
    /// the four values cannot be read, the base rows are returned unchanged.
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<PropertyBag> ComputeElements(Dialogs.ICalcerHost host)
    {
        var values = new ValuePair(host, this);
        var rows = new System.Collections.Generic.List<PropertyBag>(base.ComputeElements(host));

        dynamic yObject;
        if (!values.TryGetValue(YCoordinate, out yObject))
        {
            return rows;
        }

        // The dynamic value is converted to double at run time.
        double ySize = yObject;

        dynamic xObject;
        if (!values.TryGetValue(XCoordinate, out xObject))
        {
            return rows;
        }

        double xSize = xObject;

        dynamic mObject;
        if (!values.TryGetValue(MRatio, out mObject))
        {
            return rows;
        }

        double mRatio = mObject;

        dynamic pObject;
        if (!values.TryGetValue(PRatio, out pObject))
        {
            return rows;
        }

        double pRatio = pObject;

        string ratioText;
        // Equal ratios print one number and different ratios print both. Each is scaled by 10 for
        // display, so MRatio 0.4 and PRatio 0.3 print as 4 and 3.
        if (mRatio != pRatio)
        {
            ratioText = StringDecoder.GetString(995055912) + (mRatio * 10d).ToString() + StringDecoder.GetString(995055906) + (pRatio * 10d).ToString();
        }
        else
        {
            ratioText = (mRatio * 10d).ToString();
        }

        string sizeText;
        // The same rule applies to sizes: xSize 3 and ySize 5 print both values, 30 and 50, with a
        // separator between them, while equal sizes print one value.
        if (xSize != ySize)
        {
            sizeText = (xSize * 10d).ToString() + StringDecoder.GetString(994823860) + (ySize * 10d).ToString();
        }
        else
        {
            sizeText = (xSize * 10d).ToString();
        }

        // Summary row that combines the size text and ratio text with fixed labels.
        rows.Add(new PropertyBag(StringDecoder.GetString(995059556), 1d, new System.ValueTuple<string, string>[]
        {
            new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
            new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995055924) + sizeText + StringDecoder.GetString(994823885) + ratioText)
        }));

        if (this.PrimaryChild != null)
        {
            // One row per primary entry, showing its start (DepthKey) and end (Depth) scaled by
            // 10; for example, start 1.5 and end 4 print as 15 and 40.
            foreach (ElementDescriptor element in this.PrimaryChild.items)
            {
                var elementValues = new ValuePair(host, element);
                dynamic startObject;
                elementValues.TryGetValue(ElementDescriptor.DepthKey, out startObject);
                double start = startObject;
                dynamic endObject;
                elementValues.TryGetValue(ElementDescriptor.Depth, out endObject);
                double end = endObject;
                // Primary rows use the PropertyBag overload with the extra 0 argument, while
                // secondary rows below pass 2 and no third number.
                rows.Add(new PropertyBag(StringDecoder.GetString(995059556), 1d, 0d, new System.ValueTuple<string, string>[]
                {
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (start * 10d).ToString() + StringDecoder.GetString(994823860) + (end * 10d).ToString())
                }));
            }
        }

        if (this.SecondaryChild != null)
        {
            // Secondary entries are listed the same way as primary ones and follow them in the
            // result.
            foreach (ElementDescriptor element in this.SecondaryChild.items)
            {
                var elementValues = new ValuePair(host, element);
                dynamic startObject;
                elementValues.TryGetValue(ElementDescriptor.DepthKey, out startObject);
                double start = startObject;
                dynamic endObject;
                elementValues.TryGetValue(ElementDescriptor.Depth, out endObject);
                double end = endObject;
                rows.Add(new PropertyBag(StringDecoder.GetString(995059556), 2d, new System.ValueTuple<string, string>[]
                {
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994810521), StringDecoder.GetString(994795822)),
                    new System.ValueTuple<string, string>(StringDecoder.GetString(994796021), StringDecoder.GetString(995056078) + (start * 10d).ToString() + StringDecoder.GetString(994823860) + (end * 10d).ToString())
                }));
            }
        }

        return rows;
    }

    [System.Serializable]
    internal sealed class PointBuilder : ComputedValueBase
    {
        /// <summary>
        /// Registers on the given node under the given key; the constructor of BeamSpanCommand
        /// attaches it to the point list node.
        /// </summary>
        internal PointBuilder(CalcerNode node, CalcerProperty key) : 
                base(node, key, false, StringDecoder.GetString(994725065))
        {
        }

        internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
        {
            // All four lookups run even after one fails, because each failure only clears the flag
            // instead of returning early.
            bool success = true;
            dynamic normalizedX;
            if (!host.TryGetValue2(BeamSpanCommand.NormalizedX, out normalizedX))
            {
                success = false;
            }

            dynamic normalizedY;
            if (!host.TryGetValue2(BeamSpanCommand.NormalizedY, out normalizedY))
            {
                success = false;
            }

            dynamic xSize;
            if (!host.TryGetValue2(BeamSpanCommand.XCoordinate, out xSize))
            {
                success = false;
            }

            dynamic ySize;
            if (!host.TryGetValue2(BeamSpanCommand.YCoordinate, out ySize))
            {
                success = false;
            }

            // Each scaled offset is multiplied by its section size. No point is assigned when a
            // lookup fails, so callers must check the returned flag before using it.
            if (!success)
            {
                result = null;
                return false;
            }

            // Offsets are scaled by the matching sizes; for example, xSize 30 and ySize 50 at
            // offsets (-0.5, 0.5) give the point (-15, 25).
            result = new devDept.Geometry.Point2D(xSize * normalizedX, ySize * normalizedY);
            return success;
        }
    }
}
