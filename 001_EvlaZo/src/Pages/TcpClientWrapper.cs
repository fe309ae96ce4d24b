/*
 * Keeps one process-wide TCP connection that exchanges big-endian frames beginning with the ASCII
 * tag TCAP. InitializeAsync connects, starts ReceiveLoopAsync in the background and sends a
 * heartbeat after five seconds. The loop raises OnDataReceived for each read and passes the bytes
 * to ParseDiscoveryCommand, which decodes the header and device records and answers protocol 10
 * with a protocol 9 heartbeat. SendHeartBeatReply and SendControlData build frames in pooled
 * buffers and send them through SendAsync. A failed send, failed read or zero-byte read calls
 * Disconnect, which clears the shared connected flag so later sends return false and
 * InitializeAsync can connect again.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace EvlaZo.Pages
{
    public class TcpClientWrapper
    {
        private static TcpClientWrapper _instance;

        public TcpClientWrapper ConfigDataModel { get; private set; }

        /// <summary>
        /// Lazy singleton with double-checked locking: the unlocked check serves the common case,
        /// and the ?? inside the lock stops two racing first callers from each creating an
        /// instance.
        /// </summary>
        public static TcpClientWrapper Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                else
                {
                    lock (_lockHelper)
                    {
                        _instance = _instance ?? new TcpClientWrapper();
                    }
                    return _instance;
                }
            }
        }
        private static readonly object _lockHelper = new object();

        private TcpClient _client;
        private NetworkStream _stream;
        /// <summary>
        /// Shared by the sender, the receive loop and Disconnect. It gates InitializeAsync,
        /// SendAsync, SendHeartBeatReply and the loop condition.
        /// </summary>
        private bool _isConnected = false;
        /// <summary>
        /// Only Disconnect takes this lock, so a teardown from a send failure and one from the
        /// receive loop cannot run at the same time.
        /// </summary>
        private readonly object _lock = new object();

        // 事件：接收到数据
        public event Action<byte[]> OnDataReceived;

        // 事件：连接断开
        public event Action OnDisconnected;

        public bool IsConnected => _isConnected;

        /// <summary>
        /// 连接到服务器
        /// </summary>
        public async Task InitializeAsync(string ip, int port)
        {
            // A second call while connected does nothing, including the heartbeat.
            if (_isConnected) return;

            try
            {
                _client = new TcpClient();
                // NoDelay turns off Nagle batching, so the short heartbeat and control frames go
                // out without waiting to be coalesced.
                _client.NoDelay = true;
                await _client.ConnectAsync(ip, port);
                _stream = _client.GetStream();
                _isConnected = true;

                // The task is discarded so reading runs alongside the rest of this method; read
                // failures are handled inside the loop's own catch.
                _ = ReceiveLoopAsync();
                // The first heartbeat goes out five seconds after connecting; later ones are sent
                // only in answer to protocol 10 frames.
                await Task.Delay(5000);
                await SendHeartBeatReply();
            }
            catch (Exception ex)
            {
                // Any connect failure leaves the instance marked disconnected, and the exception
                // is written to the console but not rethrown to the caller.
                Console.WriteLine("连接失败: " + ex.Message);
                _isConnected = false;
            }
        }

        /// <summary>
        /// 发送字节流
        /// </summary>
        public async Task<bool> SendAsync(byte[] data, int length)
        {
            // Returns false without writing when there is no live connection. The length argument
            // lets a pooled buffer, which may be longer than the frame, be sent without its tail.
            if (!_isConnected || _stream == null)
                return false;

            try
            {
                await _stream.WriteAsync(data, 0, length);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("发送失败: " + ex.Message);
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// 发送字符串（UTF-8 编码）
        /// </summary>
        public async Task<bool> SendStringAsync(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message);
            return await SendAsync(data, data.Length);
        }

        /// <summary>
        /// 接收循环
        /// </summary>
        private async Task ReceiveLoopAsync()
        {
            // One 1024-byte buffer is reused for every read, which is why each read is copied into
            // a new array of bytesRead length before being handed out.
            byte[] buffer = new byte[1024];

            try
            {
                // The loop also ends when Disconnect clears the flag or nulls the client, besides
                // a zero-byte read or an exception.
                while (_isConnected && _client != null && _client.Connected)
                {
                    int bytesRead = await _stream.ReadAsync(buffer, 0, buffer.Length);
                    if (bytesRead > 0)
                    {
                        // 拷贝实际数据
                        byte[] receivedData = new byte[bytesRead];
                        Array.Copy(buffer, receivedData, bytesRead);
                        OnDataReceived?.Invoke(receivedData);
                        // The returned task is kept in a local and not awaited, so the loop keeps
                        // reading while a protocol 10 reply is still waiting out its one-second
                        // delay.
                        var ret = ParseDiscoveryCommand(receivedData);
                    }
                    else
                    {
                        // 读取返回0，表示连接已关闭
                        Disconnect();
                        OnDisconnected?.Invoke();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Both exit paths disconnect before raising OnDisconnected, so handlers already
                // see IsConnected as false.
                Console.WriteLine("接收异常: " + ex.Message);
                Disconnect();
                OnDisconnected?.Invoke();
            }
        }


        /// <summary>
        /// Reads the 18-byte header, all fields big-endian: a 4-byte ASCII tag, then version, total
        /// size and protocol as 4-byte unsigned values, then a 2-byte device count. The result is a
        /// text trace; a header of version 0, size 20, protocol 10 and count 0 gives
        /// "[TCAP-0-20-10-0".
        /// </summary>
        public async Task<string> ParseDiscoveryCommand(byte[] data)
        {
            var ret = new StringBuilder();

            using (var ms = new MemoryStream(data))
            using (var reader = new BinaryReader(ms))
            {
                byte[] headerBytes = reader.ReadBytes(4);
                string header = Encoding.ASCII.GetString(headerBytes);
                // Frames not starting with TCAP throw InvalidDataException, which ends up in the
                // returned task.
                if (header != "TCAP")
                {
                    throw new InvalidDataException("Invalid packet header.");
                }
                ret.Append($"[{header}-");
                byte[] versionBytes = reader.ReadBytes(4);
                // BitConverter reads in host order, so reversing on little-endian hosts decodes
                // the wire's big-endian bytes correctly: 00 00 00 14 reads as 20.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(versionBytes);
                uint version = BitConverter.ToUInt32(versionBytes, 0);
                ret.Append($"{version}-");

                // 读取协议大小（4字节，大端序）
                byte[] sizeBytes = reader.ReadBytes(4);
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(sizeBytes);
                uint size = BitConverter.ToUInt32(sizeBytes, 0);
                ret.Append($"{size}-");
                // 读取协议类型（4字节，大端序）
                byte[] protocolBytes = reader.ReadBytes(4);
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(protocolBytes);
                uint protocol = BitConverter.ToUInt32(protocolBytes, 0);
                ret.Append($"{protocol}-");
                // 读取设备数量（2字节，大端序）
                byte[] numOfDevicesBytes = reader.ReadBytes(2);
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(numOfDevicesBytes);
                ushort numOfDevices = BitConverter.ToUInt16(numOfDevicesBytes, 0);
                ret.Append($"{numOfDevices}");
                switch (protocol)
                {
                    // Each protocol 1 record is 132 bytes: a 128-byte UTF-8 serial, a 2-byte type
                    // and a 2-byte port. The serial is decoded over all 128 bytes, so any padding
                    // stays in the string.
                    case 1:
                        for (int i = 0; i < numOfDevices; i++)
                        {
                            byte[] serialBytes = reader.ReadBytes(128);
                            string serial = Encoding.UTF8.GetString(serialBytes);
                            ret.Append($"-{serial}");
                            byte[] typeBytes = reader.ReadBytes(2);
                            if (BitConverter.IsLittleEndian)
                                Array.Reverse(typeBytes);
                            int type = BitConverter.ToUInt16(typeBytes, 0);
                            ret.Append($"-{type}-");
                            byte[] protBytes = reader.ReadBytes(2);
                            if (BitConverter.IsLittleEndian)
                                Array.Reverse(protBytes);
                            int port = BitConverter.ToUInt16(protBytes, 0);
                            ret.Append($"{port}]");
                        }
                        break;
                    // Each protocol 6 record is 138 bytes: the same serial and type, then four
                    // 2-byte ports joined with dashes in the trace.
                    case 6:
                        for (int i = 0; i < numOfDevices; i++)
                        {
                            byte[] serialBytes = reader.ReadBytes(128);
                            string serial = Encoding.UTF8.GetString(serialBytes);
                            ret.Append($"-{serial}");
                            byte[] typeBytes = reader.ReadBytes(2);
                            if (BitConverter.IsLittleEndian)
                                Array.Reverse(typeBytes);
                            int type = BitConverter.ToUInt16(typeBytes, 0);
                            ret.Append($"-{type}-");
                            for (int j = 0; j < 4; j++)
                            {
                                byte[] protBytes = reader.ReadBytes(2);
                                if (BitConverter.IsLittleEndian)
                                    Array.Reverse(protBytes);
                                int port = BitConverter.ToUInt16(protBytes, 0);
                                if (j < 3) ret.Append($"{port}-");
                                else ret.Append($"{port}]");
                            }
                        }
                        break;
                    // Protocol 10 gets a heartbeat reply after one second; any other protocol
                    // yields only the header trace.
                    case 10:
                        await Task.Delay(1000);
                        await SendHeartBeatReply();
                        break;
                }
            }
            return ret.ToString();
        }

        /// <summary>
        /// Builds a 20-byte frame: TCAP tag, version 0, size 20 and protocol 9 as big-endian 4-byte
        /// fields at offsets 0, 4, 8 and 12, then the 2-byte value 123 at offset 16. It sends
        /// nothing while disconnected.
        /// </summary>
        public async Task SendHeartBeatReply()
        {
            if (!_isConnected) return;
            byte[] head = Encoding.ASCII.GetBytes("TCAP");
            // The literals are int, so GetBytes gives 4 bytes for each; the ushort cast gives the
            // 2-byte field.
            byte[] ver = BitConverter.GetBytes(0);
            byte[] size = BitConverter.GetBytes(20);
            byte[] ptl = BitConverter.GetBytes(9);
            byte[] end1 = BitConverter.GetBytes((ushort)123);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(ver);
                Array.Reverse(size);
                Array.Reverse(ptl);
                Array.Reverse(end1);
            }
            // ArrayPool may return a larger array, so only the first 20 bytes go to SendAsync; the
            // array goes back to the pool once the send has finished.
            var buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(20);       
            try
            {
                Buffer.BlockCopy(head, 0, buffer, 0, 4);
                Buffer.BlockCopy(ver, 0, buffer, 4, 4);
                Buffer.BlockCopy(size, 0, buffer, 8, 4);
                Buffer.BlockCopy(ptl, 0, buffer, 12, 4);
                Buffer.BlockCopy(end1, 0, buffer, 16, 2);

            }
            catch (Exception e)
            {

            }
            await SendAsync(buffer, 20);
            System.Buffers.ArrayPool<byte>.Shared.Return(buffer, false);
        }

        /// <summary>
        /// Wraps dataSize ints in a control frame: a 20-byte outer header with protocol 4, count 1
        /// and port 20000, then a 20-byte inner header with a fixed magic, version 1, a length and
        /// inner type 270, then the values. With dataSize 3 the payload is 12 bytes, the size field
        /// is 52 and the inner length is 20 (payload plus 8). Being async void, callers cannot
        /// await it or learn whether the send succeeded.
        /// </summary>
        public async void SendControlData(int[] data, int dataSize)
        {
            int newDataSize = dataSize * 4;
            int totalSize = 40 + newDataSize;
            byte[] head = Encoding.ASCII.GetBytes("TCAP");
            byte[] ver = BitConverter.GetBytes(0);
            byte[] size = BitConverter.GetBytes(totalSize);
            byte[] ptl = BitConverter.GetBytes(4);
            byte[] number = BitConverter.GetBytes((ushort)1);
            byte[] port = BitConverter.GetBytes((ushort)20000);
            byte[] magic = BitConverter.GetBytes(0x52434D53);
            byte[] version = BitConverter.GetBytes((ushort)1);
            byte[] reserved = BitConverter.GetBytes((ushort)0);
            byte[] length = BitConverter.GetBytes(newDataSize + 8);
            byte[] mptl = BitConverter.GetBytes(270);
            byte[] res = BitConverter.GetBytes(0);
            // Every multi-byte field goes out big-endian, so all are reversed together on
            // little-endian hosts; the ASCII tag is left as is.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(ver);
                Array.Reverse(size);
                Array.Reverse(ptl);
                Array.Reverse(number);
                Array.Reverse(port);
                Array.Reverse(magic);
                Array.Reverse(version);
                Array.Reverse(reserved);
                Array.Reverse(length);
                Array.Reverse(mptl);
                Array.Reverse(res);
            }
            var buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(totalSize);
            try
            {
                Buffer.BlockCopy(head, 0, buffer, 0, 4);
                Buffer.BlockCopy(ver, 0, buffer, 4, 4);
                Buffer.BlockCopy(size, 0, buffer, 8, 4);
                Buffer.BlockCopy(ptl, 0, buffer, 12, 4);
                Buffer.BlockCopy(number, 0, buffer, 16, 2);
                Buffer.BlockCopy(port, 0, buffer, 18, 2);
                Buffer.BlockCopy(magic, 0, buffer, 20, 4);
                Buffer.BlockCopy(version, 0, buffer, 24, 2);
                Buffer.BlockCopy(reserved, 0, buffer, 26, 2);
                Buffer.BlockCopy(length, 0, buffer, 28, 4);
                Buffer.BlockCopy(mptl, 0, buffer, 32, 4);
                Buffer.BlockCopy(res, 0, buffer, 36, 4);
                // Values are written high byte first by shifting, which gives big-endian order on
                // any host: 0x01020304 becomes 01 02 03 04 at offset 40 + i*4.
                for (int i = 0; i < dataSize; i++)
                {
                    int value = data[i];
                    buffer[40 + i * 4] = (byte)(value >> 24);
                    buffer[40 + i * 4 + 1] = (byte)(value >> 16);
                    buffer[40 + i * 4 + 2] = (byte)(value >> 8);
                    buffer[40 + i * 4 + 3] = (byte)(value);
                }
            }
            catch (Exception e)
            {

            }
            await SendAsync(buffer, totalSize);
            System.Buffers.ArrayPool<byte>.Shared.Return(buffer, false);
        }

        /// <summary>
        /// Null checks make repeated calls harmless, which matters because both the send path and
        /// the receive loop call it.
        /// </summary>
        public void Disconnect()
        {
            lock (_lock)
            {
                if (_stream != null)
                {
                    _stream.Dispose();
                    _stream = null;
                }
                if (_client != null)
                {
                    _client.Close();
                    _client = null;
                }
                _isConnected = false;
            }
        }
    }
}
