// Stand-in for HandyControl, written from the program's uses: the program's main windows derive
// from it. It is a plain Window with a full screen switch (IsFullScreen); the glow border is not
// drawn.
using System.Windows;

namespace HandyControl.Controls
{
    public class GlowWindow : Window
    {
        public static readonly DependencyProperty IsFullScreenProperty = DependencyProperty.Register(
            nameof(IsFullScreen), typeof(bool), typeof(GlowWindow),
            new PropertyMetadata(false, OnIsFullScreenChanged));

        private WindowStyle _styleBeforeFullScreen;
        private WindowState _stateBeforeFullScreen;
        private ResizeMode _resizeBeforeFullScreen;

        public bool IsFullScreen
        {
            get => (bool)GetValue(IsFullScreenProperty);
            set => SetValue(IsFullScreenProperty, value);
        }

        private static void OnIsFullScreenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (GlowWindow)d;
            if ((bool)e.NewValue)
            {
                window._styleBeforeFullScreen = window.WindowStyle;
                window._stateBeforeFullScreen = window.WindowState;
                window._resizeBeforeFullScreen = window.ResizeMode;
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                // A window that is already maximised must pass through Normal to lose its frame.
                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;
            }
            else
            {
                window.WindowStyle = window._styleBeforeFullScreen;
                window.ResizeMode = window._resizeBeforeFullScreen;
                window.WindowState = window._stateBeforeFullScreen;
            }
        }
    }
}
