/*
 * Removes key bindings from the hot-key layout and rebuilds that layout in the drag dialog.
 * doResetWork reloads the saved hot-key file into SavedFileObject and StorageFileHotkeys, then
 * hands over to doStartReset. doStartReset first calls doClearWork to empty the panel, return
 * cached widgets to the pool and drop the key-text map. It then refreshes settings and the changed
 * flag and recreates widgets for each toolbox type on the dispatcher. InputTextMap links a key
 * text to the list of input boxes that use it, and removeSavedInputTextByWidget and
 * removeInputText take a widget's texts out of that map. When just one box is left on a text,
 * ResetWidgetBackGroundImage repaints it in its normal colour, and SetWidgetBackGroundImageRed is
 * the matching red marking, chosen by the same Flag values.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using EvlaZo.Common;
using EvlaZo.Control.GameHotKey.Widget;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : Window
    {
        /// <summary>
        /// Takes every key text held by one placed widget out of InputTextMap. For each child input
        /// box, the text is read from the widget's own getter, chosen by the widget's concrete
        /// type. For widgets with several keys, the child's Tag also picks the getter. Every child
        /// then goes through StartRemoveInputTextAndResetBackGroundImg, so a box left alone on a
        /// shared text gets its normal colour back.
        /// </summary>
        private void removeSavedInputTextByWidget(GameHotKeyGridWidget widget)
        {
            // 获取当前widget中含有的子控件。
            List<PublicHotKeyForInputWidget> lists = GetChildObjects<PublicHotKeyForInputWidget>(widget);
            // Null or empty child lists are skipped, so a widget without input boxes leaves the
            // map untouched.
            if (lists != null && lists.Count > 0)
            {
                foreach (PublicHotKeyForInputWidget inputWidget in lists)
                {
                    // Reset for every child, so a text found for the previous box never carries
                    // over. When no branch below matches, the empty text makes removeInputText
                    // ignore the call at the end of the loop.
                    string inputText = "";
                    if (widget is GameHotKeyForDefault)
                    {
                        GameHotKeyForDefault defaultWidget = widget as GameHotKeyForDefault;
                        inputText = defaultWidget.getInputText(); ;
                    }
                    // 方向盘
                    else if (widget is GameHotKeyForDirection)
                    {
                        GameHotKeyForDirection directionWidget = widget as GameHotKeyForDirection;
                        // Each input box of a direction pad is told apart by its Tag, compared
                        // with the KEY enum names UP, DOWN, RIGHT and LEFT; the match picks which
                        // side's text is removed. A null Tag, or any other value, leaves the text
                        // empty.
                        if (inputWidget.Tag != null)
                        {
                            if (GameHotkeyConstant.KEY.UP.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = directionWidget.getTopText();
                            }
                            else if (GameHotkeyConstant.KEY.DOWN.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = directionWidget.getBottomText();
                            }
                            else if (GameHotkeyConstant.KEY.RIGHT.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = directionWidget.getRightText();
                            }
                            else if (GameHotkeyConstant.KEY.LEFT.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = directionWidget.getLeftText();
                            }
                        }
                    }
                    else if (widget is GameHotKeyForFourViewSlide)
                    {
                        GameHotKeyForFourViewSlide widgetObj = widget as GameHotKeyForFourViewSlide;
                        // Same Tag-to-side mapping as the direction pad above, using this widget's
                        // four side getters.
                        if (inputWidget.Tag != null)
                        {
                            if (GameHotkeyConstant.KEY.UP.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getTopText();
                            }
                            else if (GameHotkeyConstant.KEY.DOWN.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getBottomText();
                            }
                            else if (GameHotkeyConstant.KEY.RIGHT.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getRightText();
                            }
                            else if (GameHotkeyConstant.KEY.LEFT.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getLeftText();
                            }
                        }
                    }
                    else if (widget is GameHotKeyForViewSlide)
                    {
                        GameHotKeyForViewSlide widgetObj = widget as GameHotKeyForViewSlide;
                        // Same Tag-to-side mapping again; only the widget type and its getters
                        // differ.
                        if (inputWidget.Tag != null)
                        {
                            if (GameHotkeyConstant.KEY.UP.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getTopText();
                            }
                            else if (GameHotkeyConstant.KEY.DOWN.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getBottomText();
                            }
                            else if (GameHotkeyConstant.KEY.RIGHT.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getRightText();
                            }
                            else if (GameHotkeyConstant.KEY.LEFT.ToString().Equals(inputWidget.Tag.ToString()))
                            {
                                inputText = widgetObj.getLeftText();
                            }
                        }
                    }
                    // 准心
                    else if (widget is GameHotKeyForTarget)
                    {
                        GameHotKeyForTarget targetWidget = widget as GameHotKeyForTarget;
                        inputText = targetWidget.getInputText();
                    }
                    // 排喷/连点
                    else if (widget is GameHotKeyForContinuousClick)
                    {
                        GameHotKeyForContinuousClick continuousClickWidget = widget as GameHotKeyForContinuousClick;
                        inputText = continuousClickWidget.getInputText();
                    }
                    // 鼠标右键的移动/停止移动
                    else if (widget is GameHotKeyForRightMouseMove)
                    {
                        GameHotKeyForRightMouseMove rightMouseMoveWidget = widget as GameHotKeyForRightMouseMove;
                        // The two boxes of this widget are told apart by the literal Tags
                        // STOP_MOVE and KEEP_MOVE. Any other Tag leaves the text empty.
                        if (inputWidget.Tag != null)
                        {
                            if (inputWidget.Tag.ToString().Equals("STOP_MOVE"))
                            {
                                // The stop-move box also takes the localized right-mouse label.
                                // That entry is removed first, and if one box remains on it, that
                                // box is repainted through the right-mouse branch of
                                // ResetWidgetBackGroundImage. The stop-move key text itself is
                                // removed by the call at the end of the loop.
                                StartRemoveInputTextAndResetBackGroundImg(inputWidget, CommonHelper.GetLanguageStr("tg.game.control.mouse.right"));
                                inputText = rightMouseMoveWidget.getStopMoveInputText();
                            }
                            else if (inputWidget.Tag.ToString().Equals("KEEP_MOVE"))
                            {
                                inputText = rightMouseMoveWidget.getKeepMoveInputText();
                            }
                        }
                    }
                    // 双指缩放
                    else if (widget is GameHotKeyForPinchZoom pinchZoomWidget)
                    {
                        if (inputWidget.Tag != null)
                        {
                            // Pinch zoom keeps a separate key for each end of the zoom. The Tag
                            // selects which one belongs to this box; an unknown Tag removes
                            // nothing.
                            var tag = inputWidget.Tag.ToString();
                            if (tag.Equals("PINCH_ZOOM_MIN"))
                            {
                                inputText = pinchZoomWidget.GetZoomMinKey();
                            }
                            else if (tag.Equals("PINCH_ZOOM_MAX"))
                            {
                                inputText = pinchZoomWidget.GetZoomMaxKey();
                            }
                        }
                    }
                    // 轮盘选择
                    else if (widget is GameHotKeyForRouletteSelection rouletteSelectionWidget)
                    {
                        inputText = rouletteSelectionWidget.GetHotKey();
                    }
                    // 滑动瞄准
                    else if (widget is GameHotKeyForSlideAttack slideAttackWidget)
                    {
                        if (inputWidget.Tag != null)
                        {
                            // Five literal Tags map to the left, right, top, bottom and centre
                            // texts of the slide-attack widget.
                            var tag = inputWidget.Tag.ToString();
                            if (tag.Equals("SLIDE_ATTACK_LEFT"))
                            {
                                inputText = slideAttackWidget.GetLeftText();
                            }
                            else if (tag.Equals("SLIDE_ATTACK_RIGHT"))
                            {
                                inputText = slideAttackWidget.GetRightText();
                            }
                            else if (tag.Equals("SLIDE_ATTACK_TOP"))
                            {
                                inputText = slideAttackWidget.GetTopText();
                            }
                            else if (tag.Equals("SLIDE_ATTACK_BOTTOM"))
                            {
                                inputText = slideAttackWidget.GetBottomText();
                            }
                            else if (tag.Equals("SLIDE_ATTACK_CENTER"))
                            {
                                inputText = slideAttackWidget.GetCenterText();
                            }
                        }
                    }
                    // 开火
                    else if (widget is GameHotKeyForFire fireWidget)
                    {
                        // Fire has no text getter here. Only the localized left-mouse label is
                        // removed, and inputText stays empty, so the final call in the loop does
                        // not touch the map.
                        if (inputWidget.Tag != null)
                        {
                            StartRemoveInputTextAndResetBackGroundImg(inputWidget, CommonHelper.GetLanguageStr("tg.game.control.mouse.left"));
                        }
                    }
                    // 智能施法
                    else if (widget is GameHotKeyForSmartCasting smartCastingWidget)
                    {
                        inputText = smartCastingWidget.GetHotKey();
                    }
                    else if (widget is GameHotKeyForMacro)
                    {
                        GameHotKeyForMacro macroWidget = widget as GameHotKeyForMacro;
                        inputText = macroWidget.getInputText();
                    }
                    else if (widget is GameHotKeyForCancelSmartCasting)
                    {
                        GameHotKeyForCancelSmartCasting cancelWidget = widget as GameHotKeyForCancelSmartCasting;
                        inputText = cancelWidget.getInputText();
                    }
                    else if (widget is GameHotKeyForViewingAngle)
                    {
                        GameHotKeyForViewingAngle viewingAngleWidget = widget as GameHotKeyForViewingAngle;
                        inputText = viewingAngleWidget.getInputText();
                    }
                    else if (widget is GameHotKeyForMouseIncremental)
                    {
                        GameHotKeyForMouseIncremental mouseIncrementalWidget = widget as GameHotKeyForMouseIncremental;
                        inputText = mouseIncrementalWidget.getInputText();
                    }
                    else if (widget is GameHotKeyForCustomSlideLine)
                    {
                        GameHotKeyForCustomSlideLine widgetObj = widget as GameHotKeyForCustomSlideLine;
                        inputText = widgetObj.getInputText();
                        // Only the custom slide line branch asks HotKeySetPanel to redraw, and it
                        // does so before its text is removed below.
                        HotKeySetPanel.InvalidateVisual();
                    }
                    // Every branch ends here with the text it found for this box, even when an
                    // earlier branch already removed a second text for it.
                    StartRemoveInputTextAndResetBackGroundImg(inputWidget, inputText);
                }
            }
        }

        /// <summary>
        /// Removes one box from a key text and then checks what is left on that text. Example: text
        /// shared by boxes A and B; removing A leaves [B], so the count is 1 and B is repainted
        /// with the normal colour for its Flag. If only A was on the text, removeInputText dropped
        /// the whole key and nothing is repainted.
        /// </summary>
        private void StartRemoveInputTextAndResetBackGroundImg(PublicHotKeyForInputWidget inputWidget, string text)
        {
            removeInputText(text, inputWidget);
            // Hashtable returns null for a missing key, so after the whole entry was removed this
            // lookup yields null and the reset is skipped.
            List<PublicHotKeyForInputWidget> list = InputTextMap[text] as List<PublicHotKeyForInputWidget>;
            if (list != null && list.Count == 1)
            {
                // A null mode matches no style case, so only the border or fill colour of the
                // remaining box changes; its figures stay as they are.
                ResetWidgetBackGroundImage(list[0], null, text);
            }
        }

        /// <summary>
        /// Restores the normal look of an input box. If mode equals one of the four style names,
        /// both path figure sets are copied from the matching template widget; null or any other
        /// mode leaves the figures untouched. The colour is then chosen from Flag, which is
        /// compared with upper-cased ToolboxType names and with three literal names. KeyCode is
        /// read only in the right-mouse branch.
        /// </summary>
        public void ResetWidgetBackGroundImage(PublicHotKeyForInputWidget inputWidget, string mode, string KeyCode)
        {
            switch (mode)
            {
                case "GAME_HOT_KEY_ONE_KEY_DEFUALT_STYLE":
                    // Both image style paths of the box take the Figures of the same template, so
                    // the box draws the shape of that template.
                    inputWidget._imageStyle_1.Figures = GAME_HOT_KEY_ONE_KEY_DEFUALT._imageStyle_1.Figures;
                    inputWidget._imageStyle_2.Figures = GAME_HOT_KEY_ONE_KEY_DEFUALT._imageStyle_2.Figures;
                    break;
                case "GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE_STYLE":
                    inputWidget._imageStyle_1.Figures = GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE._imageStyle_1.Figures;
                    inputWidget._imageStyle_2.Figures = GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE._imageStyle_2.Figures;
                    break;
                case "GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT_STYLE":
                    inputWidget._imageStyle_1.Figures = GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT._imageStyle_1.Figures;
                    inputWidget._imageStyle_2.Figures = GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT._imageStyle_2.Figures;
                    break;
                case "GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT_STYLE":
                    inputWidget._imageStyle_1.Figures = GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT._imageStyle_1.Figures;
                    inputWidget._imageStyle_2.Figures = GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT._imageStyle_2.Figures;
                    break;
            }
            // DEFAULT, MACRO, CONTINUOUS_CLICK, AIM and DIRECTION share the blue border.
            // CUSTOM_SLIDE and CANCEL_SMART_CASTING each get a colour of their own below.
            if (GameHotkeyConstant.ToolboxType.DEFAULT.ToString().ToUpper().Equals(inputWidget.Flag) || GameHotkeyConstant.ToolboxType.MACRO.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString().ToUpper().Equals(inputWidget.Flag) || GameHotkeyConstant.ToolboxType.AIM.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.DIRECTION.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE);
            }
            else if (GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_GREEN);
            }
            else if (GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_WHITE_BLUE);
            }
            else if (GameHotkeyConstant.ToolboxType.FIRE.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                // The parent must pass both tests, being a Grid and a GameHotKeyForFire. If either
                // fails, nothing is recoloured and a fire box keeps whatever fill it had, red
                // included.
                if (inputWidget.Parent is Grid)
                {
                    GameHotKeyForFire parent = inputWidget.Parent as GameHotKeyForFire;
                    if (parent != null)
                    {
                        parent._firePath.Fill = GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE;
                    }
                }
            }
            else if ("SLIDE_ATTACK".Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.SLIDE_ATTACK_SELECT_COLOR);
            }
            else if ("PINCH_ZOOM".Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.GAME_HOT_HEY_PINCH_ZOOM_COLOR);
            }
            else if ("ROULETTE_SELECTION".Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.GAME_HOT_HEY_ROULETTE_SELECTION_COLOR);
            }
            else if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                // 右键 记录停止移动之后的点击键码
                if (CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(KeyCode))
                {
                    // 要变色，要找到当前的 inputWidget 的父级节点 是否含有鼠标右键移动 类型。
                    if (inputWidget.Parent is Canvas)
                    {
                        Canvas parent = inputWidget.Parent as Canvas;
                        // Walks up from the input box: first to its logical parent Canvas, then to
                        // that Canvas's logical parent, then to the visual parent of that. Only
                        // when this ancestor is a GameHotKeyForRightMouseMove is its ellipse set
                        // back to white. If the chain differs, nothing changes.
                        if (System.Windows.Media.VisualTreeHelper.GetParent(parent.Parent) is GameHotKeyForRightMouseMove)
                        {
                            GameHotKeyForRightMouseMove grandsonParent = System.Windows.Media.VisualTreeHelper.GetParent(parent.Parent) as GameHotKeyForRightMouseMove;
                            grandsonParent.ChangeImageEllipseColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_WHITE);
                        }
                    }
                }
                else
                {
                    // Any other key text on this widget gets a white border, not the blue used by
                    // most flags.
                    inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_WHITE);
                }
            }
            else
            {
                // Flags not named above fall back to the blue border.
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE);
            }
        }

        /// <summary>
        /// Marks an input box red, using the same Flag tests as ResetWidgetBackGroundImage but
        /// without any figure changes. SLIDE_ATTACK, PINCH_ZOOM and ROULETTE_SELECTION are not
        /// tested separately and fall to the final else, so they also get a red border. Only the
        /// fire path and the right-mouse ellipse path can leave the look unchanged, when the parent
        /// chain does not match.
        /// </summary>
        public void SetWidgetBackGroundImageRed(PublicHotKeyForInputWidget inputWidget, string KeyCode)
        {
            if (GameHotkeyConstant.ToolboxType.DEFAULT.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.MACRO.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.AIM.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.DIRECTION.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString().ToUpper().Equals(inputWidget.Flag)
                || GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_RED);
            }
            else if (GameHotkeyConstant.ToolboxType.FIRE.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                // 将开火修改为红色
                if (inputWidget.Parent is Grid)
                {
                    // As in the reset method, the fill turns red only when the direct parent is a
                    // GameHotKeyForFire.
                    GameHotKeyForFire parent = inputWidget.Parent as GameHotKeyForFire;
                    if (parent != null)
                    {
                        parent._firePath.Fill = GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_RED;
                    }
                }
            }
            else if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                // 右键 记录停止移动之后的点击键码
                if (CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(KeyCode))
                {
                    // 要变色，要找到当前的 inputWidget 的父级节点 是否含有鼠标右键移动 类型。
                    if (inputWidget.Parent is Canvas)
                    {
                        Canvas parent = inputWidget.Parent as Canvas;
                        // Same three-step walk to the ancestor as in ResetWidgetBackGroundImage;
                        // here the ellipse is turned red instead of white.
                        if (System.Windows.Media.VisualTreeHelper.GetParent(parent.Parent) is GameHotKeyForRightMouseMove)
                        {
                            GameHotKeyForRightMouseMove grandsonParent = System.Windows.Media.VisualTreeHelper.GetParent(parent.Parent) as GameHotKeyForRightMouseMove;
                            grandsonParent.ChangeImageEllipseColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_RED);
                        }
                    }
                }
                else
                {
                    inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_RED);
                }
            }
            else
            {
                inputWidget.ChangeImageBorderColor(GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_RED);
            }
        }

        /// <summary>
        /// Maps each key text to the List of PublicHotKeyForInputWidget that use it. The table is
        /// created on first read, and if null is assigned, the next read starts a new empty table
        /// rather than returning null.
        /// </summary>
        public Hashtable InputTextMap
        {
            get
            {
                if (inputTextMap == null)
                {
                    inputTextMap = new Hashtable();
                }
                return inputTextMap;
            }
            set
            {
                inputTextMap = value;
            }
        }

        /// <summary>
        /// Detaches one input box from a key text; a null or empty text is ignored. When the list
        /// has exactly one entry, the whole key is removed, even if that entry is a different box.
        /// With two or more entries, only the given box is taken out, if present, so the list can
        /// shrink to one while the key stays.
        /// </summary>
        public void removeInputText(string text, PublicHotKeyForInputWidget inputWidget)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (InputTextMap.ContainsKey(text))
                {
                    List<PublicHotKeyForInputWidget> list = InputTextMap[text] as List<PublicHotKeyForInputWidget>;
                    if (list != null && list.Count == 1)
                    {
                        InputTextMap.Remove(text);
                    }
                    else
                    {
                        if (inputWidget != null && list.Contains(inputWidget))
                        {
                            list.Remove(inputWidget);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the dialog from the saved hot-key file as it is now, not from the hot keys
        /// already in memory.
        /// </summary>
        public void doResetWork(bool isResetToSystemSetting, bool isNeedToSave, bool isNeedOpenOperationPanel)
        {
            Log.SystemInfo(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "doResetWork - isResetToSystemSetting={" + isResetToSystemSetting + "}, isNeedToSave={" + isNeedToSave + "}, isNeedOpenOperationPanel={" + isNeedOpenOperationPanel + "}. ");

            // The old GameHotkeyValue is disposed before a new one is created for SavedFileName.
            // StorageFileHotkeys is then refilled from the new object.
            this.SavedFileObject?.Dispose();
            this.SavedFileObject = new GameHotkeyValue(getMainForm(), this.SavedFileName, false);
            this.StorageFileHotkeys = this.SavedFileObject.getAllHotkeys();

            // doStartReset reads StorageFileHotkeys, so it has to run after the reload above.
            doStartReset(isNeedToSave, isNeedOpenOperationPanel);
        }

        /// <summary>
        /// Clears the dialog and recreates its widgets from the StorageFileHotkeys already loaded,
        /// without rereading the file. isNeedToSave decides whether the layout counts as changed
        /// after the reset.
        /// </summary>
        public void doStartReset(bool isNeedToSave, bool isNeedOpenOperationPanel)
        {
            Log.SystemInfo(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name ,"", "doStartReset - isNeedToSave={" + isNeedToSave + "}, isNeedOpenOperationPanel={" + isNeedOpenOperationPanel + "}. ");

            // 移除所有的滚轮和方向键提示操作
            doClearWork();
            // Runs after doClearWork and before CurrentAppObject is tested further down in this
            // method.
            checkAppObject();
            // Options gathered for the previous layout are dropped, so none of them carry into the
            // rebuilt one.
            if (OptionalSets != null) { OptionalSets.Clear(); }
            
            // 读取已储存文件
            readStoredFileSize();

            // 刷新高级设置选项 isChecked 状态
            RefreshAdvanceSettingIsChecked();
            // 清空适配输入框
            KeysAdaptTextboxClear();
            // 按键数量有变化时，需要保存数据
            if (isNeedToSave)
            {
                // Marks the layout changed when isNeedToSave is true and unchanged otherwise. This
                // overrides the unchanged state that doClearWork may have set.
                setStateChanged();
            }
            else
            {
                setStateNoChanged();
            }
            if (HotKeySetPanel != null)
            {
                if (isNeedOpenOperationPanel)
                {
                }
            }
            // The hot-key list is emptied here as well, so it starts blank before the widgets are
            // rebuilt.
            this._hotKeyList.Items.Clear();
            Log.SystemInfo(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "GameHotkeySetPanel ---> hotkeys = [" + StorageFileHotkeys?.ToString() + "]");
            // If there are no stored hot keys or no CurrentAppObject, the method ends here,
            // leaving the panel and the list empty.
            if (StorageFileHotkeys.Count > 0) //如果operateObject里有值
            {
                // 有code数据,加载键位
                if (CurrentAppObject != null)
                {
                    // Dispatcher.Invoke runs the rebuild synchronously on the dialog's thread, so
                    // the widgets exist when doStartReset returns. Each toolbox type is rebuilt in
                    // the fixed order below, followed by the four widget kinds that have loaders
                    // of their own.
                    Dispatcher.Invoke(() =>
                    {
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.DEFAULT.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.DIRECTION.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.SLIDE.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.AIM.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.FIRE.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.MACRO.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString());
                        resetWidgetWithInput(GameHotkeyConstant.ToolboxType.VIRAIM.ToString());

                        LoadSlideAttackHotKeyUI();
                        LoadPinchZoomHotKeyUI();
                        LoadRouletteSelectionHotKeyUI();
                        LoadSmartCastingHotKeyUI();
                    });
                }
            }
        }

        /// <summary>
        /// Dictionary of optional settings, created on first read. Assigning null makes the next
        /// read return a new empty dictionary.
        /// </summary>
        public Dictionary<string, object> OptionalSets
        {
            get
            {
                if (optionalSets == null)
                {
                    optionalSets = new Dictionary<string, object>();
                }
                return optionalSets;
            }
            set
            {
                optionalSets = value;
            }
        }

        /// <summary>
        /// Removes every widget from HotKeySetPanel. The widgets are not returned to the cache pool
        /// here; doClearWork does that from StorageImgs.
        /// </summary>
        public void ClearAllHotKey()
        {
            if (HotKeySetPanel.Children != null && HotKeySetPanel.Children.Count > 0)
            {
                this.HotKeySetPanel.Children.Clear();
            }
        }

        /// <summary>
        /// Empties the dialog before a reload. It clears the panel children, the direction range
        /// markers, the cached widget lists, the key-text map and the screenshot info. Cached
        /// widgets go back to GameHotKeyCachePools before StorageImgs is cleared; clearing first
        /// would lose the references to them.
        /// </summary>
        public void doClearWork()
        {
            // 如果已经加载成功了，说明是切换到其他应用程序之后的操作。
            // 删除 hotKeySetPanel 容器中的所有控件
            this.ClearAllHotKey();

            // 特殊处理
            SetDirectionPressRangeVis(false);
            // Both direction range markers are hidden, because they are not among the panel
            // children removed above.
            SetDirectionMoveRangeVis(false);

            // 重绘面板
            this.HotKeySetPanel.InvalidateVisual();

            // 除了 GameHotkeyValue 的数据要格式化，其他的变量 加载之后即可销毁
            if (SavedFileObject == null)
            {
                // The state is set to unchanged here only when SavedFileObject is null.
                // doStartReset sets the state again afterwards in either case.
                setStateNoChanged();
            }

            // 回收资源池模块
            if (StorageImgs.Count > 0)
            {
                // 循环获取所有模块就行回收。
                foreach (KeyValuePair<string, List<GameHotKeyGridWidget>> pair in StorageImgs)
                {
                    if (pair.Value.Count > 0)
                    {
                        foreach (GameHotKeyGridWidget widget in pair.Value)
                        {
                            // Each widget is returned under the key of the StorageImgs list that
                            // held it.
                            this.GameHotKeyCachePools.ReturnToCachePool(pair.Key, widget);
                        }
                    }
                }
            }
            // 清空资源池
            this.StorageImgs.Clear();
            // 清空输入框
            this.InputTextMap.Clear();
            // The screenshot info is released, disposed and then set to null, so a later call
            // skips this block.
            if(ScreenShotInfo != null)
            {
                ScreenShotInfo.Release();
                ScreenShotInfo.Dispose();
                ScreenShotInfo = null;
            }
        }

        /// <summary>
        /// Rewrites a numeric key code string in place through ref. Only the first matching branch
        /// applies, so one call changes a code at most once. For example, "47" becomes "191" and is
        /// not also turned into "111", while an incoming "191" becomes "111". Calling it twice on
        /// "47" would give "111", so each code should pass through it only once. Any other value is
        /// left unchanged.
        /// </summary>
        private void CompatibleJavaCode(ref string text)
        {
            if (text.Equals("10"))//10 ENTER 回车
            {
                text = "13";
            }
            else if (text.Equals("155"))//155 INSERT 插入
            {
                text = "45";
            }
            else if (text.Equals("47"))//47 / SLASH 正斜线
            {
                //191 / SLASH 正斜线
                text = "191";
            }
            else if (text.Equals("191"))
            {
                text = "111";
            }
            else if (text.Equals("59"))//59  ; SEMICOLON 分号
            {
                text = "186";
            }
        }
    }
}
