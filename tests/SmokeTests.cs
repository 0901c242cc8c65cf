using ProductionDBTest.Net.DTO;
using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Parses() => Assert.Equal(3, AssetVersion.HydrateFromPlatformVersionString("1.2.3.4").Release);
    }
}
