/*
 * Modal popup for changing the virtual aim's colour, owned by the hot-key drag dialog. ShowWnd
 * centres it on that owner and blocks in ShowDialog until it closes. Confirming applies the colour
 * picker's selected brush to the virtual-aim hot key and calls its HotKeySaveStateChanged with
 * true. The popup stays open after confirming.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.Main
{
    /// <summary>
    /// VirAimStyleChangePopup.xaml 的交互逻辑
    /// </summary>
    public partial class VirAimStyleChangePopup : SimpleBaseWindow
    {
        GameHotKeyDragDlg _hotSetWnd = null;
        GameHotKeyForVirtualAim _hotKeyVirtualAim = null;
        public VirAimStyleChangePopup(GameHotKeyDragDlg wnd, GameHotKeyForVirtualAim hotKeyVirtualAim) : base(wnd)
        {
            InitializeComponent();
            _hotSetWnd = wnd;
            _hotKeyVirtualAim = hotKeyVirtualAim;
            this.Owner = wnd;
        }

        public void ShowWnd()
        {
            // Position is set before ShowDialog because ShowDialog blocks until the popup closes;
            // MoveLocation needs the Owner set in the constructor.
            MoveLocation();
            ShowDialog();
        }
        public void CloseWnd() { Close(); }

        public void MoveLocation()
        {
            Left = Owner.Left + (Owner.Width - Width) / 2;
            Top = Owner.Top + (Owner.Height - Height) / 2;
        }

        #region 关闭窗口点击事件
        /// <summary>
        /// 关闭窗口点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        /// <summary>
        /// 移动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Confim_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the picker exists and has a selected brush.
            if (_colorPicker != null && _colorPicker.SelectedBrush != null)
            {
                _hotKeyVirtualAim.ChangeVirAimColor(_colorPicker.SelectedBrush);
                _hotKeyVirtualAim.HotKeySaveStateChanged(true);
            }
        }
        #endregion
    }
}
