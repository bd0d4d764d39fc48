/*
 * Stores a label, two display flags and two percentages on top of an Anchor built from a load
 * case, an amount and a tag, and renders them into a report. When BuildItems gets a non-default
 * scope, it writes a fixed sequence through the ReportBuilder: colored text, an embedded bitmap,
 * the label, a block for whichever percentage applies, an optional total block, a block for the
 * amount, and a closing line naming the unit. With the default scope it leaves rendering to the
 * base class. Equality and hashing cover the base state plus every field.
 */
using System;
using System.Collections.Generic;
using Aspose.Words.Drawing;
using Aspose.Words;
using System.Drawing;
using PrilaFens;

internal sealed class ResultItem : Anchor, IEquatable<ResultItem>
{
    private string label;

    private bool showValue;

    private bool showTotal;

    private double primaryPercent;

    private double secondaryPercent;

    /// <summary>
    /// A fixed decoded string goes to the base constructor as its first argument, ahead of the load
    /// case, amount and tag. The remaining arguments are stored exactly as given, with no range
    /// checks.
    /// </summary>
    public ResultItem(LoadCaseElement loadCase, double amount, object tag, string label, bool showValue, bool showTotal, double primaryPercent, double secondaryPercent) : base(StringDecoder.GetString(994832770), loadCase, amount, tag)
    {
        this.label = label;
        this.showValue = showValue;
        this.showTotal = showTotal;
        this.primaryPercent = primaryPercent;
        this.secondaryPercent = secondaryPercent;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool GetShowValue()
    {
        return showValue;
    }

    public void SetShowValue(bool value)
    {
        showValue = value;
    }

    public bool GetShowTotal()
    {
        return showTotal;
    }

    public void SetShowTotal(bool value)
    {
        showTotal = value;
    }

    public double GetPrimaryPercent()
    {
        return primaryPercent;
    }

    public void SetPrimaryPercent(double value)
    {
        primaryPercent = value;
    }

    public double GetSecondaryPercent()
    {
        return secondaryPercent;
    }

    public void SetSecondaryPercent(double value)
    {
        secondaryPercent = value;
    }

    internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool bold, Scope2 scope)
    {
        if (scope != default(Scope2))
        {
            // Each context is cloned at the current font size with the same flag and right
            // alignment. Four of them then get their own color below, while plain keeps the color
            // of the source context.
            BuildContext plain = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
            BuildContext blue = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
            BuildContext red = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
            BuildContext green = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
            BuildContext orange = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
            red.SetColor(Color.Red);
            blue.SetColor(Color.Blue);
            green.SetColor(Color.Green);
            orange.SetColor(Color.OrangeRed);
            // Steps are appended to the builder in call order, so moving these calls changes the
            // layout of the output.
            builder.AddText(StringDecoder.GetString(994832811), green, bold, false, 0);
            Bitmap image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994832450));
            builder.AddText(StringDecoder.GetString(994832502), green, true, false, 0);
            // The bitmap is inserted at size 80, aligned left, with square wrapping, so the text
            // that follows flows beside it.
            builder.AddImage(image, 80, ParagraphAlignment.Left, true, false, WrapType.Square);
            builder.AddText(string.Empty, plain, true, true, 0);
            builder.AddText(StringDecoder.GetString(994832388), blue, false, false, 0);
            builder.AddText(label, plain, bold, false, 0);
            // Percentages are shown scaled by 10000, so a primaryPercent of 0.0025 is displayed as
            // 25. gap keeps the scaled value of whichever percentage is used, for the total block
            // further down.
            double gap = primaryPercent * 10000.0;
            // A secondaryPercent of zero or below selects the primary branch. Any positive
            // secondary value is shown instead, and it also replaces gap.
            if (secondaryPercent <= 0.0)
            {
                builder.AddBlock(new CompositeDocumentStep(true, new Block2[2]
                {
                    new ParagraphElement(StringDecoder.GetString(994832429), blue, false, true, 0),
                    new HeadingBlock(new CompositeBlock(new NamedObject[3]
                    {
                        new LengthLabel(primaryPercent * 10000.0),
                        new TextLabel(StringDecoder.GetString(994832658)),
                        new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
                    }), green, false, false)
                }));
            }
            else
            {
                gap = secondaryPercent * 10000.0;
                builder.AddBlock(new CompositeDocumentStep(true, new Block2[2]
                {
                    new ParagraphElement(StringDecoder.GetString(994832540), blue, false, true, 0),
                    new HeadingBlock(new CompositeBlock(new NamedObject[3]
                    {
                        new LengthLabel(secondaryPercent * 10000.0),
                        new TextLabel(StringDecoder.GetString(994832658)),
                        new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
                    }), green, false, false)
                }));
            }

