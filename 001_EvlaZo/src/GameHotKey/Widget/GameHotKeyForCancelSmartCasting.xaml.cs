/*
 * Wraps a hot-key input box for cancelling smart casting inside a GameHotKeyDragDlg. The
 * constructor ties a GameHotKeyInputControl to the XAML input widget, and the get, set and check
 * methods hand key parsing, display text and width to that control. Hovering shows a close button,
 * and clicking it asks the owning dialog to remove this widget.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using Newtonsoft.Json;
using EvlaZo.ViewModel;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForCancelSmartCasting.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForCancelSmartCasting : GameHotKeyGridWidget
    {
        private GameHotKeyDragDlg m_setDlg;
        public GameHotKeyForCancelSmartCasting(GameHotKeyDragDlg parent)
        {
            InitializeComponent();
            // Input method is turned off so key presses arrive as raw keys instead of composed
            // text.
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(c_InputWidget, false);
            // Without a parent, m_inputCtl stays null, so the text and width methods need an
            // instance built with a parent; Clear tolerates the null.
            if (null != parent)
            {
                m_setDlg = parent;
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
            // Marks the click as handled so it does not bubble to parent elements.
            e.Handled = true;
        }

        public void setInputText(string text)
        {
            checkInputText(c_InputWidget, text);
        }
        
         public string getInputText()
         {
                return  m_inputCtl.ShowText;
         }
        public double getInputTextWidthUI()
        {
            return  m_inputCtl.HotKeyLoadingWidth;
        }
         public void checkInputText(PublicHotKeyForInputWidget inputWidget , string keycode)
         {
             m_inputCtl.InitCheckMixKeyOrSingleKey(inputWidget, keycode);
         }

        public override void Clear()
        {
            base.Clear();
            this.m_inputCtl?.Clear();
  
        }
    }
}
