/*
 * Represents a custom slide gesture placed on the dialog's canvas, carrying the slide path as a
 * PathFigure of line segments plus delay and string caches. Pressing the mouse on the widget,
 * moving it and releasing it shift the whole path so its last point follows the widget's centre. A
 * drag also marks the widget as needing to be saved again and asks the dialog's panel to repaint.
 * Key input and the hover close button work through GameHotKeyInputControl and removeWidget. Clear
 * empties every cache and resets the saved-state flag.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.ViewModel;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForCustomSlideLine.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForCustomSlideLine : GameHotKeyGridWidget
    {
        GameHotKeyDragDlg _hotKeySetMainWnd;

        public string GetSetPointSlideStr { get; set; }
        /// <summary>
        /// Set on mouse down and cleared on mouse up; mouse movement drags the path only while it
        /// is set.
        /// </summary>
        bool m_isPress = false;

        /// <summary>
        /// Slide path in canvas coordinates; its final LineSegment is the point anchored to this
        /// widget's centre.
        /// </summary>
        public PathFigure PointsCache { get; set; } = new PathFigure();
        public List<int> DelayCache { get; set; } = new List<int>();
        /// <summary>
        /// Raised once the path has been dragged and reset only by Clear.
        /// </summary>
        public bool IsNeedReSaved { get; set; } = false;
        public StringBuilder TempCacheSB { get; set; } = new StringBuilder();

        public GameHotKeyForCustomSlideLine(GameHotKeyDragDlg parent)
        {
            InitializeComponent();
            InputMethod.SetIsInputMethodEnabled(c_InputWidget, false);
            if (parent is not null)
            {
                _hotKeySetMainWnd = parent;
                m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
            }
        }

        private void GameHotKeyForCustomSlideLine_MouseEnter(object sender, MouseEventArgs e)
        {
            e.Handled = false;
            c_closeBtn.Visibility = Visibility.Visible;
        }

        private void GameHotKeyForCustomSlideLine_MouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = false;
            c_closeBtn.Visibility = Visibility.Hidden;
        }

        private void CUSTOM_SLIDE_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_isPress = true;
        }

        private void CUSTOM_SLIDE_MouseMove(object sender, MouseEventArgs e)
        {
            if(m_isPress)
            {
                IsNeedReSaved = true;
                DragMoveToChangeSlideLocation();
            }
        }

        private void CUSTOM_SLIDE_MouseUp(object sender, MouseButtonEventArgs e)
        {
           m_isPress = false;
            // Release syncs once more so the path matches the widget's final position even if no
            // move event followed the last change.
            DragMoveToChangeSlideLocation();
        }

        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            _hotKeySetMainWnd.removeWidget(this);
        }

        public void setInputText(string text)
        {
            checkInputText(c_InputWidget, text);
        }

        public string getInputText()
        {
            return m_inputCtl.ShowText;
        }

        public double getInputTextWidthUI()
        {
            return m_inputCtl.HotKeyLoadingWidth;
        }
        public void checkInputText(PublicHotKeyForInputWidget inputWidget, string keycode)
        {
            m_inputCtl.InitCheckMixKeyOrSingleKey(inputWidget, keycode);
        }

        public void DragMoveToChangeSlideLocation()
        {
            lock (this)
            {
                // Widget centre in canvas coordinates, from Canvas.Left/Top plus half its size,
                // cast to int so path shifts are whole pixels.
                int mouseCurX = (int)(Canvas.GetLeft(this) + this.Width / 2);
                int mouseCurY = (int)(Canvas.GetTop(this) + this.Height / 2);
                int xOffset = 0;
                int yOffset = 0;
                if (PointsCache is not null && PointsCache.Segments.Count > 0)
                {
                    // Only a trailing LineSegment anchors the path; with any other last segment,
                    // or none, nothing moves.
                    var item = PointsCache.Segments[PointsCache.Segments.Count - 1];
                    if (item is LineSegment)
                    {
                        var linePoint = (item as LineSegment).Point;
                        xOffset = mouseCurX - (int)linePoint.X;
                        yOffset = mouseCurY - (int)linePoint.Y;
                        // Example: centre (120, 80) with last point (100, 60) gives offset (20,
                        // 20), so a start point of (10, 10) moves to (30, 30) and the last point
                        // lands on the centre.
                        if (xOffset != 0 || yOffset != 0)
                        {
                            var temp = PointsCache.StartPoint;
                            temp.X += xOffset;
                            temp.Y += yOffset;
                            PointsCache.StartPoint = temp;
                            foreach (var innerItem in PointsCache.Segments)
                            {
                                if (innerItem is LineSegment)
                                {
                                    // Point is a value type, so each point is copied, shifted and
                                    // assigned back, since editing the copy alone would not change
                                    // the segment. Segments of other kinds keep their position.
                                    var innerLinePoint = (innerItem as LineSegment).Point;
                                    innerLinePoint.X += xOffset;
                                    innerLinePoint.Y += yOffset;
                                    (innerItem as LineSegment).Point = innerLinePoint;
                                }
                            }
                            // Repaints the panel that draws the path; skipped when the dialog has
                            // no panel.
                            _hotKeySetMainWnd.HotKeySetPanel?.InvalidateVisual();
                        }
                    }
                }             
            }
        }

        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
            PointsCache?.Segments?.Clear();
            DelayCache?.Clear();
            TempCacheSB?.Clear();
            IsNeedReSaved = false;
            GetSetPointSlideStr = string.Empty;
        }
    }
}
