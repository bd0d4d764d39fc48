/*
 * Models a polar grid. Rings come from primaryItems, whose ScaleLiteral value is used as a radius.
 * Spokes come from secondaryItems, whose AngleLiteral value is in degrees. Polylines in topLines
 * and bottomLines connect paired (ring, spoke) rows. On each build, ContributeBlocks reconciles
 * the lock flag, literal values and labels, handling at most one kind of change per call.
 * LayoutChildren gives every region item a fresh ContourPath per row and then calls
 * ProjectSheetLines, which computes the geometry of those paths and places it with the calcer's
 * offsets and optional rotation. The table, group and command builders expose the lists in the
 * property view, and each add command commits its own named batch.
 */
using System;
using System.Linq;

[System.Serializable]
internal sealed class ArcModel : GridModelBase
{
    /// <summary>
    /// Placement calcer built in the constructor. Its X and Y offsets and its optional rotation
    /// place all of this model's geometry. It is also the only child this model reports, and it
    /// supplies the detail property items.
    /// </summary>
    private readonly PlacementCalcer calcer;

    /// <summary>
    /// Ring rows. ProjectSheetLines resolves their ScaleLiteral as a radius. Each DesignItemList
    /// pair takes its first member from this list.
    /// </summary>
    internal CalcerList<ZCoordinateKey> primaryItems { get; }

    /// <summary>
    /// Spoke rows. Their AngleLiteral is read in degrees and converted with PI/180 wherever
    /// geometry is built. Each DesignItemList pair takes its second member from this list.
    /// </summary>
    internal CalcerList<AngleKey> secondaryItems { get; }

    /// <summary>
    /// Polylines grouped with the ring side. FindClosestIntersection and BuildPrimaryGroup treat
    /// them like primaryItems.
    /// </summary>
    internal CalcerList<DesignItemList> topLines { get; }

    /// <summary>
    /// Polylines grouped with the spoke side. IsSecondaryPath and BuildSecondaryGroup treat them
    /// like secondaryItems.
    /// </summary>
    internal CalcerList<DesignItemList> bottomLines { get; }

    /// <summary>
    /// Version of primaryItems at the last AlignEntries run that ContributeBlocks recorded. A
    /// mismatch with primaryItems.GetVersion() triggers a realignment.
    /// </summary>
    private CalcerHolder<int> primaryVersion { get; }

    /// <summary>
    /// Version of secondaryItems at the last recorded alignment. It is compared the same way, but
    /// only after the primary version matches.
    /// </summary>
    private CalcerHolder<int> secondaryVersion { get; }

    /// <summary>
    /// Base arguments go through unchanged. The four row lists and the two version holders are all
    /// created on this model's context before the calcer, which receives x, y and z plus this
    /// model's command.
    /// </summary>
    internal ArcModel(ModelNode b, AnnotationToolCommand e, string i, int m, double p, int r, double s, double x, double y, double z, params Dialogs.ICalcerHost[] @as)
    : base(b, e, i, @as)
    {
        primaryItems = new CalcerList<ZCoordinateKey>(this, true, GetContext());
        secondaryItems = new CalcerList<AngleKey>(this, true, GetContext());
        topLines = new CalcerList<DesignItemList>(this, true, GetContext());
        bottomLines = new CalcerList<DesignItemList>(this, true, GetContext());
        primaryVersion = new CalcerHolder<int>(this, GetContext(), false, false);
        secondaryVersion = new CalcerHolder<int>(this, GetContext(), false, false);
        calcer = new PlacementCalcer(this, GetCommand(), null, x, y, null, 0, true, false, true, null, false, false, z);
    }

