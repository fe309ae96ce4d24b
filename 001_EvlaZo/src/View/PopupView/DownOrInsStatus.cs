/*
 * Lists statuses for a download-and-install popup, with fail, success and timeout outcomes for
 * each phase, plus two message modes for selecting a hotkey download.
 */
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EvlaZo.Pages;
using DrawingPoint = System.Drawing.Point;

namespace EvlaZo.View.PopupView
{
    public enum DownOrInsStatus
    {
        Select = 0,
        Check = 1,
        Msg = 2,
        /// <summary>
        /// Each phase is followed by its fail, success and timeout outcomes, in that order.
        /// </summary>
        Download = 3,
        DownloadFail = 4,
        DownloadSuccuss = 5,
        DownloadTimeout = 6,
        Install = 7,
        InstallFail = 8,
        InstallSuccuss = 9,
        InstallTimeout = 10
    }

    public enum SelectDevToDownloadHotKeyMsgType
    {
        MODE_ONE = 0,
        MODE_TWO = 1
    }
}
