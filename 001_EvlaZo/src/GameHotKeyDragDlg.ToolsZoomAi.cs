/*
 * Handles the toolbar actions of the hotkey drag window: image and colour recognition, help, the
 * top settings popup, hotkey scaling and the AI mode entries. Both recognition buttons hide the
 * selection overlay and request a screen capture from ScreenShotUtil.
 * ImageSeekToolShowScreenShotCallBack takes a capture result, moves to the UI thread, scales the
 * image and shows it. For scaling, the slider and GlobalConfigHelper's HotKeyScaleVal are kept in
 * step, and ChangeHotkeyScale then applies the stored value to each GameHotKeyGridWidget's
 * ScaleTransform.
 */
using OpenCvSharp;
using OpenCvSharp.WpfExtensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using EvlaZo.Main.ScreenShot;


namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        #region imageseek


        /// <summary>
        /// 关闭截图选择区域工具
        /// </summary>
        private void CloseRectTool()
        {
            // The four edge rectangles and the cut area widget are collapsed, and the magnifier is
            // brought back in their place.
            _rectangleLeft.Visibility = Visibility.Collapsed;
            _rectangleBottom.Visibility = Visibility.Collapsed;
            _rectangleRight.Visibility = Visibility.Collapsed;
            _rectangleTop.Visibility = Visibility.Collapsed;
            _imageSeekCutAreaWidget.Visibility = Visibility.Collapsed;
            // IsVisible also depends on ancestors, so Visibility is set to Visible whenever the
            // magnifier is not actually on screen.
            if (!_magnifier.IsVisible)
            {
                _magnifier.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// 图色识别按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _findColors_Tool_Btn_Click(object sender, RoutedEventArgs e)
        {
            // The grid panel is swapped for the colour panel before the capture is requested.
            if (_gridControl.IsVisible)
            {
                _gridControl.Visibility = Visibility.Collapsed;
            }
            if (!_colorControlGrid.IsVisible)
            {
                _colorControlGrid.Visibility = Visibility.Visible;
            }


            CloseRectTool();
            ScreenShotUtil.CutScreenToMat(getMainForm());
        }

        /// <summary>
        /// 图像识别按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_ImageSeek_Tool_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same reset and capture as the colour tool, but the panels are left as they are.
            CloseRectTool();
            ScreenShotUtil.CutScreenToMat(getMainForm());
        }
        /// <summary>
        /// 图色二级工具的截图回调
        /// </summary>
        public void ImageSeekToolShowScreenShotCallBack(bool isSusscus, Mat mat)
        {
            // WPF controls may only be touched on their dispatcher thread, and Invoke blocks the
            // calling thread until this body has run there.
            this.Dispatcher.Invoke(() =>
            {
                // When isSusscus is false, nothing on screen changes.
                if (isSusscus)
                {
                    if (_imageSeekCutAreaWidget != null)
                    {
                        CutRectSetPanelSaveAreaChangeStyle(true);
                    }
                    if (mat != null && !mat.IsDisposed)
                    {
                        // The previous scaled Mat is released and disposed before it is replaced,
                        // so the window holds at most one scaled copy.
                        if (ScreenShotInfo != null)
                        {
                            ScreenShotInfo.Release();
                            ScreenShotInfo.Dispose();
                            ScreenShotInfo = null;
                        }
                        ScreenShotInfo = new Mat();

                        int displayMaxWidth = 720;
                        // The ratio maps the shorter side to 720, so smaller captures are
                        // enlarged. A 1920x1080 capture takes the Height branch with ratio
                        // 720/1080, giving about 1280x720. The int casts truncate.
                        double displayRatio = mat.Width > mat.Height ? (double)displayMaxWidth / mat.Height : (double)displayMaxWidth / mat.Width;
                        OpenCvSharp.Size displayImgSize = new OpenCvSharp.Size((int)(mat.Width * displayRatio), (int)(mat.Height * displayRatio));
                        Cv2.Resize(mat, ScreenShotInfo, displayImgSize, interpolation: InterpolationFlags.Linear);
                    }
                    // If the incoming mat is null or disposed, the previously scaled capture is
                    // shown again, and nothing is shown when there is no earlier capture.
                    if (ScreenShotInfo == null) return;
                    // The same bitmap feeds both the image and its mask layer, so they always
                    // match.
                    BitmapSource bitmapSource = ScreenShotInfo.ToBitmapSource();
                    this._screenShot.Source = bitmapSource;
                    this._screenShotMask.Source = bitmapSource;
                    // The grid panel is set to Hidden instead of Collapsed, so it keeps its layout
                    // space.
                    _colorControlGrid.Visibility = Visibility.Visible;
                    _gridControl.Visibility = Visibility.Hidden;
                }

            });

        }


        /// <summary>
        /// When isShow is true, the save area panel is shown and the picture name combo box is
        /// refilled with an empty name. The cut area widget's background is switched in both cases.
        /// </summary>
        private void CutRectSetPanelSaveAreaChangeStyle(bool isShow)
        {
            if (isShow)
            {
                this._cutRectSet_SaveArea.Visibility = Visibility.Visible;
                InitImageSeekCommboxItemPicName("");
            }
            _imageSeekCutAreaWidget.ChangeBackgroundColor(isShow);

        }
        #endregion
        #region 帮助部分
        private void OpenUserHelp_Click(object sender, RoutedEventArgs e)
        {
            RefreshUserGuide();
        }
        #endregion
        #region  顶部设置
        private void TopSetting_Click(object sender, RoutedEventArgs e)
        {
            // The popup is only opened here and is never closed by this handler.
            if (!PART_topSetting.IsOpen) PART_topSetting.IsOpen = true;
        }

        #endregion
        #region 缩放设置
        private void PART_ZoomHotkey_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The new value is stored first because ChangeHotkeyScale reads the setting, not the
            // slider.
            GlobalConfigHelper.Instance.SettingsModel.HotKeyScaleVal = e.NewValue;
            ChangeHotkeyScale();
        }
        private void PART_ZoomHotkey_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                int delta = e.Delta;

                double value = PART_ZoomHotkey.Value;

                // A positive delta (wheel up) adds 0.1, clamped to Maximum. For example, with
                // Maximum 2, a value of 1.95 becomes 2.05 and is clamped to 2.
                if (e.Delta > 0)
                {
                    if (value < PART_ZoomHotkey.Maximum)
                    {
                        value += 0.1;
                        if (value > PART_ZoomHotkey.Maximum)
                        {
                            value = PART_ZoomHotkey.Maximum;
                        }
                        PART_ZoomHotkey.Value = value;
                    }
                }
                else
                {
                    // A decrease happens only while the value is above zero, and the result is
                    // then clamped to Minimum.
                    if (value > 0)
                    {
                        value -= 0.1;
                        if (value < PART_ZoomHotkey.Minimum)
                        {
                            value = PART_ZoomHotkey.Minimum;
                        }
                        PART_ZoomHotkey.Value = value;
                    }
                }

                // Changing Value can already raise ValueChanged. These lines store and apply the
                // slider value again, even when it stayed at a limit.
                GlobalConfigHelper.Instance.SettingsModel.HotKeyScaleVal = PART_ZoomHotkey.Value;
                ChangeHotkeyScale();
            }
            catch (Exception)
            {
            }
        }

        private void ChangeHotkeyScale()
        {
            var scaleVal = GlobalConfigHelper.Instance.SettingsModel.HotKeyScaleVal;
            // With no child widgets there is nothing to scale.
            if (HotKeySetPanel.Children == null || HotKeySetPanel.Children.Count == 0) return;
            foreach (var item in HotKeySetPanel.Children.OfType<GameHotKeyGridWidget>())
            {
                // Only widgets whose RenderTransform is a ScaleTransform are scaled, and both axes
                // get the same factor. Other widgets are skipped.
                ScaleTransform scaleTransform = item.RenderTransform as ScaleTransform;
                if (scaleTransform != null)
                {

                    scaleTransform.ScaleX = scaleVal;
                    scaleTransform.ScaleY = scaleVal;
                }
            }
        }
        #endregion
        #region ai识别功能
        private void PART_AiModSetting(object sender, RoutedEventArgs e)
        {
            // The main form's key lock is released before the AI mode window is shown for this
            // dialog.
            getMainForm().KeysLock.UnLock(true);
            getMainForm().PopupDevWndManager.ShowAiModeWnd(this);
        }

        private void PART_AiModSwitch(object sender, RoutedEventArgs e)
        {
            CheckBox selection = sender as CheckBox;
            if (selection != null)
            {
                if (selection.IsChecked.Value)
                {
                }
                else
                {
                }
            }
        }
        #endregion
    }
}
