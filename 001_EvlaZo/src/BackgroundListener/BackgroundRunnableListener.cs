/*
 * Runs the PC side of local-network device discovery and connection. A UDP loop on port 12011
 * reads JSON datagrams from phones and, depending on which keys they contain, does one of four
 * things: closes device windows, answers a discovery request, records an HDMI device, or builds a
 * DevicesModel and passes it to ConnectManagerWindow.WifiConnectManager.StartConnect. Building the
 * shared instance also starts a UDP broadcaster on port 12025, which carries a 20-byte big-endian
 * header, and a TCP server on port 12030; that server's messages with flags 2 carry URL-encoded
 * JSON that goes to HdmiDeviceManager. Before acting on a datagram, the loop probes TCP port 12027
 * to choose a reachable peer address. A second class accepts TCP connections on port 12013 and
 * keeps only the latest one open until Stop.
 */
using HandyControl.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Windows;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Connect.Enum;
using EvlaZo.Connect.Model;
using EvlaZo.Control.BackgroundListener;
using EvlaZo.View.PopupView;

namespace EvlaZo.BackgroundListener
{
    public class BackgroundRunnableListener
    {
        /// <summary>
        /// Set only by Stop and checked once per loop pass, so StartListener exits only after its
        /// blocking receive returns or throws.
        /// </summary>
        private bool stop = false;

        /// <summary>
        /// Owner of the network-issue popup, of the device windows closed on exit, and of
        /// WifiConnectManager; if it is unset when a datagram arrives, the branch that needs it
        /// throws and the error is only logged.
        /// </summary>
        public ConnectManagerWindow ConnectManagerWindow { get; set; }

        /// <summary>
        /// Guards the first creation of the shared instance; being static, it is the same object
        /// for every caller.
        /// </summary>
        private static readonly object LockHelper = new object();
        private static BackgroundRunnableListener _instance = null;

        public static string LOCAL_ADDRESS = "127.0.0.1";
        /// <summary>
        /// Compared against the whole received text, ignoring case; a match closes active device
        /// windows instead of starting any connection.
        /// </summary>
        public static string EXIT_APP_MSG = "exit";

