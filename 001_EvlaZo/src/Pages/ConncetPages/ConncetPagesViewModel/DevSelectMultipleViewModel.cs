/*
 * Builds and drives the multi-device picker for keyboard and mouse sync. Init rebuilds
 * DevListBoxData from the connection list as one Border per eligible device, each wrapping a
 * CheckBox that is bound to that device's DevSyncIsOpen and tagged with its serial. It also sets
 * the on/off toggle and label from the owning window's MouseSync state. The select-all command
 * writes IsSelectAllDev into every row, and each checkbox's command recomputes IsSelectAllDev from
 * all rows. CheckContains looks up a serial among the rows on the UI thread. Init needs
 * ConnectPagesManager and DevicesMainWindowViewModel set first.
 */
using HandyControl.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvlaZo.Common;
using static EvlaZo.Common.Constants;
using EvlaZo.Connect.Enum;
using EvlaZo.Pages.ConncetPages.ConncetPagesViews;
using EvlaZo.ViewModel;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViewModel
{
    public class DevSelectMultipleViewModel : ViewModelBase
    {
        /// <summary>
        /// Each Border's Child is a CheckBox whose DataContext is a DevViewModel; the select-all
        /// and row commands cast on that layout.
        /// </summary>
        public ObservableCollection<Border> DevListBoxData
        {
            get => _devListBoxData;
            set
            {
                _devListBoxData = value;
                OnPropertyChanged();
            }
        }

        private bool _isOpenMouseKeySync = false;

        public object SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; OnPropertyChanged(); }
        }

        public bool IsOpenMouseKeySync
        {
            get { return _isOpenMouseKeySync; }
            set { _isOpenMouseKeySync = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Starts true; Init only lowers it when a row is unchecked, and MouseSyncCheckCommand is
        /// what recomputes it from every row.
        /// </summary>
        private bool _isSelectAllDev = true;
        public bool IsSelectAllDev
        {
            get { return _isSelectAllDev; }
            set { _isSelectAllDev = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The label text always mirrors IsOpenMouseKeySync: the text ending in 开 for on and in 关
        /// for off.
        /// </summary>
        private string _keySyncContent = "键鼠同步：关";

        public string KeySyncContent
        {
            get { return _keySyncContent; }
            set { _keySyncContent = value; OnPropertyChanged(); }
        }

        private object _selectedItem = null;
        private ObservableCollection<Border> _devListBoxData = new ObservableCollection<Border>();

        public ConnectPagesManager ConnectPagesManager { get; set; }

        public DevicesMainWindowViewModel DevicesMainWindowViewModel { get; set; }

        /// <summary>
        /// Each read of either command property constructs a new RelayCommand around the same
        /// handler.
        /// </summary>
        public RelayCommand BtnClick_SyncMouseKey => new RelayCommand(ExecuteSyncMouseKeyCommand);

        public RelayCommand BtnClick_SelectAll => new RelayCommand(ExecuteSelectAllCommand);

        /// <summary>
        /// Copies the current IsSelectAllDev into every device's DevSyncIsOpen; the bindings set up
        /// in Init then update each checkbox.
        /// </summary>
        private void ExecuteSelectAllCommand(object obj)
        {
            foreach (Border border in DevListBoxData)
            {
                CheckBox checkBox = border.Child as CheckBox;
                DevViewModel devViewModel = checkBox.DataContext as DevViewModel;
                devViewModel.DevSyncIsOpen = IsSelectAllDev;
            }
        }

        /// <summary>
        /// The label is set from IsOpenMouseKeySync as it stands when the command runs, and then
        /// the owning window view model is asked to trigger mouse sync.
        /// </summary>
        private void ExecuteSyncMouseKeyCommand(object obj)
        {
            if (IsOpenMouseKeySync)
            {
                KeySyncContent = "键鼠同步：开";
            }
            else
            {
                KeySyncContent = "键鼠同步：关";
            }
            DevicesMainWindowViewModel.StartTriggerMouseSync();
        }

        /// <summary>
        /// Clears the rows and reads the state first, so each call starts from an empty list, even
        /// when the connection list turns out to be null.
        /// </summary>
        public void Init()
        {
            DevListBoxData.Clear();

            // STARTED and SUSPEND both count as on. STOPPED, any other value, and a null
            // MainWindow (which makes the switch value null) all fall to off.
            switch (DevicesMainWindowViewModel.MainWindow?.MouseSync)
            {
                case MOUSE_SYNC_STATE.STARTED:
                case MOUSE_SYNC_STATE.SUSPEND:
                    IsOpenMouseKeySync = true;
                    KeySyncContent = "键鼠同步：开";
                    break;
                case MOUSE_SYNC_STATE.STOPPED:
                default:
                    IsOpenMouseKeySync = false;
                    KeySyncContent = "键鼠同步：关";
                    break;
            }

            ObservableCollection<UserControl> obs = ConnectPagesManager.ConnectListPageViewModel.DevListBoxData;
            if (obs == null) return;
            // The loop starts at index 1, so the first entry of the connection list is never
            // offered as a row.
            for (int i = 1; i < obs.Count; i++)
            {
                if (obs[i] is not DevView)
                {
                    continue;
                }
                DevView devView = (DevView)obs[i];
                DevViewModel devViewModel = devView.DataContext as DevViewModel;
                // Devices with no window of their own, or whose window is the one this picker
                // belongs to, are left out.
                if (devViewModel == null || devViewModel.DevMainWnd == null || devViewModel.DevMainWnd.Equals(DevicesMainWindowViewModel.MainWindow))
                {
                    continue;
                }

                // WIFI_CAST and USB_SHARE connections are excluded from mouse and keyboard sync
                // rows.
                if (devViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.WIFI_CAST
                || devViewModel.DevModel.DevConnectTypesEnum == DevicesConnectTypesEnum.USB_SHARE)
                {
                    continue;
                }

                Thickness border_thickness = new Thickness(0, 0, 0, 0);
                Thickness checkbox_thickness = new Thickness(10, 0, 10, 0);
                // Spacing depends on the index in the connection list, not on how many rows were
                // added. With 4 entries, i=1 gets margin top 0 and bottom 10 with a 1-pixel
                // divider, i=2 gets top 10 and bottom 10, and i=3 gets top 10, bottom 0 and no
                // divider. If the last entry is skipped, the last visible row keeps its divider.
                if (i != obs.Count - 1)
                {
                    border_thickness.Bottom = 1;
                    checkbox_thickness.Bottom = 10;
                }
                    
                if (i != 1)
                {
                    checkbox_thickness.Top = 10;
                }

                Border border = new Border()
                {
                    BorderThickness = border_thickness,
                    BorderBrush = (Brush)Application.Current.FindResource("Black20Percent"),
                };
                CheckBox checkBox = new CheckBox()
                {
                    Margin = checkbox_thickness,
                    Tag = devViewModel.DevModel.DevSerial,
                    Command = new RelayCommand(MouseSyncCheckCommand),
                    Content = devViewModel.DevName,
                    DataContext = devViewModel,
                    IsChecked = devViewModel.DevSyncIsOpen,
                    BorderBrush = (Brush)Application.Current.FindResource("Black20Percent"),
                    Foreground = (Brush)Application.Current.FindResource("ContentFontBrush"),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Cursor = System.Windows.Input.Cursors.Hand,
                };

                // This binding replaces the IsChecked value set in the initializer. IsChecked
                // binds two-way by default, so clicking a box writes straight into DevSyncIsOpen.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding("DevSyncIsOpen") { Source = devViewModel });
                border.Child = checkBox;
                DevListBoxData.Add(border);

                if (!devViewModel.DevSyncIsOpen)
                {
                    IsSelectAllDev = false;
                }
            }
        }

        /// <summary>
        /// Runs as each checkbox's Command after the click has toggled it, so DevSyncIsOpen already
        /// holds the new value. With no rows, the result is true.
        /// </summary>
        private void MouseSyncCheckCommand(object obj)
        {
            bool isSelectAll = true;
            foreach (Border border in DevListBoxData)
            {
                CheckBox checkBox = border.Child as CheckBox;
                DevViewModel devViewModel = checkBox.DataContext as DevViewModel;
                if (!devViewModel.DevSyncIsOpen)
                {
                    isSelectAll = false;
                }
            }
            IsSelectAllDev = isSelectAll;
        }

        /// <summary>
        /// The Count test runs on the caller's thread, but the Tag lookup is marshalled to the UI
        /// thread because the Borders belong to it. Matching is an exact, case-sensitive string
        /// comparison, and a null Tag never matches.
        /// </summary>
        public bool CheckContains(string serialId)
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0)
            {
                var result = Application.Current.Dispatcher.Invoke(
                                    new Func<bool>(() =>
                                    {
                                        return DevListBoxData.Any(x => x.Tag?.ToString()?.Equals(serialId) == true);
                                    })
                    );
                return result;
            }
            return false;
        }
    }
}
