/*
 * Carries a proxy host and port as a plain pair. A default instance has a null host and port 0,
 * and the constructor and setters store values without validating them.
 */
using System;

namespace EvlaZo.Http.Client
{
    public class ProxySettings
    {
        public String proxyIP = null;
        public int proxyPort = 0;

        public ProxySettings()
        {
        }

        public ProxySettings(String proxyIP, int proxyPort)
        {
            this.proxyIP = proxyIP;
            this.proxyPort = proxyPort;
        }

        public String getProxyIP()
        {
            return proxyIP;
        }

        public void setProxyIP(String proxyIP)
        {
            this.proxyIP = proxyIP;
        }

        public int getProxyPort()
        {
            return proxyPort;
        }

        public void setProxyPort(int proxyPort)
        {
            this.proxyPort = proxyPort;
        }

    }
}
