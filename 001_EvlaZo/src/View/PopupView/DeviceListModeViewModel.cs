/*
 * Backs one row of the connection blacklist list: a device name, a blacklist switch and a delete
 * button for one configured device, keyed by ConfigDevName in DevicesConfigHelper. Toggling the
 * switch writes the inverted flag to that device's configuration at once. Delete asks for
 * confirmation, then removes the device from the configuration and its row from the owning list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;
using EvlaZo.Windows;
using static EvlaZo.Helper.DevicesConfigHelper;

namespace EvlaZo.View.PopupView
{
    public class DeviceListModeViewModel : ViewModelBase
    {

        private string _deviceName;
        public string DeviceName
        {
            get => _deviceName;
            set
            {
                _deviceName = value;
                OnPropertyChanged();
            }
        }
        private bool _isBlackListDev = false;

        public bool IsBlackListDev
        {
            get => _isBlackListDev;
            set
            {
                _isBlackListDev = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The key of this device in DevicesConfigHelper, used by both RemoveDevice and
        /// SaveByAttribute.
        /// </summary>
        public string ConfigDevName { set; get; }
        public ConnectionBlackListViewModel ConnectionBlackListVM { set; get; }

        public DeviceListModeView DeviceListModeView { set; get; }
        /// <summary>
        /// Each read builds a new RelayCommand that passes its parameter on unchanged.
        /// </summary>
        public RelayCommand SwitchCommand =>
            new RelayCommand((obj) =>
            {
                ExecuteSwitchCommand(obj);
            });
        public RelayCommand DeleteCommand =>
            new RelayCommand((obj) =>
            {
                ExecuteDeleteCommand(obj);
            });

        private void ExecuteDeleteCommand(object obj)
        {
            // ConnectionBlackListVM supplies the owner window here, so it must be set before
            // delete runs, as Refresh does.
            PopupWindowBase windowBase = new PopupWindowBase(350, ConnectionBlackListVM.ParentWnd, Helper.CommonHelper.GetLanguageStr("tg.prompt"),
               Helper.CommonHelper.GetLanguageStr("OK"), Helper.CommonHelper.GetLanguageStr("Cancel"), new System.Collections.Generic.List<Windows.LinkMsg>()
               { new Windows.LinkMsg() { Type = Windows.LinkMsgType.Str, Message = Helper.CommonHelper.GetLanguageStr("tg.connect.popup.tip.is.delete.device.config.tip") }
               }, Windows.PopupType.Normal, Windows.PopupButtonShowType.OkAndCancel, Windows.CloseType.Close);
            // Only OK has a handler. The configuration is saved before the row is removed, so if
            // RemoveDevice or Save throws, the row stays in the list.
            windowBase.OkEventHandler += (sender, e) =>
            {
                DevicesConfigHelper.Instance.RemoveDevice(ConfigDevName);
                DevicesConfigHelper.Instance.Save();
                if (ConnectionBlackListVM != null && DeviceListModeView != null)
                    ConnectionBlackListVM.Remove(DeviceListModeView);
            };
            windowBase.ShowCenterOfOwner(false);
        }
        private void ExecuteSwitchCommand(object obj)
        {
            // Runs after the binding has already updated IsBlackListDev, so the value saved is the
            // one the toggle switched to, negated into IsNotBlackListDev.
            DevicesConfigHelper.Instance.SaveByAttribute(ConfigDevName, nameof(MobileSettingsModel.IsNotBlackListDev), !IsBlackListDev);
        }
    }
}
