/*
 * Tests the LAN link at the byte level over loopback. The program's internal BroadcastTcpServer is
 * started through reflection and collects received bytes for Take. TcpClientWrapper connects to it
 * or to a plain TcpListener acting as the device. The tests check the layout of control and
 * heart-beat packets, the rule of one connection per address, discovery parsing of packets built
 * by DiscoveryPacket, and the data and disconnect events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Pages;
using Xunit;

namespace EvlaZo.Tests.Connect
{
    [Collection("Log")]
    public class LanLinkTests
    {
        /// <summary>
        /// The program's TCP server (internal, created by BackgroundRunnableListener) on a free
        /// port; it listens on every interface and the tests reach it only on 127.0.0.1.
        /// </summary>
        private sealed class Server : IDisposable
        {
            /// <summary>
            /// The type is internal, so it is fetched by full name; the true argument makes a
            /// renamed or moved type throw at once instead of giving null.
            /// </summary>
            private static readonly Type ServerType = typeof(ConnectAPI).Assembly.GetType("EvlaZo.Control.BackgroundListener.BroadcastTcpServer", true);
            private readonly object _server;
            /// <summary>
            /// Received bytes are kept in arrival order across chunks; the list is also the lock
            /// and the Monitor object shared by the event handler and Take.
            /// </summary>
            private readonly List<byte> _bytes = new List<byte>();
            public readonly int Port;
            /// <summary>
            /// The sender of the most recent chunk, written under the lock by the handler.
            /// </summary>
            public IPEndPoint From;

            public Server()
            {
                // Binding port 0 lets the system choose a free port, which is released again so
                // the server can take it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _server = Activator.CreateInstance(ServerType, Port);
                Action<byte[], IPEndPoint> onMessage = (data, ep) =>
                {
                    // PulseAll wakes a waiting Take so it can check whether enough bytes have
                    // arrived.
                    lock (_bytes) { _bytes.AddRange(data); From = ep; Monitor.PulseAll(_bytes); }
                };
                ServerType.GetEvent("MessageReceived").AddEventHandler(_server, onMessage);
                ServerType.GetMethod("Start").Invoke(_server, null);
            }

            /// <summary>Waits until count bytes have come in, in whatever chunks, or the time is up.</summary>
            public byte[] Take(int count, int timeoutMs)
            {
                // The deadline is fixed once, so each wake-up waits only for the time that is left
                // and not for the full timeout again.
                var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                lock (_bytes)
                {
                    while (_bytes.Count < count)
                    {
                        var left = until - DateTime.UtcNow;
                        // Monitor.Wait returns false when the time runs out, so the loop also ends
                        // without a pulse; then fewer than count bytes, possibly none, are
                        // returned, and callers check the length.
                        if (left <= TimeSpan.Zero || !Monitor.Wait(_bytes, left)) break;
                    }
                    var taken = _bytes.Take(count).ToArray();
                    // Taken bytes leave the front of the buffer, so the next Take starts with the
                    // bytes that follow.
                    _bytes.RemoveRange(0, taken.Length);
                    return taken;
                }
            }

            public void Dispose() => ServerType.GetMethod("Stop").Invoke(_server, null);
        }

        /// <summary>
        /// Reads 4 or 2 bytes at the given offset, most significant first, matching the network
        /// byte order of the packets.
        /// </summary>
        private static int BigEndianInt(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        private static int BigEndianShort(byte[] b, int at) => (b[at] << 8) | b[at + 1];

        [Fact]
        public void ClientPacketsAreFramedAndReadBackByTheServerOverLoopback()
        {
            LogStandIn.Use();
            using (var server = new Server())
            {
                var client = new TcpClientWrapper();
                // The connect task is not awaited here; it completes later, and the test waits for
                // it before the heart beat.
                Task connecting = client.InitializeAsync("127.0.0.1", server.Port);
                Assert.True(SpinWait.SpinUntil(() => client.IsConnected, 5000));

                client.SendControlData(new[] { 0x01020304, 5, -1 }, 3);
                // 52 bytes is the 40-byte header plus 3 ints of 4 bytes. Offsets 0, 8, 12, 16, 18,
                // 20, 28 and 32 are checked, and offsets 4, 24 and 36 are not.
                byte[] control = server.Take(52, 5000);
                Assert.Equal(52, control.Length);
                Assert.Equal("TCAP", Encoding.ASCII.GetString(control, 0, 4));
                Assert.Equal(52, BigEndianInt(control, 8));   // total size
                Assert.Equal(4, BigEndianInt(control, 12));   // protocol
                Assert.Equal(1, BigEndianShort(control, 16));
                Assert.Equal(20000, BigEndianShort(control, 18));
                Assert.Equal(0x52434D53, BigEndianInt(control, 20));
                Assert.Equal(20, BigEndianInt(control, 28));  // payload + 8
                Assert.Equal(270, BigEndianInt(control, 32));
                // The three ints follow the header, each big-endian, and -1 becomes FF FF FF FF.
                Assert.Equal(new byte[] { 1, 2, 3, 4, 0, 0, 0, 5, 0xFF, 0xFF, 0xFF, 0xFF }, control.Skip(40).ToArray());
                // From is set by the server's handler, so this shows the packet came in over
                // loopback.
                Assert.Equal(IPAddress.Loopback, server.From.Address);

                // Five seconds after connecting the client answers with its heart beat.
                Assert.True(connecting.Wait(10000));
                // The heart beat is a 20-byte packet with 9 in the protocol field and 123 at
                // offset 16.
                byte[] beat = server.Take(20, 5000);
                Assert.Equal(20, beat.Length);
                Assert.Equal("TCAP", Encoding.ASCII.GetString(beat, 0, 4));
                Assert.Equal(20, BigEndianInt(beat, 8));
                Assert.Equal(9, BigEndianInt(beat, 12));
                Assert.Equal(123, BigEndianShort(beat, 16));
                client.Disconnect();
            }
        }

        [Fact]
        public void TheServerReadsOnlyOneConnectionPerAddress()
        {
            LogStandIn.Use();
            using (var server = new Server())
            using (var first = new TcpClient())
            using (var second = new TcpClient())
            {
                first.Connect(IPAddress.Loopback, server.Port);
                // The first connection's byte arrives, which proves the server reads that
                // connection.
                first.GetStream().Write(new byte[] { 1 }, 0, 1);
                Assert.Equal(new byte[] { 1 }, server.Take(1, 5000));

                second.Connect(IPAddress.Loopback, server.Port);
                second.GetStream().Write(new byte[] { 2 }, 0, 1);
                // The second connection comes from the same address, and its byte is not delivered
                // within the second, so Take returns an empty array.
                Assert.Empty(server.Take(1, 1000));

                first.GetStream().Write(new byte[] { 3 }, 0, 1);
                // The first connection is still read after the second one was refused.
                Assert.Equal(new byte[] { 3 }, server.Take(1, 5000));
            }
        }

        /// <summary>
        /// Builds a discovery packet: "TCAP", two zero uints, the protocol, a ushort device count,
        /// then for each device a 128-byte zero-padded UTF-8 serial, a ushort type and its ushort
        /// ports. Numbers are reversed on little-endian hosts so they go out big-endian. A serial
        /// of more than 128 bytes would make CopyTo throw.
        /// </summary>
        private static byte[] DiscoveryPacket(uint protocol, params (string serial, ushort type, ushort[] ports)[] devices)
        {
            var ms = new MemoryStream();
            void Write(byte[] b) { if (BitConverter.IsLittleEndian) Array.Reverse(b); ms.Write(b, 0, b.Length); }
            ms.Write(Encoding.ASCII.GetBytes("TCAP"), 0, 4);
            Write(BitConverter.GetBytes(0u));
            Write(BitConverter.GetBytes(0u));
            Write(BitConverter.GetBytes(protocol));
            Write(BitConverter.GetBytes((ushort)devices.Length));
            foreach (var d in devices)
            {
                var serial = new byte[128];
                Encoding.UTF8.GetBytes(d.serial).CopyTo(serial, 0);
                ms.Write(serial, 0, 128);
                Write(BitConverter.GetBytes(d.type));
                // The packet holds only the ports the test passes; protocol 1 is used with one
                // port per device and protocol 6 with four, which the expected strings match.
                foreach (var p in d.ports) Write(BitConverter.GetBytes(p));
            }
            return ms.ToArray();
        }

        [Fact]
        public async Task DiscoveryPacketsListEachDeviceWithItsTypeAndPorts()
        {
            var client = new TcpClientWrapper();

            string one = await client.ParseDiscoveryCommand(DiscoveryPacket(1, ("A1", 3, new ushort[] { 5555 }), ("B2", 4, new ushort[] { 5556 })));
            string six = await client.ParseDiscoveryCommand(DiscoveryPacket(6, ("C3", 2, new ushort[] { 1, 2, 3, 4 })));

            // The parser keeps the serial's zero padding, so the expected serial is the text
            // followed by NUL characters up to 128.
            string pad(string s) => s + new string('\0', 128 - s.Length);
            // The header fields 0, 0, protocol and count come first, then each device as serial,
            // type and ports joined by '-', with ']' after each device and '-' between devices.
            Assert.Equal("[TCAP-0-0-1-2-" + pad("A1") + "-3-5555]-" + pad("B2") + "-4-5556]", one);
            Assert.Equal("[TCAP-0-0-6-1-" + pad("C3") + "-2-1-2-3-4]", six);
        }

        [Fact]
        public async Task APacketWithoutTheTagIsRejected()
        {
            var client = new TcpClientWrapper();
            var packet = DiscoveryPacket(1);
            // Only the first tag byte changes, and that alone must be rejected with
            // InvalidDataException.
            packet[0] = (byte)'X';

            await Assert.ThrowsAsync<InvalidDataException>(() => client.ParseDiscoveryCommand(packet));
        }

        [Fact]
        public void BytesFromTheDeviceAndItsClosingReachTheSubscribers()
        {
            // The listener acts as the device; port 0 lets the system pick a free one.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var client = new TcpClientWrapper();
                byte[] got = null;
                var arrived = new ManualResetEventSlim();
                client.OnDataReceived += data => { got = data; arrived.Set(); };
                var dropped = new ManualResetEventSlim();
                client.OnDisconnected += () => dropped.Set();
                // The connect task is discarded because the test waits on the events instead.
                _ = client.InitializeAsync("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                using (var device = listener.AcceptTcpClient())
                {
                    byte[] packet = DiscoveryPacket(0);
                    device.GetStream().Write(packet, 0, packet.Length);
                    Assert.True(arrived.Wait(5000));
                    // The whole packet must arrive in a single OnDataReceived call with its bytes
                    // unchanged.
                    Assert.Equal(packet, got);
                }
                // The device closing its end reaches the disconnect subscribers too.
                Assert.True(dropped.Wait(5000));
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
