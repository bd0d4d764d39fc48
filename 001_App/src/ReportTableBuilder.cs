/*
 * Writes a report section as a sequence of titled tables whose cells are filled from this
 * builder's fields. Callers assign the fields, then call WriteSection. WriteSection builds each
 * table as a grid of Block2 cells plus a same-sized grid of background colours, then hands both to
 * AddTable. The static helpers below make the plain-text, rounded-number, yes/no and
 * label-with-unit cells, and the all-white colour grid each table starts from. The skipHeader and
 * headerOnly flags decide whether the first, general table is written and whether the other four
 * tables follow it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Aspose.Words;
using Aspose.Words.Tables;
using PrilaFens;

internal sealed class ReportTableBuilder : ReportExportBase
{
    /// <summary>
    /// SecondaryLabel, TertiaryLabel and DesignSection are printed with ToString in the general
    /// table, in that order, on the rows below PrimaryLabel.
    /// </summary>
    internal FrameDesignType SecondaryLabel;
    internal InteractionType TertiaryLabel;
    /// <summary>
    /// Printed with ToString in the general table's first body row, whose value cell is the only
    /// highlighted body cell in that table.
    /// </summary>
    internal ColumnSection2 PrimaryLabel;
    internal BeamReinforcement DesignSection;
    /// <summary>
    /// Both flags appear in the general table as one of two decoded words chosen by FlagText.
    /// </summary>
    internal bool ShowFirstFlag;
    internal bool ShowSecondFlag;
    /// <summary>
    /// Shown unrounded beside the Phi symbol in the general table. It also multiplies Deviation and
    /// Intercept in the results table's Phi row, so Rate 0.9 with Deviation 100 shows 90.
    /// </summary>
    internal double Rate;
    /// <summary>
    /// Shown rounded to 2 places in the last material row, beside the composite label built inline
    /// there.
    /// </summary>
    internal double Average;
    internal double Baseline;
    internal bool ShowSummary;
    /// <summary>
    /// The six group flags fill a 3 by 2 block in the groups table: the first value column reads A,
    /// C, D down the rows and the second reads B, E, F.
    /// </summary>
    internal bool ShowGroupA;
    internal bool ShowGroupB;
    internal bool ShowGroupC;
    internal bool ShowGroupD;
    internal bool ShowGroupE;
    internal bool ShowGroupF;
    internal double Minimum;
    internal double Maximum;
    internal double Spread;
    internal double Midpoint;
    internal double Lower;
    internal double Upper;
    internal double Span;
    internal double Offset;
    internal double Step;
    internal double Tolerance;
    internal double Weight;
    internal double Margin;
    internal double Ratio;
    internal double Scale;
    internal double Factor;
    internal double Deviation;
    internal double Variance;
    internal double Slope;
    internal double Intercept;
    /// <summary>
    /// In the results table, Reserve, Gain, Loss, Yield, Cost, Profit and Deviation fill the first
    /// value column, and Bonus, Fee, Tax, Discount, Premium, Charge and Intercept fill the second,
    /// row for row.
    /// </summary>
    internal double Reserve;
    internal double Gain;
    internal double Loss;
    internal double Yield;
    internal double Cost;
    internal double Profit;
    internal double Budget;
    /// <summary>
    /// Rebate and Balance make up the results table's last row, the only values in it rounded to 4
    /// places, and both cells are highlighted.
    /// </summary>
    internal double Rebate;
    internal double Bonus;
    internal double Fee;
    internal double Tax;
    internal double Discount;
    internal double Premium;
    internal double Charge;
    internal double Credit;
    internal double Balance;
    internal double LowerLimit = -1d;
    internal double UpperLimit = -1d;
    internal List<(double, double, double, double, double, double, double)> PrimarySamples = new List<(double, double, double, double, double, double, double)>();
    internal List<(double, double, double, double, double, double, double)> SecondarySamples = new List<(double, double, double, double, double, double, double)>();

    /// <summary>
    /// WriteSection reads the fields as they stand, so callers assign them after construction and
    /// before writing.
    /// </summary>
    public ReportTableBuilder()
    {
    }

    /// <summary>
    /// Every section is a title paragraph in headingStyle followed by a table whose row 0 is a
    /// header row coloured DeepSkyBlue. Each section after the first is preceded by an empty
    /// paragraph that separates it from the previous table.
    /// </summary>
    internal override void WriteSection(bool skipHeader, bool headerOnly, StructuralMember member, bool option, ReportBuilder report, BuildContext textStyle, BuildContext symbolStyle, BuildContext titleStyle, BuildContext extraStyle)
    {
        // Headings use a copy of the title style with a font size 3 larger than the title's,
        // centred, with bold then switched off.
        BuildContext headingStyle = titleStyle.CloneWith(titleStyle.GetFontSize() + 3d, false, ParagraphAlignment.Center);
        headingStyle.SetBold(false);
        Color headerColor = Color.DeepSkyBlue;
        Color highlightColor = Color.Yellow;

        // The non-short-circuit | evaluates both flags. The general table is written unless
        // skipHeader is set, and headerOnly forces it even then: skipHeader true with headerOnly
        // false skips it, while both true writes it and then returns.
        if (!skipHeader | headerOnly)
        {
            report.AddText(StringDecoder.GetString(994821743), headingStyle, true, true, 0);
            // Eight rows by two columns, a header row and seven label/value rows; the colour grid
            // is created from this array so the two shapes match.
            Block2[,] general = new Block2[8, 2];
            Color[,] generalColors = CreateCellColors(general);
            general[0, 0] = TextCell(StringDecoder.GetString(994821636), textStyle);
            general[0, 1] = TextCell(StringDecoder.GetString(994821653), textStyle);
            general[1, 0] = TextCell(StringDecoder.GetString(994821668), textStyle);
            general[1, 1] = TextCell(PrimaryLabel.ToString(), textStyle);
            general[2, 0] = TextCell(StringDecoder.GetString(994821839), textStyle);
            general[2, 1] = TextCell(SecondaryLabel.ToString(), textStyle);
            general[3, 0] = TextCell(StringDecoder.GetString(994821878), textStyle);
            general[3, 1] = TextCell(TertiaryLabel.ToString(), textStyle);
            general[4, 0] = TextCell(StringDecoder.GetString(994821823), textStyle);
            general[4, 1] = TextCell(DesignSection.ToString(), textStyle);
            general[5, 0] = TextCell(StringDecoder.GetString(994822526), textStyle);
            general[5, 1] = TextCell(FlagText(ShowFirstFlag), textStyle);
            general[6, 0] = TextCell(StringDecoder.GetString(994822593), textStyle);
            general[6, 1] = TextCell(FlagText(ShowSecondFlag), textStyle);
            // This label is the Phi symbol instead of decoded text, and its value is Rate through
            // plain ToString, so it is not rounded.
            general[7, 0] = new HeadingBlock(new CompositeBlock(new NamedObject[] { new SymbolLabel(SymbolKind.Phi) }), textStyle, false, false);
            general[7, 1] = TextCell(Rate.ToString(), textStyle);
            generalColors[0, 0] = headerColor;
            generalColors[0, 1] = headerColor;
            generalColors[1, 1] = highlightColor;
            AddTable(report, general, generalColors);
        }
        // In headerOnly mode the method ends after the general table, so none of the four later
        // tables is written.
        if (headerOnly)
        {
            return;
        }

        report.AddText(string.Empty, headingStyle, true, false, 0);
        report.AddText(StringDecoder.GetString(994822530), headingStyle, true, true, 0);
        // Material table, five rows by two columns; rows 1 to 3 pair a decoded label with the same
        // unit and show their values unrounded.
        Block2[,] material = new Block2[5, 2];
        Color[,] materialColors = CreateCellColors(material);
        material[0, 0] = TextCell(StringDecoder.GetString(994821636), textStyle);
        material[0, 1] = TextCell(StringDecoder.GetString(994822577), textStyle);
        material[1, 0] = LabelWithUnit(994822213, 994822248, textStyle, symbolStyle);
        material[1, 1] = TextCell(Ratio.ToString(), textStyle);
        material[2, 0] = LabelWithUnit(994822256, 994822248, textStyle, symbolStyle);
        material[2, 1] = TextCell(Weight.ToString(), textStyle);
        material[3, 0] = LabelWithUnit(994822177, 994822248, textStyle, symbolStyle);
        material[3, 1] = TextCell(Margin.ToString(), textStyle);
        // Built inline because its symbol-style part has three pieces, a text, a TernaryNode and
        // another text, which LabelWithUnit cannot express with its single unit label.
        material[4, 0] = new CompositeDocumentStep(true, new Block2[]
        {
            TextCell(StringDecoder.GetString(994822358), textStyle),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new TextLabel(StringDecoder.GetString(994822377)),
                new TernaryNode(StringDecoder.GetString(994829768), StringDecoder.GetString(994829768), StringDecoder.GetString(994832160)),
                new TextLabel(StringDecoder.GetString(994832696))
            }), symbolStyle, false, true)
        });
        // Unlike Ratio, Weight and Margin above, this value is rounded to 2 places.
        material[4, 1] = NumberCell(Average, 2, textStyle);
        materialColors[0, 0] = headerColor;
        materialColors[0, 1] = headerColor;
        AddTable(report, material, materialColors);

        report.AddText(string.Empty, headingStyle, true, false, 0);
        report.AddText(StringDecoder.GetString(994822386), headingStyle, true, true, 0);
        // Groups table, a header row and three labelled rows, each row showing two flags through
        // FlagText.
        Block2[,] groups = new Block2[4, 3];
        Color[,] groupColors = CreateCellColors(groups);
        groups[0, 0] = TextCell(StringDecoder.GetString(994821636), textStyle);
        groups[0, 1] = TextCell(StringDecoder.GetString(994822327), textStyle);
        groups[0, 2] = TextCell(StringDecoder.GetString(994822577), textStyle);
        groups[1, 0] = TextCell(StringDecoder.GetString(994822987), textStyle);
        groups[1, 1] = TextCell(FlagText(ShowGroupA), textStyle);
        groups[1, 2] = TextCell(FlagText(ShowGroupB), textStyle);
        groups[2, 0] = TextCell(StringDecoder.GetString(994823022), textStyle);
        groups[2, 1] = TextCell(FlagText(ShowGroupC), textStyle);
        groups[2, 2] = TextCell(FlagText(ShowGroupE), textStyle);
        groups[3, 0] = TextCell(StringDecoder.GetString(994822913), textStyle);
        groups[3, 1] = TextCell(FlagText(ShowGroupD), textStyle);
        groups[3, 2] = TextCell(FlagText(ShowGroupF), textStyle);
        groupColors[0, 0] = headerColor;
        groupColors[0, 1] = headerColor;
        groupColors[0, 2] = headerColor;
        AddTable(report, groups, groupColors);

        report.AddText(string.Empty, headingStyle, true, false, 0);
        report.AddText(StringDecoder.GetString(994822964), headingStyle, true, true, 0);
        // Each row shows one lower-column value and one upper-column value under its own label.
        Block2[,] limits = new Block2[7, 3];
        Color[,] limitColors = CreateCellColors(limits);
        limits[0, 0] = TextCell(StringDecoder.GetString(994821636), textStyle);
        limits[0, 1] = TextCell(StringDecoder.GetString(994822327), textStyle);
        limits[0, 2] = TextCell(StringDecoder.GetString(994822577), textStyle);
        limits[1, 0] = LabelWithUnit(994823143, 994822248, textStyle, symbolStyle);
        limits[1, 1] = NumberCell(Minimum, 2, textStyle);
        limits[1, 2] = NumberCell(Upper, 2, textStyle);
        limits[2, 0] = LabelWithUnit(994823040, 994822248, textStyle, symbolStyle);
        limits[2, 1] = NumberCell(Maximum, 2, textStyle);
        limits[2, 2] = NumberCell(Span, 2, textStyle);
        limits[3, 0] = LabelWithUnit(994823089, 994822248, textStyle, symbolStyle);
        limits[3, 1] = NumberCell(Spread, 2, textStyle);
        limits[3, 2] = NumberCell(Offset, 2, textStyle);
        limits[4, 0] = LabelWithUnit(994822766, 994822248, textStyle, symbolStyle);
        limits[4, 1] = NumberCell(Midpoint, 2, textStyle);
        limits[4, 2] = NumberCell(Step, 2, textStyle);
        limits[5, 0] = LabelWithUnit(994822683, 994822248, textStyle, symbolStyle);
        limits[5, 1] = NumberCell(Lower, 2, textStyle);
        limits[5, 2] = NumberCell(Tolerance, 2, textStyle);
        // This row uses a different unit from rows 1 to 5; every value in this table is rounded to
        // 2 places.
        limits[6, 0] = LabelWithUnit(994822714, 994822865, textStyle, symbolStyle);
        limits[6, 1] = NumberCell(Scale, 2, textStyle);
        limits[6, 2] = NumberCell(Variance, 2, textStyle);
        limitColors[0, 0] = headerColor;
        limitColors[0, 1] = headerColor;
        limitColors[0, 2] = headerColor;
        AddTable(report, limits, limitColors);

        report.AddText(string.Empty, headingStyle, true, false, 0);
        report.AddText(StringDecoder.GetString(994822904), headingStyle, true, true, 0);
        // Results table, eleven rows: the header, seven label/value rows, a Phi-scaled row, a
        // Budget/Credit row and a final highlighted row.
        Block2[,] results = new Block2[11, 3];
        Color[,] resultColors = CreateCellColors(results);
        results[0, 0] = TextCell(StringDecoder.GetString(994821636), textStyle);
        results[0, 1] = TextCell(StringDecoder.GetString(994822327), textStyle);
        results[0, 2] = TextCell(StringDecoder.GetString(994822577), textStyle);
        results[1, 0] = LabelWithUnit(994822829, 994822847, textStyle, symbolStyle);
        results[1, 1] = NumberCell(Reserve, 2, textStyle);
        results[1, 2] = NumberCell(Bonus, 2, textStyle);
        results[2, 0] = LabelWithUnit(994823494, 994822847, textStyle, symbolStyle);
        results[2, 1] = NumberCell(Gain, 2, textStyle);
        results[2, 2] = NumberCell(Fee, 2, textStyle);
        results[3, 0] = LabelWithUnit(994823529, 994823546, textStyle, symbolStyle);
        results[3, 1] = NumberCell(Loss, 2, textStyle);
        results[3, 2] = NumberCell(Tax, 2, textStyle);
        results[4, 0] = LabelWithUnit(994823454, 994823546, textStyle, symbolStyle);
        results[4, 1] = NumberCell(Yield, 2, textStyle);
        results[4, 2] = NumberCell(Discount, 2, textStyle);
        results[5, 0] = LabelWithUnit(994823456, 994822847, textStyle, symbolStyle);
        results[5, 1] = NumberCell(Cost, 2, textStyle);
        results[5, 2] = NumberCell(Premium, 2, textStyle);
        results[6, 0] = LabelWithUnit(994823630, 994822847, textStyle, symbolStyle);
        results[6, 1] = NumberCell(Profit, 2, textStyle);
        results[6, 2] = NumberCell(Charge, 2, textStyle);
        results[7, 0] = LabelWithUnit(994823661, 994822847, textStyle, symbolStyle);
        results[7, 1] = NumberCell(Deviation, 2, textStyle);
        results[7, 2] = NumberCell(Intercept, 2, textStyle);
        // The label chains the Phi symbol, a decoded text and a unit, so this row presents the
        // values of the row directly above it scaled by Rate.
        results[8, 0] = new CompositeDocumentStep(true, new Block2[]
        {
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new SymbolLabel(SymbolKind.Phi) }), symbolStyle, false, true),
            TextCell(StringDecoder.GetString(994823652), textStyle),
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994822847)) }), symbolStyle, false, true)
        });
        // Computed here instead of stored: with Rate 0.9 and Intercept 50, the right-hand cell
        // shows 45.
        results[8, 1] = NumberCell(Rate * Deviation, 2, textStyle);
        results[8, 2] = NumberCell(Rate * Intercept, 2, textStyle);
        results[9, 0] = LabelWithUnit(994823678, 994822847, textStyle, symbolStyle);
        results[9, 1] = NumberCell(Budget, 2, textStyle);
        results[9, 2] = NumberCell(Credit, 2, textStyle);
        // The final row's label is plain text with no unit, and its values keep 4 decimal places.
        results[10, 0] = TextCell(StringDecoder.GetString(994823665), textStyle);
        results[10, 1] = NumberCell(Rebate, 4, textStyle);
        results[10, 2] = NumberCell(Balance, 4, textStyle);
        resultColors[0, 0] = headerColor;
        resultColors[0, 1] = headerColor;
        resultColors[0, 2] = headerColor;
        // Only the two value cells are highlighted, so the final row's label cell stays white.
        resultColors[10, 1] = highlightColor;
        resultColors[10, 2] = highlightColor;
        AddTable(report, results, resultColors);
    }

    /// <summary>
    /// Returns a colour grid with the same dimensions as cells and every entry White, so only the
    /// cells a caller sets explicitly get a header or highlight colour.
    /// </summary>
    private static Color[,] CreateCellColors(Block2[,] cells)
    {
        int rows = cells.GetLength(0);
        int columns = cells.GetLength(1);
        Color[,] colors = new Color[rows, columns];
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                colors[row, column] = Color.White;
            }
        }
        return colors;
    }

    /// <summary>
    /// Wraps text in a paragraph element in the given style; every plain-text cell in these tables
    /// is built here.
    /// </summary>
    private static Block2 TextCell(string text, BuildContext style)
    {
        return new ParagraphElement(text, style, false, true, 0);
    }

    /// <summary>
    /// Math.Round uses its default round-half-to-even rule before formatting with the current
    /// culture: 0.125 at 2 digits gives 0.12, and 1.50 prints as 1.5 because no trailing zeros are
    /// padded.
    /// </summary>
    private static Block2 NumberCell(double value, int digits, BuildContext style)
    {
        return TextCell(Math.Round(value, digits).ToString(), style);
    }

    /// <summary>
    /// Maps true to the first decoded word and false to the second.
    /// </summary>
    private static string FlagText(bool value)
    {
        return value ? StringDecoder.GetString(994830435) : StringDecoder.GetString(994830444);
    }

    /// <summary>
    /// Builds a label cell from decoded text in textStyle followed by a decoded unit in
    /// symbolStyle, joined in one CompositeDocumentStep.
    /// </summary>
    private static Block2 LabelWithUnit(int labelId, int unitId, BuildContext textStyle, BuildContext symbolStyle)
    {
        return new CompositeDocumentStep(true, new Block2[]
        {
            TextCell(StringDecoder.GetString(labelId), textStyle),
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(unitId)) }), symbolStyle, false, true)
        });
    }

    /// <summary>
    /// Adds the grid as one table with black single-line borders and vertically centred cells. In
    /// every call here, colors comes from CreateCellColors(cells), so the two grids always match in
    /// size.
    /// </summary>
    private static void AddTable(ReportBuilder report, Block2[,] cells, Color[,] colors)
    {
        report.AddBlock(new TableGridWriter(cells, colors, null, 1, false, Color.Black, null, LineStyle.Single, 0.5, 0d, false, CellVerticalAlignment.Center, false, 0.5, 0.5));
    }
}
