/*
 * Provides a grid hotkey widget for a macro key with a single input box. Unlike the other widgets,
 * it accepts key text as a string and passes it to the controller's mixed-or-single key check
 * without parsing it to an integer. It can report the controller's display text and width, and its
 * edit button hands the widget to the parent dialog to switch setup views.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForMacro.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForMacro : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg m_setDlg;
        public GameHotKeyForMacro(GameHotKeyDragDlg parent)
        {
            this.InitializeComponent();
            // Disabling the input method editor on the box means keystrokes reach it as raw keys
            // rather than composed text. This runs before the parent check, so it applies even
            // without a parent.
            InputMethod.SetIsInputMethodEnabled(this.c_InputWidget, false);
            if (null != parent)
            {
                m_setDlg = parent;
                m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
            }
        }

        void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            this.c_closeBtn.Visibility = Visibility.Visible;
        }

        void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            this.c_closeBtn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 点击删除当前热键操作
        /// </summary>
        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            m_setDlg.removeWidget(this);
            e.Handled = true;
        }

        /// <summary>
        /// 设置输入文字
        /// </summary>
        public void setInputText(string text)
        {
            // The string is forwarded unchanged, so combinations or single keys are left for
            // InitCheckMixKeyOrSingleKey to interpret.
            checkInputText(c_InputWidget, text);
        }

        /// <summary>
        /// 获取输入框文字
        /// </summary>
        public string getInputText()
        {
            return m_inputCtl.ShowText;
        }

        public double getInputTextWidthUI()
        {
            // The controller supplies this width, which lets the caller size the input box without
            // measuring the text itself.
            return m_inputCtl.HotKeyLoadingWidth;
        }

        public void checkInputText(PublicHotKeyForInputWidget inputWidget, string keycode)
        {
            m_inputCtl.InitCheckMixKeyOrSingleKey(inputWidget, keycode);
        }

        private void c_editBtn_Click(object sender, RoutedEventArgs e)
        {
            // The parent receives false together with this widget and decides which setup view to
            // show.
            m_setDlg.SwitchHotKeySetOrMarcoSetUI(false, this);
        }

        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
        }
    }
}
