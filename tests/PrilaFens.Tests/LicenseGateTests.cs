using System.Numerics;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The licence gate that the three programs run at their start (LicenseGate, linked from 001_App): with nothing
    /// stored it refuses, and an activation code made out for another machine is refused.
    /// </summary>
    public class LicenseGateTests
    {
        private const string Serial = "0-12345-67890";

        private static readonly int[] Layout = { 2, 1, 1, 2, 2, 2, 2, 1, 1, 1, 1, 2, 5, 5, 8 };

        [Fact]
        public void NothingStoredIsRefused()
        {
            Assert.False(LicenseGate.IsActivated());
        }

        [Fact]
        public void CodeForAnotherMachineIsRefused()
        {
            BigInteger code = CodeForAnotherMachine(out uint otherMachine);

            // The program's codec reads the code as made out for the serial and the other machine.
            uint[] groups = BigNumberCodec.SplitIntoGroups(code, Layout);
            Assert.Equal(12345u, groups[12]);
            Assert.Equal(67890u, groups[13]);
            Assert.Equal(otherMachine, groups[14]);

            Assert.False(LicenseGate.Check(code, "this machine", Serial));
        }

        [Fact]
        public void NoMachineIdIsRefused()
        {
            Assert.False(LicenseGate.Check(CodeForAnotherMachine(out _), string.Empty, Serial));
        }

        /// <summary>
        /// A code in the activation windows' layout (BigNumberCodec's groups, every group at its full width), its
        /// machine groups taken from the id "another machine".
        /// </summary>
        private static BigInteger CodeForAnotherMachine(out uint otherMachine)
        {
            otherMachine = BigNumberCodec.TrimToEightDigits(BigNumberCodec.StringHash("another machine"));
            return BigNumberCodec.JoinGroups(new (uint, int)[]
            {
                (otherMachine % 100, 2), (1, 1), (1, 1), (10, 2), (10, 2), (10, 2), (10, 2), (1, 1), (1, 1), (1, 1), (1, 1), (10, 2),
                (12345, 5), (67890, 5), (otherMachine, 8)
            });
        }
    }
}
