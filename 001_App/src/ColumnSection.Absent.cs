/// <summary>
/// Members of the column section that its own design loop uses and no other file holds.
/// </summary>
internal sealed partial class ColumnSection
{
    /// <summary>
    /// A candidate layout for the design loop: the template's materials, ties and shape with new
    /// dimensions, bars, clear spacing and cover. Bar counts follow the analysis program's order
    /// (circular, along 3, along 2).
    /// </summary>
    internal ColumnSection(ColumnSection template, double t3, double t2, string materialName, double rebarDiameterValue, double cornerRebarDiameterValue, double clearSpacing, int circularBarCountValue, int r3BarCountValue, int r2BarCountValue, double coverValue, bool toBeDesignedValue)
        : this(template.longitudinalMaterial, template.confinementMaterial, template.tieSpacing, template.ties2Count, template.ties3Count, template.confineType, template.pattern, template.Owner, t3, t2, materialName, rebarDiameterValue, cornerRebarDiameterValue, clearSpacing, circularBarCountValue, r2BarCountValue, r3BarCountValue, coverValue, template.IsCircular, toBeDesignedValue, template.Item)
    {
        tieSize = template.tieSize;
        MajorRatioA = template.MajorRatioA;
        MajorRatioB = template.MajorRatioB;
        MinorRatioA = template.MinorRatioA;
        MinorRatioB = template.MinorRatioB;
    }

    internal string GetDisplayName() => Name;
    // The section's own settings in the order the layout constructor takes them first (the
    // column table's revalidation passes them on from the current section): the longitudinal and
    // confinement bar materials, the tie spacing, the tie counts along 2 and 3, the confinement
    // type and the bar pattern.
    internal string Coord_X() => longitudinalMaterial;

    internal string Coord_Y() => confinementMaterial;

    internal double Coord_Z() => tieSpacing;

    internal int Coord_XEnd() => ties2Count;

    internal int Coord_YEnd() => ties3Count;

    internal int Coord_ZEnd() => confineType;

    internal int Angle() => pattern;
    /// <summary>
    /// The bar diameter the beam export matches against the size list's third values (the
    /// closest entry names the bars in the edited table).
    /// </summary>
    internal double GetDimensionImg() => GetRebarDiameter();

    // The shape the per-storey path search matches sections by (FindBestPath's ShapeId over
    // FormatPoint(GetX, GetY)): the width and the depth, in the order the section names give them.
    // A plan position would differ on every column line and leave no path.
    internal double GetX() => GetWidth();

    internal double GetY() => GetDepth();

    // The section's key with all its reinforcement (UpdateKeys); a sample is told apart by its
    // level index and this code.
    internal string GetCode() => CacheKey;

    // The storey of the first frame the model's frame list (EtabsData2.Sections, filled from the
    // program's frames) assigns this section to; empty for a layout not yet in the model.
    internal string Story
    {
        get
        {
            if (Owner != null)
            {
                foreach (var row in Owner.Sections)
                {
                    if (row.Item5 == Name) { return row.Item2; }
                }
            }
            return string.Empty;
        }
    }

    // The section's full name: dimensions and bars, as EvaluateCandidates builds it.
    internal string full_Label => Name;
}
