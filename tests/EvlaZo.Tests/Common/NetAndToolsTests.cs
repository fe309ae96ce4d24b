/*
 * Covers the network and utility helpers without outside services. HttpHelper.HttpPost is checked
 * against a one-request HttpListener and against a closed port. The tests also check
 * IPAddressHelper's public-address test, RandomTool's inclusive ranges and the result handover in
 * TimesOutHelper. Ports come from FreePort, which lets the system choose one that is free at that
 * moment.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.Connect.Enum;
using EvlaZo.Helper;
using Xunit;

namespace EvlaZo.Tests.Common
{
    public class NetAndToolsTests
    {
        private static int FreePort()
        {
            // Port 0 makes the system pick a free port; stopping the listener at once releases it
            // for the test's own server.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public async Task HttpPostSendsJsonAndGivesBackTheBody()
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                string received = null;
                // The server task answers exactly one request and records the method and body, so
                // the assertion shows the helper sends a POST with the JSON unchanged.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                    {
                        received = ctx.Request.HttpMethod + " " + reader.ReadToEnd();
                    }
                    byte[] body = Encoding.UTF8.GetBytes("{\"status\":0}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                });
                string answer = HttpHelper.HttpPost("http://127.0.0.1:" + port + "/api", "{\"a\":1}", 5000);
                // The wait is bounded so a server that never finishes cannot hang the test;
                // received is checked only after it.
                await Task.WhenAny(server, Task.Delay(5000));
                Assert.Equal("{\"status\":0}", answer);
                Assert.Equal("POST {\"a\":1}", received);
            }
        }

        [Fact]
        public void HttpPostToNoServerGivesNullSoCallersRetry()
        {
            // Nothing listens on the port, so the connection is refused and the helper returns
            // null instead of throwing.
            Assert.Null(HttpHelper.HttpPost("http://127.0.0.1:" + FreePort() + "/", "{}", 2000));
        }

        [Fact]
        public void PrivateAndLoopbackAddressesAreNotPublic()
        {
            Assert.False(IPAddressHelper.IsPublicIpAddress("192.168.1.5"));
            Assert.False(IPAddressHelper.IsPublicIpAddress("172.20.0.1"));
            Assert.False(IPAddressHelper.IsPublicIpAddress("127.0.0.1"));
            Assert.False(IPAddressHelper.IsPublicIpAddress("not an ip"));
            Assert.True(IPAddressHelper.IsPublicIpAddress("8.8.8.8"));
            Assert.True(IPAddressHelper.IsPublicIpAddress("172.32.0.1"));
        }

        [Fact]
        public void RandomRangesIncludeBothEndsAndRefuseReversedBounds()
        {
            // RandomInt refuses reversed bounds with null, while RandomIntEX accepts them and
            // still stays within 1..5.
            Assert.Null(RandomTool.Instance.RandomInt(5, 1));
            for (int i = 0; i < 200; i++)
            {
                int v = RandomTool.Instance.RandomIntEX(5, 1).Value;
                Assert.InRange(v, 1, 5);
                // One bound n gives the range -n..n, both ends included.
                Assert.InRange(RandomTool.Instance.RandomInt(2).Value, -2, 2);
            }
            // Equal bounds must return that value and not null.
            Assert.Equal(3, RandomTool.Instance.RandomInt(3, 3).Value);
        }

        [Fact]
        public void TimesOutHelperGivesStopResultOrTimeOut()
        {
            // A Stop issued before Start is returned at once by the next Start(5), and Start(0)
            // ends as RET_TIME_OUT.
            TimesOutHelper helper = new TimesOutHelper();
            helper.Stop(ConnectLockRetTypeEnum.RET_SUCCESS);
            Assert.Equal(ConnectLockRetTypeEnum.RET_SUCCESS, helper.Start(5));
            Assert.Equal(ConnectLockRetTypeEnum.RET_TIME_OUT, helper.Start(0));
            // Stop arrives from another thread after 100 ms while Start is waiting, and its result
            // becomes Start's return value.
            Task.Delay(100).ContinueWith(t => helper.Stop(ConnectLockRetTypeEnum.RET_ABORT));
            Assert.Equal(ConnectLockRetTypeEnum.RET_ABORT, helper.Start(5));
            // The app install check aborts any earlier wait before it asks; its own wait then
            // ends on the phone's answer.
            helper.Stop(ConnectLockRetTypeEnum.RET_ABORT);
            Task.Delay(100).ContinueWith(t => helper.Stop(ConnectLockRetTypeEnum.RET_SUCCESS));
            Assert.Equal(ConnectLockRetTypeEnum.RET_SUCCESS, helper.Start(5));
        }
    }
}
