/*
 * Reads frame-section reinforcement data from a CSi model through cSapModel.PropFrame and turns it
 * into design objects built over calcModel.sections and calcModel. Each Resolve/Apply method makes
 * one API call, treats a zero return as success, and rescales lengths by lengthScale and areas by
 * its square. It then looks up the named materials in calcModel.buildings and the bar sizes in
 * calcModel.rebars before constructing the design object. A missing material gives -1; otherwise
 * the API's own status code is returned. Name lookups are exact, except in FindSectionByName,
 * which ignores case and can drop a trailing ".0".
 */
using System;

using System.Collections.Generic;

using System.Linq;

using CSiAPIv1;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// Returns the first entry in calcModel.buildings whose name matches ignoring case, or null;
    /// e.g. "C30.0" with "C30" among knownNames is looked up as "C30".
    /// </summary>
    private ConvertedValue FindSectionByName(string name, HashSet<string> knownNames)
    {
        var lookupName = name;
        // StripDefaultSuffix returns null when nothing is stripped, so the ?? keeps the name as
        // given.
        lookupName = StripDefaultSuffix(lookupName, knownNames.ToArray()) ?? lookupName;
        return calcModel.buildings.Where(p => p.GetName().ToLower() == lookupName.ToLower()).FirstOrDefault();
    }

    /// <summary>
    /// Returns the name without a final ".0" only when that shorter name is one of the candidates,
    /// else null. Names under three characters are skipped so a prefix of at least one character
    /// remains; e.g. "A.0" gives "A" if "A" is listed.
    /// </summary>
    private string StripDefaultSuffix(string name, string[] candidates)
    {
        var length = name.Length;
        if (length < 3)
        {
            return null;
        }

        var text = name.Substring(0, length - 2);
        if (name[length - 2] == '.' && name[length - 1] == '0' && candidates.Contains(text))
        {
            return text;
        }

        return null;
    }

    /// <summary>
    /// Dispatches on designType: 0 builds AngleKeys directly, 1 reads column rebar data, 2 reads
    /// beam rebar data. Any other value does nothing and returns 0.
    /// </summary>
    private int ResolveRebarSection(string sectionName, ConvertedValue material, int designType, double secondaryDimension, double primaryDimension, double dimension3, double dimension4, double dimension5, double dimension6, cSapModel sapModel, double lengthScale, double otherScale)
    {
        int num = 0;
        if (designType == 0)
        {
            new AngleKeys(calcModel.sections, calcModel, sectionName, primaryDimension, secondaryDimension, material, true, false);
        }
        else if (designType == 1)
        {
            string matPropLong = string.Empty;
            string matPropConfine = string.Empty;
            int pattern = 0;
            int confineType = 0;
            double cover = 0.0;
            int numberCBars = 0;
            int numberR3Bars = 0;
            int numberR2Bars = 0;
            string rebarSize = string.Empty;
            string tieSize = string.Empty;
            double tieSpacing = 0.0;
            int number2DirTieBars = 0;
            int number3DirTieBars = 0;
            bool toBeDesigned = false;
            string extraBarSize = string.Empty;
            double firstArea = 0.0;
            double secondArea = 0.0;
            // A nonzero status skips all further work and is returned as is.
            num = sapModel.PropFrame.GetRebarColumn_1(sectionName, ref matPropLong, ref matPropConfine, ref pattern, ref confineType, ref cover, ref numberCBars, ref numberR3Bars, ref numberR2Bars, ref rebarSize, ref tieSize, ref tieSpacing, ref number2DirTieBars, ref number3DirTieBars, ref toBeDesigned, ref extraBarSize, ref firstArea, ref secondArea);
            if (num == 0)
            {
                // Lengths scale linearly and areas quadratically; with lengthScale 1000, a cover
                // of 0.04 becomes 40 and an area of 0.0005 becomes 500.
                cover *= lengthScale;
                tieSpacing *= lengthScale;
                firstArea *= lengthScale * lengthScale;
                secondArea *= lengthScale * lengthScale;
                // Both material names must exist in calcModel.buildings, or the method returns -1
                // before any rebar is chosen.
                if (calcModel.buildings.Where((ConvertedValue p2) => p2.GetName() == matPropLong).FirstOrDefault() == null)
                {
                    return -1;
                }

                if (calcModel.buildings.Where((ConvertedValue p2) => p2.GetName() == matPropConfine).FirstOrDefault() == null)
                {
                    return -1;
                }

                Rebar firstRebar = calcModel.rebars.Where((Rebar j2) => j2.GetName() == rebarSize).FirstOrDefault();
                Rebar secondRebar = calcModel.rebars.Where((Rebar j2) => j2.GetName() == extraBarSize).FirstOrDefault();
                Rebar thirdRebar = calcModel.rebars.Where((Rebar j2) => j2.GetName() == tieSize).FirstOrDefault();
                if (firstRebar == null)
                {
                    // When the named bar size is absent, the bar whose area is closest to the
                    // reported area is taken. OrderBy is stable, so on equal distances the earlier
                    // bar in calcModel.rebars wins.
                    firstRebar = calcModel.rebars.Select((Rebar j2) => (j2, Math.Abs(j2.Area - firstArea))).OrderBy<(Rebar, double), double>(((Rebar, double) iid) => iid.Item2).FirstOrDefault().Item1;
                }

                if (secondRebar == null)
                {
                    secondRebar = calcModel.rebars.Select((Rebar j2) => (j2, Math.Abs(j2.Area - secondArea))).OrderBy<(Rebar, double), double>(((Rebar, double) j2) => j2.Item2).FirstOrDefault().Item1;
                }

                if (thirdRebar == null)
                {
                    // A missing tie size falls back to the smallest bar area, since no tie area is
                    // reported.
                    thirdRebar = calcModel.rebars.Select((Rebar j2) => (j2, j2.Area)).OrderBy<(Rebar, double), double>(((Rebar, double) j2) => j2.Item2).FirstOrDefault().Item1;
                }

                // With an empty calcModel.rebars the fallbacks yield a default tuple whose Item1
                // is null, so nothing is built and num stays 0.
                if (firstRebar != null && secondRebar != null && thirdRebar != null)
                {
                    // material must be a ConcreteMaterial here; the cast throws outside any try
                    // otherwise. toBeDesigned is passed negated.
                    new ColumnDesign(calcModel.sections, calcModel, sectionName, primaryDimension, secondaryDimension, (ConcreteMaterial)material, firstRebar, secondRebar, thirdRebar, numberR3Bars, numberR2Bars, true, false, cover, number2DirTieBars, number3DirTieBars, false, 10.0, 10.0, tieSpacing, !toBeDesigned, true);
                }
            }
        }
        else if (designType == 2)
        {
            string matPropLong = null;
            string matPropConfine = null;
            double coverTop = 0.0;
            double coverBottom = 0.0;
            double topLeftArea = 0.0;
            double topRightArea = 0.0;
            double bottomLeftArea = 0.0;
            double bottomRightArea = 0.0;
            num = sapModel.PropFrame.GetRebarBeam(sectionName, ref matPropLong, ref matPropConfine, ref coverTop, ref coverBottom, ref topLeftArea, ref topRightArea, ref bottomLeftArea, ref bottomRightArea);
            // Covers are scaled before the status is checked; on failure they are not used.
            coverTop *= lengthScale;
            coverBottom *= lengthScale;
            if (num == 0)
            {
                ConvertedValue longMaterial = calcModel.buildings.Where((ConvertedValue j2) => j2.GetName() == matPropLong).FirstOrDefault();
                if (longMaterial == null)
                {
                    return -1;
                }

                ConvertedValue confineMaterial = calcModel.buildings.Where((ConvertedValue j2) => j2.GetName() == matPropConfine).FirstOrDefault();
                if (confineMaterial == null)
                {
                    return -1;
                }

                // Any exception while building the definition is swallowed, and the method
                // then returns -1.
                try
                {
                    // Concrete sections get a beam definition with both looked-up materials cast
                    // to Dimension. Any other material falls back to the same AngleKeys used for
                    // designType 0.
                    if (material is ConcreteMaterial)
                    {
                        new BeamDesignResultJob(calcModel.sections, calcModel, sectionName, primaryDimension, secondaryDimension, (ConcreteMaterial)material, (Dimension)longMaterial, (Dimension)confineMaterial, coverTop, coverBottom, true, false);
                    }
                    else
                    {
                        new AngleKeys(calcModel.sections, calcModel, sectionName, primaryDimension, secondaryDimension, material, true, false);
                    }
                }
                catch
                {
                    // An exception, such as a failed Dimension cast, is turned into a -1 status.
                    num = -1;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Same flow as ResolveRebarSection, but designTypes 0 and 2 both take the legacy path, which
    /// uses only primaryDimension.
    /// </summary>
    private int ResolveRebarColumn(string sectionName, ConvertedValue material, int designType, double secondaryDimension, double primaryDimension, double dimension3, double dimension4, double dimension5, double dimension6, cSapModel sapModel, double lengthScale, double otherScale)
    {
        int num = 0;
        if (designType == 0 || designType == 2)
        {
            // No API call is made on this path, so it always returns 0.
            new ColumnDesignLegacyJob(calcModel.sections, calcModel, sectionName, primaryDimension, material, true, false);
        }
        else if (designType == 1)
        {
            string matPropLong = string.Empty;
            string matPropConfine = string.Empty;
            int pattern = 0;
            int confineType = 0;
            double cover = 0.0;
            int numberCBars = 0;
            int numberR3Bars = 0;
            int numberR2Bars = 0;
            string rebarSize = string.Empty;
            string tieSize = string.Empty;
            double tieSpacing = 0.0;
            int number2DirTieBars = 0;
            int number3DirTieBars = 0;
            bool toBeDesigned = false;
            string extraBarSize = string.Empty;
            double firstArea = 0.0;
            double secondArea = 0.0;
            num = sapModel.PropFrame.GetRebarColumn_1(sectionName, ref matPropLong, ref matPropConfine, ref pattern, ref confineType, ref cover, ref numberCBars, ref numberR3Bars, ref numberR2Bars, ref rebarSize, ref tieSize, ref tieSpacing, ref number2DirTieBars, ref number3DirTieBars, ref toBeDesigned, ref extraBarSize, ref firstArea, ref secondArea);
            if (num == 0)
            {
                cover *= lengthScale;
                tieSpacing *= lengthScale;
                firstArea *= lengthScale * lengthScale;
                secondArea *= lengthScale * lengthScale;
                if (calcModel.buildings.Where((ConvertedValue p2) => p2.GetName() == matPropLong).FirstOrDefault() == null)
                {
                    return -1;
                }

                if (calcModel.buildings.Where((ConvertedValue p2) => p2.GetName() == matPropConfine).FirstOrDefault() == null)
                {
                    return -1;
                }

                Rebar firstRebar = calcModel.rebars.Where((Rebar j2) => j2.GetName() == rebarSize).FirstOrDefault();
                Rebar secondRebar = calcModel.rebars.Where((Rebar j2) => j2.GetName() == extraBarSize).FirstOrDefault();
                Rebar thirdRebar = calcModel.rebars.Where((Rebar j2) => j2.GetName() == tieSize).FirstOrDefault();
                // secondRebar is resolved and must be non-null for construction, though only
                // firstRebar and thirdRebar are passed on.
                if (firstRebar == null)
                {
                    firstRebar = calcModel.rebars.Select((Rebar j2) => (j2, Math.Abs(j2.Area - firstArea))).OrderBy<(Rebar, double), double>(((Rebar, double) iid) => iid.Item2).FirstOrDefault().Item1;
                }

                if (secondRebar == null)
                {
                    secondRebar = calcModel.rebars.Select((Rebar j2) => (j2, Math.Abs(j2.Area - secondArea))).OrderBy<(Rebar, double), double>(((Rebar, double) j2) => j2.Item2).FirstOrDefault().Item1;
                }

                if (thirdRebar == null)
                {
                    thirdRebar = calcModel.rebars.Select((Rebar j2) => (j2, j2.Area)).OrderBy<(Rebar, double), double>(((Rebar, double) j2) => j2.Item2).FirstOrDefault().Item1;
                }

                if (firstRebar != null && secondRebar != null && thirdRebar != null)
                {
                    // numberCBars, not the R2/R3 counts, supplies the bar count for this
                    // definition.
                    new BeamDesign(calcModel.sections, calcModel, sectionName, primaryDimension, (ConcreteMaterial)material, firstRebar, thirdRebar, cover, numberCBars, true, false, tieSpacing, true);
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Reads the auto-select list for the section and attaches the matching sections from
    /// calcModel.sections to a new ItemKeys under ItemKeys.AutoSelectSections.
    /// </summary>
    private int ApplyAutoSelectSteel(string sectionName, ConvertedValue material, int designType, double secondaryDimension, double primaryDimension, double dimension3, double dimension4, double dimension5, double dimension6, cSapModel sapModel, double lengthScale, double otherScale)
    {
        NamedItem3[] array = null;
        int Number = 0;
        string[] NameList = null;
        string MatProp = null;
        string ToBeDesignedRebar = null;
        string ToBeCheckedRebar = null;
        // On a nonzero status nothing is built and the status is returned.
        int num = sapModel.PropFrame.GetAutoSelectSteel(sectionName, ref Number, ref NameList, ref MatProp, ref ToBeDesignedRebar, ref ToBeCheckedRebar);
        if (num == 0)
        {
            var keys = new ItemKeys(calcModel.sections, calcModel, sectionName, (Dimension)material);
            // The matching is exact and case-sensitive. The result keeps the order of
            // calcModel.sections, not of NameList, and listed names with no matching section are
            // dropped.
            array = calcModel.sections.Where((NamedItem3 j2) => NameList.Any((string listedName) => listedName == j2.GetName())).ToArray();
            keys.SetCalcerLiteral(ItemKeys.AutoSelectSections, false, array);
        }

        return num;
    }
}
