/*
 * Exports the building model's frame sections into a connected ETABS model and assigns them to the
 * matching ETABS frames. ExportSections reads the ETABS data, pairs each ETABS frame with the
 * first building girder line it lies on and runs parallel to, then reuses a matching section
 * definition or creates one through EtabsBuildSectionColumn or EtabsBuildSectionBeam. Both
 * builders rename a section with a numeric suffix when its name is taken and append it to
 * EtabsData.Joints, the list every later lookup searches. Column sections whose corner bars differ
 * from their main bars get their corner bar size written afterwards through the ETABS database
 * table editor. Sections that the report lists but a frame lacks are created with
 * ExportSteelSections before they are assigned.
 */
using CSiAPIv1;
using Fluent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : RibbonWindow
    {
        #region Private Methods

        /// <summary>
        /// Matches each ETABS frame to a building girder line by position and direction, then picks
        /// or builds the section that frame should carry. Any exception inside the try, including
        /// the ones the section builders throw after their own error message, ends in the single
        /// catch message, and the EtabsData field is reassigned on both paths.
        /// </summary>
        private void ExportSections()
        {
            // Only the reference is captured, so objects added to this same instance's Joints list
            // below stay in it after the restore.
            var data = WinMain.winMainThis.EtabsData;// We will preserve and restore this object.

            // Distance tolerance handed to PointOnLine together with 1e-07 when testing whether a
            // frame centroid lies on a girder axis.
            double TOL = 1d;

            // Returns before anything is read or changed, so skipping the restore at the end is
            // harmless here.
            if (IsConnectedEtabs == false)  //ETABS is Not Connected
            {
                MessageBox.Show("Please Connect To CSI-ETABS First.");
                return;
            }
            try
            {
                ReadEtabsData2(false, false, false, false, null, 0, false, false, false);
                // The model is unlocked before any section is defined or assigned below.
                if (etabs_cSapModel2020.GetModelIsLocked())
                {
                    etabs_cSapModel2020.SetModelIsLocked(false);
                }


                // Replaces only the last extension of the model file, so a model file named
                // Tower.EDB yields Tower.s2k.$et beside it.
                string reportFullPath = System.IO.Path.ChangeExtension(etabs_cSapModel2020.GetModelFilename(), "s2k.$et");

                CodeFilters report = new CodeFilters(MBuilding, BuildingDB.DB.EtabsVersion.Etabs2016, reportFullPath, false, true, null, true, null);

                // Pairs of ETABS frame name and section name to assign once the missing sections
                // have been exported after the loop.
                System.Collections.Generic.List<(string, string)> missingBeamSections = new System.Collections.Generic.List<(string, string)>();

                if (WinMain.winMainThis.EtabsData == null)
                    WinMain.winMainThis.EtabsData = new EtabsData2();

                // Distinct pairs of girder line and beam kind from the whole building tree,
                // searched for every ETABS frame below.
                var distinctGirders = MBuilding.GetAllItemsWithChildren()
                                               .Where(DelegateCache.Instance.IsLineWithBeamKind)
                                               .Select(DelegateCache.Instance.PairLineWithBeamKind)
                                               .Distinct()
                                               .ToArray();

                // A fixed copy, so the loop is unaffected by changes to the Sections collection
                // while sections are created and assigned.
                var SecBeamAndCol_Name1 = WinMain.winMainThis.EtabsData.Sections.ToArray();

                // A list of the sections that are added.
                System.Collections.Generic.List<ColumnSection> addedSections = new System.Collections.Generic.List<ColumnSection>();
                System.Collections.Generic.List<ColumnSection> addedCornerRebarSections = new System.Collections.Generic.List<ColumnSection>();

                foreach (var frameObj in SecBeamAndCol_Name1)
                {
                    // Carries the current frame tuple so the IsCurrentColumnSection and
                    // IsCurrentBeamSection predicates can find the section it already has.
                    var frameMatch = new FrameSectionMatch();
                    frameMatch.aazy = frameObj;

                    // Every branch inside the parallel test ends with break, so the first girder
                    // that is both on the frame and aligned with it decides the frame; girders
                    // that only pass the position test are skipped.
                    foreach (var line1 in distinctGirders)
                    {
                        var pairFilter = new EntityPairFilter();
                        pairFilter.EntityPair = line1;

                        // Only the frame centroid is tested, so a frame counts as on the line when
                        // its midpoint is within tolerance of the girder axis.
                        if (AnnotationToolCommand.PointOnLine(frameObj.Item4.GetCentroid(), line1.Item1.Axis, 1e-07, TOL))
                        {
                            devDept.Geometry.Vector3D vector1 = new devDept.Geometry.Vector3D(frameObj.Item4.GetStartPoint(), frameObj.Item4.GetEndPoint());
                            devDept.Geometry.Vector3D vector2 = new devDept.Geometry.Vector3D(line1.Item1.Axis.P0, line1.Item1.Axis.P1);

                            // Both directions are normalized so the 0.1 tolerance of the parallel
                            // and opposite tests applies to unit vectors regardless of member
                            // length.
                            vector1.Normalize();
                            vector2.Normalize();

                            // Opposite directions are accepted too, so a frame drawn from the
                            // girder's end point back to its start still matches.
                            if (devDept.Geometry.Vector3D.AreParallel(vector1, vector2, 0.1) || devDept.Geometry.Vector3D.AreOpposite(vector1, vector2, 0.1))
                            {
                                // The column dictionary is tried first, so a section key present
                                // in both dictionaries is treated as a column.
                                if (MBuilding.FrameDataByEntity.ContainsKey(line1.Item1.GetSection()))
                                {
                                    var concSection = new ColumnSectionMatcher();
                                    concSection.Section = MBuilding.FrameDataByEntity[line1.Item1.GetSection()];

                                    var allSectionDBs = WinMain.winMainThis.EtabsData.Joints.Where(frameMatch.IsCurrentColumnSection);
                                    var allSections = allSectionDBs.FirstOrDefault();
                                    string sectionNameEx = string.Empty;
                                    // A new name is needed when the frame's current section is
                                    // absent from Joints or differs from the required section;
                                    // otherwise the frame keeps its current section name.
                                    if (allSections == null || !concSection.Section.Equals(allSections))
                                    {
                                        var allDims = WinMain.winMainThis.EtabsData.Joints.Where(concSection.MatchesSection);
                                        var dim = allDims.FirstOrDefault();
                                        // No existing definition matches, so one is created in
                                        // ETABS and added to Joints, letting later frames with the
                                        // same section reuse it instead of creating a duplicate.
                                        if (dim == null)
                                        {
                                            sectionNameEx = EtabsBuildSectionColumn(concSection.Section, etabs_cSapModel2020, addedSections, addedCornerRebarSections);
                                        }
                                        else
                                        {
                                            sectionNameEx = dim.GetName();
                                        }
                                    }
                                    else
                                        sectionNameEx = allSections.GetName();

                                    // Assigns the chosen section name to this ETABS frame, which
                                    // is Item1 of the frame tuple.
                                    etabs_cSapModel2020.FrameObj.SetSection(frameObj.Item1, sectionNameEx);

                                    break;
                                }

                                // Same choose-reuse-or-create steps as the column branch, using
                                // the beam dictionary and EtabsBuildSectionBeam.
                                if (MBuilding.uid.ContainsKey(line1.Item1.GetSection()))
                                {
                                    var concSection = new BeamSectionMatcher();
                                    concSection.Section = MBuilding.uid[line1.Item1.GetSection()];

                                    var allSectionDBs = WinMain.winMainThis.EtabsData.Joints.Where(frameMatch.IsCurrentBeamSection);
                                    var allSections = allSectionDBs.FirstOrDefault();
                                    string sectionNameEx = string.Empty;
                                    if (allSections == null || !concSection.Section.Equals(allSections))
                                    {
                                        var allDims = WinMain.winMainThis.EtabsData.Joints.Where(concSection.MatchesSection);
                                        var dim = allDims.FirstOrDefault();
                                        if (dim == null)
                                        {
                                            sectionNameEx = EtabsBuildSectionBeam(concSection.Section, etabs_cSapModel2020, addedSections, addedCornerRebarSections);
                                        }
                                        else
                                        {
                                            sectionNameEx = dim.GetName();
                                        }
                                    }
                                    else
                                        sectionNameEx = allSections.GetName();

                                    etabs_cSapModel2020.FrameObj.SetSection(frameObj.Item1, sectionNameEx);

                                    break;
                                }
                                // Neither dictionary knows the section; if the report has a
                                // matching record, the frame is queued for reassignment only when
                                // its current section name (Item5) differs from the girder's.
                                if (report.GetCells().Any(pairFilter.MatchesRecord))
                                {
                                    if (frameObj.Item5 == line1.Item1.GetSection().ReadName())
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        missingBeamSections.Add((frameObj.Item1, line1.Item1.GetSection().ReadName()));
                                        break;
                                    }
                                }
                                else
                                {
                                    // The placeholder section is assigned only when the girder
                                    // carries that name and the frame already has a non-empty
                                    // section; in every other case the frame is left unchanged.
                                    if (line1.Item1.GetSection().ReadName() == "You_Forgot_To_Assign_Steel_Lateral_Support_To_This_Beam")
                                    {
                                        if (frameObj.Item5 != string.Empty)
                                        {
                                            etabs_cSapModel2020.FrameObj.SetSection(frameObj.Item1, "You_Forgot_To_Assign_Steel_Lateral_Support_To_This_Beam");
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // Columns added to this list are those whose corner bar diameter differs from the
                // main bar diameter, recorded by EtabsBuildSectionColumn.
                if (addedCornerRebarSections.Any(DelegateCache.Instance.IsUnflagged))
                {
                    var nameFilter = new NameSearchFilter();
                    string tableKey = "Frame Section Property Definitions - Concrete Column Reinforcing";
                    string groupName = string.Empty;

                    string[] fieldKeyList = null;
                    int TableVersion = 0;
                    int NumRecords = 0;
                    nameFilter.Names = null;
                    // The table comes back as one flat string array holding NumRecords rows of
                    // fieldKeyList.Length cells each; a nonzero return code skips the whole edit.
                    if (etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(tableKey, groupName, ref TableVersion, ref fieldKeyList, ref NumRecords, ref nameFilter.Names) == 0)
                    {
                        // Offset and match are the column positions within a row of the two fields
                        // picked by the delegates, located once from the field key list.
                        nameFilter.Offset = fieldKeyList.Select(DelegateCache.Instance.MakeNameIntKeyBeta)
                                                      .First(DelegateCache.Instance.IsNamedTypeD).Item2;
                        int match = fieldKeyList.Select(DelegateCache.Instance.MakeNameIntKeyGamma)
                                                .Where(DelegateCache.Instance.IsNamedTypeE)
                                                .FirstOrDefault().Item2;
                        fieldKeyList.Select(DelegateCache.Instance.MakeNameIntKeyDelta)
                                    .First(DelegateCache.Instance.IsNamedTypeF);

                        // Steps one row at a time through the flat array; with 5 fields, the row
                        // starting at index 10 holds its field at offset 3 at index 13.
                        for (nameFilter.Index = 0; nameFilter.Index < nameFilter.Names.Length; nameFilter.Index += fieldKeyList.Length)
                        {
                            var res = new ColumnLookup();
                            // The filter reads the current row through its Names, Index and Offset
                            // members, which is why they are set before this lookup.
                            res.Origin = addedCornerRebarSections.Where(nameFilter.MatchesNameIgnoreCase).FirstOrDefault();
                            if (res.Origin != null)
                            {
                                // Takes the Stories entry with the lowest ordering key computed
                                // for this section; First throws on an empty list, which falls
                                // into the catch.
                                string barName = WinMain.winMainThis.EtabsData.Stories
                                                        .Select(res.WithOffset)
                                                        .OrderBy(DelegateCache.Instance.SelectWeightValueAlt)
                                                        .First().Item1.Item1;
                                // Overwrites only the cell at column match in the current row,
                                // leaving the rest of the row as read.
                                nameFilter.Names[nameFilter.Index + match] = barName;
                            }
                        }

                        // Writes the edited array back and then applies it, since ETABS only
                        // changes the model once ApplyEditedTables runs.
                        etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(tableKey, ref TableVersion, ref fieldKeyList, NumRecords, ref nameFilter.Names);
                        int NumFatalErrors = 0;
                        int NumErrorMsgs = 0;
                        int NumWarningMsgs = 0;
                        int NumInfoMsgs = 0;
                        string ImportLog = string.Empty;
                        etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref NumFatalErrors, ref NumErrorMsgs, ref NumWarningMsgs, ref NumInfoMsgs, ref ImportLog);
                    }
                }
                if (missingBeamSections.Any())
                {
                    // The sections are exported before the loop below, because a frame can only be
                    // assigned a section name that already exists in ETABS.
                    ExportSteelSections(missingBeamSections.Select(DelegateCache.Instance.SelectSecondStringPair).Distinct().ToArray());

                    foreach (var (item1, item2) in missingBeamSections)
                    {
                        etabs_cSapModel2020.FrameObj.SetSection(item1, item2);
                    }
                }


                // Redraws the ETABS view so the new assignments show.
                etabs_cSapModel2020.View.RefreshView(0, false);

            }
            catch
            {
                // Shown for any failure in the try, so after a builder's own error message the
                // user sees this second message too.
                MessageBox.Show("Please Update Section Data Electronic File.");
            }

            WinMain.winMainThis.EtabsData = data;// Restore.
        }

        /// <summary>
        /// Defines a rectangular ETABS frame section with beam rebar from secOk and returns the
        /// name it was defined under. If the name is already in Joints, it tries name_1, name_2 and
        /// so on and takes the first that is free: with B30x60 and B30x60_1 present, the section
        /// becomes B30x60_2. The rename is made on the passed object itself, and the object is
        /// added to Joints before ETABS is called, so it stays listed even when ETABS rejects it.
        /// </summary>
        private string EtabsBuildSectionBeam(RebarBeamSection secOk, cSapModel cSapModel2020, System.Collections.Generic.List<ColumnSection> addedSections, System.Collections.Generic.List<ColumnSection> addedCornerRebarSections)
        {
            string newMember1 = secOk.GetName();

            if (WinMain.winMainThis.EtabsData.Joints.Any((b) => (b.GetName() == newMember1)))
            {
                // No upper bound; the loop ends at the first suffix not found among the Joints
                // names.
                for (int i = 1; ; i++)
                {
                    string newMember2 = newMember1 + "_" + i.ToString();
                    var res2proc = WinMain.winMainThis.EtabsData.Joints.Any((b) => (b.GetName() == newMember2));
                    if (res2proc == false)
                    {
                        secOk.SetName(newMember2);
                        break;
                    }
                }
            }

            WinMain.winMainThis.EtabsData.Joints.Add(secOk);

            if (secOk != null)
            {
                int retCode; int retCode2;
                // A CSi API call returns 0 on success, so either nonzero code counts as a failure.
                retCode = etabs_cSapModel2020.PropFrame.SetRectangle(secOk.GetName(),
                                                      secOk.GetMaterialName(), secOk.GetDepth(), secOk.GetWidth());
                retCode2 = etabs_cSapModel2020.PropFrame.SetRebarBeam(secOk.GetName(), secOk.LayoutName, secOk.StirrupName,
                    secOk.GetStirrupSpacing(), secOk.GetCoverDepth(),
                    secOk.GetTopBarArea(), secOk.GetBottomBarArea(), secOk.GetTopBarCount(), secOk.GetBottomBarCount());
                if (retCode != 0 || retCode2 != 0)
                {
                    var txt = "There is a data entry error or another type of error occurred"
                       + "\nTry correcting all of the dimensions or a possbile explanation" +
                       "\nmaybe that the available rebar size is not expected." +
                       "\nAnother Possiblity is that a small dimension exists that does not tolerate any rebar";
                    MessageBox.Show(txt, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                    // Aborts the whole export; ExportSections catches this and shows its own
                    // message as well.
                    throw new Exception("A Design Failure Occured");
                }
            }
            return secOk.GetName();
        }

        /// <summary>
        /// Column counterpart of EtabsBuildSectionBeam, with the same suffix renaming and Joints
        /// registration, that defines either a circular or a rectangular concrete section and its
        /// column rebar in ETABS.
        /// </summary>
        private string EtabsBuildSectionColumn(ColumnSection secOk, cSapModel cSapModel2020, System.Collections.Generic.List<ColumnSection> addedSections, System.Collections.Generic.List<ColumnSection> addedCornerRebarSections)
        {
            // Checked before any rename, but the list holds the same object, so a later rename
            // also shows in the list.
            if (secOk.GetCornerRebarDiameter() != secOk.GetRebarDiameter())
                addedCornerRebarSections.Add(secOk);

            string newMember1 = secOk.GetName();

            if (WinMain.winMainThis.EtabsData.Joints.Any((b) => (b.GetName() == newMember1)))
            {
                for (int i = 1; ; i++)
                {
                    string newMember2 = newMember1 + "_" + i.ToString();
                    var res2proc = WinMain.winMainThis.EtabsData.Joints.Any(
                        (b) => (b.GetName() == newMember2));
                    if (res2proc == false)
                    {
                        secOk.SetName(newMember2);
                        break;
                    }
                }
            }

            WinMain.winMainThis.EtabsData.Joints.Add(secOk);

            if (secOk != null)
            {
                int retCode; int retCode2;
                var barContext = new ColumnBuildContext();
                barContext.Section = secOk;
                // The main bar and tie bar names come from the Stories entries with the lowest
                // keys computed for this section, and are passed to SetRebarColumn as the rebar
                // size and the tie size.
                string bart1 = WinMain.winMainThis.EtabsData.Stories.Select(barContext.WithMainBarOffset)
                                .OrderBy((b) => (b.Item2)).First().Item1.Item1;
                string bart2 = WinMain.winMainThis.EtabsData.Stories.Select(barContext.WithTieOffset)
                                .OrderBy(DelegateCache.Instance.SelectWeightValueBeta).First().Item1.Item1;
                // A circular section uses its depth as the only dimension; otherwise depth and
                // width become the two sides of a rectangle.
                if (secOk.IsCircular)
                {
                    retCode = etabs_cSapModel2020.PropFrame.SetCircle(secOk.GetName(),
                        secOk.GetMaterialName(), secOk.GetDepth());
                    retCode2 = etabs_cSapModel2020.PropFrame.SetRebarColumn(secOk.GetName(),
                        secOk.GetLongitudinalMaterial(),
                        secOk.GetConfinementMaterial(), secOk.GetPattern(), secOk.GetConfineType(), secOk.GetCover(), secOk.GetCircularBarCount(), secOk.GetR3BarCount(), secOk.GetR2BarCount(),
                        bart1, bart2, secOk.GetTieSpacing(), secOk.GetTies2Count(), secOk.GetTies3Count(), false);

                    if (retCode != 0 || retCode2 != 0)
                    {
                        var txt = "There is a data entry error or another type of error occurred"
                           + "\nTry correcting all of the dimensions or a possbile explanation" +
                           "\nmaybe that the available rebar size is not expected." +
                           "\nAnother Possiblity is that a small dimension exists that does not tolerate any rebar";
                        MessageBox.Show(txt, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                        throw new Exception("A Design Failure Occured");
                    }
                }
                else
                {
                    // Same rebar arguments as the circular branch; only the shape call differs.
                    retCode = etabs_cSapModel2020.PropFrame.SetRectangle(secOk.GetName(),
                        secOk.GetMaterialName(), secOk.GetDepth(), secOk.GetWidth());

                    retCode2 = etabs_cSapModel2020.PropFrame.SetRebarColumn(secOk.GetName(),
                        secOk.GetLongitudinalMaterial(),
                        secOk.GetConfinementMaterial(), secOk.GetPattern(), secOk.GetConfineType(), secOk.GetCover(), secOk.GetCircularBarCount(), secOk.GetR3BarCount(), secOk.GetR2BarCount(),
                        bart1, bart2, secOk.GetTieSpacing(), secOk.GetTies2Count(), secOk.GetTies3Count(), false);

                    if (retCode != 0 || retCode2 != 0)
                    {
                        var txt = "There is a data entry error or another type of error occurred"
                           + "\nTry correcting all of the dimensions or a possbile explanation" +
                           "\nmaybe that the available rebar size is not expected." +
                           "\nAnother Possiblity is that a small dimension exists that does not tolerate any rebar";
                        MessageBox.Show(txt, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                        throw new Exception("A Design Failure Occured");
                    }
                }
            }
            return secOk.GetName();
        }


        /// <summary>
        /// Determine if the section is a concrete.
        /// </summary>
        /// <param name="secName"></param>
        /// <returns></returns>
        private bool IsConc(string secName)
        {
            // Looks up the first Joints entry with exactly this name and returns true only for a
            // column or rebar beam section; an unknown name yields null, and the type test is
            // false.
            var secOk = WinMain.winMainThis.EtabsData.Joints.Where((b) => (b.GetName() == secName)).FirstOrDefault();

            return (secOk is ColumnSection || secOk is RebarBeamSection);
        }
        #endregion

        #region Main Events
        /// <summary>
        /// Runs DoDesign with the second flag false, unlike the full design button, then refreshes
        /// the view options with no sender or event arguments.
        /// </summary>
        private void Button_Click_DoDesign_JointShearOnly(object sender, RoutedEventArgs e)
        {
            DoDesign(true, false, false);
            btn_ChangeViewOptions(null, null);
        }



        /// <summary>
        /// Runs DoDesign with the first two flags true, then refreshes the view options the same
        /// way as the joint shear button.
        /// </summary>
        private void Button_Click_DoDesign(object sender, RoutedEventArgs e)
        {
            DoDesign(true, true, false);
            btn_ChangeViewOptions(null, null);
        }

        #endregion
    }

}
