using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common = EvlaZo.Common;
using GameHotKeyGridWidget = EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget;
using MacroConstant = EvlaZo.GameHotKey.Macro.MacroConstant;

namespace EvlaZo
{
public partial class GameHotKeyDragDlg : Window
{
/// <summary>
/// Save handler: returns the dialog to the hotkey layout, hides the two side grids and marks the
/// dialog as changed. It then flattens the editor text into one escaped line and stores it on
/// MacroWidget.MacroSaveStr.
/// </summary>
private void c_MarctSaveBtn_Click(object sender, RoutedEventArgs e)
{
    // Passing true with a null grid takes only the hotkey branch, which never reads the grid. If
    // the VIP check inside fails, no panel changes, but the rest of this handler still runs and
    // still saves.
    SwitchHotKeySetOrMarcoSetUI(true, null);
    if (_gridControl.IsVisible)
    {
        _gridControl.Visibility = Visibility.Collapsed;
    }
    if (_colorControlGrid.IsVisible)
    {
        _colorControlGrid.Visibility = Visibility.Collapsed;
    }
    setStateChanged();
    string macroText = macroAvalonEdit.Text;
    if (!string.IsNullOrEmpty(macroText))
    {
        // Carriage returns are dropped first, so a CRLF pair collapses to a single newline. Tabs
        // and newlines then become the two-character sequences backslash-t and backslash-n. For
        // example, "a" CR LF tab "b" becomes the literal text a\n\tb on a single line.
        macroText = macroText.Replace("\r", "").Replace("\t", @"\t").Replace("\n", @"\n");
        // Each MacroConstant marker found in the text is swapped for its matching flag token. The
        // Contains test only guards the Replace and does not change the result.
        if (macroText.Contains(MacroConstant.JS_CODE_REPALCE_SEMICOLON_DEFUALT))
        {
            macroText = macroText.Replace(MacroConstant.JS_CODE_REPALCE_SEMICOLON_DEFUALT, MacroConstant.JS_CODE_REPALCE_SEMICOLON_FLAG);
        }
        if (macroText.Contains(MacroConstant.JS_CODE_REPALCE_COMMA_DEFUALT))
        {
            macroText = macroText.Replace(MacroConstant.JS_CODE_REPALCE_COMMA_DEFUALT, MacroConstant.JS_CODE_REPALCE_COMMA_FLAG);
        }
        //处理富文本转义问题 '='
        if (macroText.Contains("="))
        {
            // This replacement runs last, so it also rewrites any '=' that the earlier
            // replacements put into the text.
            macroText = macroText.Replace("=", Common.Constants.ESCAPE_CHARACTER_EQUAL_T);
        }
    }
    // The assignment happens even when the editor was null or empty. Saving then overwrites the
    // stored macro string with that null or empty value.
    MacroWidget.MacroSaveStr = macroText;
}

/// <summary>
/// Close restores the hotkey layout and hides the grids just as Save does. It skips setStateChanged
/// and leaves MacroSaveStr untouched, so editor changes are not written back here.
/// </summary>
private void c_MarcoCloseBtn_Click(object sender, RoutedEventArgs e)
{
    SwitchHotKeySetOrMarcoSetUI(true, null);
    if (_gridControl.IsVisible)
    {
        _gridControl.Visibility = Visibility.Collapsed;
    }
    if (_colorControlGrid.IsVisible)
    {
        _colorControlGrid.Visibility = Visibility.Collapsed;
    }
}

/// <summary>
/// Toggles the dialog between the hotkey layout and the macro-editing layout, and returns without
/// any change when checkIsVip(this) is false. Macro mode needs a non-null grid: setInitMacroWidget
/// runs with it before the panels swap, and with a null grid nothing happens at all. The top
/// setting button is set to Hidden rather than Collapsed, so it keeps its layout space.
/// </summary>
public void SwitchHotKeySetOrMarcoSetUI(bool isHotKey, GameHotKeyGridWidget grid)
{
    if (!Common.AppCenterConstant.checkIsVip(this))
    { return; }
    if (isHotKey)
    {
        c_MacroLocationRedFlag.Visibility = Visibility.Collapsed;
        MarcoSetPanel.Visibility = Visibility.Collapsed;
        c_MarcoEditPanel.Visibility = Visibility.Collapsed;
        _imageSeekCutAreaWidget.Visibility = Visibility.Collapsed;
        c_HotKeyDragPanel.Visibility = Visibility.Visible;
        HotKeySetPanel.Visibility = Visibility.Visible;
        PART_TopSettingBtn.Visibility = Visibility.Visible;
    }
    else
    {
        if (grid != null)
        {
            setInitMacroWidget(grid);
            c_HotKeyDragPanel.Visibility = Visibility.Collapsed;
            HotKeySetPanel.Visibility = Visibility.Collapsed;
            MarcoSetPanel.Visibility = Visibility.Visible;
            c_MarcoEditPanel.Visibility = Visibility.Visible;
            PART_TopSettingBtn.Visibility = Visibility.Hidden;
        }

    }

}
///<summary>
/// 移动小红点
/// </summary>
private void c_MacroLocationRedFlag_MouseDown(object sender, MouseButtonEventArgs e)
{
    // Dragging the red location marker starts only while the macro editor panel is shown. Mouse
    // capture keeps MouseMove and MouseUp routed to the marker after the pointer leaves it.
    // moveOrigin is the anchor that each move's delta is measured from.
    if (c_MarcoEditPanel.IsVisible)
    {
        e.Handled = true;
        isDragIcon = true;
        moveOrigin = e.GetPosition(MarcoSetPanel);
        c_MacroLocationRedFlag.CaptureMouse();
    }
}

/// <summary>
/// Each move shifts the marker by the pointer delta since moveOrigin and clamps it to the panel.
/// The marker's tip is then converted to device coordinates and passed to setPointClickValue with
/// true.
/// </summary>
private void c_MacroLocationRedFlag_MouseMove(object sender, MouseEventArgs e)
{
    if (c_MarcoEditPanel.IsVisible)
    {
        if (this.isDragIcon && e.LeftButton == MouseButtonState.Pressed)
        {
            e.Handled = true;
            Point currentPoint = e.GetPosition(MarcoSetPanel);
            // Despite the names, deltaV holds the marker's Left and deltaH holds its Top; the
            // pointer delta is added to each.
            double deltaV = Canvas.GetLeft(c_MacroLocationRedFlag);
            double deltaH = Canvas.GetTop(c_MacroLocationRedFlag);
            deltaV += currentPoint.X - moveOrigin.X;
            deltaH += currentPoint.Y - moveOrigin.Y;
            moveOrigin = currentPoint;

            // Left is clamped to the range from 0 to panel width minus marker width. For example,
            // with a 400-px panel, a 30-px marker and a requested Left of 380, Left becomes 370.
            if (deltaV<0)
            {
                deltaV = 0;
            }else if(deltaV+c_MacroLocationRedFlag.Width> MarcoSetPanel.Width)
            {
                deltaV = MarcoSetPanel.Width - c_MacroLocationRedFlag.Width;
            }

            // Top may go slightly negative: its lowest value is 2 minus the marker height, which
            // keeps the bottom 2 px of the marker inside the panel. A 40-px marker gives a minimum
            // Top of -38. The upper bound stops the marker's bottom at the panel height.
            if (deltaH + c_MacroLocationRedFlag.Height-2 < 0)
            {
                deltaH = 2 - c_MacroLocationRedFlag.Height;
            } else if (deltaH + c_MacroLocationRedFlag.Height > MarcoSetPanel.Height)
            {
                deltaH = MarcoSetPanel.Height - c_MacroLocationRedFlag.Height;
            }

            // Each axis is written only while the pointer itself lies within the panel on that
            // axis. Outside that range, the marker stays where it is on that axis.
            if (currentPoint.X>=0&& currentPoint.X <=MarcoSetPanel.Width)
            {
                moveOrigin.X = currentPoint.X;
                Canvas.SetLeft(c_MacroLocationRedFlag, deltaV);
            }

            if (currentPoint.Y >= 0 && currentPoint.Y <= MarcoSetPanel.Height)
            {
                moveOrigin.Y = currentPoint.Y;
                Canvas.SetTop(c_MacroLocationRedFlag, deltaH);
            }
            //设定区域
            double px = deltaV + c_MacroLocationRedFlag.Width - 10;
            double py = deltaH + c_MacroLocationRedFlag.Height;

            // px and py, computed just above, are the marker tip: Left + width - 10 and Top +
            // height, the inverse of setShowIconLocation. They come from the clamped values even
            // on an axis that was not applied. Each axis is converted from panel pixels with its
            // resolution and real panel size.
            int moPx = switchPanelToMobile(m_resolutionWidth, (int)px, m_panelRealWidth);
            int moPy = switchPanelToMobile(m_resolutionHeight, (int)py, m_panelRealHeight);
            
            setPointClickValue(moPx, moPy, true);
        }
    }

}

/// <summary>
/// The drag flag and capture are released whether or not the editor is visible, so a capture taken
/// on MouseDown is always given up.
/// </summary>
private void c_MacroLocationRedFlag_MouseUp(object sender, MouseButtonEventArgs e)
{
    e.Handled = true;
    this.isDragIcon = false;
    c_MacroLocationRedFlag.ReleaseMouseCapture();
}

///<summary>
/// 移动点击面板
/// </summary>
private void MarcoSetPanel_MouseDown(object sender, MouseButtonEventArgs e)
{
    // A click on the panel, while the editor is shown, moves the marker so its tip sits on the
    // click point. That point is then recorded through setPointClickValue with false, whereas the
    // marker drag passes true.
    if (c_MarcoEditPanel.IsVisible)
    {
        moveOrigin = e.GetPosition(MarcoSetPanel);
        //设定区域
        if (c_MacroLocationRedFlag != null)
        {
            setShowIconLocation(e.GetPosition(MarcoSetPanel));
        }

        Point p = e.GetPosition(MarcoSetPanel);

        int mo_px = switchPanelToMobile(m_resolutionWidth, (int)p.X, m_panelRealWidth);
        int mo_py = switchPanelToMobile(m_resolutionHeight, (int)p.Y, m_panelRealHeight);
        setPointClickValue(mo_px, mo_py, false);
    }
}

/// <summary>
/// Hovering reports the pointer position in device coordinates through setPointShowValue on every
/// move. There is no check that the editor is visible.
/// </summary>
private void MarcoSetPanel_MouseMove(object sender, MouseEventArgs e)
{
    Point p = e.GetPosition(MarcoSetPanel);
    int mo_px = switchPanelToMobile(m_resolutionWidth, (int)p.X, m_panelRealWidth);
    int mo_py = switchPanelToMobile(m_resolutionHeight, (int)p.Y, m_panelRealHeight);
    setPointShowValue(mo_px, mo_py);
}

#region 滑动线圆圈形状

/// <summary>
/// Starts dragging the slide line's start handle. The pointer position is recorded both in panel
/// coordinates (the movement base) and in the handle's own coordinates (the grab offset). The mouse
/// is captured so later moves reach the handle.
/// </summary>
private void StratDragPos_MouseDown(object sender, MouseButtonEventArgs e)
{
    if (e.LeftButton == MouseButtonState.Pressed)
    {
        this.isStartDrag = true;
        panelStartMousePos = e.GetPosition(MarcoSetPanel);
        dragElementMousePos = e.GetPosition(startDrag);
        startDrag.CaptureMouse();
        e.Handled = true;
    }
}

/// <summary>
/// Moves the start handle by the pointer movement, with each axis handled on its own. A handle may
/// stick out half its size past each panel edge, so its centre can reach the edge. Left therefore
/// ranges from -w/2 to panelWidth + w/2 - w. Each axis has three cases: pointer past the low edge,
/// pointer past the high edge, or pointer inside.
/// </summary>
private void StratDragPos_MouseMove(object sender, MouseEventArgs e)
{

    if (this.isStartDrag && e.LeftButton == MouseButtonState.Pressed)
    {
        Point currentPoint = e.GetPosition(MarcoSetPanel);
        Point currentMousePoint = e.GetPosition(startDrag);
        double deltaV = Canvas.GetLeft(startDrag);
        double deltaH = Canvas.GetTop(startDrag);
        int eWidth = (int)startDrag.Width;
        int eHeight = (int)startDrag.Height;
        double panelWidth = MarcoSetPanel.Width;
        double panelHeight = MarcoSetPanel.Height;
        double deltaVEWidth = deltaV + eWidth;
        double deltaHEHeight = deltaH + eHeight;

        //获取slideLine线的起始偏移位置
        double slideLeft = Canvas.GetLeft(line);
        double slideTop = Canvas.GetTop(line);
        // Half sizes use integer division, so a 25-px handle gives 12.
        int deltaSlideX = eWidth / 2;
        int deltaSlideY = eHeight / 2;

        // The candidate position is the current Left or Top plus the pointer movement since the
        // last event.
        double changeDelatV = deltaV + currentPoint.X - panelStartMousePos.X;
        double changeDelatH = deltaH + currentPoint.Y - panelStartMousePos.Y;
        // The pointer is beyond the left limit. The handle moves only if it is not already pinned
        // at -w/2, and the move is clamped there.
        if (currentPoint.X < -deltaSlideX)
        {
            if (deltaV > -deltaSlideX)
            {
                //矫正
                if (changeDelatV < -deltaSlideX)
                {
                    changeDelatV = -deltaSlideX;
                }
                Canvas.SetLeft(startDrag, changeDelatV);
                // line.X1 is measured from the line's own canvas offset, so the handle's Left
                // minus the line's Left plus half the width gives the handle centre. For example,
                // handle Left 90, width 20 and line Left 50 give X1 = 50.
                double changDetalX = changeDelatV - slideLeft + deltaSlideX;
                line.X1 = changDetalX;
                // The new Left is reported together with the unchanged Top; the vertical axis is
                // reported separately below.
                ChangeStartShowAndEditVal(changeDelatV, deltaH);
            }

        }
        else if (currentPoint.X > panelWidth + deltaSlideX)
        {
            // The pointer is beyond the right limit. The handle moves only if its right side has
            // not yet reached panelWidth + w/2.
            if (deltaVEWidth < panelWidth + deltaSlideX)
            {
                //矫正
                if (changeDelatV + eWidth > panelWidth + deltaSlideX)
                {
                    changeDelatV = panelWidth + deltaSlideX - eWidth;
                }
                Canvas.SetLeft(startDrag, changeDelatV);
                double changDetalX = changeDelatV - slideLeft + deltaSlideX;
                line.X1 = changDetalX;
                ChangeStartShowAndEditVal(changeDelatV, deltaH);
            }
        }
        else
        {
            //范围约束
            if (changeDelatV < -deltaSlideX)
            {
                changeDelatV = -deltaSlideX;
            }
            else if (changeDelatV + eWidth > panelWidth + deltaSlideX)
            {
                changeDelatV = panelWidth + deltaSlideX - eWidth;
            }

            bool canChange = true;
            //存在resize，鼠标和圆圈相对按下的位移会有变化
            if (deltaV == -deltaSlideX)
            {
                if (currentMousePoint.X < dragElementMousePos.X - 2)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatV = currentPoint.X - dragElementMousePos.X;
                }
            }
            else if (deltaVEWidth == panelWidth + deltaSlideX)
            {
                if (currentMousePoint.X > dragElementMousePos.X)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatV = currentPoint.X - dragElementMousePos.X;
                }
            }

            if (canChange)
            {
                Canvas.SetLeft(startDrag, changeDelatV);
                double changDetalX = changeDelatV - slideLeft + deltaSlideX;
                line.X1 = changDetalX;
                ChangeStartShowAndEditVal(changeDelatV, deltaH);
            }

        }
        // The vertical axis repeats the horizontal logic using Top, line.Y1 and the panel height.
        // The top-edge release test has no 2-px tolerance.
        if (currentPoint.Y < -deltaSlideY)
        {
            if (deltaH > -deltaSlideY)
            {
                //矫正
                if (changeDelatH < -deltaSlideY)
                {
                    changeDelatH = -deltaSlideY;
                }
                Canvas.SetTop(startDrag, changeDelatH);
                double changDetalY = changeDelatH - slideTop + deltaSlideY;
                line.Y1 = changDetalY;
                ChangeStartShowAndEditVal(deltaV, changeDelatH);
            }
        }
        else if (currentPoint.Y > panelHeight + deltaSlideY)
        {
            if (deltaHEHeight < panelHeight + deltaSlideY)
            {
                //矫正
                if (changeDelatH + eHeight > panelHeight + deltaSlideY)
                {
                    changeDelatH = panelHeight + deltaSlideY - eHeight;
                }

                Canvas.SetTop(startDrag, changeDelatH);
                double changDetalY = changeDelatH - slideTop + deltaSlideY;
                line.Y1 = changDetalY;
                ChangeStartShowAndEditVal(deltaV, changeDelatH);
            }
        }
        else
        {
            //范围约束
            if (changeDelatH < -deltaSlideY)
            {
                changeDelatH = -deltaSlideY;
            }
            else if (changeDelatH + eHeight > panelHeight + deltaSlideY)
            {
                changeDelatH = panelHeight + deltaSlideY - eHeight;
            }

            bool canChange = true;
            //存在resize，鼠标和圆圈相对按下的位移会有变化
            if (deltaH == -deltaSlideY)
            {
                if (currentMousePoint.Y < dragElementMousePos.Y)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatH = currentPoint.Y - dragElementMousePos.Y;
                }
            }
            else if (deltaHEHeight == panelHeight + deltaSlideY)
            {
                if (currentMousePoint.Y > dragElementMousePos.Y)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatH = currentPoint.Y - dragElementMousePos.Y;
                }
            }

