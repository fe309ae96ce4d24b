/*
 * Paints the hotkey drag dialog's lines on top of the canvas every time WPF renders it. OnRender
 * calls the base renderer first, so the lines land above the canvas's own content. It then reads
 * TempLinePoints and StorageImgs from HotKeyDragDlg, and if no dialog is assigned nothing extra is
 * drawn. Any exception while drawing is logged and swallowed, so a bad frame does not stop
 * rendering.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.GameHotKey
{
    public class DrawingCanvas : Canvas
    {
        /// <summary>
        /// Must be set before rendering for any line to appear. The canvas only reads the dialog's
        /// point list and widget dictionary and never changes them.
        /// </summary>
        public GameHotKeyDragDlg HotKeyDragDlg { get; set; }

        /// <summary>
        /// One opaque pen, 3 units wide, shared by the temporary line and the stored slide lines.
        /// </summary>
        private Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 0x94, 0xee, 0x87)), 3);
        /// <summary>
        /// Reused across renders. Its figures are cleared and refilled from the widgets'
        /// PointsCache each time the stored slides are drawn.
        /// </summary>
        private PathGeometry _pathGeometry = new PathGeometry();

        public DrawingCanvas()
        {

        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            StartRePaintCustomSlideLine(drawingContext);
        }

        private void StartRePaintCustomSlideLine(DrawingContext drawingContext)
        {
            try
            {
                if (HotKeyDragDlg != null)
                {
                    //重绘临时线条点集合
                    List<Point> tempLinePoints = HotKeyDragDlg.TempLinePoints;
                    if (tempLinePoints != null && tempLinePoints.Count > 0)
                    {
                        // Joins consecutive points, so N points give N-1 segments. For example, 3
                        // points draw 0→1 and 1→2, and a single point draws nothing.
                        for (int i = 1; i < HotKeyDragDlg.TempLinePoints.Count; i++)
                        {
                            drawingContext.DrawLine(pen, tempLinePoints[i - 1], tempLinePoints[i]);
                        }
                    }

                    //重绘已存储的自定义滑动线条
                    if (HotKeyDragDlg.StorageImgs != null
                        && HotKeyDragDlg.StorageImgs.Count > 0
                        && HotKeyDragDlg.StorageImgs.ContainsKey(GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString()))
                    {
                        List<GameHotKeyGridWidget> customSlides = HotKeyDragDlg.StorageImgs[GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString()];
                        if (customSlides != null && customSlides.Count > 0)
                        {
                            _pathGeometry.Figures.Clear();
                            foreach (var customSlideWidget in customSlides)
                            {
                                // Only custom slide line widgets add a figure. Any other widget in
                                // the same list is skipped.
                                if (customSlideWidget is GameHotKeyForCustomSlideLine)
                                {
                                    GameHotKeyForCustomSlideLine tempWidget = customSlideWidget as GameHotKeyForCustomSlideLine;
                                    _pathGeometry.Figures.Add(tempWidget.PointsCache);
                                }
                                drawingContext.DrawGeometry(null, pen, _pathGeometry);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(SysConstant.MODULE_VIEW, this.GetType().Name, "", "Drawing Err..." + ex.Message);
            }
        }
    }
}
