/*
 * Builds the connection blacklist popup's list with one DeviceListModeView row for each entry in
 * DevicesConfigHelper.Instance.AllDevicesInfo. Refresh creates the row view models on a worker
 * thread, then creates and adds the views on the UI dispatcher. Each row keeps a reference back to
 * this view model, which its delete uses to call Remove.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.View;
using EvlaZo.ViewModel;
using EvlaZo.Windows;
using static EvlaZo.Helper.DevicesConfigHelper;

namespace EvlaZo.View.PopupView
{
    public class ConnectionBlackListViewModel : ViewModelBase
    {

        /// <summary>
        /// Starts visible, so the loading indicator shows until the first Refresh finishes.
        /// </summary>
        private Visibility _loadVisable = Visibility.Visible;

        private ObservableCollection<DeviceListModeView> _devListBoxData = new ObservableCollection<DeviceListModeView>();
        public ObservableCollection<DeviceListModeView> DevListBoxData
        {
            set
            {
                _devListBoxData = value;
                OnPropertyChanged();
            }
            get => _devListBoxData;
        }
        public Visibility LoadVisable
        {
            set
            {
                _loadVisable = value;
                OnPropertyChanged();
            }
            get => _loadVisable;
        }

        public PopupWindowBase ParentWnd { set; get; }

        /// <summary>
        /// Declared async void, so callers cannot await it. Any exception is caught and logged
        /// inside.
        /// </summary>
        public async void Refresh()
        {
            try
            {
                LoadVisable = Visibility.Visible;
                // Clearing before the emptiness check means an empty configuration still empties
                // the list. The loading indicator is hidden before returning.
                DevListBoxData.Clear();
                var devViewList = DevicesConfigHelper.Instance.AllDevicesInfo;
                if (devViewList.Count < 1)
                {
                    LoadVisable = Visibility.Collapsed;
                    return;
                }
                // Only plain view models are built on the worker thread. The WPF views are created
                // afterwards on the dispatcher, because controls have to be made on the UI thread.
                var viewModelData = await Task.Run(() =>
                {
                    List<DeviceListModeViewModel> list = new List<DeviceListModeViewModel>();
                    foreach (var devKeyValue in devViewList)
                    {
                        var configDevName = devKeyValue.Key;
                        var mobileSettingsModel = devKeyValue.Value;
                        // The stored flag is inverted: a device saved with IsNotBlackListDev false
                        // shows its switch on, with IsBlackListDev true.
                        DeviceListModeViewModel modeViewModel = new DeviceListModeViewModel()
                        {
                            ConnectionBlackListVM = this,
                            ConfigDevName = configDevName,
                            DeviceName = mobileSettingsModel.DeviceName,
                            IsBlackListDev = !mobileSettingsModel.IsNotBlackListDev
                        };
                        list.Add(modeViewModel);
                    }
                    return list;
                });
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    foreach (var devModel in viewModelData)
                    {
                        DeviceListModeView deviceListModeView = new DeviceListModeView();
                        // The view model keeps its own view so that a later delete can pass that
                        // exact instance to Remove.
                        devModel.DeviceListModeView = deviceListModeView;
                        deviceListModeView.DataContext = devModel;
                        DevListBoxData.Add(deviceListModeView);
                    }
                });
                LoadVisable = Visibility.Collapsed;
            }
            catch (Exception e)
            {
                Log.UserErr("", GetType().Name, "", "Refresh black list err..." + e.Message);
            }
        }

        /// <summary>
        /// Removes only the row from the displayed list, and a view not in the list is ignored.
        /// Removing the device from the configuration is up to the caller.
        /// </summary>
        public void Remove(DeviceListModeView deviceListModeView)
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0 && DevListBoxData.Contains(deviceListModeView))
            {
                DevListBoxData.Remove(deviceListModeView);
            }
        }
        public ConnectionBlackListViewModel()
        {

        }
    }

}