            if (canChange)
            {
                Canvas.SetTop(startDrag, changeDelatH);
                double changDetalY = changeDelatH - slideTop + deltaSlideY;
                line.Y1 = changDetalY;
                ChangeStartShowAndEditVal(deltaV, changeDelatH);
            }
        }

        // The pointer position becomes the base for the next delta even when the handle did not
        // move. Pointer travel outside the allowed range is therefore not accumulated.
        panelStartMousePos.X = currentPoint.X;
        panelStartMousePos.Y = currentPoint.Y;

        e.Handled = true;

    }

}

/// <summary>
/// Converts the handle's Left and Top to its centre by adding half its size, then to device
/// coordinates for setSlideLineStartPointValue. For example, Left 90 with width 20 gives centre x
/// 100.
/// </summary>
private void ChangeStartShowAndEditVal(double x, double y)
{
    x += startDrag.Width / 2;
    y += startDrag.Height / 2;
    int mo_px = switchPanelToMobile(m_resolutionWidth, (int)x, m_panelRealWidth);
    int mo_py = switchPanelToMobile(m_resolutionHeight, (int)y, m_panelRealHeight);
    setSlideLineStartPointValue(mo_px, mo_py);
}

/// <summary>
/// The drag ends only when the event reports the left button released; only then is the capture
/// released.
/// </summary>
private void StratDragPos_MouseUp(object sender, MouseButtonEventArgs e)
{
    if (e.LeftButton == MouseButtonState.Released)
    {
        this.isStartDrag = false;
        e.Handled = true;
        startDrag.ReleaseMouseCapture();
    }
}

