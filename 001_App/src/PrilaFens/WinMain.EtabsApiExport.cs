/*
 * Sends the current building model into a connected ETABS model through the CSi API. ExAPI first
 * reads the frame and area property names already in ETABS. It then reads the story levels back
 * and compares them with the building's items, and it can rewrite the stories and read again until
 * they agree or the user declines. After that it adds each frame and area item by coordinates and
 * gives it a section or property, pier, spandrel and local axes. isInAPICalc is set while the
 * connected branch runs and cleared on each of its return paths; the button handlers only forward
 * flag pairs to ExportEtabsModel and DSafe.
 */
using System;
using System.Linq;
using System.Windows;
using devDept.Geometry;
using CSiAPIv1;
using MessageBox = System.Windows.MessageBox;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// Runs one export pass into the model held in etabs_cSapModel2020, or calls Report and
        /// exports nothing when the guard below fails.
        /// </summary>
        internal void ExAPI(BuildPass csi)
        {
            // The guard fails when MBuilding.IsSafe is false or when the value at index 13 of
            // _points is negative, 1 or 3; in that case isInAPICalc is never set.
            if (MBuilding.IsSafe == false || (dynamic)_points[13] < 0 || (dynamic)_points[13] == 1 || (dynamic)_points[13] == 3) { Report(); return; }
            var result = new ExportDataSet();
            if (IsConnectedEtabs)
            {
                var set = new ScaleNormalizer();
                isInAPICalc = true;

                // These are only starting values, because GetUnitConversionFactors overwrites
                // Scale2 and f2 at the top of the first loop pass. Story rewrites happen only on
                // later passes, so they always use factors that were read from ETABS.
                set.Scale2 = 1; double f2 = 1;

                // This base elevation seeds the running total in each comparison pass. Divided by
                // Scale2, it is also the base passed to SetStories_2.
                double etabsHeight = MBuilding.ApplyConversions(building, new CalcerKey[] { AnnotationToolCommand.LengthNode });
                var ok = MBuilding.GetItems().ToArray();
                bool rep = false;
                int t1 = 0;
                string[] bn = null;
                eFramePropType[] pt = null;
                double[] mm = null;
                double[] mm1 = null;
                double[] mm2 = null;
                double[] mm3 = null;
                double[] mm4 = null;
                double[] mm5 = null;
                etabs_cSapModel2020.PropFrame.GetAllFrameProperties(ref t1, ref bn, ref pt, ref mm, ref mm1, ref mm2, ref mm3, ref mm4, ref mm5);
                // A null name list becomes empty so the Array.IndexOf lookups below can run. Every
                // section name then misses and takes the fallback.
                if (bn == null) { bn = new string[0]; }
                int nn = 0;
                string[] nm4 = null;
                etabs_cSapModel2020.PropArea.GetNameList(ref nn, ref nm4, 0);
                if (nm4 == null) { nm4 = new string[0]; }
                object[] sodMember = null;
                bool onlySelectedObjects = false;
                // Each pass reads the model and checks its levels. A pass exits when every level
                // matches, or the method returns if the user declines a rewrite or the rewrite
                // fails.
                while (true)
                {
                    if (rep == true)
                    {
                        // Builds one array per story field from the building items. GetSubArray
                        // then drops the first item, which only acts as the base. With four items,
                        // id is 3 and each array holds three stories.
                        var storyName1 = ok.Select(b => b.GetSpecLabel()).ToArray();
                        var storyDistance1 = ok.Select(b => set.NormalizeY(b)).ToArray();
                        var aa7 = ok.Select(b => b.IsMasterStory).ToArray();
                        var aa8 = ok.Select(b => b.SimilarToStory).ToArray();
                        var aa9 = ok.Select(b => b.met).ToArray();
                        var aa10 = ok.Select(b => b.SpliceHeight).ToArray();
                        var aa11 = ok.Select(b => b.Color).ToArray();
                        var id = storyName1.Length - 1;
                        storyName1 = GetSubArray(storyName1);
                        storyDistance1 = GetSubArray(storyDistance1);
                        aa7 = GetSubArray(aa7);
                        aa8 = GetSubArray(aa8);
                        aa9 = GetSubArray(aa9);
                        aa10 = GetSubArray(aa10);
                        aa11 = GetSubArray(aa11);
                        etabs_cSapModel2020.File.Save();
                        // A nonzero return from the CSi call counts as failure. The user is told,
                        // the flag is cleared and nothing further is exported.
                        if (etabs_cSapModel2020.Story.SetStories_2(etabsHeight / set.Scale2, id, ref storyName1, ref storyDistance1, ref aa7, ref aa8, ref aa9, ref aa10, ref aa11) != 0)
                        {
                            MessageBox.Show(StringDecoder.GetString(994788010), StringDecoder.GetString(994807438), MessageBoxButton.OK); isInAPICalc = false; return;
                        }
                    }

                    // A fresh result on each pass keeps data from a rejected pass out of the one
                    // that is finally used.
                    result = new ExportDataSet();
                    ArgumentPairReader.GetUnitConversionFactors(etabs_cSapModel2020, out set.Scale2, out f2);
                    ArgumentPairReader.ReadStoryLevelsCsi(etabs_cSapModel2020, set.Scale2, f2, out result.intLabels);
                    ArgumentPairReader.LoadFrameSegments(etabs_cSapModel2020, set.Scale2, f2, out result.segmentLabels, csi);
                    ArgumentPairReader.ReadAreaPolygonsCsi(etabs_cSapModel2020, set.Scale2, f2, out result.polylinePoints);
                    double totalheight = etabsHeight; sodMember = SelectedObjects?.ToArray();
                    // The filter applies only when a selection snapshot exists and dnc() returns
                    // true on it. Otherwise every item is exported.
                    onlySelectedObjects = sodMember != null && sodMember.dnc();
                    bool mismatch = false;
                    for (int i = 0; i < ok.Length; i++)
                    {
                        if (i != 0)
                        {
                            totalheight += ok[i].BaseHeight;
                        }
                        // Elevations must match within 1e-3, story by story, as the unit factor's
                        // rounding can part a rewritten level from the one read back. The running
                        // total starts at the base elevation and adds each later item's
                        // BaseHeight, so a base of 0 with heights 3 and 3 expects 0, 3 and 6.
                        // Fewer levels read back than items also counts as a mismatch.
                        if (result.intLabels.Count != i && Math.Abs(result.intLabels[i].Item4 - totalheight) <= 1e-3)
                        {
                            continue;
                        }
                        else
                        {
                            // Yes sets rep, so the next pass rewrites the stories before reading
                            // again. No abandons the whole export.
                            var res = MessageBox.Show(StringDecoder.GetString(994788791), StringDecoder.GetString(994807438), MessageBoxButton.YesNo);
                            if (res == MessageBoxResult.Yes)
                            {
                                rep = true;
                                mismatch = true;
                                break;
                            }
                            else { isInAPICalc = false; return; }
                        }
                    }
                    // More levels read back than there are items still counts as a match, because
                    // only the first ok.Length levels are compared.
                    if (!mismatch) { break; }
                }
                foreach (FramePlanItem cd in MBuilding.GetAllItemsWithChildren().Where(x => x is FramePlanItem))
                {
                    if (!onlySelectedObjects || sodMember.Contains(cd.GetPrimaryKey()))
                    {
                        // Frame items whose IsSymmetric is false are not exported.
                        if (cd.IsSymmetric == false) { continue; }
                        var ay = cd.GetStartPoint();
                        var b = cd.GetEndPoint();
                        string n1 = string.Empty;
                        // Coordinates are divided by Scale2 to convert them to ETABS units, and n1
                        // receives the name that ETABS assigns. If the add fails, the item is
                        // skipped and none of the settings below are applied.
                        if (etabs_cSapModel2020.FrameObj.AddByCoord(ay.X / set.Scale2, ay.Y / set.Scale2, ay.Z / set.Scale2, b.X / set.Scale2, b.Y / set.Scale2, b.Z / set.Scale2, ref n1, StringDecoder.GetString(994801902), string.Empty, StringDecoder.GetString(994798772)) != 0) { continue; }
                        string fr = cd.GetSection().ReadName();
                        // A section equal to the reserved name, or missing from the frame
                        // properties read earlier, is replaced by the fallback name, so SetSection
                        // always receives a name that was listed or the fallback.
                        if (fr == StringDecoder.GetString(994825198) || Array.IndexOf(bn, fr) == -1)
                        {
                            fr = StringDecoder.GetString(994811677);
                        }
                        etabs_cSapModel2020.FrameObj.SetSection(n1, fr);
                        // InitialState maps to the pier label and FinalState to the spandrel
                        // label, and each is set only when present.
                        if (cd.InitialState != null)
                        { etabs_cSapModel2020.FrameObj.SetPier(n1, cd.InitialState.ReadName()); }
                        if (cd.FinalState != null)
                        { etabs_cSapModel2020.FrameObj.SetSpandrel(n1, cd.FinalState.ReadName()); }
                        etabs_cSapModel2020.FrameObj.SetLocalAxes(n1, cd.GetRotationDegrees());
                    }
                }
                foreach (DynamicValue cd in MBuilding.GetAllItemsWithChildren().Where(x => x is DynamicValue))
                {
                    if (!onlySelectedObjects || sodMember.Contains(cd.GetPrimaryKey()))
                    {
                        // Areas are exported only when they are symmetric and their finish is a
                        // root item.
                        if (cd.IsSymmetric == false || !cd.GetFinish().IsRootItem()) { continue; }
                        // An area keyed by an ITagged whose converted entry property has
                        // SupportKind None is skipped.
                        if (cd.GetPrimaryKey() is ITagged scolume && ((ProfileSourceType)MBuilding.ApplyConversions(scolume, new CalcerKey[] { ITagged.EntryProperty })).SupportKind == SupportKind.None) { continue; }
                        var b = cd.GetPointList();
                        // The corner points are split into X, Y and Z arrays of equal length, and
                        // that length is the point count passed to AddByCoord.
                        var c1 = b.Select(d => d.X / set.Scale2).ToArray();
                        var c2 = b.Select(d => d.Y / set.Scale2).ToArray();
                        var c3 = b.Select(d => d.Z / set.Scale2).ToArray();
                        string ss = string.Empty;
                        if (etabs_cSapModel2020.AreaObj.AddByCoord(c1.Length, ref c1, ref c2, ref c3, ref ss, StringDecoder.GetString(994801902), string.Empty, StringDecoder.GetString(994798772)) != 0) { continue; }
                        var ind = cd.GetFinish().GetName();
                        // One finish name marks the area as an opening and gets no property. Any
                        // other name goes through the same fallback rule as the frame sections,
                        // using the area property names.
                        if (ind == StringDecoder.GetString(994825215))
                        {
                            etabs_cSapModel2020.AreaObj.SetOpening(ss, true);
                        }
                        else
                        {
                            if (ind == StringDecoder.GetString(994825198) || Array.IndexOf(nm4, ind) == -1)
                            {
                                ind = StringDecoder.GetString(994811677);
                            }
                            etabs_cSapModel2020.AreaObj.SetProperty(ss, ind);
                        }
                        if (cd.InitialState != null)
                        { etabs_cSapModel2020.AreaObj.SetPier(ss, cd.InitialState.ReadName()); }
                        if (cd.FinalState != null)
                        { etabs_cSapModel2020.AreaObj.SetSpandrel(ss, cd.FinalState.ReadName()); }
                        etabs_cSapModel2020.AreaObj.SetLocalAxes(ss, cd.GetOffset());
                    }
                }
                // The ETABS view is redrawn only once, after all frames and areas have been added.
                etabs_cSapModel2020.View.RefreshView();
            }
            // This line also clears the flag when ETABS is not connected, in which case nothing
            // was sent.
            isInAPICalc = false;
        }

        /// <summary>
        /// Returns a copy of every element after the first, for example [a, b, c] gives [b, c]. The
        /// input needs at least one element, because an empty array asks for a length of -1 and
        /// throws.
        /// </summary>
        private T[] GetSubArray<T>(T[] storyNames)
        {
            var result = new T[storyNames.Length - 1];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = storyNames[i + 1];
            }
            return result;
        }

        /// <summary>
        /// The three ETABS buttons differ only in the two flags they pass to ExportEtabsModel. The
        /// SAFE button passes the same pair as the full ETABS button, but to DSafe.
        /// </summary>
        private void btn_ExportEtabs2022_Click(object sender, RoutedEventArgs e)
        {
            ExportEtabsModel(false, true);
        }

        private void btn_ExportEtabs20xx_Click(object sender, RoutedEventArgs e)
        {
            ExportEtabsModel(false, false);
        }

        private void btn_ExportEtabs20xx_Click_Full(object sender, RoutedEventArgs e)
        {
            ExportEtabsModel(true, false);
        }

        private void btn_ExportSafe20xx_Click_Full(object sender, RoutedEventArgs e)
        {
            DSafe(true, false);
        }
    }
}
