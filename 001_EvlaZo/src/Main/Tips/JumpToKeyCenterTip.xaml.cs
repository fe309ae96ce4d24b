/*
 * Shows a small tip window just below the main window's key-mapping button and closes it on demand
 * or after ten seconds. ShowWnd opens it only while getKeyCenterTipPopState returns false, then
 * positions it, starts a fresh timer and gives focus back to the main window. The timer's Elapsed
 * handler marshals CloseWnd onto the UI thread. CloseWnd passes true to saveKeyCenterTipPopState
 * and asks the main window to restore its display focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;
using EvlaZo.Common;
using System.Timers;

namespace EvlaZo.Main.Tips
{
	/// <summary>
	/// 跳转按键中心提示界面
	/// </summary>
	public partial class JumpToKeyCenterTip : EvlaZo.BaseWindow.SimpleBaseWindow
	{
		/// <summary>
		/// 主窗口
		/// </summary>
		private DevicesMainWindow mainWnd;

		private System.Timers.Timer hideTimer;
        /// <summary>
        /// Auto-close delay in milliseconds: 10000 ms is ten seconds.
        /// </summary>
        private int timeNum = 10000;

		/// <summary>
		/// 参数构造函数
		/// </summary>
		/// <param name="mainWnd"></param>
		public JumpToKeyCenterTip(DevicesMainWindow mainWnd) : base(mainWnd)
		{
			this.mainWnd = mainWnd;
			InitializeComponent();
			this.Owner = mainWnd;
		}

		/// <summary>
		/// 显示TIP命令
		/// </summary>
		public void ShowWnd()
		{
            if (!SettingValue.getInstance().getKeyCenterTipPopState())
            {
                this.Show();
                this.moveDialog();
                this.initTimer();
                mainWnd.Focus();
            }
		}

        private void initTimer()
        {
            // Closing any earlier timer first keeps repeated ShowWnd calls from leaving an old
            // timer running that could close the tip early.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new System.Timers.Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.doHideTimerRun);
            hideTimer.Start();
        }


        private void doHideTimerRun(object source, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, but a window may only be
            // closed from its UI thread, hence the synchronous Invoke.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.CloseWnd();
                hideTimer.Close();
            }), null);
        }

		/// <summary>
		/// 关闭TIP命令
		/// </summary>
		public void CloseWnd()
		{
            try
            {
                this.Close();
                SettingValue.getInstance().saveKeyCenterTipPopState(true);
                mainWnd.TroubleshootDisplayFocus();
            }
            catch (Exception ex)
            {
                Log.SystemErr("Close Jupm KeyCenter error. " + ex.ToString());
            }
		}


        /// <summary>
		/// 移动整个窗口至顶部（主界面顶端）
		/// </summary>
        public void moveDialog()
        {
            if (mainWnd != null)
            {
                Point point_window = mainWnd._keyMappCenter_MainWindow_Top_Btn.PointToScreen(new Point(0, 0));
                // PointToScreen gives the button's top-left corner on screen. Example: a point of
                // (400, 100) with a DPI value of 1.5 gives Left 266.7 and Top 66.7 + 30 = 96.7,
                // placing the tip just under the button.
                this.Left = point_window.X / GetOSystem.getDpiValue();
                this.Top = point_window.Y / GetOSystem.getDpiValue() + 30;
            }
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