/// <summary>
/// The end handle uses its own movement base, panelEndMousePos. dragElementMousePos is shared with
/// the start handle and holds the grab offset of whichever handle was pressed last.
/// </summary>
private void EndDragPos_MouseDown(object sender, MouseButtonEventArgs e)
{
    if (e.LeftButton == MouseButtonState.Pressed)
    {
        this.isEndDrag = true;
        panelEndMousePos = e.GetPosition(MarcoSetPanel);
        dragElementMousePos = e.GetPosition(endDrag);
        endDrag.CaptureMouse();
        e.Handled = true;
    }
}

/// <summary>
/// Applies the same clamping and edge-pinning algorithm as the start handle to endDrag. It updates
/// line.X2 and line.Y2 and reports through ChangeEndShowAndEditVal.
/// </summary>
private void EndDragPos_MouseMove(object sender, MouseEventArgs e)
{

    if (this.isEndDrag && e.LeftButton == MouseButtonState.Pressed)
    {
        Point currentPoint = e.GetPosition(MarcoSetPanel);
        Point currentMousePoint = e.GetPosition(endDrag);
        double deltaV = Canvas.GetLeft(endDrag);
        double deltaH = Canvas.GetTop(endDrag);
        int eWidth = (int)endDrag.Width;
        int eHeight = (int)endDrag.Height;
        double panelWidth = MarcoSetPanel.Width;
        double panelHeight = MarcoSetPanel.Height;
        double deltaVEWidth = deltaV + eWidth;
        double deltaHEHeight = deltaH + eHeight;

        //获取slideLine线的起始偏移位置
        double slideLeft = Canvas.GetLeft(line);
        double slideTop = Canvas.GetTop(line);
        int deltaSlideX = eWidth / 2;
        int deltaSlideY = eHeight / 2;

        double changeDelatV = deltaV + currentPoint.X - panelEndMousePos.X;
        double changeDelatH = deltaH + currentPoint.Y - panelEndMousePos.Y;
        if (currentPoint.X < -deltaSlideX)
        {
            if (deltaV > -deltaSlideX)
            {
                //矫正
                if (changeDelatV < -deltaSlideX)
                {
                    changeDelatV = -deltaSlideX;
                }
                Canvas.SetLeft(endDrag, changeDelatV);
                double changDetalX = changeDelatV - slideLeft + deltaSlideX;
                line.X2 = changDetalX;
                ChangeEndShowAndEditVal(changeDelatV, deltaH);
            }

        }
        else if (currentPoint.X > panelWidth + deltaSlideX)
        {
            if (deltaVEWidth < panelWidth + deltaSlideX)
            {
                //矫正
                if (changeDelatV + eWidth > panelWidth + deltaSlideX)
                {
                    changeDelatV = panelWidth + deltaSlideX - eWidth;
                }
                Canvas.SetLeft(endDrag, changeDelatV);
                double changDetalX = changeDelatV - slideLeft + deltaSlideX;
                line.X2 = changDetalX;
                ChangeEndShowAndEditVal(changeDelatV, deltaH);
            }
        }
        else
        {
            //范围约束
            if (changeDelatV < -deltaSlideX)
            {
                changeDelatV = -deltaSlideX;
            }
            else if (changeDelatV + eWidth > panelWidth + deltaSlideX)
            {
                changeDelatV = panelWidth + deltaSlideX - eWidth;
            }

            bool canChange = true;
            //存在resize，鼠标和圆圈相对按下的位移会有变化
            if (deltaV == -deltaSlideX)
            {
                if (currentMousePoint.X < dragElementMousePos.X - 2)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatV = currentPoint.X - dragElementMousePos.X;
                }
            }
            else if (deltaVEWidth == panelWidth + deltaSlideX)
            {
                if (currentMousePoint.X > dragElementMousePos.X)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatV = currentPoint.X - dragElementMousePos.X;
                }
            }

            if (canChange)
            {
                Canvas.SetLeft(endDrag, changeDelatV);
                double changDetalX = changeDelatV - slideLeft + deltaSlideX;
                line.X2 = changDetalX;
                ChangeEndShowAndEditVal(changeDelatV, deltaH);
            }

        }
        if (currentPoint.Y < -deltaSlideY)
        {
            if (deltaH > -deltaSlideY)
            {
                //矫正
                if (changeDelatH < -deltaSlideY)
                {
                    changeDelatH = -deltaSlideY;
                }
                Canvas.SetTop(endDrag, changeDelatH);
                double changDetalY = changeDelatH - slideTop + deltaSlideY;
                line.Y2 = changDetalY;
                ChangeEndShowAndEditVal(deltaV, changeDelatH);
            }
        }
        else if (currentPoint.Y > panelHeight + deltaSlideY)
        {
            if (deltaHEHeight < panelHeight + deltaSlideY)
            {
                //矫正
                if (changeDelatH + eHeight > panelHeight + deltaSlideY)
                {
                    changeDelatH = panelHeight + deltaSlideY - eHeight;
                }

                Canvas.SetTop(endDrag, changeDelatH);
                double changDetalY = changeDelatH - slideTop + deltaSlideY;
                line.Y2 = changDetalY;
                ChangeEndShowAndEditVal(deltaV, changeDelatH);
            }
        }
        else
        {
            //范围约束
            if (changeDelatH < -deltaSlideY)
            {
                changeDelatH = -deltaSlideY;
            }
            else if (changeDelatH + eHeight > panelHeight + deltaSlideY)
            {
                changeDelatH = panelHeight + deltaSlideY - eHeight;
            }

            bool canChange = true;
            //存在resize，鼠标和圆圈相对按下的位移会有变化
            if (deltaH == -deltaSlideY)
            {
                if (currentMousePoint.Y < dragElementMousePos.Y)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatH = currentPoint.Y - dragElementMousePos.Y;
                }
            }
            else if (deltaHEHeight == panelHeight + deltaSlideY)
            {
                if (currentMousePoint.Y > dragElementMousePos.Y)
                {
                    canChange = false;
                }
                else
                {
                    changeDelatH = currentPoint.Y - dragElementMousePos.Y;
                }
            }

            if (canChange)
            {
                Canvas.SetTop(endDrag, changeDelatH);
                double changDetalY = changeDelatH - slideTop + deltaSlideY;
                line.Y2 = changDetalY;
                ChangeEndShowAndEditVal(deltaV, changeDelatH);
            }
        }

        panelEndMousePos.X = currentPoint.X;
        panelEndMousePos.Y = currentPoint.Y;

        e.Handled = true;

    }

}

