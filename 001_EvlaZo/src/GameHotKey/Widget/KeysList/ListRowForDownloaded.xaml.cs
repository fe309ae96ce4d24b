/*
 * Shows one downloaded hotkey script as a selectable row in the downloaded-keys list. The
 * constructor parses the server JSON into id, title, description, file name, image, script and VIP
 * flag, and selects the row itself when its file name matches the saved setting. Selecting a row
 * registers it as the list's current row, copies its data into the list's drag window and resets
 * that window, so rows coordinate through the list's selection. Renaming swaps the show and edit
 * labels, runs a conflict check in changeTitle, and saves the title to file when the edit box
 * loses focus. Upload, share, delete, view-image and clipboard actions first select the row, then
 * pass guards and confirmation popups.
 */
using System;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.CustomCenter;
using EvlaZo.GameHotKey.DragControl;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    public partial class ListRowForDownloaded : UserControl
    {
        /// <summary>
        /// Owning list; it supplies the current selection, name checks and the drag window, and
        /// every method that touches selection or the drag window reads it.
        /// </summary>
        private GameHotKeyDragTabitemKeysDownloaded normalList;

        /// <summary>
        /// The single confirmation or notice popup this row has open; hideTipWnd hides it before a
        /// new one is created, so at most one is tracked at a time.
        /// </summary>
        private KeyPopShow tipShow;

        /// <summary>
        /// Kept so that opening the share window again closes the earlier instance first.
        /// </summary>
        private ShareKeyWnd shareKeyWnd;

        private NeedBindMobileTip needBindMobileTip;

        private NeedRegisterAndBindMobileTip needRegisterAndBindMobile;

        private bool isSelected = false;

        private bool isCurrentOfficialKeyOnPc = false;

        private string id = "";

        private bool isShowUpdateFlag = true;

        private string title = "";

        private string desc = "";

        private bool isVip = false;

        private string fileName = "";

        private string script = "";

        /// <summary>
        /// Key to value table built from the script text by scriptToMap, or replaced by the saved
        /// file's table after a save-then-upload.
        /// </summary>
        private ConcurrentDictionary<string, object> hotkeys;

        private string keyImage = "";

        /// <summary>
        /// Extra width added to every panel and label width in UpdateUI.
        /// </summary>
        private int everyBtnWidth = 20;

        /// <summary>
        /// Last title known to be stored (loaded from JSON, saved to file or accepted by the
        /// server); comparing it with Title tells whether a rename is still unsaved.
        /// </summary>
        private string initTitle = "";

        public ListRowForDownloaded(JObject json, GameHotKeyDragTabitemKeysDownloaded setNormalList)
        {
            // Must be assigned before parsing, because changeTitle and the VIP check inside
            // ParsingJsonResult go through the list and its drag window.
            this.NormalList = setNormalList;

            this.InitializeComponent();
            // On first parse Title is still empty, so changeTitle skips the name conflict check
            // and takes the JSON title as given.
            this.ParsingJsonResult(json);

            this.showLabel.Text = this.Title;
            this.showLabel.ToolTip = this.showLabel.Text;
            this.editLabel.Text = this.Title;
            this.ToolTip = this.Title;
            // Restores the earlier selection: it only fires while the list has no selected row yet
            // and a drag window exists, and only for the row whose file name equals the stored
            // download key file, ignoring case.
            if (this.NormalList.getCurSelRow() == null && this.NormalList.DragWnd != null && StringHelper.EqualsIgnoreCase(SettingValue.getInstance().getUseDownloadKeyFile(), this.FileName))
            {
                this.doClickToSelected();
                // Refreshes the drag window's description for this newly selected row when
                // download mode is on.
                if (SettingValue.getInstance().isOnKeyDownloadMode())
                {
                    this.UpdateDragWndScriptDescription();
                }
            }

            this.UpdateUI();
        }

        /// <summary>
        /// Sizes the row by whether a key image file exists and whether the VIP flag shows. With
        /// everyBtnWidth at 20: image and VIP give panel 190 and labels 120; image only gives 190
        /// and 170; no image with VIP gives 210 and 140; neither gives 210 and 190. The image costs
        /// 20 pixels and the VIP flag 50.
        /// </summary>
        private void UpdateUI()
        {
            // The image only counts when the name is non-empty and the file exists in the download
            // folder.
            if (!StringHelper.IsNullOrEmpty(this.KeyImage) && System.IO.File.Exists(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + this.KeyImage))
            {
                Log.UserErr("Key image found. image={" + this.KeyImage + "}");
                this.viewImage.Visibility = System.Windows.Visibility.Visible;
                this._showPanel1.Width = (double)(170 + this.everyBtnWidth);
                if (this.IsVip)
                {
                    this.vipFlag.Visibility = System.Windows.Visibility.Visible;
                    this.showLabel.Width = (double)(100 + this.everyBtnWidth);
                    this.editLabel.Width = this.showLabel.Width;
                }
                else
                {
                    this.vipFlag.Visibility = System.Windows.Visibility.Collapsed;
                    this.showLabel.Width = (double)(150 + this.everyBtnWidth);
                    this.editLabel.Width = this.showLabel.Width;
                }
            }
            else
            {
                this._showPanel1.Width = (double)(190 + this.everyBtnWidth);
                if (this.IsVip)
                {
                    this.vipFlag.Visibility = System.Windows.Visibility.Visible;
                    this.showLabel.Width = (double)(120 + this.everyBtnWidth);
                    this.editLabel.Width = this.showLabel.Width;
                }
                else
                {
                    this.vipFlag.Visibility = System.Windows.Visibility.Collapsed;
                    this.showLabel.Width = (double)(170 + this.everyBtnWidth);
                    this.editLabel.Width = this.showLabel.Width;
                }
            }
        }

        /// <summary>
        /// Fills the row's fields from the server JSON. Missing or empty keys come back as empty
        /// strings. An exception stops parsing at that step and leaves later fields at their
        /// defaults.
        /// </summary>
        private void ParsingJsonResult(JObject json)
        {
            try
            {
                this.id = this.getValueByKey(json, "id");
                this.initTitle = this.getValueByKey(json, "scriptDescription");
                // Goes through changeTitle so the drag window's description is updated as well;
                // Title is still empty here, so no rename happens.
                this.changeTitle(this.initTitle);
                this.desc = this.getValueByKey(json, "scriptExplain");
                this.FileName = this.getValueByKey(json, "fileName");
                this.KeyImage = this.getValueByKey(json, "keyImage");
                // A script with no description gets the localized default name instead.
                if (StringHelper.IsNullOrEmpty(this.Title))
                {
                    this.changeTitle(CommonHelper.GetLanguageStr("tg.hotkey.setting.download.global.defname"));
                }

                this.script = this.getValueByKey(json, "script");
                this.hotkeys = this.scriptToMap(this.script);
                if (json.ContainsKey("isVip"))
                {
                    // The raw isVip value is parsed as an int, falling back to 0 when it is not
                    // numeric, and the user handler decides what counts as VIP.
                    this.isVip = this.NormalList.DragWnd.getMainForm().getWebUserHandler()
                        .isVipCheck(StringHelper.ParseInt(this.getValueByKey(json, "isVip"), 0));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns a script of "\r\n"-separated "key=value" lines into a table. For
        /// "A=Space\r\nB\r\nC=x=y", A maps to "Space" and B to "", and C is dropped because
        /// splitting on '=' gives three parts. An empty line gives one empty part and is passed on
        /// as an empty key.
        /// </summary>
        private ConcurrentDictionary<string, object> scriptToMap(string script)
        {
            var map = new ConcurrentDictionary<string, object>();
            if (!StringHelper.IsNullOrEmpty(script))
            {
                try
                {
                    // Only the exact "\r\n" sequence separates lines, so a script joined with "\n"
                    // alone stays a single line.
                    var lineSeperator = "\r\n";
                    var lines = Regex.Split(script, lineSeperator, RegexOptions.IgnoreCase);
                    foreach (var line in lines)
                    {
                        var sides = line.Split('=');
                        if (sides != null)
                        {
                            if (sides.Length == 1)
                            {
                                Constants.addDataToTable(map, sides[0], "");
                            }
                            else if (sides.Length == 2)
                            {
                                Constants.addDataToTable(map, sides[0], sides[1]);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("scriptToMap - Exception.  " + e);
                }
            }

            return map;
        }

        /// <summary>
        /// Gives the token's string form when the key exists and its value is not empty, otherwise
        /// "", so callers never receive null.
        /// </summary>
        private string getValueByKey(JObject json, string key)
        {
            if (json.ContainsKey(key) && !StringHelper.IsNullOrEmpty(json.GetValue(key)))
            {
                return json.GetValue(key).ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Clicking the row that is already selected commits any name being edited; clicking
        /// another row selects it, lets the list refresh the other rows and, when a drag window
        /// exists, loads this script into it.
        /// </summary>
        public void doClickToSelected()
        {
            if (this.IsSelected)
            {
                // 已经在选中的选项上再次单击选中操作框
                this.clearTheInputs();
            }
            else
            {
                // 在没有选中的选项上单击选中
                this.setForSelected();
                this.NormalList.doUpdateForSelState();
                // 同步脚本
                if (this.NormalList.DragWnd != null)
                {
                    this.loadKeysOnUI();
                }
            }
        }

        /// <summary>
        /// Only runs in download mode. It stores this file name as the one to restore, copies the
        /// row's data into the drag window, and clears its official, private, force-close and new
        /// flags before resetting it.
        /// </summary>
        public void loadKeysOnUI()
        {
            if (!SettingValue.getInstance().isOnKeyDownloadMode())
            {
                return;
            }

            Log.UserInfo("doClickToSelected - select the fileName: " + this.FileName);
            SettingValue.getInstance().saveUseDownloadKeyFile(this.FileName);
            this.NormalList.DragWnd.SavedFileName = this.FileName;

            this.UpdateDragWndScriptDescription();

            // Turns each literal backslash-r backslash-n sequence into backslash, backslash, n;
            // for example the text a\r\nb becomes a\\nb.
            this.NormalList.DragWnd.ScriptExplain = this.Desc.Replace("\\r\\n", "\\\\n");
            this.NormalList.DragWnd.ScriptId = this.Id;
            this.NormalList.DragWnd.OfficialKey = false;
            this.NormalList.DragWnd.PrivateKey = false;
            this.NormalList.DragWnd.NeedForceClose = false;
            this.NormalList.DragWnd.VipUse = this.IsVip;
            this.NormalList.DragWnd.ScriptImage = this.KeyImage;
            this.NormalList.DragWnd.NeedNew = false;

            this.NormalList.DragWnd.doResetWork(false, false, false);

            // Called last so that loading the script is not counted as a user change; uploadHotkey
            // reads IsStateChanged to decide whether to save first.
            this.NormalList.DragWnd.setStateNoChanged();
        }

        /// <summary>
        /// Before taking the selection, the previous row is asked to reset its title when the name
        /// shown differs from its stored initTitle.
        /// </summary>
        private void setForSelected()
        {
            if (this.NormalList.getCurSelRow() != null)
            {
                var lastSelectedRow = this.NormalList.getCurSelRow();
                if (!lastSelectedRow.initTitle.Equals(lastSelectedRow.Title))
                {
                    lastSelectedRow.resetTitle();
                }
            }

            this.IsSelected = true;
            this.NormalList.setCurSelRow(this);

            // Commits any open edit before switching back to the display label.
            this.clearTheInputs();
            this.showLabel.Visibility = System.Windows.Visibility.Visible;
            this.editLabel.Visibility = System.Windows.Visibility.Collapsed;
            this.selectedStatus.Visibility = System.Windows.Visibility.Visible;

            // A resource reference keeps the background following theme brush changes instead of a
            // fixed colour.
            this.SetResourceReference(BackgroundProperty, "RowSelectedBackgroundBrush");
            this.Opacity = 0.7;
        }

        /// <summary>
        /// Commits an open edit first, then copies the shown name back into the edit box. Hidden
        /// rather than Collapsed keeps the selection marker's space in the layout, so the row does
        /// not shift.
        /// </summary>
        public void setForUnSelected()
        {
            this.IsSelected = false;
            this.clearTheInputs();
            this.showLabel.Visibility = System.Windows.Visibility.Visible;
            this.editLabel.Text = this.showLabel.Text.ToString();
            this.editLabel.Visibility = System.Windows.Visibility.Collapsed;
            this.selectedStatus.Visibility = System.Windows.Visibility.Hidden;

            this.SetResourceReference(BackgroundProperty, "ContentBackgroundBrush");
            this.Opacity = 1;
        }

        /// <summary>
        /// Only acts while the edit box is visible, so a row that is not being edited is left
        /// alone.
        /// </summary>
        public void clearTheInputs()
        {
            // 输入框出于编辑状态
            if (this.editLabel.IsVisible)
            {
                this.clearTheInputsHandler();
            }
        }

        public void clearTheInputsHandler()
        {
            // 设置显示的名称等于新输入的名称
            this.showLabel.Text = this.editLabel.Text;
            this.showLabel.ToolTip = this.showLabel.Text;
            this.editLabel.Visibility = System.Windows.Visibility.Collapsed;
            this.showLabel.Visibility = System.Windows.Visibility.Visible;
            // The title passes through changeTitle last, which may replace the typed name with the
            // one the list returns and write it back into both labels.
            this.changeTitle(this.showLabel.Text.ToString());
        }

        private void doClickToSelected_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The second press of a double-click has ClickCount 2 and is ignored, so it does not
            // re-run selection and commit the edit box that the double-click handler opens.
            if (e.ClickCount == 1)
            {
                this.doClickToSelected();
            }
        }

        public bool IsSelected { get => this.isSelected; set => this.isSelected = value; }

        public bool IsCurrentOfficialKeyOnPc { get => this.isCurrentOfficialKeyOnPc; set => this.isCurrentOfficialKeyOnPc = value; }

        public string Id { get => this.id; set => this.id = value; }

        public bool IsShowUpdateFlag { get => this.isShowUpdateFlag; set => this.isShowUpdateFlag = value; }

        public string Title { get => this.title; set => this.title = value; }

        public string Desc { get => this.desc; set => this.desc = value; }

        public bool IsVip { get => this.isVip; set => this.isVip = value; }

        public string FileName { get => this.fileName; set => this.fileName = value; }

        public string Script { get => this.script; set => this.script = value; }

        public ConcurrentDictionary<string, object> Hotkeys { get => this.hotkeys; set => this.hotkeys = value; }

        public GameHotKeyDragTabitemKeysDownloaded NormalList { get => this.normalList; set => this.normalList = value; }

        public string KeyImage { get => this.keyImage; set => this.keyImage = value; }

        /// <summary>
        /// Selects the row first; the image only opens when the row is enabled and names an image,
        /// and a missing file shows a localized warning instead.
        /// </summary>
        private void viewImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.doClickToSelected();

            if (!this.IsEnabled || StringHelper.IsNullOrEmpty(this.KeyImage))
            {
                return;
            }

            // 查看官方图片
            var path = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + this.KeyImage;
            if (!System.IO.File.Exists(path))
            {
                Log.UserErr("viewImage - image not found. path=" + path);
                this.NormalList.DragWnd.warnTip(CommonHelper.GetLanguageStr("tg.hotkey.warn.key.image.not.found"));
                return;
            }

            // Invoke on the application dispatcher runs the viewer on the UI thread and waits for
            // it to finish.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ImageHelper.ViewOrignalImage(path);
            }));
        }

        /// <summary>
        /// Selects the row, then leaves unless the row is enabled and the user passes the VIP
        /// check; the network check and popup come next.
        /// </summary>
        private void uploadKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.doClickToSelected();

            if (!this.listRowForDownloaded.IsEnabled)
            {
                return;
            }

            if (!AppCenterConstant.checkIsVip(NormalList.DragWnd))
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.addPrivateHotkey();
            }));
        }

        /// <summary>
        /// Without a server connection it shows a close-only notice; otherwise it continues to
        /// uploadHotkey, which repeats the network and VIP checks.
        /// </summary>
        private void addPrivateHotkey()
        {
            // Check the network
            if (!this.NormalList.DragWnd.getMainForm().getWebUserHandler().checkServerNetConn())
            {
                this.hideTipWnd();
                this.tipShow = new KeyPopShow(this.NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                this.tipShow.ShowOnlyCloseBtn();
                this.tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.app.tip.no.network"));
                return;
            }

            this.uploadHotkey();
        }

        /// <summary>
        /// Asks for confirmation before uploading. If the drag window has unsaved changes, OK saves
        /// them first (NeedSave); otherwise OK uploads the row's current script as is (NoSave).
        /// Without a drag window, a connection or VIP nothing is shown.
        /// </summary>
        public void uploadHotkey()
        {
            if (this.NormalList.DragWnd == null)
            {
                return;
            }

            if (!this.NormalList.DragWnd.getMainForm().getWebUserHandler().checkServerNetConn())
            {
                this.NormalList.DragWnd.tipForNetworkUnavailable(2);
                return;
            }

            if (AppCenterConstant.checkIsVip(this.NormalList.DragWnd))
            {
                if (this.NormalList.DragWnd.IsStateChanged)
                {
                    this.hideTipWnd();
                    this.tipShow = new KeyPopShow(this.NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                    this.tipShow.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new RoutedEventHandler(this.uploadUserHotkey_NeedSave_Click));
                    this.tipShow.ShowOkAndCancelBtn();
                    this.tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.upload.keymap.confirm.tip1"));
                }
                else
                {
                    this.hideTipWnd();
                    this.tipShow = new KeyPopShow(this.NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                    this.tipShow.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new RoutedEventHandler(this.uploadUserHotkey_NoSave_Click));
                    this.tipShow.ShowOkAndCancelBtn();
                    this.tipShow.showLabel.TextAlignment = System.Windows.TextAlignment.Left;
                    this.tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.hotkey.setting.upload.tip"));
                }
            }
        }

        private void uploadUserHotkey_NoSave_Click(object sender, RoutedEventArgs e)
        {
            this.uploadHotkeysToServer();
            this.hideTipWnd();
        }

        /// <summary>
        /// If saving fails it returns and the popup stays open. After a save the file is reloaded
        /// under the current app's package name, and both the row's Hotkeys and the drag window's
        /// stored table are set from it.
        /// </summary>
        private void uploadUserHotkey_NeedSave_Click(object sender, RoutedEventArgs e)
        {
            // 保存脚本到文件   异常则接触后续操作
            if (!this.NormalList.DragWnd.doHandlerForSave(false))
            {
                return;
            }

            var curSelRow = this.NormalList.getCurSelRow();
            var appPackName = this.NormalList.DragWnd.CurrentAppObject.getPackName();

            this.NormalList.DragWnd.SavedFileName = appPackName;
            this.NormalList.DragWnd.SavedFileObject = new GameHotkeyValue(this.NormalList.DragWnd.getMainForm(), appPackName, false);
            curSelRow.Hotkeys = this.NormalList.DragWnd.SavedFileObject.getAllHotkeys();
            this.NormalList.DragWnd.StorageFileHotkeys = curSelRow.Hotkeys;

            // Rebuilds the script from the saved table, one "key=value" per line ending in "\n";
            // {A: Space, B: F} becomes "A=Space\nB=F\n".
            var script = "";
            foreach (string key in curSelRow.Hotkeys.Keys)
            {
                script = script + key + "=" + curSelRow.Hotkeys[key] + "\n";
            }

            curSelRow.Script = script;

            this.uploadHotkeysToServer();
            this.hideTipWnd();
        }

        /// <summary>
        /// Posts the selected row's script to the upload URL, only for a VIP user. Status 0 marks
        /// the title as stored and refreshes the cloud list; -2200 shows the duplicate-name tip;
        /// any other status with a non-empty message shows that message. An empty or "null" reply,
        /// a parse error, a reply without status, or a failing status without a message all reach
        /// the generic failure tip.
        /// </summary>
        private void uploadHotkeysToServer()
        {
            // 发送到动配社区的云端  必须是vip才可以
            if (this.NormalList.getCurSelRow() == null)
            {
                return;
            }

            var curSelRow = this.NormalList.getCurSelRow();
            if (this.NormalList.DragWnd.getMainForm().getWebUserHandler().isVip())
            {
                // 当前语言
                var language = LanguageUtil.getCurrentLanguage();

                var url = AppCenterConstant.tgKeymapUploadUserUrl;
                var userName = this.NormalList.DragWnd.getMainForm().getWebUserHandler().getAccount();
                var param = new JObject
                {
                    { "script_id", curSelRow.Id },
                    { "scripte_name", curSelRow.Title },
                    { "user_phone", userName },
                    { "app_pack_name", this.NormalList.DragWnd.CurrentAppObject.getPackName() },
                    { "language", language },
                    { "method", "add" },
                    { "script_text", curSelRow.Script },
                    { "version", AppCenterConstant.getTGVersion() }
                };

                var resultStr = HttpHelper.HttpPost(url, param.ToString(), Constants.TG_HTTP_GET_TIMEOUT);
                Log.UserInfo("Request the url=" + url + ",   param=" + param);
                Log.UserInfo("Response the reslutStr=" + resultStr);
                if (!StringHelper.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
                {
                    try
                    {
                        // A reply that is valid JSON but not an object throws on this cast and is
                        // logged by the catch below.
                        var json = (JObject)JsonConvert.DeserializeObject(resultStr);
                        if (json != null)
                        {
                            if (json.ContainsKey("status"))
                            {
                                var status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                                if (status == 0)
                                {
                                    // Syncing initTitle here means a later focus loss does not
                                    // write the same name to the file again.
                                    curSelRow.initTitle = curSelRow.Title;
                                    this.NormalList.DragWnd.tipForUploadSuccess(2);
                                    this.NormalList.DragWnd.refreshCloudKeys(true);
                                    return;
                                }
                                else if (-2200 == status)
                                {
                                    this.NormalList.DragWnd.tipForNameRepeat(2);
                                    return;
                                }
                                else
                                {
                                    if (json.ContainsKey("message") && !StringHelper.IsNullOrEmpty(json.GetValue("message")))
                                    {
                                        var failMsg = json.GetValue("message").ToString();
                                        if (failMsg.Length > 0)
                                        {
                                            this.NormalList.DragWnd.showTipLabel(failMsg, false);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Log.UserErr("uploadHotkeysToServer - return json is null.");
                        }
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("uploadHotkeysToServer Exception.  " + e);
                    }
                }
                else
                {
                    Log.UserErr("uploadHotkeysToServer - reslutStr is null.  " + resultStr);
                }

                this.NormalList.DragWnd.tipForUploadFailed(2);
            }
        }

        private void editName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.doClickToSelected();
            this.enterEditorMode();
        }

        /// <summary>
        /// Shows the edit box if needed, then selects all text and focuses it so typing replaces
        /// the whole name.
        /// </summary>
        private void enterEditorMode()
        {
            if (!this.editLabel.IsVisible)
            {
                this.showLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.editLabel.Visibility = System.Windows.Visibility.Visible;
            }

            this.editLabel.SelectAll();
            this.editLabel.Focus();
        }

        /// <summary>
        /// Hides the popup and drops the reference; its OK handler is not detached, so each popup
        /// has to be created new.
        /// </summary>
        private void hideTipWnd()
        {
            if (this.tipShow != null)
            {
                this.tipShow.Hide();
                this.tipShow = null;
            }
        }

        /// <summary>
        /// Selecting first makes this row the list's current row, so the confirmed delete removes
        /// this row.
        /// </summary>
        private void deleteKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.doClickToSelected();

            if (!(this.NormalList is null))
            {
                this.hideTipWnd();

                // 显示二次确认提示框
                this.tipShow = new KeyPopShow(this.NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                this.tipShow.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new RoutedEventHandler(this.deleteKey_Click));
                this.tipShow.ShowOkAndCancelBtn();
                this.tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.hotkey.setting.delete.tip"));
            }
        }

        private void deleteKey_Click(object sender, RoutedEventArgs e)
        {
            // The list deletes its current row and selects the first one left.
            this.NormalList.delCurRowAndSelectFirst();

            // 隐藏提示框
            this.hideTipWnd();
        }

        /// <summary>
        /// Escape restores the shown name and Return commits the typed one. On every key release,
        /// including keys other than these, the edit box text goes through changeTitle, so Title
        /// follows the typing and may be replaced by the list's conflict-free name while the user
        /// types.
        /// </summary>
        private void EditLabel_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // 恢复初始值
                this.editLabel.Text = this.showLabel.Text.ToString();
                this.editLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.showLabel.Visibility = System.Windows.Visibility.Visible;
            }
            else if (e.Key == Key.Return)
            {
                // 设置显示的名称等于新输入的名称
                this.showLabel.Text = this.editLabel.Text;
                this.showLabel.ToolTip = this.showLabel.Text;
                this.editLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.showLabel.Visibility = System.Windows.Visibility.Visible;
            }

            this.changeTitle(this.editLabel.Text);
        }

        /// <summary>
        /// The list is asked for a usable name only when a title already exists, the new one
        /// differs from it ignoring case, and it is not the stored initTitle. If the list's answer
        /// differs from the request ignoring case, that answer is used and written into both
        /// labels. The result always becomes Title and is pushed to the drag window if this row is
        /// selected.
        /// </summary>
        private void changeTitle(string newTitle)
        {
            if (!StringHelper.IsNullOrEmpty(this.Title) && !StringHelper.EqualsIgnoreCase(this.Title, newTitle) && !this.initTitle.Equals(newTitle))
            {
                var checkName = this.NormalList.checkNewName(newTitle);
                if (!StringHelper.EqualsIgnoreCase(checkName, newTitle))
                {
                    this.showLabel.Text = checkName;
                    this.showLabel.ToolTip = this.showLabel.Text;
                    this.editLabel.Text = checkName;
                    newTitle = checkName;
                }
            }

            this.Title = newTitle;
            this.UpdateDragWndScriptDescription();
        }

        public void resetTitle()
        {
        }

        private void ShowLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Dispatcher.Invoke from the UI thread runs the edit switch at once.
            if (e.ClickCount == 2)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.enterEditorMode();
                }));
            }
        }

        /// <summary>
        /// Selects all text on focus, then detaches the preview handler so clicks inside the
        /// already-focused box place the caret normally.
        /// </summary>
        private void EditLabel_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var textbox = sender as TextBox;
                textbox.SelectAll();
                textbox.PreviewMouseDown -= this.EditLabel_PreviewMouseDown;
            }
        }

        /// <summary>
        /// While the box is unfocused, the first click only focuses it; marking the event handled
        /// stops that click from clearing the select-all done in GotFocus.
        /// </summary>
        private void EditLabel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                textbox.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-attaches the preview handler so the next click again selects all, and writes the name
        /// to file when it differs from the stored initTitle.
        /// </summary>
        private void EditLabel_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                textbox.PreviewMouseDown += this.EditLabel_PreviewMouseDown;
            }

            if (!this.initTitle.Equals(this.Title))
            {
                this.SaveTitleToFile();
            }
        }

        /// <summary>
        /// Writes the title into this row's script file under the script description key. initTitle
        /// and the tooltip change only after a successful write, so a failed save is retried at the
        /// next focus loss.
        /// </summary>
        private void SaveTitleToFile()
        {
            try
            {
                var hotkeyValue = new GameHotkeyValue(this.NormalList.DragWnd.getMainForm(), this.FileName);
                hotkeyValue.SaveKeyValueToFile(GameHotkeyConstant.SCRIPT_DESCRIPTION, this.Title);
                this.NormalList.DragWnd.tipForNameSuccess(2);
                this.initTitle = this.Title;
                this.ToolTip = this.Title;
            }
            catch (Exception e)
            {
                Log.SystemErr("SaveTitle error. " + e);
            }
        }

        /// <summary>
        /// Only the list's current row, and only while the downloaded tab is shown, sets the drag
        /// window's description, so other rows' renames do not overwrite it.
        /// </summary>
        private void UpdateDragWndScriptDescription()
        {
            if (this.NormalList.getCurSelRow() == null || !this.NormalList.DragWnd.IsOnTabDownloaded())
            {
                return;
            }

            if (this.NormalList.getCurSelRow().Equals(this))
            {
                this.NormalList.DragWnd.ScriptDescription = this.Title;
            }
        }

        /// <summary>
        /// Selects the row and needs a selection, a connected device and a logged-in account.
        /// Outside international builds a bound mobile number is needed too, otherwise a prompt
        /// appears. The share window then receives the current hotkey request message merged with
        /// row, user and device details.
        /// </summary>
        private void shareKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.doClickToSelected();

            if (this.NormalList.getCurSelRow() == null)
            {
                return;
            }

            if (!this.NormalList.DragWnd.getMainForm().IsDeviceConnected())
            {
                return;
            }

            var account = this.NormalList.DragWnd.getMainForm().getWebUserHandler().getAccount();
            if (StringHelper.IsNullOrEmpty(account))
            {
                this.ShowNeedRegisterAndBindMobileTip();
                return;
            }

            if (!Constants.International)
            {
                if (StringHelper.IsNullOrEmpty(this.NormalList.DragWnd.getMainForm().getWebUserHandler().Mobile))
                {
                    this.ShowNeedBindMobileTip();
                    return;
                }
            }

            var curSelRow = this.NormalList.getCurSelRow();

            // param
            var param = new JObject();
            try
            {
                var controlMode = this.NormalList.DragWnd.getMainForm().getGameControlMode();
                if (controlMode != null)
                {
                    // The request message is reloaded before it is read, and without one the share
                    // window is not opened.
                    controlMode.reloadRequestHotkeyMsg();

                    var requestHotkeyMsg = controlMode.getCurrentRequestHotkeyMsg();
                    if (requestHotkeyMsg == null)
                    {
                        return;
                    }

                    requestHotkeyMsg.appPackName = this.NormalList.DragWnd.CurrentAppObject.getPackName();
                    param = JObject.FromObject(requestHotkeyMsg);
                }

                param.Add("fullversion", AppCenterConstant.getTGVersion());
                param.Add("title", curSelRow.Title);
                param.Add("desc", curSelRow.desc);
                param.Add("account", account);
                param.Add("nickName", this.NormalList.DragWnd.getMainForm().getWebUserHandler().getNickName());
                param.Add("sessionid", this.NormalList.DragWnd.getMainForm().getWebUserHandler().SessionClientId);

                param.Add("appName", this.NormalList.DragWnd.getMainForm().KeysLock.getAppName(this.NormalList.DragWnd.CurrentAppObject.getPackName()));
                // Turns every literal backslash-n in the script into backslash, backslash, n
                // before it goes into the JSON payload.
                param.Add("script", curSelRow.Script.Replace("\\n", "\\\\n"));
                // The script version is removed under both casings that the serialized message may
                // carry.
                param.Remove("AppKeyScriptVersion");
                param.Remove("appKeyScriptVersion");
                if (param.ContainsKey("model"))
                {
                    param["model"] = this.NormalList.DragWnd.getMainForm().getConnectionLogic().deviceInfo.ProductName;
                }
                else
                {
                    param.Add("model", this.NormalList.DragWnd.getMainForm().getConnectionLogic().deviceInfo.ProductName);
                }
            }
            catch (Exception)
            {
            }

            this.ShowShareKeyWnd(param.ToString());
        }

        /// <summary>
        /// Closes any earlier share window before creating a new one, so this row keeps a single
        /// instance; the two tip methods below follow the same pattern.
        /// </summary>
        private void ShowShareKeyWnd(string param)
        {
            if (this.shareKeyWnd != null)
            {
                this.shareKeyWnd.CloseWnd();
                this.shareKeyWnd = null;
            }

            this.shareKeyWnd = new ShareKeyWnd(this.NormalList.DragWnd, param);
            this.shareKeyWnd.Show();
        }

        private void ShowNeedRegisterAndBindMobileTip()
        {
            if (this.needRegisterAndBindMobile != null)
            {
                this.needRegisterAndBindMobile.CloseWnd();
                this.needRegisterAndBindMobile = null;
            }

            this.needRegisterAndBindMobile = new NeedRegisterAndBindMobileTip(this.NormalList.DragWnd);
            this.needRegisterAndBindMobile.ShowWnd();
        }

        private void ShowNeedBindMobileTip()
        {
            if (this.needBindMobileTip != null)
            {
                this.needBindMobileTip.CloseWnd();
                this.needBindMobileTip = null;
            }

            this.needBindMobileTip = new NeedBindMobileTip(this.NormalList.DragWnd);
            this.needBindMobileTip.ShowWnd();
        }

        /// <summary>
        /// Starts the path built from the download folder, the file name and the hotkey file
        /// suffix; failures are only logged.
        /// </summary>
        private void LocalOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(
                    GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + this.fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
            }
            catch (Exception ex)
            {
                Log.SystemErr("downloadkey open error. " + ex);
            }
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the same file path to the clipboard; errors are logged and the click has
                // no other effect.
                ClipboardHelper.CopyFile(
                    GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + this.fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX, false);
            }
            catch (Exception ex)
            {
                Log.SystemErr("localkey copy error. " + ex);
            }
        }

        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            // Paste and delete-all are handled by the drag window; this row only forwards the
            // click.
            this.normalList.DragWnd.doHotkeysPaste(false, true);
        }

        private void Hotkeys_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            this.normalList.DragWnd.Hotkeys_Downloaded_DeleteAll_Click(sender, e);
        }
    }
}