    /// <summary>
    /// First of the two descriptors returned by GetDescriptors. It differs from RightVariant only
    /// in its decoded texts and in using AnnotationToolCommand.Standard3.
    /// </summary>
    internal static readonly TypedValueNode LeftVariant = new TypedValueNode(typeof(ArcModel), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994608360)), StringDecoder.GetString(994811214), string.Empty, StringDecoder.GetString(994655651)), AnnotationToolCommand.Standard3, null, null);

    /// <summary>
    /// Second descriptor, bound to AnnotationToolCommand.Paired. Its last descriptor text matches
    /// LeftVariant's.
    /// </summary>
    internal static readonly TypedValueNode RightVariant = new TypedValueNode(typeof(ArcModel), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994608285)), StringDecoder.GetString(994811276), string.Empty, StringDecoder.GetString(994655651)), AnnotationToolCommand.Paired, null, null);

    internal override CalcerKey[] GetDescriptors() => [LeftVariant, RightVariant];

    internal PlacementCalcer GetCalcer() => calcer;

    /// <summary>
    /// Only the calcer is reported as a child. The four row lists are not reached through this
    /// enumeration.
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<object> GetChildren() => [calcer];

    /// <summary>
    /// Each exit path calls Invalidate once if the lock flag was changed on this pass. At most one
    /// of these realignments happens per call: freezing values, the primary version, the secondary
    /// version, then the label-mismatch checks.
    /// </summary>
    internal override void ContributeBlocks(BuildOptions b)
    {
        base.ContributeBlocks(b);
        // p records whether IsLockedDescriptor was rewritten, so Invalidate runs before whichever
        // return is taken.
        var p = false;
        bool x = GetCalcerValue(IsVisibleDescriptor);
        bool by = GetCalcerValue(IsLockedDescriptor);
        // The lock flag is forced to follow the visible flag. For example, visible true and locked
        // false sets locked to true and p to true.
        if (x != by)
        {
            SetCalcerLiteral(IsLockedDescriptor, false, x);
            p = true;
        }

        // When not visible, every ScaleLiteral or AngleLiteral that is fed by some source other
        // than a NumericCell or DefaultCell is replaced by its current evaluated value as a
        // literal. Afterwards all such values are plain literals.
        if (!x)
        {
            var y = false;
            // ToArray snapshots the list before literals are written into its rows.
            foreach (var z in primaryItems.ToArray())
            {
                if (z.TryGetValueSource(ZCoordinateKey.ScaleLiteral, out var da) && (da is not NumericCell) && (da is not DefaultCell))
                {
                    double df = z.GetCalcerValue(ZCoordinateKey.ScaleLiteral);
                    z.SetCalcerLiteral(ZCoordinateKey.ScaleLiteral, false, df);
                    y = true;
                }
            }

            foreach (var @as in secondaryItems.ToArray())
            {
                if (@as.TryGetValueSource(AngleKey.AngleLiteral, out var @do) && (@do is not NumericCell) && (@do is not DefaultCell))
                {
                    double dx = @as.GetCalcerValue(AngleKey.AngleLiteral);
                    @as.SetCalcerLiteral(AngleKey.AngleLiteral, false, dx);
                    y = true;
                }
            }

            // After freezing, only the primary list is aligned and its version recorded. The
            // secondary list is left for a later call's version check.
            if (y)
            {
                AlignEntries(primaryItems, false, false);
                primaryVersion.SetValue(primaryItems.GetVersion());
                if (p)
                    Invalidate();
                return;
            }
        }

        // A visible model skips every alignment step. AlignEntries would also return at once in
        // that state.
        if (x)
        {
            if (p)
                Invalidate();
            return;
        }

        // Primary list changes are handled before secondary ones. Each handled change returns, so
        // a change to both lists takes two calls to settle.
        if (primaryVersion.GetValue() != primaryItems.GetVersion())
        {
            AlignEntries(primaryItems, false, false);
            primaryVersion.SetValue(primaryItems.GetVersion());
            if (p)
                Invalidate();
            return;
        }

        if (secondaryVersion.GetValue() != secondaryItems.GetVersion())
        {
            AlignEntries(secondaryItems, false, false);
            secondaryVersion.SetValue(secondaryItems.GetVersion());
            if (p)
                Invalidate();
            return;
        }

        // Rows are visited in descending label height, and only the first row whose scale differs
        // from its label is acted on. For example, with A (scale 200, label 200) and B (scale 100,
        // label 150), B is found. No other row has scale 100, so all labels are realigned and B's
        // label becomes 100.
        var r = primaryItems.OrderByDescending(item => item.GetLabelHeight()).ToArray();
        var m = 0;
        for (; m < r.Length; m++)
        {
            var e = r[m];
            if (e.GetScale() != e.GetLabelHeight())
            {
                // If another row already has the same scale, the mismatched row's scale is reset
                // to its label height instead. For example, if B's scale were 200, matching A, B
                // would be set back to 150. This happens only when B's value comes from a
                // NumericCell or DefaultCell; otherwise nothing is done.
                if (primaryItems.Where(@in => (@in != e) && (@in.GetScale() == e.GetScale())).Any())
                {
                    if (!e.TryGetValueSource(ZCoordinateKey.ScaleLiteral, out var dy) || ((dy is not NumericCell) && (dy is not DefaultCell)))
                        break;

                    e.SetCalcerLiteral(ZCoordinateKey.ScaleLiteral, false, e.GetLabelHeight());
                    break;
                }

                AlignEntries(primaryItems, PrilaFens.WinMain.glueToGridLines, false);
                break;
            }
        }

        // Same rule for spokes, using angle and angle label. If two spokes share an angle, the
        // mismatched spoke is reset to its label angle. Otherwise all angle labels are copied from
        // the angles.
        var s = secondaryItems.OrderByDescending(item => item.GetAngleLabel()).ToArray();
        m = 0;
        for (; m < s.Length; m++)
        {
            var i = s[m];
            if (i.GetAngle() != i.GetAngleLabel())
            {
                if (secondaryItems.Where(@is => (@is != i) && (@is.GetAngle() == i.GetAngle())).Any())
                {
                    if (!i.TryGetValueSource(AngleKey.AngleLiteral, out var id) || ((id is not NumericCell) && (id is not DefaultCell)))
                        break;

                    i.SetCalcerLiteral(AngleKey.AngleLiteral, false, i.GetAngleLabel());
                    break;
                }

                AlignEntries(secondaryItems, PrilaFens.WinMain.glueToGridLines, true);
                break;
            }
        }

        if (p)
            Invalidate();
    }

    /// <summary>
    /// Copies each ring's scale into its LabelLiteral. This is done only for rows whose
    /// ScaleLiteral source is a NumericCell or DefaultCell; rows with other sources, or no source,
    /// keep their label. Null or empty input, or a visible model, changes nothing. The rows are
    /// snapshotted with ToArray in descending scale order before any literal is written.
    /// </summary>
    internal void AlignEntries(System.Collections.Generic.IEnumerable<ZCoordinateKey> b, bool e, bool i)
    {
        if ((b == null) || (b.Count() == 0))
            return;

        if (GetCalcerValue(IsVisibleDescriptor))
            return;

        foreach (var s in b.OrderByDescending(item => item.GetScale()).ToArray())
        {
            var m = s.GetScale();
            if (s.TryGetValueSource(ZCoordinateKey.ScaleLiteral, out var x))
            {
                if ((x is NumericCell) || (x is DefaultCell))
                {
                    s.SetCalcerLiteral(ZCoordinateKey.LabelLiteral, false, m);
                }
            }
        }
    }

    /// <summary>
    /// Angle counterpart: copies each spoke's angle into AngleLabelLiteral under the same source
    /// test and the same early returns.
    /// </summary>
    internal void AlignEntries(System.Collections.Generic.IEnumerable<AngleKey> b, bool e, bool i)
    {
        if ((b == null) || (b.Count() == 0))
            return;

        if (GetCalcerValue(IsVisibleDescriptor))
            return;

        foreach (var s in b.OrderByDescending(item => item.GetAngle()).ToArray())
        {
            var m = s.GetAngle();
            if (s.TryGetValueSource(AngleKey.AngleLiteral, out var x))
            {
                if ((x is NumericCell) || (x is DefaultCell))
                {
                    s.SetCalcerLiteral(AngleKey.AngleLabelLiteral, false, m);
                }
            }
        }
    }

    /// <summary>
    /// Properties are added in this order: header, the calcer's detail items, footer, the two
    /// sorted tables, then the two merged groups.
    /// </summary>
    protected override void AddDefaultProperties(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b)
    {
        AddProperty(CreateHeaderProperty());
        foreach (var item in calcer.BuildDetailItems())
        {
            AddProperty(item);
        }

        AddProperty(CreateFooterProperty());
        AddProperty(BuildPrimaryFrame());
        AddProperty(BuildSecondaryFrame());
        AddProperty(BuildPrimaryGroup());
        AddProperty(BuildSecondaryGroup());
    }

    /// <summary>
    /// Sorted table of rings. The sort key is the scale times 100, truncated to int. For example,
    /// 12.345 gives 1234, so scales that differ by less than 0.01 can share a key.
    /// </summary>
    public SortedObservableList<ZCoordinateKey> BuildPrimaryFrame()
    {
        return SortedObservableList<ZCoordinateKey>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994608310)), StringDecoder.GetString(994622074), StringDecoder.GetString(994622074), StringDecoder.GetString(994621955)), primaryItems, true, CaseTextSource, false, false, ViewMode.Table, GetPrimaryCommands(), null, item => (int)(item.GetScale() * 100d), null, false);
    }

    /// <summary>
    /// Sorted table of spokes, keyed by the angle times 100 truncated to int. For example, 45.678
    /// degrees gives 4567.
    /// </summary>
    public SortedObservableList<AngleKey> BuildSecondaryFrame()
    {
        return SortedObservableList<AngleKey>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994609003)), StringDecoder.GetString(994622171), StringDecoder.GetString(994622171), StringDecoder.GetString(994621955)), secondaryItems, true, CaseTextSource, false, false, ViewMode.Table, GetSecondaryCommands(), null, item => (int)(item.GetAngle() * 100d), null, false);
    }

    /// <summary>
    /// Table of top polylines with no sort key, so rows keep their list order.
    /// </summary>
    public SortedObservableList<DesignItemList> BuildTopLines()
    {
        return SortedObservableList<DesignItemList>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994608924)), StringDecoder.GetString(994767673), StringDecoder.GetString(994767673), StringDecoder.GetString(994622101)), topLines, true, CaseTextSource, false, false, ViewMode.Table, GetTopLineCommands(), null, null, null, false);
    }

    public SortedObservableList<DesignItemList> BuildBottomLines()
    {
        return SortedObservableList<DesignItemList>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994608945)), StringDecoder.GetString(994767757), StringDecoder.GetString(994767757), StringDecoder.GetString(994622101)), bottomLines, true, CaseTextSource, false, false, ViewMode.Table, GetBottomLineCommands(), null, null, null, false);
    }

    /// <summary>
    /// Merged view of rings and top polylines together, using the top-line commands.
    /// </summary>
    internal MergedCollection<GridRow> BuildPrimaryGroup()
    {
        return MergedCollection<GridRow>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994609130)), StringDecoder.GetString(994622730), StringDecoder.GetString(994622730), StringDecoder.GetString(994622736)), true, CaseTextSource, false, GetTopLineCommands(), null, null, new System.Collections.Generic.IEnumerable<GridRow>[] { primaryItems, topLines });
    }

    /// <summary>
    /// Merged view of spokes and bottom polylines together, using the bottom-line commands.
    /// </summary>
    internal MergedCollection<GridRow> BuildSecondaryGroup()
    {
        return MergedCollection<GridRow>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994609055)), StringDecoder.GetString(994622930), StringDecoder.GetString(994622930), StringDecoder.GetString(994622736)), true, CaseTextSource, false, GetBottomLineCommands(), null, null, new System.Collections.Generic.IEnumerable<GridRow>[] { secondaryItems, bottomLines });
    }

    /// <summary>
    /// Ring commands: add a ring with a letter name, add one with a number name, and delete the
    /// selected rows that are not verified.
    /// </summary>
    private ItemCommand[] GetPrimaryCommands() => [
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609072)), StringDecoder.GetString(994608741), string.Empty, string.Empty),
            OnAddPrimary, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994608755)), StringDecoder.GetString(994608676), string.Empty, string.Empty),
            OnAddDirect, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994622586)), StringDecoder.GetString(994648003), string.Empty, string.Empty),
            OnVerifyItems, StringDecoder.GetString(994835995), null, string.Empty)];

    /// <summary>
    /// Spoke commands follow the same pattern. The letter-named add is inlined and names its batch
    /// like OnAddReverse.
    /// </summary>
    private ItemCommand[] GetSecondaryCommands() => [
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994608690)), StringDecoder.GetString(994608871), string.Empty, string.Empty), b =>
        {
            BuildSecondaryEdges();
            this.GetContext().SetBatchName(StringDecoder.GetString(994623341));
            this.GetContext().CommitBatch();
        }, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994608781)), StringDecoder.GetString(994608806), string.Empty, string.Empty),
            OnAddReverse, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609484)), StringDecoder.GetString(994648003), string.Empty, string.Empty),
            OnVerifyItems, StringDecoder.GetString(994835995), null, string.Empty)];

    /// <summary>
    /// Top-line commands. The letter-named and number-named builders both need at least two rings
    /// and two spokes to add anything.
    /// </summary>
    private ItemCommand[] GetTopLineCommands() => [
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609505)), StringDecoder.GetString(994609434), string.Empty, string.Empty),
            OnAddTopLineGroups, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609442)), StringDecoder.GetString(994609623), string.Empty, string.Empty),
            OnAddTopLineEdges, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609663)), StringDecoder.GetString(994835995), string.Empty, string.Empty),
            OnVerifyItems, StringDecoder.GetString(994835995), null, string.Empty)];

    /// <summary>
    /// Bottom-line commands. Both add actions are inlined and share one batch name.
    /// </summary>
    private ItemCommand[] GetBottomLineCommands() => [
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609552)), StringDecoder.GetString(994609221), string.Empty, string.Empty), b =>
        {
            BuildBottomGroups();
            this.GetContext().SetBatchName(StringDecoder.GetString(994623216));
            this.GetContext().CommitBatch();
        }, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609261)), StringDecoder.GetString(994609158), string.Empty, string.Empty), b =>
        {
            BuildBottomEdges();
            this.GetContext().SetBatchName(StringDecoder.GetString(994623216));
            this.GetContext().CommitBatch();
        }, StringDecoder.GetString(994774351), null, string.Empty),
        new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994609198)), StringDecoder.GetString(994835995), string.Empty, string.Empty),
            OnVerifyItems, StringDecoder.GetString(994835995), null, string.Empty)];

    /// <summary>
    /// The add handlers follow one pattern: build, name the batch, commit. The Build methods do not
    /// commit on their own, so calling them outside these handlers leaves the change in the open
    /// batch. The enumerable b is not read.
    /// </summary>
    private void OnAddPrimary(System.Collections.IEnumerable b)
    {
        BuildPrimaryEdges();
        GetContext().SetBatchName(StringDecoder.GetString(994623298));
        GetContext().CommitBatch();
    }

    private void OnAddDirect(System.Collections.IEnumerable b)
    {
        BuildDirectEdges();
        GetContext().SetBatchName(StringDecoder.GetString(994623298));
        GetContext().CommitBatch();
    }

    private void OnAddReverse(System.Collections.IEnumerable b)
    {
        BuildReverseEdges();
        GetContext().SetBatchName(StringDecoder.GetString(994623341));
        GetContext().CommitBatch();
    }

    private void OnVerifyItems(System.Collections.IEnumerable b)
    {
        // The selected items are deleted in one batch. Any exception rolls back every item deleted
        // so far, and nothing is committed or named. Items that are already removed, or that are
        // not ModelNode, are skipped.
        var m = GetContext().BeginBatch();
        try
        {
            foreach (var x in b)
            {
                // Only ModelNode items whose IsVerified returns false are deleted. Verified ones
                // stay in place.
                if (x is ModelNode i && !i.IsVerified())
                    i.Delete();
            }
        }
        catch
        {
            GetContext().RollbackBatch(m);
            return;
        }

        GetContext().SetBatchName(StringDecoder.GetString(994623356));
        GetContext().CommitBatch();
    }

    private void OnAddTopLineEdges(System.Collections.IEnumerable b)
    {
        BuildTopLineEdges();
        GetContext().SetBatchName(StringDecoder.GetString(994623206));
        GetContext().CommitBatch();
    }

    private void OnAddTopLineGroups(System.Collections.IEnumerable b)
    {
        BuildTopLineGroups();
        GetContext().SetBatchName(StringDecoder.GetString(994623206));
        GetContext().CommitBatch();
    }

    /// <summary>
    /// e gathers the rows of all four lists, so the new letter name is taken from across the whole
    /// model. The new ring is placed 100 beyond the current largest scale: scales 0, 100 and 250
    /// give 350, and an empty list gives 0. It is not stored locally; primaryItems is handed to its
    /// constructor, and labels are then realigned.
    /// </summary>
    internal void BuildPrimaryEdges()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if (primaryItems.Count() > 0)
        {
            new ZCoordinateKey(primaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextLetterName(e), primaryItems.OrderBy(item => item.GetScale()).Last().GetScale() + 100d,
            0d, true, AggregateMode.End);
        }
        else
        {
            new ZCoordinateKey(primaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextLetterName(e), 0d, 0d, true, AggregateMode.End);
        }

        AlignEntries(primaryItems, false, false);
    }

    /// <summary>
    /// The new spoke is placed 10 degrees past the largest current angle: angles 0 and 30 give 40,
    /// and an empty list gives 0. It uses AggregateMode.Start, whereas rings use End.
    /// </summary>
    internal void BuildSecondaryEdges()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if (secondaryItems.Count() > 0)
        {
            new AngleKey(secondaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextLetterName(e), secondaryItems.OrderBy(item => item.GetAngle()).Last().GetAngle() + 10d,
            0d, true, AggregateMode.Start);
        }
        else
        {
            new AngleKey(secondaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextLetterName(e), 0d, 0d, true, AggregateMode.Start);
        }

        AlignEntries(secondaryItems, false, false);
    }

    /// <summary>
    /// Same as BuildPrimaryEdges, but named with the next number across all four lists.
    /// </summary>
    internal void BuildDirectEdges()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if (primaryItems.Count() > 0)
        {
            new ZCoordinateKey(primaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextNumberName(e), primaryItems.OrderBy(item => item.GetScale()).Last().GetScale() + 100d,
            0d, true, AggregateMode.End);
        }
        else
        {
            new ZCoordinateKey(primaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextNumberName(e), 0d, 0d, true, AggregateMode.End);
        }

        AlignEntries(primaryItems, false, false);
    }

    /// <summary>
    /// Same as BuildSecondaryEdges, but number-named.
    /// </summary>
    internal void BuildReverseEdges()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if (secondaryItems.Count() > 0)
        {
            new AngleKey(secondaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextNumberName(e), secondaryItems.OrderBy(item => item.GetAngle()).Last().GetAngle() + 10d,
            0d, true, AggregateMode.Start);
        }
        else
        {
            new AngleKey(secondaryItems, GetCommand(), this,
            AnnotationToolCommand.GetNextNumberName(e), 0d, 0d, true, AggregateMode.Start);
        }

        AlignEntries(secondaryItems, false, false);
    }

    /// <summary>
    /// Needs at least two rings and two spokes. The polyline pairs the first two rows of each list
    /// in list order, not sorted order: (ring0, spoke0) then (ring1, spoke1). With fewer rows
    /// nothing is added, but the calling handler still commits its batch.
    /// </summary>
    internal void BuildTopLineGroups()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if ((primaryItems.Count() > 1) && (secondaryItems.Count() > 1))
        {
            new DesignItemList(topLines, GetCommand(), this,
            AnnotationToolCommand.GetNextLetterName(e), true, AggregateMode.End, [
                (primaryItems.ToArray()[0], secondaryItems.ToArray()[0]), (primaryItems.ToArray()[1], secondaryItems.ToArray()[1])]);
        }
    }

    /// <summary>
    /// Number-named counterpart of BuildTopLineGroups, with the same two-of-each requirement and
    /// the same pairing.
    /// </summary>
    internal void BuildTopLineEdges()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if ((primaryItems.Count() > 1) && (secondaryItems.Count() > 1))
        {
            new DesignItemList(topLines, GetCommand(), this,
            AnnotationToolCommand.GetNextNumberName(e), true, AggregateMode.End, [
                (primaryItems.ToArray()[0], secondaryItems.ToArray()[0]), (primaryItems.ToArray()[1], secondaryItems.ToArray()[1])]);
        }
    }

    /// <summary>
    /// Adds a letter-named polyline to bottomLines using the same first-two pairing.
    /// </summary>
    internal void BuildBottomGroups()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if ((primaryItems.Count() > 1) && (secondaryItems.Count() > 1))
        {
            new DesignItemList(bottomLines, GetCommand(), this,
            AnnotationToolCommand.GetNextLetterName(e), true, AggregateMode.End, [
                (primaryItems.ToArray()[0], secondaryItems.ToArray()[0]), (primaryItems.ToArray()[1], secondaryItems.ToArray()[1])]);
        }
    }

    /// <summary>
    /// Adds a number-named polyline to bottomLines using the same first-two pairing.
    /// </summary>
    internal void BuildBottomEdges()
    {
        var e = primaryItems.Cast<GridRow>().Concat(secondaryItems).Concat(topLines).Concat(bottomLines);
        if ((primaryItems.Count() > 1) && (secondaryItems.Count() > 1))
        {
            new DesignItemList(bottomLines, GetCommand(), this,
            AnnotationToolCommand.GetNextNumberName(e), true, AggregateMode.End, [
                (primaryItems.ToArray()[0], secondaryItems.ToArray()[0]), (primaryItems.ToArray()[1], secondaryItems.ToArray()[1])]);
        }
    }

    /// <summary>
    /// Returns the paths and loose segments that ProjectSheetLines stored for this model. If either
    /// lookup throws, both outputs are replaced by empty arrays, so a half-filled pair is never
    /// returned.
    /// </summary>
    internal override void GetSegments(FrameAnalysis b,
                                              out System.Collections.Generic.IEnumerable<ContourPath> know,
                                              out System.Collections.Generic.IEnumerable<devDept.Geometry.Segment2D> unknow)
    {
        try
        {
            know = b.SampleGroups[this];
            unknow = b.SegmentSources[this];
        }
        catch
        {
            know = new ContourPath[0];
            unknow = new devDept.Geometry.Segment2D[0];
        }
    }

    /// <summary>
    /// Finds the intersection nearest to (m, p) between any ring-side path (ring or top line) and
    /// any spoke-side path (spoke or bottom line), using each path's entity for b.Spec. Two paths
    /// on the same side are never intersected. A strict less-than keeps the first pair found on
    /// ties. It returns null when no intersection exists.
    /// </summary>
    internal override CalcerBase FindClosestIntersection(FrameAnalysis b, ModelNode e,
                                                                         CalcerBase i, double m, double p)
    {
        var coordinate = new devDept.Geometry.Point3D(m, p);
        var min = double.MaxValue;
        GridRow item1 = null;
        GridRow item2 = null;

        foreach (var z in b.SampleGroups[this].Where(path => primaryItems.Contains<GridRow>(path.GetContour()) || topLines.Contains<GridRow>(path.GetContour())))
        {
            foreach (var s in b.SampleGroups[this].Where(IsSecondaryPath))
            {
                foreach (var s1 in z.GetPaths()[b.Spec].IntersectWith(s.GetPaths()[b.Spec]))
                {
                    // Null intersection points are skipped, so they never set the minimum.
                    if (s1 != null)
                    {
                        var dist = coordinate.DistanceTo(s1);
                        if (dist < min)
                        {
                            min = dist;
                            item1 = z.GetContour();
                            item2 = s.GetContour();
                        }
                    }
                }
            }
        }

        if (item1 != null && item2 != null)
            return new ResultItem2(e, this.GetCommand(), string.Empty, this, item1, item2, i);

        return null;
    }

    /// <summary>
    /// Only the base reset runs. This model keeps no extra per-build state beyond the version
    /// holders.
    /// </summary>
    internal override void ResetState()
    {
        base.ResetState();
    }

    /// <summary>
    /// Every region item gets a new path list, filled in this order: rings by cached scale, spokes
    /// by cached angle, top lines, then bottom lines. The two booleans mark ring-side versus
    /// spoke-side and row versus polyline. This must happen before ProjectSheetLines, which finds
    /// each row's path by contour in this list.
    /// </summary>
    internal override void LayoutChildren(RegionBuilder2 b)
    {
        base.LayoutChildren(b);

        foreach (var z in b.GetItems())
        {
            z.SampleGroups[this] = new System.Collections.Generic.List<ContourPath>();
            foreach (var item in primaryItems.OrderBy(k => z.ResolveCached(k, new CalcerKey[] { ZCoordinateKey.ScaleLiteral })))
            {
                z.SampleGroups[this].Add(new ContourPath(this, item, item.GetName(), item.GetKind(), item.GetHighlightColor(), item.GetIsEnabled(), true, false, 0));
            }

            foreach (var item in secondaryItems.OrderBy(k => z.ResolveCached(k, new CalcerKey[] { AngleKey.AngleLiteral })))
            {
                z.SampleGroups[this].Add(new ContourPath(this, item, item.GetName(), item.GetKind(), item.GetHighlightColor(), item.GetIsEnabled(), false, false, 0));
            }

            foreach (var item in topLines)
            {
                z.SampleGroups[this].Add(new ContourPath(this, item, item.GetName(), item.GetKind(), item.GetHighlightColor(), item.GetIsEnabled(), true, true, 0));
            }

            foreach (var item in bottomLines)
            {
                z.SampleGroups[this].Add(new ContourPath(this, item, item.GetName(), item.GetKind(), item.GetHighlightColor(), item.GetIsEnabled(), false, true, 0));
            }
        }

        ProjectSheetLines(b, b.corners);
    }

    /// <summary>
    /// Builds the geometry for every region item. The drawing is made in local polar coordinates,
    /// and then r moves it into place.
    /// </summary>
    internal override void ProjectSheetLines(RegionBuilder2 b, devDept.Geometry.Point2D[] e)
    {
        foreach (var p in b.GetItems())
        {
            // The offsets come from the calcer for the region item whose Spec matches p.
            var offsetX = calcer.ComputeOffsetX(b.FindItem(p.Spec), false);
            var offsetY = calcer.ComputeOffsetY(b.FindItem(p.Spec), false);
            var rotation = 0d;
            // Rotation is read only when the calcer has a total column; otherwise it stays 0. The
            // value is in degrees and is turned into radians by multiplying by PI/180, so 90
            // becomes about 1.5708.
            if (calcer.HasTotalColumn())
                rotation = new ValuePair(p.Context, calcer).Resolve(DescriptionDescriptor);

            rotation *= 0.017453292519943295;
            var r = new devDept.Geometry.Translation(offsetX, offsetY, 0) * new devDept.Geometry.Rotation(rotation, devDept.Geometry.Vector3D.AxisZ);
            // min and max are the radius bounds used for every spoke. With no rings both stay 0,
            // and every spoke collapses to a single point at the origin. With radii 100, 250 and
            // 400, min is 100 and max is 400.
            var min = primaryItems.Any() ? double.MaxValue : 0d;
            var max = primaryItems.Any() ? double.MinValue : 0d;

            foreach (var item in primaryItems.OrderBy(k => p.ResolveCached(k, new CalcerKey[] { ZCoordinateKey.ScaleLiteral })))
            {
                double y = new ValuePair(p.Context, item).Resolve(ZCoordinateKey.ScaleLiteral);
                if (y < min)
                    min = y;

                if (y > max)
                    max = y;
            }

            var tys = new System.Collections.Generic.List<double>();

            foreach (var item in secondaryItems.OrderBy(k => p.ResolveCached(k, new CalcerKey[] { AngleKey.AngleLiteral })))
            {
                double y = new ValuePair(p.Context, item).Resolve(AngleKey.AngleLiteral);
                tys.Add(y);
            }

            // Spoke angles are deduplicated and sorted ascending: 90, 0, 45 and 90 become 0, 45
            // and 90. Each ring is an open polyline with one vertex per distinct angle, not a
            // closed circle.
            tys = new System.Collections.Generic.List<double>(tys.Distinct().ToArray().OrderBy(a => a));

            foreach (var item in primaryItems.OrderBy(k => p.ResolveCached(k, new CalcerKey[] { ZCoordinateKey.ScaleLiteral })))
            {
                double radius = new ValuePair(p.Context, item).Resolve(ZCoordinateKey.ScaleLiteral);
                var points = tys.Select(angle => new devDept.Geometry.Point3D(radius * Math.Cos(angle * Math.PI / 180), radius * Math.Sin(angle * Math.PI / 180))).ToArray();
                // The lookup depends on LayoutChildren having added a path for this ring to the
                // same region item.
                var s = p.SampleGroups[this].Where(path => path.GetContour() == item).FirstOrDefault();
                var x = new devDept.Eyeshot.Entities.LinearPath(points);

                s.GetPaths()[p.Spec] = x;
                // The points are copied before TransformBy. The extension lines are therefore
                // built from the untransformed vertices and then moved by r themselves.
                points = x.GetPointsForBb().Select(pt => pt.Clone()).Cast<devDept.Geometry.Point3D>().ToArray();
                s.GetPaths()[p.Spec].TransformBy(r);
                s.GetSegmentsByEntity()[p.Spec] = ToSegments(s.GetPaths()[p.Spec]);

                // With at least two vertices, Start mode extends from the second point back
                // through the first. End mode uses the last two points. Both does both.
                if (points.Length > 1)
                {
                    if ((s.GetCutSettings().Mode == AggregateMode.Start) ||
                                    (s.GetCutSettings().Mode == AggregateMode.Both))
                    {
                        var newg = CreateExtendedLine(points[1], points[0],
                    GridModelBase.DefaultWidth,
                    GridModelBase.MaxHeight);
                        newg.TransformBy(r);
                        s.GetStartSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                    }
                }

                if (points.Length > 1)
                {
                    if ((s.GetCutSettings().Mode == AggregateMode.End) ||
                                    (s.GetCutSettings().Mode == AggregateMode.Both))
                    {
                        var newg = CreateExtendedLine(points[points.Length - 2], points[points.Length - 1],
                    GridModelBase.DefaultWidth,
                    GridModelBase.MaxHeight);
                        newg.TransformBy(r);
                        s.GetEndSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                    }
                }

                // The per-spec segment list is reset to empty for each rebuilt path.
                s.GetSegmentLists()[p.Spec] = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();
            }

            // Each spoke runs from radius min to radius max along its angle. For example, angle 90
            // with min 100 and max 400 gives about (0, 100) to (0, 400); cosine of 90 degrees is
            // not exactly zero in floating point.
            foreach (var item in secondaryItems.OrderBy(k => p.ResolveCached(k, new CalcerKey[] { AngleKey.AngleLiteral })))
            {
                double x1 = new ValuePair(p.Context, item).Resolve(AngleKey.AngleLiteral);
                var z = p.SampleGroups[this].Where(path => path.GetContour() == item).FirstOrDefault();

                var x = new devDept.Eyeshot.Entities.LinearPath(new[]
                {
                    new devDept.Geometry.Point3D(min * Math.Cos(x1 * Math.PI / 180), min * Math.Sin(x1 * Math.PI / 180)),
                    new devDept.Geometry.Point3D(max * Math.Cos(x1 * Math.PI / 180), max * Math.Sin(x1 * Math.PI / 180))
                });

                z.GetPaths()[p.Spec] = x;

                // As with rings, untransformed vertices are copied for the extension lines before
                // the path is moved by r.
                var cvc = x.GetPointsForBb().Select(pt => pt.Clone()).Cast<devDept.Geometry.Point3D>().ToArray();
                z.GetPaths()[p.Spec].TransformBy(r);
                z.GetSegmentsByEntity()[p.Spec] = ToSegments(z.GetPaths()[p.Spec]);

                if (cvc.Length > 1)
                {
                    if ((z.GetCutSettings().Mode == AggregateMode.Start) ||
                                    (z.GetCutSettings().Mode == AggregateMode.Both))
                    {
                        var newg = CreateExtendedLine(cvc[1], cvc[0],
                    GridModelBase.DefaultWidth,
                    GridModelBase.MaxHeight);
                        newg.TransformBy(r);
                        z.GetStartSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                    }
                }

                if (cvc.Length > 1)
                {
                    if ((z.GetCutSettings().Mode == AggregateMode.End) ||
                                    (z.GetCutSettings().Mode == AggregateMode.Both))
                    {
                        var newg = CreateExtendedLine(cvc[cvc.Length - 2], cvc[cvc.Length - 1],
                    GridModelBase.DefaultWidth,
                    GridModelBase.MaxHeight);
                        newg.TransformBy(r);
                        z.GetEndSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                    }
                }

                z.GetSegmentLists()[p.Spec] = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();
            }

            // Each pair in a top polyline becomes one vertex at (radius cos a, radius sin a). For
            // example, radius 200 at angle 0 gives (200, 0). Its extension lines use
            // DefaultSpacing and MaxLength, whereas rings and spokes use DefaultWidth and
            // MaxHeight.
            foreach (var item in topLines)
            {
                var lp = new System.Collections.Generic.List<devDept.Geometry.Point3D>();

                foreach (var row in item.Rows)
                {
                    double radius = new ValuePair(p.Context, row.GetFirstRow()).Resolve(ZCoordinateKey.ScaleLiteral);
                    double angle = new ValuePair(p.Context, row.GetSecondRow()).Resolve(AngleKey.AngleLiteral);
                    lp.Add(new devDept.Geometry.Point3D(radius * Math.Cos(angle * Math.PI / 180), radius * Math.Sin(angle * Math.PI / 180)));
                }

                var s = p.SampleGroups[this].Where(path => path.GetContour() == item).FirstOrDefault();
                // Polylines without a path entry for this region item are skipped entirely, so
                // their stored geometry is left as it was.
                if (s is not null)
                {
                    if (lp.Count > 1)
                    {
                        if ((s.GetCutSettings().Mode == AggregateMode.Start) ||
                                        (s.GetCutSettings().Mode == AggregateMode.Both))
                        {
                            var newg = CreateExtendedLine(lp[1], lp[0],
                        GridModelBase.DefaultSpacing,
                        GridModelBase.MaxLength);
                            newg.TransformBy(r);
                            s.GetStartSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                        }
                    }

                    if (lp.Count > 1)
                    {
                        if ((s.GetCutSettings().Mode == AggregateMode.End) ||
                                        (s.GetCutSettings().Mode == AggregateMode.Both))
                        {
                            var newg = CreateExtendedLine(lp[lp.Count - 2], lp[lp.Count - 1],
                        GridModelBase.DefaultSpacing,
                        GridModelBase.MaxLength);
                            newg.TransformBy(r);
                            s.GetEndSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                        }
                    }

                    // The path is built from lp after the extension lines. Those lines already
                    // used the untransformed points.
                    s.GetPaths()[p.Spec] = new devDept.Eyeshot.Entities.LinearPath(lp);
                    s.GetPaths()[p.Spec].TransformBy(r);
                    s.GetSegmentsByEntity()[p.Spec] = ToSegments(s.GetPaths()[p.Spec]);
                    s.GetSegmentLists()[p.Spec] = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();
                }
            }

            // Bottom polylines are built exactly like top ones, from their own row pairs.
            foreach (var item in bottomLines)
            {
                var lp = new System.Collections.Generic.List<devDept.Geometry.Point3D>();

                foreach (var row in item.Rows)
                {
                    double radius = new ValuePair(p.Context, row.GetFirstRow()).Resolve(ZCoordinateKey.ScaleLiteral);
                    double angle = new ValuePair(p.Context, row.GetSecondRow()).Resolve(AngleKey.AngleLiteral);
                    lp.Add(new devDept.Geometry.Point3D(radius * Math.Cos(angle * Math.PI / 180), radius * Math.Sin(angle * Math.PI / 180)));
                }

                var s = p.SampleGroups[this].Where(path => path.GetContour() == item).FirstOrDefault();
                if (s is not null)
                {
                    if (lp.Count > 1)
                    {
                        if ((s.GetCutSettings().Mode == AggregateMode.Start) ||
                                        (s.GetCutSettings().Mode == AggregateMode.Both))
                        {
                            var newg = CreateExtendedLine(lp[1], lp[0],
                        GridModelBase.DefaultSpacing,
                        GridModelBase.MaxLength);
                            newg.TransformBy(r);
                            s.GetStartSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                        }
                    }

                    if (lp.Count > 1)
                    {
                        if ((s.GetCutSettings().Mode == AggregateMode.End) ||
                                        (s.GetCutSettings().Mode == AggregateMode.Both))
                        {
                            var newg = CreateExtendedLine(lp[lp.Count - 2], lp[lp.Count - 1],
                        GridModelBase.DefaultSpacing,
                        GridModelBase.MaxLength);
                            newg.TransformBy(r);
                            s.GetEndSegments()[p.Spec] = new devDept.Geometry.Segment2D(newg.StartPoint, newg.EndPoint);
                        }
                    }

                    s.GetPaths()[p.Spec] = new devDept.Eyeshot.Entities.LinearPath(lp);
                    s.GetPaths()[p.Spec].TransformBy(r);
                    s.GetSegmentsByEntity()[p.Spec] = ToSegments(s.GetPaths()[p.Spec]);
                    s.GetSegmentLists()[p.Spec] = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();
                }
            }

            // The loose-segment entry for this model is projected from a list that stays empty.
            // GetSegments therefore yields no loose segments for it.
            var unknown = new System.Collections.Generic.List<devDept.Eyeshot.Entities.Line>();

            p.SegmentSources[this] = unknown.Select(h => new devDept.Geometry.Segment2D(h.StartPoint, h.EndPoint));
        }
    }

    /// <summary>
    /// Turns consecutive points into segments. n points give n − 1 segments, and zero or one point
    /// gives an empty list. It reads GetPointsForBb, so it sees the path after any transform
    /// already applied to it.
    /// </summary>
    private System.Collections.Generic.IEnumerable<devDept.Geometry.Segment2D> ToSegments(devDept.Eyeshot.Entities.LinearPath b)
    {
        var result = new System.Collections.Generic.List<devDept.Geometry.Segment2D>();
        var first = true;
        devDept.Geometry.Point3D lastPoint = null;
        foreach (var q in b.GetPointsForBb())
        {
            if (first)
            {
                first = false;
                lastPoint = q;
            }
            else
            {
                result.Add(new devDept.Geometry.Segment2D(lastPoint, q));
                lastPoint = q;
            }
        }

        return result;
    }

    /// <summary>
    /// Each token in e is lowercased and compared with fixed decoded keys. The output has one
    /// string per token, and unmatched tokens give empty strings. i is always 1.
    /// </summary>
    internal override void FormatTokens(FrameAnalysis b, string[] e, out int i, out string[] m, double p)
    {
        var s = this.GetName();
        var am = calcer.ComputeOffsetX(b, false);
        var amin = calcer.ComputeOffsetY(b, false);
        var lo = 0d;
        if (calcer.HasTotalColumn())
            lo = new ValuePair(b.Context, calcer).Resolve(DescriptionDescriptor);
        i = 1;
        var list = new System.Collections.Generic.List<string>();
        for (var index = 0; index < e.Length; index++)
        {
            var ss = string.Empty;
            var ee = e[index].ToLower();
            if (ee == StringDecoder.GetString(994623106))
                ss = StringDecoder.GetString(994607458);
            else if (ee == StringDecoder.GetString(994623126))
                ss = StringDecoder.GetString(994609347);
            else if (ee == StringDecoder.GetString(994810479))
                ss = s;
            else if (ee == StringDecoder.GetString(994623146))
                ss = StringDecoder.GetString(994766100);
            else if (ee == StringDecoder.GetString(994781199))
                ss = GetOwner().GetIndex().ToString();
            else if (ee == StringDecoder.GetString(994623167))
                ss = (am / p).ToString();
            else if (ee == StringDecoder.GetString(994623158))
                ss = (amin / p).ToString();
            else if (ee == StringDecoder.GetString(994607433))
                ss = lo.ToString();
            else if (ee == StringDecoder.GetString(994607424))
                ss = StringDecoder.GetString(994801902);
            else if (ee == StringDecoder.GetString(994607443))
                ss = StringDecoder.GetString(994607477);
            else
                ss = string.Empty;

            list.Add(ss);
        }

        m = [.. list];
    }

    /// <summary>
    /// Emits e.Length strings per row, rings first and then spokes. Union keeps each row once. i
    /// ends as the row count, so 3 rows and 4 tokens give i = 3 and 12 strings.
    /// </summary>
    internal override void FormatItemTokens(FrameAnalysis b, string[] e, out int i, out string[] m, double p)
    {
        var s = this.GetName();

        i = 0;
        var list = new System.Collections.Generic.List<string>();
        foreach (var x in primaryItems.Cast<GridRow>().Union(secondaryItems).ToArray())
        {
            i = i + 1;
            var flag = primaryItems.Contains<GridRow>(x);
            double at;
            // flag selects the ScaleLiteral value for rings and the AngleLiteral value for spokes.
            // Only the ring value is divided by p when printed.
            if (flag)
                at = (double)b.ResolveCached(x, new CalcerKey[] { ZCoordinateKey.ScaleLiteral });
            else
                at = (double)b.ResolveCached(x, new CalcerKey[] { AngleKey.AngleLiteral });

            CutSettings isO1 = (CutSettings)b.ResolveCached(x, new CalcerKey[] { GridRow.KindKey });
            bool isM1 = (bool)b.ResolveCached(x, new CalcerKey[] { GridRow.EnabledKey });
            for (var index1 = 0; index1 < e.Length; index1++)
            {
                var ss = string.Empty;
                var ee1 = e[index1].ToLower();
                if (ee1 == StringDecoder.GetString(994810479))
                    ss = s;
                else if (ee1 == StringDecoder.GetString(994607362))
                    ss = flag ? StringDecoder.GetString(994761312) : StringDecoder.GetString(994761306);
                else if (ee1 == StringDecoder.GetString(994607392))
                    ss = x.GetName();
                else if (ee1 == StringDecoder.GetString(994607379))
                    ss = flag ? (at / p).ToString() : null;
                else if (ee1 == StringDecoder.GetString(994607419))
                    ss = flag ? null : at.ToString();
                else if (ee1 == StringDecoder.GetString(994607567))
                    ss = isO1.ToString();
                else if (ee1 == StringDecoder.GetString(994607583))
                    ss = isM1 ? StringDecoder.GetString(994828780) : StringDecoder.GetString(994828774);
                else
                    ss = string.Empty;

                list.Add(ss);
            }
        }

        m = [.. list];
    }

    /// <summary>
    /// Resets the two polyline lists first, then the ring and spoke lists.
    /// </summary>
    internal override void ResetCollections()
    {
        topLines.ResetItems();
        bottomLines.ResetItems();
        primaryItems.ResetItems();
        secondaryItems.ResetItems();
    }

    /// <summary>
    /// Spoke-side test for FindClosestIntersection: a path counts as spoke-side if its row is a
    /// spoke or a bottom polyline.
    /// </summary>
    private bool IsSecondaryPath(ContourPath b)
        => secondaryItems.Contains<GridRow>(b.GetContour()) || bottomLines.Contains<GridRow>(b.GetContour());
}
