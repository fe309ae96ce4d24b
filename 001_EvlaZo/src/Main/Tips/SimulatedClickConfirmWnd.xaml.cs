/*
 * Asks the user to confirm a retry of simulated clicks. ShowWnd fills in the title and message, OK
 * sets isRetry to true, Cancel sets it to false, and both close the window. The caller reads the
 * answer back through GetisRetry. The constructor also makes sure the config directory and an
 * empty connectlist.ini exist under the temp path.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using EvlaZo.Common;

namespace EvlaZo.Main.Tips
{
    public partial class SimulatedClickConfirmWnd : BaseWindow.SimpleBaseWindow
    {
        /** 启动主窗体对象 */
        private DevicesMainWindow mainForm = null;
        private string device_id = null;
        /// <summary>
        /// Ends with a separator, so the file name is appended directly to it.
        /// </summary>
        private readonly string DstConfigPath = Constants.TG_TEMP_PATH + "\\resource\\config\\";
        private string DstIniPath = null;
        /// <summary>
        /// Stays false unless OK is clicked, so closing through the hide button counts as no retry.
        /// </summary>
        bool isRetry = false;
        
        /** 构造函数 */
        public SimulatedClickConfirmWnd(DevicesMainWindow mainForm, string device_id) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.device_id = device_id;
            InitializeComponent();
            //把任务栏里的图标去掉
            this.ShowInTaskbar = false;
            Owner = mainForm;
            //设置窗口打开的位置
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DstIniPath = DstConfigPath + "connectlist.ini";
            // The directory must exist before File.Create, which fails on a missing path.
            if (!Directory.Exists(DstConfigPath))
            {
                Log.UserNotice(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Profile path does not exist, Create a new profile path");
                Directory.CreateDirectory(DstConfigPath);
            }
            // Creates the file only when it is missing, so existing contents are kept. Dispose
            // releases the handle that File.Create leaves open.
            if (!File.Exists(DstIniPath))
            {
                File.Create(DstIniPath).Dispose();
            }
        }

        /** 显示窗口 */
        public void ShowWnd(string tip,string info)
        {
            titleLabel.Text = tip;
            showLabel.Text = info;
            Show();
        }

        /** 关闭窗口 */
        public void CloseWnd()
        {
            Close();
        }

        //隐藏
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        /// <summary>
        /// sendkey重试获取
        /// </summary>
        public bool GetisRetry()
        {
            return isRetry;
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            isRetry = false;
            CloseWnd();
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            isRetry = true;
            CloseWnd();
        }
        // 拖动窗口
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove(); //左键移动程序
        }
    }
}
