using System;
using System.Collections.Generic;
using CalcerContracts;
using CalcerContracts.D.A;

/// <summary>
/// Immutable value within a range, shown with a graded colour.
/// </summary>
[Serializable]
internal sealed class NumericValue: ICalcerMetadata, IEquatable<NumericValue>, IComparable, ItemId {
    /// <summary>
    /// Value, Minimum and Maximum drive the colour, while Value, ShowValue and Label shape the
    /// text.
    /// </summary>
    internal readonly double Value;
    internal readonly double Minimum;
    internal readonly double Maximum;
    internal readonly bool IsVisible;
    internal readonly bool ShowValue;
    internal readonly string Label;

    /// <summary>
    /// visible and showValue default to true, so a call with only value, range and label shows the
    /// number followed by the label.
    /// </summary>
    internal NumericValue(double value, double minimum, double maximum, string label, bool visible = true, bool showValue = true) {
        Value = value;
        Minimum = minimum;
        Maximum = maximum;
        Label = label;
        IsVisible = visible;
        ShowValue = showValue;
    }
    public override string ToString() {
        // Value and Label are joined with no separator, so 42 with label "%" gives "42%"; a hidden
        // value gives the empty string.
        return IsVisible ? (ShowValue ? Value + "" + Label : Label)
            : string.Empty;
    }

    public override bool Equals(object obj) {
        return Equals(obj as NumericValue);
    }
    public bool Equals(NumericValue other) {
        // All six fields must match, with the doubles compared by exact ==.
        return other != null && IsVisible == other.IsVisible && ShowValue == other.ShowValue && Label == other.Label && Minimum == other.Minimum && Maximum == other.Maximum && Value == other.Value;
    }
    public override int GetHashCode() {
        // A fixed seed plus the hash of each field is summed, so equal values give equal hashes;
        // Label must not be null here.
        return 1835847388 + Value.GetHashCode() + ShowValue.GetHashCode() +
            IsVisible.GetHashCode() + Label.GetHashCode() + Minimum.GetHashCode() + Maximum.GetHashCode();
    }
    public int CompareTo(object obj) {
        if (obj is NumericValue other) {
            // When values differ, the difference is scaled by 1000 and truncated, so 0.5 against
            // 0.2 gives 300, while a gap under 0.001 gives 0.
            if (this == other || Value != other.Value) {
                return (int)(Value * 1000 - other.Value * 1000);
            }
            // With equal values, the summed field comparisons give the order.
            return ShowValue.CompareTo(other.ShowValue) + IsVisible.CompareTo(other.IsVisible) + Label.CompareTo(other.Label) + Minimum.CompareTo(other.Minimum) + Maximum.CompareTo(other.Maximum) + Value.CompareTo(other.Value);
        }
        // Any object that is not a NumericValue compares as equal.
        return 0;
    }

    bool ICalcerMetadata.IsColorShown() {
        return IsSupported();
    }

    public bool IsSupported() { 
        return true; 
    }

    (bool, byte, byte, byte, byte)? ICalcerMetadata.GetColor() {
        return ToColorTuple();
    }
    // Returns the color for the value within its range, in steps of 20% below 80% and 10% above.
    public (bool IsVisible, byte A, byte R, byte G, byte B)? ToColorTuple() {
        // Values outside the range clamp to 0 or 1 before a step is chosen.
        var ratio = Value < Minimum ? 0 :
            (Value > Maximum ?
            1 : ((Value - Minimum) / (Maximum - Minimum)));//Normalize the ratio.

        // For example, 0.87 floors to 0.8 in tenths and 0.63 floors to 0.6 in fifths.
        if (ratio > 0.9999) {
            ratio = 1;
        } else if (ratio >= 0.8) ratio = Math.Floor(ratio * 10) / 10;
        else ratio = Math.Floor(ratio * 5) / 5;
    
        // Hue falls from 170 at ratio 0 to 0 at ratio 1, so ratio 0.6 gives hue 68.
        System.Drawing.Color c = HueScaleItem.HslToColor(-170 * ratio + 170, 1, 0.9);
        return (true, c.A, c.R, c.G, c.B);
    }

    ResourceKey ItemId.GetOwnerKey() {
        return GetStyle();
    }
    public ResourceKey GetStyle() {
        // No style key is given, so the owner key is always null.
        return null;
    }
    string ItemId.GetLabel() {
        return GetValueText();
    }
    public string GetValueText() {
        // The item label is the bare number, without the Label field.
        return Value.ToString();
    }

    public static bool operator ==(NumericValue x, NumericValue y) {
        // The default comparer treats two nulls as equal and one null as unequal before calling
        // Equals.
        return EqualityComparer<NumericValue>.Default.Equals(x, y);
    }
    public static bool operator !=(NumericValue x, NumericValue y) {
        return !(x == y);
    }
}
