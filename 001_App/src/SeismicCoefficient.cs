/*
 * Works out a seismic coefficient for a structure and writes the calculation, with a chart of the
 * response curve, into a report. The constructor derives a structural period from the height, the
 * structural system, the reduction flag and the analysis period. BuildItems then adds to the
 * ReportBuilder a heading, a spectrum image from DrawSpectrum, an input table, and a second table
 * with each intermediate step. It recomputes the period from the stored fields and fills the soil,
 * spectrum, amplification, correction, product and coefficient fields, so those fields only hold
 * meaningful values after BuildItems has run.
 */
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PrilaFens;

/// <summary>
/// A report item that keeps its inputs immutable after construction and compares by value. Equality
/// covers every input except the curve.
/// </summary>
internal sealed class SeismicCoefficient : NamedItem, IEquatable<SeismicCoefficient>
{
    /// <summary>
    /// Sampled response curve whose rows are read as [period, value] pairs. It is used only by
    /// DrawSpectrum and plays no part in equality or the coefficient.
    /// </summary>
    CurveData curve;
    double importanceFactor;
    double acceleration;
    double height;
    ChoiceValue soil;
    ItemSlot spectrum;
    BucketItem structuralSystem;
    bool applyReduction;
    double analysisPeriod;
    Coordinate2 settings;
    /// <summary>
    /// Structural period. The constructor sets it first, and each BuildItems call recomputes it
    /// from height and the other inputs before using it.
    /// </summary>
    double period;
    /// <summary>
    /// This field and the ones after it are left at zero by the constructor and written only by
    /// BuildItems, as its calculation proceeds.
    /// </summary>
    double soilFactor;
    double periodB;
    double periodC;
    double plateau;
    double startValue;
    double amplification;
    double correction;
    double product;
    double coefficient;

    /// <summary>
    /// The period is computed here so DrawSpectrum can mark it before BuildItems recomputes the
    /// same value. Worked example: height 1500 gives 15, so a system on the last branch gets 0.05 ×
    /// 15^0.75 ≈ 0.05 × 7.62 ≈ 0.381.
    /// </summary>
    public SeismicCoefficient(string name, CurveData curve, double importanceFactor, double acceleration, double height, ChoiceValue soil, ItemSlot spectrum, BucketItem structuralSystem, bool applyReduction, double analysisPeriod, Coordinate2 settings)
    {
        GetNames().Add(name);
        this.curve = curve;
        this.importanceFactor = importanceFactor;
        this.acceleration = acceleration;
        // The field keeps the height scaled by 1/100. It is the value shown in the input table and
        // reused when BuildItems recomputes the period.
        this.height = height / 100.0;
        this.soil = soil;
        this.spectrum = spectrum;
        this.structuralSystem = structuralSystem;
        this.applyReduction = applyReduction;
        this.analysisPeriod = analysisPeriod;
        this.settings = settings;
        // Scales the parameter too, so the period formulas below use the same value as the field.
        // Without it, the constructor's period would come from the unscaled height.
        height /= 100;
        // Kind code 3 with subtype 16, 17 or 18 uses exponent 0.9, for example 0.05 × 15^0.9 ≈
        // 0.572. Any other kind-3 subtype uses 0.08 × H^0.75, about 0.61 for H = 15.
        if (structuralSystem.GetKind().GetCode() == 3) {
            if (structuralSystem.GetSubtype() == 16 || structuralSystem.GetSubtype() == 17 || structuralSystem.GetSubtype() == 18) {
                period = 0.05 * Math.Pow(height, 0.9);
            }
            else
            {
                period = 0.08 * Math.Pow(height, 0.75);
            }

            if (applyReduction)
            {
                period = period * 0.8;
            }
            
        }
        else if (structuralSystem.GetSubtype() == 12) {
            period = 0.08 * Math.Pow(height, 0.75);
            if (applyReduction)
            {
                period = period * 0.8;
            }
        } else
        {
            // Every remaining system uses 0.05 × H^0.75, and the reduction flag is ignored here.
            period = 0.05 * Math.Pow(height, 0.75);
        }
        // A larger analysis period is adopted outright only at this anchor position. The period is
        // never lowered to the analysis period.
        if (settings.Anchor == AnchorPosition.IntelNominacion) {
            if (analysisPeriod > period) { period = analysisPeriod; }
        } else
        {
            // Otherwise a larger analysis period may raise the period by at most 25 %. For
            // example, period 0.381 and analysis period 0.6 give min(0.476, 0.6) = 0.476.
            if (analysisPeriod > period) { period = Math.Min(period * 1.25, analysisPeriod); }
        }
        }

