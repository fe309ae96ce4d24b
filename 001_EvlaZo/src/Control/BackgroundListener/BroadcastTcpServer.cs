/*
 * Runs a TCP server on every local address at a given port, 12030 by default, and allows at most
 * one connection per remote IP address. Start opens the listener and a background accept thread.
 * Each accepted client gets its own background thread, which reads chunks and raises
 * MessageReceived with a copy of each chunk and the sender's endpoint. The volatile _isRunning
 * flag and the _clients map, keyed by address, are shared by all these threads. Stop clears the
 * flag first, so the exceptions caused by closing sockets are treated as shutdown.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace EvlaZo.Control.BackgroundListener
{
    internal class BroadcastTcpServer
    {
        /// <summary>
        /// Raised on the client's own reading thread, once for each successful Read. Chunks follow
        /// TCP reads, not message edges, so a handler may get part of a message or several messages
        /// joined.
        /// </summary>
        public event Action<byte[], IPEndPoint> MessageReceived;

        private TcpListener _listener;
        private Thread _acceptThread;
        private volatile bool _isRunning;
        private readonly int _port;
        /// <summary>
        /// The key is the remote IP without its port. That key is what enforces one connection per
        /// address, and it is the string DisconnectClient expects.
        /// </summary>
        private readonly ConcurrentDictionary<string, TcpClient> _clients = new ConcurrentDictionary<string, TcpClient>();

        public BroadcastTcpServer(int port = 12030) => _port = port;

        public void Start()
        {
            // A repeat Start while running does nothing.
            if (_isRunning) return;

            try
            {
                _listener = new TcpListener(IPAddress.Any, _port);
                _listener.Start();
                // Set before the thread starts, so the loop condition in AcceptLoop holds on its
                // first check.
                _isRunning = true;
                _acceptThread = new Thread(AcceptLoop) {
                    IsBackground = true,
                    Name = "TcpServer_AcceptThread"
                };
                _acceptThread.Start();
                Log.SystemInfo("", GetType().Name, "", $"TCP server started on port {_port}");
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "", $"Failed to start TCP server on port {_port}: {ex}");
                Dispose();
            }
        }

        private void AcceptLoop()
        {
            while (_isRunning)
            {
                try
                {
                    // Blocks until a client connects. Stop's call to _listener.Stop makes this
                    // throw a SocketException, which the filtered catch below treats as the end of
                    // the loop.
                    var client = _listener.AcceptTcpClient();
                    // A connection accepted while Stop runs is closed instead of being registered.
                    if (!_isRunning)
                    {
                        client.Close();
                        return;
                    }

                    var remoteEp = (IPEndPoint)client.Client.RemoteEndPoint;
                    string clientKey = remoteEp.Address.ToString();

                    // 每个IP仅允许一个连接
                    if (_clients.ContainsKey(clientKey))
                    {
                        // Only this thread adds entries, so no other add can slip in between the
                        // check and the insert. Any later connection from the same address is
                        // closed, and the first one stays.
                        client.Close();
                        continue;
                    }

                    _clients[clientKey] = client;
                    
                    // One thread per client. The lambda captures this client and its endpoint.
                    var clientThread = new Thread(() => HandleClient(client, remoteEp)) {
                        IsBackground = true,
                        Name = $"TcpClient_{remoteEp}"
                    };
                    clientThread.Start();
                }
                catch (SocketException) when (!_isRunning)
                {
                    // After Stop has cleared the flag, the exception thrown by the stopped
                    // listener is the normal way out.
                    return;
                }
                catch (Exception ex)
                {
                    // While running, an accept error is logged and the loop keeps accepting.
                    if (_isRunning)
                    {
                        Log.SystemErr("", GetType().Name, "", "Accept error: " + ex.Message);
                    }
                }
            }
        }

        private void HandleClient(TcpClient client, IPEndPoint remoteEp)
        {
            // Same key as in AcceptLoop, so the finally block removes this client's entry.
            var clientId = remoteEp.Address.ToString();
            NetworkStream stream = null;

            try
            {
                stream = client.GetStream();
                // The buffer is reused for every read, which is why each chunk is copied before it
                // goes to handlers.
                byte[] buffer = new byte[8192];

                while (_isRunning && client.Connected)
                {
                    // Read blocks. It returns 0 when the peer closes, which ends the loop. Closing
                    // the client from another thread makes Read throw instead.
                    int bytesRead = stream.Read(buffer, 0, buffer.Length);
                    if (bytesRead <= 0)
                        break;

                    byte[] receivedData = new byte[bytesRead];
                    Array.Copy(buffer, 0, receivedData, 0, bytesRead);
                    
                    // Handlers run synchronously on this thread. A slow handler delays further
                    // reads, and a handler that throws ends this connection through the catch.
                    MessageReceived?.Invoke(receivedData, remoteEp);
                }
            }
            catch (Exception ex)
            {
                // After Stop, errors from closed sockets are expected, so they are not logged.
                if (_isRunning)
                {
                    Log.SystemErr("", GetType().Name, "", $"Client {remoteEp} error: {ex.Message}");
                }
            }
            finally
            {
                // Removing the entry frees the address for a new connection. TryRemove also
                // accepts a key that DisconnectClient already removed.
                _clients.TryRemove(clientId, out _);
                stream?.Dispose();
                client?.Close();
                client?.Dispose();
            }
        }

        public bool DisconnectClient(string addr)
        {
            // Returns true only when the exact address string was registered and closing did not
            // throw. Closing makes the client's Read fail, so its thread exits.
            if (_clients.TryRemove(addr, out var client))
            {
                try
                {
                    client.Close();
                    client.Dispose();
                    Log.SystemInfo("", GetType().Name, "", $"Disconnected client: {addr}");
                    return true;
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", GetType().Name, "", $"Error disconnecting {addr}: {ex.Message}");
                }
            }
            return false;
        }
        
        public void DisconnectAllClient()
        {
            // ConcurrentDictionary allows enumeration while client threads remove their own
            // entries.
            foreach (var client in _clients.Values)
            {
                try
                {
                    client.Close();
                    client.Dispose();
                    Log.SystemInfo("", GetType().Name, "", $"Disconnected client: {client}");
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", GetType().Name, "", $"Error disconnecting {client}: {ex.Message}");
                }
            }

            _clients?.Clear();
        }

        public void Stop()
        {
            if (!_isRunning) return;
            
            // Cleared before the listener is stopped, so the accept and client threads treat the
            // exceptions that follow as shutdown.
            _isRunning = false;
            _listener?.Stop();
            // Waits at most one second for the accept thread.
            _acceptThread?.Join(1000);

            // Closing each client breaks its blocked Read, and its thread exits without logging
            // because the flag is already false.
            foreach (var client in _clients.Values)
            {
                try
                {
                    client.Close();
                    client.Dispose();
                }
                catch { }
            }

            _clients.Clear();
            // Start creates a new listener, so the server can be started again.
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
