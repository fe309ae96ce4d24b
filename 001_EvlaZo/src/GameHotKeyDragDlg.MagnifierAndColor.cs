/*
 * Handles three parts of the hot-key drag dialog. A margin slider shifts synced hot-key widgets
 * toward or away from the panel centre and rewrites the point coordinates in their macro text.
 * Filters keep a name text box to letters, digits and CJK characters. A screenshot magnifier
 * follows the mouse, samples pixel colours, and lets W, A, S and D nudge the sample point one
 * pixel at a time. A left-drag draws a selection rectangle with four mask rectangles around it.
 * The mouse handlers share the press and drag flags, pointStart, pointEnd and rect, and the
 * magnifier brush's Viewbox records the sampled position that colour picking reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using EvlaZo.Main.ScreenShot;
using EvlaZo.Model;
using Brushes = System.Windows.Media.Brushes;
using Cursor = System.Windows.Input.Cursor;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace EvlaZo
{
    public partial class GameHotKeyDragDlg
    {

        #region slider
        /// <summary>
        /// Widgets whose left edge is at or right of half the panel width move by offsetRight times
        /// CoeMarginSize, and all others move by offsetLeft times CoeMarginSize. Only entries with
        /// a widget and IsSync set are touched. For a slider change from 10 to 12, offsetRight is
        /// -2 and offsetLeft is +2. Right-hand widgets therefore move left and left-hand widgets
        /// move right, both toward the centre.
        /// </summary>
        private void ChangeHotKeyLoacationBySync(double offsetRight, double offsetLeft)
        {
            if (_hotKeyList != null && _hotKeyList.Items != null && _hotKeyList.Items.Count > 0)
            {
                // Without a game control mode there is no MobileWidth to build the macro
                // thresholds from, so nothing is moved.
                if (this.getMainForm().getGameControlMode() == null)
                {
                    return;
                }

                double oneThirdPosition = HotKeySetPanel.Width / 2;
                // One fifth of MobileWidth, truncated to an int. For a width of 1920 this is 384.
                // HotKeyMarginChangeMacroPoint uses it as the unit for its left and right bands.
                int oneThirdWidth = (int)(this.getMainForm().getGameControlMode().MobileWidth / 5);

                foreach (var item in _hotKeyList.Items)
                {
                    HotKeySync hotKeySync = item as HotKeySync;
                    if (hotKeySync.HotKeyWidget != null && hotKeySync.IsSync)
                    {
                        double location_Left = Canvas.GetLeft(hotKeySync.HotKeyWidget);
                        if (location_Left >= oneThirdPosition)
                        {
                            double leftPosition = location_Left + offsetRight * CoeMarginSize;
                            // A widget whose centre would reach or pass the right edge is skipped.
                            // Both its position and its macro text stay as they were for this
                            // step.
                            if (leftPosition + hotKeySync.HotKeyWidget.Width / 2 >= HotKeySetPanel.Width)
                            {
                                continue;
                            }
                            Canvas.SetLeft(hotKeySync.HotKeyWidget, leftPosition);
                        }
                        else
                        {
                            double leftPosition = location_Left + offsetLeft * CoeMarginSize;
                            // Same rule on the left: if the widget's centre would reach or pass x
                            // = 0, the widget and its macro are left unchanged.
                            if (leftPosition + hotKeySync.HotKeyWidget.Width / 2 <= 0)
                            {
                                continue;
                            }
                            Canvas.SetLeft(hotKeySync.HotKeyWidget, leftPosition);
                        }

                        // Slide-line widgets recompute their slide location from the new canvas
                        // position instead of having macro text rewritten.
                        if (hotKeySync.HotKeyWidget is GameHotKeyForCustomSlideLine)
                        {
                            (hotKeySync.HotKeyWidget as GameHotKeyForCustomSlideLine).DragMoveToChangeSlideLocation();

                        }
                        else
                        {
                            // Other widgets get the coordinates inside their macro text shifted by
                            // the same slider delta, scaled for the device instead of the panel.
                            if (!string.IsNullOrEmpty(hotKeySync.HotKeyWidget.MacroSaveStr))
                            {
                                hotKeySync.HotKeyWidget.MacroSaveStr = HotKeyMarginChangeMacroPoint(hotKeySync.HotKeyWidget.MacroSaveStr, oneThirdWidth, offsetRight, offsetLeft);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first HotKeySync whose widget equals the given one and stops there, so any
        /// later duplicate entries stay in the list.
        /// </summary>
        private void RemovehotKeyListBySync(GameHotKeyGridWidget widget)
        {
            if (_hotKeyList.Items != null && _hotKeyList.Items.Count > 0)
            {
                for (int i = 0; i < _hotKeyList.Items.Count; i++)
                {
                    HotKeySync hotKeySync = _hotKeyList.Items[i] as HotKeySync;
                    if (hotKeySync.HotKeyWidget.Equals(widget))
                    {
                        _hotKeyList.Items.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a localized label for specific widget types, checked in the order shown. Any other
        /// widget keeps the text the caller passed in.
        /// </summary>
        private string RefreshHotKeyName(UIElement widget, string text)
        {
            if (widget is GameHotKeyForDirection)
            {
                return CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.1");
            }
            else if (widget is GameHotKeyForFourViewSlide)
            {
                return CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.4");
            }
            else if (widget is GameHotKeyForRightMouseMove)
            {
                return CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.14");
            }
            else if (widget is GameHotKeyForFire)
            {
                return CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.3");
            }
            else if (widget is GameHotKeyForViewSlide)
            {
                return CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.4.1");
            }
            else if (widget is GameHotKeyForVirtualAim)
            {
                return CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.19");
            }
            return text;
        }

        /// <summary>
        /// Unlike removal, this loop does not break, so every entry whose widget matches gets the
        /// refreshed name.
        /// </summary>
        public void AddHotKeyNameBySync(UIElement widget, string text)
        {
            if (_hotKeyList.Items != null && _hotKeyList.Items.Count > 0)
            {
                for (int i = 0; i < _hotKeyList.Items.Count; i++)
                {
                    HotKeySync hotKeySync = _hotKeyList.Items[i] as HotKeySync;
                    if (hotKeySync.HotKeyWidget.Equals(widget))
                    {
                        hotKeySync.HotKeyCode = RefreshHotKeyName(widget, text);
                    }
                }
            }
        }

        /// <summary>
        /// margin修改点击及滑动调整点位值
        /// </summary>
        /// <param name="oneThirdWidth">移动端宽度的1/5</param>
        private string HotKeyMarginChangeMacroPoint(string input, int oneThirdWidth, double offsetRight, double offsetLeft)
        {
            string output = string.Empty;
            if (!string.IsNullOrEmpty(input))
            {
                // Commands are separated by the two-character literal backslash-n sequence, not by
                // a newline character. Empty entries are dropped. Each command is re-terminated
                // with that same sequence below, so a non-empty result always ends with it and an
                // empty input returns an empty string.
                string[] strs = input.Split(new string[] { "\\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null && strs.Length > 0)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        string nowMacroCmdStr = strs[i];
                        if (string.IsNullOrEmpty(nowMacroCmdStr))
                        {
                            continue;
                        }

                        // A line that checkValidCmd does not match is appended unchanged.
                        Match mach = MacroConstant.checkValidCmd(strs[i]);
                        if (mach != null)
                        {
                            string cmdType = mach.Groups[1].ToString();
                            // Point-style commands: the Chinese keywords must match exactly, while
                            // the English keywords are compared ignoring case.
                            if (cmdType.Equals("点击") || cmdType.Equals("Click", StringComparison.InvariantCultureIgnoreCase)
                                || cmdType.Equals("长按") || cmdType.Equals("LongPress", StringComparison.InvariantCultureIgnoreCase)
                                || cmdType.Equals("按住")
                                || cmdType.Equals("PressDown", StringComparison.InvariantCultureIgnoreCase))
                            {
                                string valueStr = mach.Groups[2].ToString();
                                valueStr = valueStr?.Trim();
                                // The value is split on the separator's characters. Fewer than two
                                // parts means there is no x and y pair, and the command is kept as
                                // written.
                                string[] points = valueStr == null ? new string[0] : valueStr.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray());
                                if (points.Length > 1)
                                {
                                    try
                                    {
                                        int pointX = 0;
                                        if (points[0].Trim() != string.Empty)
                                        {
                                            pointX = StringHelper.ConvertToInt(points[0].Trim());
                                            // The x value falls into one of three bands: at or
                                            // beyond three units it uses offsetRight, at or below
                                            // two units it uses offsetLeft, and in between it is
                                            // left alone. With a unit of 384, x = 1500 is in the
                                            // right band. If the shifted value came out as 1100,
                                            // it is clamped back to 1152 so the point cannot cross
                                            // into the middle band.
                                            if (pointX >= oneThirdWidth * 3)
                                            {
                                                int newPointX_Right = (int)(pointX + offsetRight * CoeMarginMobileSize);
                                                if (newPointX_Right < oneThirdWidth * 3)
                                                {
                                                    newPointX_Right = oneThirdWidth * 3;
                                                }
                                                points[0] = newPointX_Right.ToString();
                                            }
                                            else if (pointX <= oneThirdWidth * 2)
                                            {
                                                // The cast truncates toward zero, and the result is
                                                // clamped so a left-band point never rises above two
                                                // units.
                                                int newPointX_Left = (int)(pointX + offsetLeft * CoeMarginMobileSize);
                                                if (newPointX_Left > oneThirdWidth * 2)
                                                {
                                                    newPointX_Left = oneThirdWidth * 2;
                                                }
                                                points[0] = newPointX_Left.ToString();
                                            }
                                        }

                                        // Rebuilds the command as its type, one separator, then
                                        // every part joined by the separator. The y value and any
                                        // further parts are kept exactly, including empty parts
                                        // produced by repeated separators.
                                        nowMacroCmdStr = $"{cmdType}{MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE}";
                                        for (int j = 0; j < points.Length; j++)
                                        {
                                            if (j == points.Length - 1)
                                            {
                                                nowMacroCmdStr += points[j];
                                            }
                                            else
                                            {
                                                nowMacroCmdStr = nowMacroCmdStr + points[j] + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception in this block is logged, and the loop
                                        // carries on with whatever text the command line holds at
                                        // that point.
                                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "switch specify type point err.  " + ex.Message);
                                    }
                                }
                            }
                            else if (cmdType.Equals("滑动") || cmdType.Equals("Slide", StringComparison.InvariantCultureIgnoreCase))
                            {
                                string valueStr = mach.Groups[2].ToString();
                                valueStr = valueStr?.Trim();
                                string[] points = valueStr == null ? new string[0] : valueStr.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray());
                                if (points.Length > 1)
                                {
                                    int pointX = 0;
                                    int pointY = 0;

                                    // The shift needs both the first and third fields to be
                                    // non-blank. Otherwise the command is only rebuilt from its
                                    // parts.
                                    if (points[0].Trim() != string.Empty && points[2].Trim() != string.Empty)
                                    {
                                        pointX = StringHelper.ConvertToInt(points[0].Trim());
                                        pointY = StringHelper.ConvertToInt(points[2].Trim());

                                        if (pointX >= oneThirdWidth * 3)
                                        {
                                            int newPointX_Right = (int)(pointX + offsetRight * CoeMarginMobileSize);
                                            int newPointY_Right = (int)(pointY + offsetRight * CoeMarginMobileSize);
                                            // When the first field has to be clamped to the band
                                            // edge, the third field is put back to its original
                                            // value rather than shifted.
                                            if (newPointX_Right < oneThirdWidth * 3)
                                            {
                                                newPointX_Right = oneThirdWidth * 3;
                                                newPointY_Right = pointY;
                                            }
                                            points[0] = newPointX_Right.ToString();
                                            points[2] = newPointY_Right.ToString();
                                        }
                                        else if (pointX <= oneThirdWidth * 2)
                                        {
                                            int newPointX_Left = (int)(pointX + offsetLeft * CoeMarginMobileSize);
                                            int newPointY_Left = (int)(pointY + offsetLeft * CoeMarginMobileSize);
                                            if (newPointX_Left > oneThirdWidth * 2)
                                            {
                                                // Same as the right band: the first field is clamped
                                                // to two units and the third field keeps its
                                                // original value.
                                                newPointX_Left = oneThirdWidth * 2;
                                                newPointY_Left = pointY;
                                            }
                                            points[0] = newPointX_Left.ToString();
                                            points[2] = newPointY_Left.ToString();
                                        }
                                    }

                                    nowMacroCmdStr = $"{cmdType}{MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE}";
                                    for (int j = 0; j < points.Length; j++)
                                    {
                                        if (j == points.Length - 1)
                                        {
                                            nowMacroCmdStr += points[j];
                                        }
                                        else
                                        {
                                            nowMacroCmdStr = nowMacroCmdStr + points[j] + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
                                        }
                                    }
                                }
                            }
                        }
                        output = output + nowMacroCmdStr + "\\n";
                    }
                }
            }
            return output;
        }

        private void _hotKeyMarginSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Old minus new goes to the right side and new minus old to the left. Moving the
            // slider from 5 to 3 passes +2 and -2, which pushes both sides outward.
            ChangeHotKeyLoacationBySync(e.OldValue - e.NewValue, e.NewValue - e.OldValue);
            this.setStateChanged();
        }

        /// <summary>
        /// Wheel up calls HotKeyMagrinBeSmall and wheel down calls HotKeyMagrinBeBig. A zero delta
        /// does nothing.
        /// </summary>
        private void _hotKeyMarginSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                HotKeyMagrinBeSmall();
            }
            else if (e.Delta < 0)
            {
                HotKeyMagrinBeBig();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            this.setStateChanged();
        }
        #endregion
        /// <summary>
        /// Space, Tab and Return are marked handled at key level, so these keys have no effect
        /// inside the name box.
        /// </summary>
        private void _nameTextBox_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rejects any composed text containing a character outside ASCII letters, digits and the
        /// CJK range U+4E00 to U+9FA5.
        /// </summary>
        private void _nameTextBox_Preview_TextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;

            // 检查输入内容是否为有效字符
            if (Regex.IsMatch(e.Text, @"[^a-zA-Z0-9\u4e00-\u9fa5]"))
            {
                // 如果输入内容无效，设置 Handled 为 true，阻止输入
                e.Handled = true;
            }
            else
            {
                // 预览输入后的全部文本
                string newText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            }
        }

        /// <summary>
        /// Pasted text is filtered to the allowed set and then inserted by hand: the current
        /// selection starting at the caret is replaced, and the caret is placed after the inserted
        /// text. For example "ab c!" is inserted as "abc". The original paste is cancelled so the
        /// unfiltered data never reaches the box. Non-text pastes are not intercepted here.
        /// </summary>
        private void _nameTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.UnicodeText))
            {
                string text = (string)e.DataObject.GetData(DataFormats.UnicodeText);
                var textBox = sender as TextBox;

                // 过滤掉不需要的字符
                string filteredText = Regex.Replace(text, @"[^a-zA-Z0-9\u4e00-\u9fa5]", "");

                // 设置粘贴后的文本
                int saveCaretIndex = textBox.CaretIndex;
                string nowText = textBox.Text;
                nowText = nowText.Remove(saveCaretIndex, textBox.SelectionLength).Insert(saveCaretIndex, filteredText);
                textBox.Text = nowText;

                // 设置新的光标位置
                textBox.CaretIndex = saveCaretIndex + filteredText.Length;

                // 取消粘贴操作
                e.CancelCommand();
            }
        }

        private void _nameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string text = textBox.Text;
            // Empty text needs no filtering.
            if (string.IsNullOrEmpty(text))
                return;

            // When a disallowed character is present, the event is only marked handled and the
            // text itself is left as it is.
            if (Regex.IsMatch(text, @"[^a-zA-Z0-9\u4e00-\u9fa5]"))
            {
                e.Handled = true;
            }
            else
            {
                // 过滤不需要的字符
                string filteredText = Regex.Replace(text, @"[^a-zA-Z0-9\u4e00-\u9fa5]", "");

                if (filteredText != text)
                {
                    int caretIndex = textBox.CaretIndex; // 保存光标位置
                    textBox.Text = filteredText;
                    // The caret is clamped to the new length so it cannot point past the shortened
                    // text.
                    textBox.CaretIndex = Math.Min(caretIndex, filteredText.Length); // 设置新的光标位置
                }
            }
        }
        /// <summary>
        /// Reports any command routed through this handler as unavailable and stops routing it
        /// further.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Calls StarOpenImageSeekIconFileAndSelect, hides the four overlay grids and brings back
        /// the save-image grid.
        /// </summary>
        private void _succusOkBtn_Click(object sender, RoutedEventArgs e)
        {
            StarOpenImageSeekIconFileAndSelect();
            _cutImageMaskGrid.Visibility = Visibility.Collapsed;
            _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
            _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
            _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
            _saveImageGrid.Visibility = Visibility.Visible;
        }

        private void UserHelpVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Hands a fixed help address to the shell. Any failure is rethrown to the caller.
                System.Diagnostics.Process.Start("https://help.example/videos");
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ClearPointsClicked(object sender, RoutedEventArgs e)
        {
            // Empties the list of picked colour points that MouseLeftClickGetColor appends to.
            _simpleFindColor_Points.Text = "";
        }
        #region GET COLOR

        /// <summary>
        /// A left press records the start point and a zero-size rect that later moves and the
        /// mouse-up handler build on. A right press cancels a visible selection by hiding it and
        /// its four masks and showing the magnifier again. With no selection shown, a right press
        /// hides the colour control grid instead.
        /// </summary>
        private void MagnifierCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    isMouseLeftDown = true;

                    pointStart = e.GetPosition(_magnifierCanvas);
                    pointEnd = pointStart;
                    rect = new Rect(pointStart, pointEnd);
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    isMouseRightDown = true;

                    if (_imageSeekCutAreaWidget.IsVisible)
                    {
                        _rectangleLeft.Visibility = Visibility.Collapsed;
                        _rectangleBottom.Visibility = Visibility.Collapsed;
                        _rectangleRight.Visibility = Visibility.Collapsed;
                        _rectangleTop.Visibility = Visibility.Collapsed;
                        _imageSeekCutAreaWidget.Visibility = Visibility.Collapsed;
                        if (!_magnifier.IsVisible)
                        {
                            _magnifier.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        _colorControlGrid.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A left release with no drag and no visible selection counts as a click and picks the
        /// colour. Otherwise the magnifier is hidden. The adorner hidden and the widget disabled
        /// during the drag are restored here.
        /// </summary>
        private void MagnifierCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isMouseLeftDown)
                {
                    if(!_imageSeekCutAreaWidget.CanvasArrangementAdornerCustomize.IsVisible)
                    {
                        _imageSeekCutAreaWidget.CanvasArrangementAdornerCustomize.Visibility= Visibility.Visible;
                    }
                    if (!isMouseLeftDownMove && !_imageSeekCutAreaWidget.IsVisible)
                    {
                        MouseLeftClickGetColor();
                    }
                    else
                    {
                        if (_magnifier.IsVisible)
                        {
                            _magnifier.Visibility = Visibility.Collapsed;
                        }
                    }
                    isMouseLeftDown = false;

                    _imageSeekCutAreaWidget.IsEnabled = true;
                }
                else if (isMouseRightDown)
                {
                    // The right-button flag only needs clearing. Its visible effects already
                    // happened on press.
                    isMouseRightDown = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A press only becomes a drag once the mouse is at least 10 units from the start point on
        /// either axis. From (100,100), a move to (105,108) is still a click, while (111,100)
        /// starts the drag. While dragging, the selection, masks and magnifier are shown and the
        /// widget is disabled so it does not react to the moving pointer.
        /// </summary>
        private void MagnifierCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isMouseLeftDown)
                {
                    Point point = e.GetPosition(_magnifierCanvas);

                    if (Math.Abs(point.X - pointStart.X) >= 10 || Math.Abs(point.Y - pointStart.Y) >= 10)
                    {
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            isMouseLeftDownMove = true;

                            if (!_imageSeekCutAreaWidget.IsVisible)
                            {
                                _imageSeekCutAreaWidget.Visibility = Visibility.Visible;
                            }

                            if (_imageSeekCutAreaWidget.CanvasArrangementAdornerCustomize.IsVisible)
                            {
                                _imageSeekCutAreaWidget.CanvasArrangementAdornerCustomize.Visibility= Visibility.Hidden;
                            }

                            if (!_rectangleLeft.IsVisible)
                            {
                                _rectangleLeft.Visibility = Visibility.Visible;
                            }

                            if (!_rectangleBottom.IsVisible)
                            {
                                _rectangleBottom.Visibility = Visibility.Visible;
                            }

                            if (!_rectangleRight.IsVisible)
                            {
                                _rectangleRight.Visibility = Visibility.Visible;
                            }

                            if (!_rectangleTop.IsVisible)
                            {
                                _rectangleTop.Visibility = Visibility.Visible;
                            }

                            if (!_magnifier.IsVisible)
                            {
                                _magnifier.Visibility = Visibility.Visible;
                            }

                            _imageSeekCutAreaWidget.IsEnabled = false;

                            ChangeMouseSelectRectAndMaskLocation(point, true);

                        }

                    }

                }
                else
                {
                    // The drag flag is cleared only here, on a move while no left press is
                    // tracked. MouseUp does not reset it.
                    isMouseLeftDownMove = false;
                }

                // The magnifier follows the pointer on every move, whether or not a drag is in
                // progress.
                ChangeMagnifierLocation(e);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// W, A, S and D move the magnifier's Viewbox one screenshot pixel at a time. SystemKey is
        /// read so the letters still work while Alt is held. The sampled pixel is the Viewbox
        /// origin plus 5, so the left and top clamps of -5 sample pixel 0. The right and bottom
        /// clamps of ActualWidth or ActualHeight minus 6 sample the last pixel.
        /// </summary>
        private void MagnifierCanvas_KeyUp(object sender, KeyEventArgs e)
        {
            if (!_magnifierPath.IsVisible)
                return;

            Key realKey = e.Key == Key.System ? e.SystemKey : e.Key;
            VisualBrush visualBrush = (VisualBrush)_magnifierPath.Fill;
            Rect rect = visualBrush.Viewbox;

            int accumulatedX_1 = 0;
            int accumulatedY_1 = 0;

            // Ratio of mask display size to screenshot size. One screenshot pixel moves the real
            // cursor by this fraction, and CalMouseMoveOff collects the fractions into whole
            // steps.
            float xScale = (float)_screenShotMask.ActualWidth / ScreenShotInfo.Width;
            float yScale = (float)_screenShotMask.ActualHeight / ScreenShotInfo.Height;
            switch (realKey)
            {
                case Key.A:
                    if (rect.X <= 0)
                    {
                        rect.X = -5;
                    }
                    else
                    {
                        rect.X -= 1;
                        accumulatedX_1 = CalMouseMoveOff(-xScale, ref _accumulatedX);
                    }
                    break;
                case Key.D:
                    if (rect.X >= _screenShot.ActualWidth - 6)
                    {
                        rect.X = _screenShot.ActualWidth - 6;
                    }
                    else
                    {
                        rect.X += 1;
                        accumulatedX_1 = CalMouseMoveOff(xScale, ref _accumulatedX);
                    }
                    break;
                case Key.S:
                    if (rect.Y >= _screenShot.ActualHeight - 6)
                    {
                        rect.Y = _screenShot.ActualHeight - 6;
                    }
                    else
                    {
                        rect.Y += 1;
                        accumulatedY_1 = CalMouseMoveOff(yScale, ref _accumulatedY);
                    }
                    break;
                case Key.W:
                    if (rect.Y <= 0)
                    {
                        rect.Y = -5;
                    }
                    else
                    {
                        rect.Y -= 1;
                        accumulatedY_1 = CalMouseMoveOff(-yScale, ref _accumulatedY);
                    }
                    break;
                case Key.None:
                    break;
            }
            visualBrush.Viewbox = rect;
            // Samples the colour at the new centre pixel of the Viewbox.
            RefreshColorsARGB((int)rect.X + 5, (int)rect.Y + 5);

            // 使用累积的值移动鼠标
            if (accumulatedX_1 != 0 || accumulatedY_1 != 0)
            {
                // Moves the system cursor by the whole-pixel amounts gathered so far, so the
                // cursor keeps pace with the keyboard-nudged sample point.
                System.Drawing.Point pt_key = System.Drawing.Point.Empty;
                GlobalMouseLlistener.GetMousePoint(out pt_key);
                GlobalMouseLlistener.SetMousePoint(
                    pt_key.X + accumulatedX_1,
                    pt_key.Y + accumulatedY_1
                );
                // 重置累积的值
                accumulatedX_1 = 0;
                accumulatedY_1 = 0;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Adds offset to the running total and returns its integer part, keeping the remainder for
        /// later calls. A change of direction throws away the old remainder first. With offset 0.4
        /// the calls return 0, 0, then 1, leaving about 0.2. Truncation is toward zero, so a total
        /// of -1.2 returns -1 and keeps -0.2.
        /// </summary>
        private int CalMouseMoveOff(float offset, ref float accumulated)
        {
            // 方向改变时重置累积值
            if (offset < 0 && accumulated > 0 || offset > 0 && accumulated < 0)
            {
                accumulated = 0;
            }
            // 累积偏移
            accumulated += offset;

            // 当累积值>=1像素时生成实际移动指令
            if (Math.Abs(accumulated) >= 1.0f)
            {
                int moveAmount = (int)accumulated; // 取整数部分
                accumulated -= moveAmount;         // 保留小数部分
                return moveAmount;
            }
            else
                return 0;
        }
        /// <summary>
        /// Takes focus when the pointer enters so that KeyUp reaches this canvas for keyboard
        /// nudging.
        /// </summary>
        private void MagnifierCanvas_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!_magnifierCanvas.IsFocused)
                _magnifierCanvas.Focus();
        }

        /// <summary>
        /// Converts the pointer position on the mask to screenshot coordinates using the ratio of
        /// their actual sizes. With a 1280-wide screenshot shown on a 640-wide mask, x = 100
        /// becomes 200. The Viewbox is set 5 pixels up and left so that pixel sits at its centre.
        /// The magnifier is drawn at the pointer's x and 60 units below it, kept inside the mask,
        /// and the colour is then refreshed.
        /// </summary>
        public void ChangeMagnifierLocation(MouseEventArgs e)
        {
            if (_magnifier != null && _magnifier.IsVisible)
            {
                try
                {
                    Point point = e.MouseDevice.GetPosition(_screenShotMask);

                    double screenShotActualWidth = _screenShot.ActualWidth;
                    double screenShotActualHeight = _screenShot.ActualHeight;

                    double screenShotMaskActualWidth = _screenShotMask.ActualWidth;
                    double screenShotMaskActualHeight = _screenShotMask.ActualHeight;

                    // A mask with no size yet would make the scale ratios divide by zero, so the
                    // update is skipped.
                    if (screenShotMaskActualWidth <= 0 || screenShotMaskActualHeight <= 0)
                        return;

                    double screenShotMaskScaleX = screenShotActualWidth / screenShotMaskActualWidth;
                    double screenShotMaskScaleY = screenShotActualHeight / screenShotMaskActualHeight;

                    double screenShotX = point.X * screenShotMaskScaleX;
                    double screenShotY = point.Y * screenShotMaskScaleY;

                    int left = (int)screenShotX;
                    int top = (int)screenShotY;

                    VisualBrush visualBrush = (VisualBrush)_magnifierPath.Fill;
                    Rect rect = visualBrush.Viewbox;
                    rect.X = left - 5;
                    rect.Y = top - 5;

                    visualBrush.Viewbox = rect;

                    double mouseDevice_X = point.X;
                    double mouseDevice_Y = point.Y;

                    int yy = 30;


                    int xx = yy;

                    double loct_x = mouseDevice_X;
                    double loct_y = mouseDevice_Y + yy + xx;

                    // Keeps the magnifier's right edge at the mask's right edge, and clamps a
                    // negative pointer x to 0.
                    if (mouseDevice_X + _magnifier.ActualWidth >= _screenShotMask.ActualWidth)
                    {
                        loct_x = _screenShotMask.ActualWidth - _magnifier.ActualWidth;
                    }
                    else if (mouseDevice_X < 0)
                    {
                        loct_x = 0;
                    }

                    Canvas.SetLeft(_magnifier, loct_x);

                    // The bottom clamp compares the pointer y plus the magnifier height, not the
                    // position shifted by 60.
                    if (mouseDevice_Y + _magnifier.ActualHeight >= _screenShotMask.ActualHeight)
                    {
                        loct_y = _screenShotMask.ActualHeight - _magnifier.ActualHeight;
                    }
                    else if (mouseDevice_Y + xx + yy < 0)
                    {
                        loct_y = 0;
                    }

                    Canvas.SetTop(_magnifier, loct_y);
                    RefreshColorsARGB(left, top);
                }
                catch (Exception ex)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Change magnifier location error..." + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads the ARGB value at the given screenshot pixel and keeps it in mColorARGB for a
        /// later click to pick. It also updates the swatch and the RGB text. If any required object
        /// is null, nothing changes and the previously sampled colour stays.
        /// </summary>
        private void RefreshColorsARGB(int left, int top)
        {
            if (ScreenShotInfo != null)
            {
                if (this.getMainForm().getGameControlMode() != null)
                {
                    if (this.getMainForm() != null && this.getMainForm().getGameControlMode() != null && this.getMainForm().getGameControlMode().ScreenInfoHandleTools != null
                        && this.getMainForm().getGameControlMode().SmartKeyHandleTools != null)
                    {
                        mColorARGB = this.getMainForm().getGameControlMode().SmartKeyHandleTools.GetPointARGB(ScreenShotInfo, left, top);
                        if (mColorARGB != null)
                        {
                            _showColors.Color = System.Windows.Media.Color.FromArgb(mColorARGB.A, mColorARGB.R, mColorARGB.G, mColorARGB.B);
                            _magnifierARGBTb.Text = string.Format("RGB:[{0},{1},{2}]", mColorARGB.R, mColorARGB.G, mColorARGB.B);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Rect built from the two points is normalized, so dragging up or left still gives a
        /// positive size. The four masks then tile the canvas: left is full height up to rect.X,
        /// right is full height after the selection, and top and bottom span the selection's width
        /// above and below it.
        /// </summary>
        public void ChangeMouseSelectRectAndMaskLocation(Point current, bool isChangeRect)
        {
            try
            {
                pointEnd = current;
                rect = new Rect(pointStart, pointEnd);

                _rectangleLeft.Width = rect.X;
                _rectangleLeft.Height = _magnifierCanvas.ActualHeight;

                Canvas.SetLeft(_rectangleTop, _rectangleLeft.Width);
                _rectangleTop.Width = rect.Width;
                double _top = 0;
                // Both branches give rect.Y. From start y 100, current y 60 yields 60 directly.
                // Current y 140 yields 140 - 40 = 100.
                if (current.Y < pointStart.Y)
                    _top = current.Y;
                else
                    _top = current.Y - rect.Height;
                _rectangleTop.Height = _top;

                Canvas.SetLeft(_rectangleRight, _rectangleLeft.Width + rect.Width);
                _rectangleRight.Width = _magnifierCanvas.ActualWidth - (rect.Width + _rectangleLeft.Width);
                _rectangleRight.Height = _magnifierCanvas.ActualHeight;

                Canvas.SetLeft(_rectangleBottom, _rectangleLeft.Width);
                Canvas.SetTop(_rectangleBottom, rect.Height + _rectangleTop.Height);
                _rectangleBottom.Width = rect.Width;
                _rectangleBottom.Height = _magnifierCanvas.ActualHeight - (rect.Height + _rectangleTop.Height);

                // When isChangeRect is true, the selection widget is also moved and resized to
                // rect. The rect is converted with switchPanelToMobile against the resolution and
                // the colour grid size, and the results go into the four OCR boxes.
                if (isChangeRect)
                {
                    _imageSeekCutAreaWidget.Height = rect.Height;
                    _imageSeekCutAreaWidget.Width = rect.Width;
                    Canvas.SetLeft(_imageSeekCutAreaWidget, rect.X);
                    Canvas.SetTop(_imageSeekCutAreaWidget, rect.Y);

                    int screenShotRectX = switchPanelToMobile(m_resolutionWidth, (int)rect.X, (int)_colorControlGrid.ActualWidth);
                    int screenShotRectY = switchPanelToMobile(m_resolutionHeight, (int)rect.Y, (int)_colorControlGrid.ActualHeight);
                    int screenShotRectW = switchPanelToMobile(m_resolutionWidth, (int)rect.Width, (int)_colorControlGrid.ActualWidth);
                    int screenShotRectH = switchPanelToMobile(m_resolutionHeight, (int)rect.Height, (int)_colorControlGrid.ActualHeight);

                    _ocrRectX.Text = screenShotRectX.ToString();
                    _ocrRectY.Text = screenShotRectY.ToString();
                    _ocrRectW.Text = screenShotRectW.ToString();
                    _ocrRectH.Text = screenShotRectH.ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Lays out the same four masks and OCR values, but from the selection widget's current
        /// canvas position and size instead of the drag points.
        /// </summary>
        public void ChangeMaskLocation()
        {
            if (_imageSeekCutAreaWidget != null)
            {
                double selectLeft = Canvas.GetLeft(_imageSeekCutAreaWidget);
                double selectTop = Canvas.GetTop(_imageSeekCutAreaWidget);
                double selectAreaWidth = _imageSeekCutAreaWidget.Width;
                double selectAreaHeight = _imageSeekCutAreaWidget.Height;

                _rectangleLeft.Width = selectLeft;
                _rectangleLeft.Height = _magnifierCanvas.ActualHeight;

                _rectangleTop.Width = selectAreaWidth;
                _rectangleTop.Height = selectTop;

                Canvas.SetLeft(_rectangleTop, _rectangleLeft.Width);

                Canvas.SetLeft(_rectangleRight, _rectangleLeft.Width + selectAreaWidth);
                _rectangleRight.Width = _magnifierCanvas.ActualWidth - (selectAreaWidth + _rectangleLeft.Width);
                _rectangleRight.Height = _magnifierCanvas.ActualHeight;

                Canvas.SetLeft(_rectangleBottom, _rectangleLeft.Width);
                Canvas.SetTop(_rectangleBottom, selectAreaHeight + _rectangleTop.Height);
                _rectangleBottom.Width = selectAreaWidth;
                _rectangleBottom.Height = _magnifierCanvas.ActualHeight - (selectAreaHeight + _rectangleTop.Height);

                int screenShotRectX = switchPanelToMobile(m_resolutionWidth, (int)selectLeft, (int)_colorControlGrid.ActualWidth);
                int screenShotRectY = switchPanelToMobile(m_resolutionHeight, (int)selectTop, (int)_colorControlGrid.ActualHeight);
                int screenShotRectW = switchPanelToMobile(m_resolutionWidth, (int)selectAreaWidth, (int)_colorControlGrid.ActualWidth);
                int screenShotRectH = switchPanelToMobile(m_resolutionHeight, (int)selectAreaHeight, (int)_colorControlGrid.ActualHeight);

                _ocrRectX.Text = screenShotRectX.ToString();
                _ocrRectY.Text = screenShotRectY.ToString();
                _ocrRectW.Text = screenShotRectW.ToString();
                _ocrRectH.Text = screenShotRectH.ToString();
            }
        }

        public void ChangeMagnifierVisible(bool isVisble)
        {
            // The drag flag and the magnifier's visibility are set together so they stay in step.
            _isDragMagnifier = isVisble;
            _magnifier.Visibility = isVisble ? Visibility.Visible : Visibility.Collapsed;
        }

        private void _cutRectSet_ResetArea_Click(object sender, RoutedEventArgs e)
        {
            // Calls ScreenShotUtil.CutScreenToMat with the main form to take the screenshot again.
            ScreenShotUtil.CutScreenToMat(this.getMainForm());
        }

        private void _cutRectSet_CancelArea_Click(object sender, RoutedEventArgs e)
        {
            // Only acts when a selection is visible. It hides the selection and its masks and
            // shows the magnifier again.
            if (_imageSeekCutAreaWidget != null && _imageSeekCutAreaWidget.IsVisible)
            {
                _rectangleLeft.Visibility = Visibility.Collapsed;
                _rectangleBottom.Visibility = Visibility.Collapsed;
                _rectangleRight.Visibility = Visibility.Collapsed;
                _rectangleTop.Visibility = Visibility.Collapsed;
                _imageSeekCutAreaWidget.Visibility = Visibility.Collapsed;
                if (_magnifier.Visibility == Visibility.Collapsed)
                {
                    _magnifier.Visibility = Visibility.Visible;
                }
            }
        }

        private void _cutRectSet_SaveArea_Click(object sender, RoutedEventArgs e)
        {
            _cutImageMaskGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Does nothing until a colour has been sampled. It then replaces ColorARGB with "A:R:G:B"
        /// and appends the sampled pixel to the points box as "x:y", with a "+" before every entry
        /// after the first, for example "10:20+30:40".
        /// </summary>
        private void MouseLeftClickGetColor()
        {
            if (mColorARGB != null)
            {
                ColorARGB.Clear();
                _showColors.Color = System.Windows.Media.Color.FromArgb(mColorARGB.A, mColorARGB.R, mColorARGB.G, mColorARGB.B);
                ColorARGB.Append(string.Format("{0}:{1}:{2}:{3}", mColorARGB.A, mColorARGB.R, mColorARGB.G, mColorARGB.B));
                VisualBrush visualBrush = (VisualBrush)_magnifierPath.Fill;
                Rect rect = visualBrush.Viewbox;
                // The Viewbox origin plus 5 is the centre pixel that RefreshColorsARGB sampled.
                if (string.IsNullOrEmpty(_simpleFindColor_Points.Text))
                {
                    _simpleFindColor_Points.Text += string.Format("{0}:{1}", ((int)rect.X + 5), ((int)rect.Y + 5));
                }
                else
                {

                    _simpleFindColor_Points.Text += string.Format("+{0}:{1}", ((int)rect.X + 5), ((int)rect.Y + 5));
                }
            }
        }
        #endregion
    }
}
