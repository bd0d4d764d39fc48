/*
 * Represents one step on a hue scale. Ordinal picks the step, Origin and Scale set the span, and
 * ToArgbTuple turns them into a fully saturated, mid-lightness color through HslToColor and
 * HueToChannel. Equality compares all five fields, and CompareTo orders mainly by Ordinal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

[Serializable]
sealed class HueScaleItem : CalcerContracts.ICalcerMetadata, IEquatable<HueScaleItem>, IComparable, CalcerContracts.D.A.ItemId {
	internal readonly double Ordinal;
	internal readonly double Origin;
	internal readonly double Scale;
	internal readonly bool ShowLabel;
	internal readonly string Label;

	internal HueScaleItem(double ordinal, double origin, double scale, string label, bool showLabel = true) {
		Ordinal = ordinal;
		Origin = origin;
		Scale = scale;
		Label = label;
		ShowLabel = showLabel;
	}

	public override string ToString() {
		// Ordinal is shown one-based, so an Ordinal of 0 prints as 1 between the prefix string and
		// Label; a hidden label yields empty text.
		return ShowLabel ? StringDecoder.GetString(994833601) + (Ordinal + 1).ToString() + Label : string.Empty;
	}

	public override bool Equals(object? obj) {
		return Equals(obj as HueScaleItem);
	}

	public bool Equals(HueScaleItem? other) {
		return other != null && ShowLabel == other.ShowLabel && Label == other.Label &&
			Origin == other.Origin && Scale == other.Scale && Ordinal == other.Ordinal;
	}

	public override int GetHashCode() {
		return 1835847388 + Ordinal.GetHashCode() + ShowLabel.GetHashCode() + Label.GetHashCode() + Origin.GetHashCode() + Scale.GetHashCode();
	}

	public int CompareTo(object? dd) {
		// When Ordinals differ, the result is their difference in thousandths truncated to int, so
		// 1.0 against 1.0004 gives 0. When they match, the first term is 0 and the summed field
		// comparisons decide. Any other argument type compares as 0.
		return dd is HueScaleItem ic ?
			this == ic ? 0 :
			Ordinal == ic.Ordinal ? (int)((Ordinal * 1e3) - (ic.Ordinal * 1e3))
			+ ShowLabel.CompareTo(ic.ShowLabel) + Label.CompareTo(ic.Label)
			+ Origin.CompareTo(ic.Origin) + Scale.CompareTo(ic.Scale)
			: (int)((Ordinal * 1e3) - (ic.Ordinal * 1e3)) : 0;
	}

	bool CalcerContracts.ICalcerMetadata.IsColorShown() {
		return IsAvailable();
	}

	public bool IsAvailable() => true;

	(bool, byte, byte, byte, byte)? CalcerContracts.ICalcerMetadata.GetColor() {
		return ToArgbTuple();
	}

	public (bool, byte, byte, byte, byte)? ToArgbTuple() {
		// The hue span widens with Scale: below 2 it is 250, below 5 it is 265, otherwise 300.
		// Example: Scale 4, Origin 0 and Ordinal 2 give 265 / 4 * 2 = 132.5 degrees. A Scale equal
		// to Origin falls back to 100 instead of dividing by zero.
		double hueRange = Scale < 2 ? 250 : Scale < 5 ? 265 : 300;
		var hue = Scale == Origin ? 100 : hueRange / (Scale - Origin) * Ordinal;
		var color = HslToColor(hue, 1, 0.5);
		return (true, color.A, color.R, color.G, color.B);
	}

	ResourceKey CalcerContracts.D.A.ItemId.GetOwnerKey() {
		return GetUnit();
	}

	public ResourceKey GetUnit() => null;

	string CalcerContracts.D.A.ItemId.GetLabel() {
		return GetOrdinalText();
	}

	public string GetOrdinalText() => Ordinal.ToString();

	public static bool operator ==(HueScaleItem? left, HueScaleItem? right) {
		return EqualityComparer<HueScaleItem?>.Default.Equals(left, right);
	}

	public static bool operator !=(HueScaleItem? left, HueScaleItem? right) {
		return !(left == right);
	}

	/// <summary>
	/// Hue arrives in degrees and is scaled to 0–1. Each channel is then multiplied by 255 and
	/// truncated rather than rounded. Example: hue 0 at full saturation and 0.5 lightness gives
	/// 255, 0, 0.
	/// </summary>
	public static Color HslToColor(double hue, double saturation, double value) {
		hue /= 360;
		double r = 0, g = 0, b = 0;

		if (saturation == 0) {
			double gray = value;
			r = gray;
			g = gray;
			b = gray;
		} else {
			double q = value < 0.5 ? value * (1 + saturation) : value + saturation - value * saturation;
			double p = 2 * value - q;
			r = HueToChannel(p, q, hue + 0.3333_3333_3333_3333);
			g = HueToChannel(p, q, hue);
			b = HueToChannel(p, q, hue - 0.3333_3333_3333_3333);
		}

		return Color.FromArgb((int)(r * 255), (int)(g * 255), (int)(b * 255));
	}

	private static double HueToChannel(double p, double q, double b) {
		if (b < 0) b += 1;
		if (b > 1) b -= 1;

		if (b < 0.1666_6666_6666_6666_6) return p + (q - p) * 6 * b;
		if (b < 0.5) return q;
		if (b < 0.6666_6666_6666_6666) return p + (q - p) * (0.666_666_666_666_666_6 - b) * 6;
		return p;
	}
}
