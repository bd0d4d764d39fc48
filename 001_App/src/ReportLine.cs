using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// One entry of a row of a text report: a keyword (title) and its values (parts). The entry joins
/// the row it is made for. Written out, the keyword is followed by its values, text in quotes and
/// numbers as plain invariant numbers, the form ScriptSection reads back.
/// </summary>
internal sealed class ReportLine
{
    internal readonly string title;
    internal readonly object[] parts;

    internal ReportLine(string title, PrilaFens.ElementGroup group, object[] parts)
    {
        this.title = title;
        this.parts = parts ?? new object[0];
        group?.reportLines.Add(this);
    }

    public override string ToString()
    {
        return string.Join(" ", new[] { title }.Concat(parts.Select(FormatPart)));
    }

    private static string FormatPart(object part)
    {
        switch (part)
        {
            case null:
                return "\"\"";
            case string text:
                return "\"" + text + "\"";
            case IFormattable number when !(part is Enum):
                return number.ToString(null, CultureInfo.InvariantCulture);
            default:
                return "\"" + part + "\"";
        }
    }
}
