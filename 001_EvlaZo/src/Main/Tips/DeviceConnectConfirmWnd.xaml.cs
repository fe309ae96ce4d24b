/*
 * Asks the user whether to connect to a device and stores the answer for that device in
 * connectlist.ini, under the temporary config directory. The constructor makes sure the directory
 * and the file both exist, so every later write has a target. Each button sets ConfirmConnect (1
 * for OK, 0 for cancel, 2 for hide), writes it and the product name under a section named by the
 * device id, then closes the window. The never-notify checkbox writes its flag as soon as it is
 * toggled, and the getters return the values held in the fields.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Main.IniConfig;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// Interaction logic for DeviceConnectConfirmWnd.xaml
    /// </summary>
    public partial class DeviceConnectConfirmWnd : SimpleBaseWindow
    {

        DevicesMainWindow mainForm = null;
        string productName = null;
        string deviceId = null;
        /// <summary>
        /// The directory path ends in a backslash, so the constructor can append the INI file name
        /// directly.
        /// </summary>
        string DstConfigPath = Constants.TG_TEMP_PATH + @"\resource\config\";//配置文件目录
        string DstIniPath = null; //connectlist.ini文件路径
        int NeverNotify = 0;//不再提示
        int ConfirmConnect = 0;//是否连接

        public DeviceConnectConfirmWnd(DevicesMainWindow mainForm, string deviceId, string productName) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.productName = productName;
            this.deviceId = deviceId;
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Owner = mainForm;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DeviceName.Text = productName;
            DstIniPath = DstConfigPath + "connectlist.ini";

            if (!Directory.Exists(DstConfigPath))
            {
                Log.UserNotice(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Profile path does not exist, Create a new profile path");
                Directory.CreateDirectory(DstConfigPath);
            }
            if (!File.Exists(DstIniPath))
            {
                // File.Create opens a stream. Disposing it at once leaves an empty file and
                // releases the handle, so WriteIni can open the file later.
                File.Create(DstIniPath).Dispose();
            }
        }
        /// <summary>
        /// 展示窗口
        /// </summary>
        /// <param name="id"></param>
        public void ShowWnd(string id)
        {
            // Replaces the product name set in the constructor with the given id as the displayed
            // text.
            DeviceName.Text = id;
            this.Show();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWnd()
        {
            // Close, unlike Hide, ends this instance, so it cannot be shown again.
            this.Close();
        }
        public int GetNoLongerConnectedValue()
        {
            return NeverNotify;
        }
        public int GetConfirmConnectValue()
        {
            return ConfirmConnect;
        }
        /// <summary>
        /// 不再提示连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            // The field and the INI entry change together, so the stored flag follows each toggle
            // even if the dialog is then cancelled.
            NeverNotify = 1;
            IniConfig.IniConfig.WriteIni(deviceId, "NeverNotify", 1, DstIniPath);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            NeverNotify = 0;
            IniConfig.IniConfig.WriteIni(deviceId, "NeverNotify", 0, DstIniPath);
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            // The value 2 marks dismissal by the hide button, apart from cancel (0) and OK (1).
            // The product name is written into the same device section.
            ConfirmConnect = 2;
            IniConfig.IniConfig.WriteIni(deviceId, "ConfirmConnect", 2, DstIniPath);
            IniConfig.IniConfig.WriteIni(deviceId, "productName", productName, DstIniPath);
            CloseWnd();
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfirmConnect = 0;
            IniConfig.IniConfig.WriteIni(deviceId, "ConfirmConnect", 0, DstIniPath);
            IniConfig.IniConfig.WriteIni(deviceId, "productName", productName, DstIniPath);
            CloseWnd();
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfirmConnect = 1;
            IniConfig.IniConfig.WriteIni(deviceId, "ConfirmConnect", 1, DstIniPath);
            IniConfig.IniConfig.WriteIni(deviceId, "productName", productName, DstIniPath);
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
