/*
 * Holds the description of one downloadable pack: its address, an online flag, a time string, a
 * version string and an md5 string. The fields are public, so callers may use them directly or
 * through the get/set pairs, which read and write the same fields with no checks.
 */
using System;

namespace EvlaZo.Http.Client
{
    class ConnGuidePackInfo
    {
        public String url = null;
        public bool online = false;
        public String time = null;
        public String md5 = null;
        public String version = null;

        /// <summary>
        /// md5 is not a parameter here, so it stays null until setMd5 is called or the field is
        /// assigned. The other four values are stored as given, nulls included.
        /// </summary>
        public ConnGuidePackInfo(String url, bool online, String time, String version)
        {
            this.url = url;
            this.online = online;
            this.time = time;
            this.version = version;
        }

        public String getVersion()
        {
            return version;
        }

        public void setVersion(String version)
        {
            this.version = version;
        }

        public String getUrl()
        {
            return url;
        }

        public void setUrl(String url)
        {
            this.url = url;
        }

        public bool isOnline()
        {
            return online;
        }

        public void setOnline(bool online)
        {
            this.online = online;
        }

        public String getTime()
        {
            return time;
        }

        public void setTime(String time)
        {
            this.time = time;
        }

        public String getMd5()
        {
            return md5;
        }

        public void setMd5(String md5)
        {
            this.md5 = md5;
        }

        public ConnGuidePackInfo()
        {
        }
    }
}
