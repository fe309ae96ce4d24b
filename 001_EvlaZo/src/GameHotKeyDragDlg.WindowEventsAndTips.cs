/*
 * Handles the hot key editor window's checks, tips and small events. It finds input keys held by
 * more than one widget in InputTextMap, compares the saved mode's resolution with the device's,
 * and shows tip popups on the window's thread. Window_Loaded and InitKeysAdaptEvents attach click,
 * wheel and value handlers, and Window_Unloaded detaches each of them again. Custom slide lines
 * are turned from a stored "x y t" string into a display path with a delay list
 * (LoadCustomSlidePoints) and back into device coordinates (SaveCustomSlidePoints); both read the
 * HotKeySetPanel size. The rest toggles panels, filters numeric input and resizes the selection
 * grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.Helper;
using static EvlaZo.GameHotKey.Widget.GameHotKeyForCustomSlideLine;

namespace EvlaZo
{
    public partial class GameHotKeyDragDlg : Window
    {

        /// <summary>
        /// 校验所有的【操作热键-输入框控件】的输入文本，是否冲突
        /// </summary>
        /// <returns></returns>
        public bool CheckAllInputTextConflict(PublicHotKeyForInputWidget inputWidget)
        {
            // Returns true as soon as any key in InputTextMap is held by more than one input
            // widget. GetSetIsConflictContainsKey is set if any conflicting list holds the given
            // widget; the scan stops once such a list is found.
            bool isConflict = false;
            // The flag is cleared at the start of each scan, so a value left from an earlier call
            // cannot leak into this result.
            this.GetSetIsConflictContainsKey = false;
            foreach (DictionaryEntry entry in this.InputTextMap)
            {
                if (entry.Value == null) continue;
                if (entry.Value is List<PublicHotKeyForInputWidget> list)
                {
                    if (list.Count > 1)
                    {
                        isConflict = true;
                        if (list.Contains(inputWidget))
                        {
                            this.GetSetIsConflictContainsKey = true;
                        }
                        // Until a conflicting list holding inputWidget is found, the scan keeps
                        // going. For example, with A:[w1,w2] and B:[w3,w4] and inputWidget w3, A
                        // sets isConflict but not the flag, and B sets the flag and stops the
                        // loop.
                        if (this.GetSetIsConflictContainsKey) break;
                    }
                }
            }
            return isConflict;
        }

        /// <summary>
        /// Same scan without the flag: it stops at the first list holding more than one widget. An
        /// empty map, null values, non-list values and single-widget lists all give false.
        /// </summary>
        public bool checkAllInputTextConflict()
        {
            bool isConflict = false;
            foreach (DictionaryEntry entry in this.InputTextMap)
            {
                if (entry.Value == null) continue;
                if (entry.Value is List<PublicHotKeyForInputWidget> list)
                {
                    if (list.Count > 1)
                    {
                        isConflict = true;
                        break;
                    }
                }
            }
            return isConflict;
        }

        /// <summary>
        /// 判断当前模式分辨率和当前设备分辨率是否相符
        /// </summary>
        /// <returns>return -true:模式为竖版而设备为横版；return -false:模式为横版而设备为竖版；return -null:其他情况</returns>
        public Nullable<bool> CheckHotResolutionConflict()
        {
            // The first pair asks whether the saved mode is portrait (width < height) while the
            // device is landscape (width > height). For example, a file of 1080x2340 on a device
            // of 2340x1080 returns true.
            bool fileResolution = StorageFileMobileWidth < StorageFileMobileHeight;
            bool deviceResolution = this.getMainForm().getGameControlMode().MobileWidth > this.getMainForm().getGameControlMode().MobileHeight;
            if (fileResolution && deviceResolution)
            {
                return true;
            }
            else
            {
                // The reverse pair: the saved mode is landscape while the device is portrait.
                // Because the comparisons are strict, a square size on either side fails both
                // pairs.
                fileResolution = StorageFileMobileWidth > StorageFileMobileHeight;
                deviceResolution = this.getMainForm().getGameControlMode().MobileWidth < this.getMainForm().getGameControlMode().MobileHeight;
                if (fileResolution && deviceResolution)
                {
                    return false;
                }
            }
            // Null also covers the case where both sides have the same orientation.
            return null;
        }
        /// <summary>
        /// 判断当前设备分辨率和当前模式分辨率是否相符
        /// </summary>
        /// <returns></returns>
        public bool CheckHotResolutionSame()
        {
            // Both dimensions must match exactly, so a rotated match such as 1080x2340 against
            // 2340x1080 gives false.
            bool bw = StorageFileMobileWidth == this.getMainForm().getGameControlMode().MobileWidth;
            bool bh = StorageFileMobileHeight == this.getMainForm().getGameControlMode().MobileHeight;
            return bw && bh;
        }

        

        /// <summary>
        /// Moves the caller's rectangle back inside maxWidth x maxHeight by clamping its X and Y.
        /// </summary>
        public void moveOutOfRange(ref System.Drawing.Rectangle r, int maxWidth, int maxHeight)
        {
            // The rectangle is a struct passed by ref, so these writes change the caller's
            // variable. Each axis is handled on its own. For example, with maxWidth 100, X 90 and
            // Width 20, X becomes 80. A negative X is set to 0 without checking the right edge.
            if (r.X < 0)
            {
                r.X = 0;
            }
            else if (r.X + r.Width > maxWidth)
            {
                r.X = maxWidth - r.Width;
            }
            if (r.Y < 0)
            {
                r.Y = 0;
            }
            else if (r.Y + r.Height > maxHeight)
            {
                r.Y = maxHeight - r.Height;
            }
        }

        public void removeOtherBorder()
        {
            // Walks every StorageImgs entry, skipping null or empty lists.
            foreach (KeyValuePair<string, List<GameHotKeyGridWidget>> current in this.StorageImgs)
            {
                if (current.Value == null) continue;
                List<GameHotKeyGridWidget> value = current.Value;
                if (value != null && value.Count > 0)
                {
                    foreach (GameHotKeyGridWidget image2 in value)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// One KeyPopShow is kept in keysavaTip and reused. While it is visible, a new message is
        /// dropped, not swapped in. The first call builds it with only an OK button.
        /// </summary>
        public void warnTip(string msg)
        {
            if (this.keysavaTip != null)
            {
                if (this.keysavaTip.IsVisible) return;
                this.keysavaTip.ShowNoModeWnd(msg);
            }
            else
            {
                this.keysavaTip = new KeyPopShow(this, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                this.keysavaTip.ShowOnlyOkBtn();
                this.keysavaTip.ShowNoModeWnd(msg);
            }
        }

        /// <summary>
        /// The answer of a key list action (upload, rename) told to the user; rows call it from
        /// their worker threads, so it is shown on the window's own thread. The tipFor* methods
        /// below take the list of the row (1 local, 2 downloaded); both lists share this tip.
        /// </summary>
        public void showTipLabel(string msg, bool isSuccess)
        {
            // BeginInvoke queues warnTip on the window's dispatcher and returns at once, so the
            // calling worker thread does not wait for the popup.
            Dispatcher.BeginInvoke(new Action(() => warnTip(msg)));
        }

        /// <summary>
        /// Each tipFor* method only picks a language string and a success value and passes them to
        /// showTipLabel, so all of them end in the same shared popup.
        /// </summary>
        public void tipForNetworkUnavailable(int listType)
        {
            showTipLabel(CommonHelper.GetLanguageStr("tg.app.tip.no.network"), false);
        }

        public void tipForUploadSuccess(int listType)
        {
            showTipLabel(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.4"), true);
        }

        public void tipForUploadFailed(int listType)
        {
            showTipLabel(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.5"), false);
        }

        public void tipForNameRepeat(int listType)
        {
            showTipLabel(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.1"), false);
        }

        public void tipForNameSuccess(int listType)
        {
            showTipLabel(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.2"), true);
        }

        /// <summary>
        /// A mapping was uploaded: the key list shown in the editor is read again.
        /// </summary>
        public void refreshCloudKeys(bool isNeedClear)
        {
            // The async lambda runs on the UI thread. The dispatcher treats it as done at its
            // first await, so the refresh finishes later than this queued call. When
            // GameHotKeySelectVM is null, nothing happens.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                if (GameHotKeySelectVM != null)
                {
                    await GameHotKeySelectVM.RefreshHotKey();
                }
            }));
        }

        /// <summary>
        /// "Search the key centre" under the lists, offered once rows are shown.
        /// </summary>
        public void ShowKeySearchForAuto(bool isShow)
        {
            // Collapsed, unlike Hidden, frees the space the text took in the layout.
            SearchInKeyCenterText.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The search box of the cloud list; isAll is true when the list shown is not filtered.
        /// </summary>
        public void ShowKeySearchForCloud(bool isAll)
        {
            // The grid is made visible for either value of isAll; HideKeySearchForCloud collapses
            // it again.
            cloudSearchGrid.Visibility = Visibility.Visible;
        }

        public void HideKeySearchForCloud()
        {
            cloudSearchGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Unlike warnTip, this closes and drops any existing tip, so the message is shown even
        /// over a visible one. The new popup left-aligns its text, and warnTip will reuse it later.
        /// </summary>
        public void warnLeftTip(string msg)
        {
            if (this.keysavaTip != null)
            {
                this.keysavaTip.Close();
                this.keysavaTip = null;
            }
            this.keysavaTip = new KeyPopShow(this, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
            this.keysavaTip.ShowOnlyOkBtn();
            this.keysavaTip.ShowNoModeWndLeftAlign(msg);
        }

        public bool IsStateChanged { get => isStateChanged; set => isStateChanged = value; }


        /// <summary>
        /// 保证滑块按键始终和模式分辨率一致
        /// </summary>
        public int getAdaptWidgetSize(int value)
        {
            // The size is multiplied by widgetScale in decimal, and Math.Round uses its default
            // to-even rounding on midpoints. For example, 50 at scale 1.25 gives 62.5, which
            // rounds to 62, while 30 at scale 1.5 gives 45.
            decimal sizeByte = Convert.ToDecimal(value);
            decimal rate = Convert.ToDecimal(widgetScale);
            return (int)Math.Round(rate * sizeByte);
        }

        /// <summary>
        /// 如果是按照专家模式，这是允许是否需要重新保存文件时弹出提示框
        /// </summary>
        public bool NeedNew { get => isNeedNew; set => isNeedNew = value; }
        /// <summary>
        /// 是否要将模式设置为需要VIP的，如果变化则需要重新保存
        /// </summary>
        public bool VipUse { get => isVipUse; set => isVipUse = value; }
        /// <summary>
        /// 值为连联的图片地址
        /// </summary>
        public string ScriptImage { get => scriptImage; set => scriptImage = value; }
        /// <summary>
        /// 设置模式简介
        /// </summary>
        public string ScriptDescription { get => scriptDescription; set { scriptDescription = value; newScriptDescription = value; } }
        /// <summary>
        /// 脚本id
        /// </summary>
        public string ScriptId { get => scriptId; set => scriptId = value; }
        /// <summary>
        /// 脚本详细内容
        /// </summary>
        public string ScriptExplain { get => scriptExplain; set => scriptExplain = value; }
        /// <summary>
        /// 是否是官方热键
        /// </summary>
        public bool OfficialKey { get => isOfficialKey; set => isOfficialKey = value; }
        /// <summary>
        /// 是否是私有脚本分享
        /// </summary>
        public bool PrivateKey { get => isPrivateKey; set => isPrivateKey = value; }
        /// <summary>
        /// 共用的ErrorTip控件，如非必要请使用公共Tip控件
        /// </summary>
        public KeyPopShow ErrorTip
        {
            get
            {
                return errorTip;
            }
            set
            {
                errorTip = value;
            }
        }

        /// <summary>
        /// 清空其他参数，目前有脚本简介，脚本详细
        /// </summary>
        public void clearOtherParams()
        {
            this.ScriptId = "";
            this.ScriptExplain = "";
            // Going through the property also clears newScriptDescription, since its setter writes
            // both fields.
            this.ScriptDescription = "";
        }

        /// <summary>
        /// 用于重新加载托管操作键，用于从一个应用包切换到另一个应用包后，显示操作键
        /// </summary>
        private void reloadControlKey()
        {
            // Runs only when a show window exists. The app object locked for the current one in
            // KeysLock is preferred, with CurrentAppObject as the fallback. That object is then
            // given to both the show window and the game control mode.
            if (this.DevicesMainWindow.getGameHotKeyShowWnd() != null)
            {
                CurrentAppObject tempAppObject = this.DevicesMainWindow.KeysLock.getLockedAppObject(CurrentAppObject);
                if (tempAppObject == null)
                {
                    tempAppObject = CurrentAppObject;
                }
                this.DevicesMainWindow.displayHotKeyShowWnd(tempAppObject);
                if (this.DevicesMainWindow.getGameControlMode() != null)
                {
                    this.DevicesMainWindow.getGameControlMode().setCurrentAppObject(tempAppObject, false);
                }
            }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.ErrorTip = new KeyPopShow(this, CommonHelper.GetLanguageStr("tg.prompt.titlewarn"));
            // Passing true for handledEventsToo makes these handlers run even when another handler
            // already marked the click handled. Window_Unloaded removes the same four.
            this.CloseBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CloseBtn_MouseDown), true);
            this.SaveBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(SaveBtn_MouseDown), true);
            this.ClearBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ClearBtn_MouseDown), true);
            this.BackBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(BackBtn_MouseDown), true);
            // The adorner and the adorner layer above HotKeySetPanel are kept in fields for
            // dragging. GetAdornerLayer returns null when no such layer exists.
            this.m_DragAdorner = new GameHotKeyDragAdorner(this.DIRECTION);
            this.m_AdornerLayer = AdornerLayer.GetAdornerLayer(this.HotKeySetPanel);

            InitUserGuide();
        }

        public void InitUserGuide()
        {
            // The build-tools button is the first guide step. The mode switch found in
            // GameHotKeySelectView is added only when it exists and is visible at this moment.
            _userGuideData = new List<(FrameworkElement, string)>
            {
                (_keyBuildToolsBtn,ResourceHelper.GetString("tg.game.hotkey.user.help.key.bulid"))
            };

            var _IdKeyImport = GameHotKeySelectView.FindName("PART_HotKeySwitch") as FrameworkElement;
            if (_IdKeyImport != null && _IdKeyImport.IsVisible) _userGuideData.Add((_IdKeyImport, ResourceHelper.GetString("tg.game.hotkey.user.help.key.mode.change")));
            // The guide is shown only while setting USER_HELP_GUIDE_SHOW_1 still asks for it. The
            // setting is then cleared, so later loads skip it. Dispatcher.Invoke runs
            // synchronously; on the UI thread, as from Window_Loaded, it runs directly.
            if (GlobalSettingValue.getInstance().GetUserHelpGuideShow(GlobalSettingValue.USER_HELP_GUIDE_SHOW_1))
            {
                // 使用 UI线程供 更新ui
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UserGuideController.Show(_userGuideData);
                    GlobalSettingValue.getInstance().SetUserHelpGuideShow(GlobalSettingValue.USER_HELP_GUIDE_SHOW_1, false);
                }));
            }
        }

        public void RefreshUserGuide()
        {
            // Builds the same list as InitUserGuide, but shows it whatever the setting says and
            // leaves the setting unchanged.
            _userGuideData = new List<(FrameworkElement, string)>
            {
                (_keyBuildToolsBtn,ResourceHelper.GetString("tg.game.hotkey.user.help.key.bulid"))
            };

            var _IdKeyImport = GameHotKeySelectView.FindName("PART_HotKeySwitch") as FrameworkElement;
            if (_IdKeyImport != null && _IdKeyImport.IsVisible) _userGuideData.Add((_IdKeyImport, ResourceHelper.GetString("tg.game.hotkey.user.help.key.mode.change")));
            UserGuideController.Show(_userGuideData);
        }

        public void ShowSmartCastResetTip()
        {
            // Replaces _userGuideData with a single step that points at the smart cast setting.
            _userGuideData = new List<(FrameworkElement, string)>
            {
                (PART_SmartCastSet,ResourceHelper.GetString("tg.connect.popup.tip.hot.key.smart.cast.set.tip"))
            };
            UserGuideController.Show(_userGuideData);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes what Window_Loaded and InitKeysAdaptEvents set up. RemoveHandler with a new
            // delegate still matches, because delegates compare equal by target and method.
            BindingOperations.ClearAllBindings(this);
            this.CommandBindings.Clear();
            this.CloseBtn.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CloseBtn_MouseDown));
            this.SaveBtn.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(SaveBtn_MouseDown));
            this.ClearBtn.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ClearBtn_MouseDown));
            this.BackBtn.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(BackBtn_MouseDown));
            _spacingValSlider.MouseWheel -= _spacingValSlider_MouseWheel;
            _spacingValSlider.ValueChanged -= _spacingValSlider_ValueChanged;
            _addSpacingText_Right.MouseWheel -= _addSpacingText_MouseWheel;
            _addSpacingText_Bottom.MouseWheel -= _addSpacingText_MouseWheel;
            _subSpacingText_Left.MouseWheel -= _subSpacingText_MouseWheel;
            _subSpacingText_Top.MouseWheel -= _subSpacingText_MouseWheel;
            _keysAdaptSetBtn.Click -= _keysAdaptSetBtn_Click;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Forces a full garbage collection as the window closes. The close itself is not
            // cancelled.
            GC.Collect();
        }

        private bool checkLocalSmartResource()
        {
            try
            {
                if (getMainForm().getGameControlMode() != null)
                {
                    // The folder name comes from the package and resolution string, joined to the
                    // smart hot key folder with the platform separator.
                    string packageResolution = getMainForm().getGameControlMode().GetPackageNameAndMobileResolution();

                    if (!StringHelper.IsNullOrEmpty(packageResolution))
                    {
                        string filePath = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + packageResolution;

                        if (Directory.Exists(filePath))
                        {
                            var dirInfo = new DirectoryInfo(filePath);
                            // GetFiles lists only files at the top level, so a folder holding only
                            // subfolders counts as not found.
                            if (dirInfo.GetFiles().Count() > 0)
                            {
                                Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Found smart keys floder. " + packageResolution);
                                return true;
                            }
                        }
                    }
                    // Logged when a game control mode exists but no file was found. A null mode
                    // returns false without a log, and any exception is logged and also gives
                    // false.
                    Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Not found smart keys floder. " + packageResolution);
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Check local smart keys floder error. " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// 获得游戏热键的主窗体
        /// </summary>
        /// <returns></returns>
        public DevicesMainWindow getMainForm()
        {
            return this.DevicesMainWindow;
        }

        /// <summary>
        /// 获得游戏热键的文件名
        /// </summary>
        /// <returns></returns>
        public string getSavedFileName()
        {
            // ---- 保险判断 begin ----
            if (!(savedFileName != null && !"null".Equals(savedFileName)) || savedFileName.Trim() == String.Empty)
            {
                // Null, the literal text "null" and whitespace-only names count as illegal; the
                // null case short-circuits before Trim is called. After logging, checkAppObject is
                // called, and whatever savedFileName holds afterwards is returned.
                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "getSavedFileName - Illegal data found. savedFileName = {" + savedFileName + "}");
                checkAppObject();
            }
            // ---- 保险判断 end ----
            return savedFileName;
        }
        /// <summary>
        /// 将窗体上的半径转换成设备上的半径
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public int switchMobilePointRadius(int r)
        {
            // Scales a radius by the device's short side over the panel's short side. For example,
            // with a panel of 800x450 and a screen of 2340x1080, r 30 gives 30*1080/450 = 72. The
            // multiply comes before the divide, and integer division truncates the result.
            int panelShortSide = 0;
            int panelWidth = (int)HotKeySetPanel.Width;
            int panelHeight = (int)HotKeySetPanel.Height;
            if (panelWidth > panelHeight)
            {
                panelShortSide = panelHeight;
            }
            else
            {
                panelShortSide = panelWidth;
            }
            int screenShortSide = screenResolutionW;
            if (screenResolutionW > screenResolutionH)
            {
                screenShortSide = screenResolutionH;
            }
            try
            {
                // A panel short side of 0 throws DivideByZeroException, which is logged, and r is
                // then returned unchanged.
                return r * screenShortSide / panelShortSide;
            }
            catch (Exception e)
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "switchMobilePointRadius Exception. " + e.ToString());
            }
            return r;
        }
        /// <summary>
        /// 重新加载并且显示当前游戏模式，显示完游戏热键编辑器后重新加载当前模式
        /// </summary>
        public void reloadShowHotkeyDialog()
        {
            // Does nothing unless both the main form and its show window exist. The false argument
            // is passed through to reLoadHotkeysAndShow.
            if (getMainForm() != null && getMainForm().getGameHotKeyShowWnd() != null)
            {
                getMainForm().getGameHotKeyShowWnd().reLoadHotkeysAndShow(false);
            }
        }

        private void LocationFlag_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover swaps the flag image, and MouseLeave puts back the normal one.
            this.locationFlag.Source = LocHover;
        }

        private void LocationFlag_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.locationFlag.Source = LocNormal;
        }

        private void LocationFlag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cross cursor lasts only while the left button is held; button up sets the arrow
            // again.
            this.locationFlag.Cursor = Cursors.Cross;
        }

        private void LocationFlag_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.locationFlag.Cursor = Cursors.Arrow;
        }

        private void OfficialHelpLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Constants.International picks which help page is opened. Any failure to start
                // the browser is swallowed, so the click just does nothing.
                if (Constants.International)
                {
                    Process.Start("https://docs.example/doc/hotkey-help-intl");
                }
                else
                {
                    Process.Start("https://docs.example/doc/hotkey-help");
                }
            }
            catch
            {
            }
        }

        private void MarcoPanel_HelpLink_Click(object sender, RoutedEventArgs e)
        {
            // An empty anchor opens the course page itself, with no section.
            OpenHelpLinkByAnchor("");
        }

        private void OpenHelpLinkByAnchor(String anchor)
        {
            try
            {
                // The course address is formatted with the language flag of the official site, and
                // the anchor is appended after the formatted text.
                string helpLinkLang = String.Format(GameHotkeyConstant.MACRO_COURSE_URL, LanguageUtil.getLangFlagForOfficialWeb());
                System.Diagnostics.Process.Start(helpLinkLang + anchor);
            }
            catch (Exception)
            {
            }
        }
        private bool GetGamehotkeyTipState()
        {

            // A missing or empty setting counts as false; otherwise only "true", in any letter
            // case, gives true.
            string value = getMainForm().MobileSettingValue.getSettingValue(GameHotkeyConstant.IS_GAMEHOTKEY_HELP_TIP);
            if (StringHelper.IsNullOrEmpty(value)) return false;
            else return StringHelper.EqualsIgnoreCase("true", value);
        }

        private void OpenImportPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The folder is created if it is missing and then opened through the shell on a
            // background thread, so the UI does not wait. IsBackground keeps that thread from
            // holding the process open.
            Thread initThread = new Thread(new ThreadStart(() =>
            {
                //路径不存在，则创建
                if (!Directory.Exists(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER))
                {
                    Directory.CreateDirectory(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER);
                }

                //任务在新线程操作，并打开对应的目录
                Process.Start(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER);
            }));
            initThread.IsBackground = true;
            initThread.Start();
        }

        private void CloseAdvBtn_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the share advert grid and frees its layout space.
            this.shareAdvGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 判断是否在自定义Tab模式下
        /// </summary>
        /// <returns></returns>
        public bool IsOnTabAuto()
        {
            // Each IsOnTab* method returns the matching mode flag of MobileSettingValue on the
            // main form.
            if (getMainForm().MobileSettingValue.isOnKeyAutoMode())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断是否在云端中心Tab模式下
        /// </summary>
        /// <returns></returns>
        public bool IsOnTabCloud()
        {
            if (getMainForm().MobileSettingValue.isOnKeyCloudMode())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断是否在下载Tab模式下
        /// </summary>
        /// <returns></returns>
        public bool IsOnTabDownloaded()
        {
            if (getMainForm().MobileSettingValue.isOnKeyDownloadMode())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断是否在官方Tab模式下
        /// </summary>
        /// <returns></returns>
        public bool IsOnTabOffical()
        {
            if (getMainForm().MobileSettingValue.isOnKeyOfficalMode())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 滑条的设置 ：

        public StringBuilder TempSlodePointStr
        {
            get { return _TempSlidePointsStr; }
            set { _TempSlidePointsStr = value; }
        }

        /// <summary>
        /// 是否打开智能脚本的方法 ,
        /// true： 则说明打开智能脚本 ， false ： 则说明关闭智能脚本。
        /// </summary>
        public bool IsOpenSmartFunc
        {
            get { return isOpenSmartFunc; }
            set { isOpenSmartFunc = value; }
        }

        /// <summary>
        /// 滑动范围控件，用于校验自定义滑条是否超出范围的标识。
        /// </summary>
        /// <returns>return true:滑出了范围 ；反正则没有 </returns>
        public bool SlideRangelFlag
        {
            get { return _SlideRangelFlag; }
            set { _SlideRangelFlag = value; }
        }

        /// <summary>
        /// 滑动范围控件的笛卡尔坐标点 
        /// </summary>
        public Point Check_Pos
        {
            get { return _check_Pos; }
            set { _check_Pos = value; }
        }
        /// <summary>
        ///  x方向的最大距离 
        /// </summary>
        public double Check_Len_X
        {
            get { return _check_len_x; }
            set { _check_len_x = value; }
        }
        /// <summary>
        ///  y方向的最大距离 
        /// </summary>
        public double Check_Len_Y
        {
            get { return _check_len_y; }
            set { _check_len_y = value; }
        }

        /// <summary>
        /// 用于一个按键拖动时候的，检验滑块的范围。
        /// </summary>
        /// <param name="oldMovePos">上个坐标</param>
        /// <param name="newMovePos">当前的坐标</param>
        /// <param name="leng">在特定方向滑条的范围控件长度</param>
        /// <returns></returns>
        private bool CheckSlideRangle(Point oldMovePos, Point newMovePos, double leng)
        {
            // The flag is reset, then the totals so far are tested before this move is added. For
            // example, with leng 100 and Check_Len_X at 95, a move of 10 raises the total to 105
            // but returns false; the next call returns true and redraws the panel.
            SlideRangelFlag = false;

            if (Check_Len_X > leng || Check_Len_Y > leng)
            {
                this.HotKeySetPanel.InvalidateVisual();
                this.SlideRangelFlag = true;
                return SlideRangelFlag; //已经滑出范围了
            }

            // 半径方向的情况 , 这里用鼠标移动的距离 
            double x = Math.Abs(newMovePos.X - oldMovePos.X);
            double y = Math.Abs(newMovePos.Y - oldMovePos.Y);

            // 确定最大绝对值方向的滑动范围
            Check_Len_X += x;
            Check_Len_Y += y;
            return SlideRangelFlag;
        }

        /// <summary>
        /// 实现窗体的拖动功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // 拖动总控开关是否打开。
                if (IsNeedDragMove)
                {

                    // DragMove throws when the left button is not pressed. The exception is
                    // swallowed, so the press is ignored.
                    this.DragMove();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 加载当前滑条存储的自定义自条点坐标
        /// </summary>
        /// <param name="cusline"></param>
        /// <param name="isNeedConver">是否坐标转换（true ： 是的，false : 不需要） </param>
        /// <returns></returns>
        private void LoadCustomSlidePoints(GameHotKeyForCustomSlideLine cusline, bool isNeedConver = true)
        {
            // The stored text is a list of "x y t" entries split by SEPARATOR_CHAR. Empty text
            // returns before the caches are touched, so earlier points stay in place.
            if (string.IsNullOrWhiteSpace(cusline.GetSetPointSlideStr))
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "The custom slide points is empty");
                return; // 没有点坐标
            }

            try
            {
                string[] spoints = cusline.GetSetPointSlideStr.Split(GameHotkeyConstant.SEPARATOR_CHAR);
                if (null == spoints || spoints.Length == 0)
                {
                    Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "The custom slide points length is 0");
                    return;//点坐标点为空
                }

                // Both caches are cleared only after the split succeeds, so the path and its
                // delays are rebuilt from nothing.
                cusline.PointsCache.Segments.Clear();
                cusline.DelayCache.Clear();

                decimal nowHotKeyShowWdith = Convert.ToDecimal(this.HotKeySetPanel.Width);
                decimal nowHotKeyShowHeight = Convert.ToDecimal(this.HotKeySetPanel.Height);
                decimal nowHotKeyProjectWidth = Convert.ToDecimal(this.StorageFileMobileWidth);
                decimal nowHotKeyProjectHeight = Convert.ToDecimal(this.StorageFileMobileHeight);

                // The ratio is the panel size over the saved mode's size, rounded to 5 decimals.
                // For example, a panel 960 wide and a mode 1920 wide give 0.5, so a stored x of
                // 1000 is shown at 500.
                decimal nowDevWidthToShowWidthRatio = Math.Round(nowHotKeyShowWdith / nowHotKeyProjectWidth, 5);
                decimal nowDevHeightToShowHeightRatio = Math.Round(nowHotKeyShowHeight / nowHotKeyProjectHeight, 5);

                int ih = 0;
                foreach (string sp in spoints)
                {
                    // Empty entries, such as the one after the trailing separator that
                    // SaveCustomSlidePoints writes, are skipped.
                    if (sp == String.Empty)
                    {
                        continue;
                    }
                    string[] itemps = sp.Split(' '); //xx yy tt
                    // Entries with fewer than three parts are skipped; any parts past the third
                    // are ignored.
                    if (itemps.Length < 3) // 如果不满足 xx yy tt则跳出， 坐标点已经损坏
                    {
                        continue;
                    }
                    // A part that will not parse throws. The catch logs it and ends the loop, so
                    // the points read so far stay in the caches.
                    double x = Double.Parse(itemps[0]);
                    double y = Double.Parse(itemps[1]);
                    int t = Int32.Parse(itemps[2]);

                    //转换成显示的坐标。
                    if (isNeedConver)
                    {
                        decimal tx = Convert.ToDecimal(x);
                        decimal ty = Convert.ToDecimal(y);

                        // The int cast truncates after the 5-decimal round, so a scaled value of
                        // 500.7 becomes 500.
                        x = (int)Math.Round(tx * nowDevWidthToShowWidthRatio, 5);
                        y = (int)Math.Round(ty * nowDevHeightToShowHeightRatio, 5);
                    }
                    Point p = new Point(x, y);

                    // The first good entry becomes the path's start point. Setting ih to -1 makes
                    // every later entry a LineSegment.
                    if (ih == 0)
                    {
                        cusline.PointsCache.StartPoint = p;
                        ih = -1;
                    }
                    else
                    {
                        cusline.PointsCache.Segments.Add(new LineSegment(p, true));
                    }
                    // A delay is stored for every point, the start included, so DelayCache holds
                    // one more entry than Segments.
                    cusline.DelayCache.Add(t);
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "The custom slide points load err." + ex.Message);
            }
        }


        /// <summary>
        /// 保存当前滑条存储的自定义自条点坐标
        /// </summary>
        /// <param name="cusline"></param>
        /// <returns></returns>
        private string SaveCustomSlidePoints(GameHotKeyForCustomSlideLine cusline)
        {
            // An unedited line returns its stored string exactly as it was, with no conversion.
            if (!cusline.IsNeedReSaved)
            {
                return cusline.GetSetPointSlideStr; // 没修改过，则返回原先的。
            }

            try
            {
                // 设备的分辨率
                decimal devMobilewidth = Convert.ToDecimal(this.screenResolutionW);
                decimal devMobileheight = Convert.ToDecimal(this.screenResolutionH);

                // 当前的设备显示的区域
                decimal nowDevWidth = Convert.ToDecimal(this.HotKeySetPanel.Width);
                decimal nowDevHeight = Convert.ToDecimal(this.HotKeySetPanel.Height);

                decimal nowDevWidthToShowWidthRatio = Math.Round(devMobilewidth / nowDevWidth, 5); // 转换比例
                decimal nowDevHeightToShowHeightRatio = Math.Round(devMobileheight / nowDevHeight, 5);

                // The builder is reused across saves, so it is cleared first to hold only this
                // line's text.
                cusline.TempCacheSB.Clear();

                // The start point is written first with the first delay, then every segment.
                Point startPoint = cusline.PointsCache.StartPoint;
                // An empty DelayCache throws here. The catch logs it, and the empty builder's text
                // is returned.
                cusline.TempCacheSB.Append((int)Math.Round(nowDevWidthToShowWidthRatio * Convert.ToDecimal(startPoint.X), 5)).Append(" ")
                    .Append((int)Math.Round(nowDevHeightToShowHeightRatio * Convert.ToDecimal(startPoint.Y), 5)).Append(" ")
                    .Append(cusline.DelayCache[0]).Append(GameHotkeyConstant.SEPARATOR_CHAR);
                for (int i = 0; i < cusline.PointsCache.Segments.Count; i++)
                {
                    PathSegment pg = cusline.PointsCache.Segments[i]; // 找到moveTo node
                    // A segment that is not a LineSegment writes nothing, but its delay slot i + 1
                    // is still passed over.
                    LineSegment item = pg as LineSegment;
                    if (item != null)
                    {
                        Point point = item.Point; // (x y ) =》对应 xx yy 
                        // DelayCache holds the start point's delay first, so segment i uses
                        // entry i + 1.
                        int delay = cusline.DelayCache[i + 1]; //tt

                        // 下面进行坐标的转换
                        decimal _oldvalueX = Convert.ToDecimal(point.X);
                        decimal _oldvalueY = Convert.ToDecimal(point.Y);

                        int valueX = (int)Math.Round(nowDevWidthToShowWidthRatio * _oldvalueX, 5);
                        int valueY = (int)Math.Round(nowDevHeightToShowHeightRatio * _oldvalueY, 5);

                        cusline.TempCacheSB.Append(valueX).Append(" ").Append(valueY).Append(" ")
                            .Append(delay).Append(GameHotkeyConstant.SEPARATOR_CHAR);

                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "The custom slide line save err." + ex.Message);
            }

            // The text ends with a separator after the last point. After an exception it holds
            // only the entries written before the failure.
            return cusline.TempCacheSB.ToString();
        }

        #endregion

        /// <summary>
        /// 用户选取的方式，包括选取方格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Rectangle)
            {
                try
                {
                    Rectangle item = sender as Rectangle;
                    if (item != null)
                    {
                        // IndexOf is 0-based, so adding 1 makes the position 1-based; a rectangle
                        // not in the grid gets 0.
                        int index = this._uniformGridControl.Children.IndexOf(item) + 1;

                        int selected = index;
                        int row = 1;
                        // Positions before the first row's last cell are in row 1 as they are.
                        // Columns of 0 would make the modulo below throw, which is caught and
                        // logged.
                        if (index < this._uniformGridControl.Columns)
                        {
                            //这里可以默认，因为行是1
                        }
                        else
                        {
                            int remainder = index % _uniformGridControl.Columns;
                            int quotient = (int)Math.Floor((double)(index / _uniformGridControl.Columns));

                            // A remainder of 0 means the last column of row quotient. For example,
                            // with 4 columns, position 8 gives column 4, row 2, and position 7
                            // gives remainder 3, so column 3, row 2.
                            if (remainder == 0)
                            {
                                selected = _uniformGridControl.Columns;
                                row = quotient;
                            }
                            else
                            {
                                selected = remainder;
                                row = quotient + 1;
                            }
                        }
                        this._custom_Grid_Column_Selected.Text = selected.ToString();
                        this._custom_Grid_Row_Selected.Text = row.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "user selected image seek rect err..." + ex.ToString());
                }

            }
        }

        private void uniformGridControlClose_Click(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the layout space of both panels, unlike Collapsed.
            if (this._gridControl.IsVisible)
            {
                this._gridControl.Visibility = Visibility.Hidden;
            }
            if (this._colorControlGrid.IsVisible)
            {
                this._colorControlGrid.Visibility = Visibility.Hidden;
            }
        }

        private void Input_Sim_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Text holding anything other than digits or '.' is marked handled, so it is not
            // inserted. This filter does not count dots; the key handler stops a second one.
            Regex r = new Regex("[^0-9.]+");
            e.Handled = r.IsMatch(e.Text);
        }

        private void Input_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only digits get through this filter.
            Regex r = new Regex("[^0-9]+");
            e.Handled = r.IsMatch(e.Text);
        }


        private void Input_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox item = sender as TextBox;
            // Numpad digits, the numpad decimal key and Tab are let through. A decimal is blocked
            // when the text already holds a '.'.
            if (((int)Key.NumPad0 <= (int)e.Key && (int)e.Key <= (int)Key.NumPad9)
                || e.Key == Key.Decimal || e.Key.ToString() == "Tab")
            {
                if (item.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else if (((int)Key.D0 <= (int)e.Key && (int)e.Key <= (int)Key.D9)
                || e.Key == Key.OemPeriod)
            {
                // The Shift-only test matches only when Shift is the sole modifier held.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift) // 这样按键不允许使用  shift + . 避免小数点输入问题
                {
                    e.Handled = true;
                }
                else
                {
                    // A second period from the main keyboard is blocked, as is a second one on the
                    // numpad.
                    if (item.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
            }
            else
            {
                // Every other key is blocked, except Backspace, Delete and the arrow keys.
                e.Handled = !(e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left
                    || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down);
            }
        }


        private void Input_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox item = sender as TextBox;
                // The value is clamped to 1..4 and written back to the box. For example, typing 7
                // shows 4 and sets 4 columns.
                int limit_max = 4;
                int limit_min = 1;
                if (null != item.Text && item.Text != "" && item.Text != string.Empty)
                {
                    // int.Parse throws on text it cannot read, such as "1.5".
                    int value = int.Parse(item.Text);
                    if (value <= limit_max && value >= limit_min)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        if (value > limit_max)
                        {
                            value = limit_max;
                        }
                        else if (value < limit_min)
                        {
                            value = limit_min;
                        }
                        item.Text = value.ToString();
                        e.Handled = true;
                    }

                    // The value, clamped or not, is applied to the grid's columns or rows as the
                    // box's Tag selects; other tags change nothing.
                    switch (item.Tag.ToString())
                    {
                        case "COLUMN":
                            _uniformGridControl.Columns = value;
                            break;  // 列
                        case "ROW":
                            _uniformGridControl.Rows = value;
                            break;  // 行
                        default:
                            break;  // 其他
                    }
                }
            }
        }

        private void RectSelectedButton_Click(object sender, RoutedEventArgs e)
        {
            // Only one of the colour and grid panels is visible at a time: the colour panel is
            // hidden before the grid is shown.
            if (this._colorControlGrid.IsVisible)
            {
                this._colorControlGrid.Visibility = Visibility.Hidden;
            }
            if (!this._gridControl.IsVisible)
            {
                this._gridControl.Visibility = Visibility.Visible;
            }
        }

        private void ColorEditPanelButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the macro panel together with the background colour panel inside it.
            this.MarcoSetPanel.Visibility = Visibility.Visible;
            this._panelBackgroundColor.Visibility = Visibility.Visible;
        }
        /// <summary>
        ///  判断此按键是否是区分大小写的系统策略按键
        /// </summary>
        /// <param name="keyCode">按键</param>
        /// <returns></returns>
        public bool isSetSystemKey(string keyCode)
        {
            // The check is left to SettingsManager.ShortCutKeyConflictCheck; with no settings
            // manager, the key is not treated as a system key.
            if (this.getMainForm().ConnectMain.SettingsManager != null)
            {
                return this.getMainForm().ConnectMain.SettingsManager.ShortCutKeyConflictCheck(keyCode);
            }
            return false;

        }

        #region 键位微调

        private void InitKeysAdaptEvents()
        {
            // Each call adds one more subscription of each handler, and Window_Unloaded removes
            // one of each.
            _spacingValSlider.MouseWheel += _spacingValSlider_MouseWheel;
            _spacingValSlider.ValueChanged += _spacingValSlider_ValueChanged;
            _addSpacingText_Right.MouseWheel += _addSpacingText_MouseWheel;
            _addSpacingText_Bottom.MouseWheel += _addSpacingText_MouseWheel;
            _subSpacingText_Left.MouseWheel += _subSpacingText_MouseWheel;
            _subSpacingText_Top.MouseWheel += _subSpacingText_MouseWheel;
            _keysAdaptSetBtn.Click += _keysAdaptSetBtn_Click;

            // The saved spacing is set after the ValueChanged subscription, so
            // _spacingValSlider_ValueChanged runs when the value differs. A missing value is
            // skipped, and text that will not parse is swallowed, leaving the slider unchanged.
            try
            {
                string value = getMainForm().MobileSettingValue.getSettingValue("KEYS_ADJUST_SPACING_VAL");
                if (!StringHelper.IsNullOrEmpty(value))
                {
                    _spacingValSlider.Value = int.Parse(value);
                }
            }
            catch (Exception)
            { }
        }

        private void _keysAdaptSetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the spacing popup. Focus is moved to it only when it opens.
            if (_spacingPopup.IsOpen)
            {
                _spacingPopup.IsOpen = false;
            }
            else
            {
                _spacingPopup.IsOpen = true;
                _spacingPopup.Focus();
            }
        }

        #endregion
    }
}
