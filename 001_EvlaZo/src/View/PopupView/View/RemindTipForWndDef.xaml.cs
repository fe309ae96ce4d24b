/*
 * Tip panel that applies a setting through the remind-message controller and shows a loading
 * overlay while the async call runs. On success it removes the WND_DEF_WARNING reminder, closes
 * the tip and clears the overlay. On failure it swaps the loading indicator for a failure
 * indicator and leaves the main UI disabled until the tip is closed or the link is followed, and
 * both of those paths reset the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.PopupView.Enum;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// RemindTipForWndDef.xaml 的交互逻辑
    /// </summary>
    public partial class RemindTipForWndDef : Border
    {
        private RemindMsgListViewModel _listVM;
        public RemindTipForWndDef(RemindMsgListViewModel listVM)
        {
            InitializeComponent();
            _listVM = listVM; 
        }
        /// <summary>
        /// The handler is async void because it is an event handler, and the await resumes on the
        /// UI thread, so the controls can be changed afterwards.
        /// </summary>
        private async void PART_OK(object sender, RoutedEventArgs e)
        {
            ChangeLoading(true);
            bool ret = await _listVM.RemindMsgController.SetScanAvgCPULoadFactor(5);
            if (ret)
            {
                _listVM.DelRmind(RemindTypes.WND_DEF_WARNING);
                _listVM?.CloseTip();
                ChangeLoading(false);
            }
            else
            {
                // The mask radius and the disabled main UI stay as ChangeLoading(true) set them,
                // until PART_Close or PART_JumpUrl resets them.
                PART_Loading.Visibility = Visibility.Hidden;
                PART_Failed.Visibility = Visibility.Visible;
            }
        }
        private void PART_Close(object sender, RoutedEventArgs e)
        {
            _listVM?.CloseTip();
            ChangeLoading(false);
            PART_Failed.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Switches three controls together. For example, true sets the mask radius to 20, shows
        /// the loading indicator and disables PART_MainUI, and false restores a radius of 0, hidden
        /// and enabled.
        /// </summary>
        private void ChangeLoading(bool isLoading)
        {
            if(isLoading)
            {
                PART_Mask.Radius = 20;
                PART_Loading.Visibility= Visibility.Visible;
                PART_MainUI.IsEnabled= false;
            }
            else
            {
                PART_Mask.Radius = 0;
                PART_Loading.Visibility = Visibility.Hidden;
                PART_MainUI.IsEnabled = true;
            }
        }

        /// <summary>
        /// Starts a process on the text in PART_URL only when that text is non-empty, then closes
        /// and resets the panel the same way PART_Close does.
        /// </summary>
        private void PART_JumpUrl(object sender, RoutedEventArgs e)
        {
            if(!string.IsNullOrEmpty(PART_URL.Text))System.Diagnostics.Process.Start(PART_URL.Text);
            _listVM?.CloseTip();
            ChangeLoading(false);
            PART_Failed.Visibility = Visibility.Hidden;
        }
    }
}
