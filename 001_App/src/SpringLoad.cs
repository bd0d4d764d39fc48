/*
 * Stores a list of points, each with X, Y and a Cb value, on top of the inherited base values and
 * renders them as a detailed report section. In the summary scope, rendering defers to the base
 * class. Otherwise it writes a heading, an embedded image, a pair of blocks for each point, and a
 * closing block with the inherited amount. Equality and hashing walk the list in order, so the
 * same points in a different order make a different load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Drawing;
using PrilaFens;

internal sealed class SpringLoad : Anchor, IEquatable<SpringLoad>
{
    #region __.__SpringLoad_Properties

    internal List<(double X, double Y, double Cb)> points = new List<(double X, double Y, double Cb)>();

    #endregion SpringLoad_Properties
    public SpringLoad(LoadCaseElement e_, double deg_, object span_, List<(double X, double Y, double Cb)> all_Cb) : base(StringDecoder.GetString(994833392), e_, deg_, span_)
    {
        // Keeps the caller's list object itself in place of the empty initial list, so later
        // changes to that list show here. A null argument makes full rendering, Equals and
        // GetHashCode throw.
        points = all_Cb;
    }

    #region __.__SpringLoad_Methods

    internal override List<ChildItem> BuildItems(ReportBuilder _, BuildContext style, bool addnewline, Scope2 scope)
    {
        if (scope == Scope2.Summary)
        {
            return base.BuildItems(_, style, addnewline, scope);
        }
        // ---< Output Style >---
        var values = style.CloneWith(style.GetFontSize(), true, ParagraphAlignment.Right);
        var values_blue = style.CloneWith(style.GetFontSize(), true, ParagraphAlignment.Right);
        var values_red = style.CloneWith(style.GetFontSize(), true, ParagraphAlignment.Right);
        var values_green = style.CloneWith(style.GetFontSize(), true, ParagraphAlignment.Right);
        var values_orange = style.CloneWith(style.GetFontSize(), true, ParagraphAlignment.Right);

        values_red.SetColor(System.Drawing.Color.Red);
        values_blue.SetColor(System.Drawing.Color.Blue);
        values_green.SetColor(System.Drawing.Color.Green);
        values_orange.SetColor(System.Drawing.Color.OrangeRed);

        // ---< Output >---
        _.AddText(StringDecoder.GetString(994833325), values_green, addnewline, false, 0);
        _.AddText(StringDecoder.GetString(994832502), values_green, false, false, 0);
        // The bitmap comes from an embedded resource and is placed left-aligned with square
        // wrapping between two green text runs.
        Bitmap img = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994832984));
        _.AddText(StringDecoder.GetString(994832502), values_green, true, false, 0);
        _.AddImage(img, 60, ParagraphAlignment.Left, true, false, WrapType.Square);
        // Each point produces two blocks separated by empty lines. The first shows Y scaled by
        // 10000 and rounded to five decimals, so 0.00012345678 becomes 1.23457. The second shows
        // Cb rounded to five decimals without scaling.
        foreach ((double X, double Y, double Cb) v in points)
        {
            _.AddText(string.Empty, values, true, true, 0);
            _.AddBlock(new CompositeDocumentStep(true, new Block2[]
            {
                new ParagraphElement(StringDecoder.GetString(994832908), values_blue, false, true, 0),
                new HeadingBlock(new CompositeBlock(new NamedObject[]
                {
                    new LengthLabel(Math.Round(v.Y*10000,5)),
                    new TextLabel(StringDecoder.GetString(994832658)),
                    new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160)),
                }), values_green, false, false),
            }));
            _.AddText(string.Empty, values, true, true, 0);
            _.AddBlock(new CompositeDocumentStep(true, new Block2[]
            {
                new ParagraphElement(StringDecoder.GetString(994833101), values_blue, false, true, 0),
                new HeadingBlock(new CompositeBlock(new NamedObject[]
                {
                    new LengthLabel(Math.Round(v.Cb,5)),
                }), values_green, false, false),
            }));
            _.AddText(string.Empty, values, true, true, 0);
        }
        // The closing red block shows the inherited amount with the same scaling, trailing label
        // and formula as each point's Y value.
        _.AddText(string.Empty, values, true, true, 0);
        _.AddBlock(new CompositeDocumentStep(true, new Block2[]
        {
            new ParagraphElement(StringDecoder.GetString(994833044), values_red, false, true, 0),
            new HeadingBlock(new CompositeBlock(new NamedObject[]
            {
                new LengthLabel(Math.Round(GetAmount()*10000,5)),
                new TextLabel(StringDecoder.GetString(994832658)),
                new CompositeFormula(StringDecoder.GetString(994832168), string.Empty, StringDecoder.GetString(994832160)),
            }), values_green, false, false),
        }));
        // All output goes straight into the builder, so an empty child list is returned.
        return new List<ChildItem>();
    }
    public override bool Equals(object obj)
    {
        return Equals(obj as SpringLoad);
    }
    public bool Equals(SpringLoad other)
    {
        return other != null &&
               base.Equals((Anchor)other) &&
               points.SequenceEqual(other.points);
    }
    public override int GetHashCode()
    {
        int seed = 1090684659;
        // The base hash and each tuple hash are folded in list order, which matches the
        // order-sensitive Equals.
        seed = seed * -1521134295 + base.GetHashCode();
        foreach (var item in points)
            seed = seed * -1521134295 + item.GetHashCode();
        return seed;
    }
    #endregion SpringLoad_Methods
}
