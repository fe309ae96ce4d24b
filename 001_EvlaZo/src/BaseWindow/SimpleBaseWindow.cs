/*
 * Serves as a base for secondary windows tied to a main window. The constructor strips the system
 * menu and applies OS compatibility settings. OnSourceInitialized ORs extra bits into the native
 * style and extended style, then hooks the message loop; while IsHitVis is true, the hook makes
 * the whole window click-through. Show and ShowDialog set the flow direction from the current
 * language before showing, then reset IsNeedShow.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using EvlaZo.Common;
using EvlaZo.Windows;
using EvlaZo.Windows.Compatible;

namespace EvlaZo.BaseWindow
{
    /// <summary>
    /// 简易窗口基类 由于透明窗口根本达不到实际效果 故窗口替换选择简易窗口
    /// </summary>
    public class SimpleBaseWindow:Window
    {
        private Window _mainWnd;
        private const int WM_NCHITTEST = 0x0084;
        public IntPtr Handle { get; set; }

        protected  void ChangeFlowDcnByLanguage()
        {
            // Only LANGUAGE_AR_EG switches the layout to right-to-left; any other language value
            // gets left-to-right.
            if (LanguageUtil.getCurrentLanguage().Equals(LanguageUtil.LANGUAGE_AR_EG))
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
            }
        }
        /// <summary>
        /// Returning this as a hit-test result tells Windows that the point belongs to whatever
        /// lies underneath, so mouse input passes through the window.
        /// </summary>
        IntPtr HTTRANSPARENT = new IntPtr(-1);
        /// <summary>
        /// 这里增加窗口之间关系控制 针对非模态窗口非顶置根据主窗体获得焦点后需要显示或者隐藏
        /// 这样能在主窗体获得焦点时不至于把子窗口覆盖
        /// 默认全部为false
        /// true为需要show; false 不需要show
        /// </summary>
        public bool IsNeedShow { get; set; } = false;
        /// <summary>
        /// 新增是否穿透 这样能在窗口之间不影响使用比如窗口之间窗口显示 导致背后的窗口不可用或者无法获得焦点
        /// 当然若是个投屏窗口不需要设定 true为不能选中 
        /// false 为 能选中
        /// </summary>
        public bool IsHitVis { get; set; } = false;

        public SimpleBaseWindow(Window mainWnd)
        {
            _mainWnd = mainWnd;
            BehaviorControl.SystemMenuManager.RemoveWindowSystemMenu(this);
            CompatibleOS.CheckWindowCompatibleOSSetting(this);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            Handle = hwndSource.Handle;
            int oldWindowFlag = Win32Api.GetWindowLong(Handle, Win32Api.GWL.STYLE);
            // ORs fixed bits into the current style, keeping every bit already set. The extended
            // style gets the same treatment on the next lines.
            Win32Api.SetWindowLong(Handle, Win32Api.GWL.STYLE,  oldWindowFlag | 0x40000000 | 0x04000000);
            int oldWindowEexFlag = Win32Api.GetWindowLong(Handle, Win32Api.GWL.EXSTYLE);
            Win32Api.SetWindowLong(Handle, Win32Api.GWL.EXSTYLE,
                oldWindowEexFlag | 0x08000000);
            if (hwndSource != null)
            {
                hwndSource.AddHook(WndProc);
            }
        }

        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // When IsHitVis is false, the message is left unhandled and WPF processes it as usual.
            // When it is true, every non-client hit test answers HTTRANSPARENT.
            if (IsHitVis && msg == WM_NCHITTEST)
            {
                handled = true;
                return HTTRANSPARENT;
            }

            return IntPtr.Zero;
        }

 
        /// <summary>
        /// These methods hide the Window members with new, so the extra steps run only when called
        /// through a SimpleBaseWindow-typed reference. A call through a Window reference skips
        /// them.
        /// </summary>
        public new void Show()
        {
            ChangeFlowDcnByLanguage();
            base.Show();
            IsNeedShow = false;
        }

        public new void ShowDialog()
        {
            ChangeFlowDcnByLanguage();
            // ShowDialog blocks until the dialog closes, so IsNeedShow is reset only afterwards.
            // The dialog result is dropped.
            base.ShowDialog();
            IsNeedShow = false;
        }

       public new void Hide()
        {
            base.Hide();
        }

        public new void Close()
        {
            base.Close();
        }
    }
}
