/*
 * Reads the CSi model through its property APIs in a fixed order and builds matching entries in
 * calcModel: materials first, then rebar sizes, then frame sections, then area sections. The order
 * matters because the later steps look materials up in calcModel.Materials and in the
 * materialNames set gathered by the first step. Frame properties are read once into parallel
 * arrays that two loops share through one FrameNames object: the first loop handles fixed shapes
 * and property-file sections, and the second handles Auto lists. Each area property name is
 * offered to the slab, deck and wall getters in turn, and the pass argument decides whether solid
 * concrete slabs go to AreaSections or ContourSections. Where a CSi return code is checked, zero
 * means success and anything else skips only that item or block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using static PrilaFens.WinMain;
using CSiAPIv1;

sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// Copies CSi model materials, rebar sizes, frame sections and area sections (slabs, decks,
    /// walls) into calcModel. lengthFactor scales lengths; stresses are scaled by forceFactor /
    /// lengthFactor². An existing entry of the same name is not rebuilt; only its concrete material
    /// is relinked when the name differs. Every exception is swallowed by the outer catch, which
    /// makes the method return false; a failure part-way leaves whatever was created before it.
    /// </summary>
    private bool ImportSections(CSiAPIv1.cSapModel sapModel, double lengthFactor, double forceFactor, BuildPass pass)
    {
        // Set to false only by the outer catch, so callers can tell success from a swallowed
        // failure.
        bool result = true;
        // One try block covers all four steps, so an exception in any step also abandons every
        // step after it.
        try
        {
            // Collects every material name returned by the four GetNameList calls below, without
            // duplicates. The frame, slab, deck and wall steps later pass this set to
            // StripDefaultSuffix and FindSectionByName, so the material step must run first.
            HashSet<string> materialNames = new HashSet<string>();

            #region materials
            #region steel
            {
                // 钢材是否存在
                int steelCount = 0;
                string[] steelNames = null;
                // A nonzero return or a null list skips steel entirely, and no steel names reach
                // materialNames.
                if (sapModel.PropMaterial.GetNameList(ref steelCount, ref steelNames, eMatType.Steel) == 0 && steelNames != null)
                {
                    // Names are added before filtering, so names that the filter below skips
                    // remain available to the later lookups.
                    materialNames.UnionWith(steelNames);

                    foreach (string materialName in steelNames)
                    {
                        // Only names for which StripDefaultSuffix returns null, measured against
                        // the same steel list, are converted here. Any name it maps to something
                        // else is left out at this step; the frame step instead uses the non-null
                        // result as the replacement name.
                        if (StripDefaultSuffix(materialName, steelNames) == null)
                        {
                            ComputeMaterialProperties(eMatType.Steel, materialName, sapModel, lengthFactor, forceFactor);
                        }
                    }
                }
            }
            #endregion

            #region rebar
            {
                // 钢筋是否存在
                int rebarMaterialCount = 0;
                string[] rebarMaterialNames = null;
                // Same pattern as for steel, applied to rebar materials.
                if (sapModel.PropMaterial.GetNameList(ref rebarMaterialCount, ref rebarMaterialNames, eMatType.Rebar) == 0 && rebarMaterialNames != null)
                {
                    materialNames.UnionWith(rebarMaterialNames);

                    foreach (string materialName in rebarMaterialNames)
                    {
                        // The filter is measured within the rebar material list only, so a rebar
                        // name is judged against other rebar names, not against steel ones.
                        if (StripDefaultSuffix(materialName, rebarMaterialNames) == null)
                        {
                            ComputeMaterialProperties(eMatType.Rebar, materialName, sapModel, lengthFactor, forceFactor);
                        }
                    }
                }
            }
            #endregion

            #region concrete
            {
                int concreteCount = 0;
                string[] concreteNames = null;
                // Concrete names join the same set. Relinking in the later steps only happens when
                // the found material is a ConcreteMaterial instance.
                if (sapModel.PropMaterial.GetNameList(ref concreteCount, ref concreteNames, eMatType.Concrete) == 0 && concreteNames != null)
                {
                    materialNames.UnionWith(concreteNames);

                    foreach (string materialName in concreteNames)
                    {
                        if (StripDefaultSuffix(materialName, concreteNames) == null)
                        {
                            ComputeMaterialProperties(eMatType.Concrete, materialName, sapModel, lengthFactor, forceFactor);
                        }
                    }
                }
            }
            #endregion

            #region other
            {
                int otherCount = 0;
                string[] otherNames = null;
                // This list also checks for a null array, so an empty NoDesign
                // result cannot reach UnionWith.
                if (sapModel.PropMaterial.GetNameList(ref otherCount, ref otherNames, eMatType.NoDesign) == 0 && otherNames != null)
                {
                    materialNames.UnionWith(otherNames);

                    foreach (string materialName in otherNames)
                    {
                        if (StripDefaultSuffix(materialName, otherNames) == null)
                        {
                            // NoDesign materials go through the same conversion, with
                            // eMatType.NoDesign passed through as the type.
                            ComputeMaterialProperties(eMatType.NoDesign, materialName, sapModel, lengthFactor, forceFactor);
                        }
                    }
                }
            }
            #endregion
            #endregion

            #region rebar sizes
            {
                // 钢筋是否存在
                int rebarCount = 0;
                string[] rebarNames = null;
                double[] rebarAreas = null;
                double[] rebarDiameters = null;
                string[] rebarInfo = null;
                // Reads the rebar sizes as parallel arrays that share one index; the loop below
                // takes the name and the diameter at each index.
                if (sapModel.PropRebar.GetNameListWithData(ref rebarCount, ref rebarNames, ref rebarAreas, ref rebarDiameters, ref rebarInfo) == 0)
                {
                    for (int index = 0; index < rebarNames.Length; index++)
                    {
                        // A fresh object per size holds the name, so its MatchesMeasuredName
                        // method can be handed to Where as the predicate.
                        MeasuredNameClosure rebarName = new MeasuredNameClosure();
                        rebarName.Name = rebarNames[index];

                        // Diameters are lengths, so only lengthFactor applies. For example, a raw
                        // diameter of 0.02 with lengthFactor 1000 becomes 20.
                        double diameter = rebarDiameters[index] * lengthFactor;

                        // A size already present by MatchesMeasuredName is not created again.
                        if (calcModel.Rebars.Where(rebarName.MatchesMeasuredName).FirstOrDefault() == null)
                        {
                            // Scaled diameters at or below 1.2 are built with CaseLayer.Light and
                            // GetFormatTable, and anything larger with CaseLayer.Heavy and
                            // GetLookupTableAlt. In the example above, 20 exceeds 1.2 and takes
                            // the Heavy branch, while exactly 1.2 stays Light.
                            if (diameter <= 1.2)
                            {
                                new Rebar(calcModel.Rebars, calcModel, rebarName.Name, CaseAnchor.Default, CaseLayer.Light, diameter, calcModel.GetFormatTable());
                            }
                            else
                            {
                                new Rebar(calcModel.Rebars, calcModel, rebarName.Name, CaseAnchor.Default, CaseLayer.Heavy, diameter, calcModel.GetLookupTableAlt());
                            }
                        }
                    }
                }
            }
            #endregion

            // 框架构件
            FrameNames frameNames = new FrameNames();
            // tokens is filled by reference from GetAllFrameProperties. Both cursors below hold
            // this same FrameNames object, so the two loops walk one name array in the same order
            // as the type and dimension arrays.
            frameNames.tokens = null;
            #region 框架
            {
                int frameCount = 0;
                eFramePropType[] propTypes = null;
                double[] t3 = null, t2 = null, tf = null, tw = null, t2b = null, tfb = null;

                // All frame properties come back in one call: names, types and the six dimension
                // arrays t3, t2, tf, tw, t2b and tfb, all indexed alike. A nonzero return skips
                // both frame loops.
                if (sapModel.PropFrame.GetAllFrameProperties(ref frameCount, ref frameNames.tokens, ref propTypes, ref t3,
                    ref t2, ref tf, ref tw, ref t2b, ref tfb) == 0)
                {
                    // The loop variable lives on the cursor object, so the cursor's methods passed
                    // to Where, such as MatchesKeyName and MatchesFirstChildValue, can read the
                    // current position through it.
                    FrameCursor cursor = new FrameCursor();
                    cursor.KeyTable = frameNames;
                    for (cursor.Index = 0; cursor.Index < cursor.KeyTable.tokens.Length; cursor.Index++)
                    {
                        // Auto and Trapezoidal entries leave before their dimensions are scaled.
                        // Auto entries are taken up by the second loop, which therefore reads the
                        // raw values; Trapezoidal entries are not imported.
                        if (propTypes[cursor.Index] == eFramePropType.Auto || propTypes[cursor.Index] == eFramePropType.Trapezoidal)
                        {
                            continue;
                        }

                        // Scaling happens in place in the shared arrays, ahead of the material
                        // checks. Each entry that passes the type check is therefore scaled
                        // exactly once, even if a later check skips it.
                        t3[cursor.Index] *= lengthFactor;
                        t2[cursor.Index] *= lengthFactor;
                        tf[cursor.Index] *= lengthFactor;
                        tw[cursor.Index] *= lengthFactor;
                        t2b[cursor.Index] *= lengthFactor;
                        tfb[cursor.Index] *= lengthFactor;

                        string frameName = cursor.KeyTable.tokens[cursor.Index];
                        string materialName = null;
                        // A frame whose material cannot be read is skipped entirely.
                        if (sapModel.PropFrame.GetMaterial(frameName, ref materialName) != 0)
                        {
                            continue;
                        }

                        // 替换构件材料
                        string strippedName = StripDefaultSuffix(materialName, materialNames.ToArray());
                        // Keeps the original name when StripDefaultSuffix returns null and
                        // otherwise uses its result. Here the check runs against all gathered
                        // material names rather than against one type's list.
                        materialName = strippedName == null ? materialName : strippedName;

                        // Material names are compared in lower case, so "Mat1" and "MAT1" match,
                        // and the first hit wins. No hit skips the frame for both relinking and
                        // creation.
                        ConvertedValue material = calcModel.Materials.Where(item => item.GetName().ToLower() == materialName.ToLower()).FirstOrDefault();
                        if (material == null)
                        {
                            continue;
                        }

                        // An existing frame section is never rebuilt; at most its material is
                        // replaced below.
                        NamedItem3 section = calcModel.FrameSections.Where(cursor.MatchesKeyName).FirstOrDefault();
                        if (section != null)
                        {
                            ConcreteMaterial sectionMaterial = material as ConcreteMaterial;
                            if (sectionMaterial != null && section != null)
                            {
                                // Reads the section's current material name through the key path
                                // and compares it case-insensitively. The literal is rewritten
                                // only on a real difference, and only when the found material is a
                                // ConcreteMaterial.
                                string currentMaterial = MBuilding.GetCalcerValue(section, new CalcerKey[] { NamedItem3.CalcValueKey, CalcerKeys2.ItemCountKey });
                                if (currentMaterial.ToLower() != sectionMaterial.GetName().ToLower())
                                {
                                    section.SetCalcerLiteral(NamedItem3.CalcValueKey, false, sectionMaterial);
                                }
                            }
                            // Ends the iteration whether or not a relink happened, so the creation
                            // code below runs only for sections not yet in calcModel.
                            continue;
                        }

                        // 数据库不存在构件，作为预定义创建
                        int rebarType = 0;
                        // The return code is not checked, so rebarType stays 0 unless the call
                        // fills it.
                        sapModel.PropFrame.GetTypeRebar(frameName, ref rebarType);

                        string nameInFile = string.Empty, fileName = string.Empty, fileMaterial = string.Empty;
                        eFramePropType fileType = eFramePropType.SD;
                        // fileName starts empty, and the file branch below runs only when this
                        // call sets it to something non-empty.
                        sapModel.PropFrame.GetNameInPropFile(frameName, ref nameInFile, ref fileName, ref fileMaterial, ref fileType);

                        if (fileName != string.Empty)
                        {
                            // Any failure while loading, parsing or constructing ends this frame
                            // with continue and skips the switch below; the import carries on with
                            // the next frame.
                            try
                            {
                                // Loads the file as XML, keeps the root's element children and
                                // picks the first one accepted by MatchesFirstChildValue.
                                // definition is null when none matches and is passed to Brace as
                                // null.
                                XElement definition = new List<XElement>(XDocument.Load(fileName).Root.Nodes().Where(node => node.NodeType == XmlNodeType.Element).Cast<XElement>())
                                    .Where(cursor.MatchesFirstChildValue).FirstOrDefault();
                                // Creating the Brace does not end the iteration, so control falls
                                // through to the switch below for the same frame.
                                new Brace(calcModel.FrameSections, calcModel, frameName, material, fileName, nameInFile, definition);
                            }
                            catch
                            {
                                // 有些截面来自库文件，找不到对应文件
                                continue;
                            }
                        }

                        // 作为 预定义
                        switch (propTypes[cursor.Index])
                        {
                            // Only Rectangular and Circle entries reach a builder here; any other
                            // type that got this far adds nothing beyond a Brace made above. Both
                            // builders receive the already scaled dimensions together with both
                            // factors.
                            case eFramePropType.Rectangular:
                                ResolveRebarSection(frameName, material, rebarType,
                                    t3[cursor.Index], t2[cursor.Index], tf[cursor.Index], tw[cursor.Index], t2b[cursor.Index], tfb[cursor.Index],
                                    sapModel, lengthFactor, forceFactor);
                                break;
                            case eFramePropType.Circle:
                                // Circle sections go to ResolveRebarColumn with the same argument
                                // list as the rectangular case.
                                ResolveRebarColumn(frameName, material, rebarType,
                                    t3[cursor.Index], t2[cursor.Index], tf[cursor.Index], tw[cursor.Index], t2b[cursor.Index], tfb[cursor.Index],
                                    sapModel, lengthFactor, forceFactor);
                                break;
                        }
                    }

                    // A second pass over the same arrays, only for Auto entries that have no frame
                    // section yet by MatchesIndexedCode. Because it runs after the first loop,
                    // sections created there are already visible to that check.
                    DeckCursor autoCursor = new DeckCursor();
                    autoCursor.Owner = frameNames;
                    for (autoCursor.Index = 0; autoCursor.Index < autoCursor.Owner.tokens.Length; autoCursor.Index++)
                    {
                        if (propTypes[autoCursor.Index] == eFramePropType.Auto && calcModel.FrameSections.Any(autoCursor.MatchesIndexedCode) == false)
                        {
                            string autoFrameName = autoCursor.Owner.tokens[autoCursor.Index];
                            string autoMaterialName = null;
                            if (sapModel.PropFrame.GetMaterial(autoFrameName, ref autoMaterialName) == 0)
                            {
                                // 替换构件材料
                                string strippedAutoName = StripDefaultSuffix(autoMaterialName, materialNames.ToArray());
                                // Uses the same suffix replacement and case-insensitive material
                                // lookup as the first loop; a missing material skips the entry
                                // without notice.
                                autoMaterialName = strippedAutoName == null ? autoMaterialName : strippedAutoName;

                                ConvertedValue autoMaterial = calcModel.Materials.Where(item => item.GetName().ToLower() == autoMaterialName.ToLower()).FirstOrDefault();
                                if (autoMaterial != null)
                                {
                                    int autoRebarType = 0;
                                    sapModel.PropFrame.GetTypeRebar(autoFrameName, ref autoRebarType);

                                    // t3 through tfb are unscaled here, because Auto entries
                                    // bypassed the in-place scaling of the first loop.
                                    // lengthFactor and forceFactor are passed alongside them.
                                    ApplyAutoSelectSteel(autoFrameName, autoMaterial, autoRebarType,
                                        t3[autoCursor.Index], t2[autoCursor.Index], tf[autoCursor.Index], tw[autoCursor.Index], t2b[autoCursor.Index], tfb[autoCursor.Index],
                                        sapModel, lengthFactor, forceFactor);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // 板壳构件
            #region 板壳
            {
                int areaCount = 0;
                string[] areaNames = null;
                // Lists the area properties, with 0 as the last argument. A nonzero return skips
                // all slab, deck and wall handling.
                if (sapModel.PropArea.GetNameList(ref areaCount, ref areaNames, 0) == 0)
                {
                    for (int index = 0; index < areaNames.Length; index++)
                    {
                        // The record holds the current name so that its Matches methods can serve
                        // as predicates for the section collections below.
                        AreaRecord area = new AreaRecord();
                        area.Text = areaNames[index];
                        // Names that contain a dot are not imported at all.
                        if (area.Text.Contains('.'))
                        {
                            continue;
                        }

                        eSlabType slabType = eSlabType.Drop;
                        eShellType shellType = eShellType.ShellThin;
                        string slabMaterial = string.Empty;
                        double thickness = 0;
                        int slabColor = 0;
                        string slabNotes = string.Empty, slabGuid = string.Empty;

                        // Each area name is tried as a slab, then as a deck, then as a wall, and a
                        // nonzero return skips only that block. A continue inside any block,
                        // however, also skips the remaining blocks for this name.
                        if (sapModel.PropArea.GetSlab(area.Text, ref slabType, ref shellType, ref slabMaterial, ref thickness, ref slabColor, ref slabNotes, ref slabGuid) == 0)
                        {
                            thickness *= lengthFactor;
                            // The material is found through FindSectionByName against the gathered
                            // names. No match skips this area name, including its deck and wall
                            // checks.
                            ConvertedValue slabSource = FindSectionByName(slabMaterial, materialNames);
                            if (slabSource == null) { continue; }

                            // The existing-entry check depends on pass: Slab looks in AreaSections
                            // and Contour looks in ContourSections. For any other pass value no
                            // check runs, and creation goes ahead.
                            if (pass == BuildPass.Slab)
                            {
                                RequestHandlerBase existingSlab = calcModel.AreaSections.Where(area.MatchesPartText).FirstOrDefault();
                                if (existingSlab != null)
                                {
                                    ConcreteMaterial slabConcrete = slabSource as ConcreteMaterial;
                                    // Only a CalcElementBase entry with a concrete source is
                                    // relinked; otherwise the name is skipped unchanged.
                                    if (slabConcrete == null || !(existingSlab is CalcElementBase)) { continue; }

                                    string currentSlabMaterial = MBuilding.GetCalcerValue(existingSlab, new CalcerKey[] { CalcElementBase.Shape, CalcerKeys2.ItemCountKey });
                                    if (currentSlabMaterial.ToLower() != slabConcrete.GetName().ToLower())
                                    {
                                        existingSlab.SetCalcerLiteral(CalcElementBase.Shape, false, slabConcrete);
                                    }
                                    continue;
                                }
                            }
                            else if (pass == BuildPass.Contour)
                            {
                                // The Contour pass matches ContourSections by MatchesRowText and
                                // relinks through the ColumnSummary.Element key instead of
                                // CalcElementBase.Shape.
                                AreaItem existingContour = calcModel.ContourSections.Where(area.MatchesRowText).FirstOrDefault();
                                if (existingContour != null)
                                {
                                    ConcreteMaterial contourConcrete = slabSource as ConcreteMaterial;
                                    if (contourConcrete == null || existingContour == null) { continue; }

                                    string currentContourMaterial = MBuilding.GetCalcerValue(existingContour, new CalcerKey[] { ColumnSummary.Element, CalcerKeys2.ItemCountKey });
                                    if (currentContourMaterial.ToLower() != contourConcrete.GetName().ToLower())
                                    {
                                        existingContour.SetCalcerLiteral(ColumnSummary.Element, false, contourConcrete);
                                    }
                                    continue;
                                }
                            }

                            // Maps the CSi shell type. ShellThin, ShellThick and Plate_Thin have
                            // direct counterparts, and any other shell type keeps the PlateThin
                            // default.
                            ShellKind shellKind = ShellKind.PlateThin;
                            if (shellType == eShellType.ShellThin)
                            {
                                shellKind = ShellKind.ShellThin;
                            }
                            else if (shellType == eShellType.ShellThick)
                            {
                                shellKind = ShellKind.ShellThick;
                            }
                            else if (shellType == eShellType.Plate_Thin)
                            {
                                shellKind = ShellKind.PlateThin;
                            }

                            bool created = false;

                            // Waffle, Ribbed and Drop slabs are tried first as waffles and then as
                            // ribbed slabs, and created records whether either getter succeeded.
                            // When neither succeeds, the slab falls through to the solid branch.
                            if (slabType == eSlabType.Waffle || slabType == eSlabType.Ribbed || slabType == eSlabType.Drop)
                            {
                                double overallDepth = 0;
                                double slabThickness = 0;
                                double stemWidthTop = 0;
                                double stemWidthBottom = 0;
                                double ribSpacing1 = 0;
                                double ribSpacing2 = 0;
                                if (sapModel.PropArea.GetSlabWaffle(area.Text, ref overallDepth, ref slabThickness, ref stemWidthTop, ref stemWidthBottom, ref ribSpacing1, ref ribSpacing2) == 0)
                                {
                                    // created is set as soon as the getter succeeds, before the
                                    // concrete check. A non-concrete material therefore ends with
                                    // no area section for this slab, because the ribbed and solid
                                    // fallbacks are not tried.
                                    created = true;
                                    overallDepth *= lengthFactor;
                                    slabThickness *= lengthFactor;
                                    stemWidthTop *= lengthFactor;
                                    stemWidthBottom *= lengthFactor;
                                    ribSpacing1 *= lengthFactor;
                                    ribSpacing2 *= lengthFactor;

                                    ConcreteMaterial waffleConcrete = slabSource as ConcreteMaterial;
                                    if (waffleConcrete != null)
                                    {
                                        // Waffle sections go to AreaSections whatever the pass.
                                        // They are two-way: OneWay is false and the two rib
                                        // spacings are kept separately.
                                        CurvedEntity waffle = new CurvedEntity(calcModel.AreaSections, calcModel, area.Text, waffleConcrete, overallDepth, shellKind);
                                        waffle.SetCalcerLiteral(CurvedEntity.SlabThickness, false, slabThickness);
                                        waffle.SetCalcerLiteral(CurvedEntity.StemWidthTop, false, stemWidthTop);
                                        waffle.SetCalcerLiteral(CurvedEntity.StemWidthBottom, false, stemWidthBottom);
                                        waffle.SetCalcerLiteral(CurvedEntity.RibSpacing1, false, ribSpacing1);
                                        waffle.SetCalcerLiteral(CurvedEntity.RibSpacing2, false, ribSpacing2);
                                        waffle.SetCalcerLiteral(CurvedEntity.OneWay, false, false);
                                    }
                                }

                                if (created == false)
                                {
                                    double ribbedDepth = 0;
                                    double ribbedSlabThickness = 0;
                                    double ribbedStemTop = 0;
                                    double ribbedStemBottom = 0;
                                    double ribbedSpacing = 0;
                                    int ribsParallelTo = 0;
                                    if (sapModel.PropArea.GetSlabRibbed(area.Text, ref ribbedDepth, ref ribbedSlabThickness, ref ribbedStemTop, ref ribbedStemBottom, ref ribbedSpacing, ref ribsParallelTo) == 0)
                                    {
                                        created = true;
                                        ribbedDepth *= lengthFactor;
                                        ribbedSlabThickness *= lengthFactor;
                                        ribbedStemTop *= lengthFactor;
                                        ribbedStemBottom *= lengthFactor;
                                        ribbedSpacing *= lengthFactor;

                                        ConcreteMaterial ribbedConcrete = slabSource as ConcreteMaterial;
                                        if (ribbedConcrete != null)
                                        {
                                            // A ribbed slab has one spacing, which is written to
                                            // both RibSpacing1 and RibSpacing2, and OneWay is set
                                            // to true.
                                            CurvedEntity ribbed = new CurvedEntity(calcModel.AreaSections, calcModel, area.Text, ribbedConcrete, ribbedDepth, shellKind);
                                            ribbed.SetCalcerLiteral(CurvedEntity.SlabThickness, false, ribbedSlabThickness);
                                            ribbed.SetCalcerLiteral(CurvedEntity.StemWidthTop, false, ribbedStemTop);
                                            ribbed.SetCalcerLiteral(CurvedEntity.StemWidthBottom, false, ribbedStemBottom);
                                            ribbed.SetCalcerLiteral(CurvedEntity.RibSpacing1, false, ribbedSpacing);
                                            ribbed.SetCalcerLiteral(CurvedEntity.RibSpacing2, false, ribbedSpacing);
                                            ribbed.SetCalcerLiteral(CurvedEntity.OneWay, false, true);
                                        }
                                    }
                                }
                            }

                            // Solid fallback, reached for plain slab types and for waffle-family
                            // types whose getters both failed. Concrete goes to SlabArea or
                            // Contour according to pass, with no entry for another pass value. A
                            // non-concrete material becomes a CalcElementBase in AreaSections for
                            // any pass.
                            if (created == false)
                            {
                                created = true;

                                ConcreteMaterial solidConcrete = slabSource as ConcreteMaterial;
                                if (solidConcrete != null)
                                {
                                    if (pass == BuildPass.Slab)
                                    {
                                        new SlabArea(calcModel.AreaSections, calcModel, area.Text, thickness, solidConcrete, shellKind);
                                    }
                                    else if (pass == BuildPass.Contour)
                                    {
                                        Contour contour = new Contour(calcModel.ContourSections, calcModel, area.Text, thickness, solidConcrete);
                                        // Stiff, Drop and Footing each set a matching PatternSpec
                                        // on the contour; other slab types keep whatever kind the
                                        // Contour constructor gives.
                                        if (slabType == eSlabType.Stiff)
                                        {
                                            contour.SetCalcerLiteral(Contour.Kind, false, new PatternSpec(PatternKind.Stiff));
                                        }
                                        if (slabType == eSlabType.Drop)
                                        {
                                            contour.SetCalcerLiteral(Contour.Kind, false, new PatternSpec(PatternKind.Drop));
                                        }
                                        if (slabType == eSlabType.Footing)
                                        {
                                            contour.SetCalcerLiteral(Contour.Kind, false, new PatternSpec(PatternKind.Footing));
                                        }
                                    }
                                }
                                else
                                {
                                    // slabSource is passed as found, so the non-concrete material
                                    // stays on this entry.
                                    new CalcElementBase(calcModel.AreaSections, calcModel, area.Text, thickness, slabSource, shellKind);
                                }
                            }
                        }

                        eDeckType deckType = eDeckType.Filled;
                        eShellType deckShellType = eShellType.ShellThin;
                        string deckMaterial = string.Empty;
                        double deckThicknessValue = 0;
                        int deckColor = 0;
                        string deckNotes = string.Empty, deckGuid = string.Empty;
                        // Deck handling runs for any deck type. The filled, unfilled and
                        // solid-slab getters below are each tried for the deck.
                        if (sapModel.PropArea.GetDeck(area.Text, ref deckType, ref deckShellType, ref deckMaterial, ref deckThicknessValue, ref deckColor, ref deckNotes, ref deckGuid) == 0)
                        {
                            double filledSlabDepth = 0;
                            double filledRibDepth = 0;
                            double filledRibWidthTop = 0;
                            double filledRibWidthBottom = 0;
                            double filledRibSpacing = 0;
                            double filledShearThickness = 0;
                            double filledUnitWeight = 0;
                            double filledStudDiameter = 0;
                            double filledStudHeight = 0;
                            double filledStudStrength = 0;
                            // Filled deck: on success the lengths are scaled, and a new section is
                            // built unless AreaSections already holds one by MatchesPartSource.
                            if (sapModel.PropArea.GetDeckFilled(area.Text, ref filledSlabDepth, ref filledRibDepth, ref filledRibWidthTop, ref filledRibWidthBottom, ref filledRibSpacing, ref filledShearThickness, ref filledUnitWeight, ref filledStudDiameter, ref filledStudHeight, ref filledStudStrength) == 0)
                            {
                                filledSlabDepth *= lengthFactor;
                                filledRibDepth *= lengthFactor;
                                filledRibWidthTop *= lengthFactor;
                                filledRibWidthBottom *= lengthFactor;
                                filledRibSpacing *= lengthFactor;
                                filledShearThickness *= lengthFactor;
                                filledStudDiameter *= lengthFactor;
                                filledStudHeight *= lengthFactor;

                                ConvertedValue filledSource = FindSectionByName(deckMaterial, materialNames);
                                // No matching material skips the rest of this name, so the
                                // unfilled, solid and wall checks do not run for it.
                                if (filledSource == null) { continue; }

                                // Each deck kind checks AreaSections with its own predicate on the
                                // record: MatchesPartSource, MatchesPartLabel or MatchesPartCode.
                                // A found entry is at most relinked, never rebuilt, and continue
                                // then skips the later blocks for this name.
                                RequestHandlerBase existingFilled = calcModel.AreaSections.Where(area.MatchesPartSource).FirstOrDefault();
                                if (existingFilled != null)
                                {
                                    ConcreteMaterial filledConcrete = filledSource as ConcreteMaterial;
                                    if (filledConcrete == null || !(existingFilled is CalcElementBase)) { continue; }

                                    string currentFilledMaterial = MBuilding.GetCalcerValue(existingFilled, new CalcerKey[] { CalcElementBase.Shape, CalcerKeys2.ItemCountKey });
                                    if (currentFilledMaterial.ToLower() != filledConcrete.GetName().ToLower())
                                    {
                                        existingFilled.SetCalcerLiteral(CalcElementBase.Shape, false, filledConcrete);
                                    }
                                    continue;
                                }

                                DeckFilledSection filledDeck = new DeckFilledSection(calcModel.AreaSections, calcModel, area.Text, DeckKind.Filled);
                                // The material is stored as found, concrete or not, whereas the
                                // relink above requires a ConcreteMaterial.
                                filledDeck.SetCalcerLiteral(DeckFilledSection.MaterialKey, false, filledSource);
                                filledDeck.SetCalcerLiteral(DeckFilledSection.SlabDepth, false, filledSlabDepth);
                                // Clear spacing is the rib spacing minus the mean rib width. For
                                // example, spacing 300 with top width 150 and bottom width 110
                                // gives a mean of 130, so ClearSpacing is 170 and RibWidth below
                                // is 130.
                                filledDeck.SetCalcerLiteral(DeckFilledSection.ClearSpacing, false, filledRibSpacing - (filledRibWidthTop + filledRibWidthBottom) / 2);
                                filledDeck.SetCalcerLiteral(DeckFilledSection.RibDepth, false, filledRibDepth);
                                filledDeck.SetCalcerLiteral(DeckFilledSection.RibWidth, false, (filledRibWidthTop + filledRibWidthBottom) / 2);
                                filledDeck.SetCalcerLiteral(DeckFilledSection.DeckType, false, new DeckKindValue(DeckKind.Filled));
                                filledDeck.SetCalcerLiteral(DeckFilledSection.EndStyle, false, new EndStyleType(StyleKind.Default));
                            }

                            double unfilledThickness = 0;
                            double unfilledRibDepth = 0;
                            double unfilledRibWidthTop = 0;
                            double unfilledRibWidthBottom = 0;
                            double unfilledRibSpacing = 0;
                            double unfilledShearThickness = 0;
                            double unfilledUnitWeight = 0;
                            double unfilledOffset = 0;
                            double unfilledRadius = 0;
                            double unfilledLength = 0;
                            // Unfilled deck: on success the lengths are scaled, and a
                            // DeckUnfilledSection is created unless AreaSections already holds a
                            // match by MatchesPartLabel.
                            if (sapModel.PropArea.GetDeckUnfilled(area.Text, ref unfilledRibDepth, ref unfilledRibWidthTop, ref unfilledRibWidthBottom, ref unfilledRibSpacing, ref unfilledShearThickness, ref unfilledUnitWeight) == 0)
                            {
                                unfilledThickness *= lengthFactor;
                                unfilledRibDepth *= lengthFactor;
                                unfilledRibWidthTop *= lengthFactor;
                                unfilledRibWidthBottom *= lengthFactor;
                                unfilledRibSpacing *= lengthFactor;
                                unfilledShearThickness *= lengthFactor;
                                unfilledOffset *= lengthFactor;
                                unfilledRadius *= lengthFactor;
                                unfilledLength *= forceFactor / (lengthFactor * lengthFactor);

                                ConvertedValue unfilledSource = FindSectionByName(deckMaterial, materialNames);
                                if (unfilledSource == null) { continue; }

                                RequestHandlerBase existingUnfilled = calcModel.AreaSections.Where(area.MatchesPartLabel).FirstOrDefault();
                                if (existingUnfilled != null)
                                {
                                    ConcreteMaterial unfilledConcrete = unfilledSource as ConcreteMaterial;
                                    if (unfilledConcrete == null || !(existingUnfilled is CalcElementBase)) { continue; }

                                    string currentUnfilledMaterial = MBuilding.GetCalcerValue(existingUnfilled, new CalcerKey[] { CalcElementBase.Shape, CalcerKeys2.ItemCountKey });
                                    if (currentUnfilledMaterial.ToLower() != unfilledConcrete.GetName().ToLower())
                                    {
                                        existingUnfilled.SetCalcerLiteral(CalcElementBase.Shape, false, unfilledConcrete);
                                    }
                                    continue;
                                }

                                DeckUnfilledSection unfilledDeck = new DeckUnfilledSection(calcModel.AreaSections, calcModel, area.Text, (ConcreteMaterial)unfilledSource, calcModel.GetLookupTable(), false, 30d);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Thickness, false, unfilledThickness);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Width, false, unfilledRibWidthTop);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Height, false, unfilledRibWidthBottom);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Area, false, unfilledRibSpacing);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Inertia, false, unfilledShearThickness);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Offset2, false, unfilledOffset);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Radius, false, unfilledRadius);
                                unfilledDeck.SetCalcerLiteral(DeckUnfilledSection.Length, false, unfilledLength);
                            }

                            double solidSlabDepth = 0;
                            double solidStudDiameter = 0;
                            double solidStudHeight = 0;
                            double solidStudStrength = 0;
                            // Solid-slab deck: depth and stud sizes scale as lengths, and stud
                            // strength scales as a stress.
                            if (sapModel.PropArea.GetDeckSolidSlab(area.Text, ref solidSlabDepth, ref solidStudDiameter, ref solidStudHeight, ref solidStudStrength) == 0)
                            {
                                solidSlabDepth *= lengthFactor;
                                solidStudDiameter *= lengthFactor;
                                solidStudHeight *= lengthFactor;
                                // A stress scales by force over length squared. With forceFactor
                                // 1000 and lengthFactor 1000 the factor is 1000 / 1000000 = 0.001,
                                // so 400 becomes 0.4.
                                solidStudStrength *= forceFactor / (lengthFactor * lengthFactor);

                                ConvertedValue solidSource = FindSectionByName(deckMaterial, materialNames);
                                if (solidSource == null) { continue; }

                                RequestHandlerBase existingSolid = calcModel.AreaSections.Where(area.MatchesPartCode).FirstOrDefault();
                                if (existingSolid != null)
                                {
                                    ConcreteMaterial solidDeckConcrete = solidSource as ConcreteMaterial;
                                    if (solidDeckConcrete == null || !(existingSolid is CalcElementBase)) { continue; }

                                    string currentSolidMaterial = MBuilding.GetCalcerValue(existingSolid, new CalcerKey[] { CalcElementBase.Shape, CalcerKeys2.ItemCountKey });
                                    if (currentSolidMaterial.ToLower() != solidDeckConcrete.GetName().ToLower())
                                    {
                                        existingSolid.SetCalcerLiteral(CalcElementBase.Shape, false, solidDeckConcrete);
                                    }
                                    continue;
                                }

                                DeckSolidSection solidDeck = new DeckSolidSection(calcModel.AreaSections, calcModel, area.Text, (ConcreteMaterial)solidSource);
                                solidDeck.SetCalcerLiteral(DeckSolidSection.WindowLiteral, false, solidStudDiameter);
                                solidDeck.SetCalcerLiteral(DeckSolidSection.ThresholdLiteral, false, solidStudHeight);
                                solidDeck.SetCalcerLiteral(DeckSolidSection.CapLiteral, false, solidStudStrength);
                            }
                        }

                        eWallPropType wallType = eWallPropType.Specified;
                        eShellType wallShellType = eShellType.ShellThin;
                        string wallMaterial = string.Empty;
                        double wallThickness = 0;
                        int wallColor = 0;
                        string wallNotes = string.Empty, wallGuid = string.Empty;
                        // Wall handling uses no continue: a missing material or an existing entry
                        // just lets this name's iteration reach the end of the loop body.
                        if (sapModel.PropArea.GetWall(area.Text, ref wallType, ref wallShellType, ref wallMaterial, ref wallThickness, ref wallColor, ref wallNotes, ref wallGuid) == 0)
                        {
                            wallThickness *= lengthFactor;
                            ConvertedValue wallSource = FindSectionByName(wallMaterial, materialNames);
                            if (wallSource != null)
                            {
                                // Existing walls are found in WallSections by MatchesBlockText.
                                // They are relinked only when the entry is a MarkerPlot and the
                                // source is concrete.
                                PersistentBase existingWall = calcModel.WallSections.Where(area.MatchesBlockText).FirstOrDefault();
                                if (existingWall != null)
                                {
                                    ConcreteMaterial existingWallConcrete = wallSource as ConcreteMaterial;
                                    if (existingWallConcrete != null && existingWall is MarkerPlot)
                                    {
                                        string currentWallMaterial = MBuilding.GetCalcerValue(existingWall, new CalcerKey[] { MarkerPlot.MaterialKey, CalcerKeys2.ItemCountKey });
                                        if (currentWallMaterial.ToLower() != existingWallConcrete.GetName().ToLower())
                                        {
                                            existingWall.SetCalcerLiteral(MarkerPlot.MaterialKey, false, existingWallConcrete);
                                        }
                                    }
                                }
                                else
                                {
                                    ConcreteMaterial wallConcrete = wallSource as ConcreteMaterial;
                                    if (wallConcrete != null)
                                    {
                                        // Unlike slabs, walls default to ShellThin: the if sets
                                        // ShellThin for every type except ShellThick, and the
                                        // switch then maps the three known types. A Plate_Thin
                                        // wall thus becomes PlateThin, and any other type stays
                                        // ShellThin.
                                        ShellKind wallKind = ShellKind.ShellThick;
                                        if (wallShellType != eShellType.ShellThick) { wallKind = ShellKind.ShellThin; }
                                        switch (wallShellType)
                                        {
                                            case eShellType.ShellThick:
                                                wallKind = ShellKind.ShellThick;
                                                break;
                                            case eShellType.ShellThin:
                                                wallKind = ShellKind.ShellThin;
                                                break;
                                            case eShellType.Plate_Thin:
                                                wallKind = ShellKind.PlateThin;
                                                break;
                                        }

                                        // Only concrete walls are created; a non-concrete material
                                        // adds nothing to WallSections.
                                        new MarkerPlot(calcModel.WallSections, calcModel, area.Text, wallThickness, wallConcrete, wallKind);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }
        catch
        {
            // Any exception from any step lands here. Sections created before it stay in
            // calcModel, and the caller sees only false.
            result = false;
        }

        return result;
    }
}
