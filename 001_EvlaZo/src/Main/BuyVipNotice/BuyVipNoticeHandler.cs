using System;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Main.BuyVipNotice;

namespace EvlaZo.Control.Main.BuyVipNotice
{
    /// <summary>
    /// Membership purchase notice: fetches the notice page from the server at start, and while
    /// the user is not a member pops it over the controlled phone window once the screen has been
    /// left alone for a while. The server sets the rule with the account answer ("bvt").
    /// </summary>
    public class BuyVipNoticeHandler
    {
        /// <summary>-1: never pop; 1: pop once; 2 (default): pop each time the wait runs out.</summary>
        public int PopupRule { get; set; } = 2;

        /// <summary>Set once the notice was shown; under rule 1 no further notice pops.</summary>
        public bool FinishedPopUpWnd { get; set; } = false;

        /// <summary>Milliseconds without screen operation before the notice pops.</summary>
        public int NoScreenOperaInterval { get; set; } = 10 * 60 * 1000;

        public string NoticeUrl { get; private set; }
        public string NoticeTitle { get; private set; }

        private Timer popTimer;
        private readonly object timerLock = new object();

        public void CheckPopBuyVipMessages()
        {
            Thread th = new Thread(() =>
            {
                if (PopBuyVipRequestServer())
                {
                    NoScreenOperaTimerHandler();
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Asks the server for the notice; an answer {"status":"0","result":{"url":..,"title":..}}
        /// keeps it. An empty or malformed answer leaves no notice.
        /// </summary>
        public bool PopBuyVipRequestServer()
        {
            string param = "{\"deviceId\":\"" + AppCenterConstant.getDeviceId() + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"language\":\"" + LanguageUtil.getCurrentLanguage() + "\", \"productId\":\"" + AppCenterConstant.getProductId().ToString() + "\"}";
            string reslutStr = HttpHelper.HttpPost(AppCenterConstant.tgPopBuyVipMsg, param, Constants.TG_HTTP_GET_TIMEOUT);
            if (StringHelper.IsNullOrEmpty(reslutStr) || "null".Equals(reslutStr))
            {
                Log.SystemWarning("", GetType().Name, "", "BuyVipNotice - request failed.");
                return false;
            }
            try
            {
                JObject json = JsonConvert.DeserializeObject(reslutStr) as JObject;
                if (json == null || !json.ContainsKey("status") || !json.GetValue("status").ToString().Equals("0"))
                {
                    return false;
                }
                JObject result = json["result"] as JObject;
                string url = result?.GetValue("url")?.ToString();
                if (StringHelper.IsNullOrEmpty(url))
                {
                    return false;
                }
                NoticeUrl = url;
                NoticeTitle = result.GetValue("title")?.ToString() ?? "";
                return true;
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, "", "BuyVipNotice - Exception. " + e.ToString());
                return false;
            }
        }

        /// <summary>A notice may pop: the rule allows it, there is a page, and the user is not a member.</summary>
        public bool CanPopUp()
        {
            if (PopupRule == -1 || (PopupRule == 1 && FinishedPopUpWnd) || StringHelper.IsNullOrEmpty(NoticeUrl))
            {
                return false;
            }
            return !TGWebUserHandler.Instance.isVip();
        }

        /// <summary>
        /// Starts the wait again (on start, on screen operation and when the membership state
        /// changes); the notice pops when it runs out.
        /// </summary>
        public void NoScreenOperaTimerHandler()
        {
            lock (timerLock)
            {
                popTimer?.Dispose();
                popTimer = null;
                if (CanPopUp())
                {
                    popTimer = new Timer(state => ShowNotice(), null, NoScreenOperaInterval, Timeout.Infinite);
                }
            }
        }

        private void ShowNotice()
        {
            DevicesMainWindow wnd = ConnectManagerWindow.HANDLE_MAIN_DEV_WINDOWS;
            if (wnd == null || !CanPopUp())
            {
                return;
            }
            FinishedPopUpWnd = true;
            wnd.Dispatcher.Invoke(() =>
            {
                new BuyVipNoticeWnd(wnd).ShowWnd(NoticeUrl, NoticeTitle);
            });
        }
    }
}
