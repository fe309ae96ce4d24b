/*
 * Saves the hotkey layout being edited in this window to its script file. doHandlerForSave first
 * runs a chain of gates: data legality and file name, unset key inputs, key conflicts and, when
 * isCheck is set, screen orientation and resolution. Each failing gate logs or shows a popup and
 * returns false before anything is written. Otherwise it fills one string-keyed dictionary with
 * script metadata, global settings read through a GameHotkeyValue, and one or more entries per
 * widget taken from the StorageImgs map. OptionalSets then overrides entries, SavedFileObject.save
 * writes the dictionary, the key file may be renamed on disk, and the window is marked unchanged.
 */
using CefSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.Helper;
using EvlaZo.View;
using static EvlaZo.Common.GameHotkeyConstant;

namespace EvlaZo
{
    public partial class GameHotKeyDragDlg : Window
    {
        /// <summary>
        /// Returns true only when the dictionary reached SavedFileObject.save. It returns false on
        /// any failed gate and when SavedFileObject is null. isClose decides whether the
        /// illegal-data popup is shown and whether the window is closed after a successful save.
        /// isCheck set to false skips the orientation and resolution gates. The order of the gates
        /// fixes which popup the user sees when several problems exist at once.
        /// </summary>
        public bool doHandlerForSave(bool isClose, bool isCheck = true)
        {
            // 先判断数据合法性
            var isIllegal = checkIllegalData();
            // Despite its name, isIllegal is true when checkIllegalData passed. checkIllegalData
            // always runs first, and the save stops when either the file name check or that result
            // is false.
            if (!checkSavedFileNameIsValid() || !isIllegal)
            {
                // DevSerial is read through null-conditional operators, so a missing device or
                // model logs a null serial instead of throwing. The tripled braces in the
                // interpolated string print the value in literal braces, for example
                // isClose={True}.
                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name,
                                "", $"doHandlerForSave - Abnormal data found. isClose={{{isClose}}}. ");
                //打开异常设置的弹窗
                if (isClose)
                {
                    
                    // The illegal-data popup is shown only on the closing path. This window is
                    // passed to the popup manager.
                    getMainForm().PopupDevWndManager.ShowHotKeyIllegalWnd(this);
                    return false;
                }
                else
                {
                    // When not closing, an illegal state ends the save silently, leaving only the
                    // warning logged above.
                    return false;
                }
            }
            
            
            // A null map skips this whole gate. Otherwise every flag is read by its exact key, and
            // a false value for any of them blocks the save.
            var inputTextEmptyMap = checkAllInputTextEmpty();
            if (inputTextEmptyMap != null)
            {
                // The key strings must match the producer's spelling exactly, including
                // isMouseRigthMoveInput and isCancleSmartCastingInput.
                bool isDirectionInput = inputTextEmptyMap[ "isDirectionInput" ];
                bool isSlideInput = inputTextEmptyMap[ "isSlideInput" ];
                bool isInput = inputTextEmptyMap[ "isInput" ];
                bool isSlidePerspectiveInput = inputTextEmptyMap[ "isSlidePerspectiveInput" ];
                bool isContinuousClickInput = inputTextEmptyMap[ "isContinuousClickInput" ];
                bool isAimInput = inputTextEmptyMap[ "isAimInput" ];
                bool isMouseRigthMoveInput = inputTextEmptyMap[ "isMouseRigthMoveInput" ];
                bool isSmartCastingInput = inputTextEmptyMap[ "isSmartCastingInput" ];
                bool isMacroInput = inputTextEmptyMap[ "isMacroInput" ];
                bool isCustomSlide = inputTextEmptyMap[ "isCustomSlide" ];
                bool isCancleSmartCastingInput = inputTextEmptyMap[ "isCancleSmartCastingInput" ];
                bool isViewAngleInput = inputTextEmptyMap[ "isViewAngleInput" ];
                bool isMouseIncremental = inputTextEmptyMap[ "isMouseIncremental" ];
                bool isLeftMouseCont = inputTextEmptyMap[ "isLeftMouseCont" ];
                bool isSlideAttackInput = inputTextEmptyMap[ "isSlideAttackInput" ];
                bool isPinchZoomInput = inputTextEmptyMap[ "isPinchZoomInput" ];
                bool isRouletteSelectionInput = inputTextEmptyMap[ "isRouletteSelectionInput" ];

                // All seventeen negated flags are joined by ||, so the inner parentheses change
                // nothing: the popup appears as soon as any single flag is false.
                if ((!isDirectionInput || !isSlideInput || !isInput || !isSlidePerspectiveInput || !isContinuousClickInput
                    || !isAimInput || !isMouseRigthMoveInput || !isSmartCastingInput || !isMacroInput || !isCustomSlide
                    || !isCancleSmartCastingInput || !isViewAngleInput || !isMouseIncremental || !isLeftMouseCont
                    || !isSlideAttackInput || !isPinchZoomInput) || !isRouletteSelectionInput)
                {
                    // The not-set popup ends the save before the conflict check, so a missing key
                    // is reported ahead of any conflict.
                    getMainForm().PopupDevWndManager.ShowHotKeyNotSetWnd(this);
                    return false;
                }
            }    
            // Runs only after the empty-input gate has passed, and any conflict found aborts the
            // save.
            var isConfilic = checkAllInputTextConflict();
            if (isConfilic) {
                // 键位冲突-弹窗
                getMainForm().PopupDevWndManager.ShowHotKeyConflictWnd(this);
                return false;
            }
            // With isCheck false, a layout recorded for another orientation or resolution is saved
            // without any prompt.
            if (isCheck)
            {
                //判断是否是竖屏
                var verNotMatch = CheckHotResolutionConflict();
                // CheckHotResolutionConflict returns a nullable bool. True means the
                // vertical-mismatch popup, false means the horizontal-mismatch popup, and in both
                // cases nothing is saved. Null means the orientation matches, and only
                // then is the resolution compared.
                if (verNotMatch != null)
                {
                    if ((bool)verNotMatch)
                    {
                        getMainForm().PopupDevWndManager.ShowVerNotMatchWnd(this);
                    }
                    else
                    {
                        getMainForm().PopupDevWndManager.ShowHorNotMatchWnd(this);
                    }
                    return false;
                }
                else
                {
                    //判断手机当前分辨率设置和存储时的分辨率是否相同，不同则给出提示
                    var isSameResolution = CheckHotResolutionSame();
                    // This comparison is reached only when the orientation already matches.
                    if (!isSameResolution)
                    {
                        // Unlike the other popups in this method, this one is given the main form
                        // instead of this window.
                        getMainForm().PopupDevWndManager.ShowResolutionNotMatchWnd(getMainForm());
                        // The stored-file width and height are overwritten with the device's
                        // current MobileWidth and MobileHeight before returning false. These
                        // fields change even though no file is written.
                        StorageFileMobileWidth = getMainForm().getGameControlMode().MobileWidth;
                        StorageFileMobileHeight = getMainForm().getGameControlMode().MobileHeight;
                        //弹出窗口有异常-无需保存
                        return false;
                    }
                }
            }
         
