/*
 * Draws the saved key bindings of the current app as small labels over the dialog's showGrid, or
 * hands them to a connected device instead. doResetWork drives everything: it returns the grid's
 * widgets to a cache pool, reloads the hotkey dictionary through checkAppObject and
 * readStoredFilePanelSize, and checks that the saved and current screens share an orientation. If
 * they do, it either forwards a converted payload through ConnectControlManager or walks each
 * toolbox type and the four JSON-encoded entries, building widgets from the pool. Positions
 * recorded against a saved panel or resolution are rescaled to the dialog's present size by
 * doAdaptiveSize, which also leaves its last ratio in widgetScale for SetLocation to read.
 * ChangeWidgetLocation marshals its work onto the dialog's Dispatcher, while the other methods
 * touch the grid directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Newtonsoft.Json;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Controller;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Show;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Widget;
using Log = EvlaZo.Common.Log;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// 游戏按键显示逻辑
    /// </summary>
    public class GameHotKeyShowHandler
    {
        /// <summary>
        /// Set by readStoredFilePanelSize from the RESOLUTION entry or the current mobile size;
        /// ChangeWidgetLocation uses it as the saved width when rescaling points.
        /// </summary>
        public int StorageFileMobileWidth { get; set; }// 按键模式录制的分辨率宽度
        public int StorageFileMobileHeight { get; set; }// 按键模式录制的分辨率高度
        /// <summary>
        /// The window whose showGrid hosts every widget; doResetWork and most other methods
        /// dereference it without a null check, so the handler expects a non-null dialog.
        /// </summary>
        public ControlAndKeyShowWindow dialog { get; private set; } = null;
        private CurrentAppObject currentAppObject;// 当前应用程序对象
        /// <summary>
        /// Source width for doAdaptiveSize when mapping x values; while it is 0, x values pass
        /// through unscaled.
        /// </summary>
        public int storageFilePanelW { get; private set; } = 0; // 按键模式录制的按键显示层的宽度
        public int storageFilePanelH { get; private set; } = 0; // 按键模式录制的按键显示层的高度
        /// <summary>
        /// Alpha as a percentage, which switchOpacity divides by 100; read from settings at
        /// construction and by doResetWork(true), or set directly by updateAllComponents.
        /// </summary>
        private int gameKeyAlpha = GameHotkeyConstant.GAME_ALPHA_DEFAULT;
        /// <summary>
        /// Holder of the loaded hotkey file; checkAppObject disposes it and replaces it on each
        /// reset while an app is set.
        /// </summary>
        private GameHotkeyValue savedFileObject;
        /// <summary>
        /// Maps toolbox type names and special keys such as HOTKEY_PANEL_SIZE, RESOLUTION and the
        /// JSON-backed entries to their stored values; checkAppObject replaces it wholesale and
        /// clears it when there is no current app.
        /// </summary>
        private ConcurrentDictionary<string, object> storageFileHotkeys = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Last ratio computed by doAdaptiveSize; SetLocation reads it to shift widgets, so its
        /// value depends on which scaling call ran most recently.
        /// </summary>
        private double widgetScale = 1.0; // 按键层控件缩放比例
        /// <summary>
        /// Reuses widget controls: doClearWork hands them back, and every widget creation path
        /// takes them out again by a type key such as DEFAULT or MOUSE_LEFT.
        /// </summary>
        public GameHotKeyShowCachePoolManager _hotKeyShowCachePool;
        /// <summary>
        /// Creates a fresh pool and picks the starting alpha: 0 when the setting read by
        /// gettgShowDeviceMouse is on, which makes every widget fully transparent, otherwise the
        /// alpha stored in settings.
        /// </summary>
        public GameHotKeyShowHandler(ControlAndKeyShowWindow dialog)
        {
            this.dialog = dialog;
            _hotKeyShowCachePool = new GameHotKeyShowCachePoolManager();
            if (GlobalSettingValue.getInstance().gettgShowDeviceMouse())
            {
                gameKeyAlpha = 0;
            }
            else
            {
                gameKeyAlpha = getAlpha();
            }
        }

        /// <summary>
        /// Returns the stored alpha setting, falling back to GAME_ALPHA_DEFAULT when the key is
        /// absent or its value is empty; a present value goes to ParseInt with the same default as
        /// its fallback argument. Unlike the constructor, it ignores the device-mouse setting.
        /// </summary>
        private int getAlpha()
        {
            if (GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA))
            {
                String alpha = GlobalSettingValue.getInstance().getSettingValue(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA);
                if (!StringHelper.IsNullOrEmpty(alpha))
                {
                    return StringHelper.ParseInt(alpha, GameHotkeyConstant.GAME_ALPHA_DEFAULT);
                }
            }
            return GameHotkeyConstant.GAME_ALPHA_DEFAULT;
        }
        
        /// <summary>
        /// Applies a new alpha and rebuilds the grid; doResetWork is called with false so the
        /// passed value is not overwritten by the stored setting.
        /// </summary>
        public void updateAllComponents(int alpha)
        {
            gameKeyAlpha = alpha;
            doResetWork(false);
        }

        /// <summary>
        /// Reloads the hotkey data for the current app: disposes the previous holder, opens a new
        /// one for the result of checkWhetherOfficialOrPrivateBeingUsed on the package name, takes
        /// its dictionary and then reads the panel size and resolution from it. Everything that
        /// reads storageFileHotkeys during a rebuild depends on this having run first.
        /// </summary>
        private void checkAppObject()
        {
            if (getCurrentAppObject() != null)
            {
                savedFileObject?.Dispose();
                savedFileObject = new GameHotkeyValue(dialog.getMainForm(), dialog.getMainForm().getGameControlMode()
                    .checkWhetherOfficialOrPrivateBeingUsed(getCurrentAppObject().getPackName()), false);
                storageFileHotkeys = savedFileObject.getAllHotkeys();
                readStoredFilePanelSize();
               
                
            }
            else
            {
                // With no app the dictionary is emptied so later lookups find nothing; the panel
                // size and resolution from the last load stay as they were.
                if (storageFileHotkeys!=null && storageFileHotkeys.Count>0)
                {
                    storageFileHotkeys.Clear();
                }
            }
            
        }

        /// <summary>
        /// True when the main window's view model asks for hotkeys to be shown on the device rather
        /// than in this dialog; false whenever the dialog, the main form or a
        /// DevicesMainWindowViewModel data context is missing. doResetWork calls it afresh each
        /// time instead of caching the answer.
        /// </summary>
        private bool GetShowPlaceState()
        {
            if ((dialog!=null) && (dialog.getMainForm()!=null))
            {
                var viewModel = (dialog.getMainForm() as FrameworkElement).DataContext as EvlaZo.ViewModel.DevicesMainWindowViewModel;
                if (viewModel!=null)
                {
                    return viewModel.GetChangeHotKeyShowPlace();
                }
               
            }
            return false;
            
        }
        
        /// <summary>
        /// Full rebuild of the overlay. The order matters: the grid is emptied into the pool before
        /// checkAppObject swaps the data, and the data must be loaded before the orientation test
        /// and the widget builders read it.
        /// </summary>
        public void doResetWork(bool isReadAlpha)
        {
            // Only on request does the alpha come back from settings; the new value is logged
            // against the device serial.
            if(isReadAlpha)
            {
                gameKeyAlpha = getAlpha();
                EvlaZo.Common.Log.UserInfo(dialog.getMainForm()?.DevViewModel?.DevModel?.DevSerial, GetType()?.Name, "",
                    "doResetWork and set gameKeyAlpha = { "+ gameKeyAlpha + " }.");
            }

            // When device-side display is on, PermissionsState(1) is raised on the main form
            // before anything else is rebuilt.
            if (GetShowPlaceState())
            {
                dialog.getMainForm().PermissionsState(1);
            }
            // Clearing first returns every existing widget to the pool, so the builders below can
            // take the same instances back out.
            doClearWork();
            checkAppObject();
            // Null-conditional reads give null when there is no game control mode, and any
            // comparison with a null int? is false, so in that case the overlay is skipped.
            int? MobileWidth = dialog.getMainForm().getGameControlMode()?.MobileWidth;
            int? MobileHeight = dialog.getMainForm().getGameControlMode()?.MobileHeight;
            // These locals shadow the properties of the same name; the saved resolution here comes
            // from getGameControlMode, not from the values readStoredFilePanelSize stores in the
            // properties.
            int? StorageFileMobileWidth = dialog.getMainForm().getGameControlMode()?.getStorageFileResolutionW();
            // The test passes when saved and current sizes are both portrait with hotkeys present,
            // or both landscape; the hotkey-count check is grouped only with the portrait half.
            // Example: saved 1080x2400 with current 720x1600 passes, while saved portrait with
            // current landscape falls to the else branch.
            int? StorageFileMobileHeight = dialog.getMainForm().getGameControlMode()?.getStorageFileResolutionH();
            // 更新widget位置
            if (((!StringHelper.IsNullOrEmpty(storageFileHotkeys) && storageFileHotkeys.Count > 0)
                && ((StorageFileMobileWidth < StorageFileMobileHeight) && (StorageFileMobileWidth.HasValue && StorageFileMobileHeight.HasValue))
                && ((MobileWidth < MobileHeight) && (MobileWidth.HasValue && MobileHeight.HasValue)))
                || (((StorageFileMobileWidth > StorageFileMobileHeight) && (StorageFileMobileWidth.HasValue && StorageFileMobileHeight.HasValue))
                && ((MobileWidth > MobileHeight) && (MobileWidth.HasValue && MobileHeight.HasValue))))
            {
               
                // The connection manager is told which side shows the hotkeys before either branch
                // below runs.
                if (dialog.getMainForm().ConnectControlManager != null)
                {
                    dialog.getMainForm().ConnectControlManager.ChangeMobileHotKeyDisplay(GetShowPlaceState());
                }
                if (GetShowPlaceState() && dialog.getMainForm().ConnectControlManager != null)
                {
                    // Device-side display: the dictionary is converted and sent with the alpha
                    // freshly read by getAlpha rather than gameKeyAlpha, and no local widgets are
                    // built.
                    var hotKeyContent = MobileShowHotKeySingleton.Instance.MobileHotKeyCoverter(storageFileHotkeys, this);
                    dialog.getMainForm().ConnectControlManager.SendMobileHotKeyContent(hotKeyContent, getAlpha());
                }
                else
                {
                    // Local display: each toolbox type is drawn in a fixed order, and later
                    // children of the grid are drawn above earlier ones where they overlap.
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.DEFAULT);
                    // 轮盘
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.DIRECTION);
                    // 宏
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.MACRO);
                    // 鼠标连点
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK);
                    // 取消侧身瞄
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING);
                    // 自定义滑块
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE);
                    // 准星辅助
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.AIM);
                    // 开火键
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.FIRE);
                    // 第一视角移动
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.VIEWING_ANGLE);
                    // 鼠标增量
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL);
                    // 鼠标右键点击移动
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE);
                    // 滑动
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.SLIDE);
                    // 方向盘
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL);
                    //虚拟准星
                    resetWidgetWithInput(GameHotkeyConstant.ToolboxType.VIRAIM);

                    // These four loaders read Base64 compressed JSON entries instead of the
                    // semicolon-separated format used above.
                    LoadSlideAttackHotKeyUI();

                    LoadPinchZoomHotKeyUI();

                    LoadRouletteSelectionHotKeyUI();

                    LoadSmartCastingHotKeyUI();


                }

            }
            else
            {
                // Orientation mismatch or missing sizes: device-side display is switched off and
                // the grid stays empty after the earlier clear.
                if (dialog.getMainForm().ConnectControlManager != null)
                {
                    dialog.getMainForm().ConnectControlManager.ChangeMobileHotKeyDisplay(false);
                }
            }
        }

        /// <summary>
        /// Builds widgets for one toolbox type from its stored string. The value holds entries
        /// separated by ';', each a comma-separated record whose field layout depends on the type;
        /// records that are too short are skipped silently. Positions are mapped from the saved
        /// panel size to the dialog's current size.
        /// </summary>
        private void resetWidgetWithInput(GameHotkeyConstant.ToolboxType toolKey)
        {
            if (storageFileHotkeys.ContainsKey(toolKey.ToString()))
            {
                object o = storageFileHotkeys[toolKey.ToString()];
                if (!StringHelper.IsNullOrEmpty(o))
                {
                    // Split always returns at least one element, so a value without ';' is treated
                    // as a single record.
                    string[] array = o.ToString().Split(';');
                    if ((array != null) && (array.Length > 0))
                    {
                        // The dialog's present size replaces the saved panel size as the target;
                        // the saved size remains the source in doAdaptiveSize.
                        int w1 = storageFilePanelW;
                        int h1 = storageFilePanelH;
                        if (dialog != null)
                        {
                            w1 = (int)dialog.Width;
                            h1 = (int)dialog.Height;
                        }

                        // Single-point types share one layout: [0] key code, [4] and [5] x and y,
                        // [6] and [7] width and height of the recorded area.
                        if ((GameHotkeyConstant.ToolboxType.DEFAULT.Equals(toolKey)) || (GameHotkeyConstant.ToolboxType.MACRO.Equals(toolKey))||GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.Equals(toolKey) || GameHotkeyConstant.ToolboxType.SMART_CASTING.Equals(toolKey) || GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.Equals(toolKey) || GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.Equals(toolKey))
                        {
                            // The tag lets GetWidgetByKeyName find macro widgets later; every
                            // other type in this group is tagged default.
                            String showingType = "SHOWING_HOTKEY_TYPE_DEFUALT";
                            if (GameHotkeyConstant.ToolboxType.MACRO.Equals(toolKey))
                            {
                                showingType = "SHOWING_HOTKEY_TYPE_MACRO";
                            }

                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                // Length above 7 guarantees that every index up to 7 exists.
                                if ((strArray1 != null) && (strArray1.Length > 7))
                                {
                                    string code = strArray1[0];
                                    if (!StringHelper.IsNullOrEmpty(code))
                                    {
                                        int x = StringHelper.ConvertToInt(strArray1[4]);
                                        int y = StringHelper.ConvertToInt(strArray1[5]);
                                        // doAdaptiveSize also updates widgetScale, and the y call
                                        // runs last, so SetLocation below uses the height ratio.
                                        // Example: a saved panel 800 wide shown at 400 maps x 300
                                        // to 150.
                                        int newX = doAdaptiveSize(storageFilePanelW, w1, x);
                                        int newY = doAdaptiveSize(storageFilePanelH, h1, y);
                                        // Width and height are not rescaled here; SetLocation
                                        // instead offsets the widget by widgetScale.
                                        int w = StringHelper.ConvertToInt(strArray1[6]);
                                        int h = StringHelper.ConvertToInt(strArray1[7]);
                                        double opacity = switchOpacity(gameKeyAlpha);
                                        // Combined keys go to the branch below; a single code is
                                        // mapped to its own label or mouse icon.
                                        if (!code.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                                        {
                                            // Codes are remapped only when the recorded area is
                                            // not 55 by 55. The chain is else-if, so 47 becomes
                                            // 191 and is not then turned into 111.
                                            if ((w != 55) || (h != 55))
                                            {
                                                if (code.Equals("10"))
                                                {
                                                    code = "13";
                                                }else if (code.Equals("155"))
                                                {
                                                    code = "45";
                                                }else if (code.Equals("47"))
                                                {
                                                    code = "191";
                                                }else if (code.Equals("191"))
                                                {
                                                    code = "111";
                                                }
                                            }

                                            // Mouse button codes get icon widgets from their own
                                            // pool keys; any other code becomes a text label.
                                            int codeNum = StringHelper.ConvertToInt(code);
                                            if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == codeNum)
                                            {
                                                GameHotKeyShowForMiddleMouse mouseMinddleShow = _hotKeyShowCachePool
                                                    .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                                                mouseMinddleShow.ShowingHotKeyType = showingType;
                                                mouseMinddleShow.Opacity = opacity;
                                                // Mouse icons get a fixed width of 28, while text
                                                // labels are sized by MeasureTextWidth.
                                                mouseMinddleShow.Width = 28;
                                                mouseMinddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                                                mouseMinddleShow.VerticalAlignment = VerticalAlignment.Top;
                                                SetLocation(newX, newY, w, h, mouseMinddleShow);
                                                addWidgetOnPanel(mouseMinddleShow);
                                            }
                                            else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT == codeNum)
                                            {
                                                GameHotKeyShowForRightMouse mouseRightShow = _hotKeyShowCachePool
                                                    .GetFromCachePool<GameHotKeyShowForRightMouse>("MOUSE_RIGHT");
                                                mouseRightShow.ShowingHotKeyType = showingType;
                                                mouseRightShow.Opacity = opacity;
                                                mouseRightShow.Width = 28;
                                                mouseRightShow.HorizontalAlignment = HorizontalAlignment.Left;
                                                mouseRightShow.VerticalAlignment = VerticalAlignment.Top;
                                                SetLocation(newX, newY, w, h, mouseRightShow);
                                                addWidgetOnPanel(mouseRightShow);
                                            }
                                            else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == codeNum)
                                            {
                                                GameHotKeyShowForLeftMouse mouseLeftShow = _hotKeyShowCachePool
                                                    .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                                                mouseLeftShow.ShowingHotKeyType = showingType;
                                                mouseLeftShow.Opacity = opacity;
                                                mouseLeftShow.Width = 28;
                                                mouseLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                                                mouseLeftShow.VerticalAlignment = VerticalAlignment.Top;
                                                SetLocation(newX, newY, w, h, mouseLeftShow);
                                                addWidgetOnPanel(mouseLeftShow);
                                            }
                                            else
                                            {
                                                // KeyCodeMap turns the numeric code into label text,
                                                // and the width is measured from that text before
                                                // placement because SetLocation centers using the
                                                // widget's Width.
                                                code = KeyCodeMap.getKey(codeNum);
                                                GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                                                    .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                                showForDefault.ShowingHotKeyType = showingType;
                                                showForDefault._textShow.Text = code;
                                                showForDefault.Opacity = opacity;
                                                double textWidth = MeasureTextWidth(showForDefault, code,
                                                    showForDefault._textShow.FontSize,
                                                    showForDefault._textShow.FontFamily.ToString());
                                                showForDefault.Width = textWidth;
                                                showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                                showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                                SetLocation(newX, newY, w, h,
                                                    showForDefault);
                                                addWidgetOnPanel(showForDefault);
                                            }
                                        }
                                        else
                                        {
                                            // A combination is split on '+' and needs exactly two
                                            // non-empty parts; each part is trimmed, mapped
                                            // through KeyCodeMap and shown as 'A + B'. Three-part
                                            // combinations and empty halves draw nothing.
                                            string[] strArr2 = code.Split('+');
                                            if (strArr2.Length == 2)
                                            {
                                                if (!StringHelper.IsNullOrEmpty(strArr2[0]) &&
                                                    !StringHelper.IsNullOrEmpty(strArr2[1]))
                                                {
                                                    string key1 = strArr2[0].Trim();
                                                    string key2 = strArr2[1].Trim();
                                                    string firstKey = KeyCodeMap
                                                        .getKey(StringHelper.ConvertToInt(key1));
                                                    string secondKey = KeyCodeMap
                                                        .getKey(StringHelper.ConvertToInt(key2));
                                                    code = firstKey + " + " + secondKey;
                                                    GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                                                        .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                                    showForDefault.ShowingHotKeyType = showingType;
                                                    showForDefault._textShow.Text = code;
                                                    showForDefault.Opacity = opacity;
                                                    double textWidth = MeasureTextWidth(showForDefault, code,
                                                        showForDefault._textShow.FontSize,
                                                        showForDefault._textShow.FontFamily.ToString());
                                                    showForDefault.Width = textWidth;
                                                    showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                                    showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                                    SetLocation(newX, newY, w, h,
                                                        showForDefault);
                                                    addWidgetOnPanel(showForDefault);
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        else if ((GameHotkeyConstant.ToolboxType.DIRECTION.Equals(toolKey) || GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.Equals(toolKey) || GameHotkeyConstant.ToolboxType.SLIDE.Equals(toolKey)))
                        {
                            // 轮盘，遥感第一视角移动
                            int newX1 = 0, newY1 = 0, newX2 = 0, newY2 = 0;
                            // Direction-style types read [0] key code, [1] a direction name and
                            // [4] to [7] as two points; the second point's values go into the
                            // width and height slots of SetLocationDirection.
                            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                if ((strArray1 != null) && (strArray1.Length > 7))
                                {
                                    string code = strArray1[0];
                                    x1 = StringHelper.ConvertToInt(strArray1[4]);
                                    y1 = StringHelper.ConvertToInt(strArray1[5]);
                                    x2 = StringHelper.ConvertToInt(strArray1[6]);
                                    y2 = StringHelper.ConvertToInt(strArray1[7]);
                                    // All four values are scaled, the x pair against width and the
                                    // y pair against height; widgetScale ends as the height ratio,
                                    // but SetLocationDirection does not read it.
                                    newX1 = doAdaptiveSize(storageFilePanelW, w1, x1);
                                    newY1 = doAdaptiveSize(storageFilePanelH, h1, y1);
                                    newX2 = doAdaptiveSize(storageFilePanelW, w1, x2);
                                    newY2 = doAdaptiveSize(storageFilePanelH, h1, y2);
                                    int codeNum = StringHelper.ConvertToInt(code);
                                    String mod = strArray1[1];
                                    double opacity = switchOpacity(gameKeyAlpha);
                                    // codeNum is computed before this emptiness check; records
                                    // with an empty code are skipped.
                                    if (!StringHelper.IsNullOrEmpty(code))
                                    {
                                        if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == codeNum)
                                        {
                                            GameHotKeyShowForMiddleMouse mouseMinddleShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                                            mouseMinddleShow.Opacity = opacity;
                                            mouseMinddleShow.Width = 28;
                                            mouseMinddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseMinddleShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, mouseMinddleShow, mod);
                                            addWidgetOnPanel(mouseMinddleShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT == codeNum)
                                        {
                                            GameHotKeyShowForRightMouse mouseRightShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForRightMouse>("MOUSE_RIGHT");
                                            mouseRightShow.Opacity = opacity;
                                            mouseRightShow.Width = 28;
                                            mouseRightShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseRightShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, mouseRightShow, mod);
                                            addWidgetOnPanel(mouseRightShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == codeNum)
                                        {
                                            GameHotKeyShowForLeftMouse mouseLeftShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                                            mouseLeftShow.Opacity = opacity;
                                            mouseLeftShow.Width = 28;
                                            mouseLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseLeftShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, mouseLeftShow, mod);
                                            addWidgetOnPanel(mouseLeftShow);
                                        }
                                        else
                                        {
                                            code = KeyCodeMap.getKey(codeNum);
                                            GameHotKeyShowForDefault showForDefault =
                                                _hotKeyShowCachePool.GetFromCachePool<GameHotKeyShowForDefault>(
                                                    "DEFAULT");
                                            // Each of the four direction names sets the label to
                                            // the mapped key name; any other value of mod leaves
                                            // the label as the pooled control had it, while the
                                            // width is still measured from code.
                                            if(GameHotkeyConstant.KEY.UP.ToString().Equals(mod))
                                            {
                                                showForDefault._textShow.Text = code;
                                            }else if(GameHotkeyConstant.KEY.DOWN.ToString().Equals(mod))
                                            {
                                                showForDefault._textShow.Text = code;
                                            }else if(GameHotkeyConstant.KEY.RIGHT.ToString().Equals(mod))
                                            {
                                                showForDefault._textShow.Text = code;
                                            }else if(GameHotkeyConstant.KEY.LEFT.ToString().Equals(mod))
                                            {
                                                showForDefault._textShow.Text = code;
                                            }
                                            double textWidth = MeasureTextWidth(showForDefault, code,
                                                showForDefault._textShow.FontSize,
                                                showForDefault._textShow.FontFamily.ToString());
                                            showForDefault.Width = textWidth;
                                            showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                            showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                            showForDefault.Opacity=opacity;
                                            // mod also picks which way SetLocationDirection shifts
                                            // the widget by 30.
                                            SetLocationDirection(newX1, newY1, newX2, newY2, showForDefault, mod);
                                            addWidgetOnPanel(showForDefault);
                                        }
                                    }
                                }
                            }
                        }
                        else if (GameHotkeyConstant.ToolboxType.AIM.Equals(toolKey))
                        {
                            // 准星辅助
                            int newX1 = 0, newY1 = 0, newX2 = 0, newY2 = 0;
                            // Aim records use the same layout as the direction types but ignore
                            // the direction field; placement is centered with no direction shift
                            // and no widgetScale offset.
                            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                if ((strArray1 != null) && (strArray1.Length > 7))
                                {
                                    string code = strArray1[0];
                                    x1 = StringHelper.ConvertToInt(strArray1[4]);
                                    y1 = StringHelper.ConvertToInt(strArray1[5]);
                                    x2 = StringHelper.ConvertToInt(strArray1[6]);
                                    y2 = StringHelper.ConvertToInt(strArray1[7]);
                                    newX1 = doAdaptiveSize(storageFilePanelW, w1, x1);
                                    newY1 = doAdaptiveSize(storageFilePanelH, h1, y1);
                                    newX2 = doAdaptiveSize(storageFilePanelW, w1, x2);
                                    newY2 = doAdaptiveSize(storageFilePanelH, h1, y2);
                                    int codeNum = StringHelper.ConvertToInt(code);
                                    if (!StringHelper.IsNullOrEmpty(code))
                                    {
                                        double opacity = switchOpacity(gameKeyAlpha);
                                        if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == codeNum)
                                        {
                                            GameHotKeyShowForMiddleMouse mouseMinddleShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                                            
                                            mouseMinddleShow.Opacity = opacity;
                                            mouseMinddleShow.Width = 28;
                                            mouseMinddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseMinddleShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationAim(newX1, newY1, newX2, newY2, mouseMinddleShow);
                                            addWidgetOnPanel(mouseMinddleShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT == codeNum)
                                        {
                                            GameHotKeyShowForRightMouse mouseRightShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForRightMouse>("MOUSE_RIGHT");
                                            
                                            mouseRightShow.Opacity = opacity;
                                            mouseRightShow.Width = 28;
                                            mouseRightShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseRightShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationAim(newX1, newY1, newX2, newY2, mouseRightShow);
                                            addWidgetOnPanel(mouseRightShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == codeNum)
                                        {
                                            GameHotKeyShowForLeftMouse mouseLeftShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                                            
                                            mouseLeftShow.Opacity = opacity;
                                            mouseLeftShow.Width = 28;
                                            mouseLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseLeftShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationAim(newX1, newY1, newX2, newY2, mouseLeftShow);

                                            addWidgetOnPanel(mouseLeftShow);
                                        }
                                        else
                                        {
                                            code = KeyCodeMap.getKey(codeNum);
                                            GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                            showForDefault._textShow.Text = code;
                                            showForDefault.Opacity = opacity;
                                            double textWidth = MeasureTextWidth(showForDefault, code,
                                                showForDefault._textShow.FontSize,
                                                showForDefault._textShow.FontFamily.ToString());
                                            showForDefault.Width = textWidth;
                                            showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                            showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationAim(newX1, newY1, newX2, newY2,
                                                showForDefault);
                                            addWidgetOnPanel(showForDefault);
                                        }
                                    }
                                }
                            }
                        }
                        else if (GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.Equals(toolKey) || GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.Equals(toolKey))
                        {
                            // These two types use the single-point layout and SetLocation, but
                            // without the combination and code remapping steps.
                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                if ((strArray1 != null) && (strArray1.Length > 7))
                                {
                                    string code = strArray1[0];
                                    if (!StringHelper.IsNullOrEmpty(code))
                                    {
                                        int x = StringHelper.ConvertToInt(strArray1[4]);
                                        int y = StringHelper.ConvertToInt(strArray1[5]);
                                        int newX = doAdaptiveSize(storageFilePanelW, w1, x);
                                        int newY = doAdaptiveSize(storageFilePanelH, h1, y);
                                        int w = StringHelper.ConvertToInt(strArray1[6]);
                                        int h = StringHelper.ConvertToInt(strArray1[7]);
                                        double opacity = switchOpacity(gameKeyAlpha);
                                        int codeNum = StringHelper.ConvertToInt(code);
                                        if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == codeNum)
                                        {
                                            GameHotKeyShowForMiddleMouse mouseMinddleShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                                            mouseMinddleShow.Opacity = opacity;
                                            mouseMinddleShow.Width = 28;
                                            mouseMinddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseMinddleShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocation(newX, newY, w, h, mouseMinddleShow);
                                            addWidgetOnPanel(mouseMinddleShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT == codeNum)
                                        {
                                            GameHotKeyShowForRightMouse mouseRightShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForRightMouse>("MOUSE_RIGHT");
                                            mouseRightShow.Opacity = opacity;
                                            mouseRightShow.Width = 28;
                                            mouseRightShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseRightShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocation(newX, newY, w, h, mouseRightShow);
                                            addWidgetOnPanel(mouseRightShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == codeNum)
                                        {
                                            GameHotKeyShowForLeftMouse mouseLeftShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                                            mouseLeftShow.Opacity = opacity;
                                            mouseLeftShow.Width = 28;
                                            mouseLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseLeftShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocation(newX, newY, w, h, mouseLeftShow);
                                            addWidgetOnPanel(mouseLeftShow);
                                        }
                                        else
                                        {
                                            code = KeyCodeMap.getKey(codeNum);
                                            GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                                showForDefault._textShow.Text = code;
                                            showForDefault.Opacity = opacity;
                                            double textWidth = MeasureTextWidth(showForDefault, code,
                                                showForDefault._textShow.FontSize,
                                                showForDefault._textShow.FontFamily.ToString());
                                            showForDefault.Width = textWidth;
                                            showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                            showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocation(newX, newY, w, h,
                                                showForDefault);
                                            addWidgetOnPanel(showForDefault);
                                        }
                                    }
                                }
                            }
                        }
                        else if (GameHotkeyConstant.ToolboxType.VIRAIM.Equals(toolKey))
                        {
                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                // Virtual aim records use [2] and [3] for x and y and [4] and [5]
                                // for size, and unlike other types the size is rescaled too;
                                // optional [6] to [8] carry style, line thickness and color.
                                if ((strArray1 != null) && (strArray1.Length > 5))
                                {
                                    int x = StringHelper.ConvertToInt(strArray1[2]);
                                    int y = StringHelper.ConvertToInt(strArray1[3]);
                                    int newX = doAdaptiveSize(storageFilePanelW, w1, x);
                                    int newY = doAdaptiveSize(storageFilePanelH, h1, y);
                                    int w = doAdaptiveSize(storageFilePanelW, w1, StringHelper.ConvertToInt(strArray1[4]));
                                    int h = doAdaptiveSize(storageFilePanelH, h1, StringHelper.ConvertToInt(strArray1[5]));

                                    // The center is taken before the size is adjusted, so the
                                    // reshaped square stays centered on the same point.
                                    int centerX = newX + w / 2;
                                    int centerY = newY + h / 2;

                                    // 圆形准星边长最小值 40px
                                    if (w < 40 || h < 40)
                                    {
                                        // Either side under 40 resets both to 40, so 30 by 50
                                        // becomes 40 by 40; otherwise the shorter side grows to
                                        // match the longer.
                                        w = 40;
                                        h = 40;
                                    }
                                    else if (w == h)
                                    {
                                        //不处理
                                    }
                                    else if (w > h)
                                    {
                                        h = w;
                                    }
                                    else if (w < h)
                                    {
                                        w = h;
                                    }
                                    // Example: at x 100 with 60 by 80, the center x is 130; the
                                    // size becomes 80 by 80 and newX becomes 90.
                                    newX = centerX - w / 2;
                                    newY = centerY - h / 2;
                                    
                                    GameHotKeyShowForVirAim mouseVirAimShow = _hotKeyShowCachePool
                                        .GetFromCachePool<GameHotKeyShowForVirAim>("VIR_AIM");
                                    // These defaults apply to records with fewer than nine fields.
                                    String aimStyle = "_aimStyle1";
                                    double aimThickness = 4;
                                    String aimColor = "#FFFFFF";
                                    if (strArray1.Length >= 9)
                                    {
                                        aimStyle = strArray1[6];
                                        // double.Parse uses the current culture and throws on text
                                        // that is not a number, which ends the whole rebuild.
                                        aimThickness = double.Parse(strArray1[7]);
                                        aimColor = strArray1[8];
                                    }
                                    mouseVirAimShow.AimStyle = aimStyle;
                                    mouseVirAimShow.AimThickness = aimThickness;
                                    mouseVirAimShow.AimColor = aimColor;
                                    // Init runs after style, thickness and color are assigned so
                                    // it sees the record's values; the size is set afterwards.
                                    mouseVirAimShow.Init();
                                    mouseVirAimShow.Width = w;
                                    mouseVirAimShow.Height = h;
                                    mouseVirAimShow.HorizontalAlignment = HorizontalAlignment.Left;
                                    mouseVirAimShow.VerticalAlignment = VerticalAlignment.Top;
                                    // SetLocationVirAim uses the computed top-left corner as
                                    // given, without centering against Width.
                                    SetLocationVirAim(newX, newY, w, h, mouseVirAimShow);
                                    addWidgetOnPanel(mouseVirAimShow);
                                }
                            }
                        }
                        else if (GameHotkeyConstant.ToolboxType.FIRE.Equals(toolKey))
                        {
                            // Fire records have no key code to show; each gets a label with the
                            // fixed text 'Fire', placed from fields [2] to [5] like other
                            // single-point records.
                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                if ((strArray1 != null) && (strArray1.Length > 5))
                                {
                                    string type = "Fire";
                                    int x = StringHelper.ConvertToInt(strArray1[2]);
                                    int y = StringHelper.ConvertToInt(strArray1[3]);
                                    int newX = doAdaptiveSize(storageFilePanelW, w1, x);
                                    int newY = doAdaptiveSize(storageFilePanelH, h1, y);
                                    int w = StringHelper.ConvertToInt(strArray1[4]);
                                    int h = StringHelper.ConvertToInt(strArray1[5]);
                                    double opacity = switchOpacity(gameKeyAlpha);
                                    
                                        GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                                            .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                        showForDefault._textShow.Text = type;
                                        showForDefault.Opacity = opacity;
                                        double textWidth = MeasureTextWidth(showForDefault, type,
                                            showForDefault._textShow.FontSize,
                                            showForDefault._textShow.FontFamily.ToString());
                                        showForDefault.Width = textWidth;
                                        showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                        showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                        SetLocation(newX, newY, w, h,
                                            showForDefault);
                                        addWidgetOnPanel(showForDefault);
                                    
                                }
                            }
                        }
                        else if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.Equals(toolKey))
                        {
                            // 鼠标右键点击移动
                            int newX1 = 0, newY1 = 0, newX2 = 0, newY2 = 0;
                            // Each record produces three widgets on one area: the trigger key
                            // shifted left, a right-mouse icon in the center and a second key
                            // shifted right.
                            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                            foreach (string s1 in array)
                            {
                                string[] strArray1 = s1.Split(',');
                                if ((strArray1 != null) && (strArray1.Length > 7))
                                {
                                    string code = strArray1[0];
                                    x1 = StringHelper.ConvertToInt(strArray1[4]);
                                    y1 = StringHelper.ConvertToInt(strArray1[5]);
                                    x2 = StringHelper.ConvertToInt(strArray1[6]);
                                    y2 = StringHelper.ConvertToInt(strArray1[7]);
                                    newX1 = doAdaptiveSize(storageFilePanelW, w1, x1);
                                    newY1 = doAdaptiveSize(storageFilePanelH, h1, y1);
                                    newX2 = doAdaptiveSize(storageFilePanelW, w1, x2);
                                    newY2 = doAdaptiveSize(storageFilePanelH, h1, y2);
                                    if (!StringHelper.IsNullOrEmpty(code))
                                    {
                                        // There is no right-mouse branch for the trigger, so a
                                        // right-mouse code is shown as a text label from
                                        // KeyCodeMap.
                                        int codeNum = StringHelper.ConvertToInt(code);
                                        double opacity = switchOpacity(gameKeyAlpha);
                                        // 左侧：触发按键
                                        if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == codeNum)
                                        {
                                            GameHotKeyShowForMiddleMouse mouseMinddleShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                                            mouseMinddleShow.Opacity = opacity;
                                            mouseMinddleShow.Width = 28;
                                            mouseMinddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseMinddleShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, mouseMinddleShow, "LEFT");
                                            addWidgetOnPanel(mouseMinddleShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == codeNum)
                                        {
                                            GameHotKeyShowForLeftMouse mouseLeftShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                                            mouseLeftShow.Opacity = opacity;
                                            mouseLeftShow.Width = 28;
                                            mouseLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            mouseLeftShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, mouseLeftShow, "LEFT");
                                            addWidgetOnPanel(mouseLeftShow);
                                        }
                                        else
                                        {
                                            code = KeyCodeMap.getKey(codeNum);
                                            GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                            // Width is measured before the text is assigned; the
                                            // result is unaffected because the measure takes the
                                            // string directly.
                                            double textWidth = MeasureTextWidth(showForDefault, code,
                                                showForDefault._textShow.FontSize,
                                                showForDefault._textShow.FontFamily.ToString());
                                            showForDefault._textShow.Text = code;
                                            showForDefault.Width = textWidth;
                                            showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                                            showForDefault.VerticalAlignment = VerticalAlignment.Top;
                                            showForDefault.Opacity = switchOpacity(gameKeyAlpha);
                                            SetLocationDirection(newX1, newY1, newX2, newY2, showForDefault, "LEFT");
                                            addWidgetOnPanel(showForDefault);
                                        }

                                        // 中间：鼠标右键
                                        GameHotKeyShowForRightMouse mouseRightShow = _hotKeyShowCachePool
                                            .GetFromCachePool<GameHotKeyShowForRightMouse>("MOUSE_RIGHT");
                                        mouseRightShow.Width = 28;
                                        mouseRightShow.HorizontalAlignment = HorizontalAlignment.Left;
                                        mouseRightShow.VerticalAlignment = VerticalAlignment.Top;
                                        mouseRightShow.Opacity = switchOpacity(gameKeyAlpha);
                                        // The center icon uses SetLocationAim, which centers on
                                        // the area with no shift.
                                        SetLocationAim(newX1, newY1, newX2, newY2, mouseRightShow);
                                        addWidgetOnPanel(mouseRightShow);

                                        // 右侧：第二按键，默认 Z
                                        int secondCodeNum = KeyCodeMap.getKeyCode("Z");
                                        // Field [10], when present and neither empty nor '-1',
                                        // replaces the default second key.
                                        if (strArray1.Length >= 11)
                                        {
                                            if (!StringHelper.IsNullOrEmpty(strArray1[10]) && strArray1[10] != "-1")
                                            {
                                                secondCodeNum = StringHelper.ConvertToInt(strArray1[10]);
                                            }
                                        }
                                        // The second key has middle and left mouse branches but
                                        // none for the right button, matching the trigger
                                        // handling.
                                        if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == secondCodeNum)
                                        {
                                            GameHotKeyShowForMiddleMouse secondMiddleShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                                            secondMiddleShow.Opacity = opacity;
                                            secondMiddleShow.Width = 28;
                                            secondMiddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            secondMiddleShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, secondMiddleShow, "RIGHT");
                                            addWidgetOnPanel(secondMiddleShow);
                                        }
                                        else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == secondCodeNum)
                                        {
                                            GameHotKeyShowForLeftMouse secondLeftShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                                            secondLeftShow.Opacity = opacity;
                                            secondLeftShow.Width = 28;
                                            secondLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            secondLeftShow.VerticalAlignment = VerticalAlignment.Top;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, secondLeftShow, "RIGHT");
                                            addWidgetOnPanel(secondLeftShow);
                                        }
                                        else
                                        {
                                            string secondCode = KeyCodeMap.getKey(secondCodeNum);
                                            GameHotKeyShowForDefault secondDefaultShow = _hotKeyShowCachePool
                                                .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                                            double secondTextWidth = MeasureTextWidth(secondDefaultShow, secondCode,
                                                secondDefaultShow._textShow.FontSize,
                                                secondDefaultShow._textShow.FontFamily.ToString());
                                            secondDefaultShow._textShow.Text = secondCode;
                                            secondDefaultShow.Width = secondTextWidth;
                                            secondDefaultShow.HorizontalAlignment = HorizontalAlignment.Left;
                                            secondDefaultShow.VerticalAlignment = VerticalAlignment.Top;
                                            secondDefaultShow.Opacity = opacity;
                                            SetLocationDirection(newX1, newY1, newX2, newY2, secondDefaultShow, "RIGHT");
                                            addWidgetOnPanel(secondDefaultShow);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        // 加载滑动攻击热键UI
        private void LoadSlideAttackHotKeyUI()
        {
            // Returns quietly when the entry is missing or not a string. The stored text is Base64
            // of compressed JSON; Convert.FromBase64String throws FormatException on bad text and,
            // unlike LoadSmartCastingHotKeyUI, nothing here catches it.
            if (!storageFileHotkeys.ContainsKey("SLIDE_ATTACK")) return;

            object rawData = storageFileHotkeys["SLIDE_ATTACK"];
            if (rawData == null || !(rawData is string base64Str)) return;

            byte[] compressedBytes = Convert.FromBase64String(base64Str);
            string jsonStr = HotKeyDataCompressTools.DecompressString(compressedBytes);

            // ViewRect holds fractions of the panel, so positions are scaled by the dialog's
            // current size directly; doAdaptiveSize is not used and widgetScale is left unchanged.
            int w1 = storageFilePanelW;
            int h1 = storageFilePanelH;
            if (dialog != null)
            {
                w1 = (int)dialog.Width;
                h1 = (int)dialog.Height;
            }

            var models = JsonConvert.DeserializeObject<List<SlideAttackDataModel>>(jsonStr);
            if (models == null || models.Count <= 0) return;

            foreach (var model in models)
            {
                // Example: dialog 800 by 400 with ViewRect X 0.25, Y 0.5, Width 0.25, Height 0.25
                // gives left 200, top 200, a 200 by 100 box and center (300, 250).
                double left = w1 * model.ViewRect.X;
                double top = h1 * model.ViewRect.Y;
                double width = w1 * model.ViewRect.Width;
                double height = h1 * model.ViewRect.Height;

                double centerX = left + width / 2;
                double centerY = top + height / 2;
                LoadUIByKeyCode(model.CenterKey, centerX, centerY);

                // The four edge keys sit 24.5 inside the box edges; with the example box the top
                // key is centered at (300, 224.5) and the right key at (375.5, 250).
                double topCenterX = left + width / 2;
                double topCenterY = top + 24.5;
                LoadUIByKeyCode(model.TopKey, topCenterX, topCenterY);

                double bottomCenterX = left + width / 2;
                double bottomCenterY = top + height - 24.5;
                LoadUIByKeyCode(model.BottomKey, bottomCenterX, bottomCenterY);

                double leftCenterX = left + 24.5;
                double leftCenterY = top + height / 2;
                LoadUIByKeyCode(model.LeftKey, leftCenterX, leftCenterY);

                double rightCenterX = left + width - 24.5;
                double rightCenterY = top + height / 2;
                LoadUIByKeyCode(model.RightKey, rightCenterX, rightCenterY);
            }
        }

        // 加载双指滑动热键UI
        private void LoadPinchZoomHotKeyUI()
        {
            // Same decoding and missing-entry handling as the slide attack loader, including an
            // uncaught FormatException on bad Base64.
            if (!storageFileHotkeys.ContainsKey("PINCH_ZOOM")) return;

            object rawData = storageFileHotkeys["PINCH_ZOOM"];
            if (rawData == null || !(rawData is string base64Str)) return;

            byte[] compressedBytes = Convert.FromBase64String(base64Str);
            string jsonStr = HotKeyDataCompressTools.DecompressString(compressedBytes);

            int w1 = storageFilePanelW;
            int h1 = storageFilePanelH;
            if (dialog != null)
            {
                w1 = (int)dialog.Width;
                h1 = (int)dialog.Height;
            }

            var models = JsonConvert.DeserializeObject<List<PinchZoomDataModel>>(jsonStr);
            if (models == null || models.Count <= 0) return;

            foreach (var model in models)
            {
                double left = w1 * model.ViewRect.X;
                double top = h1 * model.ViewRect.Y;
                double width = w1 * model.ViewRect.Width;
                double height = h1 * model.ViewRect.Height;

                double centerX = left + width / 2;
                double centerY = top + height / 2;
                // The two zoom keys sit 15 left and right of the box center on its middle line;
                // with center (300, 250) they land at (285, 250) and (315, 250).
                double minX = centerX - 15;
                double minY = top + height / 2;
                LoadUIByKeyCode(model.ZoomMinKey, minX, minY);

                double maxX = centerX + 15;
                double maxY = top + height / 2;
                LoadUIByKeyCode(model.ZoomMaxKey, maxX, maxY);
            }
        }

        // 加载转盘选择热键UI
        private void LoadRouletteSelectionHotKeyUI()
        {
            // Draws one key at the center of each roulette box, decoded the same way as the slide
            // attack loader.
            if (!storageFileHotkeys.ContainsKey("ROULETTE_SELECTION")) return;

            object rawData = storageFileHotkeys["ROULETTE_SELECTION"];
            if (rawData == null || !(rawData is string base64Str)) return;

            byte[] compressedBytes = Convert.FromBase64String(base64Str);
            string jsonStr = HotKeyDataCompressTools.DecompressString(compressedBytes);

            int w1 = storageFilePanelW;
            int h1 = storageFilePanelH;
            if (dialog != null)
            {
                w1 = (int)dialog.Width;
                h1 = (int)dialog.Height;
            }

            var models = JsonConvert.DeserializeObject<List<RouletteSelectionDataModel>>(jsonStr);
            if (models == null || models.Count <= 0) return;

            foreach (var model in models)
            {
                double left = w1 * model.ViewRect.X;
                double top = h1 * model.ViewRect.Y;
                double width = w1 * model.ViewRect.Width;
                double height = h1 * model.ViewRect.Height;

                double centerX = left + width / 2;
                double centerY = top + height / 2;
                LoadUIByKeyCode(model.HotKey, centerX, centerY);
            }
        }

        // 加载智能施法热键UI
        private void LoadSmartCastingHotKeyUI()
        {
            // Uses the Safe helpers and returns when Base64 decoding yields null; any other
            // exception during decoding or placement is swallowed, so widgets already added stay
            // on the grid and doResetWork returns normally.
            if (!storageFileHotkeys.ContainsKey("SMART_CASTING")) return;

            try
            {
                object rawData = storageFileHotkeys["SMART_CASTING"];
                if (rawData == null || !(rawData is string base64Str)) return;

                byte[] compressedBytes = HotKeyDataCompressTools.SafeFromBase64String(base64Str);
                if (compressedBytes == null)
                {
                    return;
                }

                string jsonStr = HotKeyDataCompressTools.DecompressString(compressedBytes);

                int w1 = storageFilePanelW;
                int h1 = storageFilePanelH;
                if (dialog != null)
                {
                    w1 = (int)dialog.Width;
                    h1 = (int)dialog.Height;
                }

                var models = HotKeyDataCompressTools.SafeFromJsonString<List<SmartCastDataModel>>(jsonStr);
                if (models == null || models.Count <= 0) return;

                foreach (var model in models)
                {
                    double left = w1 * model.ViewRect.X;
                    double top = h1 * model.ViewRect.Y;
                    double width = w1 * model.ViewRect.Width;
                    double height = h1 * model.ViewRect.Height;

                    double centerX = left + width / 2;
                    double centerY = top + height / 2;
                    LoadUIByKeyCode(model.HotKey, centerX, centerY);
                }
            }
            catch (Exception)
            {
                
            }
        }


        // 通用按键UI加载
        private void LoadUIByKeyCode(int keyCode, double x, double y)
        {
            // Places one widget centered on (x, y): mouse codes get pooled icons, other codes a
            // measured text label. The coordinates are already in dialog pixels, so no scaling is
            // applied.
            double opacity = switchOpacity(gameKeyAlpha);
            if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE == keyCode)
            {
                GameHotKeyShowForMiddleMouse mouseMinddleShow = _hotKeyShowCachePool
                    .GetFromCachePool<GameHotKeyShowForMiddleMouse>("MOUSE_MIDDLE");
                mouseMinddleShow.Opacity = opacity;
                mouseMinddleShow.Width = 28;
                mouseMinddleShow.HorizontalAlignment = HorizontalAlignment.Left;
                mouseMinddleShow.VerticalAlignment = VerticalAlignment.Top;
                SetLocation(x, y, mouseMinddleShow);
                addWidgetOnPanel(mouseMinddleShow);
            }
            else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT == keyCode)
            {
                GameHotKeyShowForRightMouse mouseRightShow = _hotKeyShowCachePool
                    .GetFromCachePool<GameHotKeyShowForRightMouse>("MOUSE_RIGHT");
                mouseRightShow.Opacity = opacity;
                mouseRightShow.Width = 28;
                mouseRightShow.HorizontalAlignment = HorizontalAlignment.Left;
                mouseRightShow.VerticalAlignment = VerticalAlignment.Top;
                SetLocation(x, y, mouseRightShow);
                addWidgetOnPanel(mouseRightShow);
            }
            else if (GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT == keyCode)
            {
                GameHotKeyShowForLeftMouse mouseLeftShow = _hotKeyShowCachePool
                    .GetFromCachePool<GameHotKeyShowForLeftMouse>("MOUSE_LEFT");
                mouseLeftShow.Opacity = opacity;
                mouseLeftShow.Width = 28;
                mouseLeftShow.HorizontalAlignment = HorizontalAlignment.Left;
                mouseLeftShow.VerticalAlignment = VerticalAlignment.Top;
                SetLocation(x, y, mouseLeftShow);
                addWidgetOnPanel(mouseLeftShow);
            }
            else
            {
                string code = KeyCodeMap.getKey(keyCode);
                GameHotKeyShowForDefault showForDefault = _hotKeyShowCachePool
                    .GetFromCachePool<GameHotKeyShowForDefault>("DEFAULT");
                showForDefault._textShow.Text = code;
                showForDefault.Opacity = opacity;
                double textWidth = MeasureTextWidth(showForDefault, code, showForDefault._textShow.FontSize,
                    showForDefault._textShow.FontFamily.ToString());
                showForDefault.Width = textWidth;
                showForDefault.HorizontalAlignment = HorizontalAlignment.Left;
                showForDefault.VerticalAlignment = VerticalAlignment.Top;
                SetLocation(x, y, showForDefault);
                addWidgetOnPanel(showForDefault);
            }
        }

        /// <summary>
        /// Measures the text with the element's DPI scale and the given font family and size.
        /// Widths under 20 become 30; others get 10 added, so a label measuring 25 gets 35. The
        /// brush only satisfies the constructor and does not affect the width.
        /// </summary>
        private double MeasureTextWidth(UIElement element, string text, double fontSize, string fontFamily)
        {
            FormattedText formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily.ToString()),
                fontSize,
                Brushes.Black,
                VisualTreeHelper.GetDpi(element).PixelsPerDip
            );
            if (formattedText.WidthIncludingTrailingWhitespace < 20)
            {
                return 30;
            }
            else
            {
                return formattedText.WidthIncludingTrailingWhitespace + 10;
            }
        }

        /// <summary>
        /// Returns the first macro-tagged widget matching keyName, or null. Text labels match after
        /// uppercasing and removing spaces, so 'Ctrl + A' matches 'CTRL+A'; mouse icons match a
        /// fixed Chinese name or an M&amp; short name. keyName is compared as given, so it must
        /// already be uppercase without spaces to match a label.
        /// </summary>
        public UserControl GetWidgetByKeyName(String keyName)
        {
            if (dialog.showGrid.Children != null && dialog.showGrid.Children.Count>0)
            {
                foreach (object o in dialog.showGrid.Children)
                {
                    if (o is GameHotKeyShowForDefault)
                    {
                        GameHotKeyShowForDefault single = o as GameHotKeyShowForDefault;
                        // Only widgets whose ShowingHotKeyType is the macro tag are candidates;
                        // the direction, aim and similar paths never set the tag, so pooled
                        // controls there keep whatever tag they last had.
                        if (single != null && single.ShowingHotKeyType.Equals("SHOWING_HOTKEY_TYPE_MACRO"))
                        {
                            String textKey=single._textShow.Text.ToUpper().Replace(" ", "");
                            if (textKey.Equals(keyName))
                            {
                                return single;
                            }
                        }
                    }else if (o is GameHotKeyShowForMiddleMouse)
                    {
                        GameHotKeyShowForMiddleMouse single = o as GameHotKeyShowForMiddleMouse;
                        if (single != null && single.ShowingHotKeyType.Equals("SHOWING_HOTKEY_TYPE_MACRO"))
                        {
                            if ("鼠标中键".Equals(keyName) || "M&M".Equals(keyName))
                            {
                                return single;
                            }
                        }
                    }else if (o is GameHotKeyShowForRightMouse)
                    {
                        GameHotKeyShowForRightMouse single = o as GameHotKeyShowForRightMouse;
                        if (single != null && single.ShowingHotKeyType.Equals("SHOWING_HOTKEY_TYPE_MACRO"))
                        {
                            if ("鼠标右键".Equals(keyName) || "M&R".Equals(keyName))
                            {
                                return single;
                            }
                        }
                    }else if (o is GameHotKeyShowForLeftMouse)
                    {
                        GameHotKeyShowForLeftMouse single = o as GameHotKeyShowForLeftMouse;
                        if (single != null && single.ShowingHotKeyType.Equals("SHOWING_HOTKEY_TYPE_MACRO"))
                        {
                            if ("鼠标左键".Equals(keyName) || "M&L".Equals(keyName))
                            {
                                return single;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs synchronously on the dialog's UI thread through Dispatcher.Invoke. The point is a
        /// struct copy, so Offset changes only the local value. It is scaled from the saved
        /// resolution properties, then the widget is centered horizontally on it with its top 14
        /// above. Example: saved width 1080, dialog 540, x 400 gives 200, and a 30-wide widget gets
        /// left margin 185.
        /// </summary>
        public void ChangeWidgetLocation(string keyName, System.Drawing.Point point, System.Drawing.Point offsetPoint)
        {
            dialog.Dispatcher.Invoke(new Action(() =>
            {
                UserControl widget =GetWidgetByKeyName(keyName);
                if(widget==null) return;
                if (!offsetPoint.IsEmpty)
                {
                    //偏移位置
                    point.Offset(offsetPoint.X,offsetPoint.Y);
                }
                int newX;
                int newY;
                // doAdaptiveSize also overwrites widgetScale here, which the next SetLocation call
                // will read.
                newX = doAdaptiveSize(StorageFileMobileWidth, (int)dialog.Width, point.X);
                newY = doAdaptiveSize(StorageFileMobileHeight, (int)dialog.Height, point.Y);
                double x = newX - widget.Width / 2;
                double y = newY - 14;
                widget.Margin = new Thickness(x, y, 0, 0);
            }));
     
        }
        // 添加到界面上
        public void addWidgetOnPanel(UserControl imageWidget)
        {
            // Adds without checking for duplicates; doClearWork is what empties the grid between
            // rebuilds.
            dialog.showGrid.Children.Add(imageWidget);
        }

        // 设置按键位置
        public void SetLocation(int w_x, int w_y, int w_w, int w_h, UserControl imageWidget)
        {
            // Skipped when width or height is 0, leaving the widget's previous margin. Centers the
            // widget in the area, treating its height as 28, then shifts by half the area's growth
            // under widgetScale. Example: area at 100,100 sized 60 by 60 with a 30-wide widget and
            // scale 1 gives 115,116; with scale 0.5 the shift is -15, giving 100,101.
            if (w_w != 0 && w_w.ToString() != string.Empty && w_h != 0 && w_h.ToString() != string.Empty)
            {
                double x = w_x + (w_w - imageWidget.Width) / 2;
                double y = w_y + (w_h - 28) / 2;
                x += w_w * (widgetScale - 1) / 2;
                y += w_h * (widgetScale - 1) / 2;

                imageWidget.Margin = new Thickness(x, y, 0, 0);
            }
        }
        //轮盘控制
        public void SetLocation(double x, double y, UserControl imageWidget)
        {
            // Centers horizontally on x and puts the top 14 above y, half of the 28 height used
            // elsewhere, so (x, y) becomes the widget's center. Example: x 300 with width 40 gives
            // left 280.
            double x1 = x - imageWidget.Width / 2;
            double y1 = y - 14;
            imageWidget.Margin = new Thickness(x1, y1, 0, 0);
        }

        // 设置准星位置
        public void SetLocationAim(int w_x, int w_y, int w_w, int w_h, UserControl imageWidget)
        {
            // Same centering as the area-based SetLocation, but with no widgetScale shift.
            if (w_w != 0 && w_w.ToString() != string.Empty && w_h != 0 && w_h.ToString() != string.Empty)
            {
                double x = w_x + (w_w - imageWidget.Width) / 2;
                double y = w_y + (w_h - 28) / 2;
                imageWidget.Margin = new Thickness(x, y, 0, 0);
            }
        }
        
        public void SetLocationVirAim(int w_x, int w_y, int w_w, int w_h, UserControl imageWidget)
        {
            // Uses the given corner directly; the zero checks are the only condition.
            if (w_w != 0 && w_w.ToString() != string.Empty && w_h != 0 && w_h.ToString() != string.Empty)
            {
                double x = w_x ;
                double y = w_y;
                imageWidget.Margin = new Thickness(x, y, 0, 0);
            }
        }

        // 设置第一视角移动的方向按钮位置
        public void SetLocationDirection(int w_x, int w_y, int w_w, int w_h, UserControl imageWidget, String orientation)
        {
            // Centers the widget in the area, then moves it 30 up, down, right or left by
            // orientation; any other string leaves it centered. Example: area at 200,100 sized 80
            // by 60 with a 30-wide widget gives 225,116, and LEFT moves it to 195.
            if (w_w != 0 && w_w.ToString() != string.Empty && w_h != 0 && w_h.ToString() != string.Empty)
            {
                double x = 0;
                double y = 0;
                x = w_x + (w_w - imageWidget.Width) / 2;
                y = w_y + (w_h - 28) / 2;

                if ("UP".Equals(orientation))
                {
                    y = y - 30;
                }
                else if ("DOWN".Equals(orientation))
                {
                    y = y + 30;
                }
                else if ("RIGHT".Equals(orientation))
                {
                    x = x + 30;
                }
                else if ("LEFT".Equals(orientation))
                {
                    x = x - 30;
                }

                imageWidget.Margin = new Thickness(x, y, 0, 0);
            }
        }

        /// <summary>
        /// Scales value by curSize/savedSize, rounding the ratio to four decimals before
        /// multiplying and the product to an integer. Example: saved 1080, current 720, value 500
        /// gives ratio 0.6667 and result 333. A saved size of 0 returns value unchanged and leaves
        /// widgetScale alone; otherwise the ratio is stored in widgetScale.
        /// </summary>
        private int doAdaptiveSize(int savedSize, int curSize, int value)
        {
            int onSize = value;
            if (savedSize != 0 )
            {
                decimal intHeight = Convert.ToDecimal(savedSize);
                decimal intScreenHeight = Convert.ToDecimal(curSize);
                decimal division = Math.Round(intScreenHeight / intHeight, 4);
                decimal oldRange = Convert.ToDecimal(value);
                // Math.Round on decimal uses banker's rounding, so an exact .5 goes to the even
                // integer.
                onSize = (int)(Math.Round(division * oldRange));
                widgetScale = (double)division;
            }
            return onSize;
        }

        /// <summary>
        /// Takes the saved panel size and recording resolution from the dictionary as
        /// 'width,height' strings. A value that does not split into exactly two parts leaves the
        /// previous numbers in place; a missing key falls back to the dialog's size or the current
        /// mobile size.
        /// </summary>
        private void readStoredFilePanelSize()
        {
            if (storageFileHotkeys != null && storageFileHotkeys.ContainsKey("HOTKEY_PANEL_SIZE"))
            {
                //首次判断储存文件中是否存在手游按键面板大小
                object panelSize = storageFileHotkeys["HOTKEY_PANEL_SIZE"];
                if (!StringHelper.IsNullOrEmpty(panelSize))
                {
                    string[] panelSizeArray = panelSize.ToString().Split(',');
                    if ((panelSizeArray != null) && (panelSizeArray.Length == 2))
                    {
                        storageFilePanelW = StringHelper.ConvertToInt(panelSizeArray[0]);
                        storageFilePanelH = StringHelper.ConvertToInt(panelSizeArray[1]);
                    }
                }
            }
            else
            {
                //储存文件中不存在 则直接尝试获取当前应用面板大小
                if (dialog != null)
                {
                    // Without a saved panel size, source and target are the same dialog size, so
                    // doAdaptiveSize maps values by a ratio of 1.
                    storageFilePanelW = (int) dialog.Width;
                    storageFilePanelH = (int) dialog.Height;
                }
            }

            if (storageFileHotkeys != null && storageFileHotkeys.ContainsKey("RESOLUTION"))
            {
                //首次判断储存文件中是否存在创建者最初录制宽高比
                object resolution = storageFileHotkeys["RESOLUTION"];
                if (resolution != null)
                {
                    string[] resolutionArray = resolution.ToString().Split(',');
                    if ((resolutionArray != null) && (resolutionArray.Length == 2))
                    {
                        // Stored in the properties for ChangeWidgetLocation; doResetWork reads its
                        // own resolution values from the game control mode instead.
                        StorageFileMobileWidth = StringHelper.ConvertToInt(resolutionArray[0]);
                        StorageFileMobileHeight = StringHelper.ConvertToInt(resolutionArray[1]);
                    }
                }
            }
            else
            {
                //储存文件中不存在 则直接尝试获取当前应用面板大小-这里只能获取当前应用的屏幕分辨率
                StorageFileMobileWidth = dialog.getMainForm().getGameControlMode().MobileWidth;
                StorageFileMobileHeight = dialog.getMainForm().getGameControlMode().MobileHeight;
            }
        }
        
        /// <summary>
        /// Returns each UserControl child to the pool under its Name, then clears the grid. Clear
        /// comes after the loop because changing the collection while enumerating it would throw.
        /// </summary>
        public void doClearWork() {
            if(dialog.showGrid != null && dialog.showGrid.Children!=null) {
                foreach (object o1 in dialog.showGrid.Children)
                {
                    if (o1 != null)
                    {
                        if (o1 is UserControl children)
                        {
                            _hotKeyShowCachePool.ReturnToCachePool(children.Name,children);
                        }
                    }
                }
                dialog.showGrid.Children.Clear();
            }
        }

        /// <summary>
        /// Converts a percentage to a WPF opacity rounded to one decimal: 73 gives 0.7, 100 gives
        /// 1.0, 0 gives 0.
        /// </summary>
        private double switchOpacity(int val)
        {
            return Math.Round(val / 100.0, 1);
        }

        /// <summary>
        /// Changes only the text label and the three mouse icon types already on the grid; virtual
        /// aim widgets keep their opacity. gameKeyAlpha is not changed, so a later rebuild uses
        /// gameKeyAlpha, not this value.
        /// </summary>
        public void updateChildrenOpacity(int opacity)
        {
            if (dialog.showGrid != null)
            {
                foreach (object o in dialog.showGrid.Children)
                {
                    if(o is GameHotKeyShowForDefault)
                    {
                        (o as GameHotKeyShowForDefault).Opacity = switchOpacity(opacity);
                    }else if(o is GameHotKeyShowForMiddleMouse)
                    {
                        (o as GameHotKeyShowForMiddleMouse).Opacity = switchOpacity(opacity);
                    }else if(o is GameHotKeyShowForRightMouse)
                    {
                        (o as GameHotKeyShowForRightMouse).Opacity = switchOpacity(opacity);
                    }else if(o is GameHotKeyShowForLeftMouse)
                    {
                        (o as GameHotKeyShowForLeftMouse).Opacity = switchOpacity(opacity);
                    }
                }
            }
           
        }

        /// <summary>
        /// Only sets the field; the data is reloaded on the next doResetWork through
        /// checkAppObject.
        /// </summary>
        public void setCurrentAppObject(CurrentAppObject currentAppObject)
        {
            this.currentAppObject = currentAppObject;
        }

        public CurrentAppObject getCurrentAppObject()
        {
            return this.currentAppObject;
        }

        /// <summary>
        /// Does nothing when no app object has been set.
        /// </summary>
        public void setPackName(String packName)
        {
            if (currentAppObject != null)
            {
                currentAppObject.setPackName(packName);
            }
        }
        
    }
}