            // The total block lays out ten parts in order: text, 1.5, a multiply sign, gap, text,
            // 500, text, the scaled amount, unit text and a formula. For example, gap 25 and
            // amount 0.004 appear as 1.5 × 25, then 500, then 40.
            if (showTotal)
            {
                builder.AddText(string.Empty, plain, true, true, 0);
                builder.AddBlock(new CompositeDocumentStep(true, new Block2[2]
                {
                    new ParagraphElement(StringDecoder.GetString(994833255), blue, false, true, 0),
                    new HeadingBlock(new CompositeBlock(new NamedObject[10]
                    {
                        new TextLabel(StringDecoder.GetString(994833178)),
                        new LengthLabel(1.5),
                        new OperatorSymbol(SymbolKind.Multiply),
                        new LengthLabel(gap),
                        new TextLabel(StringDecoder.GetString(994833193)),
                        new LengthLabel(500.0),
                        new TextLabel(StringDecoder.GetString(994833187)),
                        new LengthLabel(GetAmount() * 10000.0),
                        new TextLabel(StringDecoder.GetString(994832658)),
                        new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
                    }), green, false, false)
                }));
            }

            // Two empty paragraphs separate the blocks above from the amount block, which is the
            // only one given a red lead-in.
            builder.AddText(string.Empty, plain, true, true, 0);
            builder.AddText(string.Empty, plain, true, true, 0);
            builder.AddBlock(new CompositeDocumentStep(true, new Block2[2]
            {
                new ParagraphElement(StringDecoder.GetString(994833204), red, false, true, 0),
                new HeadingBlock(new CompositeBlock(new NamedObject[3]
                {
                    new LengthLabel(GetAmount() * 10000.0),
                    new TextLabel(StringDecoder.GetString(994832658)),
                    new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
                }), green, false, false)
            }));
            builder.AddText(StringDecoder.GetString(994833407) + GetUnit().GetName() + StringDecoder.GetString(994832696), plain, false, false, 0);
            // An empty list is returned, so this path adds no child items of its own.
            return new List<ChildItem>();
        }

        // For the default scope, the base class's rendering and child items are used unchanged.
        return base.BuildItems(builder, context, bold, scope);
    }

    public override bool Equals(object other)
    {
        // A null or a non-ResultItem object becomes null through the as cast, so the typed
        // overload returns false for it.
        return Equals(other as ResultItem);
    }

    public bool Equals(ResultItem other)
    {
        // The doubles are compared with exact ==, so percentages that differ only by rounding make
        // two items unequal.
        if (other != null && base.Equals(other) && label == other.label && showValue == other.showValue && showTotal == other.showTotal && primaryPercent == other.primaryPercent && secondaryPercent == other.secondaryPercent)
        {
            return GetLabel() == other.GetLabel();
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Each field is folded in, in the same order Equals checks them, by multiplying the
        // running value by a fixed factor and adding the field's hash. Every hashed value is also
        // compared in Equals, so equal items always yield equal hashes.
        return ((((((((((((1284798487 + base.GetHashCode()) * -1521134295) + EqualityComparer<string>.Default.GetHashCode(label)) * -1521134295) + showValue.GetHashCode()) * -1521134295) + showTotal.GetHashCode()) * -1521134295) + primaryPercent.GetHashCode()) * -1521134295) + secondaryPercent.GetHashCode()) * -1521134295) + EqualityComparer<string>.Default.GetHashCode(GetLabel());
    }
}