/// <summary>
/// Adds half of the handle size, taken from startDrag, to get the centre. The result is converted
/// to device coordinates for setSlideLineEndPointValue.
/// </summary>
private void ChangeEndShowAndEditVal(double x, double y)
{
    x += startDrag.Width / 2;
    y += startDrag.Height / 2;
    int mo_px = switchPanelToMobile(m_resolutionWidth, (int)x, m_panelRealWidth);
    int mo_py = switchPanelToMobile(m_resolutionHeight, (int)y, m_panelRealHeight);
    setSlideLineEndPointValue(mo_px, mo_py);
}

/// <summary>
/// Mirrors the start handle's release: the drag ends only when the left button is reported
/// released.
/// </summary>
private void EndDragPos_MouseUp(object sender, MouseButtonEventArgs e)
{
    if (e.LeftButton == MouseButtonState.Released)
    {
        this.isEndDrag = false;
        e.Handled = true;
        endDrag.ReleaseMouseCapture();
    }
}

#endregion
///<summary>
/// 设置小红点的位置
/// </summary>
public void setShowIconLocation(Point point)
{

    // Makes the marker visible if it is hidden, then places it so its tip lands on the point. Left
    // is x - width + 10 and Top is y - height. For example, a click at (200,150) with a 30×40
    // marker gives Left 180 and Top 110.
    if (!c_MacroLocationRedFlag.IsVisible)
    {
        c_MacroLocationRedFlag.Visibility = Visibility.Visible;
    }
    double px = point.X - c_MacroLocationRedFlag.Width + 10;
    double py = point.Y - c_MacroLocationRedFlag.Height;
    Canvas.SetLeft(c_MacroLocationRedFlag, px);
    Canvas.SetTop(c_MacroLocationRedFlag, py);
}

