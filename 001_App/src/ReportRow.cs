using System;
using System.Globalization;

/// <summary>
/// One row of the story drift table (shown in the results grid and written in the booklet): the
/// story, the point the drift is read at, its coordinates and the story height, the load, the
/// drift ratio and the drift ratio times the deflection amplification factor (Cd), the value
/// checked against the limit. All are text, as shown.
/// </summary>
internal sealed class ReportRow
{
    internal ReportRow(string story, string pointName, string loadName, string drift, string driftCD, double x, double y, double z, double height)
    {
        Story = story;
        PointName = pointName;
        LoadName = loadName;
        Drift = drift;
        DriftCD = driftCD;
        XYZ = "(" + Format(x) + ", " + Format(y) + ", " + Format(z) + ")";
        H = Format(height);
    }

    public string Story { get; }

    public string PointName { get; }

    public string XYZ { get; }

    public string H { get; }

    public string LoadName { get; }

    public string Drift { get; }

    public string DriftCD { get; }

    private static string Format(double value)
    {
        return Math.Round(value, 3).ToString(CultureInfo.CurrentCulture);
    }
}
