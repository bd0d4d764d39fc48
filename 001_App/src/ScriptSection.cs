/*
 * Holds one named section of a text script as rows, and adds itself to its owner's Sections list
 * when created. The line-based constructor turns each string array into one group of ReportLine
 * entries. An unquoted token that is not a number starts a new keyword, and quoted strings or
 * numbers become its values. ToLines and ToFormattedLines write the name and each row back out as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A named section of a script, made of rows of keywords and values.
/// </summary>
sealed class ScriptSection {
    internal string name;
    internal TextSectionParser owner;
    internal List<PrilaFens.ElementGroup> rows;

    public ScriptSection(string name, TextSectionParser owner, List<string[]> lines)
        : this(name, owner, 0) {
        // Each token must be non-empty, since First() on an empty string throws. Example: KEY 1 2
        // NAME "a" yields KEY with values 1 and 2, then NAME with value a. Values met before any
        // keyword are carried into the first keyword's entry.
        for (int x = 0; x < lines.Count; x++) {
            List<string> tokens = new List<string>();
            tokens.AddRange(lines[x]);
            PrilaFens.ElementGroup group = new PrilaFens.ElementGroup(this, Array.Empty<ReportLine>());
            string keyword = null;
            List<object> values = new List<object>();
            for (int m = 0; m < tokens.Count; m++) {
                if (tokens[m].First() == '"' && tokens[m].Last() == '"') {
                    // Quoted text: strip the quotes.
                    char[] rest = tokens[m].Skip(1).ToArray();
                    values.Add(new string(rest.Take(rest.Length - 1).ToArray()));
                } else {
                    double number;
                    // Parsing uses the current culture, so which tokens count as numbers depends
                    // on it.
                    if (double.TryParse(tokens[m], out number)) {
                        values.Add(number);
                    } else {
                        if (keyword != null) {
                            new ReportLine(keyword, group, values.ToArray());
                            values = new List<object>();
                        }
                        keyword = tokens[m];
                    }
                }
            }
            if (keyword != null) {
                new ReportLine(keyword, group, values.ToArray());
                values = new List<object>();
            }
        }
    }

    internal ScriptSection(string name, TextSectionParser owner, int index = 0) {
        this.name = name;
        this.owner = owner;
        // An index of 0 appends instead of inserting at the front, and so does any index at or
        // past the end.
        if (index == 0 || index >= owner.Sections.Count) {
            owner.Sections.Add(this);
        } else {
            owner.Sections.Insert(index, this);
        }
        rows = new List<PrilaFens.ElementGroup>();
    }

    internal PrilaFens.ElementGroup CreateRow(ValueTuple<string, object[]>[] items) {
        PrilaFens.ElementGroup group = new PrilaFens.ElementGroup(this, Array.Empty<ReportLine>());
        foreach (ValueTuple<string, object[]> item in items) {
            new ReportLine(item.Item1, group, item.Item2);
        }
        return group;
    }

    internal IEnumerable<string> ToLines() {
        List<string> lines = new List<string>();
        lines.Add(StringDecoder.GetString(995024860) + name);
        foreach (PrilaFens.ElementGroup row in rows) {
            lines.Add(row.ToString());
        }
        return lines;
    }

    internal IEnumerable<string> ToFormattedLines() {
        List<string> lines = new List<string>();
        // Writes nothing, not even the header, when there are no rows.
        if (CollectionHelpers.HasItems(rows)) {
            lines.Add(StringDecoder.GetString(995024855) + name + StringDecoder.GetString(995024871));
            foreach (PrilaFens.ElementGroup row in rows) {
                lines.Add(row.ToFormattedString());
            }
        }
        return lines;
    }
}
