using EvlaZo.Tests.Connect;
using EvlaZo.View.SettingView;
using Xunit;

namespace EvlaZo.Tests.Settings
{
    /// <summary>
    /// The "Other" settings page saves a proxy (and hands it to the system proxy) only once its
    /// address and port pass OtherSettingsViewModel's checks. Under Mono the page's view model
    /// loads; the settings it writes to (GlobalConfigHelper) does not, so only the checks run here.
    /// </summary>
    [Collection("Log")]
    public class ProxySettingTests
    {
        [Fact]
        public void ProxyAddressAndPortInRangeAreAccepted()
        {
            var page = new OtherSettingsViewModel();
            Assert.True(page.CheckIsIP("127.0.0.1"));
            Assert.True(page.CheckIsPort("1"));
            Assert.True(page.CheckIsPort("65534"));
        }

        [Fact]
        public void MissingNamedOrOutOfRangeValuesAreRefusedAndABadPortIsLogged()
        {
            string log = LogStandIn.Use();
            var page = new OtherSettingsViewModel();
            Assert.False(page.CheckIsIP(null));
            Assert.False(page.CheckIsIP(""));
            Assert.False(page.CheckIsIP("proxy.local"));
            Assert.False(page.CheckIsPort(""));
            Assert.False(page.CheckIsPort("0"));
            Assert.False(page.CheckIsPort("65535"));
            Assert.False(page.CheckIsPort("80a"));
            Assert.Contains("string to int fail", LogStandIn.Read(log));
        }
    }
}
