/*
 * Edits a plain hotkey on the drag dialog. It has a key field with the input method disabled,
 * whose capture and display text come from GameHotKeyInputControl, and a close button that appears
 * while the pointer is over the widget. Closing asks the owning dialog to remove this widget.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForDefault.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForDefault : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg m_setDlg;

        public GameHotKeyForDefault(GameHotKeyDragDlg parent)
        {
            InitializeComponent();
            InputMethod.SetIsInputMethodEnabled(c_InputWidget, false);
            if (parent is not null)
            {
                m_setDlg = parent;
                // The controller is created only with a parent, which is why Clear uses a
                // null-conditional call.
                m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
            }
        }

        private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Visible;
        }

        private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Hidden;
        }

        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            m_setDlg.removeWidget(this);
            // Handled so the close click does not keep routing to the elements containing the
            // widget.
            e.Handled = true;
        }

        public void setInputText(string text)
        {
            checkInputText(c_InputWidget, text);
        }

        public string getInputText()
        {
            return m_inputCtl.ShowText;
        }

        public double getInputTextWidthUI()
        {
            return m_inputCtl.HotKeyLoadingWidth;
        }
        public void checkInputText(PublicHotKeyForInputWidget inputWidget, string keycode)
        {
            m_inputCtl.InitCheckMixKeyOrSingleKey(inputWidget, keycode);
        }

        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
        }
    }
}
