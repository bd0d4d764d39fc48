/*
 * Builds a report block that writes story drift results for two directions into an Aspose.Words
 * document. The constructor seeds default literals. AddSections registers the editable sections,
 * including a mode selector and two name lists whose options come from GetElementNames.
 * BindLiterals copies the three block-specific literals from another instance. At top level,
 * RenderBlock reads limits, scales and selections through WinMain.MBuilding, loads model data and
 * calls CalcDrift to fill one dictionary per direction. It then writes a coefficient line, a
 * summary per direction and a table built by AddDriftTable. When a parent is passed, no data is
 * read, and only the title may be written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using PrilaFens;
using Dialogs;

/// <summary>
/// Report block that adds a mode literal and two name-list literals to the inherited RenderOptions
/// literals. CreateCopy and CreateInstance both build a fresh instance with no hosts.
/// </summary>
[Serializable]
internal sealed class StoryDriftTable : RenderOptions
{
    /// <summary>
    /// Seeds every literal this block reads, so a new block renders without user input. Label2 and
    /// ItemCountKey receive the same string, the block starts visible, the mode starts as
    /// DriftOrigin.Auto, and both name lists start as empty arrays.
    /// </summary>
    internal StoryDriftTable(BlockOwner owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, true, false, hosts)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994799669));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994799669));
        SetCalcerLiteral(RenderOptions.HiddenLiteral, false, false);
        SetCalcerLiteral(ModeLiteral, false, new RunContext(DriftOrigin.Auto));
        SetCalcerLiteral(StoryNamesLiteral, false, new string[0]);
        SetCalcerLiteral(LoadNamesLiteral, false, new string[0]);
    }

    /// <summary>
    /// Holds the RunContext chosen in the mode dropdown. The two list literals below differ from it
    /// by typing as IList and passing true for the last two flags.
    /// </summary>
    internal static readonly CalcerProperty ModeLiteral = new CalcerProperty(typeof(StoryDriftTable), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994700318)), StringDecoder.GetString(994764408), StringDecoder.GetString(994700339), StringDecoder.GetString(994811950), default((bool, byte, byte, byte, byte)?)), typeof(RunContext), null, false, false);

    internal static readonly CalcerProperty StoryNamesLiteral = new CalcerProperty(typeof(StoryDriftTable), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994700532)), StringDecoder.GetString(994700457), StringDecoder.GetString(994700465), StringDecoder.GetString(994811950), default((bool, byte, byte, byte, byte)?)), typeof(IList), null, true, true);

    internal static readonly CalcerProperty LoadNamesLiteral = new CalcerProperty(typeof(StoryDriftTable), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994701142)), StringDecoder.GetString(994701067), StringDecoder.GetString(994701075), StringDecoder.GetString(994811950), default((bool, byte, byte, byte, byte)?)), typeof(IList), null, true, true);

    /// <summary>
    /// The order of the AddSection calls is the order in which the sections are registered. The
    /// mode and name-list sections come after the inherited ones.
    /// </summary>
    protected override void AddSections(Dictionary<object, ISectionNode> sections)
    {
        AddSection(CreateNameSection());
        AddSection(CreateStyleSection());
        AddSection(CreateTitleSection());
        AddSection(CreateNumberingSection());
        AddSection(CreateBreakSection());
        AddSection(CreateHiddenSection());
        AddSection(CreateCaptionSection());
        AddSection(CreateModeSection());
        AddSection(CreateStoryNamesSection());
        AddSection(CreateLoadNamesSection());
    }

    internal CalcItem<RunContext> CreateModeSection()
    {
        // Single-choice dropdown whose options are RunContext.GetOptions(). Its first argument is
        // false, while the two list sections below pass true.
        return CalcItem<RunContext>.GetOrCreate(false, ModeLiteral, ModeLiteral, this, false, true, RunContext.GetOptions(), ColumnMode.Full, false, true, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.DropDown, null, false, null);
    }

    internal CalcItem<string> CreateStoryNamesSection()
    {
        // The X list offers names from GetElementNames(true). The options are computed when the
        // section is created, so they reflect the command's blocks at that moment.
        return CalcItem<string>.GetOrCreate(true, StoryNamesLiteral, StoryNamesLiteral, this, false, true, GetElementNames(true), ColumnMode.Full, false, false, false, true, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.DropDown, null, false, null);
    }

    internal CalcItem<string> CreateLoadNamesSection()
    {
        // Same as the X list, but its options come from GetElementNames(false), the Y-direction
        // filter.
        return CalcItem<string>.GetOrCreate(true, LoadNamesLiteral, LoadNamesLiteral, this, false, true, GetElementNames(false), ColumnMode.Full, false, false, false, true, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.DropDown, null, false, null);
    }

    /// <summary>
    /// Returns a fresh instance holding only the constructor defaults. Literal values are not
    /// copied here; BindLiterals does that when it is given a source node.
    /// </summary>
    internal override BaseNode CreateCopy(BlockOwner owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(owner, command, binder);
    }

    internal static BaseNode CreateInstance(BlockOwner owner, AnnotationToolCommand command, BinderBase binder)
    {
        return new StoryDriftTable(owner, command, binder, Array.Empty<ICalcerHost>());
    }

    internal override void BindLiterals(BaseNode node)
    {
        // A null source leaves every literal unchanged.
        if (node == null)
        {
            return;
        }
        StoryDriftTable other = node as StoryDriftTable;
        // Nodes that are not StoryDriftTable are ignored entirely, including the base binding.
        if (other != null)
        {
            base.BindLiterals(node);
            CopyLiteral(ModeLiteral, other);
            CopyLiteral(StoryNamesLiteral, other);
            CopyLiteral(LoadNamesLiteral, other);
        }
    }

    internal override double RenderBlock(ReportBuilder builder, string key, bool isLast, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        bool showTitle = GetCalcerLiteral(RenderOptions.ShowTitleLiteral);
        bool numbered = GetCalcerLiteral(RenderOptions.NumberingLiteral);
        bool pageBreak = GetCalcerLiteral(RenderOptions.PageBreakLiteral);
        // Page breaks are only emitted for a top-level block, never for one nested under a parent.
        if (pageBreak && parent == null)
        {
            builder.AddBreak(BreakType.PageBreak, false);
        }
        TextStyleCalcer style = GetCalcerLiteral(RenderOptions.StyleLiteral);
        if (style != null)
        {
            // A configured style replaces the incoming context. When nested, a font above 8 keeps
            // only half its excess over 8; for example, 12 becomes 8 + 4 / 2 = 10, while 8 or less
            // is unchanged.
            context = new BuildContext(style);
            if (parent != null && context.GetFontSize() > 8d)
            {
                context.SetFontSize(8d + (context.GetFontSize() - 8d) / 2d);
            }
        }
        if (parent != null)
        {
            // Without a style, this sets the alignment on the context object the caller passed in.
            context.SetAlignment(ParagraphAlignment.Right);
        }
        string name = GetName();
        // The title prints at top level only when ShowTitle is set, or when the block is its own
        // parent. Its numbering level is level + 1 only at top level with numbering on; otherwise
        // it is 0.
        if ((showTitle && parent == null) || parent == this)
        {
            builder.AddText(name, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), parent == null, false, parent != null || !numbered ? 0 : level + 1);
        }
        // All data reading and table output happen only for a top-level block.
        if (parent == null)
        {
            // The drift limits, axis scale items and choice come from the command's calc engine or
            // region. The mode and name lists come from this block's own literals.
            double maxDrift = WinMain.MBuilding.Evaluate(GetCommand().GetCalcEngine(), new CalcerProperty[] { DriftLimits.MaxDriftProperty });
            double minDrift = WinMain.MBuilding.Evaluate(GetCommand().GetCalcEngine(), new CalcerProperty[] { DriftLimits.MinDriftProperty });
            RunContext mode = WinMain.MBuilding.Evaluate(this, new CalcerProperty[] { ModeLiteral });
            IList storyItems = WinMain.MBuilding.Evaluate(this, new CalcerProperty[] { StoryNamesLiteral });
            IList loadItems = WinMain.MBuilding.Evaluate(this, new CalcerProperty[] { LoadNamesLiteral });
            BucketItem xScaleItem = WinMain.MBuilding.Evaluate(GetCommand().GetCalcEngine(), new CalcerProperty[] { AxisKind.ItemsSourceProperty });
            BucketItem yScaleItem = WinMain.MBuilding.Evaluate(GetCommand().GetCalcEngine(), new CalcerProperty[] { AxisKind.ValuesProperty });
            ChoiceValue choice = WinMain.MBuilding.Evaluate(GetCommand().GetRegion(), new CalcerProperty[] { ChoiceField.ChoiceKey });

            List<string> storyNames = new List<string>();
            // Each list element is cast to string. This runs before the try, so a non-string
            // element would throw out of RenderBlock.
            foreach (string storyName in storyItems)
            {
                storyNames.Add(storyName);
            }
            List<string> loadNames = new List<string>();
            foreach (string loadName in loadItems)
            {
                loadNames.Add(loadName);
            }
            // One dictionary per direction, keyed by string, filled by CalcDrift. Item8 is the
            // value that gets scaled, maximised and written to the table.
            Dictionary<string, (string, double, double, double, double, string, int, double)> xDrifts = new Dictionary<string, (string, double, double, double, double, string, int, double)>();
            Dictionary<string, (string, double, double, double, double, string, int, double)> yDrifts = new Dictionary<string, (string, double, double, double, double, string, int, double)>();
            // These are ref outputs of CalcDrift: the coefficient printed first and one value per
            // direction printed in the summaries.
            double coefficient = 1d;
            double xValue = 0d;
            double yValue = 0d;
            bool failed = false;
            // When the connection flag is set, a failed load read marks the render as failed. A
            // null Lds also marks it failed. Either way ErrRead is called and no drift text or
            // tables are written.
            WinMain.winMainThis.XReadShape();
            if (WinMain.IsConnectedEtabs && !WinMain.winMainThis.XReadLoads2020(WinMain.etabs_cSapModel2020, BuildPass.Default))
            {
                WinMain.winMainThis.ErrRead();
                failed = true;
            }
            if (WinMain.winMainThis.EtabsData.Lds == null)
            {
                WinMain.winMainThis.ErrRead();
                failed = true;
            }
            if (!failed)
            {
                // Any exception inside this block, such as Max on an empty dictionary or a failed
                // parse in AddDriftTable, ends output for this block. Text already added stays in
                // the document.
                try
                {
                    double xScale = xScaleItem.GetNumber();
                    double yScale = yScaleItem.GetNumber();
                    WinMain.winMainThis.CalcDrift(storyNames.ToArray(), loadNames.ToArray(), mode, choice, maxDrift, minDrift, xScale, yScale, ref coefficient, ref xValue, ref yValue, false, xDrifts, yDrifts);
                    // Each dictionary entry becomes one row, in reverse enumeration order. The
                    // fourth field is the raw Item8 text and the fifth is Item8 times xScale; for
                    // example, 0.004 with xScale 5 gives "0.02".
                    ReportRow[] xRows = xDrifts.Select(row => new ReportRow(row.Key, row.Value.Item1, row.Value.Item6, row.Value.Item8.ToString(), (xScale * row.Value.Item8).ToString(), row.Value.Item2, row.Value.Item3, row.Value.Item4, row.Value.Item5)).Reverse().ToArray();
                    ReportRow[] yRows = yDrifts.Select(row => new ReportRow(row.Key, row.Value.Item1, row.Value.Item6, row.Value.Item8.ToString(), (yScale * row.Value.Item8).ToString(), row.Value.Item2, row.Value.Item3, row.Value.Item4, row.Value.Item5)).Reverse().ToArray();
                    // All three derived styles are one point smaller than the block font. Only the
                    // table style is centred.
                    BuildContext tableStyle = context.CloneWith(context.GetFontSize() - 1d, false, ParagraphAlignment.Center);
                    BuildContext headingStyle = context.CloneWith(context.GetFontSize() - 1d, false, ParagraphAlignment.Left);
                    BuildContext textStyle = context.CloneWith(context.GetFontSize() - 1d, false, ParagraphAlignment.Left);

                    // The coefficient is rounded to four decimals, followed by two blank
                    // paragraphs before the X section.
                    builder.AddText(StringDecoder.GetString(994701104) + Math.Round(coefficient, 4).ToString(), textStyle, parent == null, false, 0);
                    builder.AddText(string.Empty, textStyle, parent == null, false, 0);
                    builder.AddText(string.Empty, textStyle, parent == null, false, 0);

                    builder.AddText(StringDecoder.GetString(994701309), headingStyle, parent == null, false, 0);
                    // Largest X drift times xScale, rounded to 4 places. The limit is 0.02 when
                    // there are more than five entries, else 0.025. For example, 6 entries with
                    // maxX 0.0213 exceed 0.02 and take the first message; a value equal to the
                    // limit takes the second.
                    double maxX = Math.Round(xDrifts.Max(row => row.Value.Item8) * xScale, 4);
                    double limitX = xDrifts.Count > 5 ? 0.02 : 0.025;
                    builder.AddText(StringDecoder.GetString(994829705) + (maxX > limitX ? maxX.ToString() + StringDecoder.GetString(994829753) + limitX.ToString() + StringDecoder.GetString(994701193) : maxX.ToString() + StringDecoder.GetString(994829719) + limitX.ToString() + StringDecoder.GetString(994829736)), textStyle, parent == null, false, 0);
                    // xValue from CalcDrift is printed rounded to one decimal.
                    builder.AddText(StringDecoder.GetString(994829420) + Math.Round(xValue, 1).ToString() + StringDecoder.GetString(994821724), textStyle, parent == null, false, 0);
                    builder.AddText(string.Empty, textStyle, parent == null, false, 0);
                    // AddDriftTable compares each row against the same limit used in the summary
                    // line above.
                    AddDriftTable(builder, tableStyle, xRows, limitX);
                    builder.AddText(string.Empty, textStyle, parent == null, false, 0);

                    builder.AddText(StringDecoder.GetString(994701222), headingStyle, parent == null, false, 0);
                    // The Y maximum uses yScale exactly as the X maximum uses xScale, with the
                    // same four-decimal rounding.
                    double maxY = Math.Round(yDrifts.Max(row => row.Value.Item8) * yScale, 4);
                    double limitY = xDrifts.Count > 5 ? 0.02 : 0.025;
                    builder.AddText(StringDecoder.GetString(994829705) + (maxY > limitY ? maxY.ToString() + StringDecoder.GetString(994829753) + limitY.ToString() + StringDecoder.GetString(994701193) : maxY.ToString() + StringDecoder.GetString(994829719) + limitY.ToString() + StringDecoder.GetString(994829736)), textStyle, parent == null, false, 0);
                    builder.AddText(StringDecoder.GetString(994829420) + Math.Round(yValue, 1).ToString() + StringDecoder.GetString(994821724), textStyle, parent == null, false, 0);
                    builder.AddText(string.Empty, textStyle, parent == null, false, 0);
                    AddDriftTable(builder, tableStyle, yRows, limitY);
                }
                catch
                {
                }
            }
        }
        // Only a self-parented call reports a height, the font size. Every other path returns 0.
        if (parent == this)
        {
            return context.GetFontSize();
        }
        return 0d;
    }

    /// <summary>
    /// Writes a seven-column grid with one header row and one row per report row. Rows above the
    /// limit get dark red text and the fail icon; the rest get dark green text and the pass icon.
    /// </summary>
    private void AddDriftTable(ReportBuilder builder, BuildContext context, ReportRow[] rows, double limit)
    {
        BuildContext failStyle = context.Clone();
        failStyle.SetColor(Color.DarkRed);
        BuildContext passStyle = context.Clone();
        passStyle.SetColor(Color.DarkGreen);
        // The row count is the number of report rows plus one row for the header.
        Block2[,] cells = new Block2[rows.Count() + 1, 7];
        int rowCount = cells.GetLength(0);
        int columnCount = cells.GetLength(1);
        // Both icons are loaded from embedded resources on every call.
        Bitmap passIcon = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994701234));
        Bitmap failIcon = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994700880));
        Color[,] colors = new Color[rowCount, columnCount];
        cells[0, 0] = new ParagraphElement(StringDecoder.GetString(994818957), context, false, false, 0);
        cells[0, 1] = new ParagraphElement(StringDecoder.GetString(994801166), context, false, false, 0);
        cells[0, 2] = new ParagraphElement(StringDecoder.GetString(994700919), context, false, false, 0);
        cells[0, 3] = new ParagraphElement(StringDecoder.GetString(994700806), context, false, false, 0);
        cells[0, 4] = new ParagraphElement(StringDecoder.GetString(994743396), context, false, false, 0);
        cells[0, 5] = new ParagraphElement(StringDecoder.GetString(994700844), context, false, false, 0);
        cells[0, 6] = new ParagraphElement(StringDecoder.GetString(994700832), context, false, false, 0);
        // The loop also reaches rowCount, but the guard limits writes to indexes 1 through
        // rows.Count(), so header index 0 is never overwritten.
        for (int row = 1; row <= rowCount; row++)
        {
            if (row <= rows.Count())
            {
                // DriftCD is parsed with the current culture, matching the ToString calls that
                // produced it. A value equal to the limit counts as passing.
                bool exceeds = double.Parse(rows[row - 1].DriftCD) > limit;
                cells[row, 0] = new ParagraphElement(rows[row - 1].Story, context, false, false, 0);
                cells[row, 1] = new ParagraphElement(rows[row - 1].PointName, context, false, false, 0);
                cells[row, 2] = new ParagraphElement(rows[row - 1].XYZ, context, false, false, 0);
                cells[row, 3] = new ParagraphElement(rows[row - 1].H, context, false, false, 0);
                cells[row, 4] = new ParagraphElement(rows[row - 1].LoadName, context, false, false, 0);
                cells[row, 5] = new ParagraphElement(rows[row - 1].Drift, context, false, false, 0);
                // The last cell stacks the coloured drift text and a 15-unit right-aligned icon
                // inside one composite block.
                cells[row, 6] = new CompositeDocumentStep(false, new Block2[]
                {
                    new ParagraphElement(rows[row - 1].DriftCD + StringDecoder.GetString(994829768), exceeds ? failStyle : passStyle, false, false, 0),
                    new ImageParagraphBuilder(exceeds ? failIcon : passIcon, 15d, ParagraphAlignment.Right, false, false, Aspose.Words.Drawing.WrapType.Inline)
                });
            }
        }
        // Every cell is filled white first, so the header loop below only overrides row 0.
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                colors[row, column] = Color.White;
            }
        }
        for (int column = 0; column < columnCount; column++)
        {
            colors[0, column] = Color.FromArgb(0, 191, 255);
        }
        // Cells and colors share the same dimensions, which the grid writer receives together. It
        // draws single 0.5-width black borders with vertically centred cells.
        builder.AddBlock(new TableGridWriter(cells, colors, null, 1, false, Color.Black, null, LineStyle.Single, 0.5, 0d, false, CellVerticalAlignment.Center, false, 0.5, 0.5));
        // Adds a blank paragraph so following content does not touch the table.
        builder.AddText(string.Empty, context, true, false, 0);
    }

    /// <summary>
    /// Collects names of command blocks that belong to one direction. It accepts dynamic-case
    /// equations by their option flags and sheet blocks by orientation and angle, then returns the
    /// names distinct and sorted.
    /// </summary>
    private IEnumerable<string> GetElementNames(bool xDirection)
    {
        List<string> names = new List<string>();
        // Equation blocks and sheet blocks are tested; any other block type contributes nothing.
        foreach (Assignment item in GetCommand().Blocks)
        {
            TermEquation expression = item as TermEquation;
            if (expression != null)
            {
                foreach (BaseNode node in expression.LeadingTerms.Children.Where(child => child is Accessor))
                {
                    LoadCaseElement element = node.GetCalcerLiteral(Accessor.ElementProperty);
                    CalcItemHandle handle = element.GetCalcerLiteral(LoadCaseElement.ActionKindProperty);
                    CalcerState state = element.GetCalcerLiteral(LoadCaseElement.StateProperty);
                    // Only accessors whose load case is linear or nonlinear dynamic, with a
                    // Primary or Secondary state, are checked further.
                    if (handle.Kind == ActionKind.LinearDynamic || handle.Kind == ActionKind.NonlinearDynamic)
                    {
                        if (state != null && (state.Code == AttributeCode.Primary || state.Code == AttributeCode.Secondary))
                        {
                            ElementFlag flags = element.ValueHolder.GetValue() as ElementFlag;
                            if (flags != null)
                            {
                                bool flagOne = flags.GetCalcerLiteral(ElementFlag.Option1Property);
                                bool flagTwo = flags.GetCalcerLiteral(ElementFlag.Option2Property);
                                bool flagThree = flags.GetCalcerLiteral(ElementFlag.Option3Property);
                                bool flagFour = flags.GetCalcerLiteral(ElementFlag.Option4Property);
                                bool flagFive = flags.GetCalcerLiteral(ElementFlag.Option5Property);
                                bool flagSix = flags.GetCalcerLiteral(ElementFlag.Option6Property);
                                // The | operators bind tighter than &&, so X needs any of options
                                // 1 to 3 and Y any of options 4 to 6. The break adds each equation
                                // at most once.
                                if (xDirection && flagOne | flagTwo | flagThree)
                                {
                                    names.Add(item.GetName());
                                    break;
                                }
                                if (!xDirection && flagFour | flagFive | flagSix)
                                {
                                    names.Add(item.GetName());
                                    break;
                                }
                            }
                        }
                    }
                }
                // Equation blocks skip the sheet test below.
                continue;
            }
            // Each cursor in the sheet with a nonzero factor is classified by the cosine of its
            // absolute angle, and names are not de-duplicated here.
            NTColumn sheetBlock = item as NTColumn;
            if (sheetBlock != null)
            {
                foreach (BaseNode child in sheetBlock.sheet.Children)
                {
                    CursorKeys cursor = child as CursorKeys;
                    if (cursor != null)
                    {
                        BodyRegistry registry = WinMain.MBuilding.Evaluate(cursor, new CalcerProperty[] { CursorKeys.PrimaryCalcer });
                        IPathSegment segment = WinMain.MBuilding.Evaluate(cursor, new CalcerProperty[] { CursorKeys.SecondaryCalcer });
                        double factor = WinMain.MBuilding.Evaluate(cursor, new CalcerProperty[] { CursorKeys.TertiaryCalcer });
                        double angle = WinMain.MBuilding.Evaluate(cursor, new CalcerProperty[] { CursorKeys.QuaternaryCalcer });
                        if (factor != 0d)
                        {
                            // For example, 30 degrees gives cosine 0.866, above 0.707: a
                            // horizontal cursor goes to X and a vertical one to Y. 60 degrees
                            // gives 0.5, which reverses both.
                            double cosine = Math.Cos(Math.Abs(angle) * Math.PI / 180d);
                            switch (registry.Direction)
                            {
                                case FlowDirection2.Horizontal:
                                    if (xDirection && cosine > 0.707)
                                    {
                                        names.Add(item.GetName());
                                    }
                                    else if (!xDirection && cosine <= 0.707)
                                    {
                                        names.Add(item.GetName());
                                    }
                                    break;
                                case FlowDirection2.Vertical:
                                    if (xDirection && cosine <= 0.707)
                                    {
                                        names.Add(item.GetName());
                                    }
                                    else if (!xDirection && cosine > 0.707)
                                    {
                                        names.Add(item.GetName());
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }
        // One sheet block can add its name once per cursor, so Distinct removes repeats before the
        // names are sorted with the default string comparison.
        return names.Distinct().OrderBy(name => name);
    }
}
