/*
 * Computes a reinforcement ratio for a calculator function: the summed cross-sectional area of the
 * bars divided by the net area of the section regions. TryEvaluate reads the operator, sections
 * and reinforcements from the host and resolves each bar diameter against the same source. It
 * returns false with a null result when a lookup fails, and true with zero when the operator or
 * type code does not apply. getSectionArea turns the sampled points of each contour into an area.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
internal sealed class RegionAreaCalculator : CalcerFunction
{
    /// <summary>
    /// Forwards the scope and key to the base, together with false and a name decoded from a
    /// number.
    /// </summary>
    internal RegionAreaCalculator(CalcerScope b, CalcerKey e) : base(b, e, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(CalcerInterop.ICalcerHost b, out object e)
    {
        double dtaAreaXCurve = 0d;
        ValuePair pair = b as ValuePair;
        // If the host is not a ValuePair, diameters are resolved against an empty source that
        // holds no hosts.
        CalcerInterop.ICalcerHost source = (pair != null) ? pair.First() : new EmptyDataSource(new CalcerInterop.ICalcerHost[] { });
        if (!b.TryGetValue2(NamedItem3.Operator, out object ap))
        {
            e = null;
            return false;
        }
        OperatorKind operatorKind = (dynamic)ap;
        // An operator that is not a ConvertedValue is still a success, with a ratio of 0.
        if (!(operatorKind is ConvertedValue))
        {
            e = 0d;
            return true;
        }
        if (!new ValuePair(source, operatorKind).TryResolve(ConvertedValue.HeaderColumn, out object typeCodeValue))
        {
            e = null;
            return false;
        }
        CalcerTypeCode typeCode = (dynamic)typeCodeValue;
        // Only number-typed results get a ratio; any other type code returns 0 with success.
        if (typeCode.Value != CalcerTypeCodeValue.Number)
        {
            e = 0;
            return true;
        }
        if (!b.TryGetValue2(NamedItem3.Sections, out object sectionsValue))
        {
            e = null;
            return false;
        }
        System.Collections.Generic.IEnumerable<CalcerInterop.BodySet> sections = ((dynamic)sectionsValue);
        if (!b.TryGetValue2(NamedItem3.Reinforcements, out object reinfsValue))
        {
            e = null;
            return false;
        }
        System.Collections.Generic.IEnumerable<CalcerInterop.BDSRRIS> reinfs = ((dynamic)reinfsValue);
        dtaAreaXCurve = 0;
        foreach (CalcerInterop.BodySet section in sections)
        {
            // Sections without an owner add nothing to the area.
            if (section.GetOwner() != null)
            {
                foreach (Region sss in section.GetRegions())
                {
                    bool isOuterContour = true;
                    foreach (ICurve rc in sss.ContourList)
                    {
                        // Each contour is sampled into points with parameters 30 and 30. The
                        // first contour is the outer boundary and its area is added; inner
                        // contours (holes) are subtracted from the total.
                        double contourArea = Math.Abs(getSectionArea(GeometryHelper.SampleOutlinePoints(rc, 30, 30)));
                        dtaAreaXCurve += isOuterContour ? contourArea : -contourArea;
                        isOuterContour = false;
                    }
                }
            }
        }
        double areaReinf = 0d;
        if (reinfs != null)
        {
            foreach (CalcerInterop.BDSRRIS reinf in reinfs)
            {
                // A single bar adds πd²/4, so a diameter of 16 adds about 201.06.
                if (reinf != null && reinf.GetRebar() != null && reinf.GetSource().Kind == EntityKind.SingleBar)
                {
                    if (!new ValuePair(source, reinf.GetRebar())
                        .TryResolve(Rebar.DiameterKey, out object vlr))
                    {
                        e = null;
                        return false;
                    }
                    double gf = (dynamic)vlr;

                    areaReinf += (Math.PI * gf * gf) / 4.0;
                }
                else if (reinf != null && reinf.GetSource().Kind == EntityKind.BarGrid)
                {
                    // Element 3 is the row count and element 4 the column count. Corners use the
                    // rebar in element 5, the other edge cells use element 6, and interior cells
                    // are skipped. With a 3 by 4 grid, that gives 4 corner bars, 6 edge bars, and
                    // 2 interior cells that are skipped.
                    double nrr = (dynamic)reinf.Elements[3];
                    double ncr = (dynamic)reinf.Elements[4];

                    for (int i = 0; i < nrr; i++)//rows
                    {
                        for (int j = 0; j < ncr; j++)//cols
                        {
                            Rebar gf;
                            if ((i == 0 || i == nrr - 1) && (j == 0 || j == ncr - 1))
                                gf = (dynamic)reinf.Elements[5];
                            else if (!(i == 0 || i == nrr - 1 || j == 0 || j == ncr - 1))
                                continue;
                            else
                                gf = (dynamic)reinf.Elements[6];
                            if (!new ValuePair(source, gf)
                                .TryResolve(Rebar.DiameterKey, out object leg))
                            {
                                e = null;
                                return false;
                            }
                            double r = (dynamic)leg;

                            areaReinf += (Math.PI * r * r) / 4.0;

                        }
                    }
                }
                else if (reinf != null && reinf.GetSource().Kind == EntityKind.BarRow)
                {
                    // Element 2 is the bar count, and each of those bars uses the same rebar from
                    // element 3.
                    double ss = (dynamic)reinf.Elements[2];
                    Rebar aa = (dynamic)reinf.Elements[3];

                    for (int i = 0; i < ss; i++)//side
                    {
                        if (!new ValuePair(source, aa)
                            .TryResolve(Rebar.DiameterKey, out object new_))
                        {
                            e = null;
                            return false;
                        }
                        double ga = (dynamic)new_;


                        areaReinf += (Math.PI * ga * ga) / 4.0;
                    }
                }
                else if (reinf != null && reinf.GetSource().Kind == EntityKind.BarLine)
                {
                    double bbb = (dynamic)reinf.Elements[2];
                    // The flag in element 3 decides whether the first and last positions count.
                    // With five positions and the flag false, only the three inner bars are added.
                    bool ccc = (dynamic)reinf.Elements[3];
                    Rebar ddb = (dynamic)reinf.Elements[4];

                    for (int i = 0; i < bbb; i++)//side
                    {
                        if ((i != 0 && i != bbb - 1) || ccc)
                        {

                            if (!new ValuePair(source, ddb)
                                .TryResolve(Rebar.DiameterKey, out object ddd))
                            {
                                e = null;
                                return false;
                            }
                            double eee = (dynamic)ddd;


                            areaReinf += (Math.PI * eee * eee) / 4.0;
                        }
                    }
                }
            }
        }
        e = 0d;
        // Below this threshold, the ratio stays 0 rather than dividing by a near-zero area. The
        // absolute value covers a negative net area too.
        if (Math.Abs(dtaAreaXCurve) > 0.00001)
            e = areaReinf / dtaAreaXCurve;
        return true;
    }

    /// <summary>
    /// Each step adds the trapezoid between two consecutive points and the x-axis; with fewer than
    /// two points the area is 0.
    /// </summary>
    private double getSectionArea(IList<Point3D> contourPoints)
    {
        double sumaAreaTrapPositiva = 0;
        for (int i = 0; i < contourPoints.Count - 1; i++)
        {
            double dx = contourPoints[i + 1].X - contourPoints[i].X;
            double y0 = contourPoints[i].Y;
            double y1 = contourPoints[i + 1].Y;
            // For example, (0,0),(2,0),(2,1),(0,1),(0,0) gives 0, 0, -2 and 0, so the returned
            // area is 2.
            sumaAreaTrapPositiva += dx * (y0 + y1) / 2.0; // area del trapecio superior

        }
        return Math.Abs(sumaAreaTrapPositiva);
    }
}
