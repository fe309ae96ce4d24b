using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using EvlaZo.Common;
using EvlaZo.Main.Help;

namespace EvlaZo.InitEnviroment
{
    /// <summary>
    /// The environment start of the program: the help pages are unpacked and then kept up to date
    /// in the background; outside programs (the updater) are run through it.
    /// </summary>
    public class Initialization
    {
        private readonly ConnectManagerWindow connectWnd;
        private Thread updateHtmlThread;
        private volatile int versionState = 0;

        public Initialization(ConnectManagerWindow connectWnd)
        {
            this.connectWnd = connectWnd;
        }

        public void StartInit()
        {
            UpdateConnGuidePack.UnzipHelpPackage(false);
            RunThreadOfUpdateCuideHtml();
        }

        /// <summary>
        /// Asks the server for newer help pages once, on a background thread.
        /// </summary>
        public void RunThreadOfUpdateCuideHtml()
        {
            if (updateHtmlThread != null && updateHtmlThread.IsAlive) return;
            updateHtmlThread = new Thread(() =>
            {
                try
                {
                    string proxyIP = "";
                    int proxyPort = 0;
                    if (IEProxyConfigue.isOpenProxy())
                    {
                        string[] hostAndPort = (IEProxyConfigue.getProxyHostAndPort() ?? "").Split(':');
                        if (hostAndPort.Length == 2 && int.TryParse(hostAndPort[1], out proxyPort)) proxyIP = hostAndPort[0];
                    }
                    UpdateConnGuidePack.Update(Constants.PRODUCT_ID.ToString(), LanguageUtil.getCurrentLanguage(), DevicesMainWindow.getTGVersion(), proxyIP, proxyPort);
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "Update help pages failed. " + e.Message);
                }
            });
            updateHtmlThread.IsBackground = true;
            updateHtmlThread.Start();
        }

        /// <summary>
        /// The exit code of the last outside program run through ProcessInfoReturnValue (the
        /// updater: 1 updated, 9 nothing to update).
        /// </summary>
        public int GetVersionState()
        {
            return versionState;
        }

        /// <summary>
        /// Runs a command line (the program, quoted, then its arguments), waits for it and returns
        /// its exit code; -1 when it could not run.
        /// </summary>
        public int ProcessInfoReturnValue(string commandLine)
        {
            try
            {
                string file = commandLine.Trim(), args = "";
                if (file.StartsWith("\""))
                {
                    int end = file.IndexOf('"', 1);
                    args = file.Substring(end + 1).Trim();
                    file = file.Substring(1, end - 1);
                }
                else if (file.Contains(" "))
                {
                    args = file.Substring(file.IndexOf(' ') + 1);
                    file = file.Substring(0, file.IndexOf(' '));
                }
                using (Process process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, CreateNoWindow = true }))
                {
                    process.WaitForExit();
                    versionState = process.ExitCode;
                    return process.ExitCode;
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Run [" + commandLine + "] failed. " + e.Message);
                return -1;
            }
        }

        public void ClearResource()
        {
            updateHtmlThread = null;
        }

        /// <summary>
        /// The IPv4 addresses of this computer's working network adapters, loopback left out.
        /// </summary>
        public static List<string> GetAllIpAddress()
        {
            List<string> ips = new List<string>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus != OperationalStatus.Up || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork && !ips.Contains(address.Address.ToString()))
                    {
                        ips.Add(address.Address.ToString());
                    }
                }
            }
            return ips;
        }
    }
}
