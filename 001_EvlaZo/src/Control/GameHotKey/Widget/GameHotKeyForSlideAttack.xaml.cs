/*
 * Code-behind for a resizable slide-attack hotkey widget with five key boxes: left, top, right,
 * bottom and center. Each box has its own GameHotKeyInputControl, and the paired Get/Set methods
 * read or assign one box's key. GetDataModel collects all five as key codes along with the
 * widget's panel-relative rectangle and sync flag. The corner resize handles are built in the
 * constructor but only joined to the element tree on Loaded, and their visibility then follows the
 * widget's own.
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
    /// GameHotKeyForSlideAttack.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForSlideAttack : GameHotKeyGridWidget
    {
        #region 私有变量和方法

        private GameHotKeyDragDlg _hotKeySetWnd;
        ArrangementDragUI _dragSizeView;

        #endregion

        public GameHotKeyForSlideAttack(GameHotKeyDragDlg parent)
        {
            // A null parent returns before InitializeComponent, leaving the XAML parts, input
            // controls and resize view unset; the other members here expect a widget built with a
            // parent.
            if(null == parent) return;
            InitializeComponent();

            // The input method is switched off on all five boxes so keys reach them without IME
            // composition.
            PART_LeftKey.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            PART_TopKey.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            PART_RightKey.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            PART_BottomKey.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
            PART_CenterKey.SetValue(InputMethod.IsInputMethodEnabledProperty, false);

            _hotKeySetWnd = parent;
            _partLeftInput = new GameHotKeyInputControl(this, parent, PART_LeftKey);
            _partTopInput = new GameHotKeyInputControl(this, parent, PART_TopKey);
            _partRightInput = new GameHotKeyInputControl(this, parent, PART_RightKey);
            _partBottomInput = new GameHotKeyInputControl(this, parent, PART_BottomKey);
            _partCenterInput = new GameHotKeyInputControl(this, parent, PART_CenterKey);
            _dragSizeView = new ArrangementDragUI(this, Direction.CORNERS_ONLY, "SLIDE_ATTACK", GameHotkeyConstant.SLIDE_ATTACK_COLOR);
            // Starts hidden; SLIDE_ATTACK_IsVisibleChanged shows it once the widget becomes
            // visible.
            _dragSizeView.Visibility = Visibility.Hidden;
            // Mouse-downs on the settings area are marked handled so they do not bubble up to the
            // widget or its parents.
            this.PART_Settings.MouseDown += (s, e) => { e.Handled = true; };
        }


        #region 事件方法

        private void SLIDE_ATTACK_Loaded(object sender, RoutedEventArgs e)
        {
            // Null only when the constructor returned early. The Contains check prevents a second
            // add if Loaded fires again, as it can when the element is reloaded into the tree.
            if (null != _dragSizeView)
            {
                if (!this.Children.Contains(_dragSizeView)) this.Children.Add(_dragSizeView);
            }
        }
        private void SLIDE_ATTACK_MouseEnter(object sender, MouseEventArgs e)
        {
                this.PART_Close.Visibility = Visibility.Visible;
        }

        private void SLIDE_ATTACK_MouseLeave(object sender, MouseEventArgs e)
        {

                this.PART_Close.Visibility = Visibility.Collapsed;
        }
        private void SLIDE_ATTACK_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hidden rather than Collapsed, so the handles keep taking part in layout while the
            // widget is not visible.
            if (this.IsVisible)
            {
                _dragSizeView.Visibility = Visibility.Visible;
            }
            else
            {
                _dragSizeView.Visibility = Visibility.Hidden;
            }
        }
        private void PART_Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_hotKeySetWnd != null) _hotKeySetWnd.removeWidget(this);
            // Handled keeps the close click from reaching parent elements once the widget is
            // removed.
            e.Handled = true;
        }

        #endregion
        #region 接口方法

        public SlideAttackDataModel GetDataModel()
        {
            if (this.DataContext != null && this.DataContext is GameHotKeyForSlideAttackViewModel)
            {
                var viewModel = this.DataContext as GameHotKeyForSlideAttackViewModel;
                // Same panel-relative scheme as the other widgets: Left 480 on a 1920-wide panel
                // stores 0.25, rounded to six decimals.
                double postX = Math.Round((double)Canvas.GetLeft(this) / _hotKeySetWnd.HotKeySetPanel.Width, 6);
                double postY = Math.Round((double)Canvas.GetTop(this) / _hotKeySetWnd.HotKeySetPanel.Height, 6);
                double postWidth = Math.Round(this.Width / _hotKeySetWnd.HotKeySetPanel.Width, 6);
                double postHeight = Math.Round(this.Height / _hotKeySetWnd.HotKeySetPanel.Height, 6);

                viewModel.DataModel.ViewRect = new Rect(postX, postY, postWidth, postHeight);
                // Each direction's key code is derived from the text its input control shows.
                viewModel.DataModel.LeftKey = KeyCodeMap.getKeyCode(_partLeftInput.ShowText);
                viewModel.DataModel.RightKey = KeyCodeMap.getKeyCode(_partRightInput.ShowText);
                viewModel.DataModel.TopKey = KeyCodeMap.getKeyCode(_partTopInput.ShowText);
                viewModel.DataModel.BottomKey = KeyCodeMap.getKeyCode(_partBottomInput.ShowText);
                viewModel.DataModel.CenterKey = KeyCodeMap.getKeyCode(_partCenterInput.ShowText);
                viewModel.DataModel.IsSyncFlag = this.IsSync;
                return viewModel.DataModel;
            }
            // Null when the DataContext is not a slide-attack view model.
            return null;
        }

        /// <summary>
        /// 设置位置改变状态
        /// </summary>
        /// <param name="isChanged"></param>
        public void HotKeySaveStateChanged(bool isChanged)
        {
            // Requires a widget built with a parent, since _hotKeySetWnd is called here without a
            // null check.
            if (isChanged) _hotKeySetWnd.setStateChanged();
            else _hotKeySetWnd.setStateNoChanged();
        }

        public void RefreshMaxSize(int maxSize)
        {

            // Both dimensions share one limit, bounding the widget to a maxSize square.
            this.MaxWidth = maxSize;
            this.MaxHeight = maxSize;
        }

        public string GetTopText()
        {
            return _partTopInput.ShowText;
        }

        public void SetTopText(int keyCode)
        {
            _partTopInput.keyInputCheck(this.PART_TopKey, keyCode);
        }

        public string GetBottomText()
        {
            return _partBottomInput.ShowText;
        }

        public void SetBottomText(int keyCode)
        {
            _partBottomInput.keyInputCheck(this.PART_BottomKey, keyCode);
        }

        public string GetLeftText()
        {
            return _partLeftInput.ShowText;
        }

        public void SetLeftText(int keyCode)
        {
            _partLeftInput.keyInputCheck(this.PART_LeftKey, keyCode);
        }

        public string GetRightText()
        {
            return _partRightInput.ShowText;
        }

        public void SetRightText(int keyCode)
        {
            _partRightInput.keyInputCheck(this.PART_RightKey, keyCode);
        }

        public string GetCenterText()
        {
            return _partCenterInput.ShowText;
        }

        public void SetCenterText(int keyCode)
        {
            _partCenterInput.keyInputCheck(this.PART_CenterKey, keyCode);
        }

        public override void Clear()
        {
            base.Clear();
            // Null-conditional calls let Clear run even on a widget whose constructor returned
            // early.
            _partTopInput?.Clear();
            _partBottomInput?.Clear();
            _partLeftInput?.Clear();
            _partRightInput?.Clear();
            _partCenterInput?.Clear();
        }
        #endregion
    }
}
