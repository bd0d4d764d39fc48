/*
 * Builds a report section that writes combination ranking tables into a document assembled with
 * Aspose.Words types. The constructor seeds defaults for the section's boolean options,
 * RegisterElements turns them into editor rows, and BindFields links the two page-layout options
 * to a parent section of the same type. WriteReport writes an optional page break and heading; for
 * a top-level section it evaluates the five table flags and calls WriteCombinationTables once for
 * each enabled source collection. That method filters annotations by the flags, expands each one
 * into a name-to-coefficient dictionary through the recursive AccumulateCombination, merges the
 * groups with MergeGroups and writes one table per group name.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PrilaFens;

[Serializable]
internal sealed class SummaryTableSection : RenderOptions
{
    #region calcers

    /// <summary>
    /// Defaults set here are the values a new section starts with: the summary tables and the
    /// Total, Count, Average and Maximum flags are on; the prefix, the second table set and the
    /// Minimum flag are off.
    /// </summary>
    internal SummaryTableSection(
        CalcerNode building,
        AnnotationToolCommand eccSds,
        BinderBase win,
        params Dialogs.ICalcerHost[] args) : base(building, eccSds, win, true, false, args)
    {
        // Both keys receive the same label text.
        SetCalcerLiteral(CalcerKeys2.Label2, false, "Page Break Before");
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, "Page Break Before");
        // With the prefix off, WriteReport uses the bare section name as its heading.
        SetCalcerLiteral(RenderOptions.PrefixField, false,
            (object)false);
        SetCalcerLiteral(TitleField, false, (object)true);
        SetCalcerLiteral(SubtitleField, false, (object)false);
        SetCalcerLiteral(TotalField, false, (object)true);
        SetCalcerLiteral(CountField, false, (object)true);
        SetCalcerLiteral(AverageField, false, (object)true);
        SetCalcerLiteral(MaximumField, false, (object)true);
        SetCalcerLiteral(MinimumField, false, (object)false);
    }
    #endregion


    #region Declarations
    /// <summary>
    /// TitleField and SubtitleField sit in the "Page Layout" category and are the only fields
    /// BindFields associates with a parent; the five fields below sit in "Impact Zone Analysis" and
    /// stay per-instance.
    /// </summary>
    internal static readonly CalcerField TitleField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Summary"), "Show Pier Design Summary", "Show/Hide Pier Design Controls", "Page Layout", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    internal static readonly CalcerField SubtitleField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Page Breaks"), "Page Break Before Individual Pier Designs", "Show/Hide Pier Design Controls", "Page Layout", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    /// <summary>
    /// Each of these flags is passed to WriteCombinationTables, where it admits an annotation into
    /// the tables only together with its matching per-annotation descriptor; MinimumField is the
    /// exception, because it admits every annotation on its own.
    /// </summary>
    internal static readonly CalcerField TotalField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Pier Design"), "Show Pier Table", "", "Impact Zone Analysis", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal static readonly CalcerField CountField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Pier Design"), "Show Piles Table", "", "Impact Zone Analysis", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal static readonly CalcerField AverageField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Pier Design"), "Show Foundation Beams Table", "", "Impact Zone Analysis", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal static readonly CalcerField MaximumField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Pier Design"), "Show Pier Beams Table", "", "Impact Zone Analysis", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal static readonly CalcerField MinimumField = new CalcerField(typeof(SummaryTableSection), new CalcerDescriptor(new ResourceKey(11, "Pier Design"), "Show Pier Design Analysis Strength and Serviceability Checks", "", "Impact Zone Analysis", default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);
    #endregion

    /// <summary>
    /// Rows appear in the order they are added. The Maximum row is added before the Count and
    /// Average rows, so the editor order differs from the order the fields are declared in.
    /// </summary>
    protected override void RegisterElements(
        Dictionary<object, Dialogs.IPropertyItem> headers)
    {
        // The name row and the shared rows of the base options come first, so this section's own
        // rows follow the common settings.
        AddHeader(CreateNameRow());

        #region Calcer Headers
        AddHeader(CreateStyleRow());
        AddHeader(CreateHeadingRow());
        AddHeader(CreateBookmarkRow());
        AddHeader(CreateNumberRow());
        AddHeader(CreatePrefixRow());
        AddHeader(CreatePageBreakRow());
        #endregion
        // Title and Subtitle rows use ColumnMode.Toggle; the five table rows that follow use
        // ColumnMode.Value with a different set of flags.
        AddHeader(CreateTitleRow());
        AddHeader(CreateSubtitleRow());
        AddHeader(CreateTotalRow());
        AddHeader(CreateMaximumRow());
        AddHeader(CreateCountRow());
        AddHeader(CreateAverageRow());
        AddHeader(CreateMinimumRow());
    }

    #region Calcer Headers
    /// <summary>
    /// The same field is passed as both of the first two arguments, so the row edits and displays a
    /// single option.
    /// </summary>
    internal AlignmentProperty CreateTitleRow()
    {
        return AlignmentProperty.GetOrCreate(
            TitleField,
            TitleField,
            this,
            false,
            true,
            ColumnMode.Toggle,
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
            System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateSubtitleRow()
    {
        return AlignmentProperty.GetOrCreate(
            SubtitleField,
            SubtitleField,
            this,
            false,
            true,
            ColumnMode.Toggle,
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
            System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// This call differs from the Toggle rows in its column mode and in the first and third boolean
    /// arguments after it.
    /// </summary>
    internal AlignmentProperty CreateTotalRow()
    {
        return AlignmentProperty.GetOrCreate(
            TotalField,
            TotalField,
            this,
            false,
            true,
            ColumnMode.Value,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateCountRow()
    {
        return AlignmentProperty.GetOrCreate(
            CountField,
            CountField,
            this,
            false,
            true,
            ColumnMode.Value,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateAverageRow()
    {
        return AlignmentProperty.GetOrCreate(
            AverageField,
            AverageField,
            this,
            false,
            true,
            ColumnMode.Value,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateMaximumRow()
    {
        return AlignmentProperty.GetOrCreate(
            MaximumField,
            MaximumField,
            this,
            false,
            true,
            ColumnMode.Value,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateMinimumRow()
    {
        return AlignmentProperty.GetOrCreate(
            MinimumField,
            MinimumField,
            this,
            false,
            true,
            ColumnMode.Value,
            true,
            true,
            false,
            false,
            true,
            GetContext(),
            CaseTextSource,
            ButtonStyle.Flat,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left);
    }
    #endregion

    /// <summary>
    /// Delegates to CreateDefault, so an instance created through the base type gets the
    /// constructor defaults and no hosts.
    /// </summary>
    internal override BaseNode CreateInstance(
        CalcerNode building,
        AnnotationToolCommand eccSds,
        BinderBase win)
    {
        return CreateDefault(building, eccSds, win);
    }

    /// <summary>
    /// Passes an empty host array rather than null, which gives the params parameter of the
    /// constructor a valid zero-length array.
    /// </summary>
    internal static new BaseNode CreateDefault(
        CalcerNode building,
        AnnotationToolCommand eccSds,
        BinderBase win)
    {
        return new SummaryTableSection(
            building,
            eccSds,
            win,
            Array.Empty<Dialogs.ICalcerHost>());
    }

    /// <summary>
    /// Only a parent of this same type is bound. For a parent of any other type, neither base
    /// binding nor association takes place.
    /// </summary>
    internal override void BindFields(
        BaseNode parent)
    {
        if (parent == null)
        {
            return;
        }
        else if (
            parent is SummaryTableSection parentAsthis)
        {
            // Base binding runs first, so the shared options are linked before this section's own
            // fields.
            base.BindFields(parent);

            #region Associate Calcers
            // Only the two page-layout options follow the parent; the five table flags keep their
            // own values.
            AssociateCalcer(TitleField, parentAsthis);
            AssociateCalcer(SubtitleField, parentAsthis);
            return;
            #endregion
        }
    }

    /// <summary>
    /// Returns the font size used when the section renders itself as its own parent (parent ==
    /// this), and 0 in every other case.
    /// </summary>
    internal override double WriteReport(
        ReportBuilder b,
        string prefix,
        bool writeHeaders,
        BuildContext pstyle,
        RenderOptions parent = null,
        int startingBookMarkDepth = 0)
    {
        #region Calc Pier Design Procedure Input
        bool showHeading = GetCalcerValue(RenderOptions.ShowHeadingField);
        bool addBookmark = GetCalcerValue(RenderOptions.BookmarkField);
        // The page break is written only at the top level, so a nested section never breaks the
        // page of its parent.
        bool pageBreakBefore = GetCalcerValue(RenderOptions.PageBreakField);
        if (pageBreakBefore && parent == null) b.AddBreak(BreakType.PageBreak, false);

        TextStyleCalcer styleSource = GetCalcerValue(RenderOptions.StyleField);
        // A nested section shrinks a large font by half its excess over 8; for example 12 becomes
        // 8 + (12 - 8) / 2 = 10, while 8 or less is left as it is.
        if (styleSource != null)
        {
            pstyle = new BuildContext(styleSource);
            if (parent != null && pstyle.GetFontSize() > 8)
            {
                pstyle.SetFontSize(8 + (pstyle.GetFontSize() - 8) / 2);
            }
        }

        // A nested section right-aligns whichever style is in effect, including the one it was
        // passed when no style source is set.
        if (parent != null)
        {
            pstyle.SetAlignment(ParagraphAlignment.Right);
        }

        bool usePrefix = GetCalcerValue(RenderOptions.PrefixField);
        string str = GetName();
        if (usePrefix)
        {
            str = prefix + str;
        }

        // The heading is written when this is a top-level section with headings on, or when the
        // section is its own parent. Its bookmark depth is 0 when nested or when bookmarks are
        // off; otherwise it is one below startingBookMarkDepth.
        if ((showHeading && parent == null) || parent == this)
        {
            b.AddText(str, pstyle.GetPrefix(), pstyle.GetTitle(),
                        pstyle.GetFontSize(), pstyle.GetItalic(),
                        pstyle.GetAlignment(), pstyle.GetBold(),
                        pstyle.GetColor(), parent == null,
                        false, parent != null || !addBookmark
                ? 0 : startingBookMarkDepth + 1);
        }

        if (parent == null)
        {
            pstyle.CloneWith(pstyle.GetFontSize() - 1, pstyle.GetBold(), pstyle.GetAlignment());
            pstyle.CloneWith(pstyle.GetFontSize() - 1, false,
                ParagraphAlignment.Left);
            // Table text uses a font two points smaller than the section style, unbolded and
            // left-aligned.
            BuildContext tbreakstyle = pstyle.CloneWith(pstyle.GetFontSize() - 2,
                false, ParagraphAlignment.Left);
            #region Print Piers
            // The model is refreshed before the five flags are evaluated, so they reflect current
            // values rather than cached ones.
            PrilaFens.WinMain.MBuilding.Refresh();
            bool showTotal = PrilaFens.WinMain.MBuilding.Evaluate(this, TotalField);
            bool showMaximum = PrilaFens.WinMain.MBuilding.Evaluate(this, MaximumField);
            bool showCount = PrilaFens.WinMain.MBuilding.Evaluate(this, CountField);
            bool showAverage = PrilaFens.WinMain.MBuilding.Evaluate(this, AverageField);
            bool showMinimum = PrilaFens.WinMain.MBuilding.Evaluate(this, MinimumField);

            // Each option writes a full set of tables from its own collection. With both options
            // on, the two sets are written one after the other under different headings.
            bool showSummary = GetCalcerValue(TitleField);
            if (showSummary)
            {
                WriteCombinationTables(
                    b,
                    "Discretized Pier Design",
                    PrilaFens.WinMain.Building.BuildingStore,
                    tbreakstyle,
                    showTotal,
                    showMaximum,
                    showCount,
                    showAverage,
                    showMinimum,
                    pstyle,
                    startingBookMarkDepth);
            }

            bool showPageBreaks = GetCalcerValue(SubtitleField);
            if (showPageBreaks)
            {
                WriteCombinationTables(
                    b,
                    "Pier Design",
                    PrilaFens.WinMain.Building.braceRows,
                    tbreakstyle,
                    showTotal,
                    showMaximum,
                    showCount,
                    showAverage,
                    showMinimum,
                    pstyle,
                    startingBookMarkDepth);
            }
            #endregion
        }

        // Only the self-parent case reports its font size to the caller.
        if (parent == this)
        {
            return pstyle.GetFontSize();
        }
        #endregion

        return 0;
    }

    #region Private Methods
    /// <summary>
    /// The five booleans are positional: WriteReport passes Total, Maximum, Count, Average and
    /// Minimum in that order, so calcPDPileDesign receives the Minimum flag.
    /// </summary>
    private void WriteCombinationTables(ReportBuilder b, string prefix,
        ItemCollection<Annotation2>
                piers,
        BuildContext tablebreakstyle,
        bool calcDesign, bool calcPierBeamDesign, bool calcPierPileDesign,
        bool calcPDBeamDesign, bool calcPDPileDesign,
        BuildContext pstyle1,
        int startingBookMarkDepth)
    {
        #region Initialize
        // A blank spacer line is written, then the prefix heading at two levels below
        // startingBookMarkDepth, which places it under the section heading's bookmark.
        b.AddText(String.Empty, tablebreakstyle, true, false, 0);
        b.AddText(prefix, pstyle1, true, false,
            startingBookMarkDepth + 2);

        // Each entry holds the annotation's value as text, its name and its expanded coefficients
        // by name.
        List<(string, string, Dictionary<string, double>)>
            candidateLists =
            new List<(string, string, Dictionary<string, double>)>();
        #endregion

        #region Process strengths
        foreach (Annotation2 p in piers)
        {
            // An annotation whose ShowOptions evaluates to false is skipped before any of its
            // other descriptors are evaluated.
            bool showOptions = PrilaFens.WinMain.MBuilding.Evaluate(p, CalcerBase.ShowOptions);
            if (showOptions)
            {
                DynamicResult32 factoredStrengthCandidate =
                    PrilaFens.WinMain.MBuilding.Evaluate(p, Annotation2.ValueDescriptor);
                bool isActive = PrilaFens.WinMain.MBuilding.Evaluate(p, Annotation2.ActiveDescriptor);
                bool hasFifth = PrilaFens.WinMain.MBuilding.Evaluate(p, Annotation2.ReadOnlyDescriptor);
                bool hasThird = PrilaFens.WinMain.MBuilding.Evaluate(p, Annotation2.VisibleDescriptor);
                bool hasFourth = PrilaFens.WinMain.MBuilding.Evaluate(p, Annotation2.EnabledDescriptor);

                // calcPDPileDesign alone admits every shown annotation; each other flag admits an
                // annotation only when its paired descriptor is also true. For example, with only
                // Total on, only annotations whose ActiveDescriptor is true are kept.
                if (
                    (calcPDPileDesign
                    || (calcDesign && isActive)
                    || (calcPierBeamDesign && hasFifth)
                    || (calcPierPileDesign && hasThird)
                    || (calcPDBeamDesign && hasFourth)))
                {
                    // Each annotation gets a fresh dictionary, and expansion starts at factor 1.0
                    // with pier expansion enabled.
                    Dictionary<string, double> candList =
                        new Dictionary<string, double>();
                    AccumulateCombination(
                        p, candList, 1.0, true);
                    candidateLists.Add((factoredStrengthCandidate.ToString(),
                        p.GetName(),
                        candList));
                }
            }
        }
        #endregion


        #region Process tables
        // Build weight summaries for each group
        foreach (IGrouping<string, WeightedGroup> candGrp in
            MergeGroups(candidateLists.Select(c => new WeightedGroup(c)))
                .GroupBy(
                    g => g.GetGroupName(),
                    g => g))
        {
            #region Initialize
            // Each group here comes from merging the WeightedGroups and grouping them by
            // GetGroupName; every group produces a blank line, a heading and one table.
            b.AddText(String.Empty, tablebreakstyle, true, false, 0);
            b.AddText(candGrp.Key + " Combination Ranking", tablebreakstyle, true, false, 0);
            // One header row plus one row per group member, with two columns; rows are filled from
            // index 1.
            Block2[,] t =
                new Block2[candGrp.Count() + 1, 2];
            t[0, 0] = new ParagraphElement("Rank", tablebreakstyle, false, false, 0);
            t[0, 1] = new ParagraphElement("Combination", tablebreakstyle, false, false, 0);
            // All cells start white and only the header row is then coloured orange.
            int len0 = t.GetLength(0);
            int len1 = t.GetLength(1);
            Color[,] cellColors = new Color[len0, len1];
            for (int i = 0; i < len0; i++)
            {
                for (int j = 0; j < len1; j++)
                {
                    cellColors[i, j] = Color.White;
                }
            }

            for (int i = 0; i < len1; i++)
            {
                cellColors[0, i] = Color.Orange;
            }

            // iter starts at 1 so the data rows are written below the header row.
            int iter = 1;
            #endregion
            // Members are sorted by their first member name with OrdinalComparer, which fixes the
            // row order.
            foreach (WeightedGroup el in candGrp.OrderBy(g => g.GetMembers()[0],
                new OrdinalComparer()).ToList())
            {
                #region Create the sum string
                // Terms are joined with " + ", and every term after the first also gets a sign
                // marker chosen by the sign of Item1. A coefficient whose absolute value is 1
                // prints as the name alone; any other prints its absolute value first. For
                // example, terms (1, "A", 1.0) and (-1, "B", 2.0) give "A + <-1\,2 + B".
                string sumstr = String.Empty;
                foreach (var eq in el.Terms)
                {
                    if (sumstr != String.Empty)
                    {
                        sumstr += " + ";
                    }

                    // The first term never receives a sign marker, because sumstr is still empty
                    // when it is processed.
                    if (sumstr != String.Empty &&
                        sumstr != " + ")
                    {
                        if (eq.Item1 > 0)
                        {
                            sumstr += "<+1\\,";
                        }
                        else if (eq.Item1 < 0)
                        {
                            sumstr += "<-1\\,";
                        }
                        else
                        {
                            sumstr += "<\\,";
                        }
                    }

                    sumstr +=
                        Math.Abs(eq.Item3) == 1.0
                            ? eq.Item2
                            : Math.Abs(eq.Item3).ToString() + " + "
                              + eq.Item2;
                }

                #endregion
                // The built term string goes under the "Rank" header, and the joined member names
                // go under "Combination".
                t[iter, 0] = new ParagraphElement(sumstr, tablebreakstyle, false, false, 0);
                t[iter, 1] = new ParagraphElement(
                    String.Join(StringDecoder.GetString(994831036), el.GetMembers()),
                    tablebreakstyle, false, false, 0);
                iter++;
            }

            // The table is written with a black single-line grid, using the colour array filled
            // above.
            b.AddBlock(new TableGridWriter(
                t, cellColors, null, 1, true, Color.Black, null, LineStyle.Single, 0.5, 0, false,
                CellVerticalAlignment.Top, false, 0.5, 0.5));
        }
        #endregion
    }

    /// <summary>
    /// Runs passes until none merges. Each pass scans for the first pair whose MergeWith returns a
    /// group, replaces both members with the result, appends it at the end and restarts. Because
    /// each merge removes two entries and adds one, the list shrinks by one each time, so there can
    /// be at most n - 1 merges.
    /// </summary>
    private WeightedGroup[] MergeGroups(IEnumerable<WeightedGroup> candidates_)
    {
        // Works on a copy, so the caller's sequence is not changed.
        List<WeightedGroup> result = new List<WeightedGroup>(candidates_);

        bool merged = true;
        while (merged)
        {
            merged = false;
            // Iterating over fresh arrays lets the list be modified inside the loop, and the
            // !merged condition stops the scan as soon as a merge has happened.
            for (int i = 0; i < result.ToArray().Length && !merged; i++)
            {
                WeightedGroup
                    x = result.ToArray()[i];

                foreach (WeightedGroup y in result.ToArray().Where(g => g != x))
                {
                    // A null or non-WeightedGroup result means the pair cannot be merged, and the
                    // scan moves on to the next candidate.
                    if (x.MergeWith(y) is WeightedGroup o)
                    {
                        result.Remove(x);
                        result.Remove(y);
                        result.Add(o);

                        merged = true;
                        break;
                    }
                }
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Adds factor times each coefficient to the dictionary, keyed by assignment name, so repeated
    /// names accumulate. For example, a subject with pair (2, P), where P expands to (1.5, "D") and
    /// (1, "L"), adds D = 3 and L = 2; a further direct pair (0.5, "D") makes D = 3.5.
    /// </summary>
    private void AccumulateCombination(Annotation2 subject,
        Dictionary<string, double> combination, double factor,
        bool expandPierToBeamsPiles)
    {
        // The recursion test below uses this value from the subject, not from the child
        // annotation.
        DynamicResult32 strengthCandidate =
            PrilaFens.WinMain.MBuilding.Evaluate(subject, Annotation2.ValueDescriptor);

        foreach ((double, Assignment) df in
            subject.SelectPairs(PrilaFens.WinMain.MBuilding))
        {
            // A child annotation is expanded recursively only when the subject's value Kind is
            // None and expansion is enabled; the nested factor is multiplied, so coefficients
            // compound along the path.
            if (df.Item2 is Annotation2 pier && strengthCandidate.Kind == AnnotationFlags.None
                && expandPierToBeamsPiles)
            {
                AccumulateCombination(pier, combination, factor * df.Item1, expandPierToBeamsPiles);
            }
            else
            {
                // An existing entry is summed rather than replaced, so contributions reached by
                // different paths combine.
                if (combination.TryGetValue(df.Item2.GetName(),
                    out double coeff))
                {
                    combination[df.Item2.GetName()] = coeff + factor * df.Item1;
                }
                else
                {
                    combination[df.Item2.GetName()] =
                                factor * df.Item1;
                }
            }
        }
    }
    #endregion
}
