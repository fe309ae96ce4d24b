using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    /// <summary>
    /// The key editor's message box: a title, a text and the buttons the caller picks (ok and
    /// cancel, only ok, or only the close mark). Callers hook their own handlers to okBtn; every
    /// button also hides the box, which the editor's warnTip shows again.
    /// </summary>
    public partial class KeyPopShow : SimpleBaseWindow
    {
        public KeyPopShow(Window owner, string title) : base(owner)
        {
            InitializeComponent();
            titleLabel.Text = title;
            okBtn.Content = CommonHelper.GetLanguageStr("tg.app.btn.ok");
            cancelBtn.Content = CommonHelper.GetLanguageStr("tg.app.btn.cancel");
            if (owner != null && owner.IsVisible)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        public void ShowOkAndCancelBtn()
        {
            SetButtons(Visibility.Visible, Visibility.Visible, Visibility.Collapsed);
        }

        public void ShowOnlyOkBtn()
        {
            SetButtons(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed);
        }

        public void ShowOnlyCloseBtn()
        {
            SetButtons(Visibility.Collapsed, Visibility.Collapsed, Visibility.Visible);
        }

        /// <summary>
        /// Shows the text and waits until the box is closed.
        /// </summary>
        public void ShowWnd(string msg)
        {
            showLabel.Text = msg;
            ShowDialog();
        }

        /// <summary>
        /// Shows the text and returns at once.
        /// </summary>
        public void ShowNoModeWnd(string msg)
        {
            showLabel.Text = msg;
            Show();
        }

        public void ShowNoModeWndLeftAlign(string msg)
        {
            showLabel.TextAlignment = TextAlignment.Left;
            ShowNoModeWnd(msg);
        }

        private void SetButtons(Visibility ok, Visibility cancel, Visibility close)
        {
            okBtn.Visibility = ok;
            cancelBtn.Visibility = cancel;
            closeBtn.Visibility = close;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
