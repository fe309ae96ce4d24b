/*
 * Owns one settings popup and its SettingsMainViewModel, built in the constructor and then reused.
 * ShowSettings points the view model at a device and shows the window. RefreshData pushes newer
 * data only while that same device's settings are on screen. The remaining methods forward
 * shortcut-key handling, tab selection and right-bar icon state to the view model, and Dispose
 * releases both.
 */
using System;
using System.Windows;
using EvlaZo.Pages;
using EvlaZo.Helper;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.View.SettingView.Model;
using EvlaZo.View.SettingView.View;
using EvlaZo.Windows;

namespace EvlaZo.View.SettingView
{
    public class SettingsManager : IDisposable
    {
        /// <summary>设备页面管理</summary>
        private ConnectPagesManager _connectPagesManager;
        /// <summary>设置窗口</summary>
        public PopupWindowBase SettingsWnd { get; set; } = null;
        /// <summary>设置主界面ViewModel</summary>
        private SettingsMainViewModel _settingsMainViewModel;
        /// <summary>当前连接设备</summary>
        private DevViewModel _devViewModel = null;

        public SettingsManager(ConnectPagesManager connectPagesManager)
        {
            _connectPagesManager = connectPagesManager;
            InitSettingsWnd();
        }

        private void InitSettingsWnd()
        {
            SettingsMainView settingsView = new SettingsMainView();
            // The view model is taken from the view's DataContext. It is given the connect pages
            // manager before InitData, and InitData receives null here.
            _settingsMainViewModel = settingsView.DataContext as SettingsMainViewModel;
            _settingsMainViewModel.ConnectPagesManager = _connectPagesManager;
            _settingsMainViewModel.InitData(null);

            String title = CommonHelper.GetLanguageStr("tg.setting.screenShot.set");
            String btnOkStr = CommonHelper.GetLanguageStr("OK");
            String btnCancelStr = CommonHelper.GetLanguageStr("Cancel");
            SettingsWnd = new PopupWindowBase(660, null, title, btnOkStr, btnCancelStr, settingsView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Hide);
        }

        public void ShowSettings(DevViewModel devViewModel, EvlaZo.View.SettingView.Model.MobileSettingsModel mobileSettingsModel,WindowStartupLocation windowStartupLocation, Window wnd = null)
        {
            (wnd != null ? wnd.Dispatcher : this.SettingsWnd.Dispatcher).Invoke(new Action(() =>
            {
                // Remembered so that RefreshData can tell whether a later update belongs to the
                // device being shown.
                _devViewModel = devViewModel;
                _settingsMainViewModel.RefreshData(mobileSettingsModel, devViewModel);
                this.SettingsWnd.ShowWnd(windowStartupLocation, wnd, false);
            }));
        }

        public void RefreshData(DevViewModel devViewModel)
        {
            // Updates for other devices, or arriving while the popup is hidden, are dropped. The
            // refreshed data is read from the device's own MobileSettingsExModel.
            if (_devViewModel != null && SettingsWnd.IsVisible && _devViewModel.Equals(devViewModel))
            {
                _settingsMainViewModel.RefreshData(devViewModel.MobileSettingsExModel.MobileSettingsModel, devViewModel);
            }
        }

        public void RegisterShortCutKey(bool isReg)
        {
            if (_settingsMainViewModel != null)
            {
                _settingsMainViewModel.RegisterShortCutKey(isReg);
            }
        }

        /// <summary>
        /// Returns false when there is no view model to ask.
        /// </summary>
        public bool ShortCutKeyConflictCheck(string key)
        {
            if (_settingsMainViewModel != null)
            {
                return _settingsMainViewModel.ShortCutKeyConflictCheck(key);
            }

            return false;
        }

        public void ChangeSelected(int val)
        {
            _settingsMainViewModel.SelectedIndex = val;
        }

        public void ChangeRightBarIconStatus(EvlaZo.DevicesMainWindow devMainWnd, bool isVisible = true)
        {
            _settingsMainViewModel.ChangeRightBarIconStatus(devMainWnd, isVisible);
        }

        /// <summary>
        /// Disposes the view model first, then the window.
        /// </summary>
        public void Dispose()
        {
            if (_settingsMainViewModel != null)
            {
                _settingsMainViewModel.Dispose();
            }

            if(this.SettingsWnd !=null)
            {
                SettingsWnd.Dispose();
            }
        }
    }
}
