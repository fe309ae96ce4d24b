/*
 * Code-behind for a resizable roulette-selection hotkey widget with a single key box, shown on the
 * hotkey setup window's panel. The key box is managed by a GameHotKeyInputControl whose displayed
 * text is the stored key. GetDataModel maps that text to a key code and saves the widget's
 * position and size as fractions of the panel into the view model's data model, together with the
 * sync flag.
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
    /// GameHotKeyForRouletteSelection.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForRouletteSelection : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg m_gameHotKeyMainWnd = null;

        ArrangementDragUI m_dragSizeRect = null;

        public GameHotKeyForRouletteSelection(GameHotKeyDragDlg wnd)
        {
            m_gameHotKeyMainWnd = wnd;
            this.InitializeComponent();
            // Disabling the input method lets the box take plain keystrokes without IME
            // composition.
            PART_Key.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            // With a null window no input control exists, so SetHotKey and GetHotKey need a widget
            // built with a window; Clear guards with a null check.
            if (null != wnd)
            {
                this.m_inputCtl = new GameHotKeyInputControl(this, wnd, PART_Key);
            }
            // Corner-only resize handles in the roulette-selection color, added to Children at
            // most once.
            m_dragSizeRect = new ArrangementDragUI(this, Direction.CORNERS_ONLY, GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString(), GameHotkeyConstant.GAME_HOT_HEY_ROULETTE_SELECTION_COLOR);
            m_dragSizeRect.Visibility = Visibility.Visible;
            if (!this.Children.Contains(m_dragSizeRect)) this.Children.Add(m_dragSizeRect);

        }

        private void PART_Close_Click(object sender, MouseButtonEventArgs e)
        {
            if (null != m_gameHotKeyMainWnd) m_gameHotKeyMainWnd.removeWidget(this);
            // Handled stops the click from bubbling to parent elements.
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

        public void SetHotKey(int keyCodeNum)
        {
            this.m_inputCtl.keyInputCheck(this.PART_Key, keyCodeNum);
        }

        public string GetHotKey()
        {
            return this.m_inputCtl.ShowText;
        }

        /// <summary>
        /// 更新窗口最大尺寸
        /// </summary>
        /// <param name="maxSize"></param>
        public void RefreshMaxSize(int maxSize)
        {
            // Width and height share one cap, so the widget cannot grow past a maxSize-by-maxSize
            // square.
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

        public RouletteSelectionDataModel GetDataModel()
        {
            if (null != this.DataContext && this.DataContext is GameHotKeyForRouletteSelectionViewModel)
            {
                var viewModel = this.DataContext as GameHotKeyForRouletteSelectionViewModel;
                // Example: Top 270 on a 1080-high panel stores 0.25. Values are rounded to six
                // decimals so they scale with any panel size. m_gameHotKeyMainWnd is read here
                // without a null check, so this needs a widget made with a window.
                double postX = Math.Round((double)Canvas.GetLeft(this) / m_gameHotKeyMainWnd.HotKeySetPanel.Width, 6);
                double postY = Math.Round((double)Canvas.GetTop(this) / m_gameHotKeyMainWnd.HotKeySetPanel.Height, 6);
                double postWidth = Math.Round(this.Width / m_gameHotKeyMainWnd.HotKeySetPanel.Width, 6);
                double postHeight = Math.Round(this.Height / m_gameHotKeyMainWnd.HotKeySetPanel.Height, 6);

                viewModel.DataModel.ViewRect = new Rect(postX, postY, postWidth, postHeight);
                viewModel.DataModel.HotKey = KeyCodeMap.getKeyCode(this.m_inputCtl.ShowText);
                viewModel.DataModel.IsSyncFlag = this.IsSync;
                return viewModel.DataModel;
            }
            // Null means the DataContext is not a roulette-selection view model.
            return null;
        }

        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
        }
    }
}
