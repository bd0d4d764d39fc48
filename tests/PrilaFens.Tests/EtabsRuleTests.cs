using System.Collections.Generic;
using CSiAPIv1;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// Rules that the ETABS result reads and the column design rest on. The handlers themselves are
    /// WinMain members (a WPF window), so only the classes they call are run here.
    /// </summary>
    public class EtabsRuleTests
    {
        // Rule of the merged read (Button_Click_ReadAndMerge_EtabsAnalyzeData -> ReadEtabsData2 with mergeWithPrev): the new
        // run merges into the earlier one. Critical loads keep the smaller; a column row found in both takes the other
        // run's combination group only where its governing value is strictly larger; rows only the new run has are
        // not added; the design-force rows are appended.
        [Fact]
        public void MergedReadKeepsTheGoverningColumnResults()
        {
            var before = NewRun(("C1", "1.2D+EX", 0.42, "1.2D+EY", 3.5, "D+L", 2.0), 300);
            var after = NewRun(("C1", "0.9D+EX", 0.61, "0.9D-EY", 3.1, "D+L+EX", 2.0), 200);
            after.Segments.Add(("C9", 1, 0, "0.9D+EX", 9, 0.9, "D", 1, "D", 1, "", ""));
            after.MaxDisplacements["Story2"] = 800;

            before.MergeFrom(after);

            Assert.Equal(200, before.MinDisplacements["Story1"]);
            Assert.Equal(200, before.MaxDisplacements["Story1"]);
            Assert.Equal(800, before.MaxDisplacements["Story2"]);
            var row = Assert.Single(before.Segments);
            Assert.Equal(("0.9D+EX", 0.61 * 40, 0.61), (row.Item4, row.Item5, row.Item6));
            Assert.Equal(("1.2D+EY", 3.5), (row.Item7, row.Item8));
            Assert.Equal(("D+L", 2.0), (row.Item9, row.Item10));
            Assert.Equal(2, before.Sectors.Count);
        }

        private static EtabsData2 NewRun((string frame, string pmmCombo, double pmmRatio, string majorCombo, double major, string minorCombo, double minor) c, double criticalLoad)
        {
            var data = new EtabsData2
            {
                MinDisplacements = new Dictionary<string, double> { ["Story1"] = criticalLoad },
                MaxDisplacements = new Dictionary<string, double> { ["Story1"] = criticalLoad },
                Segments = new List<(string, int, double, string, double, double, string, double, string, double, string, string)>
                {
                    (c.frame, 1, 0, c.pmmCombo, c.pmmRatio * 40, c.pmmRatio, c.majorCombo, c.major, c.minorCombo, c.minor, "", "")
                },
                Ridges = new List<(string, double, string, double, double, double, double, string, double, double, double, double, string, double, double, double, double, string, double, string, double, string, string)>(),
                Pieces = new List<(string, double, string, double, string, double, string, double, string, double, string, double, string, string)>(),
                Sectors = new List<(string, string, double, double, double, double, double, double, double)>
                {
                    (c.frame, c.pmmCombo, 0, -50000, 0, 0, 0, 100000, 0)
                }
            };
            return data;
        }

        // Rule of the column design (DoDesign -> ColumnDesignState.UpdateScales -> ColumnSection.ComputeMaxDemandRatio): a
        // moment below the minimum (1.524 + 0.03 x side) x P is raised to that minimum; the storey's critical load
        // magnifies the moments by 1 / (1 - P / (0.75 Pc)); with the envelope flag the envelope rows are checked.
        [Fact]
        public void ColumnDemandTakesTheMinimumMomentAndTheStoreyMagnifier()
        {
            var data = new EtabsData2();
            var column = SmallColumn(data);
            const double p = -10000;
            double minimum = (1.524 + 0.03 * 20) * -p;
            (string, string, double, double, double, double, double, double, double)[] Rows(double m2, double m3) => new[]
            {
                ("C1", "COMB1", 0.0, p, 0.0, 0.0, 0.0, m2, m3), ("C1", "COMB1", 300.0, p, 0.0, 0.0, 0.0, m2, m3)
            };
            double Ratio(double m2, double m3) => column.ComputeMaxDemandRatio(Rows(m2, m3), Rows(m2, m3), data, "Story1", false);

            // A small moment counts as the minimum; a zero moment has no sign and stays zero (the axial check alone).
            double atMinimum = Ratio(minimum, 0);
            Assert.InRange(atMinimum, 0.05, 1);
            Assert.Equal(atMinimum, Ratio(1, 0), 6);
            Assert.True(Ratio(0, 0) < atMinimum / 1.03);
            Assert.True(Ratio(1.5 * minimum, 0) > atMinimum * 1.1);
            double plain = Ratio(4 * minimum, 2 * minimum);
            Assert.Equal(plain, column.ComputeMaxDemandRatio(Rows(1, 0), Rows(4 * minimum, 2 * minimum), data, "Story1", true), 9);

            // 1 + P / (0.75 Pc) = 0.5: the major moment is doubled.
            data.MinDisplacements = new Dictionary<string, double>();
            data.MaxDisplacements = new Dictionary<string, double> { ["Story1"] = -2 * p / 0.75 };
            Assert.Equal(plain, Ratio(2 * minimum, 2 * minimum), 6);
        }

        // Rule of the column design (UpdateScales, the strong column check, EtabsData2.BuildAngleMap): the column below a joint is
        // taken at its upper end's axial forces (plan level 1), the column above at its lower end's (level 0), each
        // combination with its moment capacity about both axes (equal for a square column); a force beyond the
        // section's reach gives no capacity.
        [Fact]
        public void StrongColumnCheckTakesEachColumnAtTheJointEnd()
        {
            var data = new EtabsData2();
            var column = SmallColumn(data);
            var plans = new List<Dictionary<string, double>>
            {
                new Dictionary<string, double> { ["COMB1"] = -10000, ["COMB2"] = -1e7 },
                new Dictionary<string, double> { ["COMB1"] = -1e7, ["COMB2"] = -10000 }
            };

            var below = data.BuildAngleMap(plans, false, column, true);
            var above = data.BuildAngleMap(plans, true, column, true);

            Assert.Equal((0.0, 0.0), below["COMB1"]);
            Assert.Equal((0.0, 0.0), above["COMB2"]);
            Assert.Equal(above["COMB1"], below["COMB2"]);
            Assert.InRange(above["COMB1"].Item1, 10000, 1e6);
            Assert.Equal(above["COMB1"].Item1, above["COMB1"].Item2, 3);
        }

        // A 20 x 20 tied column of concrete 250 kg/cm2, 3 x 3 bars of 1.2 cm (8 bars) of steel 4000 kg/cm2, cover 2.5,
        // tie clearance 0.8.
        private static ColumnSection SmallColumn(EtabsData2 data) => new ColumnSection("S400", "S400", 10, 3, 3, 1, 1, data,
            20, 20, "C25", 1.2, 1.2, 0.8, 0, 3, 3, 2.5, false, false, null,
            new MaterialData(data, "C25", eMatType.Concrete) { Toughness = 250 }, new MaterialData(data, "S400", eMatType.Rebar) { DampingRatio = 4000 });
    }
}
