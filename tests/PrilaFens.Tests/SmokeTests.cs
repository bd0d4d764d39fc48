using Xunit;

namespace PrilaFens.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void HiddenStringsReturnTheKey() => Assert.Equal("-5", StringDecoder.GetString(-5));
    }
}
