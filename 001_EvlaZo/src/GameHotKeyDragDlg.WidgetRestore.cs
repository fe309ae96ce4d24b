/*
 * Rebuilds the hotkey widgets of one toolbox type on HotKeySetPanel from the saved configuration
 * held in StorageFileHotkeys. resetWidgetWithInput looks up the saved string for a tool key,
 * splits it into semicolon-separated entries and each entry into comma-separated fields, then
 * branches on the tool key to choose the widget type and the field layout. Positions, and for some
 * types sizes, are converted from the stored panel size (storageFilePanelW/H) to the current panel
 * size with doAdaptiveSize, then clamped, squared, re-centred or shifted by widgetScale. The
 * resulting rectangle is passed with a pooled widget to addWidgetOnPanel. Several branches also
 * read per-type settings from other StorageFileHotkeys keys, and the orientation checks swap
 * storageFilePanelW/H in place, so the swap persists after the call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Common;
using EvlaZo.Helper;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : Window
    {
        /// <summary>
        /// Restores the widgets of the toolbox type named by toolKey from StorageFileHotkeys.
        /// Nothing is added when the key is absent, its value is null, or the value holds only
        /// semicolons, and a toolKey that matches none of the branches below also adds nothing.
        /// Each widget comes from GameHotKeyCachePools and is handed to addWidgetOnPanel together
        /// with the bounds computed from its entry.
        /// </summary>
        private void resetWidgetWithInput(string toolKey)
        {
            // One try wraps every branch, so a malformed field that makes a parse or an index
            // throw ends the whole restore for this toolKey. Widgets already passed to
            // addWidgetOnPanel before the failure stay on the panel, and the error goes to the log
            // in the catch at the end.
            try
            {
                if (StorageFileHotkeys.ContainsKey(toolKey))
                {
                    object value = StorageFileHotkeys[toolKey];
                    if (value != null)
                    {
                        // Entries are separated by ';' and empty entries are dropped, so "a;;b;"
                        // yields two entries. Each entry describes one widget or, for the
                        // direction and slide types, one side of a single shared widget.
                        string[] wdgets = value.ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                        if (wdgets != null && wdgets.Length > 0)
                        {
                            // Current device dimensions from the main form's game control mode.
                            // Together with the stored dimensions below they are used only by the
                            // macro branch, to decide whether script coordinates must be
                            // converted.
                            int sensingW = getMainForm().getGameControlMode().MobileWidth;
                            int sensingH = getMainForm().getGameControlMode().MobileHeight;

                            int orginalW = StorageFileMobileWidth; //原始软按键基础宽度
                            int orginalH = StorageFileMobileHeight; //原始软按键基础高度

                            // Current panel size, truncated to int. It is the target side of every
                            // doAdaptiveSize call and the reference for the orientation checks
                            // that swap the stored panel size.
                            int currentResolutionW = (int)HotKeySetPanel.Width;
                            int currentResolutionH = (int)HotKeySetPanel.Height;

                            // Each branch compares toolKey with the ToString name of a ToolboxType
                            // member, so the stored key must equal the enum member name exactly,
                            // including case.
                            if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.DEFAULT.ToString().Equals(toolKey))
                            {
                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;
                                foreach (string it in wdgets)
                                {
                                    // Plain split without RemoveEmptyEntries, so blank fields keep
                                    // their index. This layout needs at least eight fields: text
                                    // at index 0, position at 4 and 5, saved size at 6 and 7;
                                    // shorter entries and entries with empty text are skipped
                                    // without any log.
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            // Only the position is converted between the stored
                                            // and current panel sizes; the saved width and height
                                            // are used as stored.
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));

                                            coordsW = StringHelper.ConvertToInt(coords[6]);
                                            coordsH = StringHelper.ConvertToInt(coords[7]);
                                            // A single key whose saved height is not 55 is
                                            // normalised: the height becomes 55 and
                                            // CompatibleJavaCode rewrites the text in place
                                            // through ref. Text containing COMBINATION_SYMBOL
                                            // keeps both its saved height and its text. For
                                            // example a single key saved with height 60 is placed
                                            // with height 55 and converted text.
                                            if (!inputTxt.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                                            {
                                                if (coordsH != 55)
                                                {
                                                    coordsH = 55;
                                                    CompatibleJavaCode(ref inputTxt);
                                                }
                                            }
                                            // One pooled widget per valid entry, so several
                                            // entries produce several default key widgets.
                                            GameHotKeyForDefault widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForDefault>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.DEFAULT.ToString());

                                            // Shifts the origin by half of the growth caused by
                                            // widgetScale. If widgetScale is 1.2 and coordsW is
                                            // 55, the shift is (int)(55 * 0.2 / 2) = 5; with
                                            // widgetScale 1 there is no shift. The vertical shift
                                            // uses the already normalised coordsH.
                                            xx += (int)(coordsW * (widgetScale - 1) / 2);
                                            yy += (int)(coordsH * (widgetScale - 1) / 2);
                                            widget.setInputText(inputTxt);
                                            // The rectangle width is the widget's rendered text
                                            // width after setInputText, not the saved width, so
                                            // the text must be set before the rectangle is built;
                                            // the saved width only feeds the widgetScale shift
                                            // above.
                                            Rect ret = new Rect(xx, yy, widget.getInputTextWidthUI(), coordsH);
                                            widget.KeyCodeStr = widget.getInputText();
                                            // Substring test: "$Sync" anywhere in the entry marks
                                            // the widget as synchronised; without it IsSync is not
                                            // touched here.
                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            addWidgetOnPanel(widget, ret);
                                        }
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.DIRECTION.ToString().Equals(toolKey))
                            {
                                // The direction branch builds one widget for all entries. Each
                                // entry contributes the label of one side, and the widget is added
                                // once after the loop with the bounds of the last valid entry.
                                GameHotKeyForDirection widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForDirection>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.DIRECTION.ToString());

                                // The smaller panel side is used for both limits, so a 1280 by 720
                                // panel gives InitMaxMinSize(720, 720). This must run before the
                                // loop because the clamp below reads the widget's MinWidth and
                                // MinHeight.
                                int initMaxW = (int)HotKeySetPanel.Width;
                                int initMaxH = (int)HotKeySetPanel.Height;
                                int initMax = initMaxW;
                                if (initMaxW > initMaxH)
                                {
                                    initMax = initMaxH;
                                }
                                widget.InitMaxMinSize(initMax, initMax);

                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;

                                // Stays true only while no entry has carried a braced JSON block.
                                // If it is still true after the loop, InitOldData runs instead of
                                // CoverJsonData2Model.
                                bool useOldStoageDataNotCover = true;//标识不使用历史缓存数据，优先使用新的模块数据

                                foreach (string it in wdgets)
                                {
                                    string str = it;
                                    string storageCoverData = string.Empty;
                                    // A braced block, from the first '{' to the last '}'
                                    // inclusive, is cut out of the entry before splitting, so
                                    // commas inside it cannot shift the field indices. The cut
                                    // text is kept in storageCoverData and applied to the widget
                                    // after the entry's own fields.
                                    int flyindex = it.IndexOf('{');
                                    int lastIndex = it.LastIndexOf('}');
                                    if (flyindex != -1 && lastIndex != -1)
                                    {
                                        storageCoverData = it.Substring(flyindex, lastIndex - flyindex + 1);
                                        str = it.Replace(storageCoverData, "");
                                    }
                                    // After the JSON block is removed the entry is split plainly;
                                    // an entry shorter than eight fields or with empty text adds
                                    // no label, but its JSON block is still applied below.
                                    string[] coords = str.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];

                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            string direction = coords[1];
                                            // Brings the stored panel size to the current
                                            // orientation by swapping storageFilePanelW and
                                            // storageFilePanelH when one is landscape and the
                                            // other portrait. With a current panel of 1280 by 720
                                            // and a stored 720 by 1280, the stored values become
                                            // 1280 by 720. The swap writes the fields themselves,
                                            // so it holds for later entries, later branches and
                                            // later calls.
                                            if (currentResolutionW > currentResolutionH)
                                            {
                                                if (storageFilePanelW < storageFilePanelH)
                                                {
                                                    int tmp = storageFilePanelW;
                                                    storageFilePanelW = storageFilePanelH;
                                                    storageFilePanelH = tmp;
                                                }
                                            }
                                            else
                                            {
                                                if (storageFilePanelW > storageFilePanelH)
                                                {
                                                    int tmp = storageFilePanelW;
                                                    storageFilePanelW = storageFilePanelH;
                                                    storageFilePanelH = tmp;
                                                }
                                            }
                                            // Here both position and size are converted, unlike
                                            // the default key branch, and the centre is recorded
                                            // from the converted values before any resizing.
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            coordsW = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[6]));
                                            coordsH = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[7]));

                                            int midX = xx + coordsW / 2;
                                            int midY = yy + coordsH / 2;

                                            // If either side is below the widget minimum, the size
                                            // becomes the minimum width by the minimum height;
                                            // otherwise the shorter side is raised to the longer
                                            // one to make a square.
                                            if (coordsW < widget.MinWidth || coordsH < widget.MinHeight)
                                            {
                                                coordsW = (int)widget.MinWidth;
                                                coordsH = (int)widget.MinHeight;
                                            }
                                            else
                                            {
                                                if (coordsW != coordsH)
                                                {
                                                    if (coordsW > coordsH)
                                                    {
                                                        coordsH = coordsW;
                                                    }
                                                    else
                                                    {
                                                        coordsW = coordsH;
                                                    }
                                                }
                                            }

                                            // Re-centres on the saved midpoint. For xx 100, yy 50
                                            // and size 120 by 80, midX is 160 and midY is 90;
                                            // squaring gives 120 by 120, so xx stays 100 and yy
                                            // becomes 30.
                                            xx = midX - coordsW / 2;
                                            yy = midY - coordsH / 2;

                                            // coords[1] names the side this entry labels. A value
                                            // matching none of the four KEY names leaves all
                                            // labels unchanged, while the entry still updates xx,
                                            // yy and the size used for the final bounds.
                                            if (EvlaZo.Common.GameHotkeyConstant.KEY.UP.ToString().Equals(direction))
                                            {
                                                widget.setTopText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.DOWN.ToString().Equals(direction))
                                            {
                                                widget.setBottomText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.RIGHT.ToString().Equals(direction))
                                            {
                                                widget.setRightText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.LEFT.ToString().Equals(direction))
                                            {
                                                widget.setLeftText(inputTxt);
                                            }
                                        }
                                    }
                                    // The JSON block is applied after this entry's fields, whether
                                    // or not the entry itself passed the length and text checks,
                                    // and a later entry's block is applied after an earlier one's.
                                    if (!string.IsNullOrEmpty(storageCoverData))
                                    {
                                        useOldStoageDataNotCover = false;
                                        widget.CoverJsonData2Model(storageCoverData);
                                    }
                                }
                                // Array Contains from LINQ: this matches only an entry that equals
                                // "$Sync" as a whole, not an entry that merely contains it.
                                if (useOldStoageDataNotCover)
                                {
                                    widget.InitOldData();
                                    if (wdgets.Contains("$Sync"))
                                    {
                                        widget.IsSync = true;
                                    }
                                }

                                // The switch and the run or walk tab come from the dialog's
                                // direction settings rather than the entry fields; the switch
                                // shows the inverse of getDirectionModeVal.
                                widget.c_SwitchButton.IsChecked = !getDirectionModeVal();
                                widget._tabcontrol_for_runwalk.SelectedIndex = getDirectionRockModeTabSelected();

                                string runOrWalkStr = getDirectionRockRunOrWalkMode();
                                // When shift binding is on and no run or walk mode is stored,
                                // "DEFRUN" is passed; otherwise the stored string is passed as it
                                // is, including an empty string when shift binding is off.
                                if (getDirectionRockModeShiftBind() && string.IsNullOrEmpty(runOrWalkStr))
                                {
                                    widget.InitRunOrWalkCheckBox("DEFRUN");
                                }
                                else
                                {
                                    widget.InitRunOrWalkCheckBox(runOrWalkStr);
                                }
                                widget.reLoadSwitchBtnVisableState(!getDirectionModeVal());
                                // The bounds come from the last entry that had text and enough
                                // fields; if none did, xx, yy and both sizes are still 0 and the
                                // rectangle is empty.
                                Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                widget.KeyCodeStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.1");
                                addWidgetOnPanel(widget, ret);
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE.ToString().Equals(toolKey))
                            {
                                // Like the direction branch, one widget collects the four side
                                // labels, but the saved size is used without conversion and the
                                // centre is not kept when the size is squared.
                                GameHotKeyForFourViewSlide widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForFourViewSlide>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE.ToString());

                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            string direction = coords[1];
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            coordsW = StringHelper.ConvertToInt(coords[6]);
                                            coordsH = StringHelper.ConvertToInt(coords[7]);
                                            // A side below 185 resets the size to 185 by 185;
                                            // otherwise the square takes the longer side, so 200
                                            // by 190 becomes 200 by 200.
                                            if (coordsW < 185 || coordsH < 185)
                                            {
                                                coordsW = 185;
                                                coordsH = 185;
                                            }
                                            else
                                            {
                                                if (coordsW != coordsH)
                                                {
                                                    if (coordsW > coordsH)
                                                    {
                                                        coordsH = coordsW;
                                                    }
                                                    else
                                                    {
                                                        coordsW = coordsH;
                                                    }
                                                }
                                            }

                                            if (EvlaZo.Common.GameHotkeyConstant.KEY.UP.ToString().Equals(direction))
                                            {
                                                widget.setTopText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.DOWN.ToString().Equals(direction))
                                            {
                                                widget.setBottomText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.RIGHT.ToString().Equals(direction))
                                            {
                                                widget.setRightText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.LEFT.ToString().Equals(direction))
                                            {
                                                widget.setLeftText(inputTxt);
                                            }
                                        }
                                    }
                                }
                                // The widgetScale shift and the rectangle use only the values left
                                // by the last valid entry; with no valid entry the widget is
                                // placed at 0, 0 with zero size.
                                xx += (int)(coordsW * (widgetScale - 1) / 2);
                                yy += (int)(coordsH * (widgetScale - 1) / 2);
                                Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                widget.KeyCodeStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.4");
                                // Array Contains again, so only an entry that is exactly "$Sync"
                                // sets IsSync.
                                if (wdgets.Contains("$Sync"))//同屏开关
                                {
                                    widget.IsSync = true;
                                }
                                addWidgetOnPanel(widget, ret);
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.ToString().Equals(toolKey))
                            {
                                // The perspective slide follows the slide branch step for step:
                                // converted position, raw saved size, minimum 185 with squaring,
                                // labels by direction; it adds a speed read from a separate key.
                                GameHotKeyForViewSlide widget =
                                GameHotKeyCachePools.GetFromCachePool<GameHotKeyForViewSlide>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.ToString());


                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            string direction = coords[1];
                                            //兼容机型上下左右显示漂移
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            coordsW = StringHelper.ConvertToInt(coords[6]);
                                            coordsH = StringHelper.ConvertToInt(coords[7]);
                                            if (coordsW < 185 || coordsH < 185)
                                            {
                                                coordsW = 185;
                                                coordsH = 185;
                                            }
                                            else
                                            {
                                                if (coordsW != coordsH)
                                                {
                                                    if (coordsW > coordsH)
                                                    {
                                                        coordsH = coordsW;
                                                    }
                                                    else
                                                    {
                                                        coordsW = coordsH;
                                                    }
                                                }
                                            }

                                            if (EvlaZo.Common.GameHotkeyConstant.KEY.UP.ToString().Equals(direction))
                                            {
                                                widget.setTopText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.DOWN.ToString().Equals(direction))
                                            {
                                                widget.setBottomText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.RIGHT.ToString().Equals(direction))
                                            {
                                                widget.setRightText(inputTxt);
                                            }
                                            else if (EvlaZo.Common.GameHotkeyConstant.KEY.LEFT.ToString().Equals(direction))
                                            {
                                                widget.setLeftText(inputTxt);
                                            }
                                        }
                                    }
                                }
                                xx += (int)(coordsW * (widgetScale - 1) / 2);
                                yy += (int)(coordsH * (widgetScale - 1) / 2);

                                // The speed comes from the SIDE_PERSPECTIVEL_SENSITIVITY key; a
                                // null or non-integer value, as judged by
                                // KeyCodeMap.isValidInteger, falls back to initSpeed.
                                object obj = StorageFileHotkeys["SIDE_PERSPECTIVEL_SENSITIVITY"];
                                if (obj != null && KeyCodeMap.isValidInteger(obj))
                                {
                                    int val = StringHelper.ConvertToInt(obj.ToString());
                                    widget.setSpeed(val);
                                }
                                else
                                {
                                    widget.initSpeed();
                                }

                                Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                widget.KeyCodeStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.4.1");
                                if (wdgets.Contains("$Sync"))//同屏开关
                                {
                                    widget.IsSync = true;
                                }
                                addWidgetOnPanel(widget, ret);
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM.ToString().Equals(toolKey))
                            {
                                // The aiming widget gets the full panel width and height as its
                                // limits, unlike the direction and virtual aim widgets, which take
                                // the smaller side for both.
                                GameHotKeyForTarget widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForTarget>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM.ToString());

                                int initMaxW = (int)HotKeySetPanel.Width;
                                int initMaxH = (int)HotKeySetPanel.Height;
                                widget.InitMaxMinSize(initMaxW, initMaxH);

                                bool useOldStoageDataNotCover = true;
                                foreach (string it in wdgets)
                                {
                                    string str = it;
                                    string storageCoverData = string.Empty;
                                    int flyindex = it.IndexOf('{');
                                    int lastIndex = it.LastIndexOf('}');
                                    if (flyindex != -1 && lastIndex != -1)
                                    {
                                        storageCoverData = it.Substring(flyindex, lastIndex - flyindex + 1);
                                        str = it.Replace(storageCoverData, "");
                                    }
                                    // This branch splits with RemoveEmptyEntries, so an empty
                                    // field is dropped and every later field moves one index down.
                                    string[] coords = str.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                    if (coords != null && coords.Length > 7)
                                    {
                                        int xx = 0;
                                        int yy = 0;
                                        int _lastSavedW = 0;
                                        int _lastSavedH = 0;

                                        // The text defaults to the localised right mouse label and
                                        // is replaced by coords[0] only in the eight-field layout.
                                        string inputTxt = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.game.control.mouse.right");
                                        if (coords.Length == 6)
                                        {
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[2]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[3]));
                                            _lastSavedW = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));//记录宽高
                                            _lastSavedH = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                        }
                                        else if (coords.Length == 8)
                                        {
                                            // With exactly eight fields the layout matches the
                                            // other types: text, then position at indices 4 and 5
                                            // and size at 6 and 7. Nine or more fields pass the
                                            // length check but match neither layout, so position
                                            // and size stay 0 and the size is then raised to the
                                            // widget minimum.
                                            inputTxt = coords[0];
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            _lastSavedW = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[6]));//记录宽高
                                            _lastSavedH = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[7]));

                                            // CompatibleJavaCode runs only when
                                            // appKeyScriptVersion is present, non-empty and not
                                            // "0"; in every other case the text from the entry is
                                            // used unchanged.
                                            if (StorageFileHotkeys.ContainsKey("appKeyScriptVersion"))
                                            {
                                                object version = StorageFileHotkeys["appKeyScriptVersion"];
                                                if (version != null && version.ToString() != string.Empty)
                                                {
                                                    if (!version.ToString().Equals("0")) //0固定是按键中心操控文件 老版本的数据
                                                    {
                                                        CompatibleJavaCode(ref inputTxt);
                                                    }
                                                }
                                            }
                                        }

                                        // Sensitivity for each axis is read from its own
                                        // StorageFileHotkeys key named after AIM_X or AIM_Y; a
                                        // null or non-integer value calls that axis's init method
                                        // instead. These reads repeat for every entry of this
                                        // type.
                                        object obj = StorageFileHotkeys[EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM_X.ToString()];
                                        if (obj != null && KeyCodeMap.isValidInteger(obj))
                                        {
                                            int val = StringHelper.ConvertToInt(obj.ToString());
                                            widget.setSensitivityForX(EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM_X.ToString(), val);
                                        }
                                        else
                                        {
                                            widget.initSensitivityForX();
                                        }

                                        obj = StorageFileHotkeys[EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM_Y.ToString()];
                                        if (obj != null && KeyCodeMap.isValidInteger(obj))
                                        {
                                            int val = StringHelper.ConvertToInt(obj.ToString());
                                            widget.setSensitivityForY(EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM_Y.ToString(), val);
                                        }
                                        else
                                        {
                                            widget.initSensitivityForY();
                                        }

                                        //是否返回，游戏内控模式
                                        bool backModeIsChecked = false;
                                        // bool.Parse accepts only true or false, ignoring case;
                                        // any other stored value throws and the outer catch ends
                                        // the restore. A null value keeps the false default, and
                                        // the checkbox is set in both paths.
                                        obj = StorageFileHotkeys[GameHotkeyConstant.ToolboxType.BOUNDARYPOINTERBACK.ToString()];
                                        if (obj != null)
                                        {
                                            backModeIsChecked = bool.Parse(obj.ToString());
                                            widget.c_BackMode.IsChecked = backModeIsChecked;
                                        }
                                        else//默认返回模式
                                        {
                                            widget.c_BackMode.IsChecked = backModeIsChecked;
                                        }

                                        // The selection defaults to MOUSEAIM_BACK_MODE_DEFAULT
                                        // when the key holds null; a stored value is parsed with 0
                                        // passed to ParseInt as its fallback.
                                        int mouseAimBtnSelectedNum = GameHotkeyConstant.MOUSEAIM_BACK_MODE_DEFAULT;
                                        obj = StorageFileHotkeys[GameHotkeyConstant.ToolboxType.MOUSEAIM_BACK_MODE.ToString()];
                                        if (obj != null)
                                        {
                                            mouseAimBtnSelectedNum = StringHelper.ParseInt(obj.ToString(), 0);
                                        }

                                        // BackModeIsChecked and SelectNum are set first so that
                                        // ChangeNolockModeSelection and ChangeUIStyle run with the
                                        // restored values.
                                        widget.BackModeIsChecked = backModeIsChecked;
                                        widget.SelectNum = mouseAimBtnSelectedNum;
                                        widget.ChangeNolockModeSelection();
                                        widget.ChangeUIStyle();

                                        // The centre is taken from the converted size before the
                                        // minimum clamp; unlike the direction branch, a size above
                                        // the minimum is kept as it is and not squared.
                                        int midX = xx + _lastSavedW / 2;
                                        int midY = yy + _lastSavedH / 2;

                                        if (_lastSavedW < widget.MinWidth || _lastSavedH < widget.MinHeight)
                                        {
                                            _lastSavedW = (int)widget.MinWidth;
                                            _lastSavedH = (int)widget.MinHeight;
                                        }

                                        //set saved value,because the widget not init
                                        widget.GetSetSavedW = _lastSavedW;
                                        widget.GetSetSavedH = _lastSavedH;

                                        // The rectangle passed to addWidgetOnPanel is built here,
                                        // from the converted position and the clamped size.
                                        Rect bounds = new Rect(xx, yy, _lastSavedW, _lastSavedH);
                                        if (!widget.BackModeIsChecked) //非返回模式
                                        {
                                            _lastSavedW = (int)bounds.Width;
                                            _lastSavedH = (int)bounds.Width;
                                            xx = xx + (int)(_lastSavedW * (widgetScale - 1) / 2);
                                            yy = yy + (int)(_lastSavedH * (widgetScale - 1) / 2);
                                        }
                                        else
                                        {
                                            xx = midX - _lastSavedW / 2;
                                            yy = midY - _lastSavedH / 2;
                                        }

                                        widget.setInputText(inputTxt);
                                        widget.KeyCodeStr = widget.getInputText();
                                        if (it.Contains("$Sync")) widget.IsSync = true;
                                        addWidgetOnPanel(widget, bounds);
                                    }
                                    // As in the direction branch, a braced JSON block replaces
                                    // InitOldData, and each entry's block is applied after its
                                    // fields.
                                    if (!string.IsNullOrEmpty(storageCoverData))
                                    {
                                        useOldStoageDataNotCover = false;
                                        widget.CoverJsonData2Model(storageCoverData);
                                    }
                                }
                                if (useOldStoageDataNotCover)
                                {
                                    widget.InitOldData();
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.VIRAIM.ToString().Equals(toolKey))
                            {
                                // Every entry with at least six fields becomes its own virtual aim
                                // widget, with position at indices 2 and 3, size at 4 and 5, and
                                // optional style fields at 6 to 8.
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    // The orientation swap runs for every entry before the length
                                    // check, so even an entry that is skipped can swap
                                    // storageFilePanelW and storageFilePanelH.
                                    if (currentResolutionW > currentResolutionH)
                                    {
                                        if (storageFilePanelW < storageFilePanelH)
                                        {
                                            int tmp = storageFilePanelW;
                                            storageFilePanelW = storageFilePanelH;
                                            storageFilePanelH = tmp;
                                        }
                                    }
                                    else
                                    {
                                        if (storageFilePanelW > storageFilePanelH)
                                        {
                                            int tmp = storageFilePanelW;
                                            storageFilePanelW = storageFilePanelH;
                                            storageFilePanelH = tmp;
                                        }
                                    }
                                    if (coords != null && coords.Length > 5)
                                    {
                                        int xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[2]));
                                        int yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[3]));
                                        int coordsW = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                        int coordsH = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));

                                        int midX = xx + coordsW / 2;
                                        int midY = yy + coordsH / 2;
                                        // Minimum 40 with squaring: 30 by 60 becomes 40 by 40,
                                        // while 60 by 50 becomes 60 by 60; both are then
                                        // re-centred on the converted midpoint.
                                        if (coordsW < 40 || coordsH < 40)
                                        {
                                            coordsW = 40;
                                            coordsH = 40;
                                        }
                                        else
                                        {
                                            if (coordsW != coordsH)
                                            {
                                                if (coordsW > coordsH)
                                                {
                                                    coordsH = coordsW;
                                                }
                                                else
                                                {
                                                    coordsW = coordsH;
                                                }
                                            }
                                        }
                                        xx = midX - coordsW / 2;
                                        yy = midY - coordsH / 2;
                                        GameHotKeyForVirtualAim widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForVirtualAim>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.VIRAIM.ToString());

                                        Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                        int initMaxW = (int)HotKeySetPanel.Width;
                                        int initMaxH = (int)HotKeySetPanel.Height;
                                        // The smaller panel side is used for both limits,
                                        // recomputed for every entry.
                                        int initMax = initMaxW;
                                        if (initMaxW > initMaxH)
                                        {
                                            initMax = initMaxH;
                                        }
                                        widget.InitMaxMinSize(initMax, initMax);

                                        // Style, thickness and colour default to "_aimStyle1", 4
                                        // and "#FFFFFF" and are taken from indices 6 to 8 only
                                        // when there are at least nine fields. double.Parse uses
                                        // the current culture and throws on an unparsable
                                        // thickness, which ends the restore through the outer
                                        // catch.
                                        string aimstyle = "_aimStyle1";
                                        double aimthickness = 4d;
                                        string aimcolor = "#FFFFFF";
                                        if (coords.Length >= 9)
                                        {
                                            aimstyle = coords[6];
                                            aimthickness = double.Parse(coords[7]);
                                            aimcolor = coords[8];
                                        }
                                        widget.AimStyle = aimstyle;
                                        widget.AimThickness = aimthickness;
                                        widget.AimColor = aimcolor;

                                        // Init runs after AimStyle, AimThickness and AimColor are
                                        // assigned, so it works with the restored style.
                                        widget.Init();

                                        if (it.Contains("$Sync")) widget.IsSync = true;
                                        addWidgetOnPanel(widget, ret);
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.FIRE.ToString().Equals(toolKey))
                            {
                                // Fire entries need at least six fields: position at indices 2 and
                                // 3 and size at 4 and 5; the text field is not read.
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 5)
                                    {
                                        int xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[2]));
                                        int yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[3]));
                                        int coordsW = StringHelper.ConvertToInt(coords[4]);
                                        int coordsH = StringHelper.ConvertToInt(coords[5]);
                                        // Both sides are forced to 55 only when neither side is
                                        // already 55, so 60 by 55 stays 60 by 55 while 60 by 70
                                        // becomes 55 by 55.
                                        if (coordsW != 55 && coordsH != 55)
                                        {
                                            coordsW = 55;
                                            coordsH = 55;
                                        }
                                        xx += (int)(coordsW * (widgetScale - 1) / 2);
                                        yy += (int)(coordsH * (widgetScale - 1) / 2);
                                        GameHotKeyForFire widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForFire>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.FIRE.ToString());
                                        // The key is set from the localised left mouse label
                                        // converted to a code by KeyCodeMap.getKeyCode, whatever
                                        // the entry holds.
                                        int inputTxtSelectNum = KeyCodeMap.getKeyCode(EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.game.control.mouse.left"));
                                        widget.checkInputText(widget.c_InputWidget, inputTxtSelectNum);

                                        Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                        widget.KeyCodeStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.3");
                                        if (it.Contains("$Sync")) widget.IsSync = true;
                                        addWidgetOnPanel(widget, ret);
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.MACRO.ToString().Equals(toolKey))
                            {
                                // Macro entries use the default key layout, with the same height
                                // and text normalisation, plus an optional script at index 8.
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 5)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            int xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            int yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));

                                            int coordsW = StringHelper.ConvertToInt(coords[6]);
                                            int coordsH = StringHelper.ConvertToInt(coords[7]);
                                            if (!inputTxt.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                                            {
                                                if (coordsH != 55)
                                                {
                                                    coordsH = 55;
                                                    CompatibleJavaCode(ref inputTxt);
                                                }
                                            }
                                            GameHotKeyForMacro widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForMacro>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.MACRO.ToString());
                                            xx += (int)(coordsW * (widgetScale - 1) / 2);
                                            yy += (int)(coordsH * (widgetScale - 1) / 2);
                                            widget.setInputText(inputTxt);
                                            Rect ret = new Rect(xx, yy, widget.getInputTextWidthUI(), coordsH);
                                            widget.setInputText(inputTxt);
                                            widget.KeyCodeStr = widget.getInputText();
                                            // coords[8] holds the macro script, decoded by
                                            // StringHelper.UnicodeToString before any inspection.
                                            if (coords.Length > 8)//读取脚本信息
                                            {
                                                string scriptContent = StringHelper.UnicodeToString(coords[8]);
                                                // Point conversion applies only to scripts that
                                                // contain one of the three JS_CODE_FLAG markers,
                                                // compared case-insensitively; other scripts are
                                                // stored as decoded.
                                                if (StringHelper.Contains(scriptContent, MacroConstant.JS_CODE_FLAG_0, StringComparison.OrdinalIgnoreCase) ||
                                                    StringHelper.Contains(scriptContent, MacroConstant.JS_CODE_FLAG_1, StringComparison.OrdinalIgnoreCase) ||
                                                    StringHelper.Contains(scriptContent, MacroConstant.JS_CODE_FLAG_2, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    // A stored size and current device size of opposite
                                                    // orientation, for example 1080 by 2400 against 2400
                                                    // by 1080, is logged and the script is kept
                                                    // unconverted. Same orientation with a different
                                                    // size, such as 1080 by 2400 against 720 by 1600,
                                                    // rewrites the points with switchMacroCommandPoint;
                                                    // equal sizes leave the script as it is. A square
                                                    // stored size matches neither orientation test.
                                                    if ((orginalW < orginalH && sensingW > sensingH) ||
                                                        (orginalW > orginalH && sensingW < sensingH))
                                                    {
                                                        Log.UserErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Hot key setting horizontal or vertical screen not match do not read...[ Key Code=" + widget.getInputText() + " ]");
                                                    }
                                                    else if (sensingW != orginalW || sensingH != orginalH)
                                                    {
                                                        scriptContent = switchMacroCommandPoint(scriptContent, orginalW, orginalH, sensingW, sensingH);
                                                    }
                                                }
                                                // Real line breaks are turned into the two-character
                                                // sequence backslash and n before the script is
                                                // stored in MacroSaveStr.
                                                if (scriptContent.Contains("\n"))
                                                {
                                                    scriptContent = scriptContent.Replace("\n", "\\n");
                                                }
                                                widget.MacroSaveStr = scriptContent;
                                            }
                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            addWidgetOnPanel(widget, ret);
                                        }
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString().Equals(toolKey))
                            {
                                // Continuous click uses the default key layout with an optional
                                // speed at index 8.
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            int xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            int yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));

                                            int coordsW = StringHelper.ConvertToInt(coords[6]);
                                            int coordsH = StringHelper.ConvertToInt(coords[7]);
                                            // A missing speed field gives 0, which leads to
                                            // initSpeed below.
                                            int speedSelectNum = coords.Length > 8 ? StringHelper.ConvertToInt(coords[8]) : 0;
                                            if (!inputTxt.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                                            {
                                                if (coordsH != 55)
                                                {
                                                    coordsH = 55;
                                                    CompatibleJavaCode(ref inputTxt);
                                                }
                                            }
                                            xx += (int)(coordsW * (widgetScale - 1) / 2);
                                            yy += (int)(coordsH * (widgetScale - 1) / 2);
                                            GameHotKeyForContinuousClick widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForContinuousClick>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString());
                                            // Only speeds 1 to 10 are applied; 0, a missing field,
                                            // or 11 and above fall back to initSpeed.
                                            if (0 < speedSelectNum && speedSelectNum < 11)
                                            {
                                                widget.setSpeed(speedSelectNum);
                                            }
                                            else
                                            {
                                                widget.initSpeed();
                                            }
                                            widget.setInputText(inputTxt);
                                            Rect ret = new Rect(xx, yy, widget.getInputTextWidthUI(), coordsH);
                                            widget.KeyCodeStr = widget.getInputText();
                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            addWidgetOnPanel(widget, ret);
                                        }
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString().Equals(toolKey))
                            {
                                // Cancel smart casting follows the default key branch: converted
                                // position, raw saved size, height normalised to 55 for single
                                // keys, and rectangle width from the rendered text.
                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            coordsW = StringHelper.ConvertToInt(coords[6]);
                                            coordsH = StringHelper.ConvertToInt(coords[7]);
                                            if (!inputTxt.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                                            {
                                                if (coordsH != 55)
                                                {
                                                    coordsH = 55;
                                                    CompatibleJavaCode(ref inputTxt);
                                                }
                                            }
                                            GameHotKeyForCancelSmartCasting widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForCancelSmartCasting>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString());

                                            xx += (int)(coordsW * (widgetScale - 1) / 2);
                                            yy += (int)(coordsH * (widgetScale - 1) / 2);

                                            widget.setInputText(inputTxt);
                                            Rect ret = new Rect(xx, yy, widget.getInputTextWidthUI(), coordsH);

                                            widget.KeyCodeStr = widget.getInputText();
                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            addWidgetOnPanel(widget, ret);
                                        }
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString().Equals(toolKey))
                            {
                                // Custom slide uses the default key layout with an optional point
                                // string at index 8.
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            int xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            int yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));

                                            int coordsW = StringHelper.ConvertToInt(coords[6]);
                                            int coordsH = StringHelper.ConvertToInt(coords[7]);
                                            if (!inputTxt.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                                            {
                                                if (coordsH != 55)
                                                {
                                                    coordsH = 55;
                                                    CompatibleJavaCode(ref inputTxt);
                                                }
                                            }
                                            xx += (int)(coordsW * (widgetScale - 1) / 2);
                                            yy += (int)(coordsH * (widgetScale - 1) / 2);
                                            GameHotKeyForCustomSlideLine widget =
                                            GameHotKeyCachePools.GetFromCachePool<GameHotKeyForCustomSlideLine>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString());
                                            widget.setInputText(inputTxt);
                                            Rect ret = new Rect(xx, yy, widget.getInputTextWidthUI(), coordsH);
                                            widget.KeyCodeStr = widget.getInputText();
                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            if (coords.Length > 8)
                                            {
                                                // The point string is stored on the widget and
                                                // loaded before the widget is added;
                                                // DragMoveToChangeSlideLocation runs only after
                                                // addWidgetOnPanel has placed it.
                                                widget.GetSetPointSlideStr = coords[8];
                                                LoadCustomSlidePoints(widget, true);
                                            }
                                            addWidgetOnPanel(widget, ret);
                                            widget.DragMoveToChangeSlideLocation();
                                        }
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().Equals(toolKey))
                            {
                                // One right mouse move widget is taken from the pool once and
                                // reconfigured by every entry that has enough fields, with
                                // addWidgetOnPanel called for each of those entries.
                                GameHotKeyForRightMouseMove widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForRightMouseMove>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString());

                                int initMaxW = (int)HotKeySetPanel.Width;
                                int initMaxH = (int)HotKeySetPanel.Height;
                                int initMax = initMaxW;
                                if (initMaxW > initMaxH)
                                {
                                    initMax = initMaxH;
                                }
                                widget.InitMaxMinSize(initMax, initMax);

                                // Here the orientation swap runs once before the loop rather than
                                // per entry.
                                if (currentResolutionW > currentResolutionH)
                                {
                                    if (storageFilePanelW < storageFilePanelH)
                                    {
                                        int tmp = storageFilePanelW;
                                        storageFilePanelW = storageFilePanelH;
                                        storageFilePanelH = tmp;
                                    }
                                }
                                else
                                {
                                    if (storageFilePanelW > storageFilePanelH)
                                    {
                                        int tmp = storageFilePanelW;
                                        storageFilePanelW = storageFilePanelH;
                                        storageFilePanelH = tmp;
                                    }
                                }

                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        // There is no empty-text check in this branch: coords[0]
                                        // becomes the stop-move text even when blank.
                                        string inputTxt = coords[0];
                                        xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                        yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                        coordsW = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[6]));
                                        coordsH = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[7]));
                                        int midX = xx + coordsW / 2;
                                        int midY = yy + coordsH / 2;
                                        // Minimum 50 with squaring and re-centring, as in the
                                        // direction branch but with a fixed limit instead of the
                                        // widget minimum.
                                        if (coordsW < 50 || coordsH < 50)
                                        {
                                            coordsW = 50;
                                            coordsH = 50;
                                        }
                                        else
                                        {
                                            if (coordsW != coordsH)
                                            {
                                                if (coordsW > coordsH)
                                                {
                                                    coordsH = coordsW;
                                                }
                                                else
                                                {
                                                    coordsW = coordsH;
                                                }
                                            }
                                        }
                                        xx = midX - coordsW / 2;
                                        yy = midY - coordsH / 2;
                                        // These defaults apply when the optional fields are
                                        // absent; each later field is read only when the entry is
                                        // long enough, so an entry of nine fields sets only the
                                        // inertia.
                                        int setp_stop_key = KeyCodeMap.getKeyCode("Z");//默认
                                        int moveInertia = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;
                                        int moveFps = 100;
                                        bool isResumeMoveCursor = true;
                                        bool isMouseCompatibility = false;
                                        int rtmTimeSelSlider = 15;
                                        // Index 8 is the inertia, 9 moveFps, 10 the key code, 11
                                        // the resume flag, 12 the compatibility flag and 13 the
                                        // wait slider. Empty values keep their defaults, and "-1"
                                        // at index 10 also keeps the Z default.
                                        if (coords.Length >= 9)
                                        {
                                            moveInertia = StringHelper.ConvertToInt(coords[8]);
                                            if (coords.Length >= 10)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[9]))
                                                {
                                                    moveFps = StringHelper.ConvertToInt(coords[9]);
                                                }
                                            }
                                            if (coords.Length >= 11)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[10]) && coords[10] != "-1")
                                                {
                                                    setp_stop_key = StringHelper.ConvertToInt(coords[10]);
                                                }
                                            }
                                            if (coords.Length >= 12)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[11]))
                                                {
                                                    isResumeMoveCursor = StringHelper.ParseBool(coords[11], false);
                                                }
                                            }
                                            if (coords.Length >= 13)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[12]))
                                                {
                                                    isMouseCompatibility = StringHelper.ParseBool(coords[12], false);
                                                }
                                            }
                                            if (coords.Length >= 14)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[13]))
                                                {
                                                    rtmTimeSelSlider = StringHelper.ConvertToInt(coords[13]);
                                                }
                                            }
                                        }

                                        // These three slider values default to 16, 60 and 60 and
                                        // are replaced by integers stored under the
                                        // GAME_CONTROL_MOBA keys, which apply to every entry
                                        // alike.
                                        int _centerPos = 16;
                                        int _centerPosTop = 60;
                                        int _centerPosLR = 60;
                                        //鼠标修正速度
                                        if (StorageFileHotkeys.ContainsKey("GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS"))
                                        {
                                            object obj = StorageFileHotkeys["GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS"];
                                            if (obj != null && KeyCodeMap.isValidInteger(obj))
                                            {
                                                _centerPos = StringHelper.ConvertToInt(obj.ToString());
                                            }
                                        }
                                        //中心位置控制
                                        if (StorageFileHotkeys.ContainsKey("GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS"))
                                        {
                                            object obj = StorageFileHotkeys["GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS"];
                                            if (obj != null && KeyCodeMap.isValidInteger(obj))
                                            {
                                                _centerPosTop = StringHelper.ConvertToInt(obj.ToString());
                                            }
                                        }
                                        //重载中心控制滑块
                                        if (StorageFileHotkeys.ContainsKey("GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR"))
                                        {
                                            object obj = StorageFileHotkeys["GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR"];
                                            if (obj != null && KeyCodeMap.isValidInteger(obj))
                                            {
                                                _centerPosLR = StringHelper.ConvertToInt(obj.ToString());
                                            }
                                        }
                                        // Slider values and checkboxes are assigned before the
                                        // rectangle is built and the key texts are set, so the
                                        // widget is fully configured when addWidgetOnPanel
                                        // receives it.
                                        widget.MouseCorrectionSpeedSlider = _centerPos;
                                        widget.BackWaitSliderVal = rtmTimeSelSlider;
                                        widget.ControlCenterPosSlider = _centerPosTop;
                                        widget.ControlCenterLRPosSlider = _centerPosLR;

                                        widget.SetSliderAndShowVal(moveInertia);
                                        widget.SliderValSpeed = moveFps;
                                        widget._resumeMovement.IsChecked = isResumeMoveCursor;
                                        widget._compatibilityMode.IsChecked = isMouseCompatibility;

                                        Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                        // setStopMoveInputText takes the entry text, while
                                        // setKeepMoveInputText takes the numeric key code as a
                                        // string; checkStopMoveInputText is then called with the
                                        // right mouse key code.
                                        widget.setStopMoveInputText(inputTxt);
                                        widget.setKeepMoveInputText(setp_stop_key.ToString());
                                        int inputTxtSelectNum = KeyCodeMap.getKeyCode(EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.game.control.mouse.right"));
                                        widget.checkStopMoveInputText(widget._stopMoveInputWidget, inputTxtSelectNum);
                                        widget.KeyCodeStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.toolbox.label.14");
                                        if (it.Contains("$Sync")) widget.IsSync = true;
                                        addWidgetOnPanel(widget, ret);
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.ToString().Equals(toolKey))
                            {
                                // Viewing angle entries use the default key layout with optional
                                // settings at indices 8 to 11, and a fixed size.
                                int xx = 0;
                                int yy = 0;
                                int coordsW = 0;
                                int coordsH = 0;
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            coordsW = StringHelper.ConvertToInt(coords[6]);
                                            coordsH = StringHelper.ConvertToInt(coords[7]);
                                            GameHotKeyForViewingAngle widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForViewingAngle>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.ToString());
                                            // Any saved size other than 79 by 59 is replaced by
                                            // it, so the widgetScale shift always uses 79 and 59;
                                            // with widgetScale 1.2 that shifts by 7 and 5.
                                            if (coordsW != 79 || coordsH != 59)
                                            {
                                                coordsW = 79;
                                                coordsH = 59;
                                            }
                                            xx += (int)(coordsW * (widgetScale - 1) / 2);
                                            yy += (int)(coordsH * (widgetScale - 1) / 2);
                                            
                                            // Index 8 is the recovery slider with default 25, 9
                                            // the recovery text with default "0", 10 the aim mode
                                            // with default false and 11 the initial mode with
                                            // default -1; empty fields keep the defaults.
                                            int aimRecoverySpeed = 25;
                                            string recoverySpeedStr = "0";
                                            bool aimModeIsChecked = false;
                                            int initModeSelected = -1;
                                            if (coords.Length >= 9)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[8])) aimRecoverySpeed = StringHelper.ConvertToInt(coords[8]);
                                            }
                                            if (coords.Length >= 10)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[9])) recoverySpeedStr = coords[9];
                                            }
                                            if (coords.Length >= 11)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[10])) aimModeIsChecked = StringHelper.ParseBool(coords[10], false);
                                            }
                                            if (coords.Length >= 12)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(coords[11])) initModeSelected = StringHelper.ConvertToInt(coords[11]);
                                            }
                                            widget._aimRecoverySpeed.Text = recoverySpeedStr;
                                            widget._speedSlider.Value = aimRecoverySpeed;

                                            widget.setInputText(inputTxt);
                                            Rect ret = new Rect(xx, yy, coordsW, coordsH);
                                            widget.KeyCodeStr = widget.getInputText();
                                            widget.PART_AimModeCb.IsChecked = aimModeIsChecked;
                                            widget.LoadInitModeSelect(initModeSelected);

                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            addWidgetOnPanel(widget, ret);
                                        }
                                    }
                                }
                            }
                            else if (EvlaZo.Common.GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString().Equals(toolKey))
                            {
                                // Mouse incremental widgets take the full panel size as their
                                // limits and each valid entry becomes its own widget.
                                int initMaxW = (int)HotKeySetPanel.Width;
                                int initMaxH = (int)HotKeySetPanel.Height;
                                foreach (string it in wdgets)
                                {
                                    string[] coords = it.Split(',');
                                    if (coords != null && coords.Length > 7)
                                    {
                                        string inputTxt = coords[0];
                                        if (!StringHelper.IsNullOrEmpty(inputTxt))
                                        {
                                            // Both position and size are converted between panel
                                            // sizes before the minimum check.
                                            int xx = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[4]));
                                            int yy = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[5]));
                                            int coordsW = doAdaptiveSize(storageFilePanelW, currentResolutionW, StringHelper.ConvertToInt(coords[6]));
                                            int coordsH = doAdaptiveSize(storageFilePanelH, currentResolutionH, StringHelper.ConvertToInt(coords[7]));

                                            bool backIsChecked = false;
                                            int visionlockSliderVal = 0;
                                            bool lookBackIsChecked = false;
                                            bool visionLockIsChecked = false;
                                            int initModeSelect = 0;
                                            if (coords.Length >= 17)
                                            {
                                                // With at least 17 fields, indices 12 to 16 are
                                                // read. bool.Parse throws on anything but true or
                                                // false, so a malformed flag ends the restore
                                                // through the outer catch; shorter entries keep all
                                                // five defaults.
                                                backIsChecked = bool.Parse(coords[12]);
                                                visionlockSliderVal = StringHelper.ConvertToInt(coords[13]);
                                                lookBackIsChecked = bool.Parse(coords[14]);
                                                visionLockIsChecked = bool.Parse(coords[15]);
                                                initModeSelect = StringHelper.ConvertToInt(coords[16]);
                                            }

                                            GameHotKeyForMouseIncremental widget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForMouseIncremental>(EvlaZo.Common.GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString());
                                            widget.InitMaxMinSize(initMaxW, initMaxH);

                                            widget._mouseControlModeCheckBox.IsChecked = backIsChecked;
                                            widget._speedSlider.Value = visionlockSliderVal;
                                            widget._lookBack.IsChecked = lookBackIsChecked;
                                            widget._visionlock.IsChecked = visionLockIsChecked;
                                           
                                            // selectChangeFlag is cleared while LoadInitModeSelect
                                            // runs and set back afterwards; if it is already
                                            // false, the initial mode is not loaded at all.
                                            if (widget.selectChangeFlag)
                                            {
                                                widget.selectChangeFlag = false;
                                                widget.LoadInitModeSelect(initModeSelect);
                                                widget.selectChangeFlag = true;
                                            }

                                            // BackModeIsChecked mirrors the restored checkbox
                                            // value before ChangeUIStyle runs.
                                            widget.BackModeIsChecked = backIsChecked;
                                            widget.ChangeUIStyle();

                                            int midX = xx + coordsW / 2;
                                            int midY = yy + coordsH / 2;
                                            // A side below 50 resets the size to 50 by 50; larger
                                            // sizes are kept as converted and not squared.
                                            if (coordsW < 50 || coordsH < 50)
                                            {
                                                coordsW = 50;
                                                coordsH = 50;
                                            }

                                            // The clamped size is stored as the widget's saved
                                            // size and used for the bounds built next.
                                            widget.GetSetSavedW = coordsW;
                                            widget.GetSetSavedH = coordsH;

                                            Rect bounds = new Rect(xx, yy, coordsW, coordsH);
                                            if (!widget.BackModeIsChecked) //非返回模式
                                            {
                                                coordsW = (int)bounds.Width;
                                                coordsH = (int)bounds.Width;
                                                xx = xx + (int)(coordsW * (widgetScale - 1) / 2);
                                                yy = yy + (int)(coordsH * (widgetScale - 1) / 2);
                                            }
                                            else
                                            {
                                                xx = midX - coordsW / 2;
                                                yy = midY - coordsH / 2;
                                            }
                                            widget.setInputText(inputTxt);
                                            widget.KeyCodeStr = widget.getInputText();
                                            if (it.Contains("$Sync")) widget.IsSync = true;
                                            addWidgetOnPanel(widget, bounds);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The device serial is logged when DevicesMainWindow, DevViewModel and DevModel
                // are all non-null, and null otherwise; the full exception text follows the
                // message.
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "do restart err. " + ex.ToString());
            }
        }

    }
}
