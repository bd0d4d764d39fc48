/*
 * Builds the load entries for every structural member and appends them to the builder's shared
 * collections: regionLabels, HatchEntries, styledLabels, Segments, Markers, textOffsets and
 * dimensionOffsets, along with AddElement calls. GenerateLoads first reads its settings from the
 * source: a step value dx, a factor dc chosen by a choice kind, and a series of load cases and
 * flags from the layout. It then runs one pass per member kind, each selected by a DelegateCache
 * predicate. The seismic passes copy entries that earlier passes already added, scaled by dy, so
 * the order of the passes decides which entries are copied. The nested filter classes hold the one
 * member or node that a pass compares entries against.
 */
using System;
using System.Linq;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// Fills the shared entry collections in one sweep over GetAllItemsWithChildren, once per pass.
    /// Nothing is cleared here, so each call appends to whatever the collections already hold.
    /// </summary>
    private void GenerateLoads()
    {
        // Three source settings drive every pass: the axis kind supplies dx, the region supplies
        // the choice kind, and the layout flags supply every load case and boolean switch read
        // below.
        AxisKind axisKind = GetSource().GetCalcEngine();
        var choiceSource = GetSource().GetRegion();
        ArgumentFlags flags = GetSource().GetLayout();

        // dx is compared for exact equality with 0.35 in each seismic pass. That comparison
        // decides whether IsRigidKind or IsKnownKind filters the entries that get copied.
        double dx = ApplyConversions(axisKind, new CalcerKey[] { AxisKind.OpacityStepsProperty });
        ChoiceValue choice = ApplyConversions(choiceSource,
            new CalcerKey[] { ChoiceField.ChoiceKey });
        // dc keeps its 0 default for any choice kind outside the four cases. In that case dy is 0
        // and every seismic copy below carries a zero value.
        double dc = 0d;
        switch (choice.Kind)
        {
            case ChoiceKind.First2:
                dc = 1.4d;
                break;
            case ChoiceKind.Second:
                dc = 1.2d;
                break;
            case ChoiceKind.Third:
                dc = 1.0d;
                break;
            case ChoiceKind.Fourth:
                dc = 0.8d;
                break;
        }

        // dy is the scale applied to every seismic copy. For example, dx = 0.2 with
        // ChoiceKind.First2 gives dc = 1.4 and dy = 0.6 × 0.2 × 1.4 = 0.168. With
        // ChoiceKind.Fourth it gives 0.6 × 0.2 × 0.8 = 0.096.
        double dy = 0.6d * dx * dc;

        // When this flag is set, the region, fill and line passes use the full (total) value. When
        // it is clear, they use the reduced or average value and keep the full value only as the
        // last tuple element.
        bool useFullValue = ApplyConversions(flags, new CalcerKey[] { ArgumentFlags.SecondFlagKey });
        // m is computed once and passed unchanged to every FindPairedEntity call in the method.
        bool m = MatchesSelection();
        // seismicCase is the target case for every seismic copy. Each copy pass first maps it
        // through FindPairedEntity and skips the copy when the result is null.
        LoadCaseElement seismicCase = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey12 });
        // s is the layout case under CaseKey01. The passes pair it with FindPairedEntity to get
        // the dead-load element, and they add no dead-load entry while s is null.
        LoadCaseElement s = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey01 });
        LoadCaseElement extraCase = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey06 });
        LoadCaseElement phaseCase = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey05 });
        LoadCaseElement stepCase = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey04 });
        LoadCaseElement finishCase = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey02 });
        LoadCaseElement trimCase = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey13 });
        // When this flag is clear, channel load segments are reduced to their positive parts and
        // negative trims are dropped. When it is set, negative values pass through.
        bool allowNegative = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.ThirdFlagKey });
        // Eight cases split the first pass's loads by component (sine or cosine of the angle, for
        // total or for density) and by sign. Each computed value goes to the positive or the
        // negative case.
        LoadCaseElement sinCasePositive = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey14 });
        LoadCaseElement sinCaseNegative = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey15 });
        LoadCaseElement cosCasePositive = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey16 });
        LoadCaseElement cosCaseNegative = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey17 });
        LoadCaseElement densitySinCasePositive = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey18 });
        LoadCaseElement densitySinCaseNegative = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey19 });
        LoadCaseElement densityCosCasePositive = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey20 });
        LoadCaseElement densityCosCaseNegative = ApplyConversions(GetSource().GetLayout(),
            new CalcerKey[] { ArgumentFlags.CaseKey21 });

        // First pass: for each DynamicValue, resolves its total and density loads along the angle
        // in Sharpness into sine and cosine parts. Each part becomes a regionLabels entry.
        foreach (DynamicValue item in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsQuEntity))
        {
            // A member whose Inset, Weight and Clearance add to exactly 0 gets no entries here,
            // even if its Density is non-zero.
            if (item.Inset + item.Weight + item.Clearance != 0d)
            {
                double total = item.Inset + item.Weight + item.Clearance;
                // Example: total = 10 and Sharpness = π/6 give ans = 10 × 0.5 = 5 and bkw = −10 ×
                // cos(π/6) ≈ −8.66. That member gets a sine entry in sinCasePositive and a cosine
                // entry in cosCaseNegative.
                double ans = total * Math.Sin(item.Sharpness);
                double bkw = total * -1d * Math.Cos(item.Sharpness);
                double csi = item.Density * Math.Sin(item.Sharpness);
                double dbk = item.Density * -1d * Math.Cos(item.Sharpness);

                // Values inside ±0.001 count as zero and add no entry. Each of the four parts adds
                // at most one entry, in the positive case or the negative case but never both.
                if (ans > 0.001)
                {
                    // The case is paired twice: the inner FindPairedEntity result is fed back
                    // through the lookup. A PressureLoad is attached only when the member has a
                    // Profile, and otherwise that slot is null.
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, sinCasePositive, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826535), ans,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003834), sinCasePositive, ans, item.Steps, item.Profile),
                        ans));
                }
                else if (ans < -0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, sinCaseNegative, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826535), ans,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003834), sinCaseNegative, ans, item.Steps, item.Profile),
                        ans));
                }

                // The cosine part uses the string key 994826559 in place of the sine part's
                // 994826535. Its sign comes from the −1 factor applied to Math.Cos above.
                if (bkw > 0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, cosCasePositive, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826559), bkw,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003485), cosCasePositive, bkw, item.Steps, item.Profile),
                        bkw));
                }
                else if (bkw < -0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, cosCaseNegative, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826559), bkw,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003485), cosCaseNegative, bkw, item.Steps, item.Profile),
                        bkw));
                }

                // The density parts repeat the same sign split on Density alone. Each sign uses
                // its own PressureLoad name string, unlike the total parts, whose two signs share
                // one string.
                if (csi > 0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, densitySinCasePositive, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826535), csi,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003492), densitySinCasePositive, csi, item.Steps, item.Profile),
                        csi));
                }
                else if (csi < -0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, densitySinCaseNegative, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826535), csi,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003413), densitySinCaseNegative, csi, item.Steps, item.Profile),
                        csi));
                }

                if (dbk > 0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, densityCosCasePositive, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826559), dbk,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003594), densityCosCasePositive, dbk, item.Steps, item.Profile),
                        dbk));
                }
                else if (dbk < -0.001)
                {
                    regionLabels.Add((item,
                        FindPairedEntity(item.IsDetailed, FindPairedEntity(item.IsDetailed, densityCosCaseNegative, GetSource().GetLayout(), m), GetSource().GetLayout(), m),
                        StringDecoder.GetString(994826559), dbk,
                        item.Profile == null ? null : new PressureLoad(StringDecoder.GetString(995003643), densityCosCaseNegative, dbk, item.Steps, item.Profile),
                        dbk));
                }
            }
        }

        // Second pass: expands each frame plan's LoadMap, which maps a load case to a list of
        // direction, span and magnitude entries. Each entry becomes up to three component loads
        // added through AddElement.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsAlpEntity))
        {
            foreach (var pair in plan.LoadMap)
            {
                LoadCaseElement loadCase = pair.Key;
                // ReadName is called for each case before its entries are expanded. Its result is
                // not kept.
                loadCase.ReadName();
                foreach (var entry in pair.Value)
                {
                    // Item2 and Item3 are the span's start and end fractions. Item4 and Item5 are
                    // the magnitudes at those ends, each multiplied by the direction vector Item1
                    // to give the six components.
                    double start = entry.Item2;
                    double end = entry.Item3;
                    double startX = entry.Item4 * entry.Item1.X;
                    double startY = entry.Item4 * entry.Item1.Y;
                    double startZ = entry.Item4 * entry.Item1.Z;
                    double endX = entry.Item5 * entry.Item1.X;
                    double endY = entry.Item5 * entry.Item1.Y;
                    double endZ = entry.Item5 * entry.Item1.Z;
                    // The six components above use Item1 as it stands before Normalize is called
                    // on it.
                    entry.Item1.Normalize();

                    // An entry that covers the whole span (0 to 1) with equal end magnitudes is
                    // written as a uniform load from 0 to 1, with the start component used for
                    // both ends.
                    if (start == 0d && end == 1d && entry.Item4 == entry.Item5)
                    {
                        // A component is written only if its absolute value exceeds 1 at either
                        // end, so direction components that come out at 1 or less at both ends add
                        // nothing.
                        if (Math.Abs(startX) > 1d || Math.Abs(endX) > 1d)
                        {
                            // Components are scaled by 0.0001 as they are written. Example: Item4
                            // = Item5 = 20000 along (1,0,0) gives startX = 20000 and a uniform
                            // value of 2.
                            AddElement(plan, loadCase, StringDecoder.GetString(994826535), startX * 0.0001, startX * 0.0001, 0d, 1d, StringDecoder.GetString(995003560), null);
                        }
                        if (Math.Abs(startY) > 1d || Math.Abs(endY) > 1d)
                        {
                            AddElement(plan, loadCase, StringDecoder.GetString(994826559), startY * 0.0001, startY * 0.0001, 0d, 1d, StringDecoder.GetString(995003560), null);
                        }
                        if (Math.Abs(startZ) > 1d || Math.Abs(endZ) > 1d)
                        {
                            // The Z component is written with its sign flipped. A direction of
                            // (0,0,1) with magnitude 20000 therefore gives −2 under the string key
                            // 994827259.
                            AddElement(plan, loadCase, StringDecoder.GetString(994827259), -startZ * 0.0001, -startZ * 0.0001, 0d, 1d, StringDecoder.GetString(995003560), null);
                        }
                    }
                    else
                    {
                        // A partial or varying span keeps its own start and end fractions, and the
                        // start and end components are scaled separately.
                        if (Math.Abs(startX) > 1d || Math.Abs(endX) > 1d)
                        {
                            AddElement(plan, loadCase, StringDecoder.GetString(994826535), startX * 0.0001, endX * 0.0001, start, end, StringDecoder.GetString(995003560), null);
                        }
                        if (Math.Abs(startY) > 1d || Math.Abs(endY) > 1d)
                        {
                            AddElement(plan, loadCase, StringDecoder.GetString(994826559), startY * 0.0001, endY * 0.0001, start, end, StringDecoder.GetString(995003560), null);
                        }
                        if (Math.Abs(startZ) > 1d || Math.Abs(endZ) > 1d)
                        {
                            AddElement(plan, loadCase, StringDecoder.GetString(994827259), -startZ * 0.0001, -endZ * 0.0001, start, end, StringDecoder.GetString(995003560), null);
                        }
                    }
                }
            }
        }

        // Third pass: turns each itemBounds record into point entries in HatchEntries, taken from
        // the record's pairs, its pressures and its design relations. Every value is added with a
        // negative sign.
        foreach (var bound in itemBounds)
        {
            // Only records whose Direction.Kind is the enum default are expanded. Records of any
            // other kind add nothing in this pass.
            if (bound.Item2.Direction.Kind == default)
            {
                foreach (var pairEntry in bound.Item2.Pairs)
                {
                    // Each pair chooses its second factor by its boolean: Item4 of the bound when
                    // true, Item5 when false. The first amount is always weighted by Item3.
                    double factor = pairEntry.Item3 ? bound.Item4 : bound.Item5;
                    // Example: amounts 2 and 3, Item3 = 1.5, flag false and Item5 = 0.5 give value
                    // = 2 × 1.5 + 3 × 0.5 = 4.5, stored as −4.5 under the second amount's unit.
                    double value = pairEntry.Item1.GetAmount() * bound.Item3 + pairEntry.Item2.GetAmount() * factor;
                    HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, pairEntry.Item2.GetUnit(), 0d, 0d, -value));
                }
                // The pressures read at the start and end marks are weighted by Item3 and Item5,
                // then added as one dead-load point entry.
                double startPressure = (double)bound.Item2.EvaluateQuery(bound.Item2.StartMark,
                    new CalcerKey[] { EntityRecord.Pressure });
                double endPressure = (double)bound.Item2.EvaluateQuery(bound.Item2.EndMark,
                    new CalcerKey[] { EntityRecord.Pressure });
                double total = startPressure * bound.Item3 + endPressure * bound.Item5;
                // Without the CaseKey01 case no dead-load point is added, but the pair entries
                // above and the relation entries below still are.
                if (s != null)
                {
                    LoadCaseElement deadElement = FindPairedEntity(false, s, GetSource().GetLayout(), m);
                    HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, deadElement, 0d, 0d, -total));
                }
                // The relations come back as a dynamic value and are iterated as ChildRef. Each
                // child that is neither an EdgeRef nor a CompositeMember is passed over.
                dynamic relations = bound.Item2.EvaluateQuery(bound.Item2.GetPrimaryKey(),
                    new CalcerKey[] { EntityRelation.RawDesignResults });
                foreach (ChildRef child in relations)
                {
                    // For an edge child, the record's PatternType chooses which two bound factors
                    // are applied to the edge's share. Each factor adds a separate negative point
                    // entry for the same target.
                    if (child is EdgeRef edge)
                    {
                        ChangeRecord record = (ChangeRecord)bound.Item2.EvaluateQuery(edge,
                            new CalcerKey[] { EdgeRef.NumberLiteral });
                        double share = (double)bound.Item2.EvaluateQuery(edge,
                            new CalcerKey[] { EdgeRef.ScaleLiteral });
                        Assignment target = (Assignment)bound.Item2.EvaluateQuery(child,
                            new CalcerKey[] { ChildItem2.Descriptor });
                        // Live pairs the share with Item3 and Item5. Example: share 0.5, Item3 =
                        // 4, Item5 = 2 add −2 and −1.
                        if (record.PatternType == dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Live)
                        {
                            HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, target, 0d, 0d, -bound.Item3 * share));
                            HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, target, 0d, 0d, -bound.Item5 * share));
                        }
                        else if (record.PatternType == dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Other)
                        {
                            // Other pairs the share with Item3 and Item4. Any other PatternType
                            // adds nothing for this edge.
                            HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, target, 0d, 0d, -bound.Item3 * share));
                            HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, target, 0d, 0d, -bound.Item4 * share));
                        }
                    }
                    else if (child is CompositeMember composite)
                    {
                        // A composite child adds two entries per evaluator node, with the node's
                        // factor and load case read from the node. It uses the same Item3 and
                        // Item5 pairing as Live.
                        foreach (BaseNode node in composite.Evaluator.Children)
                        {
                            double share = (double)bound.Item2.EvaluateQuery(node,
                                new CalcerKey[] { CallNode.FactorKey });
                            Assignment target = (Assignment)bound.Item2.EvaluateQuery(node,
                                new CalcerKey[] { CallNode.LoadCaseKey });
                            HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, target, 0d, 0d, -bound.Item3 * share));
                            HatchEntries.Add((bound.Item2.GetOwnerModel(), bound.Item1, target, 0d, 0d, -bound.Item5 * share));
                        }
                    }
                }
            }
        }

        // Fourth pass: the line-load counterpart of the bounds pass. It writes each plan's
        // PendingLoads through AddElement over the span Item4 to Item5, with values divided by
        // Item6 or by the loaded length.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsAlpEntityCopy1))
        {
            foreach (var pending in plan.PendingLoads)
            {
                if (pending.Item1.Direction.Kind == default)
                {
                    foreach (var pairEntry in pending.Item1.Pairs)
                    {
                        // The pair factor here is pending Item3 when the flag is set and Item7
                        // otherwise, with Item2 weighting the first amount.
                        double factor = pairEntry.Item3 ? pending.Item3 : pending.Item7;
                        // Dividing by Item6 turns the weighted sum into a line value. Example: (2
                        // × 3 + 1 × 4) / 5 = 2, written as a uniform value of 2 from Item4 to
                        // Item5.
                        double value = (pairEntry.Item1.GetAmount() * pending.Item2 + pairEntry.Item2.GetAmount() * factor) / pending.Item6;
                        AddElement(plan, pairEntry.Item2.GetUnit(), StringDecoder.GetString(994827259), value, value, pending.Item4, pending.Item5, StringDecoder.GetString(995003575), null);
                    }
                    double startPressure = (double)pending.Item1.EvaluateQuery(pending.Item1.StartMark,
                        new CalcerKey[] { EntityRecord.Pressure });
                    double endPressure = (double)pending.Item1.EvaluateQuery(pending.Item1.EndMark,
                        new CalcerKey[] { EntityRecord.Pressure });
                    // The dead-load line value uses the same division by Item6, so Item6 must be
                    // non-zero for a finite value.
                    double total = (startPressure * pending.Item2 + endPressure * pending.Item7) / pending.Item6;
                    if (s != null)
                    {
                        LoadCaseElement deadElement = FindPairedEntity(false, s, GetSource().GetLayout(), m);
                        AddElement(plan, deadElement, StringDecoder.GetString(994827259), total, total, pending.Item4, pending.Item5, StringDecoder.GetString(995003575), null);
                    }
                    // Unlike the bounds pass, the relation queries here are evaluated through the
                    // plan and not through the pending entity.
                    dynamic relations = plan.EvaluateQuery(pending.Item1.GetPrimaryKey(),
                        new CalcerKey[] { EntityRelation.RawDesignResults });
                    foreach (ChildRef child in relations)
                    {
                        if (child is EdgeRef edge)
                        {
                            ChangeRecord record = (ChangeRecord)plan.EvaluateQuery(edge,
                                new CalcerKey[] { EdgeRef.NumberLiteral });
                            double share = (double)plan.EvaluateQuery(edge,
                                new CalcerKey[] { EdgeRef.ScaleLiteral });
                            LoadCaseElement target = (LoadCaseElement)plan.EvaluateQuery(child,
                                new CalcerKey[] { ChildItem2.Descriptor });
                            if (record.PatternType == dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Live)
                            {
                                // The share is spread over the loaded length, plan.Length × (Item5
                                // − Item4). Example: share 1, Item2 + Item7 = 12, Length 6 and a
                                // span of 0.5 give 12 / 3 = 4. An empty span does not give a
                                // finite value.
                                double value = share * (pending.Item2 + pending.Item7) / (plan.Length * (pending.Item5 - pending.Item4));
                                AddElement(plan, target, StringDecoder.GetString(994827259), value, value, pending.Item4, pending.Item5, StringDecoder.GetString(995003575), null);
                            }
                            else if (record.PatternType == dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd.Other)
                            {
                                // Other uses Item3 in place of Item7 but spreads the share over
                                // the same loaded length.
                                double value = share * (pending.Item2 + pending.Item3) / (plan.Length * (pending.Item5 - pending.Item4));
                                AddElement(plan, target, StringDecoder.GetString(994827259), value, value, pending.Item4, pending.Item5, StringDecoder.GetString(995003575), null);
                            }
                        }
                        else if (child is CompositeMember composite)
                        {
                            foreach (BaseNode node in composite.Evaluator.Children)
                            {
                                // Composite nodes are read through ApplyConversions here, whereas
                                // the bounds pass casts EvaluateQuery results.
                                double share = ApplyConversions(node,
                                    new CalcerKey[] { CallNode.FactorKey });
                                LoadCaseElement target = ApplyConversions(node,
                                    new CalcerKey[] { CallNode.LoadCaseKey });
                                double value = share * (pending.Item2 + pending.Item7) / (plan.Length * (pending.Item5 - pending.Item4));
                                AddElement(plan, target, StringDecoder.GetString(994827259), value, value, pending.Item4, pending.Item5, StringDecoder.GetString(995003575), null);
                            }
                        }
                    }
                }
            }
        }

        // Fifth pass: adds each plan's ChannelResults as given. Each result supplies its own start
        // and end values, span fractions and final argument.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsAlpEntityCopy2))
        {
            foreach (var result in plan.ChannelResults)
            {
                // The CaseKey03 case is read again for every result. A null case means the plan's
                // channel results add nothing.
                LoadCaseElement channelCase = ApplyConversions(GetSource().GetLayout(),
                    new CalcerKey[] { ArgumentFlags.CaseKey03 });
                if (channelCase != null)
                {
                    LoadCaseElement channelElement = FindPairedEntity(plan.IsDetailed, channelCase, GetSource().GetLayout(), m);
                    // Plans with any non-zero SlopeDegrees use the string key 994827148, and flat
                    // plans use 994827259. The same rule recurs wherever an entry can follow a
                    // slope.
                    AddElement(plan, channelElement,
                        Math.Abs(plan.SlopeDegrees) > 0d ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        result.Item3, result.Item4, result.Item1, result.Item2, StringDecoder.GetString(995004226), result.Item5);
                }
            }
        }

        // Sixth pass: combines each plan's ChannelLoads in a SegmentSplitter and writes each
        // resulting segment to the paired trim case.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsAlpEntityCopy3))
        {
            var splitter = new SegmentSplitter();
            // The trim element is looked up once per plan. When it is null, loads are still split
            // but no segment is written.
            LoadCaseElement trimElement = FindPairedEntity(plan.IsDetailed, trimCase, GetSource().GetLayout(), m);
            foreach (var load in plan.ChannelLoads)
            {
                double startPosition = load.Item1;
                double endPosition = load.Item2;
                double startValue = load.Item3;
                double endValue = load.Item4;
                // A flipped plan has its loads mirrored. Example: a load from 0.2 to 0.5 with
                // values 3 and 7 becomes one from 0.5 to 0.8 with values 7 and 3.
                if (plan.IsFlipped)
                {
                    startPosition = 1d - load.Item2;
                    endPosition = 1d - load.Item1;
                    startValue = load.Item4;
                    endValue = load.Item3;
                }
                // All of a plan's loads must be added before the positive-part filter and before
                // Segments is read, so this loop runs to completion first.
                splitter.AddSegment(startPosition, startValue, endPosition, endValue, load.Item5);
            }
            if (!allowNegative)
            {
                splitter.KeepPositiveParts();
            }
            foreach (var segment in splitter.Segments)
            {
                if (trimElement != null)
                {
                    CalcItemHandle handle = ApplyConversions(trimElement,
                        new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    // Every segment of the plan carries the same Breakdown, built from all of the
                    // splitter's entities and not only from the entities behind that segment.
                    AddElement(plan, trimElement,
                        Math.Abs(plan.SlopeDegrees) > 0d ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        segment.Item2, segment.Item4, segment.Item1, segment.Item3, StringDecoder.GetString(994833392),
                        new Breakdown(splitter.Entities.ToArray<NamedItem>()));
                }
            }
        }

        // Seventh pass: for each detailed node, copies the HatchEntries that sit at the node's
        // location into the seismic case, scaled by dy. Entries added by the column pass further
        // down are not in HatchEntries yet when this runs.
        foreach (ConnectionNode node in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsAxnEntity))
        {
            var levelFilter = new LevelFilter { level = node };
            if (node.IsDetailed)
            {
                // ToArray takes a snapshot, so the loop enumerates only the entries that were
                // present before it and the copies it appends are not enumerated again.
                foreach (var entry in HatchEntries.Where(levelFilter.HasSameLevel).ToArray())
                {
                    CalcItemHandle handle = node.EvaluateQuery(entry.Item3,
                        new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    LoadCaseElement seismicElement = FindPairedEntity(node.IsDetailed, seismicCase, GetSource().GetLayout(), m);
                    // dx is compared for exact equality with 0.35. When it matches, only
                    // IsRigidKind entries are copied; for any other dx, only IsKnownKind entries
                    // are copied.
                    if (dx == 0.35 && IsRigidKind(handle.dje_zA63YNQGH5R4CQHA_ejd) && seismicElement != null)
                    {
                        // The copy keeps the entry's model but is placed at a new Bucket for the
                        // node. Example: with dy = 0.168, an entry of −4.5 yields a seismic copy
                        // of −0.756.
                        HatchEntries.Add((node.GetModel(), new Bucket(node.GetLocation()), seismicElement, 0d, 0d, dy * entry.Item6));
                    }
                    else if (dx != 0.35 && IsKnownKind(handle.dje_zA63YNQGH5R4CQHA_ejd) && seismicElement != null)
                    {
                        HatchEntries.Add((node.GetModel(), new Bucket(node.GetLocation()), seismicElement, 0d, 0d, dy * entry.Item6));
                    }
                }
            }
        }

        // Eighth pass: gives detailed plans seismic copies of their styled labels, segment entries
        // and markers, and adds one plan-level marker. Every value and operand is scaled by dy.
        foreach (FramePlanItem plan in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsAlpEntityCopy4))
        {
            var ownerFilter = new EntityOwnerFilter { ownerEntity = plan };
            if (plan.IsDetailed)
            {
                LoadCaseElement seismicElement = FindPairedEntity(plan.IsDetailed, seismicCase, GetSource().GetLayout(), m);
                // The snapshot keeps the labels appended by this loop out of its own enumeration.
                foreach (var label in styledLabels.Where(ownerFilter.IsSameEntity).ToArray())
                {
                    CalcItemHandle handle = plan.EvaluateQuery(label.Item2,
                        new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    // Only labels matching both string keys are copied, and the kind test reads
                    // the label's own case through ToItemHandle.
                    if (label.Item3 == StringDecoder.GetString(995004261) && label.Item4 == StringDecoder.GetString(994827259) && seismicElement != null)
                    {
                        if (dx == 0.35 && IsRigidKind(label.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd)
                            || dx != 0.35 && IsKnownKind(label.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd))
                        {
                            // The copy scales both Item6 and the operand. The operand is wrapped
                            // in a ScaledOperand with dy, and Item7 is kept unchanged.
                            styledLabels.Add((label.Item1, seismicElement, label.Item3, label.Item4, label.Item5,
                                dy * label.Item6, label.Item7, new ScaledOperand(dy, label.Item8)));
                        }
                    }
                }
                // GetEntries supplies the plan's segment entries. Matches are appended to Segments
                // with Item6 and Item8 scaled by dy.
                foreach (var segmentEntry in GetEntries(plan))
                {
                    CalcItemHandle handle = (CalcItemHandle)plan.EvaluateQuery(segmentEntry.Item2,
                        new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    // A segment is copied only under the string key 995012150 and in one of the
                    // two direction strings used for sloped or flat loads.
                    if (segmentEntry.Item3 == StringDecoder.GetString(995012150))
                    {
                        if (segmentEntry.Item4 == StringDecoder.GetString(994827259) || segmentEntry.Item4 == StringDecoder.GetString(994827148))
                        {
                            if (seismicElement != null)
                            {
                                if (dx == 0.35 && IsRigidKind(segmentEntry.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd)
                                    || dx != 0.35 && IsKnownKind(segmentEntry.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd))
                                {
                                    Segments.Add((segmentEntry.Item1, seismicElement, segmentEntry.Item3, segmentEntry.Item4, segmentEntry.Item5,
                                        dy * segmentEntry.Item6, segmentEntry.Item7, dy * segmentEntry.Item8, segmentEntry.Item9, segmentEntry.Item10,
                                        new ScaledOperand(dy, segmentEntry.Item11)));
                                }
                            }
                        }
                    }
                }
                // The marker filter uses the seven-element tuple shape through IsSameEntityAlt,
                // and the snapshot again separates the existing markers from the copies.
                foreach (var marker in Markers.Where(ownerFilter.IsSameEntityAlt).ToArray())
                {
                    CalcItemHandle handle = plan.EvaluateQuery(marker.Item2,
                        new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    if (marker.Item3 == StringDecoder.GetString(995011961))
                    {
                        // Markers accept a third direction string, 994821719, in addition to the
                        // two used elsewhere.
                        if (marker.Item4 == StringDecoder.GetString(994827259) || marker.Item4 == StringDecoder.GetString(994827148)
                            || marker.Item4 == StringDecoder.GetString(994821719))
                        {
                            if (seismicElement != null)
                            {
                                if (dx == 0.35 && IsRigidKind(marker.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd)
                                    || dx != 0.35 && IsKnownKind(marker.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd))
                                {
                                    // Copied markers scale Item6 and wrap Item7 in a ScaledOperand
                                    // with dy.
                                    Markers.Add((marker.Item1, seismicElement, marker.Item3, marker.Item4, marker.Item5,
                                        dy * marker.Item6, new ScaledOperand(dy, marker.Item7)));
                                }
                            }
                        }
                    }
                }
                CalcItemHandle planHandle = (CalcItemHandle)plan.EvaluateQuery(seismicElement,
                    new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                if (seismicElement != null)
                {
                    // Unlike the per-entry checks above, the plan-level marker is added for any dx
                    // other than 0.35 without an IsKnownKind test. It also indexes regionsById by
                    // plan.GetSection(), which throws if the plan has no region entry.
                    if (dx == 0.35 && IsRigidKind(seismicElement.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd) || dx != 0.35)
                    {
                        Markers.Add((plan, seismicElement, StringDecoder.GetString(995011961), StringDecoder.GetString(994827259),
                            StringDecoder.GetString(995011853), dy * regionsById[plan.GetSection()].ful, new ScaledOperand(dy, null)));
                    }
                }
            }
        }

        // Ninth pass: for each DynamicValue with IsConnected set, splits the column's loads, and
        // its finish pressure times Shift, evenly over its points as point entries.
        foreach (DynamicValue item in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsFlaggedQu))
        {
            // The column's two loads: its only number keys, both in the force unit (Total);
            // LengthLimit (1500 by default) is the weight, WidthLimit (400) the extra load, in the
            // order the class declares them.
            double columnExtra = item.EvaluateQuery(item.GetPrimaryKey(),
                new CalcerKey[] { ColumnEntity.WidthLimit });
            double columnWeight = item.EvaluateQuery(item.GetPrimaryKey(),
                new CalcerKey[] { ColumnEntity.LengthLimit });
            // Shift weights both the finish pressure and the fixed 0.02 term added further down.
            double shift = item.Shift;
            double finishPressure = 0d;
            if (item.GetFinish() != null)
            {
                finishPressure = (double)item.EvaluateQuery(item.GetFinish(),
                    new CalcerKey[] { EntityRecord.Pressure });
            }
            // pointCount is the divisor for every share. With no points the loop body never runs,
            // so there is no division by zero.
            int pointCount = item.GetPointList().Count();
            foreach (Point3D point in item.GetPointList())
            {
                if (s != null)
                {
                    // Example: columnWeight 1500 over 4 points adds −750 at each point, which
                    // totals −3000, twice the weight.
                    HatchEntries.Add((item.GetOwnerModel(), new Bucket(point), FindPairedEntity(false, s, GetSource().GetLayout(), m), 0d, 0d, -2d * columnWeight / pointCount));
                }
                if (extraCase != null)
                {
                    HatchEntries.Add((item.GetOwnerModel(), new Bucket(point), FindPairedEntity(item.IsDetailed, extraCase, GetSource().GetLayout(), m), 0d, 0d, -2d * columnExtra / pointCount));
                }
                // The finish term is added only when the pressure is non-zero and the CaseKey01
                // case exists. Example: Shift 3 and pressure 2 over 4 points give −1.5 at each
                // point.
                if (finishPressure != 0d && s != null)
                {
                    HatchEntries.Add((item.GetOwnerModel(), new Bucket(point), FindPairedEntity(false, s, GetSource().GetLayout(), m), 0d, 0d, -(shift * finishPressure) / pointCount));
                }
                if (extraCase != null)
                {
                    // The second extraCase entry uses Shift × 0.02 alone. Example: Shift 3 over 4
                    // points gives −0.015 at each point.
                    HatchEntries.Add((item.GetOwnerModel(), new Bucket(point), FindPairedEntity(item.IsDetailed, extraCase, GetSource().GetLayout(), m), 0d, 0d, -(shift * 0.02) / pointCount));
                }
            }
        }

        // Tenth pass: gives each RegionProfile whose category is a Contour its dead load, its
        // finish load from the boundary and its pending entries, all as textOffsets entries.
        foreach (RegionProfile region in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsKyEntity))
        {
            FindPairedEntity(region.IsDetailed, trimCase, GetSource().GetLayout(), m);
            Contour contour = region.GetCategory() as Contour;
            if (contour != null)
            {
                double fullValue = region.EvaluateQuery(contour,
                    new CalcerKey[] { ElementGroupCalcer.TotalColumnInfo });
                double reducedValue = region.EvaluateQuery(contour,
                    new CalcerKey[] { ElementGroupCalcer.AverageColumnInfo });
                // In full mode, the total column value is both the entry value and the spec's
                // first value. In reduced mode, the entry gets the average while the spec starts
                // at 0 and keeps the total.
                if (useFullValue)
                {
                    if (s != null)
                    {
                        LoadCaseElement deadElement = FindPairedEntity(region.IsDetailed, s, GetSource().GetLayout(), m);
                        NodeLoadSpec spec = null;
                        // Without a spec this comparison is case-insensitive, while the boundary
                        // check below compares the same name case-sensitively. A contour whose
                        // name matches the string key 994825215 gets a null spec.
                        if (contour != null && contour.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                        {
                            spec = new NodeLoadSpec(deadElement, fullValue, null, fullValue, contour);
                        }
                        textOffsets.Add((region, deadElement, StringDecoder.GetString(994827259), fullValue, spec, fullValue));
                        // pendingOperation records the case, direction and value just added, so
                        // the region keeps the last dead load written for it.
                        region.pendingOperation = (deadElement, StringDecoder.GetString(994827259), fullValue);
                    }
                }
                else if (s != null)
                {
                    LoadCaseElement deadElement = FindPairedEntity(region.IsDetailed, s, GetSource().GetLayout(), m);
                    NodeLoadSpec spec = null;
                    if (contour != null && contour.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                    {
                        spec = new NodeLoadSpec(deadElement, 0d, null, fullValue, contour);
                    }
                    textOffsets.Add((region, deadElement, StringDecoder.GetString(994827259), reducedValue, spec, fullValue));
                    region.pendingOperation = (deadElement, StringDecoder.GetString(994827259), reducedValue);
                }
            }
            // The boundary load and the pending entries depend only on the category being a
            // Contour, not on the dead-load branch above.
            if (region.GetCategory() is Contour)
            {
                // The boundary value is read through ArgSet.SortOrderProperty and is added only
                // when the CaseKey02 case exists.
                if (region.boundary != null && region.GetCategory().GetName() != StringDecoder.GetString(994825215))
                {
                    double boundaryValue = (double)region.EvaluateQuery(region.boundary,
                        new CalcerKey[] { ArgSet.SortOrderProperty });
                    if (finishCase != null)
                    {
                        LoadCaseElement finishElement = FindPairedEntity(region.IsDetailed, finishCase, GetSource().GetLayout(), m);
                        textOffsets.Add((region, finishElement, StringDecoder.GetString(994827259), boundaryValue,
                            new DistributedLoad(finishElement, boundaryValue, null, region.boundary), boundaryValue));
                    }
                }
                // Each pending entry supplies its own unit and amount. Its boolean chooses between
                // the two direction strings.
                foreach (var entry in region.pendingEntries)
                {
                    textOffsets.Add((region, entry.Item1.GetUnit(),
                        entry.Item2 ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        entry.Item1.GetAmount(), entry.Item1, entry.Item1.GetAmount()));
                }
            }
        }

        // Eleventh pass: the HatchFill counterpart of the region pass. It works the same way, with
        // GetContour in place of GetCategory, dimensionOffsets in place of textOffsets,
        // DefaultEntry in place of pendingOperation, Source in place of boundary and PendingItems
        // in place of pendingEntries.
        foreach (HatchFill fill in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsSoEntity))
        {
            FindPairedEntity(fill.IsDetailed, trimCase, GetSource().GetLayout(), m);
            Contour contour = fill.GetContour();
            if (contour != null)
            {
                double fullValue = fill.EvaluateQuery(contour,
                    new CalcerKey[] { ElementGroupCalcer.TotalColumnInfo });
                double reducedValue = fill.EvaluateQuery(contour,
                    new CalcerKey[] { ElementGroupCalcer.AverageColumnInfo });
                // The full-mode and reduced-mode choice follows the same rule as in the region
                // pass: the spec keeps the total in both modes.
                if (useFullValue)
                {
                    if (s != null)
                    {
                        LoadCaseElement deadElement = FindPairedEntity(fill.IsDetailed, s, GetSource().GetLayout(), m);
                        NodeLoadSpec spec = null;
                        if (contour != null && contour.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                        {
                            spec = new NodeLoadSpec(deadElement, fullValue, null, fullValue, contour);
                        }
                        dimensionOffsets.Add((fill, deadElement, StringDecoder.GetString(994827259), fullValue, spec, fullValue));
                        fill.DefaultEntry = (deadElement, StringDecoder.GetString(994827259), fullValue);
                    }
                }
                else if (s != null)
                {
                    LoadCaseElement deadElement = FindPairedEntity(fill.IsDetailed, s, GetSource().GetLayout(), m);
                    NodeLoadSpec spec = null;
                    if (contour != null && contour.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                    {
                        spec = new NodeLoadSpec(deadElement, 0d, null, fullValue, contour);
                    }
                    dimensionOffsets.Add((fill, deadElement, StringDecoder.GetString(994827259), reducedValue, spec, fullValue));
                    // DefaultEntry holds the reduced value here, and only the tuple's last element
                    // keeps the full total.
                    fill.DefaultEntry = (deadElement, StringDecoder.GetString(994827259), reducedValue);
                }
            }
            if (fill.GetContour() != null)
            {
                // As in the region pass, this name check is case-sensitive, unlike the lowercase
                // comparison used for the spec.
                if (fill.Source != null && fill.GetContour().GetName() != StringDecoder.GetString(994825215))
                {
                    double sourceValue = (double)fill.EvaluateQuery(fill.Source,
                        new CalcerKey[] { ArgSet.SortOrderProperty });
                    if (finishCase != null)
                    {
                        LoadCaseElement finishElement = FindPairedEntity(fill.IsDetailed, finishCase, GetSource().GetLayout(), m);
                        dimensionOffsets.Add((fill, finishElement, StringDecoder.GetString(994827259), sourceValue,
                            new DistributedLoad(finishElement, sourceValue, null, fill.Source), sourceValue));
                    }
                }
                foreach (var entry in fill.PendingItems)
                {
                    dimensionOffsets.Add((fill, entry.Item1.GetUnit(),
                        entry.Item2 ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        entry.Item1.GetAmount(), entry.Item1, entry.Item1.GetAmount()));
                }
            }
        }

        // Twelfth pass: for each DynamicValue without IsConnected, writes its dead load from a
        // RequestHandlerBase finish, then its phase, step, finish, texture, link and trim loads,
        // all as regionLabels entries.
        foreach (DynamicValue item in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsUnflaggedQu))
        {
            LoadCaseElement trimElement = FindPairedEntity(item.IsDetailed, trimCase, GetSource().GetLayout(), m);
            // When the finish is not a RequestHandlerBase, the whole body is passed over, because
            // the second block below tests the same type.
            RequestHandlerBase handler = item.GetFinish() as RequestHandlerBase;
            if (handler != null)
            {
                double fullPressure = (double)item.EvaluateQuery(handler,
                    new CalcerKey[] { EntityRecord.Pressure });
                double reducedPressure = (double)item.EvaluateQuery(handler,
                    new CalcerKey[] { EntityRecord.ReducedPressure });
                if (useFullValue)
                {
                    if (s != null)
                    {
                        LoadCaseElement deadElement = FindPairedEntity(item.IsDetailed, s, GetSource().GetLayout(), m);
                        LineLoadSpec spec = null;
                        if (handler != null && handler.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                        {
                            spec = new LineLoadSpec(deadElement, fullPressure, item.Steps, fullPressure * item.StartCap.sni, handler);
                        }
                        // In full mode, the full pressure times StartCap.sni is applied directly,
                        // so ExtraWeight is reset to 0.
                        regionLabels.Add((item, deadElement, StringDecoder.GetString(994827259), fullPressure * item.StartCap.sni, spec, fullPressure * item.StartCap.sni));
                        item.ExtraWeight = 0d;
                    }
                }
                else if (s != null)
                {
                    LoadCaseElement deadElement = FindPairedEntity(item.IsDetailed, s, GetSource().GetLayout(), m);
                    LineLoadSpec spec = null;
                    if (handler != null && handler.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                    {
                        spec = new LineLoadSpec(deadElement, 0d, item.Steps, fullPressure, handler);
                    }
                    regionLabels.Add((item, deadElement, StringDecoder.GetString(994827259), reducedPressure * item.StartCap.sni, spec, fullPressure * item.StartCap.sni));
                    // In reduced mode, ExtraWeight keeps the part that was left out. Example: full
                    // pressure 5 and reduced pressure 3 give ExtraWeight = 2 × StartCap.sni.
                    item.ExtraWeight = (fullPressure - reducedPressure) * item.StartCap.sni;
                }
            }
            if (item.GetFinish() is RequestHandlerBase)
            {
                // A phase or step load is added only when its value is strictly positive and its
                // case exists. Its case is paired twice, like the first pass's cases.
                if (item.Phase > 0d && phaseCase != null)
                {
                    LoadCaseElement phaseElement = FindPairedEntity(item.IsDetailed,
                        FindPairedEntity(item.IsDetailed, phaseCase, GetSource().GetLayout(), m), GetSource().GetLayout(), m);
                    regionLabels.Add((item, phaseElement,
                        Math.Abs(item.Offset) > 0d ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        item.Phase, new PatternInfo(phaseElement, item.Phase, item.Pattern), item.Phase));
                }
                if (item.Step > 0d && stepCase != null)
                {
                    LoadCaseElement stepElement = FindPairedEntity(item.IsDetailed,
                        FindPairedEntity(item.IsDetailed, stepCase, GetSource().GetLayout(), m), GetSource().GetLayout(), m);
                    regionLabels.Add((item, stepElement,
                        Math.Abs(item.Offset) > 0d ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        item.Step, new PatternInfo(stepElement, item.Step, item.Pattern), item.Step));
                }
                // The finish value is read from item.Finish, but its name is checked through
                // GetFinish.
                if (item.Finish != null && item.GetFinish().GetName() != StringDecoder.GetString(994825215))
                {
                    double finishValue = (double)item.EvaluateQuery(item.Finish,
                        new CalcerKey[] { ArgSet.SortOrderProperty });
                    if (finishCase != null)
                    {
                        LoadCaseElement finishElement = FindPairedEntity(item.IsDetailed, finishCase, GetSource().GetLayout(), m);
                        regionLabels.Add((item, finishElement, StringDecoder.GetString(994827259), finishValue,
                            new DistributedLoad(finishElement, finishValue, item.Steps, item.Finish), finishValue));
                    }
                }
                // The two texture branches are mutually exclusive through IsMixed. They read
                // different descriptors and pass different flags and counts to ThermalLoad.
                if (item.Texture != null && !item.IsMixed())
                {
                    double textureValue = item.EvaluateQuery(item.Texture,
                        new CalcerKey[] { AxisKind3.HeaderDescriptor });
                    if (finishCase != null)
                    {
                        LoadCaseElement textureElement = FindPairedEntity(item.IsDetailed, finishCase, GetSource().GetLayout(), m);
                        regionLabels.Add((item, textureElement, StringDecoder.GetString(994827259), textureValue,
                            new ThermalLoad(false, textureElement, textureValue, 2, item.Texture), textureValue));
                    }
                }
                if (item.Texture != null && item.IsMixed())
                {
                    double textureValue = item.EvaluateQuery(item.Texture,
                        new CalcerKey[] { AxisKind3.RowDescriptor });
                    if (finishCase != null)
                    {
                        LoadCaseElement textureElement = FindPairedEntity(item.IsDetailed, finishCase, GetSource().GetLayout(), m);
                        regionLabels.Add((item, textureElement, StringDecoder.GetString(994827259), textureValue,
                            new ThermalLoad(true, textureElement, textureValue, 1, item.Texture), textureValue));
                    }
                }
                // Each link supplies its own unit and amount. Its boolean chooses the sloped or
                // the flat direction string.
                foreach (var link in item.Links)
                {
                    regionLabels.Add((item, link.Item1.GetUnit(),
                        link.Item2 ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                        link.Item1.GetAmount(), link.Item1, link.Item1.GetAmount()));
                }
                if (trimElement != null)
                {
                    // A positive trim is kept when it exceeds 1e-8. A negative trim is kept only
                    // when allowNegative is set and it is below −1e-8, so values within ±1e-8 are
                    // dropped.
                    if (item.Trim > 1e-8 || (allowNegative && item.Trim < -1e-8))
                    {
                        regionLabels.Add((item, trimElement,
                            Math.Abs(item.Offset) > 0d ? StringDecoder.GetString(994827148) : StringDecoder.GetString(994827259),
                            item.Trim, new SpringLoad(trimElement, item.Trim, item.Steps, item.ControlPoints2), item.Trim));
                    }
                }
            }
        }

        // Thirteenth pass: writes the dead load of each DynamicValue whose finish is a BeamLoad,
        // plus its hatch band load.
        foreach (DynamicValue item in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsQuEntityCopy1))
        {
            BeamLoad beamLoad = item.GetFinish() as BeamLoad;
            if (beamLoad != null)
            {
                double pressure = (double)item.EvaluateQuery(beamLoad,
                    new CalcerKey[] { EntityRecord.Pressure });
                if (s != null)
                {
                    LoadCaseElement deadElement = FindPairedEntity(item.IsDetailed, s, GetSource().GetLayout(), m);
                    FillCoordinates fillSpec = null;
                    if (beamLoad != null)
                    {
                        // A fill spec is built only when the BeamLoad is not a root item or a
                        // hatch is present, and only when its name differs case-insensitively from
                        // the string key 994825215. When the BeamLoad is a root item, the spec
                        // gets null in its place.
                        if (!beamLoad.IsRootItem() || item.Hatch != null)
                        {
                            if (beamLoad.GetName().ToLower() != StringDecoder.GetString(994825215).ToLower())
                            {
                                fillSpec = new FillCoordinates(deadElement, pressure, item.Steps, pressure, beamLoad.IsRootItem() ? null : beamLoad);
                            }
                        }
                    }
                    // The label's value is 0, while the last tuple element keeps pressure ×
                    // StartCap.sni. Any scaled copy made from the last element still carries the
                    // pressure.
                    regionLabels.Add((item, deadElement, StringDecoder.GetString(994827259), 0d, fillSpec, pressure * item.StartCap.sni));
                }
                if (item.Hatch != null)
                {
                    // The band's one number key: its weight per area (the layers' thickness times
                    // density, ItemInitializer), loaded as ArgSet's SortOrderProperty is above.
                    double bandValue = item.EvaluateQuery(item.Hatch,
                        new CalcerKey[] { BandPlot.GroupKey });
                    // The band value is applied only when the finish is a root item. Otherwise the
                    // label carries 0, while the ConcentratedLoad still gets the full band value.
                    double appliedValue = item.GetFinish().IsRootItem() ? bandValue : 0d;
                    if (s != null)
                    {
                        regionLabels.Add((item, FindPairedEntity(item.IsDetailed, s, GetSource().GetLayout(), m), StringDecoder.GetString(994827259),
                            appliedValue, new ConcentratedLoad(s, bandValue, item.Steps, item.Hatch), appliedValue));
                    }
                }
            }
        }

        // Last pass: for each detailed DynamicValue, copies its matching regionLabels into the
        // seismic case. It runs after every other regionLabels pass, so labels from the first
        // pass, the line pass and the beam pass can all be copied.
        foreach (DynamicValue item in GetAllItemsWithChildren().Where(DelegateCache.Instance.IsQuEntityCopy2))
        {
            var targetFilter = new BeamLoadClosure { target = item };
            if (item.IsDetailed)
            {
                LoadCaseElement seismicElement = FindPairedEntity(item.IsDetailed, seismicCase, GetSource().GetLayout(), m);
                // The snapshot keeps the seismic labels appended here out of the enumeration, so
                // copies are not copied again.
                foreach (var label in regionLabels.Where(targetFilter.IsSameTarget).ToArray())
                {
                    CalcItemHandle handle = item.EvaluateQuery(label.Item2,
                        new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    // Only labels in one of the three direction strings are copied. The same 0.35
                    // rule as the other seismic passes chooses between IsRigidKind and
                    // IsKnownKind.
                    if (label.Item3 == StringDecoder.GetString(994827259) || label.Item3 == StringDecoder.GetString(994821719)
                        || label.Item3 == StringDecoder.GetString(994827148))
                    {
                        if (seismicElement != null)
                        {
                            if (dx == 0.35 && IsRigidKind(label.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd)
                                || dx != 0.35 && IsKnownKind(label.Item2.ToItemHandle().dje_zA63YNQGH5R4CQHA_ejd))
                            {
                                // The copy's value is dy times the label's last element, not its
                                // fourth, so a beam label with value 0 still gets dy × pressure ×
                                // StartCap.sni. The Exposure keeps dx, dc and the original fourth
                                // value.
                                regionLabels.Add((label.Item1, seismicElement, label.Item3, dy * label.Item6,
                                    new Exposure(seismicElement, dy * label.Item4, label.Item1.Steps, dx, dc, label.Item4, label.Item2),
                                    dy * label.Item6));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>The entries of one member: the seismic copy pass above keeps the labels and markers whose member is ownerEntity.</summary>
    private sealed class EntityOwnerFilter
    {
        /// <summary>
        /// Set by the plan seismic pass before its filters run. Both methods compare the tuple's
        /// first element with this by reference.
        /// </summary>
        internal FramePlanItem ownerEntity;

        internal bool IsSameEntity((FramePlanItem, LoadCaseElement, string, string, string, double, double, NamedItem) label) => ReferenceEquals(label.Item1, ownerEntity);

        /// <summary>
        /// Same reference test as IsSameEntity, for the seven-element marker tuple.
        /// </summary>
        internal bool IsSameEntityAlt((FramePlanItem, LoadCaseElement, string, string, string, double, NamedItem) marker) => ReferenceEquals(marker.Item1, ownerEntity);
    }

    /// <summary>The region labels of one member: the seismic copy pass above keeps the labels whose member is target.</summary>
    private sealed class BeamLoadClosure
    {
        /// <summary>
        /// Set to the member being processed, so that IsSameTarget selects only that member's
        /// labels.
        /// </summary>
        internal DynamicValue target;

        /// <summary>
        /// The cast to object makes this a reference comparison, not a call to any overloaded
        /// equality.
        /// </summary>
        internal bool IsSameTarget((DynamicValue, LoadCaseElement, string, double, NamedItem, double) label) => (object)label.Item1 == target;
    }

    /// <summary>The point loads at one node: the seismic copy pass above keeps the entries whose point is the node's location.</summary>
    private sealed class LevelFilter
    {
        /// <summary>
        /// The node whose location the point entries are compared against.
        /// </summary>
        internal ConnectionNode level;

        /// <summary>
        /// A new Bucket is built from the node's location for each entry, so whether an entry
        /// matches depends on how Bucket defines Equals.
        /// </summary>
        internal bool HasSameLevel((FrameAnalysis, Bucket, Assignment, double, double, double) entry) => entry.Item2.Equals(new Bucket(level.GetLocation()));
    }

    private sealed partial class DelegateCache
    {
        // The member tests of the load passes above: each keeps the members of one kind.
        internal bool IsQuEntity(StructuralMember member) => member is DynamicValue;

        /// <summary>
        /// Same test as IsQuEntity. Each pass has its own method even where the test is identical.
        /// </summary>
        internal bool IsQuEntityCopy1(StructuralMember member) => member is DynamicValue;

        internal bool IsQuEntityCopy2(StructuralMember member) => member is DynamicValue;

        // The flag is IsConnected, which a DynamicValue sets exactly when its source (primary key)
        // is a ColumnEntity: the flagged pass reads ColumnEntity's keys from the primary key.
        internal bool IsFlaggedQu(StructuralMember member) => member is DynamicValue wire && wire.IsConnected;

        /// <summary>
        /// The complement of IsFlaggedQu, so every DynamicValue goes to exactly one of the two
        /// passes.
        /// </summary>
        internal bool IsUnflaggedQu(StructuralMember member) => member is DynamicValue wire && !wire.IsConnected;

        internal bool IsAlpEntity(StructuralMember member) => member is FramePlanItem;

        /// <summary>
        /// The frame-plan tests 845 to 853 are identical. Each selects every FramePlanItem for its
        /// own pass.
        /// </summary>
        internal bool IsAlpEntityCopy1(StructuralMember member) => member is FramePlanItem;

        internal bool IsAlpEntityCopy2(StructuralMember member) => member is FramePlanItem;

        internal bool IsAlpEntityCopy3(StructuralMember member) => member is FramePlanItem;

        internal bool IsAlpEntityCopy4(StructuralMember member) => member is FramePlanItem;

        /// <summary>
        /// Selects connection nodes for the node seismic pass.
        /// </summary>
        internal bool IsAxnEntity(StructuralMember member) => member is ConnectionNode;

        /// <summary>
        /// Selects region profiles. The region pass further requires that the category is a
        /// Contour.
        /// </summary>
        internal bool IsKyEntity(StructuralMember member) => member is RegionProfile;

        /// <summary>
        /// Selects hatch fills. The fill pass further requires that GetContour returns a non-null
        /// contour.
        /// </summary>
        internal bool IsSoEntity(StructuralMember member) => member is HatchFill;
    }
}