        /// <summary>
        /// Returns the existing instance without locking; the lock is taken only while no instance
        /// exists yet.
        /// </summary>
        public static BackgroundRunnableListener Instance
        {
            get
            {
                if (_instance != null) return _instance;
                lock (LockHelper)
                {
                    // Checked again under the lock, so two threads that both saw null still create
                    // only one instance, and the broadcaster and TCP server in the constructor
                    // start only once through this property.
                    _instance = _instance ?? new BackgroundRunnableListener();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Server whose MessageReceived events feed the binary parser below; it is disconnected on
        /// pause and disposed on Stop.
        /// </summary>
        BroadcastTcpServer _broadcastTcpServer;
        DynamicUdpBroadcaster _dynamicUdpBroadcaster;
        /// <summary>
        /// Builds the broadcast payload once, then wires and starts the TCP server; the broadcaster
        /// itself is started later by SetUdpPause(false).
        /// </summary>
        public BackgroundRunnableListener()
        {
            // The payload is computed once here; if SendBroadcasterMsg fails, null is passed
            // instead.
            _dynamicUdpBroadcaster = new DynamicUdpBroadcaster(12025, SendBroadcasterMsg());
            _broadcastTcpServer = new BroadcastTcpServer(12030);
            // The handler is attached before Start so messages from the first connected clients
            // are not missed.
            _broadcastTcpServer.MessageReceived += _udpBroadcastReceiver_MessageReceived;
            _broadcastTcpServer.Start();
        }

        /// <summary>
        /// Pausing stops the broadcast, drops every TCP client and empties the HDMI device list, so
        /// no stale device stays listed; resuming calls Start with 5- and 10-second spans and then
        /// Resume.
        /// </summary>
        public void SetUdpPause(bool isPause)
        {
            if (isPause)
            {
                this._dynamicUdpBroadcaster?.Pause();
                this._broadcastTcpServer?.DisconnectAllClient();
                HdmiDeviceManager.Instance?.RemoveAllDevices();
            }
            else
            {
                // No null check here, unlike the pause branch, so this assumes the constructor ran
                // to completion.
                this._dynamicUdpBroadcaster.Start(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10));
                this._dynamicUdpBroadcaster?.Resume();
            }
        }

        /// <summary>
        /// Builds the 20-byte header: cmdId 4 bytes, version 2, sessionId 2, sequence 4, flags 4,
        /// dataLength 4. Each field is converted to big-endian before it is written, and any
        /// exception yields null.
        /// </summary>
        private byte[] SendBroadcasterMsg()
        {
            try
            {
                byte[] cmdId = BitConverter.GetBytes(1380142419);
                byte[] version = BitConverter.GetBytes((short)1);
                byte[] sessionId = BitConverter.GetBytes((short)0x0000);
                // sizeof(Int32) * 2 evaluates to 8, so the sequence field always carries 8.
                byte[] sequenceNumber = BitConverter.GetBytes(sizeof(Int32) * 2);
                // Flags 1 marks this outgoing broadcast; the receiving parser below handles only
                // flags 2.
                byte[] flags = BitConverter.GetBytes(1);
                // A data length of zero means the header is sent with no body.
                byte[] dataLength = BitConverter.GetBytes(0x00000000);

                if (BitConverter.IsLittleEndian)
                {
                    // 若为小端，则需要转换为大端。通过INTERNET进行传输的数据是大端顺序的
                    Array.Reverse(cmdId);
                    Array.Reverse(version);
                    Array.Reverse(sessionId);
                    Array.Reverse(sequenceNumber);
                    Array.Reverse(flags);
                    Array.Reverse(dataLength);
                }

                // 拼接最终的 Finish data 数组
                using (var finishData = new MemoryStream())
                {
                    // The writer only appends the already-ordered byte arrays, so BinaryWriter's
                    // own little-endian integer encoding never applies here.
                    using (BinaryWriter bw = new BinaryWriter(finishData))
                    {
                        bw.Write(cmdId);
                        bw.Write(version);
                        bw.Write(sessionId);
                        bw.Write(sequenceNumber);
                        bw.Write(flags);
                        bw.Write(dataLength);
                    }
                    // MemoryStream.ToArray still returns the bytes after disposing the writer has
                    // closed the stream.
                    return finishData.ToArray();
                }
            }
            catch (Exception ex)
            {
                Log.UserInfo("", this.GetType().Name, "", "SendBroadcasterMsg Build err..." + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Parses a binary TCP message from the 12030 server. The header mirrors
        /// SendBroadcasterMsg, and only flags 2 is acted on: a 4-byte JSON length follows the
        /// header, then the URL-encoded JSON body. Every failure is logged and the message dropped.
        /// </summary>
        private void _udpBroadcastReceiver_MessageReceived(byte[] data, System.Net.IPEndPoint remoteEndPoint)
        {
            // 20 is the header size, 4+2+2+4+4+4, so every read below stays within the buffer.
            if (data == null || data.Length < 20)
            {
                Log.SystemWarning("", "", "", "UDP broadcast: packet too short for header");
                return;
            }

            try
            {
                int offset = 0;
                int cmdId = ReadInt32BigEndian(data, offset); offset += 4;
                int protocolVer = ReadInt32BigEndian(data, offset); offset += 2;
                int sessionId = ReadInt32BigEndian(data, offset); offset += 2;
                int sequence = ReadInt32BigEndian(data, offset); offset += 4;
                // Flags sit at bytes 12 to 15, matching the layout written by SendBroadcasterMsg.
                int flags = ReadInt32BigEndian(data, offset); offset += 4;
                int dataLen = ReadInt32BigEndian(data, offset); offset += 4;

                switch (flags)
                {
                    case 2:
                        {
                            // Example: a 20-byte header leaves offset at 20, so the JSON length
                            // needs bytes 20 to 23, meaning at least 24 bytes in total.
                            if (data.Length < offset + 4)
                            {
                                Log.SystemWarning("", "", "", "UDP broadcast: missing json length");
                                return;
                            }

                            int jsonLen = ReadInt32BigEndian(data, offset); offset += 4;

                            // A first length byte of 0x80 or more shifts into the sign bit and
                            // reads as negative, so this check rejects it along with anything over
                            // 10240 bytes.
                            if (jsonLen < 0 || jsonLen > 10240)
                            {
                                Log.SystemWarning("", "", "", $"Invalid jsonLen: {jsonLen}");
                                return;
                            }

                            // Example: offset 24 with jsonLen 100 needs data.Length of at least
                            // 124; a shorter message is logged and dropped.
                            if (offset + jsonLen > data.Length)
                            {
                                Log.SystemWarning("", "", "", "Incomplete JSON data");
                                return;
                            }

                            string rawJson = Encoding.UTF8.GetString(data, offset, jsonLen);

                            string jsonStr;
                            try
                            {
                                // The body is percent-encoded, so decoding also turns '+' into a
                                // space before the JSON is stored.
                                jsonStr = HttpUtility.UrlDecode(rawJson, Encoding.UTF8);
                            }
                            catch (Exception ex)
                            {
                                Log.SystemErr("", "", "", $"URL decode failed: {ex.Message}");
                                return;
                            }
                            // The device is keyed by the sender's address, not by any address
                            // inside the JSON.
                            HdmiDeviceManager.Instance?.AddUpdateDevice(remoteEndPoint.Address.ToString(), jsonStr);
                            break;
                        }
                    default:
                        Log.SystemWarning("", "", "", $"Unknown cmd: {flags} from {remoteEndPoint}");
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", "", "", $"Parse error: {ex}");
            }
        }

        /// <summary>
        /// Combines four bytes with the most significant first. Example: 00 00 01 02 gives 256 + 2
        /// = 258. There is no bounds check, so callers must ensure offset + 3 lies inside the
        /// buffer.
        /// </summary>
        private int ReadInt32BigEndian(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24)
                 | (buffer[offset + 1] << 16)
                 | (buffer[offset + 2] << 8)
                 | buffer[offset + 3];
        }

        /// <summary>
        /// Sets the flag before closing the socket so that the loop, woken by the close, sees stop
        /// and leaves instead of receiving again.
        /// </summary>
        public void Stop()
        {
            Log.UserInfo("", this.GetType().Name, "", "BackgroundRunnableListener invok method Stop().");
            stop = true;
            CloseSock();
            // Disposes the broadcaster and the TCP server as well, so this instance does not
            // restart them afterwards.
            this._dynamicUdpBroadcaster?.Dispose();
            this._broadcastTcpServer?.Dispose();
        }

        /// <summary>
        /// Tears down the shared UDP socket in three steps, with each step attempted even if the
        /// previous one throws; the field is cleared last under all outcomes, so a second call does
        /// nothing.
        /// </summary>
        private void CloseSock()
        {
            lock (this)
            {
                if (socket != null)
                {
                    Log.UserInfo("", this.GetType().Name, "", "BackgroundRunnableListener close socket: " + socket?.ToString());
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", this.GetType().Name, "", "BackgroundRunnableListener shutdown socket:" + e.Message);
                    }
                    finally
                    {
                        try
                        {
                            socket.Close();
                        }
                        catch (Exception e)
                        {
                            Log.UserErr("", this.GetType().Name, "", "BackgroundRunnableListener close socket:" + e.Message);
                        }
                        finally
                        {
                            try
                            {
                                socket.Dispose();
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("", this.GetType().Name, "", "BackgroundRunnableListener dispose socket:" + e.Message);
                            }
                            finally
                            {
                                // Clearing the field lets StartListener create a fresh socket on
                                // its next run.
                                socket = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so the socket belongs to the class rather than to one instance; StartListener
        /// creates it and CloseSock disposes and clears it.
        /// </summary>
        static Socket socket = null;
        /// <summary>
        /// Blocks the calling thread. It binds UDP port 12011 on all interfaces and handles one
        /// datagram per pass until Stop. A bind failure closes the socket and returns after
        /// logging, and per-datagram errors are logged without ending the loop.
        /// </summary>
        public void StartListener()
        {
            try
            {
                Log.UserInfo("", this.GetType().Name, "", "BackgroundRunnableListener start.");
                IPAddress m_LocalIpAddress = IPAddress.Parse("0.0.0.0");

                socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Failure of the handle-flag call is only logged; binding continues.
                if (!ConnectAPI.set_handle_information(socket.Handle, ConnectAPI.HANDLE_FLAG_INHERIT, 0)) {
                    Log.UserErr("", this.GetType().Name, "", "BackgroundRunnableListener set HANDLE_FLAG_INHERIT failed!");
                }
                socket.Bind(new IPEndPoint(m_LocalIpAddress, 12011));
                // Each datagram is read into this 1024-byte buffer, and only readLen bytes of it
                // are decoded.
                byte[] buffer = new byte[1024];

                // ReceiveFrom overwrites this with each sender's endpoint, which later serves as
                // the fallback peer address and as the discovery reply target.
                EndPoint remotePoint = new IPEndPoint(IPAddress.Any, 0); 

                while (!stop)
                {
                    try
                    {
                        int readLen = socket.ReceiveFrom(buffer, ref remotePoint);
                        string jsonStr = Encoding.UTF8.GetString(buffer, 0, readLen);
                        // Text containing "viewer" after its first character is ignored before any
                        // probing is done.
                        if (jsonStr.IndexOf("viewer") > 0) {
                            continue;
                        }
                        string remoteIpStr = string.Empty;
                        bool remoteIpIsConnected = false;

                        if (!string.IsNullOrEmpty(jsonStr))
                        {
                            // A JSON ip_address is preferred as the peer address, but only once a
                            // TCP connect to its port 12027 succeeds; text that contains the key
                            // but is not valid JSON throws into the outer catch.
                            if (jsonStr.IndexOf("ip_address") >= 0)
                            {
                                var packJson = JObject.Parse(jsonStr);
                                remoteIpStr = packJson["ip_address"].ToString();
                                remoteIpIsConnected = this.CheckIpPortIsConnected(remoteIpStr, 12027);
                                Log.UserDebug("", this.GetType().Name, "", $"Recv msg [{remoteIpStr}:12027] result is {remoteIpIsConnected}");
                            }
                        }
                        // IP检查错误的话
                        if (string.IsNullOrEmpty(remoteIpStr) || !remoteIpIsConnected)
                        {
                            remoteIpStr = ((IPEndPoint)remotePoint).Address.ToString();
                            remoteIpIsConnected = this.CheckIpPortIsConnected(remoteIpStr, 12027);
                            Log.UserDebug("", this.GetType().Name, "", $"Recv point [{remoteIpStr}:12027] result is {remoteIpIsConnected}");
                        }
                        // 防火墙拦截了设备推送过来的消息
                        if (!remoteIpIsConnected)
                        {
                            // The popup is shown once per unreachable datagram, and processing
                            // moves on to the next datagram.
                            PopupWndManager.Instance.ShowNetWorkIssueWnd(this.ConnectManagerWindow);
                            continue;
                        }
                        // This check comes after the reachability probe, so an exit message from
                        // an unreachable sender only raises the popup.
                        if (StringHelper.EqualsIgnoreCase(jsonStr, BackgroundRunnableListener.EXIT_APP_MSG))
                        {
                            // A copy of the keys: each closed window leaves DeviceCache while the loop runs.
                            foreach (var deviceMainWindow in this.ConnectManagerWindow.devicesManager.DeviceCache.Keys.ToList())
                            {
                                // The window is read and closed on its own dispatcher, not this listener's thread.
                                deviceMainWindow.Dispatcher.Invoke(() =>
                                {
                                    // Only windows that are active at this moment are closed;
                                    // others stay open.
                                    if (deviceMainWindow.IsActive)
                                    {
                                        deviceMainWindow.DevViewModel.Loading();
                                        // The flag is set before Close so that the window's own
                                        // closing logic can tell this close came from the exit
                                        // message.
                                        deviceMainWindow.IsCloseWnd = true;
                                        deviceMainWindow.Close();
                                    }
                                });
                            }
                            continue;
                        }
                        // Key tests are substring matches on the raw text and run in this order,
                        // so a message containing several keys is handled by the first match only.
                        if (jsonStr.IndexOf("discover_device") >= 0)
                        {
                            var packJson = JObject.Parse(jsonStr);
                            // The reply echoes this value under type_connection; a missing or
                            // non-numeric value throws into the outer catch.
                            int discover_device = (int)packJson.GetValue("discover_device");
                            // 构建返回报文
                            packJson.RemoveAll();
                            packJson.Add("type_connection", discover_device);
                            string device_name = "PC_Client";
                            if (File.Exists(Constants.QUICK_SCREEN_CONNECTNAME_PATH))
                            {
                                // The whole file content becomes the advertised name; without the
                                // file the name is PC_Client.
                                device_name = File.ReadAllText(Constants.QUICK_SCREEN_CONNECTNAME_PATH, Encoding.UTF8);
                            }
                            Log.UserInfo("", this.GetType().Name, "", "vip status: " + TGWebUserHandler.Instance.isVip().ToString());
                            packJson.Add("name", device_name);
                            packJson.Add("vip", TGWebUserHandler.Instance.isVip());
                            Socket sendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                            // The reply goes to the datagram's sender on port 12017, whichever
                            // address passed the probe.
                            IPAddress broadcast = IPAddress.Parse(((IPEndPoint)remotePoint).Address.ToString());
                            IPEndPoint ep = new IPEndPoint(broadcast, 12017);
                            byte[] sendbuf = Encoding.ASCII.GetBytes(packJson.ToString());
                            sendSocket.SendTo(sendbuf, ep);
                            sendSocket.Close();
                            sendSocket = null;
                        }
                        else if (jsonStr.IndexOf("type_connection") >= 0)
                        {
                            try
                            {
                                var packJson = JObject.Parse(jsonStr);
                                // serial_number, imei and apk_version must all be present; a
                                // missing key makes ToString throw, which is logged below and
                                // starts no connection.
                                string deviceSerial = packJson["serial_number"].ToString();
                                string imei = packJson["imei"].ToString();
                                string apkVersion = packJson["apk_version"].ToString();
                                DevicesModel devicesModel;
                                // Values other than 1 and 2 match no case, so nothing is started.
                                switch ((int)packJson.GetValue("type_connection"))
                                {
                                    // Uses remoteIpStr, the address that answered on port 12027,
                                    // which may differ from the datagram's sender.
                                    case 1: // WiFi 投屏连接
                                        devicesModel = new DevicesModel //  DevicesModel初始化
                                        {
                                            DevWifiInfoModel = new WifiInfoModel
                                            {
                                                IpAddress = remoteIpStr,
                                                MaControlPort = 12001, // 发送控制数据, TCP长连接
                                                MaScreenPort = 12003, // 投屏端接收视频数据
                                                MaReceiveDataPort = 12015, // && TCP
                                                ApkControlPort = 12010, // 直播画质可控制码率(500kb~4Mb范围内)
                                                ApkScreenPort = 12003, // 投屏端视频数据发送端口
                                                ApkReceiveDataPort = 12028, // 跳转首页TCP端口
                                                ApkAudioPort = 12012, // 音频视频数据发送端口
                                                ApkPort = 12026, // 控制端口
                                                ApkVersion = apkVersion,
                                            },
                                            DevConnectTypesEnum = DevicesConnectTypesEnum.WIFI_CAST,
                                            DevSerial = deviceSerial,
                                            DevIMEI = imei
                                        };
                                        this.ConnectManagerWindow.WifiConnectManager.StartConnect(devicesModel);
                                        break;
                                    // Same ports as WiFi casting except MaControlPort -1, and
                                    // tagged USB_SHARE.
                                    case 2: //共屏连接
                                        devicesModel = new DevicesModel //  DevicesModel初始化
                                        {
                                            DevWifiInfoModel = new WifiInfoModel
                                            {
                                                IpAddress = remoteIpStr,
                                                MaControlPort = -1, // 共屏模式无需设置控制端口
                                                MaScreenPort = 12003, // 投屏端接收视频数据
                                                MaReceiveDataPort = 12015, // && TCP
                                                ApkControlPort = 12010, // 直播画质可控制码率(500kb~4Mb范围内)
                                                ApkScreenPort = 12003, // 投屏端视频数据发送端口
                                                ApkReceiveDataPort = 12028, // 跳转首页TCP端口
                                                ApkAudioPort = 12012, // 音频视频数据发送端口
                                                ApkPort = 12026, // 控制端口
                                                ApkVersion = apkVersion,
                                            },
                                            DevConnectTypesEnum = DevicesConnectTypesEnum.USB_SHARE,
                                            DevSerial = deviceSerial,
                                            DevIMEI = imei
                                        };
                                        this.ConnectManagerWindow.WifiConnectManager.StartConnect(devicesModel);
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("", this.GetType().Name, "", "Ready to connect WIFI: " + e.Message);
                            }
                        }
                        else if (jsonStr.IndexOf("network_name") >= 0)
                        {
                            var packJson = JObject.Parse(jsonStr);
                            // The HDMI device is keyed by the JSON ip_address rather than by the
                            // sender, and the raw JSON is stored unchanged.
                            HdmiDeviceManager.Instance?.AddUpdateDevice(packJson["ip_address"].ToString(), jsonStr);
                        }
                        else
                        {
                            // Messages without ip_address are ignored here; all seven keys read
                            // below must exist or the whole message is logged as a failure.
                            if (jsonStr.IndexOf("ip_address") == -1) continue;
                            try
                            {
                                var packJson = JObject.Parse(jsonStr);
                                string deviceIMEI = packJson["imei"].ToString();
                                string remoteClientIpAddress = packJson["ip_address"].ToString();
                                string connectMacAddress = packJson["ap_mac"].ToString();
                                string deviceSerial = packJson["serial_number"].ToString();
                                string apkVersion = packJson["apk_version"].ToString();
                                string pcSerialNumber = packJson["pc_serial_number"].ToString();
                                // Backslashes become '{' and slashes become '}', then only the
                                // text before the first comma is kept. Example: "\ABC/,X" becomes
                                // "{ABC}", which is then compared with the local device id.
                                pcSerialNumber = pcSerialNumber.Replace(@"\", "{");
                                pcSerialNumber = pcSerialNumber.Replace(@"/", "}");
                                pcSerialNumber = pcSerialNumber.Split(',')[0];

                                // Comparison is ordinal and case-sensitive; any other product_name
                                // is logged as unknown and ignored.
                                if (packJson.ContainsKey("product_name") && packJson["product_name"].ToString().Equals("EvlaZo"))
                                {
                                    int MAParsingMaQrcodeComplete = 2;//MA设备解析二维码完成
                                    int MAConnectionCompletedStep = 3;//MA设备投屏连接完成
                                    Log.UserInfo("", this.GetType().Name, "", "User vip status: " + TGWebUserHandler.Instance.isVip().ToString());
                                    // && binds tighter than ||, so this is true when either
                                    // projection or projection_model is present and parses as
                                    // true.
                                    if (packJson.ContainsKey("projection") && bool.Parse(packJson["projection"].ToString()) || packJson.ContainsKey("projection_model") && bool.Parse(packJson["projection_model"].ToString()))
                                    {
                                        if (TGWebUserHandler.Instance.isVip())
                                        {
                                            // device_name, ma_status, projection_connection_status
                                            // and checkConnectionStatus must all be present and
                                            // parse, or the message ends in the catch below.
                                            string devname = packJson["device_name"].ToString(); //设备机型
                                            int connectStatus = int.Parse(packJson["ma_status"].ToString()); //连接状态
                                            bool checkConnectionStatus_1 = bool.Parse(packJson["projection_connection_status"].ToString());
                                            //查询设备连接状态
                                            if (bool.Parse(packJson["checkConnectionStatus"].ToString()) && (connectStatus == MAConnectionCompletedStep || (connectStatus == MAParsingMaQrcodeComplete && checkConnectionStatus_1)))
                                            {
                                                // Example: checkConnectionStatus true with ma_status
                                                // 3, or with ma_status 2 and
                                                // projection_connection_status true, means the phone
                                                // is already casting elsewhere, so the reply only
                                                // says connected_otherway.
                                                packJson.RemoveAll();
                                                packJson.Add("connected_otherway", true);
                                            }
                                            else
                                            {
                                                // Projection mode connects as WIFI_CAST but, like
                                                // screen sharing, with MaControlPort -1.
                                                DevicesModel devicesModel_1 = new DevicesModel//  DevicesModel初始化
                                                {
                                                    DevWifiInfoModel = new WifiInfoModel
                                                    {
                                                        IpAddress = remoteIpStr,
                                                        MaControlPort = -1, // 共屏模式无需设置控制端口
                                                        MaScreenPort = 12003, // 投屏端接收视频数据
                                                        MaReceiveDataPort = 12015, // && TCP
                                                        ApkControlPort = 12010, // 直播画质可控制码率(500kb~4Mb范围内)
                                                        ApkScreenPort = 12003, // 投屏端视频数据发送端口
                                                        ApkReceiveDataPort = 12028, // 跳转首页TCP端口
                                                        ApkAudioPort = 12012, // 音频视频数据发送端口
                                                        ApkPort = 12026, // 控制端口
                                                        ApkVersion = apkVersion,
                                                    },
                                                    DevConnectTypesEnum = DevicesConnectTypesEnum.WIFI_CAST,
                                                    DevSerial = deviceSerial,
                                                    DevIMEI = deviceIMEI
                                                };
                                                this.ConnectManagerWindow.WifiConnectManager.StartConnect(devicesModel_1);
                                            }
                                        }
                                        else
                                        {
                                            // Non-VIP users get only vip_state false, and no
                                            // connection is started.
                                            packJson.RemoveAll();
                                            packJson.Add("vip_state", false);
                                        }
                                        // After RemoveAll the key is gone, so the
                                        // connected_otherway and vip_state replies are always
                                        // sent. When a connection was started, the original JSON
                                        // is echoed only if it used projection_model rather than
                                        // projection.
                                        if (!packJson.ContainsKey("projection"))
                                        {
                                            Socket sendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                                            // The reply is addressed to the JSON ip_address on
                                            // port 12016, not to the datagram's sender.
                                            IPAddress broadcast = IPAddress.Parse(remoteClientIpAddress);
                                            IPEndPoint ep = new IPEndPoint(broadcast, 12016);
                                            byte[] sendbuf = Encoding.ASCII.GetBytes(packJson.ToString());
                                            sendSocket.SendTo(sendbuf, ep);
                                            sendSocket.Close();
                                            sendSocket = null;
                                        }
                                    }
                                    else
                                    {
                                        // The non-projection path proceeds only when the phone
                                        // names this PC: the device id must be non-empty and equal
                                        // the normalized pc_serial_number.
                                        string localSerial = AppCenterConstant.getDeviceId();
                                        if (localSerial != null && !"".Equals(localSerial) && pcSerialNumber.Equals(localSerial))
                                        {
                                            if (remoteClientIpAddress != null)
                                            {
                                                // Ordinary WiFi control, unlike the sharing modes,
                                                // uses control port 12001.
                                                DevicesModel devicesModel = new DevicesModel //  DevicesModel初始化
                                                {
                                                    DevWifiInfoModel = new WifiInfoModel
                                                    {
                                                        IpAddress = remoteIpStr,
                                                        MaControlPort = 12001, // 发送控制数据, TCP长连接
                                                        MaScreenPort = 12003, // 投屏端接收视频数据
                                                        MaReceiveDataPort = 12015, // && TCP
                                                        ApkControlPort = 12010, // 直播画质可控制码率(500kb~4Mb范围内)
                                                        ApkScreenPort = 12003, // 投屏端视频数据发送端口
                                                        ApkReceiveDataPort = 12028, // 跳转首页TCP端口
                                                        ApkAudioPort = 12012, // 音频视频数据发送端口
                                                        ApkPort = 12026, // 控制端口
                                                        ApkVersion = apkVersion,
                                                    },
                                                    DevConnectTypesEnum = DevicesConnectTypesEnum.WIFI,
                                                    DevSerial = deviceSerial,
                                                    DevIMEI = deviceIMEI
                                                };
                                                this.ConnectManagerWindow.WifiConnectManager.StartConnect(devicesModel);
                                            }
                                            else
                                            {
                                                Log.UserWarning("", this.GetType().Name, "", "Address[" + remoteClientIpAddress + "] has been created, discard it!");
                                                packJson.RemoveAll();
                                                packJson.Add("connecting", true);
                                                Socket sendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                                                IPAddress broadcast = IPAddress.Parse(remoteClientIpAddress);
                                                IPEndPoint ep = new IPEndPoint(broadcast, 12016);
                                                byte[] sendbuf = Encoding.ASCII.GetBytes(packJson.ToString());
                                                sendSocket.SendTo(sendbuf, ep);
                                                sendSocket.Close();
                                                sendSocket = null;
                                            }
                                        }
                                        else
                                        {
                                            Log.UserErr("", this.GetType().Name, "", "Wifi connect error, ready connection pcSerialNumber:" + pcSerialNumber + ", current pcSerialNumber:" + localSerial);
                                        }
                                    }
                                }
                                else
                                {
                                    Log.UserWarning("", this.GetType().Name, "", "Receive unknown msg: " + packJson.ToString());
                                }
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("", this.GetType().Name, "", "Backgroud Wifi connection: " + e.Message);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Any failure while handling one datagram lands here, and the loop
                        // continues with the next.
                        Log.UserErr("", this.GetType().Name, "", "Backgroud Wifi handle data:" + e.Message);
                    }
                }

            }
            catch (Exception e)
            {
                // Reached when creating or binding the socket fails, or when anything outside the
                // per-datagram try throws; the socket is closed and the method returns.
                CloseSock();
                Log.UserErr("", this.GetType().Name, "", "BackgroundRunnableListener bind [" + 12011 + "]: " + e.Message);
            }
            Log.UserWarning("", this.GetType().Name, "", "BackgroundRunnableListener exit.");

        }

        /// <summary>
        /// Returns null when no HdmiDeviceManager instance exists.
        /// </summary>
        public ICollection<HdmiDevice> GetHdmiDeviceList()
        {
            return HdmiDeviceManager.Instance?.GetDeviceList();
        }

        /// <summary>
        /// 检查客户端和服务端连接
        /// </summary>
        private bool CheckIpPortIsConnected(string ipAddress, int port)
        {
            try
            {
                // A blocking TCP connect: success means the peer accepts on this port, and a
                // refusal, timeout or bad address string is logged and returns false.
                IPAddress ip = IPAddress.Parse(ipAddress);
                IPEndPoint ep = new IPEndPoint(ip, port);
                // The probe socket is disposed as soon as the result is known, so no connection is
                // left open.
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Connect(ep);
                    return socket.Connected;
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", this.GetType().Name, ".CheckIpPortIsConnected", $"Can not connect this address [{ipAddress}:{port}]");
                Log.UserErr("", this.GetType().Name, ".CheckIpPortIsConnected", "Can not connect this address err is " + e.Message);
                return false;
            }
        }

    }

    /// <summary>
    /// Accepts TCP connections on port 12013 and holds only the most recent one. Nothing is read or
    /// written on it here, and Start blocks until Stop.
    /// </summary>
    class BackgroundTCPListiener
    {
        /// <summary>
        /// Set by Stop; both loops in Start test it, so closing the sockets afterwards ends them.
        /// </summary>
        private bool isExit = false;
        private Socket serverSocket;
        /// <summary>
        /// The one accepted connection; replaced and closed on every pass of the accept loop.
        /// </summary>
        private Socket socketChannelCur;

        /// <summary>
        /// The lock keeps the two close helpers from running at the same time as another Stop on
        /// this instance, which they would otherwise do when Start's error path also calls Stop.
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                Log.UserInfo("", this.GetType().Name, "", "BackgroundTCPListiener invok method Stop().");
                isExit = true;
                CloseConnectedSocket();
                CloseSocket();
            }
        }

        /// <summary>
        /// Same three-step teardown as CloseSock: each step is attempted even if the one before
        /// throws, and the field is cleared last.
        /// </summary>
        private void CloseConnectedSocket()
        {
            if (socketChannelCur != null)
            {
                Log.UserInfo("", this.GetType().Name, "", "BackgroundTCPListiener close socketChannelCur: " + socketChannelCur?.ToString());
                try
                {
                    socketChannelCur.Shutdown(SocketShutdown.Both);
                }
                catch (Exception e)
                {
                    Log.UserErr("", this.GetType().Name, "", "socketChannelCur shutdown socket:" + e.Message);
                }
                finally
                {
                    try
                    {
                        socketChannelCur.Close();
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", this.GetType().Name, "", "socketChannelCur close socket:" + e.Message);
                    }
                    finally
                    {
                        try
                        {
                            socketChannelCur.Dispose();
                        }
                        catch (Exception e)
                        {
                            Log.UserErr("", this.GetType().Name, "", "socketChannelCur dispose socket:" + e.Message);
                        }
                        finally
                        {
                            socketChannelCur = null;
                        }
                    }
                }
            }
        }

        private void CloseSocket()
        {
            if (serverSocket != null)
            {
                Log.UserInfo("", this.GetType().Name, "", "BackgroundTCPListiener close serverSocket: " + serverSocket?.ToString());
                try
                {
                    // Any Shutdown error on the listening socket is ignored, and Close still runs.
                    serverSocket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
                finally
                {
                    try
                    {
                        serverSocket.Close();
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", this.GetType().Name, "", "BackgroundTCPListiener close socket:" + e.Message);
                    }
                    finally
                    {
                        serverSocket = null;
                    }
                }
            }
        }

        /// <summary>
        /// The outer loop exists for rebinding, but any setup error calls Stop and breaks, so
        /// binding is in practice attempted once.
        /// </summary>
        public void Start()
        {

            while (!isExit)
            {
                try
                {
                    serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // A failed handle-flag call is logged, and the bind still goes ahead.
                    if (!ConnectAPI.set_handle_information(serverSocket.Handle, ConnectAPI.HANDLE_FLAG_INHERIT, 0))
                    {
                        Log.UserErr("", this.GetType().Name, "", "BackgroundTCPListiener set HANDLE_FLAG_INHERIT failed!");
                    }
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, 12013);
                    serverSocket.Bind(ep);
                    // Up to 100 pending connections can queue while the single current one is
                    // held.
                    serverSocket.Listen(100);

                    while (!isExit)
                    {
                        // The previous connection is closed before the next Accept, so at most one
                        // accepted socket is alive at a time.
                        CloseConnectedSocket();
                        try
                        {
                            Log.UserInfo("", this.GetType().Name, "", "BackgroundTCPListiener is accepting...");
                            // Stop closes serverSocket, which makes this blocking Accept throw;
                            // the empty catch swallows that, and the loop then sees isExit.
                            socketChannelCur = serverSocket.Accept();
                            Log.UserInfo("", this.GetType().Name, "", "New TCP connect coming: " + socketChannelCur?.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                catch (Exception e)
                {
                    // Covers socket creation, bind and listen failures, for example port 12013
                    // already in use.
                    Log.UserErr("", this.GetType().Name, "", "BackgroundTCPListiener bind [" + 12013 + "]: " + e.Message);
                    this.Stop();
                    break;
                }

            }

            Log.UserErr("", this.GetType().Name, "", "BackgroundTCPListiener exit.");
        }
    }
}
