using System;
using Newtonsoft.Json.Linq;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.Control.Main.BuyVipNotice
{
    /// <summary>
    /// Script object of the membership notice page (registered as "CefSharpRequest"). The page
    /// calls callBack("tag#payload"); the answer is "1" when the request was handled, "0" when
    /// it failed and "-1" for a request that is not understood.
    /// </summary>
    public class BuyVipNoticeCallBackHandler
    {
        /// <summary>The page asks to pay: payload {"url": "..."} is opened in the default browser.</summary>
        public const string REQUEST_PAGEMENT = "returnOrderInfo";

        private DevicesMainWindow mainWnd;

        public BuyVipNoticeCallBackHandler(DevicesMainWindow mainWnd)
        {
            this.mainWnd = mainWnd;
        }

        public string callBack(string request)
        {
            Log.UserDebug("", GetType().Name, null, "BuyVipNotice - request." + request);
            int index = StringHelper.IsNullOrEmpty(request) ? -1 : request.IndexOf("#");
            if (index < 0)
            {
                Log.UserErr("", GetType().Name, null, "Wrong data format!");
                return "-1";
            }
            string tag = request.Substring(0, index);
            string payload = request.Substring(index + 1);
            switch (tag)
            {
                case REQUEST_PAGEMENT:
                    return goPayPage(payload) ? "1" : "0";
                default:
                    return "-1";
            }
        }

        private bool goPayPage(string payload)
        {
            try
            {
                JObject result = JObject.Parse(payload);
                string url = result.GetValue("url")?.ToString();
                if (StringHelper.IsNullOrEmpty(url) || "null".Equals(url))
                {
                    return false;
                }
                CommonHelper.OpenDefaultBrowser(url);
                return true;
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, null, "BuyVipNotice - the pay url is not valid. " + e.Message);
                return false;
            }
        }
    }
}
