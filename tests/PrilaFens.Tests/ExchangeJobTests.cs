using System;
using System.IO;
using System.Numerics;
using System.Reflection;
using App.Views;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The exchange jobs (30, 33, 43 to 45, 50) from the first call below the window. Jobs 43 and 45 run in
    /// XpfHandOverTests and ReadAutodeskTests; 30, 33 and 44 have no such call that Mono can load (see the report).
    /// </summary>
    public class ExchangeJobTests
    {
        // Job 50 (LicenseWindow.ConfirmActivation, CreatedValue.CheckOTP): once a code passes the window's check, the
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

        // Rules of job 50's check: the typed code is read as base 32 (letters in either case, a character outside the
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

        // Rules of job 33 (ExportRebarSchedule, ImportModelData): a bar takes the name and area of the nearest rebar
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
