/*
 * Shows a reusable popup that hosts a RootConnectSetView. The constructor builds the view, keeps
 * its view model from the DataContext and wraps the view in a PopupWindowBase once. Each
 * ShowRemindMsgWnd call then re-owns, refreshes and shows that same window on the UI thread.
 */
using System;
using System.Windows;
using EvlaZo.View.PopupView.View;
using EvlaZo.Windows;
using static EvlaZo.Helper.CommonHelper;

namespace EvlaZo.View.PopupView.Contoller
{
    public class RootConnectController
    {
        private PopupWindowBase _wnd;
        private RootConnectSetViewModel _dataVM;
        public RootConnectController()
        {
            InitWnd();
        }


        private void InitWnd()
        {
            RootConnectSetView connectSetView = new RootConnectSetView();
            // The view creates its own view model; keeping this reference lets ShowRemindMsgWnd
            // refresh the device list before each show.
            _dataVM = connectSetView.DataContext as RootConnectSetViewModel;
            // Width 650 with localized title and button texts; built once here and reused by every
            // later ShowRemindMsgWnd call.
            _wnd = new PopupWindowBase(650, null, GetLanguageStr("tg.dev.connect.root.connect.title.lable"), GetLanguageStr("tg.input.dialog.konw"), GetLanguageStr("Cancel"), connectSetView, PopupType.CustomContent, PopupButtonShowType.ShowClose,CloseType.Hide);
        }

        public void ShowRemindMsgWnd(ConnectManagerWindow wnd)
        {
            // Dispatcher.Invoke runs the body synchronously on the UI thread, so worker threads
            // may call this and get control back only after the body has run.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (wnd != null)
                {
                    _wnd.ChangeOwner(wnd);
                }
                // Runs even when wnd is null; the device list is then left empty.
                _dataVM.RefreshDevCombboxData(wnd?.ConnectPagesManager);
                _wnd.ShowWnd(System.Windows.WindowStartupLocation.CenterOwner, wnd, false);
            }));
        }
    }
}
