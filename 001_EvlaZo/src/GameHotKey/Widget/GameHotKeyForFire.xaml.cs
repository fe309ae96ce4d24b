/*
 * Provides a grid hotkey widget with a single key input box. A non-null parent dialog gives it an
 * input controller bound to c_InputWidget. Key codes are passed on to that controller, and
 * hovering over the widget reveals a close button that asks the parent to remove it.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForFire.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForFire : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg m_setDlg;
        public GameHotKeyForFire(GameHotKeyDragDlg parent)
        {
            this.InitializeComponent();
            // Without a parent, no controller is created. Clear copes with that through the
            // null-conditional call, but checkInputText and the close handler expect a parent.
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

        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            m_setDlg.removeWidget(this);
            // Marking the routed event handled stops the click from bubbling to enclosing elements
            // after the widget is removed.
            e.Handled = true;
        }
        public void checkInputText(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtl.keyInputCheck(inputWidget, keycode);
        }

        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
        }
    }
}
