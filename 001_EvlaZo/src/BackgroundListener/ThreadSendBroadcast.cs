/*
 * Sends a fixed UDP text to port 12025 on the broadcast address of each active network interface,
 * repeating every three seconds on a background thread. Start runs Run on that thread. On each
 * round, Run asks GetAllBroadcastAddress for the current addresses, and that method derives each
 * one with GetBroadcastAddress. ExitThread stops the loop by setting Exit and interrupting the
 * thread's sleep.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EvlaZo.BackgroundListener {
    /// <summary>
    /// 定时发送UDP广播的线程类
    /// </summary>
    class ThreadSendBroadcast {
        private Thread thread = null;
        /// <summary>
        /// Run checks this at the top of each round, and the loop ends once it is true.
        /// </summary>
        private bool exit = false;
        /// <summary>
        /// Pause between rounds, in milliseconds.
        /// </summary>
        private const int TIME_INTERVAL = 3000;

        public void Start() {
            // A thread object is created only if none exists. IsBackground lets the process end
            // without waiting for this thread.
            if (thread == null) {
                thread = new Thread(new ThreadStart(Run));
            }
            thread.IsBackground=true;
            thread.Start();
        }

        public bool Exit {
            get { return exit; }
            set {
                this.exit = value;
            }
        }


        public void Run() {
            // Addresses are gathered again every round, so interfaces that come up or go down are
            // picked up without a restart.
            while (Exit == false) {
                try {
                    List<IPAddress> listAdd = this.GetAllBroadcastAddress();
                    // GetAllBroadcastAddress returns null when it found no address.
                    if (listAdd != null) {
                        foreach (IPAddress item in listAdd) {
                            try {
                                // Port 0 lets the system choose the local port. A new client is
                                // opened and closed for each address.
                                UdpClient udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                                // Without EnableBroadcast the socket refuses to send to a
                                // broadcast address.
                                udpClient.EnableBroadcast = true;
                                IPEndPoint iPEndPoint = new IPEndPoint(item, 12025);
                                byte[] bArr = Encoding.Default.GetBytes("Hello from UDP broadcast");
                                udpClient.Send(bArr, bArr.Length, iPEndPoint);
                                udpClient.Close();
                            } catch (Exception ex) {
                                // A failure on one address is logged, and the loop goes on to the
                                // next address.
                                System.Console.WriteLine("send broadcast: " + item.ToString());
                                Log.UserInfo("", GetType().Name, "", "thread of send broadcast: " + ex.Message);
                            }
                        }
                    }
                } catch (Exception) {
                    // Any other exception ends the thread.
                    break;
                }
                try {
                    // ExitThread's Interrupt raises ThreadInterruptedException here, and the catch
                    // turns it into a break, so the thread stops without waiting out the interval.
                    Thread.Sleep(TIME_INTERVAL);
                } catch (Exception) {
                    break;
                }
            }
            Log.UserInfo("", GetType().Name, "", "thread of send broadcast exit.");
        }

        /**
         * 获取本机网卡上的广播地址，返回一个列表
         */
        public List<IPAddress> GetAllBroadcastAddress() {
            // Stays null until the first address is added, so having no usable address yields null
            // rather than an empty list.
            List<IPAddress> listAddr = null;
            try {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface networkInterface in networkInterfaces) {
                    // Loopback interfaces and interfaces that are not up are skipped.
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback) {
                        continue;
                    }
                    if (networkInterface.OperationalStatus != OperationalStatus.Up) {
                        continue;
                    }
                    UnicastIPAddressInformationCollection anyCastInfo = networkInterface.GetIPProperties().UnicastAddresses;
                    foreach (UnicastIPAddressInformation item in anyCastInfo) {
                        try {
                            // An address whose byte length differs from its mask's makes
                            // GetBroadcastAddress throw, and the empty catch skips that address.
                            // This is the case for an IPv6 address beside a 4-byte IPv4Mask.
                            // Duplicate broadcast addresses from different interfaces are all
                            // kept, and each is sent to.
                            IPAddress broadCastAddress = this.GetBroadcastAddress(item.Address, item.IPv4Mask);
                            if (listAddr == null) {
                                listAddr = new List<IPAddress>();
                            }
                            listAddr.Add(broadCastAddress);
                        } catch (Exception) {
                        }
                    }
                }
            } catch (Exception ex) {
                Log.UserErr("", GetType().Name, "", "Exception when get all broadcast address: " + ex.Message);
            }
            return listAddr;
        }

        public IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnetMask) {
            byte[] addressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            if (addressBytes.Length != subnetMaskBytes.Length)
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            byte[] broadcastAddress = new byte[addressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++) {
                broadcastAddress[i] = (byte)(addressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// 退出线程
        /// </summary>
        public void ExitThread() {
            try {
                // Exit is set before the interrupt, so the loop sees it whether it is woken from
                // Sleep or finishing a round.
                Exit = true;
                if (thread != null) {
                    thread.Interrupt();
                    thread = null;
                }
            } catch (Exception) {
            }
        }
    }
}
