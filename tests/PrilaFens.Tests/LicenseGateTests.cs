using System.Numerics;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The licence gate that the three programs run at their start (001_App's LicenseGate): with nothing
    /// stored it refuses, and a code that was not made out for this machine is refused. No valid code is made here.
    /// </summary>
    public class LicenseGateTests
    {
        private const string Serial = "0-12345-67890";

        // An arbitrary number in the length of an activation code, made out for no machine.
        private static readonly BigInteger ArbitraryCode = BigInteger.Parse("31415926535897932384626433832795028841");

        [Fact]
        public void NothingStoredIsRefused()
        {
            Assert.False(LicenseGate.IsActivated());
        }

        [Fact]
        public void CodeNotMadeOutForThisMachineIsRefused()
        {
            Assert.False(LicenseGate.Check(ArbitraryCode, "this machine", Serial));
        }

        [Fact]
        public void NoMachineIdIsRefused()
        {
            Assert.False(LicenseGate.Check(ArbitraryCode, string.Empty, Serial));
        }
    }
}
