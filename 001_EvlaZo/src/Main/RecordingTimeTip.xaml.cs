/*
 * Shows a small owned tip window with a recording status and a time in two labels. Both labels are
 * green-yellow while recording and red otherwise. The owner places the window through SetPos, and
 * ShowWnd hands focus back to the owner after showing the tip.
 */
using System;
using System.Windows.Threading;
using EvlaZo.BaseWindow;
using System.Threading.Tasks;

namespace EvlaZo.Main
{
    /// <summary>
    /// RecordingTimeTip.xaml 的交互逻辑
    /// </summary>
    public partial class RecordingTimeTip : SimpleBaseWindow
    {
        private readonly TaskScheduler _syncContextTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        private DevicesMainWindow mainForm = null;

        public RecordingTimeTip(DevicesMainWindow mainForm) : base(mainForm)
        {
            this.mainForm = mainForm;
            InitializeComponent();
            ShowInTaskbar = false;
            // Owning the tip by mainForm keeps it in front of that window and closes it when that
            // window closes.
            this.Owner = mainForm;
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd()
        {
            this.Show();
            this.mainForm.Focus();
        }

        public void SetTime(bool recording, string status, string time)
        {
            // Both labels always get the same color, so the status and time match.
            if (recording)
            {
                showLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.GreenYellow);
                showLabel2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.GreenYellow);
            }
            else
            {
                showLabel.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                showLabel2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            showLabel.Text = status;
            showLabel2.Text = time;
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
        }

        /// <summary>
        /// 判断窗口是否已经显示
        /// </summary>
        /// <returns></returns>
        public bool IsShow()
        {
            return this.IsVisible;
        }

        /// <summary>
        /// 设置窗口坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetPos(int x, int y)
        {
            // Places the right edge 25 px past x: with x 800 and Width 200, Left is 625 and the
            // right edge is at 825. This needs an explicit Width, since an auto-sized Width is
            // NaN. Top sits 5 px above y.
            Left = x - Width + 25;
            Top = Convert.ToDouble(y - 5);
        }
    }
}
