/*
 * Provides a small tip window tied to another window, with one of two layouts picked at
 * construction. SetTextAndShowMessageWindow sets plain text, centres the tip over that window,
 * shows it without blocking and starts a 10-second timer that hides it. ShowMsgWnd binds the text
 * to a resource key and shows it modally. A checkbox switches off a global tip setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.PublicComponents
{
    /// <summary>
    /// PublicMessageBoxEx.xaml 的交互逻辑
    /// </summary>
    public partial class PublicMessageBoxEx : SimpleBaseWindow
    {
        /// <summary>
        /// The timer is kept in a field so a later call can stop the previous one before starting a
        /// new one.
        /// </summary>
        private DispatcherTimer m_CloseWindiwTimer = null;
        private Window _window;

        public PublicMessageBoxEx(Window mainForm, int style = 0) : base(mainForm)
        {
            InitializeComponent();
            ShowInTaskbar = false;
            _window = mainForm;
            // Mode 0 shows _style1 at 450×60. Mode 1 shows _style2 at width 230 and keeps the XAML
            // height. Any other value leaves the XAML visibility and size unchanged.
            ChangePopupStyle(style);
        }

        void ChangePopupStyle(int mode)
        {
            switch (mode)
            {
                case 0:
                    _style1.Visibility = Visibility.Visible;
                    _style2.Visibility = Visibility.Hidden;
                    this.Width = 450;
                    this.Height = 60;
                    break;
                case 1:
                    {
                        _style1.Visibility = Visibility.Hidden;
                        _style2.Visibility = Visibility.Visible;
                        this.Width = 230;

                    }
                    break;


            }
        }

        ///设置文本并显示，到达时间后自动隐藏。
        public void SetTextAndShowMessageWindow(string text)
        {
            c_MessageLable.Text = text;
            // When _window is set, the next two lines overwrite this position with a fully centred
            // one. For example, a 800-wide window at Left 100 and a 450-wide tip give Left = 100 +
            // (800 − 450) / 2 = 275.
            ChangeWindowLocation();
            if (_window != null)
            {
                Left = _window.Left + (_window.Width - Width) / 2f;
                Top = _window.Top + (_window.Height - Height) / 2f;
            }
            Show();

            HideMessageWindow();

        }
        /// <summary>
        /// 清空删除上一个Timer，并启动新的。
        /// </summary>
        public void HideMessageWindow()
        {
            if (m_CloseWindiwTimer != null)
            {
                // The old timer is stopped so its Tick cannot hide a message shown by a newer call
                // before that message's own 10 seconds pass.
                m_CloseWindiwTimer.Stop();
                m_CloseWindiwTimer = null;
            }

            m_CloseWindiwTimer = new System.Windows.Threading.DispatcherTimer();
            // The tip hides 10000 ms (10 seconds) after each call.
            m_CloseWindiwTimer.Interval = TimeSpan.FromMilliseconds(10000);
            m_CloseWindiwTimer.Tick += HideMessageWindowTimeFunc;
            m_CloseWindiwTimer.Start();
        }
        /// <summary>
        /// 提示窗口计时器，到达时间自动隐藏窗口
        /// </summary>
        public void HideMessageWindowTimeFunc(object sender, EventArgs e)
        {
            // Hide rather than Close keeps the window instance reusable, so Show can be called on
            // it again.
            Hide();
        }

        /// <summary>
        /// 改变窗口位置
        /// </summary>
        public void ChangeWindowLocation()
        {
            if (_window != null && _window.IsVisible)
            {
                Left = _window.Left + (_window.Width - this.Width) / 2f;
                // The top edge is placed at the other window's vertical middle rather than
                // centring the tip's own height there.
                Top = _window.Top + _window.Height / 2f;
            }
        }

        /// <summary>
        /// 显示提示框，动态语言
        /// </summary>
        /// <param name="textCode">动态字符</param>
        public void ShowMsgWnd(string textCode)
        {
            // A resource reference makes the text follow the resource dictionary, so replacing the
            // language resources updates the text while the dialog is open.
            this._showTip.SetResourceReference(TextBlock.TextProperty, textCode);
            ChangeWindowLocation();
            // ShowDialog blocks the caller until the tip is closed, for example through the title
            // bar close button.
            ShowDialog();
        }

        #region 标题栏处理
        private void TitleBarMLBtnDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        private void TitleBarCloseBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Checking writes false to the global singleton setting. Unchecking has no handler here,
        /// so it does not restore the setting.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            //不再提示
            GlobalSettingValue.getInstance().SetDirectionSpeedIsTip(false);
        }
    }
}
