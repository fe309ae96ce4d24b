/*
 * Builds a single-choice device list for one selection. InitRadio turns every DevView in the
 * connection list that has a DevViewModel into a RadioButton tagged with the device serial, and
 * checks only the first one added. CheckContains looks up a serial among those buttons on the UI
 * thread, and GetSelectRadioButton returns the checked one.
 */
using HandyControl.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Pages.ConncetPages.ConncetPagesViews;
using EvlaZo.ViewModel;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViewModel
{
    public class DevSelectViewModel : ViewModelBase
    {
        public ObservableCollection<RadioButton> DevListBoxData
        {
            get => _devListBoxData;
            set
            {
                _devListBoxData = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<RadioButton> _devListBoxData = new ObservableCollection<RadioButton>();

        public ConnectPagesManager ConnectPagesManager { get; set; }

        /// <summary>
        /// Unlike the multi-select picker, this starts at index 0 and doesn't filter by window or
        /// connection type.
        /// </summary>
        public void InitRadio()
        {
            if (ConnectPagesManager == null) return;
            ObservableCollection<UserControl> obs = ConnectPagesManager.ConnectListPageViewModel.DevListBoxData;
            if (obs == null) return;
            // This counts buttons actually added, so non-DevView entries skipped before it don't
            // stop the first real device from being checked.
            int ignoreFirstCount = 0;
            DevListBoxData.Clear();
            foreach (UserControl userControl in obs)
            {
                if (userControl is not DevView)
                {
                    continue;
                }

                DevView devView = (DevView)userControl;
                DevViewModel devViewModel = devView.DataContext as DevViewModel;
                if (devViewModel == null)
                {
                    continue;
                }

                // All buttons share one GroupName, so checking another in the view unchecks the
                // previous one.
                RadioButton radioButton = new RadioButton()
                {
                    Tag = devViewModel.DevModel.DevSerial,
                    Content = devViewModel.DevName,
                    IsChecked = ignoreFirstCount == 0 ? true : false,
                    Margin = new Thickness(0, 0, 0, 10),
                    DataContext = devViewModel,
                    GroupName = "GooglePayDevices",
                    Foreground = (Brush)Application.Current.FindResource("ContentFontBrush"),
                    HorizontalAlignment = HorizontalAlignment.Left,
                };
                DevListBoxData.Add(radioButton);
                ignoreFirstCount++;
            }
        }

        /// <summary>
        /// Same thread handling as the multi-select version: the count is tested here, and the Tag
        /// comparison runs through the dispatcher with exact string matching.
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
        /// <summary>
        /// Returns the first button whose IsChecked.Value is true, which needs IsChecked to be
        /// non-null. It returns null when the list is empty or nothing is checked.
        /// </summary>
        public RadioButton GetSelectRadioButton()
        {
            if (DevListBoxData != null && DevListBoxData.Count > 0)
            {
                foreach (RadioButton radioButton in DevListBoxData)
                {
                    if (radioButton.IsChecked.Value)
                        return radioButton;
                }
            }

            return null;
        }
    }
}
