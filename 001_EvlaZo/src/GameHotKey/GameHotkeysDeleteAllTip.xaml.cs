/*
 * A small owned tip window shown over the hotkey drag dialog. Each of its buttons, including OK,
 * only closes it, and pressing on its grid lets the user drag the window around.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Model;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// GameHotkeysDeleteAllTip.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotkeysDeleteAllTip : SimpleBaseWindow
    {
        private GameHotKeyDragDlg mainForm = null;
        public GameHotkeysDeleteAllTip(GameHotKeyDragDlg mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Owner = mainForm;
            // If the owner is hidden or minimized, the tip is centred on the screen instead of on
            // the owner, so it still appears where it can be seen.
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            // Show is modeless, so the caller carries on at once while the tip stays open.
            Show();
        }

        public void CloseWnd()
        {
            Close();
        }


        private void CloseWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the window with the mouse for as long as the button is held on the grid.
            DragMove();
        }
    }
}
