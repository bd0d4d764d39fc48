/*
 * Builds a result entry that holds an amount, two factors, an area, a load case and a sorted list
 * of child entries, and writes a colored calculation block into a report. The three constructors
 * chain so that every instance first passes through the base constructor with an amount rounded to
 * six decimals. Equality and hashing cover all stored values, including the child list in its
 * sorted order, so equal instances hash alike. When a non-default scope is given, BuildItems
 * writes one line per child and a summary line straight into the builder instead of returning
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Aspose.Words;
using Aspose.Words.Drawing;
using PrilaFens;

internal sealed class Exposure : Anchor, IEquatable<Exposure>
{
    /// <summary>
    /// Copied from the first child when built from children, otherwise set directly by the full
    /// constructor; left at zero by the basic one.
    /// </summary>
    private double firstFactor;

    private double secondFactor;

    private double area;

    private LoadCaseElement loadCase;

    /// <summary>
    /// Starts as an empty array rather than null, so Equals, GetHashCode and the summation in
    /// BuildItems can use it even when no children were given.
    /// </summary>
    private Exposure[] parts = new Exposure[0];

    /// <summary>
    /// Rounding the amount to six decimals here means every constructor stores it the same way, for
    /// example 0.12345678 becomes 0.123457.
    /// </summary>
    public Exposure(LoadCaseElement element, double amount, object tag) : base(StringDecoder.GetString(994832015), element, Math.Round(amount, 6), tag)
    {
    }

    public Exposure(LoadCaseElement element, double amount, object tag, Exposure[] children) : this(element, amount, tag)
    {
        if (children != null)
        {
            // Sorting by unit name makes the stored order independent of the order children arrive
            // in, so SequenceEqual in Equals compares them pairwise by name order; OrderBy keeps
            // ties in their original order.
            parts = children.OrderBy(child => child.GetUnit().ReadName()).ToArray();
        }

        if (CollectionHelpers.dnc<Exposure>(parts))
        {
            firstFactor = children.First().firstFactor;
            secondFactor = children.First().secondFactor;
        }
    }

    public Exposure(LoadCaseElement element, double amount, object tag, double firstFactor, double secondFactor, double area, LoadCaseElement loadCase) : this(element, amount, tag)
    {
        this.firstFactor = firstFactor;
        this.secondFactor = secondFactor;
        // Area gets the same six-decimal rounding as the amount, so equality compares values on
        // the same precision.
        this.area = Math.Round(area, 6);
        this.loadCase = loadCase;
    }

    public override bool Equals(object other)
    {
        return Equals(other as Exposure);
    }

    public bool Equals(Exposure other)
    {
        // The load case must be the very same object in both, or null in both; an equal but
        // separate load case makes the two entries unequal.
        if (other != null && base.Equals(other) && firstFactor == other.firstFactor && secondFactor == other.secondFactor && area == other.area && ((loadCase == null && other.loadCase == null) || ReferenceEquals(loadCase, other.loadCase)))
        {
            return parts.Length == other.parts.Length && parts.SequenceEqual(other.parts);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Mixes in every field Equals compares, in a fixed order, so two equal entries always
        // produce the same hash.
        int num = -1485447560;
        num = num * -1521134295 + base.GetHashCode();
        num = num * -1521134295 + firstFactor.GetHashCode();
        num = num * -1521134295 + secondFactor.GetHashCode();
        num = num * -1521134295 + area.GetHashCode();
        // A null load case is skipped rather than hashed, which matches Equals treating two nulls
        // as equal.
        if (loadCase != null)
        {
            num = num * -1521134295 + loadCase.GetHashCode();
        }

        Exposure[] array = parts;
        foreach (Exposure part in array)
        {
            num = num * -1521134295 + part.GetHashCode();
        }

        return num;
    }

    internal override List<ChildItem> BuildItems(ReportBuilder builder, BuildContext context, bool flag, Scope2 scope)
    {
        // With the default scope the base class renders the entry and none of the custom blocks
        // below are written.
        if (scope == default(Scope2))
        {
            return base.BuildItems(builder, context, flag, scope);
        }

        BuildContext plain = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
        BuildContext formula;
        BuildContext label = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
        BuildContext title = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
        formula = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
        BuildContext result = context.CloneWith(context.GetFontSize(), true, ParagraphAlignment.Right);
        title.SetColor(Color.Red);
        label.SetColor(Color.Blue);
        formula.SetColor(Color.Green);
        result.SetColor(Color.OrangeRed);
        builder.AddText(StringDecoder.GetString(994832040), formula, flag, false, 0);
        Bitmap picture = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994832727));
        builder.AddImage(picture, 60.0, ParagraphAlignment.Left, true, false, WrapType.Square);
        // One block is written per child, showing its area times 10000 rounded to a whole number,
        // e.g. an area of 0.0125 shows as 125, next to its load case name.
        if (parts != null)
        {
            Exposure[] array = parts;
            foreach (Exposure part in array)
            {
                builder.AddText(string.Empty, plain, true, true, 0);
                builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
                {
                    new ParagraphElement(StringDecoder.GetString(994832655), label, false, true, 0),
                    new HeadingBlock(new CompositeBlock(new NamedObject[]
                    {
                        new LengthLabel(Math.Round(part.area * 10000.0, 0)),
                        new TextLabel(StringDecoder.GetString(994832658)),
                        new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160)),
                        new TextLabel(StringDecoder.GetString(994832679)),
                        new TextLabel(part.loadCase.ReadName()),
                        new TextLabel(StringDecoder.GetString(994832696))
                    }), formula, false, false)
                }));
            }
        }

        // Two empty right-aligned paragraphs separate the per-child lines from the summary block.
        builder.AddText(string.Empty, plain, true, true, 0);
        builder.AddText(string.Empty, plain, true, true, 0);
        // The summary repeats the literal 0.6 twice and shows both factors, the children's total
        // area times 10000 rounded to two decimals (areas 0.01 and 0.0025 give 125), and this
        // entry's amount scaled the same way.
        builder.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994832688), title, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new LengthLabel(0.6),
                new TextLabel(StringDecoder.GetString(994832869)),
                new TextLabel(StringDecoder.GetString(994831489)),
                new TextLabel(StringDecoder.GetString(994832869)),
                new TextLabel(StringDecoder.GetString(994831513)),
                new TextLabel(StringDecoder.GetString(994832869)),
                new TextLabel(StringDecoder.GetString(994832893)),
                new TextLabel(StringDecoder.GetString(994832885)),
                new LengthLabel(0.6),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(firstFactor),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(secondFactor),
                new TextLabel(StringDecoder.GetString(994832869)),
                new LengthLabel(Math.Round(parts.Select((Exposure part) => part.area).Sum() * 10000.0, 2)),
                new TextLabel(StringDecoder.GetString(994832885)),
                new LengthLabel(Math.Round(GetAmount() * 10000.0, 2)),
                new TextLabel(StringDecoder.GetString(994832782)),
                new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160))
            }), result, false, false)
        }));
        // All content has already been added to the builder, so an empty list is returned.
        return new List<ChildItem>();
    }
}
