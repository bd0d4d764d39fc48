using System.Collections.Generic;
using System.Linq;

namespace PrilaFens
{
    /// <summary>
    /// One row of a section of a text report (ScriptSection): the report lines (keyword and values)
    /// written on that row, in order. A row joins its section when it is made; each report line
    /// joins the row it is made for.
    /// </summary>
    internal sealed class ElementGroup
    {
        internal readonly ScriptSection section;
        internal readonly List<ReportLine> reportLines;

        internal ElementGroup(ScriptSection section, ReportLine[] lines)
        {
            this.section = section;
            reportLines = new List<ReportLine>(lines ?? new ReportLine[0]);
            section?.rows.Add(this);
        }

        internal List<ReportLine> Lines => reportLines;

        /// <summary>The row as written: its lines one after the other, separated by spaces.</summary>
        public override string ToString()
        {
            return string.Join(" ", reportLines.Select(line => line.ToString()));
        }

        /// <summary>The row as shown: each line on a line of its own.</summary>
        internal string ToFormattedString()
        {
            return string.Join(System.Environment.NewLine, reportLines.Select(line => line.ToString()));
        }
    }
}