/// <summary>
/// Uses the same placement as the Point overload. The coordinates are panel pixels, not device
/// coordinates.
/// </summary>
public void setShowIconLocation(int px, int py)
{
    if (!c_MacroLocationRedFlag.IsVisible)
    {
        c_MacroLocationRedFlag.Visibility = Visibility.Visible;
    }
    double x = px - c_MacroLocationRedFlag.Width + 10;
    double y = py - c_MacroLocationRedFlag.Height;
    Canvas.SetLeft(c_MacroLocationRedFlag, x);
    Canvas.SetTop(c_MacroLocationRedFlag, y);
}

/// <summary>
/// Shows the line and both handles if any of them is hidden, then converts device coordinates to
/// panel pixels with switchMobileToPanel. Each handle is centred on its point using half of
/// startDrag's width on both axes. Line endpoints are set relative to the line's canvas offset. For
/// example, start (100,80) with a 20-px handle and the line at (0,0) gives handle Left 90, Top 70,
/// X1 100 and Y1 80.
/// </summary>
public void SetSlideLineHnadleUILocation(int startx, int starty, int endx, int endy)
{
    if (!line.IsVisible || !startDrag.IsVisible || !endDrag.IsVisible)
    {
        line.Visibility = Visibility.Visible;
        startDrag.Visibility = Visibility.Visible;
        endDrag.Visibility = Visibility.Visible;
    }

    startx = switchMobileToPanel(m_resolutionWidth, startx, m_panelRealWidth);
    starty = switchMobileToPanel(m_resolutionHeight, starty, m_panelRealHeight);
    endx = switchMobileToPanel(m_resolutionWidth, endx, m_panelRealWidth);
    endy = switchMobileToPanel(m_resolutionHeight, endy, m_panelRealHeight);

    //获取slideLine线的起始偏移位置
    double slideLeft = Canvas.GetLeft(line);
    double slideTop = Canvas.GetTop(line);
    double deltaSlideX = startDrag.Width / 2;

    Canvas.SetLeft(startDrag, startx - deltaSlideX);
    line.X1 = startx - slideLeft;
    Canvas.SetTop(startDrag, starty - deltaSlideX);
    line.Y1 = starty - slideTop;

    Canvas.SetLeft(endDrag, endx - deltaSlideX);
    line.X2 = endx - slideLeft;
    Canvas.SetTop(endDrag, endy - deltaSlideX);
    line.Y2 = endy - slideTop;
}

