/*
 * A WPF list row that shows one locally saved hotkey script and lets the user select, rename,
 * delete, upload, share, open or copy it. The main constructor reads a JSON object into id, title,
 * description, file name and script text, then splits the script into a key/value map. Selection
 * goes through doClickToSelected: it marks the row, tells the owning GameHotKeyDragTabitemKeys
 * list, and pushes the row's values into that list's DragWnd. Renames pass through changeTitle,
 * which asks the list for a non-clashing name, and are written back to the script file when the
 * edit box loses focus. Upload and share read the list's currently selected row, so their handlers
 * try to select this row first.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using EvlaZo.GameHotKey.DragControl;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.CustomCenter;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    /// <summary>
    /// ListRowForLocal.xaml 的交互逻辑
    /// </summary>
    public partial class ListRowForLocal : UserControl
    {

        #region Members

        /// <summary>
        /// Owning list. It holds the current selection and the DragWnd that receives this row's
        /// script state. Only the four-argument constructor sets it; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private GameHotKeyDragTabitemKeys normalList;
        /// <summary>
        /// Current confirmation popup of this row. hideTipWnd hides it before a new one is created,
        /// so each row keeps at most one.
        /// </summary>
        private KeyPopShow tipShow;
        private ShareKeyWnd shareKeyWnd;
        private NeedBindMobileTip needBindMobileTip;
        private NeedRegisterAndBindMobileTip needRegisterAndBindMobile;

        private string officialKeySaveToLocalFileName = "";
        private string id = "";
        private bool isShowUpdateFlag = true;
        private string title = "";
        private string desc = "";
        private string fileName = "";
        
        private string script = "";
        /// <summary>
        /// Copied from the doClickToSelected argument just before loadKeysOnUI runs, because that
        /// method reads this field and not a parameter.
        /// </summary>
        private bool isNeedToSaveDefault = false;//如果状态没有改变，则不需要保存当前按键
        private bool isNewScript = false;//是否是空白脚本
        private bool isSelected = false;//是否是选中状态
        private bool isCurrentOfficialKeyOnPc = false;
        private bool isVip = false; //是否是Vip用户，没有登录就会显示普通用户
        private ConcurrentDictionary<string, Object> hotkeys;

        /// <summary>
        /// Title as last loaded, saved or uploaded. Comparing it with Title shows whether a rename
        /// is still unsaved (EditLabel_LostFocus), and changeTitle skips the clash check when the
        /// user returns to this name.
        /// </summary>
        private string initTitle = "";

        #endregion

        #region Constructor

        public ListRowForLocal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// NormalList must be assigned before ParsingJsonResult, because the VIP lookup and
        /// changeTitle both dereference it.
        /// </summary>
        public ListRowForLocal(JObject json, string fileName, bool isNewScript, GameHotKeyDragTabitemKeys setNormalList)
        {
            InitializeComponent();
            NormalList = setNormalList;
            this.isNewScript = isNewScript;
            ParsingJsonResult(json);

            showLabel.Text = Title;
            editLabel.Text = Title;
            listRowForLocal.ToolTip = Title;
            // Non-VIP rows hide the VIP badge and move both labels left by the same space,
            // widening them to 175.
            if (IsVip) {
                vipFlag.Visibility = Visibility.Visible;
            } else {
                vipFlag.Visibility = Visibility.Hidden;
                showLabel.Margin = new Thickness(25, 0, 0, 0);
                editLabel.Margin = new Thickness(25, 0, 0, 0);
                showLabel.Width = 175;
                editLabel.Width = 175;
            }

            // Auto-selection happens only in one case. No official script is the default, no row
            // is selected yet, and this row's file name equals the app package name plus the
            // current-use suffix, compared without regard to case.
            if (NormalList.getDefOfficialSelectedBean() == null) {
                if (NormalList.getCurSelRow() == null) {
                    if (NormalList.DragWnd != null) {
                        if (StringHelper.EqualsIgnoreCase(NormalList.DragWnd.CurrentAppObject.getPackName() + GameHotkeyConstant.SCRIPT_CURRENT_USE_SUFFIX, FileName)) {
                            doClickToSelected(true);//开启自动化界面时如果当前是包名正在使用的脚本，且没有选择官方脚本自动选中
                            UpdateDragWndScriptDescription();
                        }


                    }
                }
            }
        }



        #endregion

        #region Private Methods


        /// <summary>
        /// Each field is read through getValueByKey, so a missing or empty key becomes "". Any
        /// exception is swallowed and leaves the remaining fields at their defaults. For example,
        /// if the VIP lookup throws, IsVip stays false.
        /// </summary>
        private void ParsingJsonResult(JObject json)
        {
            try
            {
                Id = getValueByKey(json, "id");
                // Title is still empty at this point, so this changeTitle call stores the value
                // without a name-clash check.
                initTitle = getValueByKey(json, "scriptDescription");

                changeTitle(getValueByKey(json, "scriptDescription"));

                Desc = getValueByKey(json, "scriptExplain");
                FileName = getValueByKey(json, "fileName");
                // An empty description falls back to a localized default name. initTitle stays ""
                // in that case, so the first focus loss of the edit box writes this default name
                // to the file.
                if (StringHelper.IsNullOrEmpty(Title)) {
                    changeTitle(CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.defname"));
                }

                Script = getValueByKey(json, "script");
                Hotkeys = scriptToMap(Script);

                // If the key is absent, IsShowUpdateFlag keeps its initial true. A parsed 0 or
                // 1001 sets it true, and any other number sets it false.
                if (json.ContainsKey("isNewOrUpdate"))
                {
                    switch (StringHelper.ParseInt(getValueByKey(json, "isNewOrUpdate"), 0))
                    {
                        case 0:
                            IsShowUpdateFlag = true;
                            break;
                        case 1001:
                            IsShowUpdateFlag = true;
                            break;
                        case 1002:

                            IsShowUpdateFlag = false;
                            break;
                        case 1003:

                            IsShowUpdateFlag = false;
                            break;
                        default:
                            IsShowUpdateFlag = false;
                            break;
                    }
                }
                // The numeric field is turned into a VIP decision by the web user handler. This
                // needs NormalList.DragWnd and its main form to be present.
                if (json.ContainsKey("isVip"))
                {
                    isVip = NormalList.DragWnd.getMainForm().getWebUserHandler().isVipCheck(StringHelper.ParseInt(getValueByKey(json, "isVip"), 0));
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The script is split on CRLF, then each line is split on '='. A line without '=' maps its
        /// text to "". A line with exactly one '=' maps key to value. Lines with two or more '='
        /// are dropped. Example: "A=1\r\nB\r\nC=x=y" gives A→"1" and B→"", with no entry for C. A
        /// trailing CRLF produces an empty line, which is passed on as key "".
        /// </summary>
        public ConcurrentDictionary<string, Object> scriptToMap(String script)
        {
            ConcurrentDictionary<string, Object> map = new ConcurrentDictionary<string, object>();
            if (!StringHelper.IsNullOrEmpty(script))
            {
                try
                {
                    string[] strArr = Regex.Split(script, "\r\n", RegexOptions.IgnoreCase);
                    foreach (String str in strArr)
                    {
                        String[] result = str.Split('=');
                        if (result != null)
                        {
                            if (result.Length == 1)
                            {
                                Constants.addDataToTable(map, result[0], "");
                            }
                            else if (result.Length == 2)
                            {
                                Constants.addDataToTable(map, result[0], result[1]);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("scriptToMap - Exception.  " + e.ToString());
                }
            }
            return map;
        }

        /// <summary>
        /// Returns the token's string form, or "" when the key is missing or StringHelper judges
        /// its value empty, so callers do not get null back.
        /// </summary>
        public static string getValueByKey(JObject json, string key)
        {
            if (json.ContainsKey(key) && !StringHelper.IsNullOrEmpty(json.GetValue(key)))
            {
                return json.GetValue(key).ToString();
            }
            return "";
        }

        /// <summary>
        /// A VIP row can be selected only on the auto tab and only when checkIsVip passes. Clicking
        /// a row that is already selected only commits an open edit and does not deselect it.
        /// Otherwise the row is marked selected, the list refreshes the other rows, the keys are
        /// loaded into DragWnd, and invalid key files are deleted last.
        /// </summary>
        public void doClickToSelected(bool isNeedToSaveDefault)
        {
            if (IsVip) {
                if (!normalList.DragWnd.IsOnTabAuto() || !AppCenterConstant.checkIsVip(NormalList.DragWnd)) {
                    return;
                }
            }
            if (IsSelected) {
                clearTheInputs();
            } else {
                setForSelected();
                NormalList.doUpdateForSelState();

                if (NormalList.DragWnd != null) {
                    this.isNeedToSaveDefault = isNeedToSaveDefault;
                    loadKeysOnUI();
                }
                NormalList.deleteInvalidKeyFile();
            }
        }



        /// <summary>
        /// Does nothing unless key auto mode is on. Otherwise it copies this row's file name,
        /// title, description, id and flags into DragWnd, so the editor there reflects the selected
        /// script.
        /// </summary>
        public void loadKeysOnUI() {
            if (!SettingValue.getInstance().isOnKeyAutoMode()) {
                return;
            }
            Log.UserInfo("doClickToSelected - select the fileName: " + FileName);

            NormalList.DragWnd.SavedFileName = FileName;

            UpdateDragWndScriptDescription();
            // Replaces the literal text backslash-r-backslash-n with two backslashes followed by
            // n. For example, the stored text a\r\nb becomes a\\nb.
            NormalList.DragWnd.ScriptExplain = Desc.Replace("\\r\\n", "\\\\n");//暂缓和Server端约定换行时传送\\n
            NormalList.DragWnd.ScriptId = Id;
            NormalList.DragWnd.OfficialKey = false;
            NormalList.DragWnd.PrivateKey = false;
            NormalList.DragWnd.NeedForceClose = false;
            NormalList.DragWnd.VipUse = IsVip;
            NormalList.DragWnd.NeedNew = IsNewScript;

            // For an existing script when saving is requested, DragWnd switches the file to its
            // in-use state and returns the new name. The row adopts that name so later opens,
            // copies and title saves target the right file. A new blank script resets with the
            // second flag true instead. With neither condition, no reset is done.
            if (isNeedToSaveDefault && !IsNewScript)
            {
                if (NormalList.DragWnd != null)
                {
                    string newFileName = NormalList.DragWnd.doChangeFiletoUseState(this);
                    FileName = newFileName;//更新选中的脚本文件名为默认文件名
                }
                NormalList.DragWnd.doResetWork(false, false, false);
            }
            else if (IsNewScript) {
                NormalList.DragWnd.doResetWork(false, true, false);
            }

            // Marks the DragWnd state as unchanged after loading. uploadUserHotkey later checks
            // this through IsStateChanged to decide whether a save is needed before upload.
            NormalList.DragWnd.setStateNoChanged();
        }

        private void setForSelected()
        {
            // Before the selection moves, resetTitle is called on a previously selected local row
            // whose title differs from its saved title.
            if (NormalList.getCurSelRow() != null && NormalList.getCurSelRow() is ListRowForLocal)
            {
                ListRowForLocal selectedRow = (ListRowForLocal)NormalList.getCurSelRow();
                if (!selectedRow.initTitle.Equals(selectedRow.Title))
                {
                    selectedRow.resetTitle();
                }
            }
            IsSelected = true;
            NormalList.setCurSelRow(this);
            // Commits an open edit box before the labels are reset, so a typed name goes through
            // changeTitle instead of being lost.
            clearTheInputs();
            showLabel.Visibility = Visibility.Visible;
            editLabel.Visibility = Visibility.Hidden;
            selectedStatus.Visibility = Visibility.Visible;
            if (NormalList != null) {
                NormalList.hideDescPanel();
            }
            // SetResourceReference keeps the brush bound to the resource key, so it follows later
            // changes to that resource.
            listRowForLocal.SetResourceReference(BackgroundProperty, "RowSelectedBackgroundBrush");
            listRowForLocal.Opacity = 0.7;

        }

        /// <summary>
        /// Reverses setForSelected. clearTheInputs first commits any open edit, then the edit box
        /// is resynced to the shown label.
        /// </summary>
        public void setForUnSelected()
        {
            IsSelected = false;
            clearTheInputs();
            showLabel.Visibility = Visibility.Visible;
            editLabel.Text = showLabel.Text.ToString();
            editLabel.Visibility = Visibility.Hidden;
            selectedStatus.Visibility = Visibility.Hidden;
            listRowForLocal.SetResourceReference(BackgroundProperty, "ContentBackgroundBrush");
            listRowForLocal.Opacity = 1;
        }


        /// <summary>
        /// WPF IsVisible is true only when the element is actually rendered visible, so the commit
        /// runs only while the edit box is shown.
        /// </summary>
        public void clearTheInputs() {
            if (editLabel.IsVisible) {
                clearTheInputsHandler();
            }
        }


        /// <summary>
        /// Goes through changeTitle, so a clashing name can be replaced by the list's suggestion
        /// and pushed to DragWnd.
        /// </summary>
        public void clearTheInputsHandler() {
            showLabel.Text = editLabel.Text;
            editLabel.Visibility = Visibility.Hidden;
            showLabel.Visibility = Visibility.Visible;
            changeTitle(showLabel.Text.ToString());

        }

        #endregion

        #region event
        /// <summary>
        /// Only single presses select. The press with ClickCount 2 of a double click does not run
        /// selection again.
        /// </summary>
        private void doClickToSelected_MouseDown(object sender, MouseButtonEventArgs e) {
            if (e.ClickCount == 1) {
                doClickToSelected(true);
            }
        }
        #endregion

        #region Properties

        public bool IsNewScript
        {
            get { return isNewScript; }
            set { isNewScript = value; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public bool IsCurrentOfficialKeyOnPc
        {
            get { return isCurrentOfficialKeyOnPc; }
            set { isCurrentOfficialKeyOnPc = value; }
        }

        public string OfficialKeySaveToLocalFileName
        {
            get { return officialKeySaveToLocalFileName; }
            set { officialKeySaveToLocalFileName = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public bool IsShowUpdateFlag
        {
            get { return isShowUpdateFlag; }
            set { isShowUpdateFlag = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Desc
        {
            get { return desc; }
            set { desc = value; }
        }

        public bool IsVip
        {
            get { return isVip; }
            set { isVip = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string Script
        {
            get { return script; }
            set { script = value; }
        }

        /// <summary>
        /// Key/value pairs parsed from Script by scriptToMap, or reloaded from the saved file
        /// before an upload that needs saving.
        /// </summary>
        public ConcurrentDictionary<string, Object> Hotkeys
        {
            get { return hotkeys; }
            set { hotkeys = value; }
        }

        public GameHotKeyDragTabitemKeys NormalList
        {
            get { return normalList; }
            set { normalList = value; }
        }

        #endregion

        #region xaml functions

        /// <summary>
        /// The row is selected first for non-VIP rows, or for any row when isVipOne passes. The
        /// upload runs only if the row is enabled and checkIsVip passes. Dispatcher.Invoke called
        /// from the UI thread runs the action inline.
        /// </summary>
        private void uploadKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsVip || NormalList.DragWnd.getMainForm().getWebUserHandler().isVipOne()) {
                doClickToSelected(true);
            }
            if (listRowForLocal.IsEnabled)
            {
                if (!AppCenterConstant.checkIsVip(NormalList.DragWnd))
                {
                    return;
                }
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    addPrivateHotkey();
                }));
            }
        }

        /// <summary>
        /// Edit mode is entered even when the selection condition above fails.
        /// </summary>
        private void editName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsVip || NormalList.DragWnd.getMainForm().getWebUserHandler().isVipOne()) {
                doClickToSelected(true);
            }
            enterEditorMode();
        }

        /// <summary>
        /// Selecting all text and focusing the box lets the first keystroke replace the whole name.
        /// </summary>
        private void enterEditorMode()
        {
            if (!editLabel.IsVisible)
            {
                showLabel.Visibility = Visibility.Hidden;
                editLabel.Visibility = Visibility.Visible;
            }
            editLabel.SelectAll();
            editLabel.Focus();
        }

        private void hideTipWnd()
        {
            if (tipShow != null)
            {
                tipShow.Hide();
                tipShow = null;
            }
        }

        /// <summary>
        /// Deletion is deferred to deleteKey_Click through the popup's OK button. Cancel leaves the
        /// row in place.
        /// </summary>
        private void deleteKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsVip || NormalList.DragWnd.getMainForm().getWebUserHandler().isVipOne()) {
                doClickToSelected(true);
            }
            if (NormalList != null) {
                hideTipWnd();
                tipShow = new KeyPopShow(NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                tipShow.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new System.Windows.RoutedEventHandler(deleteKey_Click));
                tipShow.ShowOkAndCancelBtn();
                tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.hotkey.setting.delete.tip"));
            }
        }

        /// <summary>
        /// When isVipOne passes, the list receives null. Otherwise it receives this row.
        /// </summary>
        private void deleteKey_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (NormalList.DragWnd.getMainForm().getWebUserHandler().isVipOne()) {
                NormalList.delCurRowAndSelectLocalFirst(null);
            } else {
                NormalList.delCurRowAndSelectLocalFirst(this);
            }
            hideTipWnd();
        }

        /// <summary>
        /// When offline, this shows a close-only popup. uploadUserHotkey checks the connection
        /// again and uses DragWnd's own network tip instead.
        /// </summary>
        private void addPrivateHotkey()
        {
            if (!NormalList.DragWnd.getMainForm().getWebUserHandler().checkServerNetConn()) {
                hideTipWnd();
                tipShow = new KeyPopShow(NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                tipShow.ShowOnlyCloseBtn();
                tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.app.tip.no.network"));
                return;
            }

            uploadUserHotkey();
        }

        /// <summary>
        /// 上传到网站功能，创建私有脚本
        /// </summary>
        public void uploadUserHotkey() {

            // Non-VIP users get no popup. If DragWnd has unsaved edits, OK leads to
            // uploadUserHotkey_NeedSave_Click, which saves first. Otherwise OK leads to
            // uploadUserHotkey_NoSave_Click, which uploads directly.
            if (NormalList.DragWnd == null)  return;

            if (!NormalList.DragWnd.getMainForm().getWebUserHandler().checkServerNetConn()) {
                NormalList.DragWnd.tipForNetworkUnavailable(1);
                return;
            }

            if (AppCenterConstant.checkIsVip(NormalList.DragWnd)) {
                if (NormalList.DragWnd.IsStateChanged)
                {
                    hideTipWnd();
                    tipShow = new KeyPopShow(NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                    tipShow.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new System.Windows.RoutedEventHandler(uploadUserHotkey_NeedSave_Click));
                    tipShow.ShowOkAndCancelBtn();
                    tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.upload.keymap.confirm.tip1"));
                }
                else
                {
                    hideTipWnd();
                    tipShow = new KeyPopShow(NormalList.DragWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                    tipShow.okBtn.AddHandler(System.Windows.Controls.Button.ClickEvent, new System.Windows.RoutedEventHandler(uploadUserHotkey_NoSave_Click));
                    tipShow.ShowOkAndCancelBtn();
                    tipShow.showLabel.TextAlignment = System.Windows.TextAlignment.Left;
                    tipShow.ShowWnd(CommonHelper.GetLanguageStr("tg.hotkey.setting.upload.tip"));
                }
            }

        }

        private void uploadUserHotkey_NoSave_Click(object sender, System.Windows.RoutedEventArgs e) {
                uploadHotkeysToServer();
                hideTipWnd();
        }

        /// <summary>
        /// The order matters. First invalid files are deleted, then the script is saved, and the
        /// method stops if the save fails. Next the package's file is reloaded into a new
        /// GameHotkeyValue and its hotkeys are copied into the selected row and DragWnd. Script is
        /// then rebuilt before the upload reads it.
        /// </summary>
        private void uploadUserHotkey_NeedSave_Click(object sender, System.Windows.RoutedEventArgs e) {

            NormalList.deleteInvalidKeyFile();

            //保存当前脚本
            if (!NormalList.DragWnd.doHandlerForSave(false)) return;

            //切换回当前脚本-因为请求会选择官方选项，所以需要切换一下回来
            ListRowForLocal curSelectedRow = (ListRowForLocal)NormalList.getCurSelRow();
            // The saved file name is set to the bare package name, which is the file the reload
            // below reads.
            String packName = NormalList.DragWnd.CurrentAppObject.getPackName();
            NormalList.DragWnd.SavedFileName = packName;

            NormalList.DragWnd.SavedFileObject = new GameHotkeyValue(NormalList.DragWnd.getMainForm(), packName, false);
            curSelectedRow.Hotkeys = NormalList.DragWnd.SavedFileObject.getAllHotkeys();

            NormalList.DragWnd.StorageFileHotkeys = curSelectedRow.Hotkeys;
            // Script is rebuilt as "key=value\n" lines in ConcurrentDictionary enumeration order,
            // which is unordered. For example, {A:1, B:2} gives "A=1\nB=2\n" or the same two lines
            // swapped.
            String tempScript = "";
            foreach(String key in curSelectedRow.Hotkeys.Keys)
            {
                tempScript += key + "=" + curSelectedRow.Hotkeys[key] + "\n";
            }
            curSelectedRow.Script = tempScript;

            //上传
            uploadHotkeysToServer();
            hideTipWnd();
        }

        /// <summary>
        /// Acts only when a local row is selected and the user is VIP. For anyone else nothing is
        /// sent and no tip is shown.
        /// </summary>
        private void uploadHotkeysToServer()
        {
            if (!(NormalList.getCurSelRow() is ListRowForLocal)) {
                return;
            }

            ListRowForLocal curSelectedRow = (ListRowForLocal)NormalList.getCurSelRow();

            if (NormalList.DragWnd.getMainForm().getWebUserHandler().isVip())
            {

                string language = LanguageUtil.getCurrentLanguage();
                string url = AppCenterConstant.tgKeymapUploadUserUrl;
                string userAccount = NormalList.DragWnd.getMainForm().getWebUserHandler().getAccount();
                // The request body is built as JSON text around the selected row's id, title and
                // script, then parsed into a JObject, which is sent as a string.
                JObject param = JObject.Parse("{\"script_id\":\"" + curSelectedRow.Id + "\", \"scripte_name\":\"" + curSelectedRow.Title + "\", \"user_phone\":\"" + userAccount + "\", \"app_pack_name\":\"" + NormalList.PackName + "\", \"language\":\"" + language + "\", \"method\":\"add\", \"script_text\":\"" + curSelectedRow.Script.Replace("\\n", "\\\\n") + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\"}");
                string result = HttpHelper.HttpPost(url, param.ToString(), Constants.TG_HTTP_GET_TIMEOUT);
                Log.UserInfo("Request the url=" + url + ",   param=" + param.ToString());

                Log.UserInfo("Response the reslutStr=" + result);
                // An empty response or the text "null" skips parsing and falls through to the
                // failure tip.
                if (!StringHelper.IsNullOrEmpty(result) && !"null".Equals(result)) {
                    // 处理：{"id":1584,"status":0,"message":null,"content":null}
                    try {
                        JObject json = (JObject)JsonConvert.DeserializeObject(result);
                        if (json == null) {
                            Log.UserErr("uploadHotkeysToServer - return json is null.");
                        } else {
                            if (json.ContainsKey("status")) {
                                int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                                // Status 0 counts as success. Status -2200 shows the name-repeat
                                // tip. Any other status shows the server message if it is
                                // non-empty. Every remaining path, including bad JSON or a missing
                                // status, ends at the failure tip. Example:
                                // {"status":5,"message":""} shows the failure tip.
                                if (status == 0) {

                                    // Marks the uploaded title as saved, so the next focus loss
                                    // does not write it to the file again.
                                    curSelectedRow.initTitle = curSelectedRow.Title;

                                    NormalList.DragWnd.tipForUploadSuccess(1);
                                    NormalList.DragWnd.refreshCloudKeys(true);
                                    return;
                                }else if (-2200 == status)
                                {
                                    NormalList.DragWnd.tipForNameRepeat(1);
                                    return;
                                }
                                else {
                                    // 返回消息
                                    if (json.ContainsKey("message") && !StringHelper.IsNullOrEmpty(json.GetValue("message"))) {
                                        string msg = json.GetValue("message").ToString();
                                        if (msg.Length > 0) {
                                            NormalList.DragWnd.showTipLabel(msg, false);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    } catch (Exception e) {
                        Log.UserErr("uploadHotkeysToServer Exception.  " + e.ToString());
                    }
                } else {
                    Log.UserErr("uploadHotkeysToServer - reslutStr is null.  " + result);
                }
                // 处理失败的状况
                NormalList.DragWnd.tipForUploadFailed(1);
            }
        }


        /// <summary>
        /// Escape restores the shown text and Return commits it. After any key, ordinary typing
        /// included, changeTitle runs on the edit text. So Title follows each keystroke, and clash
        /// renaming can rewrite the box while the user is typing.
        /// </summary>
        private void EditLabel_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                editLabel.Text = showLabel.Text.ToString();
                editLabel.Visibility = Visibility.Hidden;
                showLabel.Visibility = Visibility.Visible;
            }
            else if (e.Key == Key.Return)
            {
                showLabel.Text = editLabel.Text;
                editLabel.Visibility = Visibility.Hidden;
                showLabel.Visibility = Visibility.Visible;
            }

            changeTitle(editLabel.Text);
        }

        /// <summary>
        /// The clash check runs only in one case: a title already exists, the new name differs
        /// without regard to case, and it is not the saved name. If checkNewName returns a
        /// different name, that name is written into both labels and becomes the title. Otherwise
        /// the requested name is kept.
        /// </summary>
        private void changeTitle(string newTitle) {
            if (!StringHelper.IsNullOrEmpty(Title) && !StringHelper.EqualsIgnoreCase(Title, newTitle)) {
                if (!initTitle.Equals(newTitle)) {
                    String tempNewTitle = NormalList.checkNewName(newTitle, 2);
                    if (!StringHelper.EqualsIgnoreCase(tempNewTitle, newTitle)) {
                        showLabel.Text = tempNewTitle;
                        editLabel.Text = tempNewTitle;
                        newTitle = tempNewTitle;
                    }
                }
            }
            Title = newTitle;
            // The title is pushed to DragWnd only when this row is the selected one.
            UpdateDragWndScriptDescription();
        }

        public void resetTitle()
        {
        }

        /// <summary>
        /// Dispatcher.Invoke from the UI thread runs enterEditorMode inline.
        /// </summary>
        private void ShowLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    enterEditorMode();
                }));
            }
        }

        /// <summary>
        /// Once the box has focus, the mouse-down interceptor is removed so later clicks place the
        /// caret normally instead of being swallowed.
        /// </summary>
        private void EditLabel_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                TextBox textBox = sender as TextBox;
                textBox.SelectAll();
                textBox.PreviewMouseDown -= new MouseButtonEventHandler(EditLabel_PreviewMouseDown);
            }
        }

        /// <summary>
        /// While the box is unfocused, a press only focuses it and is marked handled. The caret is
        /// not placed, so the SelectAll from GotFocus stays in effect.
        /// </summary>
        private void EditLabel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-attaching the interceptor restores the select-all-on-first-click behaviour. The title
        /// is written to the file only if it differs from the saved one.
        /// </summary>
        private void EditLabel_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.PreviewMouseDown += new MouseButtonEventHandler(EditLabel_PreviewMouseDown);
            }
            if (!initTitle.Equals(Title))
            {
                SaveTitleToFile();
            }
        }

        /// <summary>
        /// Writes the title under the script-description key of this row's file. initTitle is
        /// updated only after the write succeeds, so after a failure the titles still differ and
        /// the next focus loss tries again.
        /// </summary>
        private void SaveTitleToFile()
        {
            try
            {
                GameHotkeyValue curGameHotKeyValue = new GameHotkeyValue(NormalList.DragWnd.getMainForm(), FileName, false);
                curGameHotKeyValue.SaveKeyValueToFile(GameHotkeyConstant.SCRIPT_DESCRIPTION, Title);
                NormalList.DragWnd.tipForNameSuccess(1);
                initTitle = Title;
                this.ToolTip = Title;
            }
            catch (Exception e)
            {
                Log.SystemErr("SaveTitle error. " + e.ToString());
            }
        }

        /// <summary>
        /// Only the selected row updates the description, and only on the auto tab, so renaming
        /// other rows does not overwrite it.
        /// </summary>
        private void UpdateDragWndScriptDescription()
        {
            if (NormalList.getCurSelRow() == null || !NormalList.DragWnd.IsOnTabAuto() ) {
                return;
            }
            if (NormalList.getCurSelRow().Equals(this))
            {
                NormalList.DragWnd.ScriptDescription = Title;
            }
        }

        /// <summary>
        /// Sharing requires a selected local row, a connected device, and a non-empty account;
        /// without an account the register-and-bind tip is shown. Outside international builds a
        /// bound mobile is also required. A null request message stops the method without opening
        /// anything.
        /// </summary>
        private void shareKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            doClickToSelected(true);
            if (!(NormalList.getCurSelRow() is ListRowForLocal))
            {
                return;
            }
            if (!NormalList.DragWnd.getMainForm().IsDeviceConnected())
            {
                return;
            }
            string account = NormalList.DragWnd.getMainForm().getWebUserHandler().getAccount();
            if (StringHelper.IsNullOrEmpty(account))
            {
                ShowNeedRegisterAndBindMobileTip();
                return;
            }
            if (!Constants.International && StringHelper.IsNullOrEmpty(NormalList.DragWnd.getMainForm().getWebUserHandler().Mobile))
            {
                ShowNeedBindMobileTip();
                return;
            }

            ListRowForLocal curSelectedRow = (ListRowForLocal)NormalList.getCurSelRow();
            JObject d = new JObject();
            try
            {
                // If no control mode exists, d stays empty and holds only the fields added below.
                // An exception while building is swallowed, and the window still opens with
                // whatever d held by then.
                EvlaZo.GameHotKey.Control.GameControlMode control = NormalList.DragWnd.getMainForm().getGameControlMode();
                if (control != null)
                {
                    control.reloadRequestHotkeyMsg();
                    EvlaZo.Statistics.Model.RequestHotkeyMsg msg = control.getCurrentRequestHotkeyMsg();
                    if (msg == null)
                    {
                        return;
                    }
                    msg.appPackName = NormalList.PackName;
                    d = JObject.FromObject(msg);
                }
                d.Add("fullversion", AppCenterConstant.getTGVersion());
                d.Add("title", curSelectedRow.Title);
                d.Add("desc", curSelectedRow.desc);
                d.Add("account", account);
                d.Add("nickName", NormalList.DragWnd.getMainForm().getWebUserHandler().getNickName());
                d.Add("sessionid", NormalList.DragWnd.getMainForm().getWebUserHandler().SessionClientId);
                d.Add("appName", NormalList.DragWnd.getMainForm().KeysLock.getAppName(NormalList.PackName));
                d.Add("script", curSelectedRow.Script.Replace("\\n", "\\\\n"));
                // Both casings of the version key are removed, whichever one the serialized
                // message carried.
                d.Remove("AppKeyScriptVersion");
                d.Remove("appKeyScriptVersion");
                // The device product name replaces or adds "model", so the key ends up present
                // either way.
                if (d.ContainsKey("model"))
                {
                    d["model"] = NormalList.DragWnd.getMainForm().getConnectionLogic().deviceInfo.ProductName;
                }
                else
                {
                    d.Add("model", NormalList.DragWnd.getMainForm().getConnectionLogic().deviceInfo.ProductName);
                }
            }catch(Exception)
            {

            }

            ShowShareKeyWnd(d.ToString());
        }

        /// <summary>
        /// Closes a previous share window first, so this row keeps at most one open. The two tip
        /// methods below follow the same pattern.
        /// </summary>
        private void ShowShareKeyWnd(string param)
        {
            if (shareKeyWnd != null)
            {
                shareKeyWnd.CloseWnd();
                shareKeyWnd = null;
            }
            shareKeyWnd = new ShareKeyWnd(NormalList.DragWnd, param);
            shareKeyWnd.Show();
        }

        private void ShowNeedRegisterAndBindMobileTip()
        {
            if (needRegisterAndBindMobile != null)
            {
                needRegisterAndBindMobile.CloseWnd();
                needRegisterAndBindMobile = null;
            }
            needRegisterAndBindMobile = new NeedRegisterAndBindMobileTip(NormalList.DragWnd);
            needRegisterAndBindMobile.ShowWnd();
        }

        private void ShowNeedBindMobileTip()
        {
            if (needBindMobileTip != null)
            {
                needBindMobileTip.CloseWnd();
                needBindMobileTip = null;
            }
            needBindMobileTip = new NeedBindMobileTip(NormalList.DragWnd);
            needBindMobileTip.ShowWnd();
        }

        /// <summary>
        /// The full path is the saved folder, a separator, this row's file name and the hotkey
        /// suffix, handed to Process.Start. Any error is only logged.
        /// </summary>
        private void LocalOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String savedFileFullPath = GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                System.Diagnostics.Process.Start(savedFileFullPath);
            }catch(Exception ex)
            {
                Log.SystemErr("localkey open error. " + ex.ToString());
            }
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same path as LocalOpen_Click and copies the file itself, not its text,
                // to the clipboard.
                String savedFileFullPath = GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER + System.IO.Path.DirectorySeparatorChar + fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                ClipboardHelper.CopyFile(savedFileFullPath, false);
            }catch(Exception ex)
            {
                Log.SystemErr("localkey copy error. " + ex.ToString());
            }
        }

        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the upload, delete, rename and share handlers, this one and the next do not
            // select this row first; they call DragWnd directly.
            normalList.DragWnd.doHotkeysPaste(true, false);
        }

        private void Hotkeys_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            normalList.DragWnd.Hotkeys_Local_DeleteAll_Click(sender, e);
        }
        #endregion

    }
}
