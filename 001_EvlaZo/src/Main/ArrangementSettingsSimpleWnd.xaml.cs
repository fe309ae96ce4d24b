/*
 * Code-behind for a small arrangement settings dialog bound to ArrangementSettingsSimpleViewModel.
 * Its owner is always the device window. It is topmost only when the hot-key window isn't showing
 * and a device is connected. It opens centred on the screen when the owner is hidden or minimized,
 * otherwise centred over the owner. Pressing on its grid drags it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.ViewModel;

namespace EvlaZo.Main
{
    /// <summary>
    /// ArrangementSettingsSimpleWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ArrangementSettingsSimpleWnd : SimpleBaseWindow
    {
        private DevicesMainWindow MainWnd { get; set; }
        public ArrangementSettingsSimpleWnd(DevicesMainWindow mainForm)
            : base(mainForm)
        {
            InitializeComponent();
            this.DataContext = new ArrangementSettingsSimpleViewModel();
            ShowInTaskbar = false;
            this.MainWnd = mainForm;

            // Both branches set the same owner; they differ only in whether Topmost is added.
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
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

            // Centring over the owner is chosen only when the owner is shown and not minimized.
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
