/*
 * A draggable tip window tied to the main device window. It takes the hot-key drag dialog as owner
 * while that dialog is visible and the main window otherwise, and it always starts centred on that
 * owner. The OK button and the hide button both close it, and pressing on the grid drags it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.ScreenRecord
{
    public partial class ScreenRecordTip : SimpleBaseWindow
    {
        DevicesMainWindow mainForm = null;
        string serial;
        public ScreenRecordTip(DevicesMainWindow mainForm, string serial) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.serial = serial;

            ShowInTaskbar = false;

            this.InitializeComponent();

            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null)
            {
                this.Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            Show();
            // Focus goes back to the main window after showing, so it stays active behind the tip.
            this.mainForm.Focus();
        }

        public void CloseWnd()
        {
            Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is held down; if the MouseDown came
            // from another button, DragMove throws.
            DragMove();
        }
    }
}
