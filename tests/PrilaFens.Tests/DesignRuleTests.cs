using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSiAPIv1;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// Rules that the design handlers rest on. The handlers themselves are WinMain members (a WPF window, which
    /// Mono can't load), so these tests call the classes those members call.
    /// </summary>
    public class DesignRuleTests
    {
        // The deflection solve's plates (QuadShellElement): a rectangle bent in its own plane, u = k x y and
        // v = -k (x^2 + nu y^2) / 2, stores the bending's strain energy E t k^2 I / 2 (I = 2a (2b)^3 / 12 of the
        // 2a x 2b plate) for a Poisson ratio other than zero too, as its condensed modes carry the quadratic part.
        [Fact]
        public void ShellBentInItsPlaneStoresTheBendingEnergy()
        {
            double a = 1, b = 0.5, k = 0.01, e = 30000, t = 0.2, nu = 0.3;
            var corners = new[] { (-a, -b), (a, -b), (a, b), (-a, b) };
            var nodes = corners.Select(c => new Node2(new PointKey(c.Item1, c.Item2, 0), true, true, true, true, true, true, 0, null)).ToArray();
            var shell = new QuadShellElement(nodes, t, e, nu, 0, 0, null, true, false, ScaleFactors.CreateUnit(), 0, false);
            var d = new double[24];
            for (int i = 0; i < 4; i++)
            {
                d[6 * i] = k * corners[i].Item1 * corners[i].Item2;
                d[6 * i + 1] = -k * (corners[i].Item1 * corners[i].Item1 + nu * corners[i].Item2 * corners[i].Item2) / 2;
            }
            double energy = 0;
            for (int i = 0; i < 24; i++)
            {
                for (int j = 0; j < 24; j++)
                {
                    energy += d[i] * shell.denseCache[i, j] * d[j] / 2;
                }
            }

            Assert.Equal(e * t * k * k * (2 * a * 8 * b * b * b / 12) / 2, energy, 9);
        }

        // The take-off (D_Metreh's CalcRebars: column steel = GetSteelQuantity * height): the steel of a column section is
        // the area of the bars its own layout places. r2 and r3 count the bars on a face, corners included
        // (GetInteractionSurface puts 2 * (r2 + r3) - 4 bars, four of them corner bars); a circular section has its
        // bar count.
        [Fact]
        public void ColumnSteelIsTheAreaOfTheBarsTheSectionPlaces()
        {
            var rectangular = new ColumnSection("A615", "A615", 10, 2, 2, 1, 1, null, 60, 40, "C30", 2.0, 2.5, 1, 0, 3, 4, 4, false, false);
            // 3 + 4 bars a face: 10 bars, 6 of 2.0 and 4 corner bars of 2.5.
            Assert.Equal(6 * Math.PI * 2.0 * 2.0 / 4 + 4 * Math.PI * 2.5 * 2.5 / 4, rectangular.GetSteelQuantity(), 9);

            var circular = new ColumnSection("A615", "A615", 10, 2, 2, 2, 1, null, 50, 50, "C30", 2.0, 2.0, 1, 8, 0, 0, 4, true, false);
            Assert.Equal(8 * Math.PI * 2.0 * 2.0 / 4, circular.GetSteelQuantity(), 9);
        }

        // The section search prices a column with its tie layout (ComputeSteelQuantity): the tie length over the average
        // of the general and the confined tie spacing. A 40 x 60 section of 2.0 bars, 3 and 4 a face, tied at every bar:
        // 3 * 40 + 4 * 60 = 360 of tie over (min(32, 48, 40) + min(12, 10, 10)) / 2 = 21.
        [Fact]
        public void ColumnTieSteelUsesTheAverageOfBothSpacings()
        {
            var section = new ColumnSection("A615", "A615", 10, 2, 2, 1, 1, null, 60, 40, "C30", 2.0, 2.5, 1, 0, 3, 4, 4, false, false);
            Assert.Equal(360 * (Math.PI / 4) / 21, section.ComputeSteelQuantity(null, LayoutKind.EveryBar) - section.GetSteelQuantity(), 9);
        }

        // FramePlanItem builds a design's column section with the concrete its code names; the section is defined in
        // the model (SetRectangle) under the section's material, which is then that concrete's.
        [Fact]
        public void ColumnSectionTakesTheConcreteItIsGiven()
        {
            var concrete = new MaterialData(null, "C35", eMatType.Concrete);
            var section = new ColumnSection("A615", "A615", 10, 2, 2, 1, 1, null, 60, 40, "C30", 2.0, 2.5, 1, 0, 3, 4, 4, false, false, null, concrete);

            Assert.Equal("C35", section.GetMaterialName());
        }

        // The drift check (CalcDrift, after XReadLoads2020's ComputeDirectionFlags): a case whose flags set one of the first
        // three takes the X drift, one of the last three the Y drift. A spectrum case is X when an Ex component lies
        // within 45 degrees of X or an Ey component is turned that near to X (angles in radians); the sign of its
        // eccentricity picks the flag. The readers store the direction names upper-cased. A case of patterns takes
        // its first pattern's flags.
        [Fact]
        public void LoadCaseDirectionPicksTheDriftAxis()
        {
            var spectrumX = new LoadCase("SPECX", eLoadCaseType.ResponseSpectrum, 0.05, eLoadPatternType.Quake);
            spectrumX.AxisFactors.Add(("EX", 9.81, 0));
            spectrumX.ComputeDirectionFlags();
            Assert.True(spectrumX.GetDirectionFlags().AnyOfFirstThreeSet());
            Assert.True(spectrumX.GetDirectionFlags().GetSecond());

            var spectrumY = new LoadCase("SPECY", eLoadCaseType.ResponseSpectrum, -0.05, eLoadPatternType.Quake);
            spectrumY.AxisFactors.Add(("EY", 9.81, 0));
            spectrumY.ComputeDirectionFlags();
            Assert.True(spectrumY.GetDirectionFlags().OnlyLastThreeSet());
            Assert.True(spectrumY.GetDirectionFlags().GetSixth());

            var turned = new LoadCase("SPECT", eLoadCaseType.ResponseSpectrum, 0, eLoadPatternType.Quake);
            turned.AxisFactors.Add(("EY", 9.81, Math.PI / 2));
            turned.ComputeDirectionFlags();
            Assert.True(turned.GetDirectionFlags().GetFirst());

            var statics = new LoadCase("EQY", eLoadCaseType.LinearStatic, 0, eLoadPatternType.Quake);
            statics.PatternScales.Add((new LoadPattern("EQY", eLoadPatternType.Quake, new StatusFlags(false, false, false, false, true, false), 0.1, 0), 1));
            statics.PatternScales.Add((new LoadPattern("EQX", eLoadPatternType.Quake, new StatusFlags(false, true, false, false, false, false), 0.1, 0), 1));
            statics.ComputeDirectionFlags();
            Assert.True(statics.GetDirectionFlags().OnlyLastThreeSet());
        }

        // Do_SoilPressure -> UpliftReportWindow: the uplift report lists the combinations in natural order,
        // a shared prefix by its trailing number; other names in plain string order.
        [Fact]
        public void UpliftRowsListCombinationsByTheirNumber()
        {
            var names = new[] { "COMB10", "ENV", "COMB2", "DSTL1", "COMB1" };

            Assert.Equal(new[] { "COMB1", "COMB2", "COMB10", "DSTL1", "ENV" }, names.OrderBy(n => n, new NaturalOrderComparer<string>()));
        }

        // DoDesignWall: a wall type whose spans overlap earlier piers absorbs them; the joined pier holds
        // their sections, each section's pier is the joined one, and its spans follow its own in order.
        [Fact]
        public void JoinedPierTakesTheSectionsAndSpansOfThePiersItAbsorbs()
        {
            var first = new SectionCalcReport(BuildingDB.DB.EtabsVersion.Etabs2022, null, null, null, null, null, null, null);
            var second = new SectionCalcReport(BuildingDB.DB.EtabsVersion.Etabs2022, null, null, null, null, null, null, null);
            var spans = new[] { (0.0, 0.0, 0.0, "W1", 300.0, 0.0) };
            var pier = new ModelData(new[] { first }, spans);
            var other = new ModelData(new[] { second }, new[] { (0.0, 0.0, 0.0, "W2", 600.0, 300.0) });

            pier.Merge(other);

            Assert.Equal(new[] { first, second }, pier.GetElements());
            Assert.Same(pier, second.Units);
            Assert.Equal(new[] { "W1", "W2" }, pier.Records.Select(r => r.subEntityType));
        }

        // D_Punch_Word: the punch table is a shaded bold header row and then one row a pier, and a cell's
        // lines are kept in one paragraph.
        [Fact]
        public void PunchTableWritesABoldHeaderThenOneRowAPier()
        {
            var doc = new Aspose.Words.Document();
            var builder = new Aspose.Words.DocumentBuilder(doc);
            DocumentHelpers.WriteSimpleTable(builder, new[] { "Story", "Location", "Max Drift" },
                new[] { new[] { "1", "P1", "0.002" }, new[] { "2", "P2\r\nedge", "0.003" } });
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            try
            {
                doc.Save(file, Aspose.Words.SaveFormat.Docx);

                using var word = WordprocessingDocument.Open(file, false);
                var rows = word.MainDocumentPart.Document.Body.Descendants<W.TableRow>().ToArray();
                Assert.Equal(new[] { "Story|Location|Max Drift", "1|P1|0.002", "2|P2\fedge|0.003" },
                    rows.Select(r => string.Join("|", r.Elements<W.TableCell>().Select(CellText))));
                Assert.All(rows[0].Descendants<W.RunProperties>(), p => Assert.NotNull(p.Bold));
                Assert.All(rows[1].Descendants<W.RunProperties>(), p => Assert.Null(p.Bold));
                Assert.Equal("D3D3D3", rows[0].Descendants<W.Shading>().First().Fill.Value);
            }
            finally { File.Delete(file); }
        }

        private static string CellText(W.TableCell cell) =>
            string.Concat(cell.Descendants().Select(e => e is W.Text t ? t.Text : e is W.Break ? "\f" : e is W.TabChar ? "\t" : ""));
    }
}
