/*
 * Checks that stopping the control connection with no device attached returns the negative
 * DESTROY_ERROR code and logs the start of the stop but no disconnect.
 */
using Xunit;

namespace EvlaZo.Tests.Connect
{
    [Collection("Log")]
    public class ConnectApiTests
    {
        [Fact]
        public void StoppingTheControlConnectionWithoutADeviceReportsDestroyError()
        {
            string log = LogStandIn.Use();
            var api = new ConnectAPI();

            // A fresh ConnectAPI has no device, so stopping fails with DESTROY_ERROR instead of
            // running the disconnect path.
            int res = api.ctr_stop_connect();

            Assert.Equal((int)ErrorCodes.DESTROY_ERROR, res);
            Assert.True(res < 0);
            Assert.Contains("Stop control connect, start ...", LogStandIn.Read(log));
            Assert.DoesNotContain("device disconnect", LogStandIn.Read(log));
        }
    }
}
