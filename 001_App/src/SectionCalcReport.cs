/*
 * Builds the text and table data for a report on one structural section. There are three
 * constructors. The first only stores row tables and a property map that the caller supplies. The
 * second reads the element's design properties through the builder and picks a section shape from
 * the element's type and brace data. It then passes everything to WriteSection, which bounds the
 * step sizes for that shape and writes labelled, rounded values into ReportLines. The third copies
 * stored text from a brace into ReportLines line by line. The first two constructors share the
 * static InstanceCounter to hand out instance ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using devDept.Geometry;

/// <summary>
/// Holds one section report: the element, its material and label, four row tables, a property-group
/// map, computed text lines and a set of empty lookup dictionaries that callers can fill.
/// </summary>
internal sealed class SectionCalcReport
{
    /// <summary>
    /// Shared by every instance. The first two constructors pre-increment it, so the first report
    /// created gets id 1. The brace constructor does not touch it.
    /// </summary>
    internal static int InstanceCounter;
    /// <summary>
    /// Taken from InstanceCounter in the first two constructors. The brace constructor leaves it at
    /// 0 until SetInstanceId is called.
    /// </summary>
    private int instanceId;
    private NamedItem3 element;
    private OperatorKind material;
    /// <summary>
    /// Text that identifies the element, set by BuildElementLabel or by the null-element branch of
    /// the first constructor. SetElement does not refresh it.
    /// </summary>
    private string elementLabel;

    internal double Height;
    internal string Title;
    internal string Note;
    internal ModelData Units;

    internal double Gap;
    internal double Width;

    internal dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd Forces;
    internal dje_z9A5KZSH7HDLEBBS55CGBJXYHJ85A_ejd Moments;

    internal DesignResultSet Results;
    internal CheckSet Checks;

    internal double Area;
    internal double InertiaMajor;
    internal double InertiaMinor;

    internal string[] Names;
    internal string[] Codes;

    internal double TorsionConstant;
    internal double WarpingConstant;
    internal double Weight;
    internal double Perimeter;

    /// <summary>
    /// False when the report is built from caller-supplied rows, and true for the two constructors
    /// that read data from the element or the brace.
    /// </summary>
    internal bool IsImported;

    /// <summary>
    /// Stays null after the first constructor. The other two constructors create it before writing,
    /// so it is empty rather than null when nothing gets written.
    /// </summary>
    internal List<string> ReportLines;

    /// <summary>
    /// Each table is a sequence of groups, and each group is a sequence of (caption, values) pairs.
    /// The second and third constructors put one group into the primary table and make the other
    /// three tables share a single empty list object.
    /// </summary>
    private IEnumerable<IEnumerable<(string, object[])>> primaryRows;
    private IEnumerable<IEnumerable<(string, object[])>> secondaryRows;
    private IEnumerable<IEnumerable<(string, object[])>> tertiaryRows;
    private IEnumerable<IEnumerable<(string, object[])>> quaternaryRows;
    /// <summary>
    /// Set only by the first constructor or by SetPropertyGroups, so it is null after the other two
    /// constructors.
    /// </summary>
    private Dictionary<string, List<Dictionary<string, string>>> propertyGroups;

    internal bool IsEnabled = true;

    /// <summary>
    /// Starts as a zero-length array rather than null, so code that enumerates it needs no null
    /// check.
    /// </summary>
    internal DynamicValue[] Entries = new DynamicValue[0];

    /// <summary>
    /// This dictionary and the five that follow start empty. Nothing in this class adds entries to
    /// them, so lookups find nothing until callers fill them.
    /// </summary>
    internal Dictionary<string, (double, Point3D, Point3D)> SegmentsByName = new Dictionary<string, (double, Point3D, Point3D)>();

    internal Dictionary<string, (int, double, double)[]> ProfilesByName = new Dictionary<string, (int, double, double)[]>();

    internal Dictionary<string, (double, Point3D)> PositionsByName = new Dictionary<string, (double, Point3D)>();

    internal Dictionary<string, (double, Point3D)> OffsetsByName = new Dictionary<string, (double, Point3D)>();

    internal Dictionary<string, (double, double, double, double, double, double, double)> DimensionsByName =
        new Dictionary<string, (double, double, double, double, double, double, double)>();

    internal Dictionary<(string, string), (double, double, double, double, double, double, double)> DimensionsByPair =
        new Dictionary<(string, string), (double, double, double, double, double, double, double)>();

    /// <summary>
    /// Defaults to true. The element-based constructor replaces it with the result of
    /// element.PassesLimitCheck(kind).
    /// </summary>
    internal bool IsMetric = true;

    /// <summary>
    /// Stores the supplied tables and property map as given, without reading anything from the
    /// element. ReportLines stays null, and version is only used when element is not null.
    /// </summary>
    internal SectionCalcReport(
      BuildingDB.DB.EtabsVersion version,
      NamedItem3 element,
      OperatorKind material,
      IEnumerable<IEnumerable<(string, object[])>> primaryRows,
      IEnumerable<IEnumerable<(string, object[])>> secondaryRows,
      Dictionary<string, List<Dictionary<string, string>>> propertyGroups,
      IEnumerable<IEnumerable<(string, object[])>> tertiaryRows,
      IEnumerable<IEnumerable<(string, object[])>> quaternaryRows,
      string title = null, string note = "",
      double width = 0.0,
      double height = 0.0)
    {
        this.instanceId = ++SectionCalcReport.InstanceCounter;
        this.IsImported = false;

        this.element = element;
        this.material = material;
        this.Width = width;
        this.Height = height;
        this.Title = title;
        this.Note = note;
        // A null element gets a fixed decoded label here, not the empty string that
        // BuildElementLabel would return for null.
        if (element == null)
        {
            this.elementLabel = StringDecoder.GetString(994825198);
        }
        else
        {
            this.elementLabel = SectionCalcReport.BuildElementLabel(element, version);
        }
        this.primaryRows = primaryRows;
        this.secondaryRows = secondaryRows;
        this.propertyGroups = propertyGroups;
        this.tertiaryRows = tertiaryRows;
        this.quaternaryRows = quaternaryRows;
    }

    /// <summary>
    /// Runs the full pipeline. It reads material constants and named design properties through the
    /// builder, resolves the zone factors and chooses a section shape, then calls WriteSection once
    /// to fill ReportLines. Each branch below ends in exactly one WriteSection call.
    /// </summary>
    internal SectionCalcReport(
      RegionBuilder2 builder,
      BuildingDB.DB.EtabsVersion version,
      NamedItem3 element,
      OperatorKind material,
      IEnumerable<NamedItem2> items,
      string sectionName,
      ItemKind2 kind,
      SectionShape shape,
      DesignOption option)
    {
        this.instanceId = ++SectionCalcReport.InstanceCounter;
        this.IsImported = true;

        this.element = element;
        this.material = material;

        // Built with the default ToggleMode. Its Mode is compared below to decide which two
        // properties fill length and centroid.
        var selector = new Selector(default(ToggleMode));

        this.elementLabel = SectionCalcReport.BuildElementLabel(element, version);

        // rows becomes the primary table and gets one group of four captions. emptyRows is one
        // list object shared by the secondary, tertiary and quaternary tables.
        var emptyRows = new List<IEnumerable<(string, object[])>>();
        var rows = new List<IEnumerable<(string, object[])>>();

        this.primaryRows = rows;
        this.secondaryRows = emptyRows;
        this.tertiaryRows = emptyRows;
        this.quaternaryRows = emptyRows;

        // stiffnessA and stiffnessB are single values converted from the material. Only their
        // quotient is used, through ratio.
        double stiffnessA =
            builder.ApplyConversions(material, new CalcerKey[] { ConvertedValue.ElasticModulus });

        double stiffnessB =
            builder.ApplyConversions(material, new CalcerKey[] { Dimension.YieldStress });

        // About 0.9129. It is passed unchanged to NamedItem3.ApplyFactors in WriteSection.
        double shearFactor = Math.Sqrt(5.0 / 6.0);

        // Square root of the quotient. For example, stiffnessA 200000 and stiffnessB 250 give
        // sqrt(800), about 28.28. This value becomes the starting ratio for every cap in
        // WriteSection.
        double ratio = Math.Sqrt(stiffnessA / stiffnessB);

        // The conversion result is cast with as, so any result that is not a sequence of
        // NamedItem2 gives null here.
        IEnumerable<NamedItem2> properties =
            builder.ApplyConversions(
                element,
                new CalcerKey[] { NamedItem3.DesignSectionKey }
            ) as IEnumerable<NamedItem2>;

        // Each lookup below takes the first property whose Name equals a decoded key and reads its
        // value. If several properties share a name, only the first one counts.
        double top =
            properties
                .Where(b => b.Name == StringDecoder.GetString(994819526))
                .FirstOrDefault()
                .GetValue();

        double side =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057965))
                .FirstOrDefault()
                .GetValue();

        double bottom =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995058124))
                .FirstOrDefault()
                .GetValue();

        double web =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995073409))
                .FirstOrDefault()
                .GetValue();

        double flange =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995073423))
                .FirstOrDefault()
                .GetValue();

        double edge =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057728))
                .FirstOrDefault()
                .GetValue();

        double depth =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057769))
                .FirstOrDefault()
                .GetValue();

        double width =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057788))
                .FirstOrDefault()
                .GetValue();

        double thickness =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057779))
                .FirstOrDefault()
                .GetValue();

        double cover =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057721))
                .FirstOrDefault()
                .GetValue();

        double area =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057715))
                .FirstOrDefault()
                .GetValue();

        double inertia =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057892))
                .FirstOrDefault()
                .GetValue();

        double torsion =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995057918))
                .FirstOrDefault()
                .GetValue();

        double length =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995058508))
                .FirstOrDefault()
                .GetValue();

        double centroid =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995058502))
                .FirstOrDefault()
                .GetValue();

        properties
            .Where(b => b.Name == StringDecoder.GetString(995058547))
            .FirstOrDefault()
            .GetValue();

        properties
            .Where(b => b.Name == StringDecoder.GetString(995058458))
            .FirstOrDefault()
            .GetValue();

        double weight =
            properties
                .Where(b => b.Name == StringDecoder.GetString(994804461))
                .FirstOrDefault()
                .GetValue();

        // segmentLimit and noSegmentLimit work together. With no matching property, noSegmentLimit
        // stays true and the limit becomes 100000000. With a matching property whose value is 0,
        // the limit also becomes 100000000, but noSegmentLimit is false. For example, a stored
        // value of 12.5 is kept as is.
        double segmentLimit = 0.0;

        bool noSegmentLimit = true;

        NamedItem2 segmentItem =
            properties
                .Where(b => b.Name == StringDecoder.GetString(995058666))
                .FirstOrDefault();

        if (segmentItem != null)
        {
            segmentLimit = segmentItem.GetValue();
            noSegmentLimit = false;
        }

        // A zero limit, whether missing or stored as 0, is replaced by a large fixed value. That
        // value is what reaches the final limit line of the report.
        if (segmentLimit == 0.0)
        {
            segmentLimit = 100000000;
        }

        // In mode 1, length and centroid are re-read from two other property keys. In any other
        // mode they keep the values read above.
        if (selector.Mode == (ToggleMode)1)
        {
            length =
                properties
                    .Where(b => b.Name == StringDecoder.GetString(995058547))
                    .FirstOrDefault()
                    .GetValue();

            centroid =
                properties
                    .Where(b => b.Name == StringDecoder.GetString(995058458))
                    .FirstOrDefault()
                    .GetValue();
        }

        this.ReportLines = new List<string>();

        // Set here, before any section lines are written, so IsMetric reflects the kind passed in
        // rather than any kind resolved below.
        this.IsMetric = element.PassesLimitCheck(kind);

        // One group with four captions. The element label fills two of them, the material name
        // one, and the section name the last.
        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994757762), new object[] { this.elementLabel }),
            (StringDecoder.GetString(994687650), new object[] { material.ReadName() }),
            (StringDecoder.GetString(995073512), new object[] { this.elementLabel }),
            (StringDecoder.GetString(995059979), new object[] { sectionName })
        });

        // Zero counts tell WriteSection to derive the steps from the properties and cap them. A
        // nonzero count instead divides the span evenly.
        double countX = 0.0;
        double countY = 0.0;
        (ItemKind2, double, double) division;

        // division supplies the per-axis limits that are always passed to WriteSection. Its Item2
        // and Item3 also become the counts when kind is 2.
        division = element.ResolveZoneFactors(builder, option, ratio);

        // Kind 1 is replaced by the kind that ResolveZoneFactors resolves, and both counts stay 0.
        // Kind 2 copies the counts from division. Every other kind keeps zero counts.
        if (kind == (ItemKind2)1)
        {
            kind = element.ResolveZoneFactors(builder, option, ratio).Item1;
        }
        else if (kind == (ItemKind2)2)
        {
            countX = division.Item2;
            countY = division.Item3;
        }

        // Branch order decides the default shape. No segment property gives shape 2, a
        // LineLoadCommand gives 3, and a single brace with no group items gives braced shape 1.
        // Otherwise single-span elements get 1 and the rest get 4. In every branch a shape of 0
        // means "not given", and a nonzero shape from the caller is kept.
        if (noSegmentLimit)
        {
            if (shape == 0)
            {
                shape = (SectionShape)2;
            }

            WriteSection(countX, division.Item2, countY, division.Item3, shearFactor, kind, option, builder, element,
                this.ReportLines, this.elementLabel, false, shape, ratio,
                top, side, bottom, web, flange, edge, depth, width, thickness, cover,
                area, inertia, torsion, length, centroid, weight, segmentLimit);
            return;
        }

        if (element is LineLoadCommand)
        {
            if (shape == 0)
            {
                shape = (SectionShape)3;
            }

            WriteSection(countX, division.Item2, countY, division.Item3, shearFactor, kind, option, builder, element,
                this.ReportLines, this.elementLabel, false, shape, ratio,
                top, side, bottom, web, flange, edge, depth, width, thickness, cover,
                area, inertia, torsion, length, centroid, weight, segmentLimit);
            return;
        }

        // The braced path applies only when the converted count is a double exactly equal to 1.0
        // and all four groups are null or empty. Any other result falls through to the span checks
        // below.
        BraceCommand brace = element as BraceCommand;
        if (brace != null)
        {
            object braceCount = builder.ApplyConversions(element, new CalcerKey[] { BraceCommand.Count2 });
            if (braceCount is double count)
            {
                if (count == 1.0)
                {
                    if (brace.upperGroup == null || brace.upperGroup.items.Count == 0)
                    {
                        if (brace.lowerGroup == null || brace.lowerGroup.items.Count == 0)
                        {
                            if (brace.middleGroup == null || brace.middleGroup.items.Count == 0)
                            {
                                if (brace.edgeGroup == null || brace.edgeGroup.items.Count == 0)
                                {
                                    if (shape == 0)
                                    {
                                        shape = (SectionShape)1;
                                    }

                                    WriteSection(countX, division.Item2, countY, division.Item3, shearFactor, kind, option, builder, element,
                                        this.ReportLines, this.elementLabel, true, shape, ratio,
                                        top, side, bottom, web, flange, edge, depth, width, thickness, cover,
                                        area, inertia, torsion, length, centroid, weight, segmentLimit);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        // PlateSection counts as single span outright. BindingSiteCache and BraceCommand count
        // only when their converted value is a double exactly equal to 1.0; a non-double result
        // means not single span.
        bool singleSpan = element is PlateSection;

        if (!singleSpan && element is BindingSiteCache)
        {
            object spanFlag = builder.ApplyConversions(element, new CalcerKey[] { BindingSiteCache.topWidthKey });
            singleSpan = spanFlag is double flagValue && flagValue == 1.0;
        }

        // Also catches a BraceCommand with count 1.0 whose groups hold items. Such an element gets
        // unbraced shape 1 instead of the braced layout.
        if (!singleSpan && element is BraceCommand)
        {
            object spanCount = builder.ApplyConversions(element, new CalcerKey[] { BraceCommand.Count2 });
            singleSpan = spanCount is double countValue && countValue == 1.0;
        }

        if (singleSpan)
        {
            if (shape == 0)
            {
                shape = (SectionShape)1;
            }
        }
        else
        {
            if (shape == 0)
            {
                shape = (SectionShape)4;
            }
        }

        // Fallback call with isBraced false, using shape 1 or 4 as chosen above unless the caller
        // gave a shape.
        WriteSection(countX, division.Item2, countY, division.Item3, shearFactor, kind, option, builder, element,
            this.ReportLines, this.elementLabel, false, shape, ratio,
            top, side, bottom, web, flange, edge, depth, width, thickness, cover,
            area, inertia, torsion, length, centroid, weight, segmentLimit);
    }

    /// <summary>
    /// Does no calculation. It writes the same four-caption header group as the element constructor
    /// and copies the brace's stored text into ReportLines. InstanceCounter is not advanced, and
    /// IsEnabled comes from the caller.
    /// </summary>
    internal SectionCalcReport(
      RegionBuilder2 builder,
      BuildingDB.DB.EtabsVersion version,
      Brace brace,
      OperatorKind material,
      string sectionName,
      ItemKind2 kind,
      bool isEnabled)
    {
        this.IsImported = true;
        this.element = brace;
        this.material = material;
        this.IsEnabled = isEnabled;
        this.elementLabel = SectionCalcReport.BuildElementLabel(brace, version);

        var emptyRows = new List<IEnumerable<(string, object[])>>();
        var rows = new List<IEnumerable<(string, object[])>>();

        this.primaryRows = rows;
        this.secondaryRows = emptyRows;
        this.tertiaryRows = emptyRows;
        this.quaternaryRows = emptyRows;

        this.ReportLines = new List<string>();

        rows.Add(new (string, object[])[]
        {
            (StringDecoder.GetString(994757762), new object[] { this.elementLabel }),
            (StringDecoder.GetString(994687650), new object[] { material.ReadName() }),
            (StringDecoder.GetString(995073512), new object[] { this.elementLabel }),
            (StringDecoder.GetString(995059979), new object[] { sectionName })
        });

        // A null or empty value leaves ReportLines empty. Otherwise each line becomes one entry,
        // with the line breaks removed.
        string text = brace.GetValue(Brace.XmlKey);
        if (text != null && text != string.Empty)
        {
            using (var reader = new StringReader(text))
            {
                string line;
                // StringReader.ReadLine splits on \r, \n or \r\n and returns null at the end.
                // Because of this, a trailing line break adds no empty entry.
                while ((line = reader.ReadLine()) != null)
                {
                    this.ReportLines.Add(line);
                }
            }
        }
    }

    /// <summary>
    /// First derives the per-axis ratio caps, then computes the step sizes for the chosen shape and
    /// passes them to that shape's writer. Steps come from two sources. With a nonzero count, step
    /// = span / count. With a zero count, the value from the properties is kept unless span / step
    /// would exceed the cap, in which case step = span / cap. Shapes outside 1 to 4 write nothing.
    /// </summary>
    private void WriteSection(
        double countX, double limitX, double countY, double limitY, double shearFactor,
        ItemKind2 kind, DesignOption option, RegionBuilder2 builder, NamedItem3 item,
        List<string> lines, string label, bool isBraced, SectionShape shape, double ratio,
        double top, double side, double bottom, double web, double flange, double edge,
        double depth, double width, double thickness, double cover, double area,
        double inertia, double torsion, double length, double centroid, double weight,
        double limit)
    {
        // All four ratios start from the same material ratio. The first ApplyFactors call uses the
        // real kind, and the second always uses kind 6 to get the alternative values.
        double maxRatioX = ratio;
        double maxRatioY = ratio;
        double altRatioX = ratio;
        double altRatioY = ratio;

        NamedItem3.ApplyFactors(shape, kind, option, shearFactor, ref maxRatioX, ref maxRatioY);
        NamedItem3.ApplyFactors(shape, (ItemKind2)6, option, shearFactor, ref altRatioX, ref altRatioY);

        // Only the primary ratios are reduced by 1 percent. The alternative ratios and the limits
        // are not.
        maxRatioX *= 0.99;
        maxRatioY *= 0.99;

        // cap = min(primary, max(limit, alternative)). For example, with primary 29.7, alternative
        // 25 and limit 20, the cap is 25. With limit 40, it is 29.7.
        maxRatioX = Math.Min(maxRatioX, Math.Max(limitX, altRatioX));
        maxRatioY = Math.Min(maxRatioY, Math.Max(limitY, altRatioY));

        switch (shape)
        {
            case (SectionShape)2:
            {
                // Both spans are computed from the starting steps, before either step is adjusted.
                // For example, side 10, bottom 8, centroid 4 and length 2 give stepX 0.2, stepY
                // 0.125, spanX 9.75 and spanY 7.6. With a cap of 25, 9.75 / 0.2 = 48.75 exceeds
                // 25, so stepX becomes 0.39. Likewise stepY becomes 0.304.
                double stepX = centroid * 0.5 / side;
                double stepY = length * 0.5 / bottom;
                double spanX = side - 2.0 * stepY;
                double spanY = bottom - 2.0 * stepX;

                if (countX != 0.0)
                {
                    stepX = spanX / countX;
                }
                else if (spanX / stepX > maxRatioX)
                {
                    stepX = spanX / maxRatioX;
                }

                if (countY != 0.0)
                {
                    stepY = spanY / countY;
                }
                else if (spanY / stepY > maxRatioY)
                {
                    stepY = spanY / maxRatioY;
                }

                // Shape 2 receives the smaller of edge and depth, and the smaller of width and
                // thickness, as single values. It also writes no limit line.
                WriteShape2Report(lines, label, bottom, side, stepX, stepY, top, length, centroid, web, flange,
                    Math.Min(edge, depth), Math.Min(width, thickness), inertia, torsion, cover, area, weight);
                return;
            }
            case (SectionShape)3:
            {
                // Differs from shape 2: stepY uses the whole length, not half, and spanX is the
                // whole side with nothing subtracted. For example, length 2 and bottom 8 give
                // stepY 0.25.
                double stepX = centroid * 0.5 / side;
                double stepY = length / bottom;
                double spanX = side;
                double spanY = bottom - 2.0 * stepX;

                if (countX != 0.0)
                {
                    stepX = spanX / countX;
                }
                else if (spanX / stepX > maxRatioX)
                {
                    stepX = spanX / maxRatioX;
                }

                if (countY != 0.0)
                {
                    stepY = spanY / countY;
                }
                else if (spanY / stepY > maxRatioY)
                {
                    stepY = spanY / maxRatioY;
                }

                // Shape 3 merges only edge and depth. Width and thickness are written separately,
                // followed by the segment limit.
                WriteShape3Report(lines, label, bottom, side, stepX, stepY, top, length, centroid, web, flange,
                    Math.Min(edge, depth), width, thickness, inertia, torsion, cover, area, weight, limit);
                return;
            }
            case (SectionShape)1:
            {
                // For a braced section, the dimensions come from six brace conversions instead of
                // from side and bottom.
                if (isBraced)
                {
                    double braceHeight = builder.ApplyConversions(item, new CalcerKey[] { BraceCommand.HeightKey });
                    double stepY = builder.ApplyConversions(item, new CalcerKey[] { BraceCommand.Depth });
                    double braceWidth = builder.ApplyConversions(item, new CalcerKey[] { BraceCommand.WidthKey });
                    double braceGap = builder.ApplyConversions(item, new CalcerKey[] { BraceCommand.Gap });
                    double braceSpacing = builder.ApplyConversions(item, new CalcerKey[] { BraceCommand.Spacing });
                    double braceMargin = builder.ApplyConversions(item, new CalcerKey[] { BraceCommand.Margin });

                    // Splits centroid between the two brace parts in proportion to their shares.
                    // For example, width 2 with gap 3 gives shareA 6, and spacing 4 with margin 1
                    // gives shareB 4. With centroid 10, stepA = 10 × 6/10 / 2 = 3 and stepB = 10 ×
                    // 4/10 / 4 = 1.
                    double shareA = braceWidth * braceGap;
                    double shareB = braceSpacing * braceMargin;

                    double stepA = centroid * shareA / (shareA + shareB) / braceWidth;
                    double stepB = centroid * shareB / (shareA + shareB) / braceSpacing;
                    // stepY is taken from length over braceHeight, and the clear height subtracts
                    // the starting stepA and stepB. With braceHeight 12 in the example above,
                    // clearHeight is 8.
                    stepY = length / braceHeight;

                    double halfWidth = braceWidth / 2.0;
                    double halfSpacing = braceSpacing / 2.0;
                    double clearHeight = braceHeight - stepA - stepB;

                    // A single countX divides both half-widths. Without a count, each half is
                    // capped separately against maxRatioX.
                    if (countX != 0.0)
                    {
                        stepA = halfWidth / countX;
                        stepB = halfSpacing / countX;
                    }
                    else
                    {
                        if (halfWidth / stepA > maxRatioX)
                        {
                            stepA = halfWidth / maxRatioX;
                        }

                        if (halfSpacing / stepB > maxRatioX)
                        {
                            stepB = halfSpacing / maxRatioX;
                        }
                    }

                    if (countY != 0.0)
                    {
                        stepY = clearHeight / countY;
                    }
                    else if (clearHeight / stepY > maxRatioY)
                    {
                        stepY = clearHeight / maxRatioY;
                    }

                    WriteBracedReport(lines, label, braceHeight, braceWidth, stepA, stepY, braceSpacing, stepB,
                        top, length, centroid, web, flange, edge, depth, width, thickness,
                        inertia, torsion, cover, area, weight, limit);
                    return;
                }

                // Unbraced shape 1 spans only half the side. For example, side 10 and centroid 4
                // give spanX 5 and stepX 0.2. A cap of 25 is therefore not exceeded, because 5 /
                // 0.2 is exactly 25.
                double stepX = centroid * 0.5 / side;
                double stepV = length / bottom;
                double spanX = side / 2.0;
                double spanY = bottom - 2.0 * stepX;

                if (countX != 0.0)
                {
                    stepX = spanX / countX;
                }
                else if (spanX / stepX > maxRatioX)
                {
                    stepX = spanX / maxRatioX;
                }

                if (countY != 0.0)
                {
                    stepV = spanY / countY;
                }
                else if (spanY / stepV > maxRatioY)
                {
                    stepV = spanY / maxRatioY;
                }

                WriteShape1Report(lines, label, bottom, side, stepX, stepV, top, length, centroid, web, flange,
                    edge, depth, width, thickness, inertia, torsion, cover, area, weight, limit);
                return;
            }
            case (SectionShape)4:
            {
                // edgeStep = maxRatioX × sqrt(centroid × 0.25 / maxRatioX), which equals
                // sqrt(centroid × 0.25 × maxRatioX). It is then limited to side/2 − stepY, and not
                // below 0. For example, centroid 4 with a cap of 25 gives 5. With side 10, length
                // 2 and bottom 8, stepY is 0.125, so edgeStep becomes 4.875, innerWidth 0.25 and
                // stepX about 0.2051.
                double stepY = length / 2.0 / bottom;
                double edgeStep = maxRatioX * Math.Sqrt(centroid * 0.25 / maxRatioX);
                double maxEdgeStep = Math.Max(side / 2.0 - stepY, 0.0);
                edgeStep = Math.Min(edgeStep, maxEdgeStep);
                double innerWidth = side - 2.0 * edgeStep;
                double stepX = centroid * 0.25 / edgeStep;
                double spanY = bottom - 2.0 * stepX;

                // Here countX divides the edge step itself, not the full side.
                if (countX != 0.0)
                {
                    stepX = edgeStep / countX;
                }
                else if (edgeStep / stepX > maxRatioX)
                {
                    stepX = edgeStep / maxRatioX;
                }

                if (countY != 0.0)
                {
                    stepY = spanY / countY;
                }
                else if (spanY / stepY > maxRatioY)
                {
                    stepY = spanY / maxRatioY;
                }

                // Shape 4 adds innerWidth, the side left between the two edge steps, after the two
                // step lines.
                WriteShape4Report(lines, label, bottom, side, stepX, stepY, innerWidth, top, length, centroid, web, flange,
                    Math.Min(edge, depth), Math.Min(width, thickness), inertia, torsion, cover, area, weight, limit);
                return;
            }
            // A shape that none of the cases handle leaves the lines untouched.
            default:
                return;
        }
    }

    /// <summary>
    /// Writes one line as decoded prefix, value, then decoded suffix. Math.Round to 4 places uses
    /// round-half-to-even, and ToString uses the current culture. For example, 0.123456 becomes
    /// 0.1235, and the decimal separator follows the culture.
    /// </summary>
    private static void AddValue(List<string> lines, int prefixKey, double value, int suffixKey)
    {
        lines.Add(StringDecoder.GetString(prefixKey) + Math.Round(value, 4).ToString() + StringDecoder.GetString(suffixKey));
    }

    /// <summary>
    /// Wraps the label between two fixed decoded strings. An empty label still produces a line.
    /// </summary>
    private static void AddLabel(List<string> lines, string label)
    {
        lines.Add(StringDecoder.GetString(995023830) + label + StringDecoder.GetString(995023842));
    }

    /// <summary>
    /// Writes the shape 4 block: an opening line, the label, 18 values in this fixed order, then a
    /// closing line. The innerWidth line appears only in this block.
    /// </summary>
    private void WriteShape4Report(List<string> lines, string label, double bottom, double side, double stepX, double stepY,
        double innerWidth, double top, double length, double centroid, double web, double flange, double edgeOrDepth,
        double widthOrThickness, double inertia, double torsion, double cover, double area, double weight, double limit)
    {
        lines.Add(StringDecoder.GetString(995023665));
        AddLabel(lines, label);
        AddValue(lines, 995023859, bottom, 995023747);
        AddValue(lines, 995023764, side, 995023780);
        AddValue(lines, 995023801, stepX, 995023432);
        AddValue(lines, 995023452, stepY, 995023471);
        AddValue(lines, 995023459, innerWidth, 995023373);
        AddValue(lines, 995023360, top, 995023376);
        AddValue(lines, 995023397, length, 995023415);
        AddValue(lines, 995023562, centroid, 995023572);
        AddValue(lines, 995023595, web, 995023605);
        AddValue(lines, 995023496, flange, 995023514);
        AddValue(lines, 995023529, edgeOrDepth, 995023547);
        AddValue(lines, 995024206, widthOrThickness, 995024216);
        AddValue(lines, 995024239, inertia, 995024249);
        AddValue(lines, 995024140, torsion, 995024158);
        AddValue(lines, 995024173, cover, 995024191);
        AddValue(lines, 995024178, area, 995024348);
        AddValue(lines, 995024339, weight, 995024355);
        AddValue(lines, 995024372, limit, 995024263);
        lines.Add(StringDecoder.GetString(995024283));
    }

    /// <summary>
    /// Uses the same opening and closing lines as WriteShape1Report. It additionally writes
    /// braceSpacing and stepB after the step lines, and writes edge, depth, width and thickness as
    /// separate values.
    /// </summary>
    private void WriteBracedReport(List<string> lines, string label, double braceHeight, double braceWidth, double stepA,
        double stepY, double braceSpacing, double stepB, double top, double length, double centroid, double web,
        double flange, double edge, double depth, double width, double thickness, double inertia, double torsion,
        double cover, double area, double weight, double limit)
    {
        lines.Add(StringDecoder.GetString(995024315));
        AddLabel(lines, label);
        AddValue(lines, 995023859, braceHeight, 995023747);
        AddValue(lines, 995023965, braceWidth, 995023980);
        AddValue(lines, 995023801, stepA, 995023432);
        AddValue(lines, 995023452, stepY, 995023471);
        AddValue(lines, 995023968, braceSpacing, 995023986);
        AddValue(lines, 995023873, stepB, 995023891);
        AddValue(lines, 995023360, top, 995023376);
        AddValue(lines, 995023397, length, 995023415);
        AddValue(lines, 995023562, centroid, 995023572);
        AddValue(lines, 995023595, web, 995023605);
        AddValue(lines, 995023496, flange, 995023514);
        AddValue(lines, 995023910, edge, 995024077);
        AddValue(lines, 995024093, depth, 995024104);
        AddValue(lines, 995024120, width, 995024007);
        AddValue(lines, 995024023, thickness, 995024034);
        AddValue(lines, 995024239, inertia, 995024249);
        AddValue(lines, 995024140, torsion, 995024158);
        AddValue(lines, 995024173, cover, 995024191);
        AddValue(lines, 995024178, area, 995024348);
        AddValue(lines, 995024339, weight, 995024355);
        AddValue(lines, 995024372, limit, 995024263);
        lines.Add(StringDecoder.GetString(995024050));
    }

    /// <summary>
    /// Same keys and order as the braced block, minus the spacing and second-step lines. side is
    /// written under the key that the braced block uses for braceWidth.
    /// </summary>
    private void WriteShape1Report(List<string> lines, string label, double bottom, double side, double stepX, double stepY,
        double top, double length, double centroid, double web, double flange, double edge, double depth, double width,
        double thickness, double inertia, double torsion, double cover, double area, double weight, double limit)
    {
        lines.Add(StringDecoder.GetString(995024315));
        AddLabel(lines, label);
        AddValue(lines, 995023859, bottom, 995023747);
        AddValue(lines, 995023965, side, 995023980);
        AddValue(lines, 995023801, stepX, 995023432);
        AddValue(lines, 995023452, stepY, 995023471);
        AddValue(lines, 995023360, top, 995023376);
        AddValue(lines, 995023397, length, 995023415);
        AddValue(lines, 995023562, centroid, 995023572);
        AddValue(lines, 995023595, web, 995023605);
        AddValue(lines, 995023496, flange, 995023514);
        AddValue(lines, 995023910, edge, 995024077);
        AddValue(lines, 995024093, depth, 995024104);
        AddValue(lines, 995024120, width, 995024007);
        AddValue(lines, 995024023, thickness, 995024034);
        AddValue(lines, 995024239, inertia, 995024249);
        AddValue(lines, 995024140, torsion, 995024158);
        AddValue(lines, 995024173, cover, 995024191);
        AddValue(lines, 995024178, area, 995024348);
        AddValue(lines, 995024339, weight, 995024355);
        AddValue(lines, 995024372, limit, 995024263);
        lines.Add(StringDecoder.GetString(995024050));
    }

    /// <summary>
    /// Has its own opening and closing lines. It writes the merged edge/depth value, then width and
    /// thickness separately, and ends with the limit.
    /// </summary>
    private void WriteShape3Report(List<string> lines, string label, double bottom, double side, double stepX, double stepY,
        double top, double length, double centroid, double web, double flange, double edgeOrDepth, double width,
        double thickness, double inertia, double torsion, double cover, double area, double weight, double limit)
    {
        lines.Add(StringDecoder.GetString(995024727));
        AddLabel(lines, label);
        AddValue(lines, 995023859, bottom, 995023747);
        AddValue(lines, 995023965, side, 995023980);
        AddValue(lines, 995023801, stepX, 995023432);
        AddValue(lines, 995023452, stepY, 995023471);
        AddValue(lines, 995023360, top, 995023376);
        AddValue(lines, 995023397, length, 995023415);
        AddValue(lines, 995023562, centroid, 995023572);
        AddValue(lines, 995023595, web, 995023605);
        AddValue(lines, 995023496, flange, 995023514);
        AddValue(lines, 995023529, edgeOrDepth, 995023547);
        AddValue(lines, 995024120, width, 995024007);
        AddValue(lines, 995024023, thickness, 995024034);
        AddValue(lines, 995024239, inertia, 995024249);
        AddValue(lines, 995024140, torsion, 995024158);
        AddValue(lines, 995024173, cover, 995024191);
        AddValue(lines, 995024178, area, 995024348);
        AddValue(lines, 995024339, weight, 995024355);
        AddValue(lines, 995024372, limit, 995024263);
        lines.Add(StringDecoder.GetString(995024767));
    }

    /// <summary>
    /// The only block without a limit line. Its first value line uses a prefix and suffix pair that
    /// the other blocks do not use.
    /// </summary>
    private void WriteShape2Report(List<string> lines, string label, double bottom, double side, double stepX, double stepY,
        double top, double length, double centroid, double web, double flange, double edgeOrDepth,
        double widthOrThickness, double inertia, double torsion, double cover, double area, double weight)
    {
        lines.Add(StringDecoder.GetString(995024646));
        AddLabel(lines, label);
        AddValue(lines, 995024658, bottom, 995024701);
        AddValue(lines, 995023764, side, 995023780);
        AddValue(lines, 995023801, stepX, 995023432);
        AddValue(lines, 995023452, stepY, 995023471);
        AddValue(lines, 995023360, top, 995023376);
        AddValue(lines, 995023397, length, 995023415);
        AddValue(lines, 995023562, centroid, 995023572);
        AddValue(lines, 995023595, web, 995023605);
        AddValue(lines, 995023496, flange, 995023514);
        AddValue(lines, 995023529, edgeOrDepth, 995023547);
        AddValue(lines, 995024206, widthOrThickness, 995024216);
        AddValue(lines, 995024239, inertia, 995024249);
        AddValue(lines, 995024140, torsion, 995024158);
        AddValue(lines, 995024173, cover, 995024191);
        AddValue(lines, 995024178, area, 995024348);
        AddValue(lines, 995024339, weight, 995024355);
        lines.Add(StringDecoder.GetString(995024689));
    }

    /// <summary>
    /// These accessors expose the stored references directly. Replacing a table does not change
    /// ReportLines, and changes made to a returned collection affect this report.
    /// </summary>
    internal IEnumerable<IEnumerable<(string, object[])>> PrimaryRows
    {
        get { return primaryRows; }
        set { primaryRows = value; }
    }

    internal IEnumerable<IEnumerable<(string, object[])>> SecondaryRows
    {
        get { return secondaryRows; }
        set { secondaryRows = value; }
    }

    /// <summary>
    /// Returns the stored dictionary itself, not a copy. It is null unless the first constructor or
    /// SetPropertyGroups supplied one.
    /// </summary>
    internal Dictionary<string, List<Dictionary<string, string>>> GetPropertyGroups()
    {
        return propertyGroups;
    }

    internal void SetPropertyGroups(Dictionary<string, List<Dictionary<string, string>>> groups)
    {
        propertyGroups = groups;
    }

    internal IEnumerable<IEnumerable<(string, object[])>> TertiaryRows
    {
        get { return tertiaryRows; }
        set { tertiaryRows = value; }
    }

    internal IEnumerable<IEnumerable<(string, object[])>> QuaternaryRows
    {
        get { return quaternaryRows; }
        set { quaternaryRows = value; }
    }

    internal string GetElementLabel()
    {
        return elementLabel;
    }

    internal void SetElementLabel(string label)
    {
        elementLabel = label;
    }

    internal NamedItem3 GetElement()
    {
        return element;
    }

    /// <summary>
    /// Replaces only the element. elementLabel keeps its old text unless SetElementLabel is called
    /// too.
    /// </summary>
    internal void SetElement(NamedItem3 value)
    {
        element = value;
    }

    internal OperatorKind GetMaterial()
    {
        return material;
    }

    internal void SetMaterial(OperatorKind value)
    {
        material = value;
    }

    internal int GetInstanceId()
    {
        return instanceId;
    }

    internal void SetInstanceId(int value)
    {
        instanceId = value;
    }

    /// <summary>
    /// A null item gives an empty string. Otherwise the label is the item's own name, and version
    /// does not affect the result.
    /// </summary>
    internal static string BuildElementLabel(NamedItem3 item, BuildingDB.DB.EtabsVersion version)
    {
        if (item == null)
        {
            return string.Empty;
        }
        return item.ReadName();
    }
}
