/*
 * Defines a report section that holds a value-source choice and five on/off flags on top of the
 * base render options. It exposes them as property-grid items, copies them from another instance
 * of the same type and uses them when writing the report. The constructor sets the defaults that
 * the property items and ApplyLiteralValues later edit or overwrite. WriteToReport reads every
 * setting, writes an optional heading and, when there is no owner, renders each page of the
 * selected building to a bitmap before passing the collected child items on for further output.
 * Nothing happens beyond the heading unless the call has no owner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Graphics;
using Dialogs;
[Serializable]
internal sealed class PageDrawingsOptions : RenderOptions
{
    /// <summary>
    /// Every setting is seeded here with false as the first argument: the value source starts as
    /// Entered, title, header, footer and summary start on, and notes start off.
    /// </summary>
    internal PageDrawingsOptions(CalcerNode parent, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts)
        : base(parent, command, binder, false, false, hosts)
    {
        // Both label keys receive the same literal text.
        SetCalcerLiteral(CalcerKeys2.Label2, false, "Percentage");
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, "Percentage");
        // With Entered as the default, isCalculated is false in WriteToReport, so the fill-layer
        // items can be added when notes are switched on.
        SetCalcerLiteral(ValueSourceLiteral, false, new ValueSourceSelection(ValueSourceKind.Entered));
        SetCalcerLiteral(ShowTitleLiteral, false, true);
        SetCalcerLiteral(ShowHeaderLiteral, false, true);
        SetCalcerLiteral(ShowFooterLiteral, false, true);
        SetCalcerLiteral(ShowSummaryLiteral, false, true);
        SetCalcerLiteral(ShowNotesLiteral, false, false);
    }
    /// <summary>
    /// Each definition links a key to this type and a value type; SetCalcerLiteral, GetLiteral,
    /// CopyLiteral and the item builders all look values up by these static instances.
    /// </summary>
    internal static readonly CalcerDefinition ValueSourceLiteral = new CalcerDefinition(typeof(PageDrawingsOptions), new CalcerDescriptor(new ResourceKey(11, "Visibility"), "Solution_Page", "Solution", "PGate_Value", null), typeof(ValueSourceSelection), null, false, false);

    /// <summary>
    /// The four flag definitions below follow the same pattern and differ only in their descriptor
    /// strings.
    /// </summary>
    internal static readonly CalcerDefinition ShowTitleLiteral = new CalcerDefinition(typeof(PageDrawingsOptions), new CalcerDescriptor(new ResourceKey(11, "Visibility"), "Solution_File", "Solution_Subpage", "PGate_Value_Source_File", null), typeof(bool), null, false, false);

    internal static readonly CalcerDefinition ShowHeaderLiteral = new CalcerDefinition(typeof(PageDrawingsOptions), new CalcerDescriptor(new ResourceKey(11, "Visibility"), "Solution_Include_Drafting", "Solution_Include_Calculations", "PGate_Value_Source_Window", null), typeof(bool), null, false, false);

    internal static readonly CalcerDefinition ShowFooterLiteral = new CalcerDefinition(typeof(PageDrawingsOptions), new CalcerDescriptor(new ResourceKey(11, "Visibility"), "Solution_Show_Pairs", "Solution_Show_Pairs", "PGate_Value_Source_Compare", null), typeof(bool), null, false, false);

    internal static readonly CalcerDefinition ShowSummaryLiteral = new CalcerDefinition(typeof(PageDrawingsOptions), new CalcerDescriptor(new ResourceKey(11, "Visibility"), "Solution_Include_Drafting", "Solution_Include_Calculations", "PGate_Value_Source_Page", null), typeof(bool), null, false, false);

    /// <summary>
    /// This flag drives two things in WriteToReport: an extra active selection object and the
    /// inclusion of fill-layer items.
    /// </summary>
    internal static readonly CalcerDefinition ShowNotesLiteral = new CalcerDefinition(typeof(PageDrawingsOptions), new CalcerDescriptor(new ResourceKey(11, "Visibility"), "Solution_Warn_Decreasing_Pgate", "Solution_Warn_Decreasing_Pgate", "PGate_Value_Warn_Decreasing", null), typeof(bool), null, false, false);

    /// <summary>
    /// Items are added through AddItem in the order listed, so the value-source item and the five
    /// flag items come after the base heading and page-break items.
    /// </summary>
    protected override void RegisterCalcers(Dictionary<object, Dialogs.IPropertyItem> registrations)
    {
        AddItem(BuildNameItem());
        AddItem(BuildStyleItem());
        AddItem(BuildShowHeadingItem());
        AddItem(BuildNumberHeadingItem());
        AddItem(BuildPageBreakItem());
        AddItem(BuildPageCountItem());
        AddItem(BuildShowTitleItem());
        AddItem(BuildShowHeaderItem());
        AddItem(BuildShowFooterItem());
        AddItem(BuildShowSummaryItem());
        AddItem(BuildShowNotesItem());
        AddItem(BuildRemarksItem());
    }
    /// <summary>
    /// Binds ValueSourceLiteral, not a count, and offers the choices from
    /// ValueSourceSelection.GetChoices().
    /// </summary>
    internal CalcItem<ValueSourceSelection> BuildPageCountItem()
    {
        return CalcItem<ValueSourceSelection>.GetOrCreate(false, ValueSourceLiteral, ValueSourceLiteral, this, false, true, ValueSourceSelection.GetChoices(), ColumnMode.before, false, false, false, false, true, GetContext(), CaseTextSource, false, "Visibility", ButtonStyle.before, null, false, null);
    }

    /// <summary>
    /// The five flag builders are identical except for the definition they pass, which serves as
    /// both key and source; each is left-aligned.
    /// </summary>
    internal AlignmentProperty BuildShowTitleItem()
    {
        return AlignmentProperty.GetOrCreate(ShowTitleLiteral, ShowTitleLiteral, this, false, true, ColumnMode.before, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.before, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildShowHeaderItem()
    {
        return AlignmentProperty.GetOrCreate(ShowHeaderLiteral, ShowHeaderLiteral, this, false, true, ColumnMode.before, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.before, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildShowFooterItem()
    {
        return AlignmentProperty.GetOrCreate(ShowFooterLiteral, ShowFooterLiteral, this, false, true, ColumnMode.before, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.before, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildShowSummaryItem()
    {
        return AlignmentProperty.GetOrCreate(ShowSummaryLiteral, ShowSummaryLiteral, this, false, true, ColumnMode.before, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.before, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildShowNotesItem()
    {
        return AlignmentProperty.GetOrCreate(ShowNotesLiteral, ShowNotesLiteral, this, false, true, ColumnMode.before, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.before, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Delegates to CreateInstance, so a created node has no hosts and starts with the constructor
    /// defaults.
    /// </summary>
    internal override BaseNode CreateCalcer(CalcerNode parent, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(parent, command, binder);
    }
    internal static BaseNode CreateInstance(CalcerNode parent, AnnotationToolCommand command, BinderBase binder)
    {
        return new PageDrawingsOptions(parent, command, binder, Array.Empty<ICalcerHost>());
    }
    /// <summary>
    /// A null source does nothing, and a source of any other type is ignored as well, so in that
    /// case not even the base values are applied.
    /// </summary>
    internal override void ApplyLiteralValues(BaseNode source)
    {
        if (source == null)
        {
            return;
        }
        else if (source is PageDrawingsOptions other)
        {
            // Base values are applied first, then the six settings of this type are copied from
            // the other instance.
            base.ApplyLiteralValues(source);
            CopyLiteral(ValueSourceLiteral, other);
            CopyLiteral(ShowTitleLiteral, other);
            CopyLiteral(ShowHeaderLiteral, other);
            CopyLiteral(ShowFooterLiteral, other);
            CopyLiteral(ShowSummaryLiteral, other);
            CopyLiteral(ShowNotesLiteral, other);
            return;
        }
    }
    /// <summary>
    /// The owner decides the output. With no owner, a full section is written and 0 is returned.
    /// When owner is this instance, only the heading is written and its font size is returned. With
    /// any other owner, nothing is written and 0 is returned.
    /// </summary>
    internal override double WriteToReport(ReportBuilder report, string sectionName, bool inline, BuildContext context, RenderOptions owner = null, int level = 0)
    {
        bool showHeading = GetLiteral(RenderOptions.ShowHeadingLiteral);

        bool numberHeading = GetLiteral(RenderOptions.NumberHeadingLiteral);

        // A page break before the section is added only for a standalone section.
        if ((bool)GetLiteral(RenderOptions.PageBreakLiteral) && owner is null)
        {
            report.AddBreak(Aspose.Words.BreakType.PageBreak, false);
        }
        ValueSourceSelection valueSource = GetLiteral(ValueSourceLiteral);
        bool showTitle = GetLiteral(ShowTitleLiteral);

        bool showHeader = GetLiteral(ShowHeaderLiteral);

        bool showFooter = GetLiteral(ShowFooterLiteral);

        bool showSummary = GetLiteral(ShowSummaryLiteral);

        // CompareTo returning 0 means the kind equals Calculated; every other kind counts as not
        // calculated.
        bool isCalculated = valueSource.Kind.CompareTo(ValueSourceKind.Calculated) == 0;
        bool showNotes = GetLiteral(ShowNotesLiteral);

        TextStyleCalcer style = GetLiteral(RenderOptions.StyleLiteral);
        // A set style replaces the caller's context; without one, the passed context is used and
        // adjusted directly.
        if (style != null)
        {
            context = new BuildContext(style);
            if (owner is object && context.GetFontSize() > 8.0)
            {
                // For owned output, sizes above 8 are halved toward 8, for example 12 becomes 8 +
                // (12 - 8) / 2 = 10; sizes of 8 or less are unchanged.
                context.SetFontSize(8.0 + (context.GetFontSize() - 8.0) / 2.0);
            }
        }
        if (owner is object)
        {
            context.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
        }
        string heading = GetHeadingText();
        if ((showHeading && owner is null) || ReferenceEquals(owner, this))
        {
            // The heading level is level + 1 only for a standalone, numbered heading; owned
            // headings get 0.
            report.AddText(heading, context.GetPrefix(), context.GetTitle(), context.GetFontSize(), context.GetItalic(), context.GetAlignment(), context.GetBold(), context.GetColor(), owner is null, false, (owner is null && numberHeading) ? (level + 1) : 0);
        }

        if (ReferenceEquals(owner, this))
        {
            return context.GetFontSize();
        }

        if (owner is null)
        {
            // The pages come from the building in the main window and its currently selected
            // entry.
            RegionBuilder2 regions = new RegionBuilder2(PrilaFens.WinMain.Building, PrilaFens.WinMain.Building.GetSelectedEntry(), true, new BuildOptions());
            regions.Configure(true, true, true, null, null, false, false, true, false);
            // A fresh display state and master selection are built for the drawings, with the four
            // section flags and isCalculated applied through CreateWithFlags.
            ViewDisplayState display = new ViewDisplayState(InitMode.Default);
            display.SetShowLoadGravityOnly(true);
            display.SetIsDefaultEnabled(false);
            display.SetFontSize(18.0f);
            display.SetIsModified(true);
            display.SetDefaultScale(300.0);
            display.SetMasterSelectObject(new ItemRegistry(null, null, true, true));
            display.GetMasterSelectObject().CreateWithFlags(showTitle, showHeader, showFooter, showSummary, isCalculated).SetActive(true);
            if (showNotes)
            {
                display.GetMasterSelectObject().CreateWithBool(isCalculated).SetActive(true);
            }

            // For each page, a label, a blank line, a rendered drawing and a page break are
            // written, so even the last page ends with a page break.
            foreach (FrameAnalysis page in regions.GetItems())
            {
                // Each page uses a new off-screen 2000 by 2000 view with its grid hidden, and the
                // render uses the same size.
                App.Views.AnalysisContext view = new App.Views.AnalysisContext();
                view.InitializeViewports();
                view.Viewports[0].Grids.Add(new Grid());
                view.Size = new Size(2000, 2000);
                view.CreateControl();
                view.GetGrid().Visible = false;

                // The label is written from a clone, so switching it to left alignment leaves the
                // outer context untouched for the blank line and the later items.
                BuildContext pageContext = context.Clone();
                pageContext.SetAlignment(Aspose.Words.ParagraphAlignment.Left);
                report.AddText("Page " + page.GetSpecLabel(), pageContext, true, false, 0);
                report.AddText(string.Empty, context, true, false, 0);

                // The page and the building are drawn before the camera is set to an orthographic
                // top view and zoomed to fit.
                AnalysisDrawing.Draw(display, page, false, page.Spec.GetDrawingScope(), view, null, false, null, true);
                view.DrawBuilding(display, regions, 1, true);
                view.SetView(viewType.Top);
                view.Camera.ProjectionMode = projectionType.Orthographic;
                view.AdjustNearAndFarPlanes();
                view.ZoomFit();
                view.Invalidate();
                view.Entities.UpdateBoundingBox();
                Bitmap bitmap = view.RenderToBitmap(new Size(2000, 2000), false, true);
                // The view is disposed right after rendering; only the bitmap is kept for the
                // image.
                view.Dispose();

                report.AddImage(bitmap, 0.0, Aspose.Words.ParagraphAlignment.Center, true, false, Aspose.Words.Drawing.WrapType.None);
                report.AddBreak(Aspose.Words.BreakType.PageBreak, false);
            }

            // The set merges the text-layer and fill-layer items without duplicates, while names
            // records which layer keys were included.
            HashSet<ChildItem> items = new HashSet<ChildItem>();
            List<string> names = new List<string>();
            string textKey = RegionBuilder2.TextKey03;
            if (regions.pageItemsByName is object && regions.pageItemsByName.ContainsKey(textKey))
            {
                names.Add(textKey);
                items.UnionWith(regions.pageItemsByName[textKey]);
            }
            string fillKey = RegionBuilder2.FillLayerName;
            // Fill-layer items are added only when the value source is not Calculated and notes
            // are on.
            if (!isCalculated & showNotes && regions.pageItemsByName is object && regions.pageItemsByName.ContainsKey(fillKey))
            {
                names.Add(fillKey);
                items.UnionWith(regions.pageItemsByName[fillKey]);
            }

            // Items are sorted by GetDepth before being passed to ProcessQueue.
            items = new HashSet<ChildItem>(items.OrderBy(item => item.GetDepth()).ToArray());
            // Child items are written one heading level below this section, together with the
            // layer names and the calculated flag.
            ChildItem.ProcessQueue(report, context, isCalculated, names, items, level + 1);
        }

        // Standalone sections and calls with a foreign owner both return 0; only the
        // owner-equals-this case returns a font size.
        return 0.0;
    }
}