            // Entries are inserted with Add, which throws ArgumentException if the key is already
            // present. Only the OptionalSets merge near the end replaces existing keys. Two
            // widgets that write the same fixed key, such as AIM_X, therefore cannot both be
            // added.
            Dictionary<string, object> saveData = new Dictionary<string, object>();
            
            // When StorageImgs is null or empty, only SCRIPT_DESCRIPTION is written. The version,
            // the metadata and the global settings below are all left out.
            if (StorageImgs != null && StorageImgs.Count > 0)
            {
                // Per-type accumulators: every widget of a kind appends its own record to one
                // string, and each string is written once after the loop under a fixed ToolboxType
                // key. Records built with getBoundsStrNotEnd get their terminating ';' appended
                // explicitly.
                string saveDefaultText = "";
                string saveMacroText = "";
                string saveContinuousClickText = "";
                string saveCancelSmartCastingText = "";
                string saveCustomSlideText = "";
                string saveRightMouseClickMoveText = "";
                string saveViewingAngleText = "";
                string saveMouseIncremental = "";
                string saveLeftMouseCont = "";
                // Model lists for the four widget kinds saved as data models. After the loop each
                // non-empty list is stored as JSON, compressed, then Base64-encoded.
                List<GameHotKey.Widget.SlideAttackDataModel> saveSlideAttackBlocks = new List<GameHotKey.Widget.SlideAttackDataModel>();
                List<GameHotKey.Widget.PinchZoomDataModel> savePinchZoomBlocks = new List<GameHotKey.Widget.PinchZoomDataModel>();
                List<GameHotKey.Widget.RouletteSelectionDataModel> saveRouletteSelectionDatas = new List<GameHotKey.Widget.RouletteSelectionDataModel>();
                List<GameHotKey.Widget.SmartCastDataModel> saveSmartCastingBlocks = new List<GameHotKey.Widget.SmartCastDataModel>();
                // 储存服务端版本号
                using (var downLoadObj = new GameHotkeyValue(getMainForm(), CurrentAppObject.getPackName(), false))
                {
                    // The version comes from a separate GameHotkeyValue opened on the app's
                    // package name with false as its last argument. INVALID_VERSION stays as the
                    // value if no object is read. It is logged and then stored as
                    // appKeyScriptVersion.
                    int tmpDownVersion = GameHotkeyValue.INVALID_VERSION;
                    if (downLoadObj != null)
                    {
                        tmpDownVersion = downLoadObj.getHotkeyVersion();
                    }
                    Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        GetType().Name, "", "the before down load server version is [" + tmpDownVersion + "]");
                    saveData.Add("appKeyScriptVersion", tmpDownVersion);
                }

