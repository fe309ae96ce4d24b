/*
 * Code-behind for the arrangement settings dialog bound to ArrangementSettingsViewModel. It is
 * owned by the device window, and is topmost only when the hot-key window isn't visible and a
 * device is connected. It starts centred on the screen if the owner is hidden or minimized,
 * otherwise centred over the owner. Grid presses drag it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.ViewModel;

namespace EvlaZo.Main
{
    /// <summary>
    /// ArrangementSettingsWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ArrangementSettingsWnd : SimpleBaseWindow
    {
        private DevicesMainWindow MainWnd { get; set; }
        public ArrangementSettingsWnd(DevicesMainWindow mainForm)
            : base(mainForm)
        {
            InitializeComponent();
            this.DataContext = new ArrangementSettingsViewModel();
            ShowInTaskbar = false;

            this.MainWnd = mainForm;

            // Owner is the device window either way; the branch only decides Topmost.
            if (mainForm.getGameHotKeyShowWnd() != null&& mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    Topmost = true;
                }
                this.Owner = mainForm;
            }


            // Falls back to screen centring when the owner is hidden or minimized.
            if (!this.Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
