/*
 * Pairs a problem code with the page that resolves it, optionally narrowed by pid and vid. The
 * parameterless and two-argument constructors leave pid and vid as "*". Only the four-argument
 * constructor or the setters replace them.
 */
using System;

namespace EvlaZo.Http.Client
{
    /*问题解决链接类*/
    class ProblemUrl
    {
        public String code = null;
        public String url = null;
        public string pid = "*";
        public string vid = "*";

        public ProblemUrl()
        {
        }

        public ProblemUrl(String code, String url)
        {
            this.code = code;
            this.url = url;
            this.pid = "*";
            this.vid = "*";
        }

        /// <summary>
        /// pid and vid are stored exactly as passed, so a null argument replaces the "*" default
        /// with null.
        /// </summary>
        public ProblemUrl(String code, String url, string pid, string vid)
        {
            this.code = code;
            this.url = url;
            this.pid = pid;
            this.vid = vid;
        }

        public String getCode()
        {
            return code;
        }

        public void setCode(String code)
        {
            this.code = code;
        }

        public String getUrl()
        {
            return url;
        }

        public void setUrl(String url)
        {
            this.url = url;
        }

        public string getPid()
        {
            return pid;
        }

        public void setPid(string pid)
        {
            this.pid = pid;
        }

        public string getVid()
        {
            return vid;
        }

        public void setVid(string vid)
        {
            this.vid = vid;
        }

    }
}
