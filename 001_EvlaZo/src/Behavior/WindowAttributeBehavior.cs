/*
 * Provides an attached property that, when set to true on a Window, hooks SourceInitialized. On
 * Windows builds below 10.0.22621, that handler gives the native window a transparent composition
 * background, extends the DWM frame with zero margins, applies a blur-behind accent and requests a
 * corner preference. On newer builds nothing is changed.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace EvlaZo.Behavior
{
    public class WindowAttributeBehavior
    {
        #region Property

        
        public static readonly DependencyProperty IsAttrWndProperty =
            DependencyProperty.RegisterAttached("IsAttrWnd", typeof(bool), typeof(WindowAttributeBehavior), new PropertyMetadata(false, OnIsAttrWndChanged));

        public static bool GetIsAttrWnd(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAttrWndProperty);
        }

        public static void SetIsAttrWnd(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAttrWndProperty, value);
        }


        private static void OnIsAttrWndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true hooks the event, and setting false later leaves the hook in
            // place. The property has to be set before the window handle exists, since
            // SourceInitialized fires only once per window.
            if (d is Window window && (bool)e.NewValue)
            {
                window.SourceInitialized += Wnd_SourceInitialized;
            }
        }

        private static unsafe void Wnd_SourceInitialized(object sender, EventArgs e)
        {
            if (sender is Window wnd)
            {
                var hSource = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(wnd);
                var systemVersion = Environment.OSVersion.Version;
                var miniVersion = new System.Version(10, 0, 22621);
                // Versions compare part by part. For example, 10.0.19045 is below 10.0.22621, so
                // the block runs, while 10.0.22631 is not, so it is skipped.
                if (systemVersion < miniVersion)
                {
                    // A transparent composition background lets the blur that DWM draws show
                    // through the WPF client area.
                    hSource.CompositionTarget.BackgroundColor = Colors.Transparent;
                    var margins = new Helper.Margins { LeftWidth = 0, TopHeight = 0, RightWidth = 0, BottomHeight = 0 };
                    Helper.DWMHelper.DwmExtendFrameIntoClientArea(hSource.Handle, ref margins);
                    var accent = new Helper.AccentPolicy();
                    accent.AccentState = Helper.AccentState.EnableBlurBehind;
                    accent.AccentFlags = Helper.AccentFlags.None;
                    accent.AnimationId = 0;
                    // unchecked is needed because the constant is above int.MaxValue. The cast
                    // keeps its bit pattern, and the high bit becomes the sign.
                    accent.GradientColor = unchecked((int)0xB2FFFFFF);
                    // DataPointer takes the address of the stack-local accent, which is why the
                    // method is unsafe. The address stays valid because
                    // SetWindowCompositionAttribute is called within this same method.
                    var data = new Helper.WindowCompositionAttributeData
                    {
                        Attribute = Helper.WindowCompositionAttribute.WcaAccentPolicy,
                        DataPointer = (IntPtr)(&accent),
                        DataSize = (uint)sizeof(Helper.AccentPolicy)
                    };
                    Helper.DWMHelper.SetWindowCompositionAttribute(hSource.Handle, ref data);
                    Helper.DWMWINDOWATTRIBUTE _DWMWA_WINDOW_CORNER_PREFERENCE = Helper.DWMWINDOWATTRIBUTE.DWMWA_WINDOW_CORNER_PREFERENCE;
                    int _DWMWCP_ROUND = 3;
                    // The preference value is passed by reference along with its size, 4 bytes,
                    // the size of an int.
                    Helper.DWMHelper.DwmSetWindowAttribute(hSource.Handle, (int)_DWMWA_WINDOW_CORNER_PREFERENCE, ref _DWMWCP_ROUND, 4);
                }
            }
        }
        #endregion
    }
}
