/*
 * Keeps a queue of smart tips, each identified by its YesClickSwitchControl ID, behind a badge
 * button that shows their count. Adding a tip through ShowSmartTip asks the SmartTipController to
 * show the host and scales the button in. Clicking the button opens a popup with the most recently
 * added tip, whose Yes action is dispatched by that ID. Closing the popup or calling
 * RemoveSmartTip drops a tip; once the list is empty, the button scales out and the controller
 * hides the host. SmartTipLockTemp records which tip the popup is showing, and the badge is set to
 * SmartTipMap.Count after each change.
 */
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using EvlaZo.Common;
using EvlaZo.Model.ShowTip;
using EvlaZo.Resources.Style.AnimationCtl;
using EvlaZo.View.PopupView.Contoller;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// SmartTipView.xaml 的交互逻辑
    /// </summary>
    public partial class SmartTipView : UserControl
    {
        private DevicesMainWindow _devicesMain = null;
        private SmartTipController _smartTipController = null;


        /// <summary>
        /// 智能提示数组
        /// </summary>
        public List<ShowTipModel> SmartTipMap { set; get; } = null;

        /// <summary>
        /// 多线程异步锁
        /// </summary>
        private Object SmartTipLock { set; get; } = new Object();

        /// <summary>
        /// 多线程异步锁-用于处理智能的对象
        /// </summary>
        private ShowTipModel SmartTipLockTemp { set; get; } = null;



        /// <summary>
        /// 构造函数
        /// </summary>
        public SmartTipView(DevicesMainWindow devicesMain, SmartTipController smartTipController)
        {
            InitializeComponent();
            _devicesMain = devicesMain;
            _smartTipController = smartTipController;
        }

        /// <summary>
        /// 是否含有相同的任务类型（视为 用同一个控件ID做区别）
        /// </summary>
        public bool CheckHaveSameContent(string name)
        {
            if (SmartTipMap != null && SmartTipMap.Count > 0)
            {
                foreach (var item in SmartTipMap)
                {
                    if (name.Equals(item.YesClickSwitchControl))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 智能提示根据 SetTag 获取个数
        /// </summary>
        public int? GetSmartTipNumberByTag(string tag)
        {
            if (SmartTipMap != null && SmartTipMap.Count > 0)
            {
                foreach (var item in SmartTipMap)
                {
                    if (tag.Equals(item.YesClickSwitchControl))
                    {
                        return SmartTipMap.IndexOf(item);
                    }
                }
            }
            return null;
        }



        #region 点击事件
        /// <summary>
        /// 点击Yes 按钮
        /// </summary>
        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            //当切换热键点Yes时弹出热键方案管理
            if (SmartTipLockTemp != null)
            {
                // Unknown IDs and the 720P ID take no action here, but the tip is still closed and
                // removed below.
                switch (SmartTipLockTemp.YesClickSwitchControl)
                {
                    case "SMART_TIP_FOR_CHANGE_HOT_KEY_AUTO_TO_ALL":
                        _devicesMain.ControlShowGameHotKeyDragWindow();
                        break;
                    case "SMART_TIP_FOR_OPEN_FLOAT_WINDOW_PERMISSIONS":
                        if (_devicesMain.ConnectControlManager != null)
                        {
                            _devicesMain.ConnectControlManager.GetFloatWndPermissions();
                        }
                        break;
                    case "SMART_TIP_FOR_APP_VERSISON":
                        #region 显示主界面
                        if (_devicesMain != null)
                        {
                            if (!_devicesMain.ConnectMain.IsVisible) _devicesMain.ConnectMain.Show();

                            if (_devicesMain.ConnectMain.WindowState == WindowState.Minimized) _devicesMain.ConnectMain.WindowState = WindowState.Normal;

                            _devicesMain.ConnectMain.Activate();
                            PopupWndManager.Instance.ShowQRCodeDownloadAppWnd(_devicesMain.ConnectMain);
                        }
                        #endregion
                        break;
                    case "SMART_TIP_FOR_CHANGE_SETTING_RELUTION_TO_720P":
                        //不做处理
                        break;
                }

                CloseTip(e);
            }
        }

        /// <summary>
        /// 再次显示
        /// </summary>
        private void _isShowOneTime_Click(object sender, RoutedEventArgs e)
        {
            if (SmartTipLockTemp != null)
            {
                switch (SmartTipLockTemp.YesClickSwitchControl)
                {
                    case "SMART_TIP_FOR_CHANGE_HOT_KEY_AUTO_TO_ALL":
                        break;
                    case "SMART_TIP_FOR_OPEN_FLOAT_WINDOW_PERMISSIONS":
                        break;
                    case "SMART_TIP_FOR_CHANGE_SETTING_RELUTION_TO_720P":
                        // Only the 720P tip stores the checkbox state; the other IDs ignore it.
                        EvlaZo.Common.GlobalSettingValue.getInstance().SetSmartTipRelutionNotMacth(_isShowOneTime.IsChecked.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// 点击No 按钮
        /// </summary>
        private void No_Click(object sender, RoutedEventArgs e)
        {
            CloseTip(e);
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        private void CloseTip_Click(object sender, RoutedEventArgs e)
        {
            CloseTip(e);
        }

        /// <summary>
        /// 关闭提示
        /// </summary>
        void CloseTip(RoutedEventArgs e)
        {
            // Yes, No and the close button all end here, so the shown tip is removed from the list
            // whichever way it is dismissed.
            _showTip.IsOpen = false;

            //每次关掉时，移除当前提示信息
            if (_msgBadge.Value > 0)
            {
                if (SmartTipLockTemp != null && SmartTipMap != null && SmartTipMap.Contains(SmartTipLockTemp))
                {
                    SmartTipMap.Remove(SmartTipLockTemp);
                }
                if (SmartTipMap.Count == 0)
                {
                    // When the last tip goes, the button is scaled out and the host is hidden.
                    CloseSmartTip();
                }
                _msgBadge.Value = SmartTipMap.Count;
            }

            SmartTipLockTemp = null;

            // Marks the routed event handled so containing elements do not also react to the
            // click.
            e.Handled = true;
        }

        /// <summary>
        /// 打开一条智能提示最多显示一条信息，（直接覆盖为最新的信息）
        /// </summary>
        void OpenTip_Click(object sender, RoutedEventArgs e)
        {
            // A second click while the popup is open is ignored, so the shown tip cannot change
            // under an open popup.
            if (_showTip.IsOpen) return;

            if (SmartTipMap != null && SmartTipMap.Count > 0)
            {
                //以最后插入的消息为主
                SmartTipLockTemp = SmartTipMap.Last();

                _showTipBottomCtl.Visibility = SmartTipLockTemp.ShowBottomControl ? Visibility.Visible : Visibility.Collapsed;


                // ShowContent is used as a resource key, so the text is looked up in resources and
                // follows changes to that resource.
                _smartTipShowContent.SetResourceReference(TextBlock.TextProperty, SmartTipLockTemp.ShowContent);
                _isShowOneTime.Visibility = SmartTipLockTemp.IsShowOneTimeControl ? Visibility.Visible : Visibility.Collapsed;
            }

            // With an empty list the popup still opens, showing whatever content it had last.
            _showTip.IsOpen = true;
        }
        #endregion




        #region 使用函数


        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="showContent">显示内容</param>
        /// <param name="ShowBottomControl">是否地部有操作按钮</param>
        /// <param name="yesClickSwitchControl">操作按钮需要进行业务控制的ID （用于进行智能提示需要的各种功能的控制）</param>
        public void ShowSmartTip(string showContent, bool ShowBottomControl, string yesClickSwitchControl, bool isShowOneTimeControl = false)
        {
            lock (SmartTipLock)
            {
                // The host is asked to show before the tip is stored, even when a duplicate ID
                // means nothing is added.
                _smartTipController.StartHandle(true);

                AddSmartTipToMap(showContent, ShowBottomControl, yesClickSwitchControl, isShowOneTimeControl);
                //显示按钮
                _tipBtn.ScaleTo(1, durationSeconds: 0.3);
            }
        }


        /// <summary>
        /// 关闭智能提示
        /// </summary>
        protected void CloseSmartTip()
        {
            // StartHandle(false) is handed to ScaleTo as a callback rather than called at once,
            // tying the hiding of the host to the scale-out.
            _tipBtn.ScaleTo(0, 0.3, false, () => _smartTipController.StartHandle(false));

        }


        /// <summary>
        /// 移除智能提示 
        /// </summary>
        /// <param name="yesClickSwitchControl">操作按钮需要进行业务控制的ID （用于进行智能提示需要的各种功能的控制）</param>
        public void RemoveSmartTip(string yesClickSwitchControl)
        {
            lock (SmartTipLock)
            {
                var number = GetSmartTipNumberByTag(yesClickSwitchControl);
                if (number != null)
                {
                    if (SmartTipMap != null && SmartTipMap.Count > 0)
                    {
                        //如果当前显示的是此最后一条提示移除自动隐藏本窗口
                        if (number == _msgBadge.Value - 1 && _showTip.IsOpen)
                        {
                            _showTip.IsOpen = false;
                            SmartTipLockTemp = null;
                        }

                        SmartTipMap.RemoveAt((int)number);

                        if (SmartTipMap.Count == 0)
                        {
                            CloseSmartTip();
                        }

                        // Keeps the badge equal to the remaining count.
                        _msgBadge.Value = SmartTipMap.Count;
                    }
                }
            }
        }


        /// <summary>
        /// 添加智能提示到<see cref="SmartTipMap"/>地图
        /// </summary>
        public void AddSmartTipToMap(string showContent, bool ShowBottomControl, string yesClickSwitchControl, bool isShowOneTimeControl = false)
        {
            // Takes no lock itself; ShowSmartTip calls it inside SmartTipLock.
            if (SmartTipMap == null)
            {
                SmartTipMap = new List<ShowTipModel>();
            }

            //检查下提示的内容是否有相同的, 第一次已经取消了，这里不去除重复了
            if (CheckHaveSameContent(yesClickSwitchControl))
            {
                // A tip whose ID is already stored is skipped and the badge stays unchanged.
                var temp = new ShowTipModel()//弹出内容
                {
                    ShowBottomControl = ShowBottomControl,
                    YesClickSwitchControl = yesClickSwitchControl,
                    ShowContent = showContent,
                    IsShowOneTimeControl = isShowOneTimeControl,
                };

                SmartTipMap.Add(temp);
                _msgBadge.Value = SmartTipMap.Count;
            }
        }

        #endregion
    }
}
