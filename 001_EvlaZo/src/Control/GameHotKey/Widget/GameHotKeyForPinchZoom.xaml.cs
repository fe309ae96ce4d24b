/*
 * Code-behind for a resizable pinch-zoom hotkey widget placed on the hotkey setup window's panel,
 * holding a ZoomMin and a ZoomMax key box. Each box is driven by a GameHotKeyInputControl, which
 * keeps the text shown for a key. GetDataModel turns that text back into key codes and turns the
 * widget's canvas position and size into fractions of the panel. It writes both, with the sync
 * flag, into the view model's data model.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.DragControl;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.Control.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForPinchZoom.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForPinchZoom : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg m_gameHotKeyMainWnd = null;
        ArrangementDragUI m_dragSizeRect = null;
        public GameHotKeyForPinchZoom(GameHotKeyDragDlg wnd)
        {
            m_gameHotKeyMainWnd = wnd;
            this.InitializeComponent();
            // Turning off the input method on both boxes keeps IME composition from intercepting
            // the keys typed into them.
            PART_ZoomMin.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            PART_ZoomMax.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            // Without a window the two input controls stay null, so the key getters and setters
            // below need a widget built with a window; Clear tolerates the null.
            if (null != wnd)
            {
                this.m_inputCtl = new GameHotKeyInputControl(this, wnd, PART_ZoomMin);
                this.m_inputCtl1 = new GameHotKeyInputControl(this, wnd, PART_ZoomMax);
            }
            
            // Adds corner-only resize handles in the pinch-zoom color; the Contains check keeps
            // them from being added to Children twice.
            m_dragSizeRect = new ArrangementDragUI(this, Direction.CORNERS_ONLY, GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString(), GameHotkeyConstant.GAME_HOT_HEY_PINCH_ZOOM_COLOR);
            m_dragSizeRect.Visibility = Visibility.Visible;
            if (!this.Children.Contains(m_dragSizeRect)) this.Children.Add(m_dragSizeRect);
        }

        private void PART_Close_Click(object sender, MouseButtonEventArgs e)
        {
            if (null != m_gameHotKeyMainWnd) m_gameHotKeyMainWnd.removeWidget(this);
            // Marking the mouse-down handled keeps it from bubbling on to parent elements after
            // the widget is removed.
            e.Handled = true;
        }

        private void PART_MouseEnter(object sender, MouseEventArgs e)
        {
            this.PART_Close.Visibility = Visibility.Visible;
        }

        private void PART_MouseLeave(object sender, MouseEventArgs e)
        {
            this.PART_Close.Visibility = Visibility.Collapsed;
        }

        public void SetZoomMinKey(int keyCodeNum)
        {
            this.m_inputCtl.keyInputCheck(this.PART_ZoomMin, keyCodeNum);
        }

        public string GetZoomMinKey()
        {
            return this.m_inputCtl.ShowText;
        }

        public void SetZoomMaxKey(int keyCodeNum)
        {
            this.m_inputCtl1.keyInputCheck(this.PART_ZoomMax, keyCodeNum);
        }

        public string GetZoomMaxKey()
        {
            return this.m_inputCtl1.ShowText;
        }

        /// <summary>
        /// 更新窗口最大尺寸
        /// </summary>
        /// <param name="maxSize"></param>
        public void RefreshMaxSize(int maxSize)
        {
            this.MaxWidth = maxSize;
            this.MaxHeight = maxSize;
        }

        /// <summary>
        /// 设置位置改变状态
        /// </summary>
        /// <param name="isChanged"></param>
        public void HotKeySaveStateChanged(bool isChanged)
        {
            if (isChanged)
            {
                m_gameHotKeyMainWnd?.setStateChanged();
            }
            else
            {
                m_gameHotKeyMainWnd?.setStateNoChanged();
            }
        }

        public PinchZoomDataModel GetDataModel()
        {
            if (null != this.DataContext && this.DataContext is GameHotKeyForPinchZoomViewModel)
            {
                var viewModel = this.DataContext as GameHotKeyForPinchZoomViewModel;
                // Position and size are stored relative to the panel, rounded to six decimals.
                // Left 192 on a 1920-wide panel gives 0.1, and a width of 240 gives 0.125. An
                // unset Canvas.Left is NaN and carries through into ViewRect.
                double postX = Math.Round((double)Canvas.GetLeft(this) / m_gameHotKeyMainWnd.HotKeySetPanel.Width, 6);
                double postY = Math.Round((double)Canvas.GetTop(this) / m_gameHotKeyMainWnd.HotKeySetPanel.Height, 6);
                double postWidth = Math.Round(this.Width / m_gameHotKeyMainWnd.HotKeySetPanel.Width, 6);
                double postHeight = Math.Round(this.Height / m_gameHotKeyMainWnd.HotKeySetPanel.Height, 6);

                viewModel.DataModel.ViewRect = new Rect(postX, postY, postWidth, postHeight);
                // Key codes are read back from the text the input controls display, not kept
                // separately.
                viewModel.DataModel.ZoomMinKey = KeyCodeMap.getKeyCode(this.m_inputCtl.ShowText);
                viewModel.DataModel.ZoomMaxKey = KeyCodeMap.getKeyCode(this.m_inputCtl1.ShowText);
                viewModel.DataModel.IsSyncFlag = this.IsSync;
                return viewModel.DataModel;
            }
            // Returns null when the DataContext is not a pinch-zoom view model.
            return null;
        }

        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
            m_inputCtl1?.Clear();
        }
    }
}
