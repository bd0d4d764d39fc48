/*
 * Rounds a value to a step of one, five or ten scaled units, upward, nearest or downward as the
 * Amount selects.
 */
using System;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper {
    internal double RoundToIncrement(double value, Amount amount, double scale) {
        switch (amount) {
            case Amount.UpToOne: { return Math.Round(Math.Ceiling(value * scale) / scale, 6); }
            // Math.Round with no mode rounds midpoints to even, so a scaled 2.5 becomes 2, not 3.
            case Amount.NearestOne: { return Math.Round(Math.Round(value * scale, 0) / scale, 6); }
            case Amount.DownToOne: { return Math.Round(Math.Floor(value * scale) / scale, 6); }
            // Example: value 1.23, scale 100 gives 123 / 5 = 24.6, ceiling 25, times 5 is 125,
            // over 100 returns 1.25.
            case Amount.UpToFive: { return Math.Round(Math.Ceiling(value * scale / 5) * 5 / scale, 6); }
            case Amount.NearestFive: { return Math.Round(Math.Round(value * scale / 5, 0) * 5 / scale, 6); }
            case Amount.DownToFive: { return Math.Round(Math.Floor(value * scale / 5) * 5 / scale, 6); }
            case Amount.UpToTen: { return Math.Round(Math.Ceiling(value * scale / 10) * 10 / scale, 6); }
            case Amount.NearestTen: { return Math.Round(Math.Round(value * scale / 10, 0) * 10 / scale, 6); }
            case Amount.DownToTen: { return Math.Round(Math.Floor(value * scale / 10) * 10 / scale, 6); }
        }
        // Any other Amount value returns the input unrounded.
        return value;
    }
}
