/*
 * PremiumResult holds the inputs and intermediate factors behind a computed premium amount, next
 * to the name, element, amount and tag kept by its Anchor base. Equality and hashing cover the
 * base state plus every stored input and factor. When BuildItems is asked for any scope other than
 * Scope2.Default, it writes a colored breakdown straight into the ReportBuilder. The breakdown
 * shows each input with its factor formula, the term, and the tier rate scaled by 10000. It ends
 * with a summary line that repeats all factors and shows the amount scaled by 10000, then returns
 * an empty list because nothing is left for the caller to place.
 */
using System;
using System.Collections.Generic;
using PrilaFens;

internal sealed class PremiumResult : Anchor, IEquatable<PremiumResult>
{
    /// <summary>
    /// The five categorized inputs below appear in the report only through their ToString output,
    /// each printed in plain style after its label.
    /// </summary>
    private ChoiceValue choice;

    private TierValue tier;

    private PaymentModeValue paymentMode;

    private RiskValue risk;

    private AgeValue age;

    /// <summary>
    /// Stored as given; the report rounds it to one decimal only when displaying it, so equality
    /// still uses the unrounded value.
    /// </summary>
    private double term;

    private double choiceFactor;

    /// <summary>
    /// Kept unscaled here; every place the report shows it multiplies by 10000 first.
    /// </summary>
    private double tierRate;

    private double modeRiskFactor;

    private double ageFactor;

    /// <summary>
    /// Stored already rounded to three decimals by the full constructor, so the rounded value is
    /// the one that is displayed, compared and hashed.
    /// </summary>
    private double termFactor;

    /// <summary>
    /// Leaves every input and factor field at its default value, so a result built this way shows
    /// defaults if rendered with a non-default scope.
    /// </summary>
    public PremiumResult(string name, LoadCaseElement element, double amount, object tag) : base(name, element, amount, tag)
    {
    }

    /// <summary>
    /// Chains to the short constructor so the base receives name, element, amount and tag before
    /// the extra fields are set.
    /// </summary>
    public PremiumResult(string name, LoadCaseElement element, double amount, object tag, ChoiceValue choice, TierValue tier, PaymentModeValue paymentMode, RiskValue risk, AgeValue age, double term, double choiceFactor, double tierRate, double modeRiskFactor, double ageFactor, double termFactor) : this(name, element, amount, tag)
    {
        this.choice = choice;
        this.tier = tier;
        this.paymentMode = paymentMode;
        this.risk = risk;
        this.age = age;
        this.term = term;
        this.choiceFactor = choiceFactor;
        this.tierRate = tierRate;
        this.modeRiskFactor = modeRiskFactor;
        this.ageFactor = ageFactor;
        // For example 1.23456 becomes 1.235. Two results whose termFactor differs only after the
        // third decimal therefore compare equal.
        this.termFactor = Math.Round(termFactor, 3);
    }

    public override bool Equals(object other)
    {
        // The as-cast yields null for any other type, and the typed overload returns false on
        // null.
        return Equals(other as PremiumResult);
    }

    public bool Equals(PremiumResult other)
    {
        // Doubles are compared with ==, so the factors must match exactly, apart from the
        // termFactor rounding done at construction.
        return other != null && base.Equals(other) && EqualityComparer<ChoiceValue>.Default.Equals(choice, other.choice) && EqualityComparer<TierValue>.Default.Equals(tier, other.tier) && EqualityComparer<PaymentModeValue>.Default.Equals(paymentMode, other.paymentMode) && EqualityComparer<RiskValue>.Default.Equals(risk, other.risk) && EqualityComparer<AgeValue>.Default.Equals(age, other.age) && term == other.term && choiceFactor == other.choiceFactor && tierRate == other.tierRate && modeRiskFactor == other.modeRiskFactor && ageFactor == other.ageFactor && termFactor == other.termFactor;
    }

