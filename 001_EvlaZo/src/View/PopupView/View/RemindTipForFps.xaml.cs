/*
 * Border-based tip with two actions. One closes the tip through the shared list view model. The
 * other opens the settings window of the device main window, which it reaches through that model's
 * remind-message controller.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    public partial class RemindTipForFps : Border
    {
        private RemindMsgListViewModel _listVM;
        public RemindTipForFps(RemindMsgListViewModel listVM)
        {
            InitializeComponent();
            _listVM = listVM;
        }

        /// <summary>
        /// Needs _listVM, its controller's DevMainWnd and ConnectMain all non-null, since only the
        /// last call is null-guarded. Settings open centred on screen, and then the entry at index
        /// 0 is selected.
        /// </summary>
        private void PART_GoToSetting(object sender, RoutedEventArgs e)
        {
            var mainWnd = _listVM.RemindMsgController.DevMainWnd;
            mainWnd.ConnectMain.SettingsManager.ShowSettings(mainWnd.DevViewModel, mainWnd.DevViewModel.MobileSettingsExModel.MobileSettingsModel, System.Windows.WindowStartupLocation.CenterScreen, mainWnd);
            mainWnd?.ConnectMain.SettingsManager.ChangeSelected(0);
        }

        private void PART_Close(object sender, RoutedEventArgs e)
        {
            _listVM?.CloseTip();
        }
    }
}
