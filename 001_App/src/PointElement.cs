/*
 * Holds a described amount tied to a source element and an optional nested item, and writes them
 * into a report as a single text label. Equals and GetHashCode use the label, description, source
 * and amount but not the nested item, so two elements that differ only there compare equal.
 */
using System;
using System.Collections.Generic;

internal class PointElement : NamedItem, IEquatable<PointElement>
{
    #region __.__PointElement_Properties
    protected string Label;
    protected string DescriptionText;
    protected LoadCaseElement Source;
    protected double Amount;
    protected NamedItem Inner;

    internal PointElement(string description, LoadCaseElement source, string label, double amount, NamedItem inner = null)
    {
        DescriptionText = description;
        Source = source;
        // Only the constructor rounds to one decimal; SetAmount stores its value as given, so 0.37
        // becomes 0.4 here but stays 0.37 through the setter.
        Amount = Math.Round(amount, 1);
        Label = label;
        Inner = inner;
    }

    #endregion PointElement_Properties
    #region __.__PointElement_Methods

    internal override string GetLabel(Scope2 scope)
    {
        // The amount is shown times 100 and rounded, so a stored 0.4 prints as 40. The nested
        // item's label is left out in the summary scope or when there is no nested item.
        return Math.Round(Amount*100,0).ToString()
            + StringDecoder.GetString(994830711) + Source.ToString()
            + StringDecoder.GetString(994830717) + DescriptionText
            + (Inner == null || scope == Scope2.Summary ? string.Empty : StringDecoder.GetString(994829768) + Inner.GetLabel(scope))
            ;
    }
    internal override List<ChildItem> BuildItems(ReportBuilder _, BuildContext style, bool addnewline, Scope2 scope)
    {
        // The label is the only output, and no child items are produced.
        _.AddText(GetLabel(scope), style, !addnewline, false, 0);
        return new List<ChildItem>();
    }
    public override bool Equals(object obj)
    {
        return Equals(obj as PointElement);
    }

    public bool Equals(PointElement other)
    {
        return other != null &&
               Label == other.Label &&
               DescriptionText == other.DescriptionText &&
               EqualityComparer<LoadCaseElement>.Default.Equals(Source, other.Source) &&
               Amount == other.Amount;
    }

    public override int GetHashCode()
    {
        // Folds in the same four values that Equals compares; keep both in step when fields
        // change.
        int hashCode = 1085562733 + EqualityComparer<string>.Default.GetHashCode(Label);
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DescriptionText);
        hashCode = hashCode * -1521134295 + EqualityComparer<LoadCaseElement>.Default.GetHashCode(Source);
        hashCode = hashCode * -1521134295 + Amount.GetHashCode();
        return hashCode;
    }
    public string Description
    {
        get { return DescriptionText; }
        set { DescriptionText = value; }
    }

    public double GetAmount() { return Amount; }
    public void SetAmount(double value) { Amount = value; }

    internal LoadCaseElement GetSource()
    {
        return Source;
    }

    internal void SetSource(LoadCaseElement value)
    {
        Source = value;
    }

    public string GetLabel()
    {
        return Label;
    }

    public void SetLabel(string value)
    {
        Label = value;
    }
    #endregion PointElement_Methods
}
