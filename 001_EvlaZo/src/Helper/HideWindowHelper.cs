using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace EvlaZo.Helper
{
    /// <summary>
    /// One screen edge a window can slide behind. A window pushed against the edge hides there,
    /// leaving a strip of PEEK pixels; the mouse on the strip brings it back.
    /// </summary>
    public abstract class HiderBase
    {
        public const double PEEK = 4;

        /// <summary>
        /// Whether the window lies against this edge of the work area.
        /// </summary>
        public abstract bool IsDocked(Window window, Rect workArea);

        /// <summary>
        /// Moves the window behind the edge.
        /// </summary>
        public abstract void Hide(Window window, Rect workArea);

        /// <summary>
        /// Moves the hidden window back against the edge, fully on screen.
        /// </summary>
        public abstract void Show(Window window, Rect workArea);
    }

    public class HideOnLeft : HiderBase
    {
        public override bool IsDocked(Window window, Rect workArea) => window.Left <= workArea.Left;
        public override void Hide(Window window, Rect workArea) => window.Left = workArea.Left - window.ActualWidth + PEEK;
        public override void Show(Window window, Rect workArea) => window.Left = workArea.Left;
    }

    public class HideOnRight : HiderBase
    {
        public override bool IsDocked(Window window, Rect workArea) => window.Left + window.ActualWidth >= workArea.Right;
        public override void Hide(Window window, Rect workArea) => window.Left = workArea.Right - PEEK;
        public override void Show(Window window, Rect workArea) => window.Left = workArea.Right - window.ActualWidth;
    }

    public class HideOnTop : HiderBase
    {
        public override bool IsDocked(Window window, Rect workArea) => window.Top <= workArea.Top;
        public override void Hide(Window window, Rect workArea) => window.Top = workArea.Top - window.ActualHeight + PEEK;
        public override void Show(Window window, Rect workArea) => window.Top = workArea.Top;
    }

    /// <summary>
    /// Hides a window at the screen edges it is pushed against, as the hiders added say, while the
    /// mouse is off it, and shows it again when the mouse comes to its visible strip.
    /// </summary>
    public class HideWindowHelper
    {
        private readonly Window _window;
        private readonly List<HiderBase> _hiders = new List<HiderBase>();
        private readonly DispatcherTimer _timer;
        private HiderBase _hiddenBy;

        private HideWindowHelper(Window window)
        {
            _window = window;
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(300), DispatcherPriority.Background, (s, e) => Check(), window.Dispatcher);
            _timer.Stop();
            _window.Closed += (s, e) => _timer.Stop();
        }

        public static HideWindowHelper CreateFor(Window window)
        {
            return new HideWindowHelper(window);
        }

        public HideWindowHelper AddHider<T>() where T : HiderBase, new()
        {
            _hiders.Add(new T());
            return this;
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
            TryShow();
        }

        /// <summary>
        /// Brings a hidden window back on screen.
        /// </summary>
        public void TryShow()
        {
            if (_hiddenBy != null)
            {
                _hiddenBy.Show(_window, WorkArea());
                _hiddenBy = null;
            }
        }

        private void Check()
        {
            if (!_window.IsVisible || _window.WindowState != WindowState.Normal)
            {
                return;
            }
            bool mouseOver = MouseOnWindow();
            if (_hiddenBy != null)
            {
                if (mouseOver)
                {
                    TryShow();
                }
                return;
            }
            if (mouseOver || System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }
            Rect workArea = WorkArea();
            foreach (HiderBase hider in _hiders)
            {
                if (hider.IsDocked(_window, workArea))
                {
                    hider.Hide(_window, workArea);
                    _hiddenBy = hider;
                    return;
                }
            }
        }

        // The work area of the screen the window is on, in the window's units.
        private Rect WorkArea()
        {
            System.Drawing.Rectangle area = Screen.FromPoint(ToScreen(new Point(_window.Left + _window.ActualWidth / 2, _window.Top + _window.ActualHeight / 2))).WorkingArea;
            Point topLeft = FromScreen(new System.Drawing.Point(area.Left, area.Top));
            Point bottomRight = FromScreen(new System.Drawing.Point(area.Right, area.Bottom));
            return new Rect(topLeft, bottomRight);
        }

        private bool MouseOnWindow()
        {
            Point mouse = FromScreen(System.Windows.Forms.Control.MousePosition);
            return new Rect(_window.Left, _window.Top, _window.ActualWidth, _window.ActualHeight).Contains(mouse);
        }

        private System.Drawing.Point ToScreen(Point point)
        {
            PresentationSource source = PresentationSource.FromVisual(_window);
            Point p = source?.CompositionTarget != null ? source.CompositionTarget.TransformToDevice.Transform(point) : point;
            return new System.Drawing.Point((int)p.X, (int)p.Y);
        }

        private Point FromScreen(System.Drawing.Point point)
        {
            PresentationSource source = PresentationSource.FromVisual(_window);
            Point p = new Point(point.X, point.Y);
            return source?.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice.Transform(p) : p;
        }
    }
}
