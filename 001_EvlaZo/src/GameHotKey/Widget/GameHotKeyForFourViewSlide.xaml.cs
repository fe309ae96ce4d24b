/*
 * Provides a grid hotkey widget with four key inputs: top, bottom, left and right. Each input box
 * gets its own input controller when a parent dialog is supplied. Each set*Text method parses its
 * text into an integer key code and passes it through the matching check*Text method to that
 * side's controller. Each get*Text method reads the display text back from the same controller,
 * and Clear resets the base widget and then all four controllers.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForFourViewSlide.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForFourViewSlide : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg m_setDlg;
        public GameHotKeyForFourViewSlide(GameHotKeyDragDlg parent)
        {
            this.InitializeComponent();
            // With a null parent the four controllers stay null. Clear tolerates that, but every
            // getter, setter and check method dereferences them.
            if (null != parent)
            {
                m_setDlg = parent;
                m_inputCtlTop = new GameHotKeyInputControl(this, parent, c_InputTop);
                m_inputCtlBottom = new GameHotKeyInputControl(this, parent, c_InputBottom);
                m_inputCtlLeft = new GameHotKeyInputControl(this, parent, c_InputLeft);
                m_inputCtlRight = new GameHotKeyInputControl(this, parent, c_InputRight);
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
            e.Handled = true;
        }

        public void setTopText(string text)
        {
            // The text is treated as a numeric key code. After parsing, the setter follows the
            // same path as a direct call to checkInputTextTop; the other three setters mirror this
            // for their own box.
            int keycode = StringHelper.ParseInt(text);
            checkInputTextTop(c_InputTop, keycode);
        }

        public void setBottomText(string text)
        {
            int keycode = StringHelper.ParseInt(text);
            checkInputTextBottom(c_InputBottom, keycode);
        }

        public void setLeftText(string text)
        {
            int keycode = StringHelper.ParseInt(text);
            checkInputTextLeft(c_InputLeft, keycode);
        }

        public void setRightText(string text)
        {
            int keycode = StringHelper.ParseInt(text);
            checkInputTextRight(c_InputRight, keycode);
        }

        public string getTopText()
        {
            // The value comes from the controller rather than from the input box, so it reflects
            // whatever keyInputCheck last accepted.
            return m_inputCtlTop.ShowText;
        }

        public string getBottomText()
        {
            return m_inputCtlBottom.ShowText;
        }

        public string getLeftText()
        {
            return m_inputCtlLeft.ShowText;
        }
        public string getRightText()
        {
            return m_inputCtlRight.ShowText;
        }



        public void checkInputTextTop(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            // Each check method is tied to one controller regardless of which input widget is
            // passed, so the widget and controller must belong to the same side.
            m_inputCtlTop.keyInputCheck(inputWidget, keycode);
        }
        public void checkInputTextBottom(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlBottom.keyInputCheck(inputWidget, keycode);
        }
        public void checkInputTextLeft(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlLeft.keyInputCheck(inputWidget, keycode);
        }
        public void checkInputTextRight(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlRight.keyInputCheck(inputWidget, keycode);
        }


        public override void Clear()
        {
            // The base widget is cleared first, then each side's controller in turn.
            base.Clear();
            m_inputCtlTop?.Clear();
            m_inputCtlBottom?.Clear();
            m_inputCtlLeft?.Clear();
            m_inputCtlRight?.Clear();
        }
    }
}
