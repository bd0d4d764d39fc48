/*
 * Builds a report section that writes an optional title and then a three-column table with one row
 * per child frame of Layout, with children ordered by sort index. The constructor sets default
 * literals and creates the Layout frame. RegisterFields exposes the node's settings and the Layout
 * tree. ApplyLayout copies the child rows into another SummaryTable. WriteToReport emits a page
 * break, the title and the table, and which of these appear depends on the parent options passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;

[System.Serializable]
internal sealed class SummaryTable : RenderOptions
{
    /// <summary>
    /// Holds the child frames that become table rows; it is created in the constructor and read by
    /// ApplyLayout and WriteToReport.
    /// </summary>
    internal BinderBase Layout;

    internal SummaryTable(NodeContext b, AnnotationToolCommand e, BinderBase i, params Dialogs.ICalcerHost[] m)
        : base(b, e, i, true, false, m)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994701741));     
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, StringDecoder.GetString(994701746));      
        // The prefix starts switched off, so WriteToReport uses the bare display name until the
        // user enables it.
        SetCalcerLiteral(RenderOptions.UsePrefixKey, false, false);                        
        Layout = new FrameNode(this, e, false, true, new CalcerDescriptor(new ResourceKey((byte)7,    StringDecoder.GetString(994701421)), StringDecoder.GetString(994701318), StringDecoder.GetString(994701746),     StringDecoder.GetString(994701329)), System.Array.Empty<Dialogs.ICalcerHost>());
    }
    protected override void RegisterFields(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> b)   
    {
        AddCalcer(CreateNameCalcer());
        AddCalcer(CreateStyleCalcer());
        AddCalcer(CreateShowTitleCalcer());
        AddCalcer(CreateNumberingCalcer());
        AddCalcer(CreateVisibilityCalcer());
        AddCalcer(CreatePrefixCalcer());
        AddCalcer(CreatePageBreakCalcer());
        AddCalcer(Layout.CreateTreeView());
    }
    internal override BaseNode CreateField(NodeContext b, AnnotationToolCommand e, BinderBase i) => NewField(b, e, i);
    internal static BaseNode NewField(NodeContext b, AnnotationToolCommand e, BinderBase i) => new SummaryTable(b,                   e,                       i,                        System.Array.Empty<Dialogs.ICalcerHost>());
    internal override void ApplyLayout(BaseNode b)
    {
        // Targets that are null or not a SummaryTable are ignored, so the base layout is applied
        // only to a matching target.
        if (b == null) { return; }
        if (b is SummaryTable e)
        {
            base.ApplyLayout(b); BaseNode i = null;
            foreach (BaseNode y in Layout.Children.OrderBy(node => node.GetSortIndex()).ToArray())
            {
                ChildFrame x = (ChildFrame)(object)y;
                // The anchor starts as null, and each new item goes after the one created in the
                // previous pass, so the target gets one item per child in sorted order.
                i = e.Layout.InsertItemAfter(i, null);
                // The child's item count, link and text calcers are each bound to the item just
                // created in the target.
                x.BindCalcer(CalcerKeys2.ItemCountKey, i);
                x.BindCalcer(CalcerKeys2.LinkKey, i);
                x.BindCalcer(ChildFrame.Text, i);
            }
        }
    }
    /// <summary>
    /// When p is null the node writes on its own: page break, title and table. When p is this node,
    /// only the title is written, and the method returns the font size it used.
    /// </summary>
    internal override double WriteToReport(ReportBuilder b, string e, bool i, BuildContext m, RenderOptions p = null, int r = 0)
    {
        bool ams = GetCalcerValue(RenderOptions.ShowTitleKey); 
        bool bvf = GetCalcerValue(RenderOptions.NumberingKey); 
        {
            bool pageBreak = GetCalcerValue(RenderOptions.PageBreakKey);
            if (pageBreak)  
            {
                // A page break is added only when the node is written on its own, not under a
                // parent.
                if (p == null) { b.AddBreak(Aspose.Words.BreakType.PageBreak, false); } 
            }                   
            TextStyleCalcer pf = GetCalcerValue(RenderOptions.StyleKey); 
            // Under a parent, sizes above 8 move halfway toward 8; for example, 12 becomes 8 + (12
            // - 8) / 2 = 10. If no style is set, the incoming context m is used as is.
            if (pf != null) { m = new BuildContext(pf); if (p != null && m.GetFontSize() > 8d) { m.SetFontSize(8d + (m.GetFontSize() - 8d) / 2d); } }
            if (p != null) { m.SetAlignment(Aspose.Words.ParagraphAlignment.Right);
            } 
            bool rah = GetCalcerValue(RenderOptions.UsePrefixKey);   
            string nn = GetDisplayName(); 
            if (rah) { nn = e + nn; }
            // The numbering level is 0 when the node is nested or numbering is off; otherwise it
            // is r + 1, so r = 2 gives level 3.
            if ((ams && p == null) || p == this) { b.AddText(nn, m.GetPrefix(), m.GetTitle(), m.GetFontSize(), m.GetItalic(), m.GetAlignment(), m.GetBold(), m.GetColor(), p == null, false, p != null || !bvf ? 0 : r + 1); }
        }
        if (p == null)
        {
            // Both contexts are one point smaller and centered; y is also bold and is used for
            // headers and emphasized cells.
            BuildContext ms = m.CloneWith(m.GetFontSize() - 1d, false, Aspose.Words.ParagraphAlignment.Center), y = m.CloneWith(m.GetFontSize() - 1d, false, Aspose.Words.ParagraphAlignment.Center);    y.SetBold(true);
            // There is one row per child plus a header row. Column 2 holds the row number, column
            // 1 the display name, and column 0 content that depends on the child's kind.
            Block2[,] s = new Block2[Layout.Children.CountItems() + 1, 3];        s[0, 2] = new ParagraphElement(StringDecoder.GetString(994701374), y);     s[0, 1] = new ParagraphElement(StringDecoder.GetString(994831961), y);     s[0, 0] = new ParagraphElement(StringDecoder.GetString(994699116), y);
            int on = s.GetLength(0), @if = s.GetLength(1);                      var @in = new System.Drawing.Color[on, @if];
            // Every cell starts white, and the next loop then colors the header row orange.
            for (int by = 0; by < on; by++) { for (int da = 0; da < @if; da++) { @in[by, da] = System.Drawing.Color.White; } }
                for (int df = 0; df < @if; df++) { @in[0, df] = System.Drawing.Color.Orange; }
            // z starts at 1 to skip the header row, and it uses the same sort order as
            // ApplyLayout.
            int z = 1; foreach (BaseNode        tol in Layout.Children.OrderBy(                    @get => @get.GetSortIndex())             .ToArray()) 
            {
                ChildFrame                              dx = (ChildFrame)(object)tol;
                TextValue text = dx.GetCalcerValue(ChildFrame.Text);
                // For any kind not listed here, column 0 of that row stays null.
                switch (text.Kind) 
                {
                    case EntryKind.Text: s[z, 0] = new ParagraphElement(dx.GetName(), ms); break;
                    case EntryKind.BoldText: s[z, 0] = new ParagraphElement(dx.GetName(), y); break;
                    // The loop sums the base heights for indices from bottom + 1 up to, but not
                    // including, count - top, and then divides the total by 100. With 10 analyses,
                    // bottom 1 and top 2, indices 2 to 7 are summed.
                    case EntryKind.StoryHeight: var File_CP = GetOwnerCommand().GetCalcEngine(); int lld = (int)PrilaFens.WinMain.MBuilding.ReadValue(File_CP, StoryRangeSettings.TopStoryCountKey); int fff = (int)PrilaFens.WinMain.MBuilding.ReadValue(File_CP, StoryRangeSettings.BottomStoryCountKey); double ttt = 0; var av = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().ToArray(); double xx = av.Count();
                                                                                                                                                                 for (int po = fff+1; po < (xx - lld) && po < xx; po++)
                                                                                                                                                                 {
                                                                                                                                                                     ttt += av[po].GetBaseHeight();
                                                                                                                                                                 }
                                                                                                                                                                 ttt = ttt / 100; s[z, 0] = new ParagraphElement(ttt.ToString() + StringDecoder.GetString(994830532), ms); break;
                    // This case joins the items-source and values readings with fixed literal
                    // pieces and writes the result in bold.
                    case EntryKind.RangeValues:   var File_CPx = GetOwnerCommand().GetCalcEngine();      BucketItem csi = PrilaFens.WinMain.MBuilding.ReadValue(File_CPx, AxisKind.ItemsSourceProperty); BucketItem dbk = PrilaFens.WinMain.MBuilding.ReadValue(File_CPx, AxisKind.ValuesProperty); string sss = string.Empty; sss += StringDecoder.GetString(994701513);           sss += csi.ToString() + StringDecoder.GetString(994830606); sss += StringDecoder.GetString(994701552); sss += dbk.ToString(); s[z, 0] = new ParagraphElement(sss, y); break;
                }
                // Column 2 shows z, which is the row's 1-based position among the children.
                s[z, 1] = new ParagraphElement(dx.GetDisplayName(), y);     s[z, 2] = new ParagraphElement(z.ToString(), y); z++;
            }
            b.AddBlock(new TableGridWriter(s, @in, null, 1, true, System.Drawing.Color.Black, null, Aspose.Words.LineStyle.Single, 0.5, 0d, false, Aspose.Words.Tables.CellVerticalAlignment.Top, false, 0.5, 0.5));
        }
        // Only the title-only call (p == this) reports a height; every other call returns 0.
        if (p == this) { return m.GetFontSize(); } return 0;
    }
}
