/*
 * Reads per-element reinforcement values and per-section material numbers out of already-loaded
 * ETABS data for the main window. GetAs looks the element up in etabsData.anbg and takes the
 * matching rows from Ridges or Pieces, picking the largest values at the lowest and highest Item2.
 * GetFc and GetFcFyD read section values through MBuilding.ukf; GetFcFyD also stores each result
 * in a dictionary that the caller passes in and keeps.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain
    {
        /// <summary>
        /// The tuple holds the Item4 and second-value maxima at the lowest Item2, then the same
        /// pair at the highest Item2, so rows with Item2 0 and 5 give two values from the 0 rows
        /// and two from the 5 rows. Elements missing from anbg yield all zeros.
        /// </summary>
        private (double, double, double, double) GetAs(
         EtabsData2 etabsData,
         FrameElement element,
         bool addTortionRebar)
        {


            if (etabsData.anbg.TryGetValue(element, out var rebar))
            {
                if (addTortionRebar)
                {

                    // The rows are the design tables' (name, station, ..., top area Item4, bottom area
                    // Item9 in the detailed table, Item6 in the summary one), read by station as
                    // RebarSizingCommand reads them; the depth is the section's second dimension.
                    // The related row name is the element's UniqueName with every "F" replaced by
                    // "C"; an empty match makes Min below throw.
                    var topTorsionBars = etabsData.Ridges.Where(x => x.Item1 == rebar.Area.UniqueName.Replace("F", "C")).ToArray();
                    var TT1 = topTorsionBars.Min(b => b.Item2);
                    var TT2 = topTorsionBars.Max(b => b.Item2);

                    return (topTorsionBars.Where(a => a.Item2 == TT1).Max(a => a.Item4),
                            topTorsionBars.Where(a => a.Item2 == TT1).Max(a => a.Item9),
                            topTorsionBars.Where(a => a.Item2 == TT2).Max(a => a.Item4),
                            topTorsionBars.Where(a => a.Item2 == TT2).Max(a => a.Item9));



                }
                else
                {

                    // The second branch matches Pieces rows on UniqueName with "F" replaced by
                    // "S". No matching row makes Min throw.
                    var torsionBars = etabsData.Pieces.Where(x => x.Item1 == rebar.Area.UniqueName.Replace("F", "S")).ToArray();

                    var minStirup = torsionBars.Min(b => b.Item2);
                    var maxStirup = torsionBars.Max(b => b.Item2);

                    // Several rows sharing an end Item2 are reduced to their largest value.
                    return (torsionBars.Where(b => b.Item2 == minStirup).Max(b => b.Item4),
                            torsionBars.Where(b => b.Item2 == minStirup).Max(b => b.Item6),
                            torsionBars.Where(b => b.Item2 == maxStirup).Max(b => b.Item4),
                            torsionBars.Where(b => b.Item2 == maxStirup).Max(b => b.Item6));

                }
            }

            return (0, 0, 0, 0);

        }





        private double GetFc (SectionProperty section)
        {
            // Sections of any type other than AngleKeys give 0.
            if (section is AngleKeys concrete) // concrete
            {
                
                return MBuilding.ukf(concrete, [SectionProperty.CalcValueKey, CalculatedColumn.CalculatedColumnInfo]);
            }
            return 0;
        }

        private (double, double, double) GetFcFyD(
            SectionProperty section,
            Dictionary<SectionProperty, (double, double, double)> prev)
        {

            // A section seen before returns its stored tuple without calling ukf again.
            if (prev.TryGetValue(section, out var tuple))
            {
                return tuple;
            }

            

            if (section is BeamSection RC) // reinforced concrete
            {

                double fc = MBuilding.ukf(RC, [SectionProperty.CalcValueKey, CalculatedColumn.CalculatedColumnInfo]);
                double fyL = MBuilding.ukf(RC, [BeamSection.LowBandSeries, Dimension.YieldStress]);
                double fcL = MBuilding.ukf(RC, [AngleKeys.SecondValue]);
                double fyU = MBuilding.ukf(RC, [BeamSection.LowCalcer]);
                double fyT = MBuilding.ukf(RC, [BeamSection.HighCalcer]);

                // The third value is fcL minus the mean of fyU and fyT: 500, 40 and 60 give 450.
                var result = (fc, fyL, fcL - (fyU + fyT) / 2);
                
                prev[section] = result;
                
                return result;
                
            }
            
            // Non-BeamSection sections return zeros and are not added to prev, so each call
            // rechecks them.
            return (0, 0, 0);
        }

        
    }
}
