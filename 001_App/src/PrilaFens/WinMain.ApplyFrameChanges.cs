/*
 * Applies the section settings edited in the combo boxes to each frame in mEleFrames. A frame
 * reuses a registered section with the same geometry when one exists; otherwise a new, uniquely
 * named section is created and registered. Column and circular sections must first pass
 * reinforcement ratio limits and a minimum bar spacing rule. Frames that fail keep their section
 * and cause one warning after the loop, while brace sections are created without those checks.
 * Every change runs inside the building's history: a snapshot taken first is restored on any
 * exception, and the count of log entries taken at the start is then passed to the history's
 * rewind, delete and done calls.
 */
using System;
using System.Linq;
using System.Windows;

namespace PrilaFens
{
    public partial class WinMain
    {
        private void btn_ApplyChanges_Click(object sender, RoutedEventArgs e)
        {
            // The log count before any change marks the boundary later given to the history calls,
            // and shows whether the loop recorded anything.
            var m_Log = building.GetHistory().Number_Of_Logs();
            // Restored in the catch block, so a failure part way through the loop also rolls back
            // sections already reassigned for earlier frames.
            var snapshot = building.GetHistory().TakeSnapshot();

            // Set when at least one frame's proposed section fails a check. Those frames are
            // skipped, and a single message is shown after the loop instead of one per frame.
            bool outMsg = false;

            // The two ratio limits are stored as percentages and scaled to fractions, so a stored
            // 4 becomes 0.04 and is compared with steel area divided by gross area.
            double maxRatio = 0.01 * MBuilding.GetLiteralValue(building, new PropertyKey[] { AnnotationToolCommand.MaxRebarRatio });
            double leg = 0.01 * MBuilding.GetLiteralValue(building, new PropertyKey[] { AnnotationToolCommand.MinRebarRatio });
            // Aggregate size feeds the minimum clear bar spacing rule used by both reinforced
            // branches.
            double let = MBuilding.GetLiteralValue(building, new PropertyKey[] { AnnotationToolCommand.MaxAggregateSize });
            try
            {
                // Each frame goes through at most one branch, because the first two branches end
                // in continue on every path. Sections registered for one frame are visible to the
                // MatchesPair lookups of later frames.
                foreach (var obj in mEleFrames)
                {
                    var prop = obj.GetSection();
                    if (prop is ColumnDesign)
                    {
                        ColumnFrame _frame = new ColumnFrame();
                        // The frame's current section supplies every value that the combo boxes
                        // leave unset.
                        var comp = MBuilding.FrameSections[prop];

                        double bw = comp.GetWidth();
                        double h = comp.GetDepth();
                        #region Revalidation 

                        double edge_B = comp.GetRebarDiameter();
                        double corner_B = comp.GetCornerRebarDiameter();
                        var spacing = comp.ClearSpacing;
                        double n3 = comp.GetR3BarCount();
                        double n2 = comp.GetR2BarCount();
                        double cover = comp.GetCover();
                        var isAuto = comp.GetToBeDesigned();

                        // A combo box overrides a value only when its selected item is a double;
                        // with nothing selected, the section's own value stays. The counts are
                        // cast to int below, so fractional values truncate.
                        if(comb_B2.SelectedItem is double edgeTOemp)
                            h=edgeTOemp;
                        if (comb_B3.SelectedItem is double widTemp)
                            bw=widTemp;
                        if (comb_N2.SelectedItem is double n2emp)
                            n2=n2emp;
                        if (comb_N3.SelectedItem is double n3emp)
                            n3=n3emp;


                        // Bar diameters in the combo boxes are ten times the section's units, and
                        // the name built below multiplies by 10 again. A choice of 20 is therefore
                        // stored as 2 and printed as 20.
                        if (comb_BarEdge.SelectedItem is double edgeTemp) 
                            edge_B=edgeTemp/10;

                        if (comb_BarCorner.SelectedItem is double cornerTemp)
                            corner_B=cornerTemp/10; 
                        #endregion

                        // Trial section built from the edited values and the frame's coordinates,
                        // with zero circular bars and separate edge and corner counts.
                        _frame.Section = new ColumnSection(comp.Coord_X(), comp.Coord_Y(), comp.Coord_Z(), comp.Coord_XEnd(), comp.Coord_YEnd(), comp.Coord_ZEnd(), comp.Angle(),
                            winMainThis.EtabsData, bw, h,
                            prop.GetMaterial().GetName(), edge_B, corner_B, spacing, 0, (int)n2, (int)n3,
                            cover, false, isAuto, prop, null, null, null);
                        // FirstOrDefault on the dictionary yields a default pair with a null Key
                        // when no registered section matches, and the test below relies on that.
                        var simBeam = MBuilding.FrameSections.FirstOrDefault(_frame.MatchesPair);

                        if (simBeam.Key != null)
                        {
                            // Reference comparison: when the match is already the frame's own
                            // section, nothing is written and no history entry is added.
                            if ((object)simBeam.Key != (object)obj.GetSection())
                                obj.GetPrimaryKey().SetCalcerLiteral(NodeMerger.SourceProperty, false, simBeam.Key);
                        }
                        else
                        {
                            ColumnLabel m_Bug = new ColumnLabel();
                            var ishorisontal = false;
                            // Perimeter bar count, where corners belong to both faces: 4 bars on
                            // one face and 5 on the other give 2*4 + 2*5 - 4 = 14.
                            double ans = (ishorisontal ? _frame.Section.GetCircularBarCount() : (2 * _frame.Section.GetR3BarCount() + 2 * _frame.Section.GetR2BarCount() - 4));
                            m_Bug.Text2 = ishorisontal ? StringDecoder.GetString(994823869) : StringDecoder.GetString(994833601);
                            m_Bug.Text2 += h;
                            if (!ishorisontal)
                                if (bw != h)
                                {
                                    m_Bug.Text2 += StringDecoder.GetString(994823860);
                                    m_Bug.Text2 += bw;
                                }

                            // Redistributes the bars along the cover-reduced perimeter. With h 50,
                            // bw 40, cover 4 and 14 bars: sep = 148/14 ≈ 10.57, card_heel =
                            // round(32/10.57)+1 = 4, cant_web = round((14+4-8)/2) = 5, and
                            // cMaxBars = 8+10-4 = 14.
                            double sep = (h * 2 + bw * 2 - 8 * cover) / ans;
                            double card_heel = Math.Round((bw - 2 * cover) / sep) + 1;
                            double cant_web = Math.Round((ans + 4 - 2 * card_heel) / 2);
                            double cMaxBars = (ishorisontal ? ans : card_heel * 2 + cant_web * 2 - 4);

                            // Steel area counts four corner bars at the corner diameter and the
                            // rest at the edge diameter. The ratio below divides it by the gross
                            // bw*h area.
                            double ARap = ishorisontal ? (cMaxBars * Math.PI * _frame.Section.GetRebarDiameter() * _frame.Section.GetRebarDiameter() / 4) : (Math.PI * (_frame.Section.GetRebarDiameter() * _frame.Section.GetRebarDiameter() * (cMaxBars - 4) + _frame.Section.GetCornerRebarDiameter() * _frame.Section.GetCornerRebarDiameter() * 4) / 4);
                            double ReiAp = ishorisontal ? ARap / (Math.PI * bw * bw / 4) : ARap / (bw * h);

                            // A ratio outside the band between the minimum and maximum skips the
                            // frame without changing it and raises the warning flag.
                            if (ReiAp > maxRatio)
                            {
                                outMsg = true;
                                continue;
                            }
                            else
                            {
                                if (ReiAp < leg)
                                {
                                    outMsg = true;
                                    continue;
                                }
                                else
                                {
                                    // Clear gap between neighbouring bars on each face: the face
                                    // length minus both covers, twice ClearSpacing and the bar
                                    // widths, divided among the gaps between bars.
                                    double s_h = (h - 2 * cover - 2 * _frame.Section.ClearSpacing - cant_web * _frame.Section.GetRebarDiameter()) / (cant_web - 1);
                                    double s_b = (bw - 2 * cover - 2 * _frame.Section.ClearSpacing - card_heel * _frame.Section.GetRebarDiameter()) / (card_heel - 1);


                                    // The smallest allowed gap is the largest of 4, 1.5 bar
                                    // diameters and 1.33 aggregate sizes, relaxed by 3%. For
                                    // example, d 2 and aggregate 2 give max(4, 3, 2.66) = 4, so
                                    // gaps under 3.88 are rejected.
                                    if (Math.Min(s_h, s_b) < 0.97 * (Math.Max(4, Math.Max(1.5 * _frame.Section.GetRebarDiameter(), 1.33 * let))))
                                    {
                                        outMsg = true;
                                        continue;
                                    }
                                    else
                                    {
                                        // The name continues with the bar layout. It has one count
                                        // and diameter when edge and corner bars match; otherwise
                                        // the edge group is followed by the four corner bars.
                                        m_Bug.Text2 += StringDecoder.GetString(994836406);

                                        if (_frame.Section.GetRebarDiameter() == _frame.Section.GetCornerRebarDiameter())
                                        {
                                            m_Bug.Text2 += cMaxBars;
                                            m_Bug.Text2 += StringDecoder.GetString(994831620);
                                            // The diameter is printed at combo scale, with one
                                            // decoded substring removed from its text.
                                            m_Bug.Text2 += (_frame.Section.GetRebarDiameter() * 10).ToString().Replace(StringDecoder.GetString(994834334), string.Empty);
                                        }
                                        else
                                        {
                                            m_Bug.Text2 += cMaxBars - 4;
                                            m_Bug.Text2 += StringDecoder.GetString(994831620);
                                            m_Bug.Text2 += (_frame.Section.GetRebarDiameter() * 10).ToString().Replace(StringDecoder.GetString(994834334), string.Empty);
                                            m_Bug.Text2 += StringDecoder.GetString(994831836);
                                            m_Bug.Text2 += 4;
                                            m_Bug.Text2 += StringDecoder.GetString(994831620);
                                            m_Bug.Text2 += (_frame.Section.GetCornerRebarDiameter() * 10).ToString().Replace(StringDecoder.GetString(994834334), string.Empty);
                                        }

                                        // The loop ends only when NameExists finds no existing
                                        // property for the current suffix, so NameExists must take
                                        // Suffix2 into account. The increments run 1, 2, 3 until
                                        // the name is free.
                                        m_Bug.Suffix2 = string.Empty;
                                        int increment = 1;
                                        while (building.SectionProperties.Any(m_Bug.NameExists))
                                        {
                                            m_Bug.Suffix2 = StringDecoder.GetString(994823885) + increment.ToString();
                                            increment++;
                                        }

                                        m_Bug.Text2 += m_Bug.Suffix2;
                                        // Material and rebar sizes are resolved by finding entries
                                        // that match the trial section. The trailing numbers and
                                        // flags are fixed literals.
                                        var _SH_INST = new ColumnDesign(building.SectionProperties, building, m_Bug.Text2,
                                            _frame.Section.GetDepth(), _frame.Section.GetWidth(),
                                            (Material)(object)building.buildings.FirstOrDefault(_frame.MatchesHash),
                                            MBuilding.Rebars.FirstOrDefault(_frame.MatchesFirstValue).Key,
                                            MBuilding.Rebars.FirstOrDefault(_frame.MatchesSecondValue).Key,
                                            MBuilding.Rebars.FirstOrDefault(_frame.MatchesThirdValue).Key,
                                            _frame.Section.GetR3BarCount(), _frame.Section.GetR2BarCount(), false, false,
                                            _frame.Section.GetCover(), 2, 2, false, 10, 10, 15, !_frame.Section.GetToBeDesigned(), true);
                                        // Reassigning the frame records a history entry.
                                        // Registering the new design against its trial section
                                        // lets later frames with the same settings reuse it
                                        // through MatchesPair instead of creating another.
                                        obj.GetPrimaryKey().SetCalcerLiteral(NodeMerger.SourceProperty, false, _SH_INST);
                                        MBuilding.FrameSections[_SH_INST] = _frame.Section;
                                        continue;
                                    }
                                }
                            }
                        }
                        continue;
                    }

                    // BeamDesign sections are handled as circular: the trial section is built with
                    // the circular flag set and a single ring bar count.
                    if (prop is BeamDesign)
                    {
                        BeamFrame _frame = new BeamFrame();
                        var comp = MBuilding.FrameSections[prop];
                        #region Revalidation
                        double bh = comp.GetDepth();
                        double h = comp.GetWidth();
                        double dia = comp.GetRebarDiameter();
                        var spacing = comp.ClearSpacing;
                        double num = comp.GetCircularBarCount();
                        double cover = comp.GetCover();
                        var isAuto = comp.GetToBeDesigned();

                        // Both dimensions take the comb_D value, so an edited section has equal
                        // depth and width.
                        if (comb_D.SelectedItem is double edgeTOemp)
                            bh = edgeTOemp;
                        if (comb_D.SelectedItem is double widTemp)
                            h = widTemp;
                        if (comb_NC.SelectedItem is double numTemp)
                            num = numTemp;
                        // As in the column branch, the bar diameter is stored at a tenth of the
                        // combo value.
                        if (comb_BarCircle.SelectedItem is double diaTemp)
                            dia = diaTemp / 10;
                        #endregion
                        _frame.Section = new ColumnSection(comp.Coord_X(), comp.Coord_Y(), comp.Coord_Z(), comp.Coord_XEnd(), comp.Coord_YEnd(), comp.Coord_ZEnd(), comp.Angle(),
                            winMainThis.EtabsData, h, bh,
                            prop.GetMaterial().GetName(), dia, dia, spacing, (int)num, 0, 0,
                            cover, true, isAuto, prop, null, null, null);
                        var simBeam = MBuilding.FrameSections.FirstOrDefault(_frame.MatchesPair);

                        if (simBeam.Key != null)
                        {
                            if ((object)simBeam.Key != (object)obj.GetSection())
                                obj.GetPrimaryKey().SetCalcerLiteral(NodeMerger.SourceProperty, false, simBeam.Key);
                        }
                        else
                        {
                            BeamLabel m_Bug = new BeamLabel();
                            // Fixed to true, so only the circular paths of the shared formulas
                            // below take effect. card_heel and cant_web are computed but feed only
                            // the rectangular path.
                            bool ishorisontal = true;
                            double ans = (ishorisontal ? _frame.Section.GetCircularBarCount() : (2 * _frame.Section.GetR3BarCount() + 2 * _frame.Section.GetR2BarCount() - 4));
                            m_Bug.Text2 = ishorisontal ? StringDecoder.GetString(994823869) : StringDecoder.GetString(994833601);
                            m_Bug.Text2 += bh;
                            if (!ishorisontal && bh != h)
                            {
                                m_Bug.Text2 += StringDecoder.GetString(994823860);
                                m_Bug.Text2 += h;
                            }

                            double sep = (h * 2 + bh * 2 - 8 * cover) / ans;
                            double card_heel = Math.Round((bh - 2 * cover) / sep) + 1;
                            double cant_web = Math.Round((ans + 4 - 2 * card_heel) / 2);
                            double cMaxBars = (ishorisontal ? ans : card_heel * 2 + cant_web * 2 - 4);
                            double ARap = (ishorisontal ? cMaxBars * Math.PI * _frame.Section.GetRebarDiameter() * _frame.Section.GetRebarDiameter() / 4 : Math.PI * (_frame.Section.GetRebarDiameter() * _frame.Section.GetRebarDiameter() * (cMaxBars - 4) + _frame.Section.GetCornerRebarDiameter() * _frame.Section.GetCornerRebarDiameter() * 4) / 4);
                            // Ratio over a circle of diameter bh. For example, 8 bars of d 2 in bh
                            // 40 give 8·π·4/4 ≈ 25.1 over π·1600/4 ≈ 1256.6, about 0.02.
                            double ReiAp = (ishorisontal ? ARap / (Math.PI * bh * bh / 4) : ARap / (bh * h));

                            if (ReiAp > maxRatio)
                            {
                                outMsg = true;
                                continue;
                            }
                            else
                            {
                                if (ReiAp < leg)
                                {
                                    outMsg = true;
                                    continue;
                                }
                                else
                                {
                                    double val = 0;
                                    if (ishorisontal)
                                    {
                                        // Gap around the ring is the circumference of a circle of
                                        // diameter bh minus two covers, divided by the bar count.
                                        // For example, bh 40, cover 4 and 8 bars give π·32/8 ≈
                                        // 12.57.
                                        val = Math.PI * (bh - cover * 2) / cMaxBars;
                                    }
                                    else
                                    {
                                        double s_h = (h - 2 * cover - 2 * _frame.Section.ClearSpacing - cant_web * _frame.Section.GetRebarDiameter()) / (cant_web - 1);
                                        double s_b = (bh - 2 * cover - 2 * _frame.Section.ClearSpacing - card_heel * _frame.Section.GetRebarDiameter()) / (card_heel - 1);
                                        val = Math.Min(s_h, s_b);
                                    }

                                    if (val < 0.97 * Math.Max(4, Math.Max(1.5 * _frame.Section.GetRebarDiameter(), 1.33 * let)))
                                    {
                                        outMsg = true;

                                        continue;
                                    }
                                    else
                                    {
                                        m_Bug.Text2 += StringDecoder.GetString(994836406);
                                        // IsCircular sends circular sections to the single-group
                                        // form of the name.
                                        if (_frame.Section.IsCircular || _frame.Section.GetRebarDiameter() == _frame.Section.GetCornerRebarDiameter())
                                        {
                                            m_Bug.Text2 += cMaxBars;
                                            m_Bug.Text2 += StringDecoder.GetString(994831620);
                                            m_Bug.Text2 += (_frame.Section.GetRebarDiameter() * 10).ToString().Replace(StringDecoder.GetString(994834334), string.Empty);
                                        }
                                        else
                                        {
                                            m_Bug.Text2 += cMaxBars - 4;
                                            m_Bug.Text2 += StringDecoder.GetString(994831620);
                                            m_Bug.Text2 += (_frame.Section.GetRebarDiameter() * 10).ToString().Replace(StringDecoder.GetString(994834334), string.Empty);
                                            m_Bug.Text2 += StringDecoder.GetString(994831836);
                                            m_Bug.Text2 += 4;
                                            m_Bug.Text2 += StringDecoder.GetString(994831620);
                                            m_Bug.Text2 += (_frame.Section.GetCornerRebarDiameter() * 10).ToString().Replace(StringDecoder.GetString(994834334), string.Empty);
                                        }
                                        m_Bug.Suffix2 = string.Empty;
                                        int increment = 1;
                                        while (building.SectionProperties.Any(m_Bug.NameExists))
                                        {
                                            m_Bug.Suffix2 = StringDecoder.GetString(994823885) + increment.ToString();
                                            increment++;
                                        }
                                        m_Bug.Text2 += m_Bug.Suffix2;

                                        // Only the width and the ring bar count define the new
                                        // design's geometry.
                                        var _SH_INST = new BeamDesign(building.SectionProperties, building, m_Bug.Text2,
                                            _frame.Section.GetWidth(),
                                            (Material)(object)building.buildings.FirstOrDefault(_frame.MatchesHash),
                                            MBuilding.Rebars.FirstOrDefault(_frame.MatchesFirstValue).Key,
                                            MBuilding.Rebars.FirstOrDefault(_frame.MatchesSecondValue).Key,
                                            _frame.Section.GetCover(), _frame.Section.GetCircularBarCount(), false, false, 15, true);
                                        obj.GetPrimaryKey().SetCalcerLiteral(NodeMerger.SourceProperty, false, _SH_INST);
                                        // Registered as in the column case, so later identical
                                        // frames reuse it.
                                        MBuilding.FrameSections[_SH_INST] = _frame.Section;
                                        continue;
                                    }
                                }
                            }
                        }
                        continue;
                    }

                    // BeamSection frames use the BraceSections map and skip the ratio and spacing
                    // checks; only width and depth can be edited.
                    if (prop is BeamSection)
                    {
                        BraceFrame _frame = new BraceFrame();
                        var comp = MBuilding.BraceSections[prop];

                        double newBh = comp.GetWidth();
                        double hNew = comp.GetDepth();

                        // Stirrup spacing and cover depth pass through unchanged into both the
                        // trial section and the new section.
                        var h_1 = comp.GetStirrupSpacing();
                        var h_2 = comp.GetCoverDepth();

                        #region Revalidation         

                        if (comb_B2.SelectedItem is double edgeTOemp)
                            hNew = edgeTOemp;
                        if (comb_B3.SelectedItem is double widInemp)
                            newBh = widInemp;

                        #endregion

                        // Material and end dimensions come from the section's own literal values.
                        // The end dimensions are cast for the trial section but passed as they are
                        // to the new BeamSection.
                        Material material = MBuilding.GetLiteralValue(prop, new PropertyKey[] { SectionProperty.CalcValueKey });
                        Dimension startDim = MBuilding.GetLiteralValue(prop, new PropertyKey[] { BeamSection.StartDimensionKey });
                        Dimension endDim = MBuilding.GetLiteralValue(prop, new PropertyKey[] { BeamSection.EndDimensionKey });
                        _frame.Section = new RebarBeamSection(winMainThis.EtabsData, newBh, hNew, material, (OperatorKind)startDim, (OperatorKind)endDim, h_1, h_2, prop);
                        var simBeam = MBuilding.BraceSections.FirstOrDefault(_frame.MatchesPair);

                        if (simBeam.Key != null)
                        {
                            if ((object)simBeam.Key != (object)obj.GetSection())
                                obj.GetPrimaryKey().SetCalcerLiteral(NodeMerger.SourceProperty, false, simBeam.Key);
                        }
                        else
                        {
                            BraceLabel m_Bug = new BraceLabel();
                            // The name is the prefix plus the depth, followed by the width only
                            // when the two differ.
                            m_Bug.Text2 = StringDecoder.GetString(994831812);
                            m_Bug.Text2 += hNew;
                            if (newBh != hNew)
                            {
                                m_Bug.Text2 += StringDecoder.GetString(994823860);
                                m_Bug.Text2 += newBh;
                            }
                            m_Bug.Suffix2 = string.Empty;
                            int increment = 1;
                            while (building.SectionProperties.Any(m_Bug.NameExists))
                            {
                                m_Bug.Suffix2 = StringDecoder.GetString(994823885) + increment.ToString();
                                increment++;
                            }
                            m_Bug.Text2 += m_Bug.Suffix2;

                            // The new section takes its two sizes from the trial section's
                            // Direction_Y and Direction_X, in that order.
                            var _SH_INST = new BeamSection(building.SectionProperties, building, m_Bug.Text2,
                                _frame.Section.Direction_Y(), _frame.Section.Direction_X(),
                                material, startDim, endDim, h_1, h_2, false, false);
                            obj.GetPrimaryKey().SetCalcerLiteral(NodeMerger.SourceProperty, false, _SH_INST);
                            // Registered so later frames with identical brace settings match it
                            // instead of creating a duplicate.
                            MBuilding.BraceSections[_SH_INST] = _frame.Section;
                        }
                    }
                }
                // One message covers every skipped frame; frames that passed keep their new
                // sections.
                if (outMsg)
                    MessageBox.Show(StringDecoder.GetString(994802569));
            }
            catch
            {
                // Any exception discards every change the loop made. In that case the message is
                // not shown, and the error is not rethrown.
                building.GetHistory().RestoreSnapshot(snapshot);
            }

            // Entries beyond the starting count mean changes were recorded, and only then do the
            // rewind to that boundary and the named delete run.
            if (building.GetHistory().Number_Of_Logs() > m_Log)
            {
                building.GetHistory().Rewind_Transaction(m_Log);
                building.GetHistory().Delete_Transaction(StringDecoder.GetString(994802266));
            }

            // DoneRev receives the same boundary whether or not anything changed.
            building.GetHistory().DoneRev(m_Log);
            // Emptying and then reassigning the selection makes the SelectedObjects setter see a
            // change, so whatever it drives runs again for the same frames after their sections
            // were replaced.
            if (building.GetHistory().Number_Of_Logs() > m_Log)
            {
                var frames = SelectedObjects.ToArray();
                SelectedObjects = new object[0];
                SelectedObjects = frames;
            }
        }
    }
}
