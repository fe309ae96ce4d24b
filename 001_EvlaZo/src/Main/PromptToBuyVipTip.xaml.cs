/*
 * Shows a small prompt window owned by the main devices window. ShowWnd displays it, places it
 * over the hot-key display window when that window exists, and gives focus back to the main
 * window. The close button closes it, and pressing on its grid lets the user drag it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.ViewModel;

namespace EvlaZo.Main {
    public partial class PromptToBuyVipTip : SimpleBaseWindow {

        DevicesMainWindow mainWnd = null;

        public PromptToBuyVipTip(DevicesMainWindow mainWnd) : base(mainWnd) {

            this.mainWnd = mainWnd;

            InitializeComponent();

            if (mainWnd.getGameHotKeyShowWnd() != null && mainWnd.getGameHotKeyShowWnd().IsVisible) {
                Owner = mainWnd;
            }
            else {
                Owner = mainWnd;
            }
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        public void ShowWnd() {
            Show();
            moveDialog();
            mainWnd.Focus();
        }


        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWnd() {
            Close();
        }

        public void moveDialog() {
            if (mainWnd != null && mainWnd.getGameHotKeyShowWnd() != null) {
                // Centres the prompt horizontally on the hot-key window. For example, a hot-key
                // window at Left 100 and Width 400 with a 300-wide prompt gives 100 + (400 − 300)
                // / 2 = 150, and Top sits 10 below the hot-key window's top.
                this.Left = mainWnd.getGameHotKeyShowWnd().Left + (mainWnd.getGameHotKeyShowWnd().Width - this.Width) / 2;
                this.Top = mainWnd.getGameHotKeyShowWnd().Top + 10;
            }
        }

        private void _Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e){
            this.DragMove();
        }
    }
}
