/*
 * Adds a building summary section to a generated report, with user-set check boxes choosing which
 * parts appear. The static keys name the settings, the constructor gives them defaults, the Build
 * methods turn them into check-box properties for the options panel, and CopySectionsFrom copies
 * them between instances. WriteToReport reads the same keys and writes the title, then each
 * enabled part in turn, into the ReportBuilder. Each table is built as a grid of blocks with a
 * matching colour grid and goes through CreateTable. The building data is read through
 * PrilaFens.WinMain.MBuilding after it is updated, so nothing is cached between report runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using PrilaFens;

[Serializable]
internal sealed class BuildingSummarySection : RenderOptions
{
    /// <summary>
    /// Sets the defaults for a new section: the two label keys get the same decoded string,
    /// PrefixTitleKey starts off, and all eight part toggles start on. A fresh section therefore
    /// renders every part until the user clears a box.
    /// </summary>
    internal BuildingSummarySection(ReportOwner b, AnnotationToolCommand e, BinderBase i, params Dialogs.ICalcerHost[] m) : base(b, e, i, true, false, m)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994815313));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994815313));
        SetCalcerLiteral(PrefixTitleKey, false, false);
        SetCalcerLiteral(ShowOverview, false, true);
        SetCalcerLiteral(ShowPrimary, false, true);
        SetCalcerLiteral(ShowSecondary, false, true);
        SetCalcerLiteral(ShowTertiaryNotes, false, true);
        SetCalcerLiteral(ShowDetail, false, true);
        SetCalcerLiteral(ShowSite, false, true);
        SetCalcerLiteral(ShowRoom, false, true);
        SetCalcerLiteral(ShowCalculation, false, true);
    }

    /// <summary>
    /// Each of the eight keys below is a bool setting owned by this type, built the same way apart
    /// from its own resource and text strings. WriteToReport reads them with GetCalcerValue,
    /// CreateToggle binds them to check boxes, and CopySectionsFrom copies them, so a new toggle
    /// needs all four places.
    /// </summary>
    internal static readonly CalcerKey ShowOverview = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994703303)), StringDecoder.GetString(994703352), StringDecoder.GetString(994703236), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowPrimary = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994703269)), StringDecoder.GetString(994772119), StringDecoder.GetString(994702942), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowSecondary = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994702973)), StringDecoder.GetString(994744168), StringDecoder.GetString(994702870), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowTertiaryNotes = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994702174)), StringDecoder.GetString(994702195), StringDecoder.GetString(994702107), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowDetail = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994702331)), StringDecoder.GetString(994702252), StringDecoder.GetString(994702261), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowSite = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994702905)), StringDecoder.GetString(994703058), StringDecoder.GetString(994703098), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowRoom = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994703007)), StringDecoder.GetString(994733120), StringDecoder.GetString(994703024), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);
    internal static readonly CalcerKey ShowCalculation = new CalcerKey(typeof(BuildingSummarySection), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994703707)), StringDecoder.GetString(994703628), StringDecoder.GetString(994703643), StringDecoder.GetString(994702300), default(ValueTuple<bool, byte, byte, byte, byte>?)), typeof(bool), null, false, false);

    /// <summary>
    /// Registers the common options first (name, title, page break, style, spacing, indent,
    /// prefix), then five part toggles: primary, overview, secondary, calculation and room. The
    /// tertiary, detail and site keys get no part here, though they still have defaults and are
    /// copied.
    /// </summary>
    protected override void RegisterSections(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        AddPart(BuildNameOption());
        AddPart(BuildShowTitleOption());
        AddPart(BuildPageBreakOption());
        AddPart(BuildStyleOption());
        AddPart(BuildSpacingOption());
        AddPart(BuildIndentOption());
        AddPart(BuildPrefixOption());
        AddPart(BuildPrimarySection());
        AddPart(BuildOverviewSection());
        AddPart(BuildSecondarySection());
        AddPart(BuildCalculationSection());
        AddPart(BuildRoomSection());
    }

    /// <summary>
    /// Builds a left-aligned check box for one bool key, passing the key twice and binding it to
    /// this instance's CalcerValues and context. The toggle builders below differ only in which key
    /// they pass.
    /// </summary>
    private AlignmentProperty CreateToggle(CalcerKey key)
    {
        return AlignmentProperty.GetOrCreate(key, key, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CalcerValues, ButtonStyle.CheckBox, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildOverviewSection()
    {
        return CreateToggle(ShowOverview);
    }

    internal AlignmentProperty BuildPrimarySection()
    {
        return CreateToggle(ShowPrimary);
    }

    internal AlignmentProperty BuildSecondarySection()
    {
        return CreateToggle(ShowSecondary);
    }

    internal AlignmentProperty BuildTertiarySection()
    {
        return CreateToggle(ShowTertiaryNotes);
    }

    internal AlignmentProperty BuildDetailSection()
    {
        return CreateToggle(ShowDetail);
    }

    internal AlignmentProperty BuildSiteSection()
    {
        return CreateToggle(ShowSite);
    }

    internal AlignmentProperty BuildRoomSection()
    {
        return CreateToggle(ShowRoom);
    }

    internal AlignmentProperty BuildCalculationSection()
    {
        return CreateToggle(ShowCalculation);
    }

    /// <summary>
    /// Clones by type: it returns a new section built through NewInstance, not a copy of this one's
    /// values. CopySectionsFrom is what carries the values across.
    /// </summary>
    internal override BaseNode CreateDerived(ReportOwner b, AnnotationToolCommand e, BinderBase i)
    {
        return NewInstance(b, e, i);
    }

    /// <summary>
    /// Builds the section with no extra hosts, since the params array on the constructor is left
    /// empty.
    /// </summary>
    internal static BaseNode NewInstance(ReportOwner b, AnnotationToolCommand e, BinderBase i)
    {
        return new BuildingSummarySection(b, e, i);
    }

    /// <summary>
    /// A null source or a source of another type is ignored completely, and then not even the base
    /// settings are copied. For a matching source the base settings are copied first, then all
    /// eight part toggles.
    /// </summary>
    internal override void CopySectionsFrom(BaseNode b)
    {
        if (b == null)
        {
            return;
        }
        BuildingSummarySection e = b as BuildingSummarySection;
        if (e != null)
        {
            base.CopySectionsFrom(b);
            CopyValue(ShowPrimary, e);
            CopyValue(ShowOverview, e);
            CopyValue(ShowSecondary, e);
            CopyValue(ShowTertiaryNotes, e);
            CopyValue(ShowDetail, e);
            CopyValue(ShowRoom, e);
            CopyValue(ShowCalculation, e);
            CopyValue(ShowSite, e);
        }
    }

    /// <summary>
    /// Writes the section into b and returns a font size. e is a prefix for the title, m the
    /// incoming style context, p the options of an enclosing section and r the indent level. When p
    /// is null the section is written in full. When p is set, only the title can be written, in a
    /// smaller, right-aligned style. The return value is the font size used when p is this section,
    /// else 0.
    /// </summary>
    internal override double WriteToReport(ReportBuilder b, string e, bool i, BuildContext m, RenderOptions p = null, int r = 0)
    {
        bool showTitle = GetCalcerValue(ShowTitleKey);
        bool indentTitle = GetCalcerValue(IndentTitleKey);
        bool breakBefore = GetCalcerValue(PageBreakKey);
        // Page breaks happen only at the top level, so a nested title never forces a new page.
        if (breakBefore && p == null)
        {
            b.AddBreak(BreakType.PageBreak, false);
        }
        TextStyleCalcer styleSource = GetCalcerValue(StyleSourceKey);
        // A style source replaces the incoming context wholesale. In nested use, sizes above 8 are
        // halved toward 8: a 12-point style becomes 8 + (12 - 8) / 2 = 10 points, while 8 points
        // or less is kept.
        if (styleSource != null)
        {
            m = new BuildContext(styleSource);
            if (p != null && m.GetFontSize() > 8d)
            {
                m.SetFontSize(8d + (m.GetFontSize() - 8d) / 2d);
            }
        }
        if (p != null)
        {
            m.SetAlignment(ParagraphAlignment.Right);
        }
        bool prefixTitle = GetCalcerValue(PrefixTitleKey);
        string title = GetDisplayName();
        // With prefixing on, e is put directly before the display name with nothing added between
        // them, so any spacing must already be in e.
        if (prefixTitle)
        {
            title = e + title;
        }
        // && binds tighter than ||, so the title is written when it is switched on and the section
        // stands alone, or whenever p is this section, whatever the show-title setting. The title
        // is indented to r + 1 only at the top level with indenting on, otherwise to 0.
        if (showTitle && p == null || p == this)
        {
            b.AddText(title, m.GetPrefix(), m.GetTitle(), m.GetFontSize(), m.GetItalic(), m.GetAlignment(), m.GetBold(), m.GetColor(), p == null, false, p != null || !indentTitle ? 0 : r + 1);
        }
        // Everything below is top-level only.
        if (p == null)
        {
            // Derived styles, for example from 12 points: headings 11 points, not bold and left
            // aligned; the overview list 10 points, keeping bold and alignment; table cells 10
            // points, not bold and left aligned.
            BuildContext headingContext = m.CloneWith(m.GetFontSize() - 1d, false, ParagraphAlignment.Left);
            BuildContext listContext = m.CloneWith(m.GetFontSize() - 2d, m.GetBold(), m.GetAlignment());
            BuildContext cellContext = m.CloneWith(m.GetFontSize() - 2d, false, ParagraphAlignment.Left);
            // Collects the child items named by rows of the primary and secondary tables. Being a
            // set, an item named by several rows is kept once.
            HashSet<ChildItem> children = new HashSet<ChildItem>();
            // Refreshes the building model before any value is read from it below.
            PrilaFens.WinMain.MBuilding.Update();
            bool showPrimary = GetCalcerValue(ShowPrimary);
            bool showOverview = GetCalcerValue(ShowOverview);
            // The primary loop runs when only the overview is on as well, because the overview is
            // built from the children the loop gathers. The table itself is added only when the
            // primary toggle is set.
            if (showPrimary | showOverview)
            {
                if (showPrimary)
                {
                    b.AddText(string.Empty, headingContext, true, false, 0);
                    b.AddText(StringDecoder.GetString(994772119), headingContext, true, false, r + 2);
                    b.AddText(string.Empty, headingContext, true, false, 0);
                }
                // The first pass counts visible load cases so the grid can be sized to that many
                // rows plus a header row. With 5 load cases and 3 visible, the grid is 4 by 4.
                int count = 0;
                foreach (LoadCaseElement element in PrilaFens.WinMain.Building.Columns)
                {
                    bool visible = PrilaFens.WinMain.MBuilding.GetValue(element, new CalcerKey[] { CalcerBase.ShowOptions });
                    if (visible)
                    {
                        count++;
                    }
                }
                // The columns are name, action kind, value and a nested block with the element's
                // resolved lines. The header row gets the decoded heading texts.
                Block2[,] grid = new Block2[count + 1, 4];
                grid[0, 0] = new ParagraphElement(StringDecoder.GetString(994820160), cellContext, false, false, 0);
                grid[0, 1] = new ParagraphElement(StringDecoder.GetString(994810521), cellContext, false, false, 0);
                grid[0, 2] = new ParagraphElement(StringDecoder.GetString(994703670), cellContext, false, false, 0);
                grid[0, 3] = new ParagraphElement(StringDecoder.GetString(994703829), cellContext, false, false, 0);
                Color[,] colors = CreateCellColors(grid);
                // Row 0 is the header, so data rows start at 1, and hidden load cases are skipped
                // in the same way as in the counting pass.
                int row = 1;
                foreach (LoadCaseElement element in PrilaFens.WinMain.Building.Columns)
                {
                    bool visible = PrilaFens.WinMain.MBuilding.GetValue(element, new CalcerKey[] { CalcerBase.ShowOptions });
                    if (!visible)
                    {
                        continue;
                    }
                    CalcItemHandle handle = PrilaFens.WinMain.MBuilding.GetValue(element, new CalcerKey[] { LoadCaseElement.ActionKindProperty });
                    double value = PrilaFens.WinMain.MBuilding.GetValue(element, new CalcerKey[] { LoadCaseElement.ValueKey });
                    // A scratch builder takes the lines ResolveElements writes for this element.
                    // Its blocks become the fourth cell, and the child items it returns join the
                    // set.
                    ReportBuilder lines = new ReportBuilder();
                    children.UnionWith(element.ResolveElements(lines, PrilaFens.WinMain.MBuilding, cellContext));
                    grid[row, 0] = new ParagraphElement(element.ToString(), cellContext, false, false, 0);
                    grid[row, 1] = new ParagraphElement(handle.ToString(), cellContext, false, false, 0);
                    grid[row, 2] = new ParagraphElement(value.ToString(), cellContext, false, false, 0);
                    grid[row, 3] = new CompositeDocumentStep(true, lines.GetBlocks().ToArray());
                    row++;
                }
                if (showPrimary)
                {
                    b.AddBlock(CreateTable(grid, colors, (true, 15d), (true, 15d), (true, 15d), (true, 15d), (true, 40d)));
                }
            }
            // The titles are taken here, after the primary loop but before the secondary one, so
            // only children from load cases reach ProcessQueue.
            List<string> titles = new List<string>(children.Select(child => child.Title));
            if (showOverview)
            {
                ChildItem.ProcessQueue(b, listContext, false, titles, children, r + 1);
            }
            bool showSecondary = GetCalcerValue(ShowSecondary);
            // The secondary part always starts on a new page, then a heading and a blank line.
            if (showSecondary)
            {
                b.AddBreak(BreakType.PageBreak, false);
                b.AddText(StringDecoder.GetString(994744168), headingContext, true, false, r + 2);
                b.AddText(string.Empty, headingContext, true, false, 0);
                // Same two-pass sizing as the primary table, over the building's assignments: a
                // 5-column grid with one row per visible assignment plus the header.
                int count = 0;
                foreach (Assignment assignment in PrilaFens.WinMain.Building.Blocks)
                {
                    bool visible = PrilaFens.WinMain.MBuilding.GetValue(assignment, new CalcerKey[] { CalcerBase.ShowOptions });
                    if (visible)
                    {
                        count++;
                    }
                }
                Block2[,] grid = new Block2[count + 1, 5];
                grid[0, 0] = new ParagraphElement(StringDecoder.GetString(994820160), cellContext, false, false, 0);
                grid[0, 1] = new ParagraphElement(StringDecoder.GetString(994810521), cellContext, false, false, 0);
                grid[0, 2] = new ParagraphElement(StringDecoder.GetString(994703869), cellContext, false, false, 0);
                grid[0, 3] = new ParagraphElement(StringDecoder.GetString(994703752), cellContext, false, false, 0);
                grid[0, 4] = new ParagraphElement(StringDecoder.GetString(994703764), cellContext, false, false, 0);
                Color[,] colors = CreateCellColors(grid);
                int row = 1;
                foreach (Assignment assignment in PrilaFens.WinMain.Building.Blocks)
                {
                    bool visible = PrilaFens.WinMain.MBuilding.GetValue(assignment, new CalcerKey[] { CalcerBase.ShowOptions });
                    if (!visible)
                    {
                        continue;
                    }
                    ItemKind kind = PrilaFens.WinMain.MBuilding.GetValue(assignment, new CalcerKey[] { Assignment.KindKey });
                    DynamicResult30 result = PrilaFens.WinMain.MBuilding.GetValue(assignment, new CalcerKey[] { Assignment.ResultKey });
                    Comment comment = PrilaFens.WinMain.MBuilding.GetValue(assignment, new CalcerKey[] { Assignment.CommentKey });
                    ReportBuilder lines = new ReportBuilder();
                    // As with load cases, WriteReportLines fills a scratch builder for the nested
                    // cell and returns child items that are added to the set.
                    children.UnionWith(assignment.WriteReportLines(lines, PrilaFens.WinMain.MBuilding, cellContext));
                    grid[row, 0] = new ParagraphElement(assignment.ToString(), cellContext, false, false, 0);
                    grid[row, 1] = new ParagraphElement(kind.ToString(), cellContext, false, false, 0);
                    // A missing result or comment gives an empty cell instead of text.
                    grid[row, 2] = new ParagraphElement(result != null ? result.ToString() : string.Empty, cellContext, false, false, 0);
                    grid[row, 3] = new ParagraphElement(comment != null ? comment.ToString() : string.Empty, cellContext, false, false, 0);
                    grid[row, 4] = new CompositeDocumentStep(true, lines.GetBlocks().ToArray());
                    row++;
                }
                b.AddBlock(CreateTable(grid, colors, (true, 20d), (true, 20d), (true, 15d), (true, 45d)));
            }
            bool showCalculation = GetCalcerValue(ShowCalculation);
            // The calculation part also starts on a new page. It lists every secondary model, with
            // no visibility filter.
            if (showCalculation)
            {
                b.AddBreak(BreakType.PageBreak, false);
                b.AddText(StringDecoder.GetString(994703787), headingContext, true, false, r + 2);
                b.AddText(string.Empty, headingContext, true, false, 0);
                List<(Block2, Block2)> rows = new List<(Block2, Block2)>();
                foreach (SecondaryModel model in PrilaFens.WinMain.Building.SecondaryItems)
                {
                    DynamicResult29 result = PrilaFens.WinMain.MBuilding.GetValue(model, new CalcerKey[] { SecondaryModel.ResultKey });
                    double firstValue = PrilaFens.WinMain.MBuilding.GetValue(model, new CalcerKey[] { SecondaryModel.FirstValueKey });
                    double secondValue = PrilaFens.WinMain.MBuilding.GetValue(model, new CalcerKey[] { SecondaryModel.SecondValueKey });
                    // The description chains the model name, its result and its two values with
                    // decoded separators between them. The numbers use double.ToString, so they
                    // follow the current culture.
                    string description = model.ToString() + StringDecoder.GetString(994703801) + result.ToString() + StringDecoder.GetString(994703426) + firstValue.ToString() + StringDecoder.GetString(994703461) + secondValue.ToString();
                    List<string> parts = new List<string>();
                    // Each cost line adds one amount with its unit. The parts are joined without a
                    // separator, so AddAmount supplies any spacing.
                    // The set's lines are its factor entries: the factor, then the load case it weighs.
                    foreach (FactorEntry line in model.Entries)
                    {
                        double amount = PrilaFens.WinMain.MBuilding.GetValue(line, new CalcerKey[] { FactorEntry.FactorKey });
                        LoadCaseElement unit = PrilaFens.WinMain.MBuilding.GetValue(line, new CalcerKey[] { FactorEntry.TargetKey });
                        AddAmount(parts, amount, unit);
                    }
                    // Each row pairs the joined amount text with the description. CreateRowGrid
                    // places them in that order under its header row.
                    rows.Add((new ParagraphElement(string.Join(string.Empty, parts), cellContext, false, false, 0), new ParagraphElement(description, cellContext, false, false, 0)));
                }
                Block2[,] grid = CreateRowGrid(rows, cellContext);
                Color[,] colors = CreateCellColors(grid);
                b.AddBlock(CreateTable(grid, colors, (true, 20d), (true, 20d), (true, 15d), (true, 45d)));
            }
            bool showRoom = GetCalcerValue(ShowRoom);
            // The room part gets a blank line before its heading instead of a page break, so it
            // can follow the previous part on the same page.
            if (showRoom)
            {
                b.AddText(string.Empty, headingContext, true, false, 0);
                b.AddText(StringDecoder.GetString(994733120), headingContext, true, false, r + 2);
                b.AddText(string.Empty, headingContext, true, false, 0);
                List<(Block2, Block2)> rows = new List<(Block2, Block2)>();
                // Every primary item gets a row, and six of its flags are shown as decoded yes/no
                // texts after its name.
                foreach (DynamicResult30 item in PrilaFens.WinMain.Building.PrimaryItems)
                {
                    bool firstFlag = PrilaFens.WinMain.MBuilding.GetValue(item, new CalcerKey[] { DynamicResult30.ShowHeaderKey });
                    bool secondFlag = PrilaFens.WinMain.MBuilding.GetValue(item, new CalcerKey[] { DynamicResult30.SortableKey });
                    bool thirdFlag = PrilaFens.WinMain.MBuilding.GetValue(item, new CalcerKey[] { DynamicResult30.FilterableKey });
                    bool fourthFlag = PrilaFens.WinMain.MBuilding.GetValue(item, new CalcerKey[] { DynamicResult30.ResizableKey });
                    bool fifthFlag = PrilaFens.WinMain.MBuilding.GetValue(item, new CalcerKey[] { DynamicResult30.ReadOnlyKey });
                    bool sixthFlag = PrilaFens.WinMain.MBuilding.GetValue(item, new CalcerKey[] { DynamicResult30.EnabledKey });
                    string description = item.ToString()
                        + StringDecoder.GetString(994703364) + YesNo(firstFlag)
                        + StringDecoder.GetString(994703397) + YesNo(secondFlag)
                        + StringDecoder.GetString(994703557) + YesNo(thirdFlag)
                        + StringDecoder.GetString(994703609) + YesNo(fourthFlag)
                        + StringDecoder.GetString(994703517) + YesNo(fifthFlag)
                        + StringDecoder.GetString(994703527) + YesNo(sixthFlag);
                    List<string> parts = new List<string>();
                    // The item's Entries hold LoadCaseEntry lines (its own file): the factor, then the load case.
                    foreach (LoadCaseEntry entry in item.Entries)
                    {
                        double amount = PrilaFens.WinMain.MBuilding.GetValue(entry, new CalcerKey[] { LoadCaseEntry.FactorKey });
                        LoadCaseElement unit = PrilaFens.WinMain.MBuilding.GetValue(entry, new CalcerKey[] { LoadCaseEntry.LoadCaseKey });
                        AddAmount(parts, amount, unit);
                    }
                    rows.Add((new ParagraphElement(string.Join(string.Empty, parts), cellContext, false, false, 0), new ParagraphElement(description, cellContext, false, false, 0)));
                }
                Block2[,] grid = CreateRowGrid(rows, cellContext);
                Color[,] colors = CreateCellColors(grid);
                b.AddBlock(CreateTable(grid, colors, (true, 20d), (true, 20d), (true, 15d), (true, 45d)));
            }
        }
        // Only the section that is itself the enclosing one reports a font size. Other nested
        // calls and all top-level calls return 0.
        if (p == this)
        {
            return m.GetFontSize();
        }
        return 0d;
    }

    /// <summary>
    /// Turns a flag into one of two decoded words for the room descriptions.
    /// </summary>
    private static string YesNo(bool value)
    {
        return value ? StringDecoder.GetString(994828780) : StringDecoder.GetString(994828774);
    }

    /// <summary>
    /// The first part is written bare. A later part gets the separator prefix only when its amount
    /// is positive; zero or negative amounts are appended without it. Example: amounts 2 then 3
    /// give "2 unit", then separator + "3 unit".
    /// </summary>
    // Each part is "factor case": the lines of both parts are factor lines, so the "unit" is the load case, shown by its name.
    private static void AddAmount(List<string> parts, double amount, LoadCaseElement unit)
    {
        // Both branches put the same decoded text between the amount and the load case name.
        // Example: amounts 2 then -1 give "2" and "-1" parts with no separator between them,
        // because -1 is not positive.
        if (amount > 0d && parts.Count > 0)
        {
            parts.Add(StringDecoder.GetString(994703373) + amount.ToString() + StringDecoder.GetString(994829768) + unit.GetName());
        }
        else
        {
            parts.Add(amount.ToString() + StringDecoder.GetString(994829768) + unit.GetName());
        }
    }

    /// <summary>
    /// Builds a two-column grid with a decoded header row and one row per tuple, shifted down by
    /// one. An empty list gives a 1 by 2 grid with the header only.
    /// </summary>
    private static Block2[,] CreateRowGrid(List<(Block2, Block2)> rows, BuildContext cellContext)
    {
        Block2[,] grid = new Block2[rows.Count + 1, 2];
        grid[0, 0] = new ParagraphElement(StringDecoder.GetString(994745018), cellContext, false, false, 0);
        grid[0, 1] = new ParagraphElement(StringDecoder.GetString(994820160), cellContext, false, false, 0);
        for (int index = 0; index < rows.Count; index++)
        {
            grid[index + 1, 0] = rows[index].Item1;
            grid[index + 1, 1] = rows[index].Item2;
        }
        return grid;
    }

    /// <summary>
    /// Matches the grid's shape: every cell is white, then row 0 is repainted orange to mark the
    /// header. A 3 by 2 grid gives four white body cells under two orange header cells.
    /// </summary>
    private static Color[,] CreateCellColors(Block2[,] grid)
    {
        int rowCount = grid.GetLength(0);
        int columnCount = grid.GetLength(1);
        Color[,] colors = new Color[rowCount, columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                colors[row, column] = Color.White;
            }
        }
        for (int column = 0; column < columnCount; column++)
        {
            colors[0, column] = Color.Orange;
        }
        return colors;
    }

    /// <summary>
    /// Applies one table look to every part: a single black 0.5 border, top-aligned cells and the
    /// same padding, with the caller's width tuples passed through unchanged.
    /// </summary>
    private static TableGridWriter CreateTable(Block2[,] grid, Color[,] colors, params ValueTuple<bool, double>[] widths)
    {
        return new TableGridWriter(grid, colors, widths, 1, true, Color.Black, null, LineStyle.Single, 0.5, 0d, false, CellVerticalAlignment.Top, false, 0.5, 0.5);
    }
}
