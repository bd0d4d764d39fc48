using BuildingDB.DB;

internal sealed partial class DynamicOperations : TextSectionParser
{
    /// <summary>
    /// Writes the model text from what the filters gathered. Only the sections whose header ids
    /// the first commit's readers of such a file hold (ImportGeometry in MainWindow1 and
    /// ArgumentPairReader.8) are written, each in the row form that reader parses.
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

        // Point section (994758409, rows 994758417): name, X, Y, Z as ImportGeometry reads them;
        // the points are the filters' named vertices, which the frame and area rows refer to.
        ScriptSection points = new ScriptSection(StringDecoder.GetString(994758409), this, 0);
        foreach (LabelPosition vertex in filters.GetVertices())
        {
            points.CreateRow(new (string, object[])[]
            {
                (StringDecoder.GetString(994758417), new object[]
                {
                    vertex.GetText(), vertex.GetPositionX(), vertex.GetPositionY(), vertex.GetPositionZ()
                })
            });
        }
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
