/*
 * Backs the device list page. DevListBoxData holds one DevAddView tile plus one DevView per
 * device, and each DevView is tagged with its device id string. The page's commands act on those
 * tiles or hand off to the ConnectManagerWindow and the popup manager. Init must run first, since
 * it stores the window most commands use and adds the add tile. Other code then adds, finds, hides
 * or removes tiles by id. Those changes and lookups go through the application dispatcher, because
 * the collection feeds the bound list and callers can be on other threads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using EvlaZo.Pages.ConncetPages.ConncetPagesViews;
using EvlaZo.ViewModel;
using EvlaZo.Connect.Model;

namespace EvlaZo.Pages
{
    public class ConnectListPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Mixed list: DevAddView and DevView tiles share it, so code that needs device data casts
        /// each item to DevView and skips the rest.
        /// </summary>
        ObservableCollection<UserControl> _devListBoxData = new ObservableCollection<UserControl>();
        public ObservableCollection<UserControl> DevListBoxData
        {
            get { return _devListBoxData; }
            set
            {
                _devListBoxData = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Set only by Init; commands that use it without ?. throw NullReferenceException if run
        /// before Init.
        /// </summary>
        private ConnectManagerWindow _connectManagerWindow;

        /// <summary>
        /// Each expression-bodied command property builds a new RelayCommand on every read, so no
        /// command state is kept between bindings.
        /// </summary>
        public RelayCommand BtnClick_Refresh => new RelayCommand(ExecuteRefreshCommand);
        public RelayCommand BtnClick_DownloadApp => new RelayCommand(ExecuteDownloadAppCommand);
        public RelayCommand BtnClick_FixWinSock => new RelayCommand(ExecuteFixWinSockCommand);
        public RelayCommand BtnClick_BlackList => new RelayCommand(ExecuteBlackListCommand);
        public RelayCommand FixADBCMD => new RelayCommand(ExFixADBCMD);
        public RelayCommand ConnectAllDevCmd => new RelayCommand(ExConnectAllDevCmd);
        public RelayCommand DisConnectAllDevCmd => new RelayCommand(ExDisConnectAllDevCmd);
        /// <summary>
        /// Both arrange commands forward to the manager window and pass it a null argument.
        /// </summary>
        public RelayCommand StackedArrangeCommand => new RelayCommand(ExStackedArrangeCommand);
        private void ExStackedArrangeCommand(object obj)
        {
            _connectManagerWindow.StackedArrangeWnd(null);
        }
        public RelayCommand SideBySideArrangeCommand => new RelayCommand(ExSideBySideArrangeCommand);
        private void ExSideBySideArrangeCommand(object obj)
        {
            _connectManagerWindow.SideBySideArrangeWnd(null);
        }

        /// <summary>
        /// Test entry point: builds a WIFI device model with a fixed address, a fixed set of
        /// control, screen, data and audio ports, and serial TEST. It hands the model straight to
        /// the Wi-Fi connect manager, bypassing AddNewDev and the device settings lookup.
        /// </summary>
        public RelayCommand AiModTestCmd => new RelayCommand((obj) =>
        {
            DevicesModel model = new DevicesModel() 
            { 
                DevWifiInfoModel = new WifiInfoModel() { 
                    IpAddress = "10.11.2.241", 
                    MaControlPort = -1, MaScreenPort = 12003, MaReceiveDataPort = 12015,
                    ApkControlPort = 20000, ApkScreenPort = 20001, ApkReceiveDataPort = 12028, ApkAudioPort = 20002, ApkPort = 12026, 
                    ApkVersion = "1.0"
                }, 
                DevConnectTypesEnum = Connect.Enum.DevicesConnectTypesEnum.WIFI,
                DevSerial = "TEST",
                DevIMEI = string.Empty
            };
            _connectManagerWindow.WifiConnectManager.StartConnect(model);
        });

        public RelayCommand GlobalSetCmd => new RelayCommand((obj) =>
        {
            EvlaZo.View.PopupView.PopupWndManager.Instance.ShowConManagerSettingWnd(_connectManagerWindow);
        });

        /// <summary>
        /// InitializeAsync is not awaited, so the command returns at once while the singleton
        /// connects, starts reading and sends its first heartbeat in the background.
        /// </summary>
        public RelayCommand ControlTestCmd => new RelayCommand((obj) =>
        {
            TcpClientWrapper.Instance.InitializeAsync("10.11.2.241", 22022);
        });


        public RelayCommand RootConnectCmd => new RelayCommand((obj) =>
        {
            // The ?. makes this a no-op before Init has stored the window.
            _connectManagerWindow?.RootConnectController.ShowRemindMsgWnd(_connectManagerWindow);
        });

        /// <summary>
        /// Closes the window of every connected device. The keys of DeviceCache are the per-device
        /// windows, and the loop walks a snapshot list of them so it does not depend on the cache
        /// staying unchanged while windows close.
        /// </summary>
        private void ExDisConnectAllDevCmd(object obj)
        {
            var cache = _connectManagerWindow?.devicesManager.DeviceCache;
            if(cache?.Keys.Count > 0)
            {
                var keys = cache.Keys.ToList();
                for(int i=0; i<keys.Count; i++)
                {
                    var key = keys[i];
                    if (key.DevViewModel.DevModel.DevIsConnected)
                    {
                        // Each window is handled on its own dispatcher, and IsCloseWnd is set
                        // before Close() so it is already true while the window closes.
                        key.Dispatcher.Invoke(() =>
                        {
                            key.DevViewModel.Loading();
                            key.IsCloseWnd = true;
                            key.Close();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Starts a connection for each listed device that is not yet connected. The add tile fails
        /// the DevView cast and is skipped, as is any DevView whose DataContext is not a
        /// DevViewModel.
        /// </summary>
        private void ExConnectAllDevCmd(object obj)
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0)
            {
                foreach (var item in DevListBoxData)
                {
                    var dev = item as DevView;
                    if (dev != null)
                    {
                        var devModel = dev.DataContext as DevViewModel;
                        if (devModel != null)
                        {
                            if (devModel.DevModel.DevIsConnected)
                            {
                                continue;
                            }
                            devModel.StartConnect();
                        }
                    }
                }
            }
        }

        private void ExFixADBCMD(object obj)
        {
            EvlaZo.View.PopupView.PopupWndManager.Instance.ShowDownLoadWnd(_connectManagerWindow);
        }

        private void ExecuteDownloadAppCommand(object obj)
        {
            EvlaZo.View.PopupView.PopupWndManager.Instance.ShowQRCodeDownloadAppWnd(_connectManagerWindow);
        }

        private void ExecuteBlackListCommand(object obj)
        {
            EvlaZo.View.PopupView.PopupWndManager.Instance.ShowBlackListWnd(_connectManagerWindow);
        }

        private void ExecuteFixWinSockCommand(object obj)
        {
            _connectManagerWindow.devicesManager.FixConnectADB();
        }

        /// <summary>
        /// Refresh only restores visibility: tiles collapsed by HideDev become visible again, and
        /// nothing is re-read or reconnected.
        /// </summary>
        private void ExecuteRefreshCommand(object obj)
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0)
            {
                foreach (var item in DevListBoxData)
                {
                    var dev = item as DevView;
                    if (dev != null)
                    {
                        if (dev.Visibility != System.Windows.Visibility.Visible)
                            dev.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Also adds the add tile, with no check for an existing one, so calling Init twice leaves
        /// two add tiles.
        /// </summary>
        public void Init(ConnectManagerWindow connectManagerWindow)
        {
            _connectManagerWindow = connectManagerWindow;

            AddNewDevMore(connectManagerWindow);
        }

        /// <summary>
        /// Adds a tile for a device unless it has no id, is already listed, or is blacklisted in
        /// its stored settings.
        /// </summary>
        public void AddNewDev(string serialId, Connect.Model.DevicesModel model, ConnectManagerWindow connectManagerWindow)
        {

            var deviceID = serialId;
            // The id falls back to the IMEI: with serialId empty and IMEI "X" the id is "X", which
            // later also becomes the model's DevSerial and the tile's Tag.
            if (string.IsNullOrEmpty(deviceID)) deviceID = model.DevIMEI;
            if (string.IsNullOrEmpty(deviceID)) return;
            if (CheckContains(deviceID)) return;

            // The settings entry is fetched by id and IMEI, cloned, and the clone is what the new
            // tile's view model receives.
            var devicesEx = (View.SettingView.Model.MobileSettingsExModel)Helper.DevicesConfigHelper.Instance.GetDevice(deviceID, model.DevIMEI).Clone();
            if (devicesEx.MobileSettingsModel.IsNotBlackListDev)
            {
                var devName = model.DevName;
                // A non-empty stored DeviceName overrides the name the model reported.
                if (!string.IsNullOrEmpty(devicesEx.MobileSettingsModel.DeviceName))
                {
                    devName = devicesEx.MobileSettingsModel.DeviceName;
                }
                model.DevSerial = deviceID;
                model.TcpIpEnable = devicesEx.MobileSettingsModel.IsOpenTcpIp;
                // The DevView is a WPF control and the collection is bound to the list, so both
                // creation and Add run on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var devView = new DevView()
                    {
                        Tag = deviceID
                    };
                    // The cast assumes a new DevView already carries a DevViewModel as its
                    // DataContext; every field is filled before the tile is added to the list.
                    var dataModel = devView.DataContext as DevViewModel;
                    dataModel.DevModel = model;
                    // DevName reads and writes the settings model, so that model goes in first.
                    dataModel.MobileSettingsExModel = devicesEx;
                    dataModel.DevName = devName;
                    dataModel.ConnectManagerWnd = connectManagerWindow;
                    DevListBoxData.Add(devView);
                });
            }
        }

        public void AddNewDevMore(ConnectManagerWindow connectManagerWindow)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var devView = new DevAddView(connectManagerWindow);
                DevListBoxData.Add(devView);
            });
        }

        /// <summary>
        /// Returns null when no tile has this id; otherwise it reads the tile's DataContext on the
        /// UI thread.
        /// </summary>
        public DevViewModel GetDevVM(string serialId)
        {
            if (!CheckContains(serialId)) return null;
            var dev =  System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                return GetRadioButtonBySerialId(serialId).DataContext as DevViewModel;
            });
            return dev;
        }

        public void RemoveDev(string serialId)
        {
            // The contains check matters here: GetRadioButtonBySerialId uses First and throws when
            // no tile matches.
            if (!CheckContains(serialId)) return;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                DevListBoxData.Remove(GetRadioButtonBySerialId(serialId));
            });
        }

        public void HideDev(string serialId)
        {
            if (!CheckContains(serialId)) return;
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var dev = GetRadioButtonBySerialId(serialId);
                // Collapsed removes the tile from layout but keeps it in the collection, so
                // CheckContains still finds it and Refresh can show it again.
                dev.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Also removes the add tile. Unlike the other mutators it does not go through the
        /// dispatcher, so WPF requires it to be called on the UI thread.
        /// </summary>
        public void Clear()
        {
            DevListBoxData.Clear();
        }

        /// <summary>
        /// Matches Tag.ToString() with case-sensitive ordinal equality. It returns null only when
        /// the list is empty; a non-empty list with no match makes First throw
        /// InvalidOperationException.
        /// </summary>
        public UserControl GetRadioButtonBySerialId(string serialId)
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0)
            {
                var dev = System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    return DevListBoxData.First(x => x.Tag?.ToString()?.Equals(serialId) == true);
                });
                return dev;

            }
            return null;
        }

        /// <summary>
        /// Uses the same Tag comparison as the lookup, but returns false instead of throwing;
        /// callers use it as a guard before GetRadioButtonBySerialId.
        /// </summary>
        public bool CheckContains(string serialId)
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0)
            {
                // Dispatcher.Invoke runs the delegate inline when already on the UI thread, and
                // otherwise blocks until the UI thread has run it.
                var ret = System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    return DevListBoxData.Any(x => x.Tag?.ToString()?.Equals(serialId) == true);
                });
                return ret;

            }
            return false;
        }
    }
}
