/*
 * Holds a code, a kind, a label and a minimum/maximum pair as a named item that compares by value
 * and renders as one line of report text. The constructor rounds both numbers to three decimals;
 * the report label joins whole-number versions of them with the kind and code, and BuildItems
 * writes that label and adds no children.
 */
using System;
using System.Collections.Generic;

internal sealed class RangeEntry : NamedItem, IEquatable<RangeEntry>
{
    string label;
    string code;
    LoadCaseElement kind;
    double minimum;
    double maximum;


    internal RangeEntry(string nombre, LoadCaseElement forma, string tip, double alt, double anc) : base()
    {
        this.code = nombre;
        this.kind = forma;
        // Rounding here means 2.00049 and 2.0004 both store as 2.0, so entries built from them
        // compare equal; the setters store values as given, without rounding.
        this.minimum = Math.Round(alt, 3);
        this.maximum = Math.Round(anc, 3);
        this.label = tip;
    }

    protected string GetLabel()
    {
        return this.label;
    }

    protected void SetLabel(string value)
    {
        this.label = value;
    }

    protected string GetCode()
    {
        return this.code;
    }

    protected void SetCode(string value)
    {
        this.code = value;
    }

    protected LoadCaseElement GetKind()
    {
        return this.kind;
    }

    protected void SetKind(LoadCaseElement value)
    {
        this.kind = value;
    }

    protected double GetMinimum()
    {
        return this.minimum;
    }

    protected void SetMinimum(double value)
    {
        this.minimum = value;
    }

    protected double GetMaximum()
    {
        return this.maximum;
    }

    protected void SetMaximum(double value)
    {
        this.maximum = value;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RangeEntry);
    }

    public bool Equals(RangeEntry other)
    {
        // Doubles are compared exactly, so equality depends on the stored values after any
        // rounding.
        return other != null &&
               this.label == other.label &&
               this.code == other.code &&
               EqualityComparer<LoadCaseElement>.Default.Equals(this.kind, other.kind) &&
               this.minimum == other.minimum &&
               this.maximum == other.maximum;
    }

    public override int GetHashCode()
    {
        int hashCode = 1383813687;
        // Combines the same five fields Equals checks, so equal entries always get equal hash
        // codes.
        hashCode = hashCode + EqualityComparer<string>.Default.GetHashCode(this.label);
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.code);
        hashCode = hashCode * -1521134295 + EqualityComparer<LoadCaseElement>.Default.GetHashCode(this.kind);
        hashCode = hashCode * -1521134295 + this.minimum.GetHashCode();
        hashCode = hashCode * -1521134295 + this.maximum.GetHashCode();
        return hashCode;
    }

    internal override string GetLabel(Scope2 cp)
    {
        // Math.Round uses banker's rounding: minimum 12.5, maximum 40.6, code "A" gives "12x41x"
        // plus the kind's text plus "xA".
        return Math.Round(minimum, 0).ToString() + "x" + Math.Round(maximum, 0).ToString() + "x" + kind.ToString() + "x" + code;
    }

    internal override List<ChildItem> BuildItems(ReportBuilder nsec, BuildContext cDoc, bool ssccsec, Scope2 cp)
    {
        nsec.AddText(GetLabel(cp), cDoc, !ssccsec, false, 0);
        // Always returns an empty list, as the entry has no child items.
        return new List<ChildItem>();
    }
}
