// Stand-in for HandyControl, written from the program's uses: an icon in the taskbar's
// notification area, placed in a window's XAML. Left click raises Click, double click raises
// MouseDoubleClick, right click opens the element's ContextMenu; IsBlink makes the icon flash.
// The icon is the program's own (from its .exe); Text is the tooltip.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace HandyControl.Controls
{
    public class NotifyIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(NotifyIcon),
            new PropertyMetadata(string.Empty, (d, e) => ((NotifyIcon)d).UpdateIcon()));

        public static readonly DependencyProperty IsBlinkProperty = DependencyProperty.Register(
            nameof(IsBlink), typeof(bool), typeof(NotifyIcon),
            new PropertyMetadata(false, (d, e) => ((NotifyIcon)d).UpdateBlink()));

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            nameof(Click), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotifyIcon));

        public static readonly RoutedEvent MouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            nameof(MouseDoubleClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotifyIcon));

        private Forms.NotifyIcon _icon;
        private System.Drawing.Icon _image;
        private DispatcherTimer _blinkTimer;
        private bool _disposed;

        public NotifyIcon()
        {
            Loaded += (s, e) => UpdateIcon();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsBlink
        {
            get => (bool)GetValue(IsBlinkProperty);
            set => SetValue(IsBlinkProperty, value);
        }

        public event RoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        public event RoutedEventHandler MouseDoubleClick
        {
            add => AddHandler(MouseDoubleClickEvent, value);
            remove => RemoveHandler(MouseDoubleClickEvent, value);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty) UpdateIcon();
        }

        private void UpdateIcon()
        {
            if (_disposed || !IsLoaded) return;
            if (_icon == null)
            {
                _image = LoadProgramIcon();
                _icon = new Forms.NotifyIcon { Icon = _image };
                _icon.MouseClick += OnIconMouseClick;
                _icon.MouseDoubleClick += (s, e) => RaiseEvent(new RoutedEventArgs(MouseDoubleClickEvent, this));
            }
            // The tooltip of a notification icon holds at most 63 characters.
            string text = Text ?? string.Empty;
            _icon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
            _icon.Visible = Visibility == Visibility.Visible;
            UpdateBlink();
        }

        private void OnIconMouseClick(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button == Forms.MouseButtons.Left)
            {
                RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            }
            else if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
            {
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.IsOpen = true;
            }
        }

        private void UpdateBlink()
        {
            if (_icon == null) return;
            if (IsBlink)
            {
                if (_blinkTimer == null)
                {
                    _blinkTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
                    _blinkTimer.Tick += (s, e) => _icon.Icon = _icon.Icon == null ? _image : null;
                }
                _blinkTimer.Start();
            }
            else
            {
                _blinkTimer?.Stop();
                _icon.Icon = _image;
            }
        }

        private static System.Drawing.Icon LoadProgramIcon()
        {
            string path = Assembly.GetEntryAssembly()?.Location;
            try
            {
                if (!string.IsNullOrEmpty(path)) return System.Drawing.Icon.ExtractAssociatedIcon(path);
            }
            catch (Exception)
            {
            }
            return System.Drawing.SystemIcons.Application;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _blinkTimer?.Stop();
            if (_icon != null)
            {
                _icon.Visible = false;
                _icon.Dispose();
                _icon = null;
            }
        }
    }
}
