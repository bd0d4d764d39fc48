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
}
