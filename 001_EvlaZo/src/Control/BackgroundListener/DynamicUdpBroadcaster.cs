/*
 * Periodically sends a fixed byte message as a UDP broadcast from every IPv4 address that is up
 * and not loopback. For each local address it keeps a channel: a UdpClient bound to that address
 * and the broadcast endpoint of its subnet. One timer sends on every channel, starting at once. A
 * second timer rescans the interfaces and adds or removes channels as addresses appear or vanish.
 * _lock guards the channel map between these timer threads. Pause and Resume only change the
 * timers. Dispose closes all sockets, and after it the object cannot start again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace EvlaZo.Control.BackgroundListener
{
    public class DynamicUdpBroadcaster
    {
        private Timer _broadcastTimer;
        private Timer _refreshTimer;
        private readonly int _broadcastPort;
        /// <summary>
        /// The array is kept by reference and read at each send, so later changes by the caller
        /// show up in the next broadcasts.
        /// </summary>
        private readonly byte[] _message;
        /// <summary>
        /// Kept in milliseconds so that Resume can pass them to Timer.Change.
        /// </summary>
        private int _broadcastIntervalMs;
        private int _refreshIntervalMs;
        private readonly object _lock = new object();
        /// <summary>
        /// Keyed by local address. DoUpdate changes it under _lock, and the send callback copies it
        /// under the same lock.
        /// </summary>
        private readonly Dictionary<IPAddress, BroadcastChannel> _activeChannels
            = new Dictionary<IPAddress, BroadcastChannel>();
        /// <summary>
        /// Timer callbacks check this flag, because they may still fire after Dispose.
        /// </summary>
        private volatile bool _disposed = false;
        private volatile bool _isRunning = false;

        public DynamicUdpBroadcaster(int broadcastPort, byte[] message)
        {
            _broadcastPort = broadcastPort;
            _message = message;
        }

        public void Start(TimeSpan broadcastInterval, TimeSpan refreshInterval)
        {
            // After Stop, _isRunning is false, so Start may run again, but never after Dispose.
            if (_disposed || _isRunning) return;

            _broadcastIntervalMs = (int)broadcastInterval.TotalMilliseconds;
            _refreshIntervalMs = (int)refreshInterval.TotalMilliseconds;
            // The first scan runs synchronously, so channels exist for the first send, which is
            // due at once.
            RefreshNetworkInterfaces();

            // A zero broadcastInterval would make this timer fire only once, because a period of
            // zero turns off repeats.
            _broadcastTimer = new Timer(
                SendBroadcastCallback, null,
                TimeSpan.Zero,
                broadcastInterval);

            // The first rescan comes one interval later, since a scan was just done.
            _refreshTimer = new Timer(
                RefreshNetworkCallback, null,
                refreshInterval,
                refreshInterval);

            _isRunning = true;
        }

        public void Pause()
        {
            if (_disposed) return;
            // -1 is Timeout.Infinite, so both timers halt without being disposed. _isRunning stays
            // true, so only Resume restarts them.
            _broadcastTimer?.Change(-1, -1);
            _refreshTimer?.Change(-1, -1);
        }

        public void Resume()
        {
            if (_disposed) return;
            // Due time 0 gives an immediate rescan and send. Before Start both timers are null and
            // nothing happens.
            _refreshTimer?.Change(0, _refreshIntervalMs);
            _broadcastTimer?.Change(0, _broadcastIntervalMs);
        }

        // 定时刷新回调
        private void RefreshNetworkCallback(object state)
        {
            if (_disposed) return;
            RefreshNetworkInterfaces();
        }

        // 扫描并更新网络接口
        private void RefreshNetworkInterfaces()
        {
            // Compares cheaply first, counts and then keys. Example: with channels {A, B} and a
            // scan of {A, C}, the counts match but C is new, so DoUpdate removes B and adds C. A
            // changed mask on an address already present causes no update. An address that failed
            // to get a channel stays missing, so each refresh tries it again.
            var newActiveIps = GetActiveIPv4Addresses();
            if (newActiveIps.Count != _activeChannels.Count)
            {
                DoUpdate(newActiveIps);
                return;
            }

            bool update = false;

            foreach (var ip in newActiveIps.Keys)
            {
                if (!_activeChannels.ContainsKey(ip))
                {
                    update = true;
                    break;
                }
            }
            
            if(!update)
                return;
            
            DoUpdate(newActiveIps);
        }

        private void DoUpdate(Dictionary<IPAddress, IPAddress> currentActiveIps)
        {
            // The changes are collected first, because a Dictionary cannot be changed while it is
            // being enumerated.
            var toRemove = new List<IPAddress>();
            var toAdd = new List<IPAddress>();

            lock (_lock)
            {
                // 1. 识别需要移除的接口（不再活跃）
                foreach (var existingIp in _activeChannels.Keys)
                {
                    if (!currentActiveIps.ContainsKey(existingIp))
                        toRemove.Add(existingIp);
                }

                // 2. 识别需要添加的新接口
                foreach (var kvp in currentActiveIps)
                {
                    if (!_activeChannels.ContainsKey(kvp.Key))
                        toAdd.Add(kvp.Key);
                }

                // 无变化直接返回
                if (toRemove.Count == 0 && toAdd.Count == 0)
                    return;

                // 3. 移除失效接口
                foreach (var ip in toRemove)
                {
                    // A send already working from a copied snapshot may hit this disposed client.
                    // The send callback ignores ObjectDisposedException.
                    var channel = _activeChannels[ip];
                    channel.Client?.Dispose();
                    _activeChannels.Remove(ip);
                    Log.SystemNotice("", GetType().Name, "", $"🗑️ Removed broadcast channel for {ip}");
                }

                // 4. 添加新接口
                foreach (var ip in toAdd)
                {
                    var mask = currentActiveIps[ip];
                    var broadcastAddr = CalculateBroadcastAddress(ip, mask);

                    // No channel is made for this address, so the next refresh tries it again.
                    if (broadcastAddr == null)
                    {
                        continue;
                    }

                    try
                    {
                        var udpClient = new UdpClient();
                        udpClient.EnableBroadcast = true;
                        // Port 0 lets the OS pick a port. Binding to the local address makes it
                        // the source of every send on this channel.
                        udpClient.Client.Bind(new IPEndPoint(ip, 0));

                        // Added only after the bind succeeds. A failure is logged, and the address
                        // is tried again at a later refresh.
                        _activeChannels[ip] = new BroadcastChannel
                        {
                            Client = udpClient,
                            BroadcastEndPoint = new IPEndPoint(broadcastAddr, _broadcastPort)
                        };
                        Log.SystemNotice("", GetType().Name, "", $"🆕 Added broadcast channel: {ip} → {broadcastAddr}:{_broadcastPort}");
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr("", GetType().Name, "", $"❌ Failed to create channel for {ip}: {ex.Message}");
                    }
                }
            }
        }

        private Dictionary<IPAddress, IPAddress> GetActiveIPv4Addresses()
        {
            var ipMap = new Dictionary<IPAddress, IPAddress>();
            try
            {
                var activeInterfaces = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up);

                foreach (var nic in activeInterfaces)
                {
                    try
                    {
                        var ipProps = nic.GetIPProperties();
                        foreach (var ipInfo in ipProps.UnicastAddresses)
                        {
                            if (ipInfo.Address.AddressFamily == AddressFamily.InterNetwork &&
                                !IPAddress.IsLoopback(ipInfo.Address))
                            {
                                // The indexer overwrites, so an address that appears on two
                                // interfaces keeps the last mask. A mask that makes the broadcast
                                // calculation throw leads to a skipped address.
                                ipMap[ipInfo.Address] = ipInfo.IPv4Mask;
                            }
                        }
                    }
                    catch
                    {
                        // 忽略单个接口的错误
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed scan returns an empty map, which makes the next update remove every
                // channel.
                Log.SystemErr("", GetType().Name, "", $"Error scanning network interfaces: {ex}");
            }
            return ipMap;
        }

        private void SendBroadcastCallback(object state)
        {
            if (_disposed) return;

            BroadcastChannel[] broadcastChannels;
            lock (_lock)
            {
                // Sends work on a copy, so network I/O runs outside the lock and DoUpdate can
                // change the map meanwhile.
                broadcastChannels = _activeChannels.Values.ToArray();
            }

            foreach (var channel in broadcastChannels)
            {
                try
                {
                    // One datagram per channel on each tick. An error on one channel is logged and
                    // does not stop the others.
                    channel.Client.Send(_message, _message.Length, channel.BroadcastEndPoint);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException ex)
                {
                    Log.SystemErr("", GetType().Name, "", "Socket error during send: " + ex.Message);
                }
                catch (Exception ex) // 捕获其他异常但不中断广播
                {
                    Log.SystemErr("", GetType().Name, "", "Unexpected send error: " + ex.Message);
                }
            }
        }

        private static IPAddress CalculateBroadcastAddress(IPAddress ip, IPAddress mask)
        {
            try
            {
                byte[] ipBytes = ip.GetAddressBytes();
                byte[] maskBytes = mask.GetAddressBytes();
                byte[] result = new byte[4];

                for (int i = 0; i < 4; i++)
                {
                    // ~ turns the byte into an int, and the cast keeps only the low 8 bits.
                    result[i] = (byte)(ipBytes[i] | (~maskBytes[i]));
                }
                return new IPAddress(result);
            }
            catch
            {
                // Any failure, such as a null mask or one that is not 4 bytes, returns null, and
                // the caller skips that address.
                return null;
            }
        }

        public void Stop()
        {
            // Channels stay open after Stop and are reused by a later Start. A callback already
            // running may still finish.
            _broadcastTimer?.Dispose();
            _refreshTimer?.Dispose();
            _broadcastTimer = null;
            _refreshTimer = null;
            _isRunning = false;
        }

        public void Dispose()
        {
            if (_disposed) return;
            // Set before Stop, so timer callbacks that fire late return at once.
            _disposed = true;

            Stop();

            lock (_lock)
            {
                // Done under the lock, so a concurrent DoUpdate cannot add a channel in the
                // middle.
                foreach (var channel in _activeChannels.Values)
                {
                    channel.Client?.Dispose();
                }

                _activeChannels.Clear();
            }
        }

        /// <summary>
        /// Pairs the socket bound to one local address with the broadcast endpoint it sends to.
        /// </summary>
        private class BroadcastChannel
        {
            public UdpClient Client = null;
            public IPEndPoint BroadcastEndPoint = null;
        }
    }
}