    /// <summary>
    /// Any object that is not a SeismicCoefficient becomes null after the cast, so the typed
    /// overload returns false.
    /// </summary>
    public override bool Equals(object obj) => this.Equals(obj as SeismicCoefficient);

    /// <summary>
    /// Compares doubles with exact ==, so values that differ only by rounding are unequal. The
    /// curve and the derived fields are not compared.
    /// </summary>
    public bool Equals(SeismicCoefficient val)
    {
        return ((val != null) && (importanceFactor == val.importanceFactor) && (acceleration == val.acceleration) && (height == val.height)
            && (EqualityComparer<ChoiceValue>.Default.Equals(soil, val.soil))
            && (EqualityComparer<ItemSlot>.Default.Equals(spectrum, val.spectrum))
            && (EqualityComparer<BucketItem>.Default.Equals(structuralSystem, val.structuralSystem))
            && (applyReduction == val.applyReduction) && (analysisPeriod == val.analysisPeriod) && (EqualityComparer<Coordinate2>.Default.Equals(settings, val.settings)));
    }


    /// <summary>
    /// Hashes the same nine inputs that Equals compares, in the same order, so equal objects hash
    /// alike. Under C#'s default unchecked arithmetic, the multiply-and-add chain wraps on overflow
    /// instead of throwing.
    /// </summary>
    public override int GetHashCode() { return ((((((((0x67E5D844 + importanceFactor.GetHashCode()) * -1521134295 + acceleration.GetHashCode()) * -1521134295 + height.GetHashCode()) * -1521134295 + EqualityComparer<ChoiceValue>.Default.GetHashCode(soil)) * -1521134295 + EqualityComparer<ItemSlot>.Default.GetHashCode(spectrum)) * -1521134295 + EqualityComparer<BucketItem>.Default.GetHashCode(structuralSystem)) * -1521134295 + applyReduction.GetHashCode()) * -1521134295 + analysisPeriod.GetHashCode()) * -1521134295 + EqualityComparer<Coordinate2>.Default.GetHashCode(settings); }
    /// <summary>
    /// Always returns an empty label for any scope.
    /// </summary>
    internal override string GetLabel(Scope2 scope) { return string.Empty; }
    /// <summary>
    /// Writes everything straight into the ReportBuilder and returns an empty child list. The order
    /// is heading, chart, input table, spacer paragraph, then the step-by-step table. Each call
    /// resets period and the spectrum fields before using them, so calling it twice does not
    /// compound the 0.8 or 1.25 factors.
    /// </summary>
    internal override List<ChildItem> BuildItems(ReportBuilder val, BuildContext @ref, bool isRodape, Scope2 scope)
    {
        // Makes two bold, right-aligned copies of the incoming context and two centred copies one
        // point smaller. Each gets its own colour so value cells and labels can differ. instru
        // only formats the empty spacer paragraph later.
        BuildContext instru = @ref.CloneWith(@ref.GetFontSize(), true, ParagraphAlignment.Right);
        BuildContext forRed = @ref.CloneWith(@ref.GetFontSize(), true, ParagraphAlignment.Right);
        instru.SetColor(Color.Red);
        forRed.SetColor(Color.Green);
        BuildContext pcd = @ref.CloneWith(@ref.GetFontSize() - 1, @ref.GetBold(), ParagraphAlignment.Center);
        BuildContext pr = @ref.CloneWith(@ref.GetFontSize() - 1, @ref.GetBold(), ParagraphAlignment.Center);
        pr.SetColor(Color.Red);

        // The chart uses the period from the constructor. That equals the value BuildItems
        // recomputes below, because both derive it from the same stored fields.
        val.AddText(StringDecoder.GetString(994830593), forRed, true, false, 0);

        System.Drawing.Image imFig = DrawSpectrum(curve, period);
        val.AddImage(imFig, 200, ParagraphAlignment.Center, true, false, WrapType.Inline);

        // The input table has exactly nine rows: a header, then settings, soil, spectrum,
        // structural system, reduction flag, acceleration, height and analysis period. Column 1
        // holds the caption and column 0 the value.
        Block2[,] cells = new Block2[9, 2];
        int numRows = cells.GetLength(0);
        int numCols = cells.GetLength(1);
        Color[,] bgCelulas = new Color[numRows, numCols];
        for (int i = 0; i < numRows; i++ )
        {
            for(int j = 0; j < numCols; j++)
            {
                bgCelulas[i, j] = Color.White;
            }
        }
        // hi advances only in the second assignment of each pair, so both cells of a pair land in
        // the same row. Adding a row means enlarging the array above as well.
        int hi = 0;

        cells[hi, 1] = new ParagraphElement(string.Empty, pcd, !isRodape, true, 0);
        cells[hi++, 0] = new ParagraphElement(StringDecoder.GetString(994830624), pcd, !isRodape, true, 0);

        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830809), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new ParagraphElement(settings.ToString(), pcd, !isRodape, true, 0);
        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830828), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new ParagraphElement(soil.ToString(), pcd, !isRodape, true, 0);
        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830847), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new ParagraphElement(spectrum.ToString(), pcd, !isRodape, true, 0);
        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830730), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new ParagraphElement(structuralSystem.ToString(), pcd, !isRodape, true, 0);
        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830781), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new ParagraphElement(applyReduction ? StringDecoder.GetString(994830435) : StringDecoder.GetString(994830444), pcd, !isRodape, true, 0);

        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830454), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994830361)), new LengthLabel(Math.Round(acceleration, 5)) }), forRed, false, false);

        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830352), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994830541)), new LengthLabel(Math.Round(height, 4)), new TextLabel(StringDecoder.GetString(994830532)) }), forRed, false, false);


        cells[hi, 1] = new ParagraphElement(StringDecoder.GetString(994830559), pcd, !isRodape, true, 0);
        cells[hi++, 0] = new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994830582)), new LengthLabel(Math.Round(analysisPeriod, 5)) }), forRed, false, false);

        // Only the header row is highlighted. All other cells keep the white filled in by the loop
        // above.
        bgCelulas[0, 0] = Color.GreenYellow;
        bgCelulas[0, 1] = Color.GreenYellow;

        val.AddBlock(new TableGridWriter(cells, bgCelulas, null, 1, false, Color.Black, new (int, int, int, int)[]
        {
            (0,0,0,1)
        }
        , LineStyle.Single, 0.5, 0.0, false, CellVerticalAlignment.Center, false, 0.5, 0.5));


        // An empty paragraph that separates the two tables.
        val.AddText(string.Empty, instru, true, false, 0);

        // Each entry pairs a caption (Item1) with its rendered value (Item2). The first pair is
        // the table header, and every later step appends one row in the order computed.
        List<(Block2, Block2)> celulas = new List<(Block2, Block2)>();
        celulas.Add((new ParagraphElement(string.Empty, pcd, false, true, 0), new ParagraphElement(StringDecoder.GetString(994830472), pcd, false, true, 0)));
        


        // Repeats the constructor's branch logic step by step and adds a formula row for each
        // step. With period and height unchanged since construction, the resulting period matches
        // the one the chart marked.
        if (structuralSystem.GetKind().GetCode() == 3)
        {
            if (structuralSystem.GetSubtype() == 16 || structuralSystem.GetSubtype() == 17 || structuralSystem.GetSubtype() == 18)
            {
                period = 0.05 * Math.Pow(height, 0.9);
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994830497), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831216)), new LengthLabel(0.05), new OperatorSymbol(SymbolKind.Multiply), new CompositeFormula(StringDecoder.GetString(994831115), string.Empty, StringDecoder.GetString(994831107)), new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false)));
            }
            else
            {
                period = 0.08 * Math.Pow(height, 0.75);
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831149), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831216)), new LengthLabel(0.08), new OperatorSymbol(SymbolKind.Multiply), new CompositeFormula(StringDecoder.GetString(994831115), string.Empty, StringDecoder.GetString(994831328)), new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false))
                    );
            }

            if (applyReduction)
            {
                period = period * 0.8;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831349), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831252)), new OperatorSymbol(SymbolKind.Multiply), new LengthLabel(0.8), new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false))
                    );
            }

        }
        else if (structuralSystem.GetSubtype() == 12)
        {
            period = 0.08 * Math.Pow(height, 0.75);
            celulas.Add((new ParagraphElement(StringDecoder.GetString(994831278), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831216)), new LengthLabel(0.08), new OperatorSymbol(SymbolKind.Multiply), new CompositeFormula(StringDecoder.GetString(994831115), string.Empty, StringDecoder.GetString(994831328)), new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false))
                    );
            if (applyReduction)
            {
                period = period * 0.8;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831349), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831252)), new OperatorSymbol(SymbolKind.Multiply), new LengthLabel(0.8), new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false))
                    );
            }
        }
        else
        {
            period = 0.05 * Math.Pow(height, 0.75);
            celulas.Add((new ParagraphElement(StringDecoder.GetString(994830871), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831216)), new LengthLabel(0.05), new OperatorSymbol(SymbolKind.Multiply), new CompositeFormula(StringDecoder.GetString(994831115), string.Empty, StringDecoder.GetString(994831328)), new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false))
                    );
        }

        // At this anchor position, a larger analysis period replaces the period without adding a
        // row to the table.
        if (settings.Anchor == AnchorPosition.IntelNominacion)
        {
            if (analysisPeriod > period) { period = analysisPeriod; };
        } else
        {
            // vs keeps the pre-adjustment period, rounded to three places, so the row can show
            // 1.25 × vs next to the analysis period and the chosen minimum.
            if (analysisPeriod > period) {
                double vs = Math.Round(period, 3);
                period = Math.Min(period * 1.25, analysisPeriod);
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831080), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831017)), new LengthLabel(1.25), new OperatorSymbol(SymbolKind.Multiply), new LengthLabel(vs), new TextLabel(StringDecoder.GetString(994831036)), new LengthLabel(analysisPeriod), new TextLabel(StringDecoder.GetString(994831028)), new LengthLabel(Math.Round(period, 3)) }), forRed, false, false))
                    );
            } 
        }

        // Soil kinds not listed in the switch keep the factor 1.
        soilFactor = 1;
        switch (soil.Kind)
        {
            case ChoiceKind.First2:
                soilFactor = 1.4;
                break;
            case ChoiceKind.Second:
                soilFactor = 1.2;
                break;
            case ChoiceKind.Third:
                soilFactor = 1.0;
                break;
            case ChoiceKind.Fourth:
                soilFactor = 0.8;
                break;
        }

        // The behaviour factor is the divisor of the final coefficient. Double division by zero
        // gives infinity or NaN rather than an exception.
        double sq = structuralSystem.GetBehaviourFactor();
        celulas.Add((new ParagraphElement(StringDecoder.GetString(994831695), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831696)), new LengthLabel(sq) }), forRed, false, false))
                    );

        periodB = 0;
        periodC = 0;
        plateau = 0;
        startValue = 0;
        // Sets the two corner periods, the plateau value and the start value. For the first three
        // categories both acceleration branches hold the same numbers, and only Intenso switches
        // from 2.25/1.3 to 1.75/1.1 at acceleration 0.3. Any category not listed leaves all four
        // at zero.
        switch (spectrum.Category)
        {
            case ItemCategory.Simples:
                periodB = 0.1;
                periodC = 0.4;
                if (acceleration < 0.3)
                {
                    plateau = 1.5;
                    startValue = 1.0;
                } else
                {
                    plateau = 1.5;
                    startValue = 1.0;
                }
                break;
            case ItemCategory.Composto:
                periodB = 0.1;
                periodC = 0.5;
                if (acceleration < 0.3)
                {
                    plateau = 1.5;
                    startValue = 1.0;
                }
                else
                {
                    plateau = 1.5;
                    startValue = 1.0;
                }
                break;
            case ItemCategory.Intermediario:
                periodB = 0.15;
                periodC = 0.7;
                if (acceleration < 0.3)
                {
                    plateau = 1.75;
                    startValue = 1.1;
                }
                else
                {
                    plateau = 1.75;
                    startValue = 1.1;
                }
                break;

            case ItemCategory.Intenso:
                periodB = 0.15;
                periodC = 1.0;
                if (acceleration < 0.3)
                {
                    plateau = 2.25;
                    startValue = 1.3;
                }
                else
                {
                    plateau = 1.75;
                    startValue = 1.1;
                }
                break;
        }

        // Shows the four spectrum parameters as one composite cell.
        celulas.Add((new ParagraphElement(StringDecoder.GetString(994831723), pcd, false, true, 0), new CompositeDocumentStep(
            true,
            new Block2[] {
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994828982), string.Empty),
            new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(periodB) }), forRed, true, false),
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994831644), string.Empty),
            new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(periodC) }), forRed, true, false),
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831636)), new LengthLabel(plateau) }), forRed, true, false),
            new HeadingBlock(new CompositeBlock(new NamedObject[] { new CompositeFormula(StringDecoder.GetString(994831663), StringDecoder.GetString(994828982), string.Empty),
            new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(startValue) }), forRed, false, false)
            })));

        amplification = 0;


        // The curve has three pieces: it rises linearly to periodB, stays flat up to periodC, then
        // falls as periodC/period. At period = periodB the rising formula gives startValue +
        // plateau − startValue + 1 = plateau + 1, so the pieces join.
        if (period < periodB)
        {
            // Worked example for an intermediate spectrum: period 0.1, periodB 0.15, plateau 1.75,
            // startValue 1.1 gives 1.1 + 1.65 × (0.1 / 0.15) = 2.2.
            amplification = startValue + ((plateau - startValue + 1) * (period / periodB));

            celulas.Add((new ParagraphElement(StringDecoder.GetString(994831655), pcd, false, true, 0), new HeadingBlock(
                new CompositeBlock(new NamedObject[] { new CompositeFormula(StringDecoder.GetString(994831812), StringDecoder.GetString(994829646), string.Empty),
                new TextLabel(StringDecoder.GetString(994831125)), new CompositeFormula(StringDecoder.GetString(994831663), StringDecoder.GetString(994828982), string.Empty),
                new PrefixedDescriptor(StringDecoder.GetString(994831836)), new TextLabel(StringDecoder.GetString(994831828)), new CompositeFormula(StringDecoder.GetString(994831663), StringDecoder.GetString(994828982), string.Empty),
                new TextLabel(StringDecoder.GetString(994831848)), new OperatorSymbol(SymbolKind.Multiply), new TextLabel(StringDecoder.GetString(994831870)), new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994828982), string.Empty),
                new TextLabel(StringDecoder.GetString(994831856)), new LengthLabel(Math.Round(amplification, 3)) }), forRed, false, false)));
        } else if (period < periodC)
        {
            // With plateau 1.75 this gives 2.75 for any period between periodB and periodC.
            amplification = (plateau + 1);
            celulas.Add((new ParagraphElement(StringDecoder.GetString(994831655), pcd, false, true, 0), new HeadingBlock(
                new CompositeBlock(new NamedObject[] { new CompositeFormula(StringDecoder.GetString(994831812), StringDecoder.GetString(994829646), string.Empty),
                new TextLabel(StringDecoder.GetString(994831125)), new TextLabel(StringDecoder.GetString(994831749)), 
                new LengthLabel(Math.Round(amplification, 3)) }), forRed, false, false)));
        } else
        {
            // Worked example: plateau 1.75, periodC 0.7, period 1.0 gives 2.75 × 0.7 = 1.925. If
            // periodC is zero, the result is zero for a positive period.
            amplification = (plateau + 1) * (periodC / period);
            celulas.Add((new ParagraphElement(StringDecoder.GetString(994831655), pcd, false, true, 0), new HeadingBlock(
                new CompositeBlock(new NamedObject[] { new CompositeFormula(StringDecoder.GetString(994831812), StringDecoder.GetString(994829646), string.Empty),
                new TextLabel(StringDecoder.GetString(994831770)), new OperatorSymbol(SymbolKind.Multiply), new TextLabel(StringDecoder.GetString(994831786)), 
                new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994831644), string.Empty),
                new PrefixedDescriptor(StringDecoder.GetString(994831778)), new TextLabel(StringDecoder.GetString(994831802)),
                new LengthLabel(Math.Round(amplification, 3)) }), forRed, false, false)));
        }

        // The correction is 1.0 below periodC, grows linearly up to period 4, and is constant from
        // 4 on. The end value is 1.7 when acceleration is at least 0.3 and 1.4 below that.
        correction = 0;
        if (acceleration >= 0.3)
        {
            if (period < periodC)
            {
                correction = 1.0;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831433), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831466)), new LengthLabel(Math.Round(correction, 3)) }), forRed, false, false)));
            } else if (period < 4) {
                // At period = periodC this gives 1.0, and at period 4 it gives 1.7, matching the
                // branches on either side.
                correction = (0.7 * (period - periodC) / (4-periodC)) + 1.0;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831433), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831487)), new OperatorSymbol(SymbolKind.Multiply), new TextLabel(StringDecoder.GetString(994831373)),
                    new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994831644), string.Empty),
                    new PrefixedDescriptor(StringDecoder.GetString(994831367)), 
                    new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994831644), string.Empty),
                    new TextLabel(StringDecoder.GetString(994831381)), new LengthLabel(Math.Round(correction, 3)) }), forRed, false, false)));

            } else
            {
                correction = 1.7;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831433), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831466)), new LengthLabel(Math.Round(correction, 3)) }), forRed, false, false)));
            }

        } else
        {
            if (period < periodC)
            {
                correction = 1.0;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831433), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831466)), new LengthLabel(Math.Round(correction, 3)) }), forRed, false, false)));
            }
            else if (period < 4)
            {
                // Worked example: periodC 0.7, period 1.0 gives 0.4 × 0.3 / 3.3 + 1 ≈ 1.036.
                correction = (0.4 * (period - periodC) / (4 - periodC)) + 1.0;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831433), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831402)), new OperatorSymbol(SymbolKind.Multiply), new TextLabel(StringDecoder.GetString(994831373)),
                    new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994831644), string.Empty),
                    new PrefixedDescriptor(StringDecoder.GetString(994831367)),
                    new CompositeFormula(StringDecoder.GetString(994831620), StringDecoder.GetString(994831644), string.Empty),
                    new TextLabel(StringDecoder.GetString(994831381)), new LengthLabel(Math.Round(correction, 3)) }), forRed, false, false)));
            }
            else
            {
                correction = 1.4;
                celulas.Add((new ParagraphElement(StringDecoder.GetString(994831433), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831466)), new LengthLabel(Math.Round(correction, 3)) }), forRed, false, false)));
            }
        }

        // Continuing the example, 1.925 × 1.036 ≈ 1.995.
        product = amplification * correction;
        celulas.Add((new ParagraphElement(StringDecoder.GetString(994831416), pcd, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831583)),
                    new CompositeFormula(StringDecoder.GetString(994831812), StringDecoder.GetString(994829646), string.Empty),
                    new OperatorSymbol(SymbolKind.Multiply), 
                    new TextLabel(StringDecoder.GetString(994831569)),
                    new LengthLabel(Math.Round(product, 3)) }), forRed, false, false)));


        // Worked example: acceleration 0.2, product 1.995, soil factor 1.2 and behaviour factor 4
        // give 0.2 × 1.995 × 1.2 / 4 ≈ 0.1197. The stored coefficient excludes the importance
        // factor.
        coefficient = acceleration * product * soilFactor / sq;
        celulas.Add((new ParagraphElement(StringDecoder.GetString(994831595), pr, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831500)),
                    new CombinedPath(new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994831489)), new OperatorSymbol(SymbolKind.Multiply),
                    new TextLabel(StringDecoder.GetString(994831812)), new OperatorSymbol(SymbolKind.Multiply), new TextLabel(StringDecoder.GetString(994831513)) }), 
                    new TextLabel(StringDecoder.GetString(994831505))),
                    new TextLabel(StringDecoder.GetString(994831125)), new LengthLabel(Math.Round(coefficient, 5)) }), forRed, false, false)));

        // The importance row appears only when the factor is not exactly 1.0. It shows the
        // unrounded coefficient and the product rounded to three places, and the coefficient field
        // is not scaled.
        if (importanceFactor != 1.0)
        {
            celulas.Add((new ParagraphElement(StringDecoder.GetString(994831529), pr, false, true, 0), new HeadingBlock(
                    new CompositeBlock(new NamedObject[] { new TextLabel(StringDecoder.GetString(994832218)),
                    new OperatorSymbol(SymbolKind.Multiply), new TextLabel(StringDecoder.GetString(994832233)),
                    new LengthLabel(coefficient),
                    new OperatorSymbol(SymbolKind.Multiply), new LengthLabel(importanceFactor), 
                    new TextLabel(StringDecoder.GetString(994832226)), new LengthLabel(Math.Round(importanceFactor * coefficient, 3)) }), forRed, false, false)));
        }


        // The step table is sized from the list, so its row count varies with the optional
        // reduction, analysis-period and importance rows.
        cells = new Block2[celulas.Count, 2];
        numRows = cells.GetLength(0);
        numCols = cells.GetLength(1);
        bgCelulas = new Color[numRows, numCols];
        for (int i = 0; i < numRows; i++)
        {
            for (int j = 0; j < numCols; j++)
            {
                bgCelulas[i, j] = Color.White;
            }
        }

        // Swaps each pair so values go in column 0 and captions in column 1, the same layout as
        // the input table.
        for (int i = 0; i < numRows; i++)
        {
            cells[i, 0] = celulas[i].Item2;
            cells[i, 1] = celulas[i].Item1;
        }

        bgCelulas[0, 0] = Color.Orange;
        bgCelulas[0, 1] = Color.Orange;

        val.AddBlock(new TableGridWriter(cells, bgCelulas, null, 1, false, Color.Black, new (int, int, int, int)[]
        {
            (0,0,0,1)
        }
       , LineStyle.Single, 0.5, 0.0, false, CellVerticalAlignment.Center, false, 0.5, 0.5));


        // The report content has already been added to val, so no child items are returned.
        return new List<ChildItem>();
    }

    
    /// <summary>
    /// Renders the curve offscreen as a 1500 × 750 bitmap with a 0.5-step grid. The curve row
    /// nearest targetPeriod is highlighted with red guide lines, labels and a dot. The Eyeshot
    /// model is disposed before returning, and the caller receives only the bitmap.
    /// </summary>
    private System.Drawing.Image DrawSpectrum(CurveData curveData, double targetPeriod)
    {
        double markedPeriod = targetPeriod;
        Model model = new Model();
        model.InitializeViewports();
        model.Viewports[0].Grids.Add(new devDept.Eyeshot.Grid());
        int width = 1500;
        int height = 750;
        model.Size = new Size(width, height);
        model.CreateControl();
        model.GetGrid().Visible = false;

        // An empty curve makes Max throw InvalidOperationException. Each row must have at least
        // two entries.
        double maxX = curveData.GetRows().Select(row => row[0]).Max();
        double maxY = curveData.GetRows().Select(row => row[1]).Max();

        // The top of the grid is maxY rounded up, and 0.5 is added when maxY is already a whole
        // number so the curve never touches the top line. For example, 2.3 gives 3, while 3.0
        // gives 3.5.
        double upperHeightPermited = Math.Ceiling(maxY);

        double bounds = Math.Ceiling(maxX);

        if (upperHeightPermited == maxY) { upperHeightPermited += 0.5; }
        double textSize = 0.1;
        {
            // do-while draws at least the line at x = 0 even if the bounds are below zero. Lines
            // run every 0.5 up to and including the rounded-up maximum period.
            double xValue = 0;
            do
            {
                var verticalLine = new Line(xValue, 0, xValue, upperHeightPermited);
                verticalLine.ColorMethod = colorMethodType.byEntity;
                verticalLine.LineWeight = 1.5f;
                verticalLine.LineWeightMethod = colorMethodType.byEntity;
                model.Entities.Add(verticalLine);
                // Multiples of 0.5 are exact in binary, so every grid line gets a label. With a
                // step such as 0.1, accumulated rounding could make this test fail and drop
                // labels.
                if (Math.Round(xValue, 2) == xValue)
                {
                    var label = new Text(xValue, -textSize, 0, xValue.ToString(), textSize, Text.alignmentType.BaselineCenter);
                    label.ColorMethod = colorMethodType.byEntity;
                    label.LineWeight = 1;
                    label.LineWeightMethod = colorMethodType.byEntity;
                    model.Entities.Add(label);
                }
                xValue += .5;
            }
            while (xValue <= bounds);
        }
        {
            // Horizontal lines span from 0 to the rounded-up maximum period at every 0.5 up to the
            // chart top.
            double yValue = 0;
            do
            {
                var horizontalLine = new Line(0, yValue, bounds, yValue);
                horizontalLine.ColorMethod = colorMethodType.byEntity;
                horizontalLine.LineWeight = 1.5f;
                horizontalLine.LineWeightMethod = colorMethodType.byEntity;
                if (Math.Round(yValue, 2) == yValue)
                {
                    var label = new Text(-textSize, yValue, 0, yValue.ToString(), textSize, Text.alignmentType.MiddleRight);
                    label.ColorMethod = colorMethodType.byEntity;
                    label.LineWeight = 1;
                    label.LineWeightMethod = colorMethodType.byEntity;
                    model.Entities.Add(label);
                }
                model.Entities.Add(horizontalLine);
                yValue += .5;
            }
            while (yValue <= upperHeightPermited);
        }

        // Uses the sampled row nearest the target rather than interpolating. OrderBy is stable, so
        // on a tie the earlier row wins.
        double[] closest = curveData.GetRows().Select(row => (row, distance: Math.Abs(row[0] - markedPeriod))).OrderBy(item => item.distance).First().row;

        // The guide lines and highlight labels sit at z = 1, and the dot is moved to z = 2. The
        // Top orthographic view below flattens depth, so z only layers them above the grid at z =
        // 0.
        var periodLine = new Line(closest[0], 0, 1, closest[0], closest[1], 1);
        periodLine.ColorMethod = colorMethodType.byEntity;
        periodLine.Color = Color.FromArgb(200, 255, 0, 0);
        periodLine.LineWeightMethod = colorMethodType.byEntity;
        periodLine.LineWeight = 5;
        periodLine.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(periodLine);

        var valueLine = new Line(0, closest[1], 1, closest[0], closest[1], 1);
        valueLine.ColorMethod = colorMethodType.byEntity;
        valueLine.Color = Color.FromArgb(200, 255, 0, 0);
        valueLine.LineWeightMethod = colorMethodType.byEntity;
        valueLine.LineWeight = 5;
        valueLine.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(valueLine);

        var valueText = new Text(-textSize * 3, closest[1], 1, Math.Round(closest[1], 2).ToString(), textSize * 1.3, Text.alignmentType.MiddleRight);
        valueText.ColorMethod = colorMethodType.byEntity;
        valueText.Color = Color.FromArgb(255, 0, 0);
        valueText.LineWeight = 1.5f;
        valueText.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(valueText);

        var periodText = new Text(closest[0], -textSize * 2.5, 0, Math.Round(closest[0], 2).ToString(), textSize * 1.3, Text.alignmentType.BaselineCenter);
        periodText.ColorMethod = colorMethodType.byEntity;
        periodText.Color = Color.FromArgb(255, 0, 0);
        periodText.LineWeight = 1.5f;
        periodText.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(periodText);

        // A small filled circle of radius 0.03 in chart units marks the chosen point on the curve.
        var marker = devDept.Eyeshot.Entities.Region.CreateCircle(closest[0], closest[1], 0.03);
        marker.Translate(0, 0, 2);
        marker.ColorMethod = colorMethodType.byEntity;
        marker.Color = Color.FromArgb(255, 0, 0);
        marker.LineWeight = 0.2f;
        marker.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(marker);

        // The axis titles sit at the far end of the x-axis and at the top of the y-axis, offset by
        // multiples of the label size.
        var xAxisTitle = new Text(bounds, -textSize * 2.5, 0, StringDecoder.GetString(994832244), textSize * 1.3, Text.alignmentType.BaselineCenter);
        xAxisTitle.ColorMethod = colorMethodType.byEntity;
        xAxisTitle.Color = Color.FromArgb(0, 0, 255);
        xAxisTitle.LineWeight = 1.5f;
        xAxisTitle.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(xAxisTitle);

        var yAxisTitle = new Text(-textSize * 3, upperHeightPermited, 0, StringDecoder.GetString(994832138), textSize * 1.3, Text.alignmentType.MiddleRight);
        yAxisTitle.ColorMethod = colorMethodType.byEntity;
        yAxisTitle.Color = Color.FromArgb(0, 0, 255);
        yAxisTitle.LineWeight = 1.5f;
        yAxisTitle.LineWeightMethod = colorMethodType.byEntity;
        model.Entities.Add(yAxisTitle);

        // Joins consecutive rows in the order GetRows returns them, so a single-row curve draws no
        // segment.
        double[] previous = null;

        foreach (double[] point in curveData.GetRows())
        {
            if (previous != null)
            {
                var segment = new Line(previous[0], previous[1], point[0], point[1]);
                segment.ColorMethod = colorMethodType.byEntity;
                segment.LineWeight = 7;
                segment.LineWeightMethod = colorMethodType.byEntity;
                model.Entities.Add(segment);
            }
            previous = point;
        }

        // Looks straight down the z-axis in orthographic projection so the 2D chart is
        // undistorted. Bounds are refreshed before rendering.
        model.SetView(viewType.Top);
        model.Camera.ProjectionMode = projectionType.Orthographic;
        model.AdjustNearAndFarPlanes();
        model.ZoomFit(10);
        model.Invalidate();
        model.Entities.UpdateBoundingBox();
        // Renders at the same 1500 × 750 size the model was given, then disposes the model. Only
        // the returned image outlives this call.
        System.Drawing.Image rendered = model.RenderToBitmap(new Size(width, height), false, true);
        model.Dispose();
        return rendered;
    }
}
