/*
 * Shows a payment confirmation tip over the connection manager window unless the user has chosen
 * never to see it again. The checkbox saves that choice as soon as it changes, and both buttons
 * only close the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.AppCenter
{
    /// <summary>
    /// PaymentConfireTip.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentConfireTip : SimpleBaseWindow
    {
        private ConnectManagerWindow coneWnd;

        public PaymentConfireTip(ConnectManagerWindow coneWnd) : base(coneWnd)
        {
            this.coneWnd = coneWnd;

            this.ShowInTaskbar = false;

            InitializeComponent();

            this.Owner = coneWnd;

            // A hidden or minimized owner gives no useful place to center on, so the tip centers
            // on the screen instead.
            if (!this.Owner.IsVisible || this.coneWnd.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
        }

        public void ShowWnd()
        {
            // The saved flag is true once the never-notify box has been checked, so the tip then
            // stays hidden.
            if (!GlobalSettingValue.getInstance().getPaymentConfirmTip())
            {
                this.Show();
            }
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }


        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(false);
        }


        private void doNeverNotify(bool flag)
        {
            // Saves on each check or uncheck, not when the window closes.
            GlobalSettingValue.getInstance().savePaymentConfirmTip(flag);
        }

        private void Wnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be moved by dragging anywhere that raises this handler.
            this.DragMove();
        }
    }
}
