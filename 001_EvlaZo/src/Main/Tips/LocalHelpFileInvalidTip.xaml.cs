/*
 * Shows a tip about an invalid local help file, attached to whichever window is currently visible.
 * The constructor picks the owner in priority order: the visible window from getGameHotKeyDragDlg,
 * then the visible window from getGameHotKeyShowWnd, then the main window. It centers on that
 * owner unless the owner is hidden or the main window is minimized. Both buttons route to
 * CloseWnd, which hides rather than closes the window, so ShowWnd can show the same instance
 * again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace EvlaZo.Main.Tips
{
	/// <summary>
	/// 本地帮助文件无效提示界面
	/// </summary>
	public partial class LocalHelpFileInvalidTip : EvlaZo.BaseWindow.SimpleBaseWindow
	{
		/// <summary>
		/// 主窗口
		/// </summary>
		private DevicesMainWindow mainForm;

		/// <summary>
		/// 参数构造函数
		/// </summary>
		/// <param name="mainForm"></param>
		public LocalHelpFileInvalidTip(DevicesMainWindow mainForm) : base(mainForm)
		{
			this.mainForm = mainForm;
			// The tip is kept off the taskbar and on top so it stays visible above whichever owner
			// is chosen below.
			this.ShowInTaskbar = false;
            this.Topmost = true;
			InitializeComponent();

            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyShowWnd();
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                {
                    this.Topmost = true;
                }
                this.Owner = mainForm;
            }
			// WindowStartupLocation only takes effect when the window is first shown, so it is
			// settled here in the constructor. A hidden owner or a minimized main window leaves no
			// visible area to center on, so the screen is used instead.
			if (!this.Owner.IsVisible ||
				 mainForm.WindowState == WindowState.Minimized)
			{
				this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}
			else
			{
				this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}
		}

		/// <summary>
		/// 显示TIP命令
		/// </summary>
		public void ShowWnd()
		{
			this.Show();
			// Focus goes back to the main window so that showing the tip does not take keyboard
			// input away from it.
			mainForm.Focus();
		}

		/// <summary>
		/// 关闭TIP命令
		/// </summary>
		public void CloseWnd()
		{
			this.Hide();
            mainForm.TroubleshootDisplayFocus();
		}

		/// <summary>
		/// 关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OkBtn_Click(object sender, RoutedEventArgs e)
		{
			this.CloseWnd();
		}

		/// <summary>
		/// 关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HideWnd_Click(object sender, RoutedEventArgs e)
		{
			this.CloseWnd();
		}

		/// <summary>
		/// 窗口加载完成事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NotSupportMultiTouchWnd_Loaded(object sender, RoutedEventArgs e)
		{
		}

        /// <summary>
        /// 窗口可拖动，鼠标按下-->可拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
	}
}
