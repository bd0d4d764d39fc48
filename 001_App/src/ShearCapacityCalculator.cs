/*
 * Computes a capacity value from section and reinforcement inputs, using a coefficient found by
 * bilinear interpolation in one of two fixed 8×8 tables. ComputeShearCapacity works out
 * intermediate quantities and calls InterpolateCoefficient with the ratio e/i and an intermediate
 * ratio ms. It scales the returned coefficient by b·i² and returns the larger of two quotients.
 * InterpolateCoefficient clamps both inputs to the table range and finds the bracketing interval
 * on each axis. It then interpolates along e for every row, and finally between the two bracketing
 * rows.
 */
using System;
using System.Linq;
using System.Windows;

internal sealed class ShearCapacityCalculator
{
    public ShearCapacityCalculator() { }

    internal static double ComputeShearCapacity (double b, double e, double i, ColumnSection m, bool p, double r, double s, double x, double y, double z, double @as, double by, double da)
    {
        double df = 0.6;
        double @do = 0.9;

        // Evaluates left to right as (r·s/x)·(x−s)², not as r·s divided by x·(x−s)².
        double dx = r * s / x * (x - s) * (x - s);

        // Area of a circle of diameter y.
        double dy = Math.PI*y*y/4;

        double id = 0.8;
        double @if = 0.8;

        // When p is set, id and @if become 0.67 and 0.85 instead of both 0.8; they only affect the
        // @is term.
        if (p)
        {
            id = 0.67;
            @if = 0.85;
        }

        // Midpoint between by and x.
        double @in = by + (x - by) / 2;

        double @is = dy * z / @as * (@in - dy * z / (2 * @if * da * id * @as));

        double ms = df * dx / (@do * @is);

        // Always reads the first coefficient table (b = true); e/i and ms are clamped inside the
        // lookup.
        double on = InterpolateCoefficient (true, e / i, ms) * b * i * i;

        return Math.Max (ms * on / (df * dx), on / (@do * @is));
    }

    internal static double InterpolateCoefficient (bool b, double e, double i)
    {
        // Out-of-range inputs are clamped, e to [0.3, 2] and i to [0.1, 0.5], so the lookups never
        // extrapolate.
        if (e < 0.3)
            e = 0.3;

        if (e > 2)
            e = 2;

        if (i < 0.1)
            i = 0.1;

        if (i > 0.5)
            i = 0.5;

        int m = 0;

        // m is the start of the bracketing interval in y. A boundary value takes the first
        // matching branch, so e = 0.75 gives m = 1, and e = 2 gives m = 6, which keeps m + 1 at
        // most 7.
        if (e <= 0.5)
            m = 0;
        else if (e >= 0.5 && e <= 0.75)
            m = 1;
        else if (e >= 0.75 && e <= 1)
            m = 2;
        else if (e >= 1 && e <= 1.25)
            m = 3;
        else if (e >= 1.25 && e <= 1.5)
            m = 4;
        else if (e >= 1.5 && e <= 1.75)
            m = 5;
        else
            m = 6;

        int p = 0;

        // p indexes z, which descends from 0.5: i ≥ 0.4 gives p = 0, and i = 0.1 gives p = 6.
        if (i >= 0.4)
            p = 0;
        else if (i <= 0.4 && i >= 0.35)
            p = 1;
        else if (i <= 0.35 && i >= 0.3)
            p = 2;
        else if (i <= 0.3 && i >= 0.25)
            p = 3;
        else if (i <= 0.25 && i >= 0.2)
            p = 4;
        else if (i <= 0.2 && i >= 0.15)
            p = 5;
        else
            p = 6;

        int r;
        double[,] s;
        double[] x;
        double[] y = new double[] { 0.3, 0.5, 0.75, 1, 1.25, 1.5, 1.75, 2 };
        double[] z = new double[] { 0.5, 0.4, 0.35, 0.3, 0.25, 0.2, 0.15, 0.1 };

        s = null;

        if (b)
        {
            s = new double[,]
            {
                { 0.014,0.028,0.044,0.057,0.066,0.074,0.080,0.085},
                { 0.017, 0.032,0.049,0.062, 0.071, 0.078, 0.084, 0.088 },
                { 0.018, 0.035, 0.052, 0.064, 0.074, 0.081, 0.086, 0.090 },
                { 0.020, 0.038, 0.055, 0.068, 0.077, 0.083, 0.089, 0.093 },
                { 0.023, 0.042, 0.059, 0.071, 0.080,0.087, 0.091, 0.096 },
                { 0.026, 0.046, 0.064, 0.076, 0.084, 0.090, 0.095, 0.099 },
                { 0.032, 0.053, 0.070, 0.081, 0.089, 0.094, 0.098, 0.103 },
                { 0.039, 0.062, 0.078, 0.088, 0.095, 0.100, 0.103, 0.106 }
            };
        }
        else
        {
            s = new double[,]
            {
                { 0.040, 0.056, 0.073, 0.083, 0.090, 0.095, 0.099, 0.102         },
                { 0.043, 0.061, 0.077, 0.087, 0.093, 0.098, 0.101, 0.104 },
                { 0.045, 0.064, 0.080, 0.089, 0.095, 0.100, 0.103, 0.105 },
                { 0.048, 0.067, 0.082, 0.091, 0.097, 0.101, 0.104, 0.107 },
                { 0.050, 0.071, 0.085, 0.094, 0.099, 0.103, 0.106, 0.109 },
                { 0.054, 0.075, 0.089, 0.097, 0.102, 0.105, 0.108, 0.111 },
                { 0.060, 0.080, 0.093, 0.100, 0.104, 0.108, 0.110, 0.113 },
                { 0.069, 0.087, 0.098, 0.104, 0.108, 0.111, 0.113, 0.115 }
            };
        }

        x = new double[8];

        // Interpolates along e between columns m and m + 1, giving one value per z breakpoint.
        for (r = 0; r < 8; r++)
            x[r] = s[r, m] + (e - y[m]) * (s[r, m + 1] - s[r, m]) / (y[m + 1] - y[m]);

        // Example with b true, e = 0.6, i = 0.45: m = 1 and p = 0; x[0] = 0.028 + 0.1·0.016/0.25 =
        // 0.0344, x[1] = 0.0388, and the result is 0.0344 + (−0.05)(0.0044)/(−0.1) = 0.0366.
        return x[p] + (i - z[p]) * (x[p + 1] - x[p]) / (z[p + 1] - z[p]);
    }
}