                // The getter helpers below all read from saveObj, which is opened on SavedFileName
                // and isReadSystemConfigForAimMode. Every read from it happens inside this block,
                // before the using statement disposes it.
                using (var saveObj = new GameHotkeyValue(getMainForm(), SavedFileName, isReadSystemConfigForAimMode))
                {
                   
                    saveData.Add("ID", ScriptId);
                    // An empty description gets a localized default chosen by the active tab. The
                    // tabs are tested as Auto, Offical, Downloaded, then Cloud, and the first
                    // match wins. If none matches, the empty value is saved as it is.
                    if (StringHelper.IsNullOrEmpty(newScriptDescription))
                    {
                        if (IsOnTabAuto())
                        {
                            newScriptDescription = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.defname");
                        }
                        else if (IsOnTabOffical())
                        {
                            newScriptDescription = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.defname");
                        }
                        else if (IsOnTabDownloaded())
                        {
                            newScriptDescription = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.global.defname");
                        }
                        else if (IsOnTabCloud())
                        {
                            newScriptDescription = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.defname");
                        }
                    }
                    saveData.Add("SCRIPT_DESCRIPTION", newScriptDescription);
                    saveData.Add("SCRIPT_EXPLAIN", ScriptExplain);
                    // Stored as the lowercase text form of VipUse, for example True becomes true.
                    saveData.Add("SCRIPT_V", VipUse.ToString().ToLower());
                    saveData.Add("SCRIPT_IMAGE", ScriptImage);
                    // The panel size is truncated to int and joined with a comma. A 1280.7 by
                    // 720.2 panel saves as "1280,720".
                    saveData.Add("HOTKEY_PANEL_SIZE", ((int)HotKeySetPanel.Width).ToString() + "," + ((int)HotKeySetPanel.Height).ToString());
                    // Saved as "width,height" from the screen resolution fields, for example
                    // "1920,1080".
                    saveData.Add("RESOLUTION", screenResolutionW.ToString() + "," + screenResolutionH.ToString());
                    saveData.Add("MOUSEAIM_CUT_IN_OUT_M", getMouseAimCutInOutForM(saveObj));
                    saveData.Add("MOUSEAIM_CUT_IN_OUT_TAB", getMouseAimCutInOutForTAB(saveObj));
                    // The rotate type is stored under the enum name's text, the same as the other
                    // ToolboxType keys.
                    saveData.Add(ToolboxType.ROTATETYPE.ToString(), getSmartForRotatetype(saveObj));
                    // The wheel entries are added only when non-blank. A blank value leaves the
                    // key out of the file rather than saving an empty string.
                    string scrollDown = getWheelForDown(saveObj);
                    if (scrollDown != null && scrollDown.Trim() != string.Empty)
                    {
                        saveData.Add("MOUSE_WHEEL_DOWN_POINTS", scrollDown);
                    }
                    string scrollUp = getWheelForUp(saveObj);
                    if (scrollUp != null && scrollUp.Trim() != string.Empty)
                    {
                        saveData.Add("MOUSE_WHEEL_UP_POINTS", scrollUp);
                    }
                    // Each of these flags is read from saveObj through its own helper and stored
                    // under a fixed key.
                    saveData.Add("SPECIAL_DEVICE_STUCK_POINT", getStuckPointOffOrOn(saveObj));
                    saveData.Add("AIM_STATIC_RESETAIM", getMouseAimStaticReset(saveObj));
                    saveData.Add("MOUSEAIM_DPAD_RESET", getMouseAimDpadReset(saveObj));
                    saveData.Add("SINGLE_POINT_FIREAIM", getSingleFireAim(saveObj));
                    // GetBoolFlagVal reads the named flag from saveObj and falls back to the given
                    // GameHotkeyConstant default.
                    saveData.Add("HOTKEY_JITTER_RANDOM", GetBoolFlagVal(saveObj, "HOTKEY_JITTER_RANDOM", GameHotkeyConstant.HOTKEY_JITTER_RANDOM_DEFAULT));
                    saveData.Add("HOTKEY_SLIDE_RANDOM", GetBoolFlagVal(saveObj, "HOTKEY_SLIDE_RANDOM", GameHotkeyConstant.HOTKEY_SLIDE_RANDOM_DEFAULT));
                    saveData.Add("MOUSEAIM_KEYBOARD_RESET", getMouseAimKeyboardReset(saveObj));
                    saveData.Add("AIM_GUN_PRESS_LR_RANDOM", getAimRandomOffsetLR(saveObj));
                    saveData.Add("MACRO_SHOW_OR_HIDE_COMMAND_TEXT", getMacroCommandTextIsShow(saveObj));
                    // Unlike the neighbouring values, the threshold and the tip flag are taken
                    // from this window's state, not from saveObj.
                    saveData.Add("GAME_CONTROL_RANDOM_THRESHOLD", getGameControlRandomThreshold());
                    saveData.Add("GAME_HOT_KEY_RANDOM_SET_TIP_FLAG",_hotkeyRandomSetTipFlag);
                    //保存MOBA模式调控的参数至手游庄家中以便于传输到云机
                    saveData.Add("GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS", getMainForm().getGameControlMode().GlobalMouseCorrectVal);
                    // The MOBA correction and centre offsets are read from the main form's game
                    // control mode, not from saveObj.
                    saveData.Add("GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS", getMainForm().getGameControlMode().GlobalCharterCenterVerOffset);
                    saveData.Add("GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR", getMainForm().getGameControlMode().GlobalCharterCenterHorOffset);
                    // The global smart-cast adjustment model is saved as plain JSON text, without
                    // the compression and Base64 step used for the per-widget lists.
                    saveData.Add("GAME_HOT_KEY_SMART_CAST_GLOBAL_PARM_FLAG", JsonConvert.SerializeObject(GlobalSmartCastAdjDataModel));
                    //云机准心调整的滑动条调整
                    saveData.Add("HOT_KEY_SYNC_VAL", _hotKeyMarginSlider.Value);
                }
                // Each StorageImgs entry holds a list of widgets. The entry's key text is used as
                // the save key for per-widget records. Each widget is dispatched by runtime type,
                // and the first matching is test wins, so if one widget type derives from another,
                // the order of these tests decides the branch.
                foreach (var item in StorageImgs)
                {
                    //遍历不同种类的Widget列表信息
                    if (item.Value != null)
                    {
                        List<GameHotKeyGridWidget> blocks = item.Value;
                        if (blocks != null && blocks.Count > 0)
                        {
                            foreach (var block in blocks)
                            {
                                if (block is GameHotKeyForTarget)
                                {
                                    GameHotKeyForTarget target = (GameHotKeyForTarget)block;
                                    // The raw text of the aim coordinate boxes is saved without
                                    // parsing.
                                    saveData.Add(ToolboxType.AIM_X.ToString(), target.AIM_X.Text);
                                    saveData.Add(ToolboxType.AIM_Y.ToString(), target.AIM_Y.Text);
                                    saveData.Add(ToolboxType.BOUNDARYPOINTERBACK.ToString(), target.c_BackMode.IsChecked);
                                    // The widget's rectangle is converted by
                                    // SwitchToMobileAreaRange before saving.
                                    saveData.Add(ToolboxType.AREARANGE.ToString(), SwitchToMobileAreaRange(target.WidgetRect));
                                    saveData.Add("MOUSEAIM_BACK_MODE", target.SelectNum);
                                    // The record format is keycode,CENTER[$Sync],bounds, then the
                                    // cover model JSON and a closing ';'. A synced widget's tag
                                    // becomes CENTER$Sync.
                                    var center = "CENTER";
                                    if (block.IsSync)
                                    {
                                        center += "$Sync";
                                    }
                                    //存储鼠标add的瞄准坐标
                                    saveData.Add(item.Key.ToString(), KeyCodeMap.getKeyCode(target.getInputText()).ToString() + "," + center + "," + getBoundsStrNotEnd(target.WidgetRect, target.WidgetRect, target.Width / 2, target.Height / 2) + target.CoverModelData2Json() + ";");
                                }
                                else if (block is GameHotKeyForViewSlide)
                                {
                                    //视角调整的滑块
                                    GameHotKeyForViewSlide viewSlide = (GameHotKeyForViewSlide)block;
                                    //增加一个视野灵敏度的字段
                                    saveData.Add("SIDE_PERSPECTIVEL_SENSITIVITY", viewSlide.getSpeed());

                                    // Built from the widget's child input boxes. With one child or
                                    // none, no direction record is produced.
                                    var slidePerspectiveResult = "";
                                    // GetChildObjects collects the PublicHotKeyForInputWidget
                                    // children, and more than one is required. If there are no
                                    // children and the block is synced, the saved entry is just
                                    // "$Sync;".
                                    var viewChildObjects = this.GetChildObjects<PublicHotKeyForInputWidget>(viewSlide);
                                    if (viewChildObjects != null && viewChildObjects.Count > 1)
                                    {
                                        foreach (var scEntity in viewChildObjects)
                                        {
                                            // The child's Tag picks which direction is written,
                                            // but the text comes from viewSlide's own getters.
                                            // Children with any other tag are skipped. All four
                                            // records share the widget's rectangle and half-size,
                                            // so they differ only in keycode and tag.
                                            if (scEntity.Tag.Equals(KEY.UP.ToString()))
                                            {
                                                if (viewSlide.getTopText() != null && string.Empty != viewSlide.getTopText())
                                                {
                                                    slidePerspectiveResult += KeyCodeMap.getKeyCode(viewSlide.getTopText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(viewSlide.WidgetRect, viewSlide.WidgetRect, viewSlide.Width / 2, viewSlide.Height / 2);
                                                }
                                            }
                                            else if (scEntity.Tag.Equals(KEY.DOWN.ToString()))
                                            {
                                                if (viewSlide.getBottomText() != null && string.Empty != viewSlide.getBottomText())
                                                {
                                                    slidePerspectiveResult += KeyCodeMap.getKeyCode(viewSlide.getBottomText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(viewSlide.WidgetRect, viewSlide.WidgetRect, viewSlide.Width / 2, viewSlide.Height / 2);
                                                }
                                            }
                                            else if (scEntity.Tag.Equals(KEY.LEFT.ToString()))
                                            {
                                                if (viewSlide.getLeftText() != null && string.Empty != viewSlide.getLeftText())
                                                {
                                                    slidePerspectiveResult += KeyCodeMap.getKeyCode(viewSlide.getLeftText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(viewSlide.WidgetRect, viewSlide.WidgetRect, viewSlide.Width / 2, viewSlide.Height / 2);
                                                }
                                            }
                                            else if (scEntity.Tag.Equals(KEY.RIGHT.ToString()))
                                            {
                                                if (viewSlide.getRightText() != null && string.Empty != viewSlide.getRightText())
                                                {
                                                    slidePerspectiveResult += KeyCodeMap.getKeyCode(viewSlide.getRightText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(viewSlide.WidgetRect, viewSlide.WidgetRect, viewSlide.Width / 2, viewSlide.Height / 2);
                                                }
                                            }
                                        }
                                    }
                                    // The sync marker is appended once, after all the direction
                                    // records, not once per record.
                                    if (block.IsSync)
                                    {
                                        slidePerspectiveResult += "$Sync;";
                                    }

                                    // An empty result, meaning no direction text and no sync,
                                    // saves nothing for this widget.
                                    if (slidePerspectiveResult != null && slidePerspectiveResult != string.Empty)
                                    {
                                        saveData.Add(item.Key.ToString(), slidePerspectiveResult);
                                    }
                                }
                                else if (block is GameHotKeyForDirection)
                                {
                                    // DIRECTION_MODE is stored inverted, so a checked switch saves
                                    // false. The next three values store the shift binding, the
                                    // walk/run handle mode and the selected run/walk tab index.
                                    var dir = block as GameHotKeyForDirection;
                                    // 新增更新
                                    saveData.Add("DIRECTION_MODE", !dir.c_SwitchButton.IsChecked);
                                    saveData.Add("DIRECTION_ROCK_MODE_BIND_SHIFT", dir._def_run.IsChecked);
                                    saveData.Add("DIRECTION_ROCK_MODE_WLAK_RUN_MODE", dir.HandleMode);
                                    saveData.Add("DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED", dir._tabcontrol_for_runwalk.SelectedIndex);

                                    // Only the UP record uses getBoundsStrNotEnd plus
                                    // CoverModelData2Json and an explicit ';'. DOWN, LEFT and
                                    // RIGHT use getBoundsStr without the cover JSON, so the cover
                                    // data travels with the up key alone.
                                    var directionResult = "";
                                    var scChildObjects = this.GetChildObjects<PublicHotKeyForInputWidget>(dir);
                                    // As with the view slide, one child or none leaves
                                    // directionResult empty, and then nothing is saved for this
                                    // widget.
                                    if (scChildObjects != null && scChildObjects.Count > 1)
                                    {
                                        foreach (var scEntity in scChildObjects)
                                        {
                                            if (scEntity.Tag.Equals(KEY.UP.ToString()))
                                            {
                                                if (dir.getTopText() != null && string.Empty != dir.getTopText())
                                                {
                                                    directionResult += KeyCodeMap.getKeyCode(dir.getTopText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStrNotEnd(dir.WidgetRect, dir.WidgetRect, dir.Width / 2, dir.Height / 2) + dir.CoverModelData2Json() + ";";
                                                }
                                            }
                                            else if (scEntity.Tag.Equals(KEY.DOWN.ToString()))
                                            {
                                                if (dir.getBottomText() != null && string.Empty != dir.getBottomText())
                                                {
                                                    directionResult += KeyCodeMap.getKeyCode(dir.getBottomText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(dir.WidgetRect, dir.WidgetRect, dir.Width / 2, dir.Height / 2);
                                                }
                                            }
                                            else if (scEntity.Tag.Equals(KEY.LEFT.ToString()))
                                            {
                                                if (dir.getLeftText() != null && string.Empty != dir.getLeftText())
                                                {
                                                    directionResult += KeyCodeMap.getKeyCode(dir.getLeftText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(dir.WidgetRect, dir.WidgetRect, dir.Width / 2, dir.Height / 2);
                                                }
                                            }
                                            else if (scEntity.Tag.Equals(KEY.RIGHT.ToString()))
                                            {
                                                if (dir.getRightText() != null && string.Empty != dir.getRightText())
                                                {
                                                    directionResult += KeyCodeMap.getKeyCode(dir.getRightText()) + "," + scEntity.Tag?.ToString()
                                                    + "," + getBoundsStr(dir.WidgetRect, dir.WidgetRect, dir.Width / 2, dir.Height / 2);
                                                }
                                            }
                                        }
                                    }
                                    // The direction result is added under the StorageImgs key only
                                    // when it holds at least one record.
                                    if (directionResult != null && directionResult != string.Empty)
                                    {
                                        saveData.Add(item.Key.ToString(), directionResult);
                                    }
                                }
                                else
                                {
                                    // Set only by the four-view slide branch. The other branches
                                    // append to an accumulator, add straight to saveData, or add
                                    // to a model list.
                                    string keyAndPosition = "";
                                    if (block is GameHotKeyForDefault)
                                    {
                                        //默认挂钩录制时按下的按钮
                                        var cut = block as GameHotKeyForDefault;
                                        // A widget with empty input text is skipped entirely and
                                        // leaves no record.
                                        if (cut.getInputText() != null && cut.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            //判断是否为云机同按键
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // Default and macro-like widgets use
                                            // GetMixKeyOrSingleKeyNum, which takes a combined key
                                            // or a single key. The others use getKeyCode. This
                                            // record ends with getBoundsStr and no explicit ';'.
                                            saveDefaultText += KeyCodeMap.GetMixKeyOrSingleKeyNum(cut.getInputText()) + "," + center
                                                + "," + getBoundsStr(cut.WidgetRect, cut.WidgetRect, cut.Width / 2, cut.Height / 2);
                                        }
                                    }
                                    else if (block is GameHotKeyForFire)
                                    {
                                        // The fire record has no key code. The sync marker follows
                                        // the bounds with no comma, for example bounds then
                                        // "$Sync;". Virtual aim, below, puts a comma before it.
                                        string sync = string.Empty;
                                        if (block.IsSync)
                                        {
                                            sync += "$Sync";
                                        }
                                        //射击坐标
                                        saveData.Add(item.Key.ToString(), getBoundsStrNotEnd(block.WidgetRect, block.WidgetRect, block.Width / 2, block.Height / 2) + sync + ";");
                                    }
                                    else if (block is GameHotKeyForRightMouseMove)
                                    {
                                        GameHotKeyForRightMouseMove rightMouse = (GameHotKeyForRightMouseMove)block;
                                        // Saved when either the stop key or the keep key is set.
                                        // The unset one is still passed to getKeyCode.
                                        if ((rightMouse.getStopMoveInputText() != null && rightMouse.getStopMoveInputText() != string.Empty)
                                            || (rightMouse.getKeepMoveInputText() != null && rightMouse.getKeepMoveInputText() != string.Empty))
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // Field order: stop key, centre tag, bounds, move
                                            // speed, slider speed, keep key, resume flag,
                                            // compatibility flag, back-wait value, then ';'. Check
                                            // states are written in .NET's default text, for
                                            // example True.
                                            saveRightMouseClickMoveText += KeyCodeMap.getKeyCode(rightMouse.getStopMoveInputText()) + "," + center + ","
                                                + getBoundsStrNotEnd(rightMouse.WidgetRect, rightMouse.WidgetRect, rightMouse.Width / 2, rightMouse.Height / 2) + rightMouse.MoveSpeedVal + "," + rightMouse.SliderValSpeed
                                                + "," + KeyCodeMap.getKeyCode(rightMouse.getKeepMoveInputText()) + "," + rightMouse._resumeMovement.IsChecked + ","
                                                + rightMouse._compatibilityMode.IsChecked + "," + rightMouse.BackWaitSliderVal + ";";
                                        }
                                    }
                                    else if (block is GameHotKeyForMacro)
                                    {
                                        //宏(类似于加载脚本)
                                        GameHotKeyForMacro @for = block as GameHotKeyForMacro;
                                        if (@for.getInputText() != null && @for.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // The macro's MacroSaveStr follows the bounds
                                            // directly, and ';' closes the record.
                                            saveMacroText += KeyCodeMap.GetMixKeyOrSingleKeyNum(@for.getInputText()) + "," + center
                                                + "," + getBoundsStrNotEnd(@for.WidgetRect, @for.WidgetRect, @for.Width / 2, @for.Height / 2) + @for.MacroSaveStr + ";";
                                        }
                                    }
                                    else if (block is GameHotKeyForContinuousClick)
                                    {
                                        GameHotKeyForContinuousClick cc = block as GameHotKeyForContinuousClick;
                                        if (cc.getInputText() != null && cc.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // The click speed from getSpeed follows the bounds,
                                            // and ';' closes the record.
                                            saveContinuousClickText += KeyCodeMap.GetMixKeyOrSingleKeyNum(cc.getInputText()) + "," + center
                                                + "," + getBoundsStrNotEnd(cc.WidgetRect, cc.WidgetRect, cc.Width / 2, cc.Height / 2) + cc.getSpeed() + ";";
                                        }
                                    }
                                    else if (block is GameHotKeyForSmartCasting)
                                    {
                                        // The smart-cast model is collected for the SMART_CASTING
                                        // entry. The widget's IsSync flag is not read in this
                                        // branch.
                                        var sc = block as GameHotKeyForSmartCasting;
                                        if (sc != null)
                                        {
                                            var dataModel = sc.GetDataModel();
                                            if (dataModel != null)
                                            {
                                                // 如果为null则不拼接数据到最终录制结果
                                                saveSmartCastingBlocks.Add(dataModel);
                                            }
                                        }
                                    }
                                    else if (block is GameHotKeyForCancelSmartCasting)
                                    {
                                        var cancel = block as GameHotKeyForCancelSmartCasting;
                                        if (cancel.getInputText() != null && cancel.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // Like the default record, this one ends with
                                            // getBoundsStr and has no explicit ';'.
                                            saveCancelSmartCastingText += KeyCodeMap.GetMixKeyOrSingleKeyNum(cancel.getInputText()) + "," + center
                                                + "," + getBoundsStr(cancel.WidgetRect, cancel.WidgetRect, cancel.Width / 2, cancel.Height / 2);
                                        }
                                    }
                                    else if (block is GameHotKeyForCustomSlideLine)
                                    {
                                        GameHotKeyForCustomSlideLine cslines = block as GameHotKeyForCustomSlideLine;
                                        if (cslines.getInputText() != null && cslines.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }

                                            // The points from SaveCustomSlidePoints follow the
                                            // bounds, and ';' closes the record.
                                            saveCustomSlideText += KeyCodeMap.GetMixKeyOrSingleKeyNum(cslines.getInputText()) + "," + center
                                                + "," + getBoundsStrNotEnd(cslines.WidgetRect, cslines.WidgetRect, cslines.Width / 2, cslines.Height / 2) + SaveCustomSlidePoints(cslines) + ";";
                                        }
                                    }
                                    else if (block is GameHotKeyForViewingAngle)
                                    {
                                        GameHotKeyForViewingAngle VA = block as GameHotKeyForViewingAngle;
                                        if (VA.getInputText() != null && VA.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // Field order after the bounds: speed slider value,
                                            // recovery speed text, aim mode check state,
                                            // SelectNum, then ';'.
                                            saveViewingAngleText += KeyCodeMap.getKeyCode(VA.getInputText()) + "," + center
                                                + "," + getBoundsStrNotEnd(VA.WidgetRect, VA.WidgetRect, VA.Width / 2, VA.Height / 2) + VA._speedSlider.Value + "," + VA._aimRecoverySpeed.Text
                                                + "," + VA.PART_AimModeCb.IsChecked + "," + VA.SelectNum + ";";
                                        }
                                    }
                                    else if (block is GameHotKeyForFourViewSlide)
                                    {
                                        GameHotKeyForFourViewSlide giveSlide = block as GameHotKeyForFourViewSlide;
                                        // Same four-direction scheme as the view slide, except
                                        // that the sync marker is added only inside the
                                        // child-count branch. With one child or none the result
                                        // stays empty, even when synced, and nothing is saved.
                                        var slideResult = "";
                                        var viewChildObjects = this.GetChildObjects<PublicHotKeyForInputWidget>(giveSlide);
                                        if (viewChildObjects != null && viewChildObjects.Count > 1)
                                        {
                                            foreach (var scEntity in viewChildObjects)
                                            {
                                                if (scEntity.Tag.Equals(KEY.UP.ToString()))
                                                {
                                                    if (giveSlide.getTopText() != null && string.Empty != giveSlide.getTopText())
                                                    {
                                                        slideResult += KeyCodeMap.getKeyCode(giveSlide.getTopText()) + "," + scEntity.Tag?.ToString()
                                                        + "," + getBoundsStr(giveSlide.WidgetRect, giveSlide.WidgetRect, giveSlide.Width / 2, giveSlide.Height / 2);
                                                    }
                                                }
                                                else if (scEntity.Tag.Equals(KEY.DOWN.ToString()))
                                                {
                                                    if (giveSlide.getBottomText() != null && string.Empty != giveSlide.getBottomText())
                                                    {
                                                        slideResult += KeyCodeMap.getKeyCode(giveSlide.getBottomText()) + "," + scEntity.Tag?.ToString()
                                                        + "," + getBoundsStr(giveSlide.WidgetRect, giveSlide.WidgetRect, giveSlide.Width / 2, giveSlide.Height / 2);
                                                    }
                                                }
                                                else if (scEntity.Tag.Equals(KEY.LEFT.ToString()))
                                                {
                                                    if (giveSlide.getLeftText() != null && string.Empty != giveSlide.getLeftText())
                                                    {
                                                        slideResult += KeyCodeMap.getKeyCode(giveSlide.getLeftText()) + "," + scEntity.Tag?.ToString()
                                                        + "," + getBoundsStr(giveSlide.WidgetRect, giveSlide.WidgetRect, giveSlide.Width / 2, giveSlide.Height / 2);
                                                    }
                                                }
                                                else if (scEntity.Tag.Equals(KEY.RIGHT.ToString()))
                                                {
                                                    if (giveSlide.getRightText() != null && string.Empty != giveSlide.getRightText())
                                                    {
                                                        slideResult += KeyCodeMap.getKeyCode(giveSlide.getRightText()) + "," + scEntity.Tag?.ToString()
                                                        + "," + getBoundsStr(giveSlide.WidgetRect, giveSlide.WidgetRect, giveSlide.Width / 2, giveSlide.Height / 2);
                                                    }
                                                }
                                            }
                                            if (block.IsSync)
                                            {
                                                slideResult += "$Sync;";
                                            }
                                        }
                                        // The result is written after the type dispatch, by the
                                        // keyAndPosition check at the end of this else block.
                                        keyAndPosition = slideResult;
                                    }
                                    else if (block is GameHotKeyForMouseIncremental)//鼠标增量
                                    {
                                        GameHotKeyForMouseIncremental Ni = block as GameHotKeyForMouseIncremental;
                                        if (Ni.getInputText() != null && Ni.getInputText() != string.Empty)
                                        {
                                            var center = "CENTER";
                                            if (block.IsSync)
                                            {
                                                center += "$Sync";
                                            }
                                            // Field order after the bounds: converted area range,
                                            // control mode flag, speed slider value, look-back
                                            // flag, vision-lock flag, SelectNum, then ';'.
                                            saveMouseIncremental += KeyCodeMap.getKeyCode(Ni.getInputText()) + "," + center + ","
                                                  + getBoundsStrNotEnd(Ni.WidgetRect, Ni.WidgetRect, Ni.Width / 2, Ni.Height / 2) + SwitchToMobileAreaRange(Ni.WidgetRect) + "," + Ni._mouseControlModeCheckBox.IsChecked + ","
                                                  + Ni._speedSlider.Value + "," + Ni._lookBack.IsChecked + ","
                                                  + Ni._visionlock.IsChecked + "," + Ni.SelectNum + ";";
                                        }
                                    }
                                    else if (block is GameHotKeyForVirtualAim)
                                    {
                                        GameHotKeyForVirtualAim gv = block as GameHotKeyForVirtualAim;
                                        string centerStr = string.Empty;
                                        if (block.IsSync)
                                        {
                                            centerStr += ",$Sync";
                                        }
                                        // Record: bounds, then AimStyle,AimThickness,AimColor,
                                        // then an optional ",$Sync" and a closing ';'.
                                        saveData.Add(item.Key.ToString(), getBoundsStrNotEnd(block.WidgetRect, block.WidgetRect, block.Width / 2, block.Height / 2) + gv.AimStyle + "," + gv.AimThickness + "," + gv.AimColor + centerStr + ";");
                                    }
                                    else if (block is Control.GameHotKey.Widget.GameHotKeyForSlideAttack)
                                    {
                                        // These widget types come from the
                                        // Control.GameHotKey.Widget namespace, while their models
                                        // come from GameHotKey.Widget. GetDataModel is called
                                        // twice, once for the null test and once for the value
                                        // that is added.
                                        var def = block as Control.GameHotKey.Widget.GameHotKeyForSlideAttack;
                                        if (def != null)
                                        {
                                            if (def.GetDataModel() != null)
                                            {
                                                saveSlideAttackBlocks.Add(def.GetDataModel());
                                            }
                                        }
                                    }
                                    else if (block is Control.GameHotKey.Widget.GameHotKeyForPinchZoom)
                                    {
                                        var pinchZoom = block as Control.GameHotKey.Widget.GameHotKeyForPinchZoom;
                                        if (pinchZoom != null)
                                        {
                                            if (pinchZoom.GetDataModel() != null)
                                            {
                                                savePinchZoomBlocks.Add(pinchZoom.GetDataModel());
                                            }
                                        }
                                    }
                                    else if (block is Control.GameHotKey.Widget.GameHotKeyForRouletteSelection)
                                    {
                                        var rouletteSelect = block as Control.GameHotKey.Widget.GameHotKeyForRouletteSelection;
                                        if (rouletteSelect != null)
                                        {
                                            if (rouletteSelect.GetDataModel() != null)
                                            {
                                                saveRouletteSelectionDatas.Add(rouletteSelect.GetDataModel());
                                            }
                                        }
                                    }
                                    // Reached after every non-target, non-view-slide and
                                    // non-direction widget. It adds a key only for the four-view
                                    // slide branch, and only when it produced text.
                                    if (keyAndPosition != null && keyAndPosition != string.Empty)
                                    {
                                        saveData.Add(item.Key.ToString(), keyAndPosition);
                                    }
                                }
                            }
                        }
                    }
                }
                // 默认
                if (saveDefaultText != null && saveDefaultText != string.Empty)
                {
                    // Each accumulator is written once, under its fixed ToolboxType key, and only
                    // when at least one widget added a record.
                    saveData.Add(ToolboxType.DEFAULT.ToString(), saveDefaultText);
                }
                // 滑动攻击
                if (saveSlideAttackBlocks != null && saveSlideAttackBlocks.Count > 0)
                {
                    // Encoding for the model lists: serialize to JSON, compress with
                    // HotKeyDataCompressTools.CompressString, then Base64-encode the bytes. A
                    // reader reverses these three steps.
                    var saveBlock = JsonConvert.SerializeObject(saveSlideAttackBlocks);
                    var saveCompressedBlocks = HotKeyDataCompressTools.CompressString(saveBlock);
                    var saveBase64Blocks = Convert.ToBase64String(saveCompressedBlocks);
                    saveData.Add("SLIDE_ATTACK", saveBase64Blocks);
                }
                // 触屏变倍
                if(savePinchZoomBlocks != null && savePinchZoomBlocks.Count > 0)
                {
                    var saveBlock = JsonConvert.SerializeObject(savePinchZoomBlocks);
                    var saveCompressedBlocks = HotKeyDataCompressTools.CompressString(saveBlock);
                    var saveBase64Blocks = Convert.ToBase64String(saveCompressedBlocks);
                    saveData.Add("PINCH_ZOOM", saveBase64Blocks);
                }
                // 智能施法
                if (saveSmartCastingBlocks != null && saveSmartCastingBlocks.Count > 0)
                {
                    var saveBlock = JsonConvert.SerializeObject(saveSmartCastingBlocks);
                    var saveCompressedBlocks = HotKeyDataCompressTools.CompressString(saveBlock);
                    var saveBase64Blocks = Convert.ToBase64String(saveCompressedBlocks);
                    saveData.Add("SMART_CASTING", saveBase64Blocks);
                }
                // 抽卡选择
                if (saveRouletteSelectionDatas != null && saveRouletteSelectionDatas.Count > 0)
                {
                    var saveBlock = JsonConvert.SerializeObject(saveRouletteSelectionDatas);
                    var saveCompressedBlocks = HotKeyDataCompressTools.CompressString(saveBlock);
                    var saveBase64Blocks = Convert.ToBase64String(saveCompressedBlocks);
                    saveData.Add("ROULETTE_SELECTION", saveBase64Blocks);
                }
                if (saveMacroText != null && saveMacroText != string.Empty)
                {
                    saveData.Add(ToolboxType.MACRO.ToString(), saveMacroText);
                }
                if (saveContinuousClickText != null && saveContinuousClickText != string.Empty)
                {
                    saveData.Add(ToolboxType.CONTINUOUS_CLICK.ToString(), saveContinuousClickText);
                }
                if (saveCancelSmartCastingText != null && saveCancelSmartCastingText != string.Empty)
                {
                    saveData.Add(ToolboxType.CANCEL_SMART_CASTING.ToString(), saveCancelSmartCastingText);
                }
                if (saveCustomSlideText != null && saveCustomSlideText != string.Empty)
                {
                    saveData.Add(ToolboxType.CUSTOM_SLIDE.ToString(), saveCustomSlideText);
                }
                if (saveRightMouseClickMoveText != null && saveRightMouseClickMoveText != string.Empty)
                {
                    saveData.Add(ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString(), saveRightMouseClickMoveText);
                }
                if (saveViewingAngleText != null && saveViewingAngleText != string.Empty)
                {
                    saveData.Add(ToolboxType.VIEWING_ANGLE.ToString(), saveViewingAngleText);
                }
                if (saveMouseIncremental != null && saveMouseIncremental != string.Empty)//保存鼠标增量
                {
                    saveData.Add(ToolboxType.MOUSE_INCREMENTAL.ToString(), saveMouseIncremental);
                }
                if (saveLeftMouseCont != null && saveLeftMouseCont != string.Empty)
                {
                    saveData.Add(ToolboxType.LEFT_MOUSE_CONTROLLER.ToString(), saveLeftMouseCont);
                }
            }
            else
            {
                // With no stored widgets, the file receives only the description, which may still
                // be null or empty here.
                saveData.Add("SCRIPT_DESCRIPTION", newScriptDescription);
            }
            // Without a SavedFileObject nothing is written. The work done above is discarded, the
            // error is logged, and false is returned.
            if (SavedFileObject != null)
            {
                // OptionalSets has the last word: an existing key is replaced and a new key is
                // added. If it holds RESOLUTION as "1080,1920", that value overwrites the one
                // computed above.
                if (OptionalSets != null && OptionalSets.Count > 0)
                {
                    foreach (KeyValuePair<string, object> entity in OptionalSets)
                    {
                        if (saveData.ContainsKey(entity.Key))
                        {
                            saveData[entity.Key] = entity.Value;
                        }
                        else
                        {
                            saveData.Add(entity.Key, entity.Value);
                        }
                    }
                }
                // The current-use suffix is appended, then every occurrence of the new-script
                // suffix is removed. SavedFileName is reassigned to the result, so later calls and
                // the log below see the new name.
                var scriptWithoutSuffix = SavedFileName + GameHotkeyConstant.SCRIPT_CURRENT_USE_SUFFIX;
                scriptWithoutSuffix = scriptWithoutSuffix.Replace(GameHotkeyConstant.SCRIPT_NEW_SUFFIX, "");
                SavedFileName = scriptWithoutSuffix;
                // The JSON file name is compared with the object's current keyboard file name.
                // Both branches below call save with the same data. Only the else branch, when
                // NeedNew is false, moves the existing file to the new name afterwards.
                var tmpKeyJsonFileName = scriptWithoutSuffix + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                //保存之前是否需要转存文件： 1.新创建文件时不需要 2.对云端获取脚本不需要 3.保存的文件名和原来相同不需
                if (NeedNew == true || tmpKeyJsonFileName.Equals(SavedFileObject.getKeyboardFileName()))
                {
                    //为保存的数据赋值，不转存
                    SavedFileObject.save(saveData);
                }
                else
                {
                    //为保存的数据赋值
                    SavedFileObject.save(saveData);
                    //检测是否需要修改原始文件名称
                    //已经存在了文件，保存时是否需要转存文件到新的文件名：否
                    if (NeedNew == false)
                    {
                        // Destination path in the user keys folder. Dots and colons in the device
                        // serial become underscores, so "ab.cd:12" becomes "ab_cd_12". When no
                        // device is connected, an empty device part is passed.
                        var tmpPath = GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, 
                        DevicesMainWindow.IsDeviceConnected() ? DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "")
                        + System.IO.Path.DirectorySeparatorChar + tmpKeyJsonFileName;
                        // The source path is built in the same folder from the current keyboard
                        // file name, so the move acts as a rename.
                        var originalPath = GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER,
                        DevicesMainWindow.IsDeviceConnected() ? DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "")
                        + System.IO.Path.DirectorySeparatorChar + SavedFileObject.getKeyboardFileName();
                        FileInfo objFile = new FileInfo(originalPath);
                        // FileInfo.MoveTo throws if the source is missing or the destination
                        // already exists. That exception leaves this method after save has already
                        // run, so the file name update and setStateNoChanged are not reached.
                        objFile.MoveTo(tmpPath);
                        //更新文件名称
                        SavedFileObject.setKeyboardFileName(tmpKeyJsonFileName);
                    }
                }
                
                //变更为没有修改
                setStateNoChanged();
                // On the closing path InputTextMap is cleared before the window closes. Otherwise
                // the window stays open in the unchanged state.
                if (isClose)
                {
                    InputTextMap.Clear();
                    directClose();//关闭弹窗
                }
                else
                {

                }
                // SavedFileName here is the renamed value set above.
                Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Game hotkey setting - save file is " + SavedFileName);
                // Concatenating saveData writes the dictionary's ToString result, which for
                // Dictionary is its type name, not its entries.
                Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Game hotkey setting - save all hotkey to file：" + saveData);
                return true;
            }
            else
            {
                // DevicesMainWindow and the nested members are read through null-conditional
                // operators, so a missing device logs a null serial.
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Game hotkey setting - not found the valid app object");
                return false;
            }
        }
    }
}
