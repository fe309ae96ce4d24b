/*
 * Keeps shared static state for stacking the transfer notices upward from the bottom edge of the
 * main window. GetTopFrom finds a free slot among the windows in NotifyDialogs, and GetTopFromTemp
 * does the same against temp_dialogs. InitWndPopEffect moves a window to its slot at the main
 * window's right edge. WindowClose and WndTimingClose close a notice by playing its HideWindow
 * storyboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using EvlaZo.Main.Tips;

namespace EvlaZo.Main.FileTransfer
{
    class WindowFileTransferMsgHelper
    {
        /// <summary>
        /// The property and the public field _notify_dialogs refer to the same list, so either one
        /// can be used to reach the open notices.
        /// </summary>
        public static List<FileTransferMsgNotify> NotifyDialogs
        {
            get { return _notify_dialogs; }
            set { _notify_dialogs = value; }
        }

        public static List<FileTransferMsgNotify> _notify_dialogs = new List<FileTransferMsgNotify>();
        public static List<FileTransferMsgNotify> temp_dialogs = new List<FileTransferMsgNotify>();


        public static void InitWndPopEffect(FileTransferMsgNotify wnd)
        {
            wnd.UpdateLayout();
            double top = wnd.TopFrom - wnd.ActualHeight;
            wnd.Top = top;

            double left = wnd.MainWnd.Left + wnd.MainWnd.Width;
            Double wnd_left = left - wnd.ActualWidth;
            if (wnd.MainWnd.IsShowRightBar)
            {
                wnd_left -= wnd.MainWnd._rightBarPanel.Width;
            }
            wnd.Left = wnd_left;
        }

        /// <summary>
        /// Starts at the main window's bottom edge and moves up one window height while another
        /// notice already holds that value. For example, with Top 100 and Height 600 it starts at
        /// 700; if 700 is taken and wnd.Height is 80, it tries 620. If the result reaches 0 or
        /// less, it falls back to 10 above the bottom edge, even if that slot is in use.
        /// </summary>
        public static double GetTopFrom(FileTransferMsgNotify wnd)
        {
            double topFrom = wnd.MainWnd.Top + wnd.MainWnd.Height;
            bool hasWnd = NotifyDialogs.Any((o) =>
            {
                return o.TopFrom == topFrom;
            });
            while (hasWnd)
            {
                topFrom -= wnd.Height;
                hasWnd = NotifyDialogs.Any((o) =>
                {
                    return o.TopFrom == topFrom;
                });
            }
            if (topFrom <= 0)
                topFrom = wnd.MainWnd.Top + wnd.MainWnd.Height - 10;
            return topFrom;
        }

        /// <summary>
        /// Waits on a pool thread, then closes through the dispatcher, because the window may only
        /// be touched on its UI thread.
        /// </summary>
        public static void WndTimingClose(FileTransferMsgNotify wnd, int seconds)
        {
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
                wnd.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    WindowClose(wnd);
                }));
            });

        }

        public static void WindowClose(FileTransferMsgNotify wnd)
        {
            // If the window has no HideWindow resource, the indexer returns null and the window is
            // not closed here. Each call adds another Completed handler to the same storyboard.
            Storyboard HideStoryboard = (Storyboard)wnd.Resources["HideWindow"];
            if (HideStoryboard != null)
            {
                HideStoryboard.Completed += new EventHandler((object a, EventArgs b) =>
                {

                    wnd.Close();

                });
                HideStoryboard.Begin(wnd);
            }
        }

        /// <summary>
        /// Same slot search as GetTopFrom, but checked against temp_dialogs, which moveDialog
        /// fills.
        /// </summary>
        public static double GetTopFromTemp(FileTransferMsgNotify wnd)
        {
            double topFrom = wnd.MainWnd.Top + wnd.MainWnd.Height;
            bool hasWnd = temp_dialogs.Any((o) =>
            {
                return o.TopFrom == topFrom;
            });
            while (hasWnd)
            {
                topFrom -= wnd.Height;
                hasWnd = temp_dialogs.Any((o) =>
                {
                    return o.TopFrom == topFrom;
                });
            }
            if (topFrom <= 0)
                topFrom = wnd.MainWnd.Top + wnd.MainWnd.Height - 10;
            return topFrom;
        }

    }
}
