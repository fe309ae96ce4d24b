/*
 * Shows the hotkey labels and hosts five popup controllers (float button, macro tip, mouse sync
 * state, wake-up button, smart tip), each built with this window as its owner. Mouse input passes
 * through the window: WPF hit testing is turned off, and a Win32 hook answers every non-client hit
 * test with HTTRANSPARENT. A tab control switches between the device view and a sleep image, and
 * each switch also starts or stops the wake-up controller. A size change reloads the hotkey
 * display unless the main window is resizing. Closing only hides the window, so the same instance
 * and its controllers stay alive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using EvlaZo.BaseWindow.BehaviorControl;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.Main.FileTransfer;
using EvlaZo.View.PopupView.Contoller;
using Win32 = EvlaZo.Common.Win32Api;

namespace EvlaZo
{
    /// <summary>
    /// KeyShowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControlAndKeyShowWindow : Window, IDisposable
    {
        public FloatBtnController FloatBtnController { get; set; }
        public MacroTipController MacroTipController { get; set; }
        public MouseSyncStateController MouseSyncStateController { get; set; }
        public WakeUpBtnController WakeUpBtnController { get; set; }
        public SmartTipController SmartTipController { get; set; }
        /// <summary>
        /// 当前快捷键对应的文字
        /// </summary>
        private GameHotKeyShowHandler showHandler;
        public DevicesMainWindow mainForm { get; set; } = null;
        public IntPtr Handle { get; set; } = IntPtr.Zero;

        /// <summary>
        /// Message id of the Win32 non-client hit test that WndProc intercepts.
        /// </summary>
        const int WM_NCHITTEST = 0x0084;
        readonly IntPtr MA_NOACTIVATE = new IntPtr(3);
        /// <summary>
        /// HTTRANSPARENT (-1) tells Windows the point belongs to whatever window lies underneath.
        /// </summary>
        readonly IntPtr HTTRANSPARENT = new IntPtr(-1);

        /// <summary>
        /// The controllers are created last, after mainForm and showHandler are set.
        /// </summary>
        public ControlAndKeyShowWindow(DevicesMainWindow mainForm)
        {
            InitializeComponent();

            // Turns off WPF hit testing for this window's content; the WndProc hook does the same
            // at the Win32 level.
            this.IsHitTestVisible = false;

            SystemMenuManager.RemoveWindowSystemMenu(this);
            EvlaZo.Windows.Compatible.CompatibleOS.CheckWindowCompatibleOSSetting(this);

            Win32.DisableInputMethod();
            this.mainForm = mainForm;
            showHandler = new GameHotKeyShowHandler(this);

            this.Cursor = EvlaZo.Common.Constants.CURSOR_STYLE;

            // With the International flag set, drops are disabled here, and Window_Drop also
            // refuses them.
            if (EvlaZo.Common.Constants.International)
            {
                this.AllowDrop = false;
            }


            FloatBtnController = new FloatBtnController(this);
            MacroTipController = new MacroTipController(this);
            MouseSyncStateController = new MouseSyncStateController(this);

            WakeUpBtnController = new WakeUpBtnController(this);

             SmartTipController = new SmartTipController(this);
        }


        /// <summary>
        /// The HWND first exists at this point, so Handle stays IntPtr.Zero until it runs.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);


            var hwnd = PresentationSource.FromVisual(this) as HwndSource;
            Handle = hwnd.Handle;
            hwnd.AddHook(WndProc);
        }
        /// <summary>
        /// Every WM_NCHITTEST is marked handled and answered as transparent, so clicks land on the
        /// window below; other messages leave handled false and get default processing.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_NCHITTEST)
            {
                handled = true;
                return HTTRANSPARENT;
            }
            return IntPtr.Zero;
        }


        /// <summary>
        /// Resets the hotkey display only when the main window's CheckShowInvalid returns false;
        /// isReadAlpha is passed straight to doResetWork.
        /// </summary>
        public void reLoadHotkeysAndShow(bool isReadAlpha)
        {
            if (!getMainForm().CheckShowInvalid())
            {
                getShowHandler().doResetWork(isReadAlpha);
            }
        }

        /// <summary>
        /// Passes false to IsHitVis on all five controllers; HideCursor below passes true to the
        /// same five.
        /// </summary>
        public void ShowCursor(Cursor cursor = null)
        {
            MacroTipController.IsHitVis(false);
            FloatBtnController.IsHitVis(false);
            MouseSyncStateController.IsHitVis(false);
            WakeUpBtnController.IsHitVis(false);
            SmartTipController.IsHitVis(false);
        }

        public void HideCursor()
        {
            MacroTipController.IsHitVis(true);
            FloatBtnController.IsHitVis(true);
            MouseSyncStateController.IsHitVis(true);
            WakeUpBtnController.IsHitVis(true);
            SmartTipController.IsHitVis(true);
        }


        public DevicesMainWindow getMainForm()
        {
            return mainForm;
        }

        public GameHotKeyShowHandler getShowHandler()
        {
            return showHandler;
        }

        public void ShowSleepImage()
        {
            ChangeTab(_tabSleepImageShow);
            WakeUpBtnController.StartHandle(true);
        }

        public void HideSleepImage()
        {
            ChangeTab(_tabDeviceShow);
            WakeUpBtnController.StartHandle(false);
        }

        /// <summary>
        /// Compares the selected index with the sleep tab's position in the tab items.
        /// </summary>
        public bool IsOnSleepTab()
        {
            return _tabShow.SelectedIndex == _tabShow.Items.IndexOf(_tabSleepImageShow);
        }

        /// <summary>
        /// If tabItem is not among the items, IndexOf returns -1 and the current selection is kept.
        /// </summary>
        private void ChangeTab(Object tabItem)
        {
            var index = _tabShow.Items.IndexOf(tabItem);
            if (index > -1)
            {
                _tabShow.SelectedIndex =index;
            }
        }

        /// <summary>
        /// The drop is passed to the file transfer helper only when not International; otherwise it
        /// is logged and ignored.
        /// </summary>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            //判断是否是国际化
            if (!EvlaZo.Common.Constants.International)
            {
                EvlaZo.Main.FileTransfer.WindowFileTransferHelper.Device_File_Drop(sender, e, mainForm);
            }
            else
            {
                Log.SystemWarning(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Prevent dragging files.");
            }
        }

        // 小手柄按键显示
        public void ShowMacroTip(string keyCode, string showText, int times)
        {
            MacroTipController.Show(keyCode, showText, times);
        }

        private void KeyShowWnd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skipped while mainForm is null or still resizing; otherwise it reloads with
            // isReadAlpha true.
            if (mainForm != null && !mainForm.IsResizing)
            {
                reLoadHotkeysAndShow(true);
            }
        }

        public void ShowSmartTip(string showContent, bool ShowBottomControl, string yesClickSwitchControl,bool isShowOneTimeControl = false)
        {
            SmartTipController.SmartTipView.ShowSmartTip(showContent, ShowBottomControl, yesClickSwitchControl,isShowOneTimeControl);
        }

        public void RemoveSmartTip(string yesClickSwitchControl)
        {
            SmartTipController.SmartTipView.RemoveSmartTip(yesClickSwitchControl);
        }
        public void AddSmartTipToMap(string showContent, bool ShowBottomControl, string yesClickSwitchControl, bool isShowOneTimeControl = false)
        {
            SmartTipController.SmartTipView.AddSmartTipToMap(showContent, ShowBottomControl, yesClickSwitchControl, isShowOneTimeControl);
        }

        public void Dispose()
        {
            // The macro tip controller is the only controller disposed here.
            MacroTipController?.Dispose();
        } 
        

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the instance, its hook and controllers, so a later Show
            // reuses them.
            e.Cancel = true;
            this.Hide();//主窗体关闭的时候，开始菜单快捷方式、任务栏无法显示快捷键窗体
        }
    }
}
