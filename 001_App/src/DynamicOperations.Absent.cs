using System.Collections.Generic;
using System.Linq;
using BuildingDB.DB;

internal sealed partial class DynamicOperations : TextSectionParser
{
    /// <summary>
    /// Writes the model text from what the filters gathered, in the order ImportGeometry
    /// (ArgumentPairReader.GeometryFile) reads such a file back: program, units, stories, frame sections, points,
    /// lines, areas, then the frame and area assignments. The sections and keys are those the
    /// program's readers name (ImportGeometry; the ETABS tables' round trip for the frame
    /// sections); where none names one, the note at the section says what stands for it.
    /// </summary>
    private void Initialize(RegionBuilder2 model, CodeFilters filters, EtabsVersion version)
    {
        // Program section (994758018): the readers want a row whose third value is a text and
        // take its first character ('9' = the old format). The row is BuildDrawing's program
        // keyword and name (994801543, 994801556) followed by its version keyword (994801574).
        new ScriptSection(StringDecoder.GetString(994758018), this, 0).CreateRow(new (string, object[])[]
        {
            (StringDecoder.GetString(994801543), new object[] { StringDecoder.GetString(994801556) }),
            (StringDecoder.GetString(994801574), new object[] { VersionText(version) })
        });

        // Units section (994811516, row 994811405): BuildDrawing's units row, force then length
        // (the readers take the second value) then temperature.
        new ScriptSection(StringDecoder.GetString(994811516), this, 0).CreateRow(new (string, object[])[]
        {
            (StringDecoder.GetString(994811405), new object[]
            {
                StringDecoder.GetString(994801241), StringDecoder.GetString(994826335), StringDecoder.GetString(994833601)
            })
        });

        // Stories, top first: ImportGeometry reads them from the last row up, the base's
        // elevation and then each story's height, and finds the section by that row form. No
        // first-commit code names the section or its keys: the story key of the ETABS tables and
        // of BuildDrawing's level rows (994818957) names both, with BuildDrawing's level and
        // height keys (994811079, 994811280).
        ScriptSection stories = new ScriptSection(StringDecoder.GetString(994818957), this, 0);
        foreach (Curve story in filters.GetLoops().OrderByDescending(loop => loop.GetIndex()))
        {
            stories.CreateRow(new (string, object[])[]
            {
                (StringDecoder.GetString(994818957), new object[] { story.GetTitle() }),
                story.GetPrevious() == null
                    ? (StringDecoder.GetString(994811079), new object[] { story.GetElevation() })
                    : (StringDecoder.GetString(994811280), new object[] { story.GetHeight() })
            });
        }

        // Frame sections (994811414, which the ETABS tables' round trip reads): each section report's
        // own rows, named by their section first.
        ScriptSection sections = new ScriptSection(StringDecoder.GetString(994811414), this, 0);
        foreach (IEnumerable<(string, object[])> row in filters.GetCells().Where(cell => cell.PrimaryRows != null).SelectMany(cell => cell.PrimaryRows))
        {
            sections.CreateRow(row.ToArray());
        }

        // Point section (994758409, rows 994758417): the filters' named joints, name, X and Y.
        // Each label is a joint on its own story, and ImportGeometry reads a third value as a
        // drop below that story.
        ScriptSection points = new ScriptSection(StringDecoder.GetString(994758409), this, 0);
        foreach (LabelPosition vertex in filters.GetVertices())
        {
            points.CreateRow(new (string, object[])[]
            {
                (StringDecoder.GetString(994758417), new object[] { vertex.GetText(), vertex.GetPositionX(), vertex.GetPositionY() })
            });
        }

        // Lines (994758437): name, kind, the lower and the upper joint, the stories spanned. No
        // first-commit code names the row's key: a row is named by its kind.
        ScriptSection lines = new ScriptSection(StringDecoder.GetString(994758437), this, 0);
        foreach (SegmentEntry line in filters.GetConnectors())
        {
            lines.CreateRow(new (string, object[])[]
            {
                (line.GetCaption(), new object[] { line.GetName() }),
                (line.GetCaption(), new object[] { line.GetSecondary().GetText(), line.GetPrimary().GetText(), line.GetWeight() })
            });
        }

        // Areas: name, kind, then the point count, names and story offsets (ExportValues), in a
        // second section of the lines' name (ImportGeometry finds it by that row form), each row
        // named by its kind.
        ScriptSection areas = new ScriptSection(StringDecoder.GetString(994758437), this, 0);
        foreach (NamedSeries area in filters.GetPaths())
        {
            areas.CreateRow(new (string, object[])[]
            {
                (area.GetLabel(), new object[] { area.GetName() }),
                (area.GetLabel(), area.ExportValues)
            });
        }

        // Frame (994758609) and area (994758626) assignments: the line or area, its story, its
        // section and angle under the keys ImportGeometry looks for (994759228, 994759210). A
        // sheet of neither line kind has no line (CodeFilters maps it to none) and no row.
        ScriptSection frames = new ScriptSection(StringDecoder.GetString(994758609), this, 0);
        foreach (Link link in filters.GetLinks().Where(link => link.GetEntry() != null))
        {
            frames.CreateRow(Assignment(link.GetEntry().GetCaption(), link.GetEntry().GetName(), link.GetCurve(), link.GetReport()?.GetElementLabel(), link.GetAngle()));
        }
        ScriptSection assignments = new ScriptSection(StringDecoder.GetString(994758626), this, 0);
        foreach (AssignmentRecord record in filters.GetContours())
        {
            assignments.CreateRow(Assignment(record.GetSeries().GetLabel(), record.GetSeries().GetName(), record.GetCurve(), record.GetGroup()?.GetLabel(), record.GetAngle()));
        }
    }

    /// <summary>An assignment row; without a section the key is left out, as ImportGeometry then drops a frame.</summary>
    private static (string, object[])[] Assignment(string kind, string name, Curve story, string section, double angle)
    {
        List<(string, object[])> row = new List<(string, object[])> { (kind, new object[] { name, story.GetTitle() }) };
        if (!string.IsNullOrEmpty(section))
        {
            row.Add((StringDecoder.GetString(994759228), new object[] { section }));
        }
        row.Add((StringDecoder.GetString(994759210), new object[] { angle }));
        return row.ToArray();
    }

    /// <summary>
    /// The release as the program row's version text: only the old 9.7.4 format starts with '9'
    /// (ImportGeometry switches to its alternate group sections on that), the others give their
    /// major number (the enum's own aliases: ETABS16, Etabs18, _22).
    /// </summary>
    private static string VersionText(EtabsVersion version)
    {
        switch (version)
        {
            case EtabsVersion.Etabs974:
                return "9.7.4";
            case EtabsVersion.Etabs2015:
                return "15";
            case EtabsVersion.Etabs2016:
                return "16";
            case EtabsVersion.Etabs18:
                return "18";
            default:
                return "22";
        }
    }
}
