/*
 * Checks how GetOSystem builds the system name from a product name, a build number and a runtime
 * version string, and that a real initialisation fills OSystemName.
 */
using EvlaZo.Common;
using Xunit;

namespace EvlaZo.Tests.Common
{
    public class GetOSystemTests
    {
        [Fact]
        public void Windows11IsToldApartByItsBuildNumber()
        {
            // The product name says Windows 10, but build 22631 turns it into Windows 11, while
            // build 19045 leaves it as it is.
            Assert.Equal("Windows 11 Pro", GetOSystem.ToOSystemName("Windows 10 Pro", "22631", "x"));
            Assert.Equal("Windows 10 Pro", GetOSystem.ToOSystemName("Windows 10 Pro", "19045", "x"));
        }

        [Fact]
        public void WithoutProductNameTheRuntimeVersionIsUsed()
        {
            // With null product name and build, the third argument is used unchanged.
            Assert.Equal("Unix 6.1.0", GetOSystem.ToOSystemName(null, null, "Unix 6.1.0"));
        }

        [Fact]
        public void InitReadOSystemFillsTheName()
        {
            GetOSystem.InitReadOSystem();
            Assert.False(string.IsNullOrEmpty(GetOSystem.OSystemName));
        }
    }
}
