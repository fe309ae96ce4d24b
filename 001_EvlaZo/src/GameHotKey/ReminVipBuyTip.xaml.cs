/*
 * A topmost reminder window owned by and centred on its parent. The closeMode field decides what
 * its buttons do. The plain constructor leaves closeMode at 0, so the buttons close the window for
 * good. The text constructor binds the message to a resource key and sets closeMode to 1, so the
 * buttons only hide the window and it can be shown again.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using EvlaZo.BaseWindow;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// ReminVipBuyTip.xaml 的交互逻辑
    /// </summary>
    public partial class ReminVipBuyTip : SimpleBaseWindow
    {
        /// <summary>
        /// The value 0 means the buttons close the window, and any other value means they hide it.
        /// </summary>
        public int closeMode = 0;

        public ReminVipBuyTip(Window parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            ShowInTaskbar = false;
            Owner = parentWnd;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public ReminVipBuyTip(Window parentWnd,string show,int mode = 0) : base(parentWnd)
        {
            InitializeComponent();

            ShowInTaskbar = false;
            Owner = parentWnd;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The run's text is bound to the resource named by show. Its text therefore follows
            // that resource if the resource changes.
            ShowText.SetResourceReference(Run.TextProperty, show);

            // This is set to 1 whatever mode is passed.
            closeMode = 1;
        }

        public void ShowWnd()
        {
            // Topmost keeps the reminder above other windows while it is shown.
            this.Topmost = true;
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            if (closeMode == 0) {
                CloseWnd();
            } else { 
                this.Hide();
            }
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // This follows the same close-or-hide rule as HideWnd_Click.
            if (closeMode == 0)
            {
                CloseWnd();
            }
            else
            {
                this.Hide();
            }            
        }

        /// <summary>
        /// 鼠标拖航控制界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
