/*
 * Handles the hotkey setup canvas: dropping a toolbox item builds a widget from the cache pool,
 * gives it default keys and sizes, keeps it inside HotKeySetPanel and adds it. A plain left click
 * adds a default key, and a left-button drag records its path and can add a custom slide widget.
 * The drop and mouse handlers share drag state in fields (m_isDragIn, m_DragName, m_isPress,
 * m_isDragMove and the temporary point buffers), and each handler resets that state when it
 * finishes. Layout changes end with setStateChanged. Other handlers store advanced option values
 * in OptionalSets, slide the side panels in and out, and add macro widgets beside a target key or
 * at the panel centre.
 */
using ICSharpCode.AvalonEdit.Document;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.Security;
using System.Runtime.Remoting.Contexts;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Xml.Linq;
using EvlaZo.Common;
using EvlaZo.Control.GameHotKey.Widget;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;
using static EvlaZo.GameHotKey.Macro.MacroConstant;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        /// <summary>
        /// Runs only while m_isDragIn is set, the flag that PreviewDragLeave clears. It picks the
        /// widget type from m_DragName, fills in type-specific defaults, centres the widget on the
        /// drop point, clamps it into the panel and adds it.
        /// </summary>
        private void HotKeySetPanel_PreviewDrop(object sender, System.Windows.DragEventArgs e)
        {
            if (m_isDragIn)
            {
                // A null or empty name skips widget creation, but the drag state below is still
                // cleared.
                if (m_DragName != null && !m_DragName.Equals(""))
                {
                    GameHotKeyGridWidget gameHotKeyWidget = null;
                    // The drop point is kept in m_MousePoint and later becomes the widget centre.
                    m_MousePoint = e.GetPosition(HotKeySetPanel);
                    // 除宏等可添加多个的按键外，其余按键只允许添加一个
                    if (!GameHotkeyConstant.ToolboxType.MACRO.ToString().Equals(m_DragName)
                            && !GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString().Equals(m_DragName)
                            && !GameHotkeyConstant.ToolboxType.SMART_CASTING.ToString().Equals(m_DragName)
                            && !GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString().Equals(m_DragName)
                            && !GameHotkeyConstant.SLIDE_ATTACK.Equals(m_DragName)
                            && !GameHotkeyConstant.GAME_HOTKEY_ROULETTE_SELECTION.Equals(m_DragName)
                            && !GameHotkeyConstant.GAME_HOTKEY_PINCH_ZOOM.Equals(m_DragName)
                            && !GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.ToString().Equals(m_DragName))
                    {
                        // Runs before the switch, so any existing widgets of this type are removed
                        // first. For a name that no case below matches, the widget stays null and
                        // nothing is added, but this removal has still happened.
                        KeepOnlyOneWidget(m_DragName);
                    }
                    int _panelWidth = (int)HotKeySetPanel.Width;
                    int _panelHeight = (int)HotKeySetPanel.Height;
                    // minLen is the smaller panel side. For example, a 1280 by 720 panel gives
                    // 720, and several widgets below use it as a square size bound.
                    int minLen = _panelWidth;
                    if (_panelWidth > _panelHeight)
                    {
                        minLen = _panelHeight;
                    }
                    switch (m_DragName)
                    {
                        case GameHotkeyConstant.DIRECTION:
                            // Direction pad: square bounds from minLen, W/S/A/D key codes on its
                            // four sides, and its switch, finger-simulation and random-slide
                            // options all turned on.
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForDirection>(GameHotkeyConstant.DIRECTION);
                            if (gameHotKeyWidget is GameHotKeyForDirection gameHoteyWidget)
                            {
                                // 2、添加初始位置
                                gameHoteyWidget.Restore(minLen, minLen);
                                // 添加默认按键
                                gameHoteyWidget.setTopText(KeyCodeMap.getKeyCode("W").ToString());
                                gameHoteyWidget.setBottomText(KeyCodeMap.getKeyCode("S").ToString());
                                gameHoteyWidget.setLeftText(KeyCodeMap.getKeyCode("A").ToString());
                                gameHoteyWidget.setRightText(KeyCodeMap.getKeyCode("D").ToString());
                                gameHoteyWidget.c_SwitchButton.IsChecked = true;
                                gameHoteyWidget.DataModel.IsSimulateFinger = true;
                                gameHoteyWidget.PART_RadomSlideCB.IsChecked = true;
                            }
                            break;
                        case GameHotkeyConstant.AIM:
                            // The aim widget is bounded by the full panel width and height rather
                            // than the square minLen, gets the "~" key code and starts with its
                            // background shown.
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForTarget>(GameHotkeyConstant.AIM);
                            if (gameHotKeyWidget is GameHotKeyForTarget gameHoteyWidget1)
                            {
                                gameHoteyWidget1.Restore(_panelWidth, _panelHeight);
                                gameHoteyWidget1.setInputText(KeyCodeMap.getKeyCode("~").ToString());
                                gameHoteyWidget1.c_BackMode.IsChecked = true;
                                gameHoteyWidget1._GridBackGround.Visibility = Visibility.Visible;
                                // The adorner is optional here, so it is only shown when it
                                // exists.
                                if (gameHoteyWidget1._canvasArrangementAdornerCustomize != null)
                                {
                                    gameHoteyWidget1._canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
                                }
                                // For the current app's package name, checked against a fixed list
                                // of eight names, the aim widget starts in the custom aim mode.
                                // Other apps keep the widget's own default mode.
                                if (CurrentAppObject.getPackName().Equals("com.tencent.tmgp.pubgm") 
                                    || CurrentAppObject.getPackName().Equals("com.tencent.tmgp.pubgmhd")
                                    || CurrentAppObject.getPackName().Equals("com.tencent.ig")
                                    || CurrentAppObject.getPackName().Equals("com.tencent.igce")
                                    || CurrentAppObject.getPackName().Equals("com.pubg.krmobile")
                                    || CurrentAppObject.getPackName().Equals("com.tencent.tmgp.pubgmhdce")
                                    || CurrentAppObject.getPackName().Equals("com.tencent.tmgp.gnyx")
                                    || CurrentAppObject.getPackName().Equals("com.tencent.tmgp.projectg")
                                    )
                                {
                                    // 自定义方案
                                    gameHoteyWidget1.ChangeTargetAimModeSelect(TargetAimMode.ACT_MODE_CUSTOM);
                                }

                            }
                            break;
                        case GameHotkeyConstant.VIRAIM:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForVirtualAim>(GameHotkeyConstant.VIRAIM);
                            if (gameHotKeyWidget is GameHotKeyForVirtualAim gameHoteyWidget2)
                            {
                                // The virtual aim widget gets only its size limits, taken from the
                                // square minLen bound, and no default key.
                                gameHoteyWidget2.InitMaxMinSize(minLen, minLen);
                            }
                            break;
                        case GameHotkeyConstant.FIRE:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForFire>(GameHotkeyConstant.FIRE);
                            if (gameHotKeyWidget is GameHotKeyForFire gameHoteyWidget3)
                            {
                                // 默认按键为鼠标左键
                                int keycode = KeyCodeMap.getKeyCode(CommonHelper.GetLanguageStr("tg.game.control.mouse.left"));
                                gameHoteyWidget3.checkInputText(gameHoteyWidget3.c_InputWidget, keycode);
                            }
                            break;
                        case GameHotkeyConstant.SLIDE:
                            // 视角滑动
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForFourViewSlide>(GameHotkeyConstant.SLIDE);
                            if (gameHotKeyWidget is GameHotKeyForFourViewSlide gameHotKeyForFourViewSlide)
                            {
                                // The four view-slide directions default to the arrow key codes,
                                // in the same top, bottom, left, right order as the direction pad.
                                gameHotKeyForFourViewSlide.setTopText(KeyCodeMap.getKeyCode("↑").ToString());
                                gameHotKeyForFourViewSlide.setBottomText(KeyCodeMap.getKeyCode("↓").ToString());
                                gameHotKeyForFourViewSlide.setLeftText(KeyCodeMap.getKeyCode("←").ToString());
                                gameHotKeyForFourViewSlide.setRightText(KeyCodeMap.getKeyCode("→").ToString());
                            }
                            break;
                        case GameHotkeyConstant.SLIDE_ATTACK:
                            // 滑动攻击
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForSlideAttack>(GameHotkeyConstant.SLIDE_ATTACK);
                            if (gameHotKeyWidget is GameHotKeyForSlideAttack gameHotKeyForSlideAttack)
                            {
                                // The view model is handed this dialog, so the widget's settings
                                // can reach back to the setup window.
                                if (gameHotKeyWidget.DataContext != null 
                                && gameHotKeyWidget.DataContext is GameHotKeyForSlideAttackViewModel gameHotKeyForSlideAttackViewModel)
                                { gameHotKeyForSlideAttackViewModel.HotKeySetDlg = this; }
                                // Maximum size is bounded by minLen first, then the widget gets a
                                // fixed 135 by 135 size, which the clamping below uses.
                                gameHotKeyForSlideAttack.RefreshMaxSize(minLen);
                                gameHotKeyForSlideAttack.Width = 135;
                                gameHotKeyForSlideAttack.Height = 135;
                                
                            }
                            break;
                        case GameHotkeyConstant.MACRO:
                            // Macro, continuous click, smart casting, cancel smart casting and
                            // viewing angle widgets come from the pool with no extra defaults.
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForMacro>(GameHotkeyConstant.MACRO);
                            break;
                        case GameHotkeyConstant.SLIDE_PERSPECTIVEL:
                            // 视角滑动，透视方案
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForViewSlide>(GameHotkeyConstant.SLIDE_PERSPECTIVEL);
                            if (gameHotKeyWidget is GameHotKeyForViewSlide gameHotKeyForViewSlide1)
                            {
                                // Same arrow-key defaults as the SLIDE case, applied to the
                                // perspective variant of the view-slide widget.
                                gameHotKeyForViewSlide1.setTopText(KeyCodeMap.getKeyCode("↑").ToString());
                                gameHotKeyForViewSlide1.setBottomText(KeyCodeMap.getKeyCode("↓").ToString());
                                gameHotKeyForViewSlide1.setLeftText(KeyCodeMap.getKeyCode("←").ToString());
                                gameHotKeyForViewSlide1.setRightText(KeyCodeMap.getKeyCode("→").ToString());
                            }
                            break;
                        case GameHotkeyConstant.CONTINUOUS_CLICK:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForContinuousClick>(GameHotkeyConstant.CONTINUOUS_CLICK);
                            break;
                        case GameHotkeyConstant.SMART_CASTING:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForSmartCasting>(GameHotkeyConstant.SMART_CASTING);
                            break;
                        case GameHotkeyConstant.CANCEL_SMART_CASTING:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForCancelSmartCasting>(GameHotkeyConstant.CANCEL_SMART_CASTING);
                            break;
                        case GameHotkeyConstant.RIGHT_MOUSE_CLICK_MOVE:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForRightMouseMove>(GameHotkeyConstant.RIGHT_MOUSE_CLICK_MOVE);
                            if (gameHotKeyWidget is GameHotKeyForRightMouseMove gameHoteyWidget4)
                            {
                                // Square size limits, then S as the stop-move key and Z as the
                                // keep-move key. After that, the localized right mouse button is
                                // checked against the stop-move input.
                                gameHoteyWidget4.InitMaxMinSize(minLen, minLen);
                                gameHoteyWidget4.setStopMoveInputText(KeyCodeMap.getKeyCode("S").ToString());
                                gameHoteyWidget4.setKeepMoveInputText(KeyCodeMap.getKeyCode("Z").ToString());
                                int keycode = KeyCodeMap.getKeyCode(CommonHelper.GetLanguageStr("tg.game.control.mouse.right"));
                                gameHoteyWidget4.checkStopMoveInputText(gameHoteyWidget4._stopMoveInputWidget, keycode);
                            }
                            break;
                        case GameHotkeyConstant.VIEWING_ANGLE:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForViewingAngle>(GameHotkeyConstant.VIEWING_ANGLE);
                            break;
                        case GameHotkeyConstant.MOUSE_INCREMENTAL:
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForMouseIncremental>(GameHotkeyConstant.MOUSE_INCREMENTAL);
                            if (gameHotKeyWidget is GameHotKeyForMouseIncremental gameHoteyWidget5)
                            {
                                // Mouse incremental bounds use the full panel size, like the aim
                                // widget.
                                gameHoteyWidget5.InitMaxMinSize(_panelWidth, _panelHeight);
                                // 设置默认模式
                                gameHoteyWidget5.DragInitModeSelect();
                            }
                            break;
                        case GameHotkeyConstant.GAME_HOTKEY_PINCH_ZOOM:
                            // 两指捏合
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForPinchZoom>(GameHotkeyConstant.GAME_HOTKEY_PINCH_ZOOM);
                            if (gameHotKeyWidget is GameHotKeyForPinchZoom gameHotKeyForPinchZoom)
                            {
                                // Pinch zoom follows the same pattern as slide attack: it hands
                                // the view model this dialog and bounds its size by minLen, but
                                // its fixed size is 100 by 100.
                                if (gameHotKeyWidget.DataContext != null 
                                && gameHotKeyWidget.DataContext is GameHotKeyForPinchZoomViewModel gameHotKeyForPinchZoomViewModel)
                                { gameHotKeyForPinchZoomViewModel.HotKeySetDlg = this; }
                                gameHotKeyForPinchZoom.RefreshMaxSize(minLen);
                                gameHotKeyForPinchZoom.Width = 100;
                                gameHotKeyForPinchZoom.Height = 100;
                            }
                            break;
                        case GameHotkeyConstant.GAME_HOTKEY_ROULETTE_SELECTION:
                            // 轮盘选择
                            gameHotKeyWidget = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForRouletteSelection>(GameHotkeyConstant.GAME_HOTKEY_ROULETTE_SELECTION);
                            if (gameHotKeyWidget is GameHotKeyForRouletteSelection gameHotKeyForRouletteSelection)
                            {
                                // Roulette selection uses the same view-model hookup, minLen bound
                                // and 100 by 100 size as pinch zoom.
                                if (gameHotKeyWidget.DataContext != null
                                && gameHotKeyWidget.DataContext is GameHotKeyForRouletteSelectionViewModel gameHotKeyForRouletteSelectionViewModel)
                                { gameHotKeyForRouletteSelectionViewModel.HotKeySetDlg = this; }
                                gameHotKeyForRouletteSelection.RefreshMaxSize(minLen);
                                gameHotKeyForRouletteSelection.Width = 100;
                                gameHotKeyForRouletteSelection.Height = 100;
                            }
                            break;
                    }
                    // Clamping keeps the widget inside the panel. For example, a 100 wide widget
                    // dropped at X 30 gives left -20, which becomes 0. Dropped at X 1250 on a 1280
                    // wide panel, it gives left 1200, and since 1300 exceeds 1280, left becomes
                    // 1180. Top is clamped the same way.
                    if (gameHotKeyWidget != null)
                    {
                        int left = (int)(m_MousePoint.X - gameHotKeyWidget.Width / 2);
                        int top = (int)(m_MousePoint.Y - gameHotKeyWidget.Height / 2);
                        if (left < 0)
                        {
                            left = 0;
                        }
                        else if ((left + gameHotKeyWidget.Width) > HotKeySetPanel.Width)
                        {
                            left = (int)(HotKeySetPanel.Width - gameHotKeyWidget.Width);
                        }
                        if (top < 0)
                        {
                            top = 0;
                        }
                        else if (top + gameHotKeyWidget.Height > HotKeySetPanel.Height)
                        {
                            top = (int)(HotKeySetPanel.Height - gameHotKeyWidget.Height);
                        }
                        Rect rectPos = new Rect(left, top, gameHotKeyWidget.Width, gameHotKeyWidget.Height);
                        // Adds the widget at the clamped rectangle, then marks the configuration
                        // as changed.
                        addWidgetOnPanel(gameHotKeyWidget, rectPos);
                        setStateChanged();
                    }
                    gameHotKeyWidget = null;
                }
                // Cleared after every drop, with or without a widget, so a later drop needs a new
                // drag to set these again.
                m_isDragIn = false;
                m_DragName = null;
            }
        }



        /// <summary>
        /// Returns false and shows a warning that names the macro's key when a stored macro already
        /// holds the run marker text (tag "CUSRUN") or the walk marker text (tag "CUSWALK").
        /// Matching is case-insensitive. Any other tag, a missing MACRO bucket or an empty list
        /// returns true.
        /// </summary>
        public bool CanAddDirectionRockModeCustomRunOrWalkMacroKey(string tag)
        {
            if (StorageImgs != null && StorageImgs.ContainsKey(GameHotkeyConstant.MACRO))
            {
                System.Collections.Generic.List<GameHotKeyGridWidget> lstImg = StorageImgs[GameHotkeyConstant.MACRO];
                if (lstImg != null && lstImg.Count > 0)
                {
                    foreach (var item in lstImg)
                    {
                        // Macros with no saved text cannot contain a marker, so they are skipped.
                        if (string.IsNullOrEmpty(item.MacroSaveStr))
                        {
                            continue;
                        }
                        GameHotKeyForMacro macro = item as GameHotKeyForMacro;
                        switch (tag)
                        {
                            case "CUSRUN":
                                if (macro.MacroSaveStr.ToLower().Contains("键盘行走快跑".ToLower())
                                    || macro.MacroSaveStr.ToLower().Contains("DirectionRun".ToLower())
                                    )
                                {
                                    // Returns on the first conflict found, so only one warning is
                                    // shown even if several macros match.
                                    getMainForm().PopupDevWndManager.ShowKonwConfirmMsgWnd(CommonHelper.GetLanguageStr("tg.hotkey.warn.macro.direction.run") + "[ " + macro.getInputText() + " ]", this);
                                    return false;
                                }
                                break;
                            case "CUSWALK":
                                if (macro.MacroSaveStr.ToLower().Contains("键盘行走静步".ToLower())
                                    || macro.MacroSaveStr.ToLower().Contains("DirectionWalk".ToLower())
                                    )
                                {
                                    getMainForm().PopupDevWndManager.ShowKonwConfirmMsgWnd(CommonHelper.GetLanguageStr("tg.hotkey.warn.macro.direction.walk") + "[ " + macro.getInputText() + " ]", this);
                                    return false;
                                }
                                break;
                        }
                    }
                }
            }
            return true;
        }

        // 方向摇杆-跑
        public void AddDirectionRockModeCustomRunOrWalkMacroKeyOnSetPanel(GameHotKeyGridWidget targethotkey, string macro)
        {
            //是 否添加跑步宏步行宏
            GameHotKeyForMacro macroHotKey;
            // Takes a macro widget from the pool, with Shift as its default key and the given text
            // as its saved macro. This method does not call
            // CanAddDirectionRockModeCustomRunOrWalkMacroKey itself.
            macroHotKey = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForMacro>(GameHotkeyConstant.MACRO);
            // 默认按键为Shift
            macroHotKey.setInputText(KeyCodeMap.getKeyCode("Shift").ToString());
            macroHotKey.MacroSaveStr = macro;
            // 计算位置，目标按键的右侧
            double left = Canvas.GetLeft(targethotkey) + targethotkey.Width + 30;// 右侧
            double top = Canvas.GetTop(targethotkey) + targethotkey.Height / 2;// 中间
            // The macro is centred 30 units to the right of the target's right edge, at the
            // target's vertical middle. For a target at (100, 200) sized 80 by 80 and a 60 by 60
            // macro: the centre is (210, 240), so the corner is (180, 210) before clamping.
            int _left = (int)(left - macroHotKey.Width / 2);
            int _top = (int)(top - macroHotKey.Height / 2);
            // Same clamping into the panel as the drop handler.
            if (_left < 0)
            {
                _left = 0;
            }
            else if ((_left + macroHotKey.Width) > HotKeySetPanel.Width)
            {
                _left = (int)(HotKeySetPanel.Width - macroHotKey.Width);
            }
            if (_top < 0)
            {
                _top = 0;
            }
            else if (_top + macroHotKey.Height > HotKeySetPanel.Height)
            {
                _top = (int)(HotKeySetPanel.Height - macroHotKey.Height);
            }
            Rect rectPos = new Rect(_left, _top, macroHotKey.Width, macroHotKey.Height);
            addWidgetOnPanel(macroHotKey, rectPos);
            setStateChanged();
        }


        /// <summary>
        /// Adds a macro widget at the panel centre with no clamping, then stores the given macro
        /// text after escaping it. The widget is added before its text is set.
        /// </summary>
        public void AddSmartKeyBindMacroKey(string macro)
        {
            GameHotKeyForMacro macroHotKey;
            macroHotKey = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForMacro>(GameHotkeyConstant.MACRO);

            // 计算位置，画布中央
            double _left = (HotKeySetPanel.Width - macroHotKey.Width) / 2;
            double _top = (HotKeySetPanel.Height - macroHotKey.Height) / 2;
            Rect rectPos = new Rect((double)_left, (double)_top, macroHotKey.Width, macroHotKey.Height);
            addWidgetOnPanel(macroHotKey, rectPos);


            // Null or empty text is stored unchanged. Otherwise CR, tab and LF become literal
            // backslash sequences, for example a newline becomes the two characters backslash and
            // n. Then the semicolon and comma markers are swapped for their flag forms, and each
            // "=" becomes the ESCAPE_CHARACTER_EQUAL_T constant.
            if (!string.IsNullOrEmpty(macro))
            {
                macro = macro.Replace("\r", "\\r").Replace("\t", "\\t").Replace("\n", "\\n");
                if (macro.Contains(JS_CODE_REPALCE_SEMICOLON_DEFUALT))
                {
                    macro = macro.Replace(JS_CODE_REPALCE_SEMICOLON_DEFUALT, JS_CODE_REPALCE_SEMICOLON_FLAG);
                }
                if (macro.Contains(JS_CODE_REPALCE_COMMA_DEFUALT))
                {
                    macro = macro.Replace(JS_CODE_REPALCE_COMMA_DEFUALT, JS_CODE_REPALCE_COMMA_FLAG);
                }
                // Done last, so "=" characters brought in by the earlier replacements are also
                // escaped.
                if (macro.Contains("="))
                {
                    macro = macro.Replace("=", Constants.ESCAPE_CHARACTER_EQUAL_T);
                }
            }
            macroHotKey.MacroSaveStr = macro;
            setStateChanged();
        }

        /// <summary>
        /// 保持该类型的按键只存在一个
        /// 
        /// </summary>
        private void KeepOnlyOneWidget(string toolKey)
        {
            // When the key exists, each widget in its list goes through removeWidget, and a
            // warning is logged even if the list is null or empty. An absent key does nothing.
            if (StorageImgs.ContainsKey(toolKey))
            {
                List<GameHotKeyGridWidget> currWidetList = StorageImgs[toolKey];
                if (currWidetList != null && currWidetList.Count > 0)
                {
                    for (int i = 0; i < currWidetList.Count; i++)
                    {
                        GameHotKeyGridWidget gameHotKeyWidget = currWidetList[i];
                        removeWidget(gameHotKeyWidget);
                    }
                }
                // The device serial is looked up with null-conditional access, so a missing
                // window, view model or model only leaves the serial empty.
                Log.UserWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Game hotkey setting - add a new widget and remove the others：" + toolKey);
            }
        }

        /// <summary>
        /// Accepting every effect and marking the event handled lets the panel receive the drop.
        /// </summary>
        private void HotKeySetPanel_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        /// Clearing the flag makes PreviewDrop ignore a drop that follows a leave.
        /// </summary>
        private void HotKeySetPanel_PreviewDragLeave(object sender, System.Windows.DragEventArgs e)
        {
            m_isDragIn = false;
        }

        /// <summary>
        /// Forces the arrow cursor during the drag instead of the default drag cursors.
        /// </summary>
        private void DragSource_GiveFeedback(object sender, System.Windows.GiveFeedbackEventArgs e)
        {
            Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);

            e.UseDefaultCursors = false;
            e.Handled = true;
        }

        private void CloseBtn_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            toolForClose();
        }

        private void SaveBtn_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            toolForSaveAll(true);
        }

        private void ClearBtn_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does nothing on an empty panel. Otherwise it resets OfficialKey and PrivateKey,
            // marks the state changed and then runs doClearWork.
            if (HotKeySetPanel.Children != null && HotKeySetPanel.Children.Count > 0)
            {
                OfficialKey = false;
                PrivateKey = false;
                //Refresh
                setStateChanged();
                doClearWork();
            }
        }

        private void BackBtn_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            ChangeAdvSettingViewVisibiByFlag(false);
        }

        /// <summary>
        /// 画布相关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region
        private void HotKeySetPanel_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Starts a gesture. It records the press time and point, resets the path buffers and
            // seeds the path string with the start point and a delay of 0, in the form "x y 0&".
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                m_isPress = true;
                m_startTime = (int)e.Timestamp;
                m_startPoint = e.GetPosition(HotKeySetPanel);
                Check_Pos = e.GetPosition(HotKeySetPanel);
                TempLinePoints.Clear();
                TempSlodePointStr.Clear();
                TempSlodePointStr.Append(m_startPoint.X.ToString() + " " + m_startPoint.Y.ToString() + " " +"0" + "&");
                TempLinePoints.Add(m_startPoint);
                e.Handled = true;
                // 4、捕捉鼠标光标在指定的位置
                var uiElement = sender as UIElement;
                // Capturing the mouse keeps move and up events coming to the panel even when the
                // pointer leaves it.
                uiElement.CaptureMouse();
            }
        }

        /// <summary>
        /// While pressed, each move appends "x y dt&amp;" to the path string, where dt is the
        /// milliseconds since the previous event. For example, a press at (10, 20) at time 1000 and
        /// a move to (15, 22) at time 1016 give "10 20 0&amp;15 22 16&amp;".
        /// </summary>
        private void HotKeySetPanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_isPress && e.LeftButton == MouseButtonState.Pressed)
            {
                int currentTime = (int)e.Timestamp;
                int timeOffset = currentTime - m_startTime;
                m_isDragMove = true;
                // 1、获取当前位置
                var tempPoint = e.GetPosition(HotKeySetPanel);

                //2、检查范围是否超出
                CheckSlideRangle(Check_Pos, tempPoint, 10);
                Check_Pos = tempPoint;

                TempSlodePointStr.Append(tempPoint.X.ToString() + " " + tempPoint.Y.ToString() + " " + timeOffset.ToString() + "&");
                TempLinePoints.Add(tempPoint);

                // m_startTime is moved forward each step, so offsets measure time between events,
                // not time since the press.
                m_startTime = currentTime;
                e.Handled = true;
            } else if (m_isDragMove && e.LeftButton == MouseButtonState.Released)
            {
                m_isDragMove = false;
                m_isPress = false;
                TempSlodePointStr.Clear();
                TempLinePoints.Clear();
                e.Handled = true;

                var uiElement = sender as UIElement;
                uiElement.ReleaseMouseCapture();
                Check_Len_X = 0;
                Check_Len_Y = 0;
            }
        }

        /// <summary>
        /// On release, a drag with SlideRangelFlag set can become a custom slide widget. Any other
        /// release, including a drag without the flag, adds a default key at the release point.
        /// </summary>
        private void HotKeySetPanel_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_isPress && e.LeftButton == MouseButtonState.Released)
            {
                m_MousePoint = e.GetPosition(HotKeySetPanel);
                if (m_isDragMove == true && SlideRangelFlag == true)
                {
                    // Only when checkIsVip passes is a custom slide widget created. Otherwise the
                    // drag ends without adding anything.
                    if (AppCenterConstant.checkIsVip(this))
                    {
                        delEmptySingleInputText(GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString());
                        GameHotKeyForCustomSlideLine gameHotKeyForCustomSlide = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForCustomSlideLine>(GameHotkeyConstant.CUSTOM_SLIDE);
                        // The recorded path string is given to the widget before
                        // LoadCustomSlidePoints. Placement is computed afterwards, so it uses the
                        // widget's size as it stands after loading.
                        gameHotKeyForCustomSlide.GetSetPointSlideStr = TempSlodePointStr.ToString();
                        LoadCustomSlidePoints(gameHotKeyForCustomSlide, false);
                        // IsNeedReSaved is set so this new slide is marked for saving again.
                        gameHotKeyForCustomSlide.IsNeedReSaved = true;
                        int left = (int)(m_MousePoint.X - gameHotKeyForCustomSlide.Width / 2);
                        int top = (int)(m_MousePoint.Y - gameHotKeyForCustomSlide.Height / 2);
                        if (left < 0)
                        {
                            left = 0;
                        }
                        else if ((left + gameHotKeyForCustomSlide.Width) > HotKeySetPanel.Width)
                        {
                            left = (int)(HotKeySetPanel.Width - gameHotKeyForCustomSlide.Width);
                        }
                        if (top < 0)
                        {
                            top = 0;
                        }
                        else if (top + gameHotKeyForCustomSlide.Height > HotKeySetPanel.Height)
                        {
                            top = (int)(HotKeySetPanel.Height - gameHotKeyForCustomSlide.Height);
                        }
                        Rect rectPos = new Rect(left, top, gameHotKeyForCustomSlide.Width, gameHotKeyForCustomSlide.Height);
                        addWidgetOnPanel(gameHotKeyForCustomSlide, rectPos);
                        setStateChanged();
                    }

                    m_isDragMove = false;
                    Check_Len_X = 0;
                    Check_Len_Y = 0;
                }
                else
                {
                    if(m_isDragMove == true)
                    {
                        m_isDragMove = false;
                        Check_Len_X = 0;
                        Check_Len_Y = 0;
                    }

                    // delEmptySingleInputText runs with the DEFAULT type name before a new default
                    // key is taken from the pool.
                    delEmptySingleInputText(GameHotkeyConstant.ToolboxType.DEFAULT.ToString());
                    GameHotKeyForDefault gameHotKeyForDefault;
                    gameHotKeyForDefault = GameHotKeyCachePools.GetFromCachePool<GameHotKeyForDefault>(GameHotkeyConstant.DEFAULT);
                    // Same centre-and-clamp placement as the drop handler, using the release
                    // point.
                    int left = (int)(m_MousePoint.X - gameHotKeyForDefault.Width / 2);
                    int top = (int)(m_MousePoint.Y - gameHotKeyForDefault.Height / 2);
                    if (left < 0)
                    {
                        left = 0;
                    } else if((left + gameHotKeyForDefault.Width) > HotKeySetPanel.Width)
                    {
                        left = (int)(HotKeySetPanel.Width - gameHotKeyForDefault.Width);
                    }
                    if (top < 0)
                    {
                        top = 0;
                    } else if(top + gameHotKeyForDefault.Height > HotKeySetPanel.Height)
                    {
                        top = (int)(HotKeySetPanel.Height - gameHotKeyForDefault.Height);
                    }
                    Rect rectPos = new Rect(left, top, gameHotKeyForDefault.Width, gameHotKeyForDefault.Height);
                    addWidgetOnPanel(gameHotKeyForDefault, rectPos);
                    setStateChanged();
                }
                // Always clears the press state and path buffers, redraws the panel and releases
                // the capture taken on mouse down.
                m_isPress = false;
                TempSlodePointStr.Clear();
                TempLinePoints.Clear();
                e.Handled = true;
                HotKeySetPanel.InvalidateVisual();
                var uiElement = sender as UIElement;
                uiElement.ReleaseMouseCapture();
            }
        }

        private void HotKeySetPanel_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        #endregion



        /// <summary>
        /// 高级配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region
        private void AdvanceCheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each checkbox's checked state is stored in OptionalSets under the control's Name. A
            // repeated name overwrites the old value. The change is signalled even when the sender
            // is not a checkbox.
            if (sender is CheckBox)
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox != null)
                {
                    String name = checkBox.Name.ToString();
                    // 高级配置
                    if (OptionalSets.ContainsKey(name))
                    {
                        OptionalSets[name] = checkBox.IsChecked;
                    }
                    else
                    {
                        OptionalSets.Add(name, checkBox.IsChecked);
                    }
                }
            }
            //Refresh
            setStateChanged();
        }


        /// <summary>
        /// Slider values are recorded only while the slider is visible, so value changes on a
        /// hidden slider are not stored. setStateChanged still runs either way.
        /// </summary>
        private void Advance_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;
            if (slider != null && slider.IsVisible)
            {
                if (slider != null)
                {
                    String name = slider.Name.ToString();
                    // 高级配置
                    if (OptionalSets.ContainsKey(name))
                    {
                        OptionalSets[name] = e.NewValue;
                    }
                    else
                    {
                        OptionalSets.Add(name, e.NewValue);
                    }
                }
            }
            //Refresh
            setStateChanged();
        }

        private void Advance_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                if (slider != null)
                {
                    // Each wheel event moves the value one step, and only when it is inside the
                    // slider's bounds. The resulting value is then stored under the slider's Name.
                    if (e.Delta > 0)
                    {
                        if (slider.Value > slider.Minimum)
                        {
                            slider.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (slider.Value < slider.Maximum)
                        {
                            slider.Value += 1;
                        }
                    }
                    String name = slider.Name.ToString();
                    // 高级配置
                    if (OptionalSets.ContainsKey(name))
                    {
                        OptionalSets[name] = slider.Value;
                    }
                    else
                    {
                        OptionalSets.Add(name, slider.Value);
                    }
                }
            }
            //Refresh
            setStateChanged();
        }
        #endregion

        /// <summary>
        /// Toggles the drag panel. Expanding moves its X translation from 280 to 0, and collapsing
        /// moves it from 0 to 280; the button icon swaps to match.
        /// </summary>
        private void c_ExpandBtn_Click(object sender, RoutedEventArgs e)
        {
            HotKeyPanelExpand = !HotKeyPanelExpand;
            if (HotKeyPanelExpand)
            {
                c_ExpandBtn.PathData = m_HideIcon;
                _animaforTrans.From = 280;
                _animaforTrans.To = 0;
            }
            else
            {
                c_ExpandBtn.PathData = m_ShowIcon;
                _animaforTrans.From = 0;
                _animaforTrans.To = 280;
            }
            // _animaforTrans is shared with the macro panel toggle, so From and To are set just
            // before each start.
            c_HideDragPanel.BeginAnimation(TranslateTransform.XProperty, _animaforTrans);
        }

        /// <summary>
        /// Same toggle as c_ExpandBtn_Click, applied to the macro edit panel through the shared
        /// animation.
        /// </summary>
        private void c_MarcoExpandBtn_Click(object sender, RoutedEventArgs e)
        {
            MarcoPanelExpand = !MarcoPanelExpand;
            if (MarcoPanelExpand)
            {
                c_MacroExpandBtn.PathData = m_HideIcon;
                _animaforTrans.From = 280;
                _animaforTrans.To = 0;
            }
            else
            {
                c_MacroExpandBtn.PathData = m_ShowIcon;
                _animaforTrans.From = 0;
                _animaforTrans.To = 280;
            }
            c_HideOrShowEditPanel.BeginAnimation(TranslateTransform.XProperty, _animaforTrans);
        }

        /// <summary>
        /// Plain wrapper over m_isNeedDragMove, with no checks on get or set.
        /// </summary>
        public bool IsNeedDragMove
        {
            get
            {
                return m_isNeedDragMove;
            }
            set
            {
                m_isNeedDragMove = value;
            }
        }

        /// <summary>
        /// Plain wrapper over m_isLocationChange.
        /// </summary>
        public bool IsLocationChange
        {
            get
            {
                return m_isLocationChange;
            }
            set
            {
                m_isLocationChange = value;
            }
        }

    }
}