    public override int GetHashCode()
    {
        // Mixes the base hash and the same fields that Equals checks, in the same order, through
        // repeated multiply-and-add. Objects that are equal under Equals therefore produce the
        // same hash.
        return (((((((((((-969833312 + base.GetHashCode()) * -1521134295 + EqualityComparer<ChoiceValue>.Default.GetHashCode(choice)) * -1521134295 + EqualityComparer<TierValue>.Default.GetHashCode(tier)) * -1521134295 + EqualityComparer<PaymentModeValue>.Default.GetHashCode(paymentMode)) * -1521134295 + EqualityComparer<RiskValue>.Default.GetHashCode(risk)) * -1521134295 + EqualityComparer<AgeValue>.Default.GetHashCode(age)) * -1521134295 + term.GetHashCode()) * -1521134295 + choiceFactor.GetHashCode()) * -1521134295 + tierRate.GetHashCode()) * -1521134295 + modeRiskFactor.GetHashCode()) * -1521134295 + ageFactor.GetHashCode()) * -1521134295 + termFactor.GetHashCode();
    }

    internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool newPage, Scope2 scope)
    {
        // The default scope adds none of the breakdown below and hands the whole call to the base
        // implementation.
        if (scope == Scope2.Default)
        {
            return base.BuildItems(builder, context, newPage, scope);
        }
        // All five contexts are cloned with the same font size, flag and right alignment; only the
        // colors set below tell them apart, and plainStyle keeps the context's own color.
        BuildContext plainStyle = context.CloneWith(context.GetFontSize(), true, Aspose.Words.ParagraphAlignment.Right);
        BuildContext labelStyle = context.CloneWith(context.GetFontSize(), true, Aspose.Words.ParagraphAlignment.Right);
        BuildContext resultStyle = context.CloneWith(context.GetFontSize(), true, Aspose.Words.ParagraphAlignment.Right);
        BuildContext formulaStyle = context.CloneWith(context.GetFontSize(), true, Aspose.Words.ParagraphAlignment.Right);
        BuildContext summaryStyle = context.CloneWith(context.GetFontSize(), true, Aspose.Words.ParagraphAlignment.Right);
        resultStyle.SetColor(System.Drawing.Color.Red);
        labelStyle.SetColor(System.Drawing.Color.Blue);
        formulaStyle.SetColor(System.Drawing.Color.Green);
        summaryStyle.SetColor(System.Drawing.Color.OrangeRed);
        // Only this first line passes newPage through, so any page break happens once, before the
        // whole breakdown.
        builder.AddText(StringDecoder.GetString(994833723), formulaStyle, newPage, false, 0);
        builder.AddText(StringDecoder.GetString(994832502), formulaStyle, false, false, 0);
        // The image is loaded from an embedded resource. It is then added left-aligned with square
        // wrapping and 80 as its size argument, between two formula-style lines.
        System.Drawing.Bitmap image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994833872));
        builder.AddText(StringDecoder.GetString(994832502), formulaStyle, true, false, 0);
        builder.AddImage(image, 80d, Aspose.Words.ParagraphAlignment.Left, true, false, Aspose.Words.Drawing.WrapType.Square);
        // Empty text lines act as spacers between sections; the same call recurs before each
        // following block.
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        builder.AddText(StringDecoder.GetString(994833802), labelStyle, false, false, 0);
        builder.AddText(choice.ToString(), plainStyle, true, false, 0);
        // Each section follows one shape: a label paragraph, then a heading block that joins a
        // formula symbol, a text piece and the numeric factor.
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994833831), labelStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new CompositeFormula(StringDecoder.GetString(994831513), StringDecoder.GetString(994831644), (string)null),
                new TextLabel(StringDecoder.GetString(994831125)),
                new LengthLabel(choiceFactor)
            }), formulaStyle, false, false)
        }));
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        builder.AddText(StringDecoder.GetString(994833500), labelStyle, false, false, 0);
        builder.AddText(paymentMode.ToString(), plainStyle, true, false, 0);
        builder.AddText(StringDecoder.GetString(994833533), labelStyle, false, false, 0);
        builder.AddText(risk.ToString(), plainStyle, true, false, 0);
        // Payment mode and risk are printed one after the other but share a single factor,
        // modeRiskFactor, in this block.
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994833426), labelStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new CompositeFormula(StringDecoder.GetString(994833601), StringDecoder.GetString(994833625), (string)null),
                new TextLabel(StringDecoder.GetString(994832226)),
                new LengthLabel(modeRiskFactor)
            }), formulaStyle, false, false)
        }));
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        builder.AddText(StringDecoder.GetString(994833617), labelStyle, false, false, 0);
        builder.AddText(age.ToString(), plainStyle, true, false, 0);
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994833542), labelStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new CompositeFormula(StringDecoder.GetString(994833601), StringDecoder.GetString(994833587), (string)null),
                new TextLabel(StringDecoder.GetString(994832226)),
                new LengthLabel(ageFactor)
            }), formulaStyle, false, false)
        }));
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        // Unlike the other sections, this one prints the value first and the text after it. The
        // term is rounded to one decimal here, so 12.345 is shown as 12.3.
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994834251), labelStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new LengthLabel(Math.Round(term, 1)),
                new TextLabel(StringDecoder.GetString(994834258))
            }), formulaStyle, false, false)
        }));
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994834282), labelStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new CompositeFormula(StringDecoder.GetString(994833601), StringDecoder.GetString(994831644), (string)null),
                new TextLabel(StringDecoder.GetString(994832226)),
                new LengthLabel(termFactor)
            }), formulaStyle, false, false)
        }));
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        builder.AddText(StringDecoder.GetString(994834183), labelStyle, false, false, 0);
        builder.AddText(tier.ToString(), plainStyle, true, false, 0);
        // The tier rate is shown multiplied by 10000, so 0.0025 appears as 25, followed by a text
        // piece and a further formula.
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994834216), labelStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994831644), (string)null),
                new TextLabel(StringDecoder.GetString(994832226)),
                new LengthLabel(tierRate * 10000d),
                new TextLabel(StringDecoder.GetString(994832658)),
                new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
            }), formulaStyle, false, false)
        }));
        // Two spacer lines set the summary apart from the individual sections.
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        builder.AddText(string.Empty, plainStyle, true, true, 0);
        // The summary first lists the five factor symbols in the same order as the sections above.
        // It then lists their values in that order, and finally GetAmount() scaled by 10000. The
        // label uses resultStyle (red), while the formula uses summaryStyle (orange-red).
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994834389), resultStyle, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994834310), (string)null),
                new TextLabel(StringDecoder.GetString(994832226)),
                new CompositeFormula(StringDecoder.GetString(994831513), StringDecoder.GetString(994831644), (string)null),
                new TextLabel(StringDecoder.GetString(994834334)),
                new CompositeFormula(StringDecoder.GetString(994833601), StringDecoder.GetString(994833625), (string)null),
                new TextLabel(StringDecoder.GetString(994834334)),
                new CompositeFormula(StringDecoder.GetString(994833601), StringDecoder.GetString(994833587), (string)null),
                new TextLabel(StringDecoder.GetString(994834334)),
                new CompositeFormula(StringDecoder.GetString(994833601), StringDecoder.GetString(994831644), (string)null),
                new TextLabel(StringDecoder.GetString(994834334)),
                new CompositeFormula(StringDecoder.GetString(994834397), StringDecoder.GetString(994831644), (string)null),
                new TextLabel(StringDecoder.GetString(994832885)),
                new LengthLabel(choiceFactor),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(modeRiskFactor),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(ageFactor),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(termFactor),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(tierRate * 10000d),
                new TextLabel(StringDecoder.GetString(994832885)),
                new LengthLabel(GetAmount() * 10000d),
                new TextLabel(StringDecoder.GetString(994832782)),
                new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
            }), summaryStyle, false, false)
        }));
        // Everything has already been written into builder, so the caller receives no child items
        // to place.
        return new List<ChildItem>();
    }
}
