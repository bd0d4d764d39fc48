/*
 * Holds a group number and an array of text tokens. Static helpers format coordinate pairs as
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class PointListHolder
{
    private int GroupId;

    private string[] CalcerLiteralTokens;

    public PointListHolder(int iGrpId, IEnumerable<string> strCalcerTokens)
    {
        GroupId = iGrpId;
        // ToArray copies the sequence, so later changes to the source do not reach the holder.
        // GetItems, however, hands out this array itself.
        CalcerLiteralTokens = strCalcerTokens.ToArray();
    }

    public int GetIndex()
    {
        return GroupId;
    }

    public void SetIndex(int value)
    {
        GroupId = value;
    }

    public string[] GetItems()
    {
        return CalcerLiteralTokens;
    }

    public void SetItems(string[] value)
    {
        CalcerLiteralTokens = value;
    }

    internal static string FormatPoints(IEnumerable<(double X, double Y)> points)
    {
        string text = string.Empty;
        foreach (var point in points)
        {
            // Each point is prefixed by a decoded separator, the first included, so an empty
            // sequence gives an empty string. For example, two points give prefix, x1, separator,
            // y1, prefix, x2, separator, y2. The parameterless double.ToString follows the current
            // culture.
            text = text + StringDecoder.GetString(995070223) + point.Item1.ToString() + StringDecoder.GetString(994823885) + point.Item2.ToString();
        }
        return text;
    }

    internal static string FormatPoint((double X, double Y) point)
    {
        // This gives the same x, separator, y text as FormatPoints, without a leading prefix.
        return point.Item1.ToString() + StringDecoder.GetString(994823885) + point.Item2.ToString();
    }
}
