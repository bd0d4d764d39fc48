/*
 * An Anchor holds a description, a unit element, an amount rounded to four decimals and an untyped
 * tag, and renders itself two ways: as a one-line label or as a three-column table row in a
 * report. BuildItems writes the row straight into the given ReportBuilder and returns no children,
 * so its output comes from that side effect. Equality and hashing both use all four fields.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PrilaFens;

internal class Anchor : NamedItem, IEquatable<Anchor> {

    #region Fields
    private string descriptionValue;
    private LoadCaseElement unitValue;
    private double amountValue;
    private object tagValue;
    #endregion

    #region Properties
    public string Description {
        get { return descriptionValue; }
        set { descriptionValue = value; }
    }

    public Double GetAmount() {
        return amountValue;
    }
    public void SetAmount(Double value) {
        amountValue = value;
    }
    internal LoadCaseElement GetUnit() {
        return unitValue;
    }

    internal void SetUnit(LoadCaseElement value) {
        unitValue = value;
    }


    public object GetTag() {
        return tagValue;
    }

    public void SetTag(object value) {
        tagValue = value;
    }
    #endregion
    #region Constructors
    public Anchor(string description, LoadCaseElement scaleType, double loadAmount, object loadType) {
        this.Description = description;
        this.unitValue = scaleType;
        this.tagValue = loadType;
        // Rounding here keeps stored amounts to four decimals, e.g. 0.123456 becomes 0.1235, so
        // the ×10000 displays below always yield a whole number, here 1235.
        this.SetAmount(Math.Round(loadAmount, 4));
    }
    #endregion

    #region Overrides
    internal override string GetLabel(Scope2 document) {
        // The amount is scaled by 10000 and rounded to an integer, then the unit is wrapped in
        // full-width parentheses and the description appended, e.g. 0.1235 gives
        // "1235（unit）description".
        return (Math.Round(GetAmount() * 10000, 0).ToString() + @"（" + GetUnit().ToString() + @"）" + Description);
    }
    internal override List<ChildItem> BuildItems(ReportBuilder table, BuildContext ctype, bool makeBold, Scope2 document) {

        // The two formats differ only in the second argument; the first is used for the amount and
        // unit cells, the second for the description cell.
        var cParaFormat = ctype.CloneWith(ctype.GetFontSize(), false, ParagraphAlignment.Center);
        var lParaFormat = ctype.CloneWith(ctype.GetFontSize(), true, ParagraphAlignment.Center);


        //build the content




        Block2[,] cells = { { new CompositeDocumentStep(true, new Block2[] { new ParagraphElement(Math.Round(this.GetAmount() * 10000,0).ToString()+@"（".Trim(),cParaFormat, false, false, 0), new HeadingBlock(new CompositeBlock(new NamedObject[] { new TextLabel(@"）"), new CompositeFormula(@"    ", string.Empty, @"    ") }),cParaFormat, false, false) }),
                                                new ParagraphElement(this.GetUnit().ToString(),cParaFormat, false, false, 0),
                                                new ParagraphElement(this.Description,lParaFormat, false, false, 0)}};

        // The colour grid must match the cell array's shape, one entry per cell, and every cell is
        // given a white background.
        var fmGrid = new Color[cells.GetLength(0), cells.GetLength(1)];
        for (int r = 0; r < cells.GetLength(0); r++) for (int c = 0; c < cells.GetLength(1); c++) fmGrid[r, c] = Color.White;




        //set the columns
        var clmInfo = new[] { (true, (Double)30), (true, (Double)30),(true, (Double)40) };


        //create the row
        table.AddBlock(new TableGridWriter(cells, fmGrid, clmInfo, 1, false, Color.Black, null, LineStyle.Single, 0.5, 0d, false, CellVerticalAlignment.Top, false, 0.5, 0.5));



        // The row has already been added to the table, so no child items are returned.
        return new List<ChildItem>();
    }



    #endregion
    #region Boilerplate
    public override bool Equals(object obj) {
        return Equals(obj as Anchor);
    }

    /// <summary>
    /// Amounts are compared exactly, which works because both sides went through the same
    /// four-decimal rounding in the constructor.
    /// </summary>
    public bool Equals(Anchor obj) {
        return obj != null &&
               descriptionValue == obj.descriptionValue &&
               EqualityComparer<LoadCaseElement>.Default.Equals(unitValue, obj.unitValue) &&
               amountValue == obj.amountValue &&
               EqualityComparer<object>.Default.Equals(tagValue, obj.tagValue);
    }

    /// <summary>
    /// The hash uses the same four fields as Equals, so equal anchors always hash alike.
    /// </summary>
    public override int GetHashCode() {
        var hashCode = -999212738;
        hashCode = hashCode + EqualityComparer<string>.Default.GetHashCode(descriptionValue);
        hashCode = hashCode * -1521134295 + EqualityComparer<LoadCaseElement>.Default.GetHashCode(unitValue);
        hashCode = hashCode * -1521134295 + amountValue.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(tagValue);
        return hashCode;
    }
    #endregion
}
