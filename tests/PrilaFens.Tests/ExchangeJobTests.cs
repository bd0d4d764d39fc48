using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.Serialization;
using App.Views;
using BuildingDB.DB;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The exchanges with ETABS, drawing files and the activation, from the first call below the window. The DWG export and import run in
    /// XpfHandOverTests and ReadAutodeskTests; the ETABS model script from the script writer over gathered filters (the filters
    /// themselves are built from the building model); saving the view as an image has no such call that Mono can load.
    /// </summary>
    public class ExchangeJobTests
    {
        // ExportEtabsModel -> DynamicOperations: the script read back by section holds the stories from the
        // top (the base with its elevation), the frame sections, the line and the area with their joints, and the
        // frame and the area on their story with their section and angle.
        [Fact]
        public void EtabsScriptHoldsStoriesFramesAndAreas()
        {
            var bottom = new Curve(0, "Base", 0, null, 0, null);
            var first = new Curve(1, "Story1", 3, null, 3, bottom);
            var top = new Curve(2, "Story2", 3.5, null, 6.5, first);
            var joints = new List<LabelPosition> { new LabelPosition("1", 0, 0, 0), new LabelPosition("2", 0, 0, 3), new LabelPosition("3", 4, 0, 3), new LabelPosition("4", 4, 5, 3) };
            var column = new SegmentEntry("C1", "Column", joints[1], joints[0], 1, false);
            var floor = new NamedSeries("F1", "Floor", false, (joints[1], 0), (joints[2], 0), (joints[3], 0));
            var section = new SectionCalcReport(EtabsVersion.Etabs2016, null, null, new[] { new[] { ("Frame", new object[] { "C40" }) } },
                null, null, null, null);
            var filters = (CodeFilters)FormatterServices.GetUninitializedObject(typeof(CodeFilters));
            filters.SetLoops(new List<Curve> { bottom, first, top });
            filters.SetCells(new List<SectionCalcReport> { section });
            filters.SetPaths(new List<NamedSeries> { floor });
            filters.SetContours(new List<AssignmentRecord> { new AssignmentRecord(floor, first, new CommandGroup("S20"), null, null, 0) });
            foreach (var (field, value) in new (string, object)[] { ("Vertices", joints), ("Connectors", new List<SegmentEntry> { column }),
                ("Links", new List<Link> { new Link(column, first, section, 90, null, null, null, null, false) }) })
                typeof(CodeFilters).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(filters, value);

            var script = new DynamicOperations(null, filters, EtabsVersion.Etabs2016, true);

            Assert.Equal(new[] { "Story2 3.5", "Story1 3", "Base 0" }, Rows(script, 994818957));
            Assert.Equal(new[] { "C40" }, Rows(script, 994811414));
            Assert.Equal(new[] { "C1 1 2 1", "F1 3 2 3 4 0 0 0" }, Rows(script, 994758437));
            Assert.Equal(new[] { "C1 Story1 " + StringDecoder.GetString(994825198) + " 90" }, Rows(script, 994758609));
            Assert.Equal(new[] { "F1 Story1 S20 0" }, Rows(script, 994758626));
        }

        // The values of a section's rows, keys left out (they are hidden strings).
        private static string[] Rows(TextSectionParser script, int section) => script.Sections
            .Where(s => s.name == StringDecoder.GetString(section)).SelectMany(s => s.rows)
            .Select(row => string.Join(" ", row.Lines.SelectMany(line => line.parts))).ToArray();

        // LicenseWindow.ConfirmActivation, CreatedValue.CheckOTP: once a code passes the window's check, the
        // window stores the owner's name and the code, each encrypted, in a Serializer file; the start reads that
        // file back (LicenseGate's reader) and gets the name and the code again. The code here is an arbitrary
        // number made out for no machine.
        [Fact]
        public void StoredActivationReadsBackAtTheStart()
        {
            var code = BigInteger.Parse("27182818284590452353602874713526624977");
            string file = Path.GetTempFileName();
            try
            {
                Serializer.SerializeToFile(file, (BrushProvider.Encrypt("Owner", StringDecoder.GetString(994812587)),
                    BrushProvider.Encrypt(code.ToString(), StringDecoder.GetString(994812604))), 1, 1, 1, 1);

                var read = typeof(LicenseGate).GetMethod("ReadStored", BindingFlags.NonPublic | BindingFlags.Static);
                var stored = (ValueTuple<string, string>)read.Invoke(null, new object[] { file });

                Assert.DoesNotContain(code.ToString(), stored.Item2);
                Assert.Equal("Owner", BrushProvider.Decrypt(stored.Item1, StringDecoder.GetString(994812587)));
                Assert.Equal(code, BigInteger.Parse(BrushProvider.Decrypt(stored.Item2, StringDecoder.GetString(994812604))));
            }
            finally { File.Delete(file); }
        }

        // Rules of the activation check: the typed code is read as base 32 (letters in either case, a character outside the
        // alphabet counts as 0), cut into fixed decimal groups, and the machine's hash keeps its first eight digits.
        [Fact]
        public void ActivationCheckReadsTheCodeInGroups()
        {
            Assert.Equal(new BigInteger(1000), BigNumberCodec.DecodeBase32Primary("2ZA"));
            Assert.Equal(new BigInteger(1000), BigNumberCodec.DecodeBase32Primary("2za"));
            Assert.Equal(BigNumberCodec.DecodeBase32Primary("2Z2"), BigNumberCodec.DecodeBase32Primary("2Z0"));

            var groups = BigNumberCodec.SplitIntoGroups(BigInteger.Parse("123456789012345678901234567890123456"),
                new[] { 2, 1, 1, 2, 2, 2, 2, 1, 1, 1, 1, 2, 5, 5, 8 });
            Assert.Equal(new uint[] { 12, 3, 4, 56, 78, 90, 12, 3, 4, 5, 6, 78, 90123, 45678, 90123456 }, groups);
            Assert.Equal(new uint[] { 901234, 56 }, BigNumberCodec.SplitIntoGroups(groups[14], new[] { 6, 2 }));

            Assert.Equal(42949672u, BigNumberCodec.TrimToEightDigits(4294967295u));
            Assert.Equal(1234u, BigNumberCodec.TrimToEightDigits(1234u));
            Assert.Equal(BigNumberCodec.StringHash("board"), BigNumberCodec.StringHash("board\0other"));
        }

        // Rules of the ETABS tables' round trip (ExportRebarSchedule, ImportModelData): a bar takes the name and area of the nearest rebar
        // size read from ETABS; without sizes it keeps its own. A section diameter not among the sizes is remembered
        // once (these remembered sizes pick the rows the round trip replaces).
        [Fact]
        public void RebarTakesTheNearestEtabsSize()
        {
            var catalog = new SizeCatalog(1, 1, new[] { (1.2, "d12"), (1.6, "d16"), (2.0, "d20") }, null);

            var bar = catalog.FindNearestStandard("mine", 1.5, 9);
            Assert.Equal("d16", bar.Item1);
            Assert.Equal(1.6, bar.Item2);
            Assert.Equal(Math.PI * 1.6 * 1.6 / 4, bar.Item3, 12);
            Assert.Equal(("mine", 1.5, 9.0), new SizeCatalog(1, 1, null, null).FindNearestStandard("mine", 1.5, 9));

            Assert.Equal("d20", catalog.MatchOrAddSize(2.00000001, 0).Item1);
            Assert.Empty(catalog.CustomSizes);
            var first = catalog.MatchOrAddSize(2.5, 0);
            var again = catalog.MatchOrAddSize(2.5, 0);
            Assert.Equal(first, again);
            Assert.Equal(Math.Round(Math.PI * 2.5 * 2.5 / 4, 4), first.Item3);
            Assert.Equal(2.5, Assert.Single(catalog.CustomSizes).Item1);
        }
    }
}