private void MacroTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
{

    // Only single clicks are handled. The caret line's text runs from Offset to EndOffset, which
    // excludes the line break, and only non-empty lines are passed to
    // MacroEditForSelectRowToSetRect.
    if (e.ClickCount == 1)
    {
        int lineStart = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
        int colsCount = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset - lineStart;

        string nowText = macroAvalonEdit.Document.GetText(lineStart, colsCount);
        if (!string.IsNullOrEmpty(nowText))
        {
            MacroEditForSelectRowToSetRect(nowText);
        }
    }
}

private void Help_Click(object sender, RoutedEventArgs e)
{
    // Only PublicButtonsControl senders are handled; any other sender is ignored.
    if (sender is EvlaZo.ViewModel.Public.PublicButtonsControl)
    {
        EvlaZo.ViewModel.Public.PublicButtonsControl btn = sender as EvlaZo.ViewModel.Public.PublicButtonsControl;
        ShowMacroHelp(btn);
    }
}

private void ShowMacroHelp(EvlaZo.ViewModel.Public.PublicButtonsControl btn)
{
    // The button's Tag string is trimmed, lowercased and prefixed with '#' to form the help
    // anchor. An empty Tag string opens nothing.
    if (!string.IsNullOrEmpty(btn.Tag.ToString()))
    {
        string anchor = btn.Tag.ToString().Trim().ToLower();
        OpenHelpLinkByAnchor("#" + anchor);
    }
}

private void Add_Marco_Click(object sender, RoutedEventArgs e)
{
    // Only PublicButtonsControl senders are forwarded to AddMacroToTextBox, which receives the
    // pressed button.
    if (sender is EvlaZo.ViewModel.Public.PublicButtonsControl)
    {
        EvlaZo.ViewModel.Public.PublicButtonsControl btn = sender as EvlaZo.ViewModel.Public.PublicButtonsControl;
        AddMacroToTextBox(btn);
    }
}
}
}
