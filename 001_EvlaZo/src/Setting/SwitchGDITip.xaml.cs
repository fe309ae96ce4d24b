using System.Windows;
using System.Windows.Input;

namespace EvlaZo.Setting
{
    /// <summary>
    /// Tip shown when the user switches rendering to GDI in the settings window; the device window
    /// owns it.
    /// </summary>
    public partial class SwitchGDITip : EvlaZo.BaseWindow.SimpleBaseWindow
    {
        public SwitchGDITip(DevicesMainWindow mainForm) : base(mainForm)
        {
            ShowInTaskbar = false;
            InitializeComponent();
            Owner = mainForm;
            this.WindowStartupLocation = mainForm.IsVisible ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
