/*
 * Backs a hotkey-script picker that keeps four cached row lists: official scripts fetched from a
 * server, per-package local files, all downloaded files, and the user's cloud scripts. Init links
 * the child list and message view models, then InitTabData maps the saved mode number to a tab and
 * runs ExecuteHotKeyTypeChangedCommand. That command saves the mode, refills the matching
 * collection only when it is empty, and selects a row. Each loader returns a HotKeyMsgTypes value
 * that ChangeHotKeyPages turns into the loading, list or message page. HotKeyTypes and
 * IsShowCurAppHotKeys together pick the collection that every menu action (paste, import, delete,
 * export, copy, open) works on.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.CustomCenter;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.View;
using EvlaZo.Helper;
using EvlaZo.Statistics;
using EvlaZo.Statistics.Model;
using EvlaZo.ViewModel;
using EvlaZo.Windows;

namespace EvlaZo.GameHotKey
{
    public class GameHotKeySelectViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Starts with the success style; ShowPopupTip swaps the brush and icon pair on each call
        /// according to the message type.
        /// </summary>
        private Brush _tipBgd = (Brush)Application.Current.FindResource("TIP_SUCCES");
        private Geometry _tipGeo = (Geometry)Application.Current.FindResource("TG_TIP_SUCCESS_SVG");
        /// <summary>
        /// Splits the Local tab in two: true shows files for the connected app's package (mode 1),
        /// false shows every downloaded file (mode 2, the Download collection).
        /// </summary>
        private bool _isShowCurAppHotKeys = true;
        private HotKeyTypes _hotKeyTypes = HotKeyTypes.Local;
        private Visibility _popupTipVis = Visibility.Collapsed;
        private Visibility _maskHelpVis = Visibility.Collapsed;
        private Visibility _menuRefreshVis = Visibility.Visible;
        private Visibility _menuPasteVis = Visibility.Visible;
        private Visibility _menuImportVis = Visibility.Visible;
        private Visibility _menuDeleteAllVis = Visibility.Visible;
        private Visibility _menuZipAllVis = Visibility.Collapsed;
        /// <summary>
        /// Created on the first ShowPopupTip call and reused afterwards; its Elapsed handler hides
        /// the tip.
        /// </summary>
        private System.Timers.Timer _hidePopupTipTimer;
        private string _popupTipText;
        private object _pageContent;
        /// <summary>
        /// The four collections act as per-tab caches: a tab switch reloads one only while it is
        /// empty, and Refresh, import or paste force a reload.
        /// </summary>
        private ObservableCollection<GameHotKeyRowView> _officalCollection = new();
        private ObservableCollection<GameHotKeyRowView> _localCollection = new();
        private ObservableCollection<GameHotKeyRowView> _downloadCollection = new();
        private ObservableCollection<GameHotKeyRowView> _cloudCollection = new();
        /// <summary>
        /// At most one share window is kept open; ShowShareKeyWnd closes the previous one before it
        /// opens the next.
        /// </summary>
        private ShareKeyWnd _shareKeyWnd;
        /// <summary>
        /// Set in Init from the list view's DataContext; most methods dereference it directly, so
        /// Init must run before any command.
        /// </summary>
        public GameHotKeyListViewModel GameHotKeyListVM { get; set; }
        public GameHotKeyListMsgViewModel GameHotKeyListMsgVM { get; set; }
        public Brush TipBgd { get => _tipBgd; set { _tipBgd = value; OnPropertyChanged(); } }
        public Geometry TipGeo { get => _tipGeo; set { _tipGeo = value; OnPropertyChanged(); } }
        /// <summary>
        /// The three page views are created with the view model, and Init reads their DataContext
        /// objects, so these views must exist before Init runs.
        /// </summary>
        public GameHotKeyListView GameHotKeyListView { get; set; } = new GameHotKeyListView();
        public GameHotKeyListMsgView GameHotKeyListMsgView { get; set; } = new GameHotKeyListMsgView();
        public GameHotKeyListLoadingView GameHotKeyListLoadingView { get; set; } = new GameHotKeyListLoadingView();
        public string PopupTipText { get => _popupTipText; set { _popupTipText = value; OnPropertyChanged(); } }
        public bool IsShowCurAppHotKeys { get => _isShowCurAppHotKeys; set { _isShowCurAppHotKeys = value; OnPropertyChanged(); } }
        public object PageContent { get => _pageContent; set { _pageContent = value; OnPropertyChanged(); } }
        public HotKeyTypes HotKeyTypes { get => _hotKeyTypes; set { _hotKeyTypes = value; OnPropertyChanged(); } }
        public Visibility PopupTipVis { get => _popupTipVis; set { _popupTipVis = value; OnPropertyChanged(); } }
        public Visibility MaskHelpVis { get => _maskHelpVis; set { _maskHelpVis = value; OnPropertyChanged(); } }
        public Visibility MenuRefreshVis { get => _menuRefreshVis; set { _menuRefreshVis = value; OnPropertyChanged(); } }
        public Visibility MenuPasteVis { get => _menuPasteVis; set { _menuPasteVis = value; OnPropertyChanged(); } }
        public Visibility MenuImportVis { get => _menuImportVis; set { _menuImportVis = value; OnPropertyChanged(); } }
        public Visibility MenuDeleteAllVis { get => _menuDeleteAllVis; set { _menuDeleteAllVis = value; OnPropertyChanged(); } }
        public Visibility MenuZipAllVis { get => _menuZipAllVis; set { _menuZipAllVis = value; OnPropertyChanged(); } }
        public GameHotKeyDragDlg GameHotKeyMainWnd { get; set; }
        /// <summary>
        /// Reached through GameHotKeyMainWnd on every read, so it is null until Init has stored the
        /// dialog.
        /// </summary>
        public DevicesMainWindow DevMainWnd { get => GameHotKeyMainWnd?.getMainForm(); }
        /// <summary>
        /// Null when no main window is set; the official load and ShareHotKey both check for null
        /// before they use it.
        /// </summary>
        public GameControlMode GameControlMode { get => DevMainWnd?.getGameControlMode(); }
        /// <summary>
        /// Null when the window or its connection manager is missing; the official and local
        /// loaders treat null or empty as a failure.
        /// </summary>
        public string PackageName
        {
            get => DevMainWnd?.ConnectControlManager?.ApkPackageName;
        }
        /// <summary>
        /// The official-tab selection key: the package name followed by the active-official suffix
        /// constant.
        /// </summary>
        public string SelectOfficialName
        {
            get => PackageName + GameHotkeyConstant.SCRIPT_OFFICIAL_ACTIVE;
        }
        /// <summary>
        /// Also passed as an excluded file name to the delete-all folder wipes, so the selected
        /// cloud file survives them.
        /// </summary>
        public string SelectCloudName
        {
            get => GameHotkeyConstant.USER_CLOUD_USE_KEYFILE_NAME_PREFIX + GameHotkeyConstant.SCRIPT_PRIVATE_ACTIVE;
        }

        #region 按钮命令
        /// <summary>
        /// Each read builds a new RelayCommand that wraps the private handler; the handler gets the
        /// binding's command parameter.
        /// </summary>
        public RelayCommand GridDropCommand
        {
            // The bound parameter is expected to be the DragEventArgs of the drop; anything else
            // is ignored by the handler.
            get => new RelayCommand(new Action<object>(ExecuteGridDropCommand));
        }
        public RelayCommand MenuClickCommand
        {
            // The handler casts its parameter to HotKeyCmdClickTypes, so the view must bind an
            // enum value here.
            get => new RelayCommand(new Action<object>(ExecuteMenuClickCommand));
        }
        public RelayCommand HotKeyTypeChangedCommand
        {
            // A bool parameter becomes isSelected in the handler; null or a non-bool value selects
            // a row after loading.
            get => new RelayCommand(new Action<object>(ExecuteHotKeyTypeChangedCommand));
        }
        public RelayCommand CloseTipCommand
        {
            get => new RelayCommand(new Action<object>(ExecuteCloseTipCommand));
        }
        public RelayCommand NoNeedTipMaskHelpCommand
        {
            get => new RelayCommand(new Action<object>(ExecuteNoNeedTipMaskHelpCommand));
        }
        #endregion

        /// <summary>
        /// The order matters: DevMainWnd depends on GameHotKeyMainWnd, the child view models need
        /// this instance before InitTabData starts a load, and the loading page is shown first so
        /// the list never appears half filled.
        /// </summary>
        public void Init(GameHotKeyDragDlg gameHotKeyDragDlg)
        {
            GameHotKeyMainWnd = gameHotKeyDragDlg;
            ChangeHotKeyPages(HotKeyMsgTypes.LOADING);
            // The 'as' casts give null when a view's DataContext has another type, and the next
            // two Init calls would then throw.
            GameHotKeyListVM = GameHotKeyListView.DataContext as GameHotKeyListViewModel;
            GameHotKeyListMsgVM = GameHotKeyListMsgView.DataContext as GameHotKeyListMsgViewModel;
            GameHotKeyListVM.Init(this);
            GameHotKeyListMsgVM.Init(this);
            InitTabData();
        }

        /// <summary>
        /// Reaches the device window's view model only when DevMainWnd exists and its DataContext
        /// has the expected type; otherwise it does nothing.
        /// </summary>
        private void RefreshLockUIVisibile()
        {
            if (DevMainWnd is DevicesMainWindow devMainWindow
                && devMainWindow.DataContext is DevicesMainWindowViewModel devMainWindowViewModel)
            {
                devMainWindowViewModel.RefreshLockUIVisible();
            }
        }

        /// <summary>
        /// Restores the last tab from the saved mode number, and ExecuteHotKeyTypeChangedCommand
        /// writes the same numbers back, so the two must stay in step. Example: a saved 2 gives the
        /// Local tab with IsShowCurAppHotKeys false, which is the Download list.
        /// </summary>
        private void InitTabData()
        {
            int gameKeyMode = DevMainWnd.MobileSettingValue.getGameKeyMode();
            // A mode outside 1–4 matches no case and keeps the field defaults, Local with the
            // current app's files.
            switch (gameKeyMode)
            {
                case 4:
                    this.HotKeyTypes = HotKeyTypes.Official;
                    break;
                case 1:
                    this.HotKeyTypes = HotKeyTypes.Local;
                    IsShowCurAppHotKeys = true;
                    break;
                case 2:
                    this.HotKeyTypes = HotKeyTypes.Local;
                    IsShowCurAppHotKeys = false;
                    break;
                case 3:
                    this.HotKeyTypes = HotKeyTypes.Cloud;
                    break;
            }
            // Passing null leaves isSelected true, so the restored tab also selects its row once
            // loading ends.
            ExecuteHotKeyTypeChangedCommand(null);
        }

        /// <summary>
        /// Shared by the tab buttons, InitTabData and SwitchToAllHotKeyMode. It saves the mode
        /// number, loads the chosen collection and can select a row. RefreshLockUIVisibile and
        /// KeysLock.UnLock run at the end only if no step before them threw.
        /// </summary>
        private async void ExecuteHotKeyTypeChangedCommand(object obj)
        {
            bool isSelected = true;
            // Only a boxed bool changes isSelected. SwitchToAllHotKeyMode passes false to load
            // without choosing a row.
            if (obj != null && obj is bool)
            {
                isSelected = bool.Parse(obj.ToString());
            }

            // The loading page goes up before the child list gets its new button set and search
            // style, so the stale rows are hidden during the switch.
            ChangeHotKeyPages(HotKeyMsgTypes.LOADING);
            GameHotKeyListVM.ChangeHandleBtnsVis(this.HotKeyTypes);
            GameHotKeyListVM.DefualtSearchStyle();
            switch (this.HotKeyTypes)
            {
                case HotKeyTypes.Official:
                    //保存使用状态
                    DevMainWnd.MobileSettingValue.saveGameKeyMode(4);
                    // isRefresh is true only while the cache is empty. Example: the first visit
                    // finds 0 rows and fetches; a later visit finds, say, 8 rows, passes false,
                    // and LoadOfficialAsync returns SUCCESS at once with the cached rows.
                    await LoadCollectionAndHandleMsg(HotKeyTypes.Official, !(_officalCollection.Count > 0));
                    if (isSelected)
                        await GameHotKeyListVM.Select(GameHotkeyConstant.KEYS_FLAG.USER, SelectOfficialName);
                    break;
                case HotKeyTypes.Local:
                default:
                    if (IsShowCurAppHotKeys)
                    {
                        //保存使用状态
                        DevMainWnd.MobileSettingValue.saveGameKeyMode(1);
                        await LoadCollectionAndHandleMsg(HotKeyTypes.Local, !(_localCollection.Count > 0));
                        if (isSelected)
                            await GameHotKeyListVM.SelectByFileName(PackageName);
                    }
                    else
                    {
                        //保存使用状态
                        DevMainWnd.MobileSettingValue.saveGameKeyMode(2);
                        // The 'all' view of the Local tab loads the Download cache, and its
                        // selection comes from the file name saved in the mobile settings.
                        await LoadCollectionAndHandleMsg(HotKeyTypes.Download, !(_downloadCollection.Count > 0));
                        string saveName = DevMainWnd.MobileSettingValue.getUseDownloadKeyFile();
                        if (isSelected)
                            await GameHotKeyListVM.SelectByFileName(saveName);
                    }
                    break;
                case HotKeyTypes.Cloud:
                    //保存使用状态
                    DevMainWnd.MobileSettingValue.saveGameKeyMode(3);
                    await LoadCollectionAndHandleMsg(HotKeyTypes.Cloud, !(_cloudCollection.Count > 0));
                    if (isSelected)
                        await GameHotKeyListVM.Select(GameHotkeyConstant.KEYS_FLAG.USER, SelectCloudName);
                    break;
            }
            // Runs after the awaited load and selection, so the lock UI and UnLock see the new
            // tab's state.
            RefreshLockUIVisibile();
            DevMainWnd?.KeysLock?.UnLock();
        }

        private void ExecuteNoNeedTipMaskHelpCommand(object obj)
        {
            MaskHelpVis = Visibility.Collapsed;
        }

        private void ExecuteCloseTipCommand(object obj)
        {
            PopupTipVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Dispatches the toolbar menu. The cast throws if the parameter isn't a
        /// HotKeyCmdClickTypes, and the exception then reaches this async void method's dispatcher
        /// context.
        /// </summary>
        private async void ExecuteMenuClickCommand(object obj)
        {
            HotKeyCmdClickTypes hotKeyCmdClickTypes = (HotKeyCmdClickTypes)obj;
            switch (hotKeyCmdClickTypes)
            {
                case HotKeyCmdClickTypes.REFRESH:
                    await RefreshHotKey();
                    break;
                case HotKeyCmdClickTypes.PASTE:
                    await PasteHotKey();
                    break;
                case HotKeyCmdClickTypes.IMPORT:
                    await ImportHotKey();
                    break;
                // This path deletes at once without the confirmation popup that DeleteAllHotKey
                // shows. The Official tab has no case here, so delete-all does nothing there.
                case HotKeyCmdClickTypes.DELETEALL:
                    switch (this.HotKeyTypes)
                    {
                        case HotKeyTypes.Local:
                            if (IsShowCurAppHotKeys)
                            {
                                DeleteLocalHotKey(true);
                            }
                            else
                            {
                                DeleteDownloadHotKey(true);
                            }
                            break;
                        case HotKeyTypes.Cloud:
                            // Runs on the thread pool; DeleteAllColudHotKey uses the application
                            // dispatcher for each row's DataContext.
                            await Task.Run(async () =>
                            {
                                await DeleteAllColudHotKey();
                            });
                            break;
                    }
                    break;
                // ZIPALL has no action; its menu item starts collapsed through MenuZipAllVis.
                case HotKeyCmdClickTypes.ZIPALL:
                    break;
            }
        }

        /// <summary>
        /// Copies dropped .properties-style hotkey files into the folder of the current key mode:
        /// download mode gives each file a new generated name, auto mode writes into the device's
        /// user key folder under the current app's package name. Neither branch reloads a
        /// collection, so the list shows the new files only after a later load.
        /// </summary>
        private void ExecuteGridDropCommand(object obj)
        {
            if (!(obj is DragEventArgs))
                return;

            DragEventArgs e = obj as DragEventArgs;
            // With neither download mode nor auto mode on, a drop is ignored.
            if (DevMainWnd.MobileSettingValue.isOnKeyDownloadMode())
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (paths.Length != 0)
                    {
                        string fileName = null;
                        List<string> filePathArr = new List<string>();
                        // A dropped folder is expanded through FileOperate.GetAllFile. filePathArr
                        // is cleared for each dropped item, so only that item's files are copied
                        // in the inner loop.
                        foreach (string item in paths)
                        {
                            filePathArr.Clear();
                            if (Directory.Exists(item))
                            {
                                filePathArr.AddRange(FileOperate.GetAllFile(item));
                            }
                            else
                            {
                                filePathArr.Add(item);
                            }
                            foreach (string path in filePathArr)
                            {
                                // doHotkeysCopy returns null for a rejected file, so fileName
                                // stays empty until the first copy that succeeds.
                                if (String.IsNullOrEmpty(fileName))
                                {
                                    // The millisecond name is raised past the last one given, so
                                    // files copied within one millisecond keep their own names.
                                    fileName = doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, GameHotKeyDragDlg.NextDownloadHotkeyName());
                                }
                                else
                                {
                                    doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, GameHotKeyDragDlg.NextDownloadHotkeyName());
                                }
                            }
                        }
                    }
                }
            }
            else if (DevMainWnd.MobileSettingValue.isOnKeyAutoMode())
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (paths.Length != 0)
                    {
                        List<string> filePathArr = new List<string>();
                        foreach (string item in paths)
                        {
                            filePathArr.Clear();
                            if (Directory.Exists(item))
                            {
                                filePathArr.AddRange(FileOperate.GetAllFile(item));
                            }
                            else
                            {
                                filePathArr.Add(item);
                            }
                            foreach (string path in filePathArr)
                            {
                                doHotkeysCopy(path, GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), DevMainWnd.getGameHotKeyDragDlg().CurrentAppObject.getPackName());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads one collection and shows the result page. isSwitch true also clears the main
        /// window's script details first. isRefresh is passed on to the loader, and with false the
        /// loader keeps the cached rows.
        /// </summary>
        private async Task LoadCollectionAndHandleMsg(HotKeyTypes hotKeyTypes, bool isRefresh, bool isSwitch = true)
        {
            HotKeyMsgTypes ret = HotKeyMsgTypes.NONE;
            if (isSwitch)
            {
                //清空当前页数据，加载动画
                await DevMainWnd.Dispatcher.InvokeAsync(async () =>
                {
                    await ClearHotKey();
                });
            }
            // Whatever the outcome, the list view model is pointed at this type's collection,
            // which may be empty after FAIL, NO_DATA or ERROR.
            switch (hotKeyTypes)
            {
                case HotKeyTypes.Official:
                    ret = await LoadOfficialAsync(isRefresh, isSwitch);
                    GameHotKeyListVM.HotKeyRowViewCollection = _officalCollection;
                    break;
                case HotKeyTypes.Local:
                    ret = await LoadLocalAsync(isRefresh, isSwitch);
                    GameHotKeyListVM.HotKeyRowViewCollection = _localCollection;
                    break;
                case HotKeyTypes.Download:
                    ret = await LoadDownloadAsync(isRefresh, isSwitch);
                    GameHotKeyListVM.HotKeyRowViewCollection = _downloadCollection;
                    break;
                case HotKeyTypes.Cloud:
                    ret = await LoadCloudAsync(isRefresh, isSwitch);
                    GameHotKeyListVM.HotKeyRowViewCollection = _cloudCollection;
                    break;
            }
            // ret stays NONE only when hotKeyTypes matches no case, and the page is then left as
            // it was.
            if (ret == HotKeyMsgTypes.NONE)
                return;
            ChangeHotKeyPages(ret);
        }

        /// <summary>
        /// 官方服务器脚本(宏)信息
        /// </summary>
        /// <param name="isRefresh"></param>
        /// <param name="isSwitch"></param>
        /// <returns></returns>
        private async Task<HotKeyMsgTypes> LoadOfficialAsync(bool isRefresh, bool isSwitch = true)
        {
            // Result codes: FAIL for missing prerequisites, NO_DATA for an empty or unusable
            // reply, ERROR for any exception, SUCCESS otherwise. SUCCESS includes the isRefresh
            // false case, which does no work.
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key start...");
            try
            {
                if (isRefresh)
                {
                    await DevMainWnd.Dispatcher.InvokeAsync(() =>
                    {
                        // The cache is cleared before the checks below, so a FAIL or NO_DATA
                        // leaves it empty and the next tab visit fetches again.
                        _officalCollection.Clear();
                    });
                    if (string.IsNullOrEmpty(PackageName))
                    {
                        Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key fail...package name is empty...");
                        return HotKeyMsgTypes.FAIL;
                    }
                    if (GameControlMode == null)
                    {
                        Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key fail...game control is empty...");
                        return HotKeyMsgTypes.FAIL;
                    }
                    using GameHotkeyValue gameHotkeyValue = new GameHotkeyValue(DevMainWnd, PackageName, false);
                    // The request message is reloaded before it is read, so historyInfo reflects
                    // the current game state. A null message ends the load with FAIL.
                    GameControlMode.reloadRequestHotkeyMsg();
                    Dictionary<string, object> result = new Dictionary<string, object>();
                    RequestHotkeyMsg hotkeyMsg = GameControlMode.getCurrentRequestHotkeyMsg();
                    if (hotkeyMsg == null)
                    {
                        Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key fail...local data is empty...");
                        return HotKeyMsgTypes.FAIL;
                    }
                    // The raw package name in the request message is replaced by DevMainWnd's hash
                    // of it before serialization.
                    hotkeyMsg.appPackName = DevMainWnd.getAppPackNameHash();
                    result.Add("historyInfo", (JObject)JObject.FromObject(hotkeyMsg));

                    // scriptInfo stays an empty JSON object when no similar official files exist,
                    // and becomes an array of {scriptId, scriptVersion} entries otherwise.
                    object scriptInfo = new JObject();
                    Dictionary<string, string> data = gameHotkeyValue.readAllSimilarOfficialile();
                    if (data != null && data.Count > 0)
                    {
                        List<LinkedHashMap<string, object>> scriptInfoList = new List<LinkedHashMap<string, object>>();
                        foreach (var item in data)
                        {
                            string scriptId = item.Key;
                            // Regex.Split treats the separator constant as a pattern. If a value
                            // splits into fewer than two pieces, the version falls back to
                            // GameHotkeyValue.INVALID_VERSION. Example: a second piece of " 7 "
                            // becomes version "7".
                            string[] vals = System.Text.RegularExpressions.Regex.Split(item.Value,
                                GameHotkeyConstant.SCRIPT_OFFICIAL_GROUP_SEPARATOR,
                                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            string scriptVersion = GameHotkeyValue.INVALID_VERSION.ToString() ?? "";
                            if (vals.Length > 1)
                            {
                                scriptVersion = vals[1].Trim();
                            }
                            LinkedHashMap<string, object> map = new LinkedHashMap<string, object>();
                            map.Add("scriptId", scriptId);
                            map.Add("scriptVersion", scriptVersion);
                            scriptInfoList.Add(map);
                            map = null;
                        }
                        scriptInfo = JArray.FromObject(scriptInfoList);
                    }
                    result.Add("scriptInfo", scriptInfo);

                    string url = StatisticsConstant.STATISTICS_URL_REQUEST_HOTKEY;
                    string param = JsonConvert.SerializeObject(result);
                    // The 5000 is the timeout argument given to HttpHelper.HttpPostAsync. An empty
                    // or null reply counts as NO_DATA, not as an error.
                    string reslutStr = await HttpHelper.HttpPostAsync(url, param, 5000);
                    if (string.IsNullOrEmpty(reslutStr))
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key no data...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    // The cast to JObject throws if the reply is a JSON array or scalar, and the
                    // catch then returns ERROR.
                    JObject json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                    if (json == null || !json.HasValues)
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key no data...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    // ProcessOfficialHotKeyData gives null for a rejected status or a missing
                    // scriptText, and that is also reported as NO_DATA.
                    JArray scripts = ProcessOfficialHotKeyData(json);
                    if (scripts == null || !scripts.HasValues)
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key no data...");
                        return HotKeyMsgTypes.NO_DATA;
                    }

                    // LoadData catches and logs its own exceptions, so a failure while building
                    // rows still ends in SUCCESS here.
                    await LoadData(scripts, HotKeyTypes.Official, isSwitch);
                }

            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key error..." + e.Message);
                return HotKeyMsgTypes.ERROR;
            }
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading offical hot key end...");
            return HotKeyMsgTypes.SUCCESS;
        }

        /// <summary>
        /// 加载本地脚本(宏)
        /// </summary>
        /// <param name="isRefresh"></param>
        /// <param name="isSwitch"></param>
        /// <returns></returns>
        private async Task<HotKeyMsgTypes> LoadLocalAsync(bool isRefresh, bool isSwitch = true)
        {
            // Same result codes as LoadOfficialAsync, read from local files similar to the current
            // package's.
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading local(auto) hot key start...");
            try
            {
                if (isRefresh)
                {
                    await DevMainWnd.Dispatcher.InvokeAsync(() =>
                    {
                        _localCollection.Clear();
                    });
                    if (string.IsNullOrEmpty(PackageName))
                    {
                        Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading local(auto) hot key fail...package name is empty...");
                        return HotKeyMsgTypes.FAIL;
                    }
                    using GameHotkeyValue gameHotkeyValue = new GameHotkeyValue(DevMainWnd, PackageName, false);
                    // GameHotkeyValue collects the local files for PackageName; null or an empty
                    // array gives NO_DATA.
                    JArray data = gameHotkeyValue.readAllSimilarLocalFile();
                    if (data == null || !data.HasValues)
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading local(auto) hot key local file is empty...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    await LoadData(data, HotKeyTypes.Local, isSwitch);
                }

            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading local(auto) hot key error..." + e.Message);
                return HotKeyMsgTypes.ERROR;
            }
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading local(auto) hot key end...");
            return HotKeyMsgTypes.SUCCESS;
        }

        /// <summary>
        /// 加载所有宏
        /// </summary>
        /// <param name="isRefresh"></param>
        /// <param name="isSwitch"></param>
        /// <returns></returns>
        private async Task<HotKeyMsgTypes> LoadDownloadAsync(bool isRefresh, bool isSwitch = true)
        {
            // Unlike the other loaders this one needs no package name; it reads every global entry
            // through CustomCenterUtil.
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading download(all) hot key start...");
            try
            {
                if (isRefresh)
                {
                    await DevMainWnd.Dispatcher.InvokeAsync(() =>
                    {
                        _downloadCollection.Clear();
                    });
                    // The reply array feeds Add2Collection in the same way as the server arrays,
                    // one row per JSON object.
                    JArray data = CustomCenterUtil.ReadAllGlobalDatum(DevMainWnd);
                    if (data == null || !data.HasValues)
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading download(all) hot key local file is empty...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    await LoadData(data, HotKeyTypes.Download, isSwitch);
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading download(all) hot key error..." + e.Message);
                return HotKeyMsgTypes.ERROR;
            }
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading download(all) hot key end...");
            return HotKeyMsgTypes.SUCCESS;
        }

        /// <summary>
        /// 加载云端宏
        /// </summary>
        /// <param name="isRefresh"></param>
        /// <param name="isSwitch"></param>
        /// <returns></returns>
        private async Task<HotKeyMsgTypes> LoadCloudAsync(bool isRefresh, bool isSwitch = true)
        {
            // Asks the cloud endpoint for all of the signed-in user's scripts with method "all".
            // Results are reported with the same codes as the other loaders.
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading cloud hot key start...");
            try
            {
                if (isRefresh)
                {
                    await DevMainWnd.Dispatcher.InvokeAsync(() =>
                    {
                        _cloudCollection.Clear();
                    });
                    string url = AppCenterConstant.tgKeymapUploadUserUrl;
                    // The JSON body is built by concatenation, so the account, email, version and
                    // device id strings go into it exactly as the helpers return them.
                    string param = "{\"user_phone\":\"" + TGWebUserHandler.Instance.getAccount() + "\", "
                        + "\"method\":\"all\", \"user_email\":\"" + TGWebUserHandler.Instance.getEmail() + "\", "
                        + "\"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"deviceid\":\"" + AppCenterConstant.getDeviceId() + "\"}";
                    string reslutStr = await HttpHelper.HttpPostAsync(url, param, 5000);
                    if (string.IsNullOrEmpty(reslutStr))
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading cloud hot key no data...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    JObject json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                    if (json == null || !json.HasValues)
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading cloud hot key no data...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    // ProcessCloudHotKeyData needs status 0; any other status gives null and shows
                    // the no-data page.
                    JArray scripts = ProcessCloudHotKeyData(json);
                    if (scripts == null || !scripts.HasValues)
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading cloud hot key no data...");
                        return HotKeyMsgTypes.NO_DATA;
                    }
                    // UploadHotKey also calls this loader with isSwitch false, so the cloud rows
                    // refresh without clearing details or replacing the visible list.
                    await LoadData(scripts, HotKeyTypes.Cloud, isSwitch);
                }

            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Load cloud hot key error..." + e.Message);
                return HotKeyMsgTypes.ERROR;
            }
            Log.SystemInfo(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Loading cloud hot key end...");
            return HotKeyMsgTypes.SUCCESS;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="scripts"></param>
        /// <param name="isSwitch"></param>
        /// <returns></returns>
        private async Task LoadData(JArray scripts, HotKeyTypes hotKeyTypes, bool isSwitch = true)
        {
            // Row building runs on the thread pool, and Add2Collection sends each UI step to the
            // dispatcher. Exceptions are only logged, so the rows added before a failure stay in
            // the collection.
            await Task.Run(() =>
            {
                try
                {
                    switch (hotKeyTypes)
                    {
                        case HotKeyTypes.Official:
                            Add2Collection(_officalCollection, hotKeyTypes, scripts, isSwitch);
                            break;
                        case HotKeyTypes.Local:
                            Add2Collection(_localCollection, hotKeyTypes, scripts, isSwitch);
                            break;
                        case HotKeyTypes.Download:
                            Add2Collection(_downloadCollection, hotKeyTypes, scripts, isSwitch);
                            break;
                        case HotKeyTypes.Cloud:
                            Add2Collection(_cloudCollection, hotKeyTypes, scripts, isSwitch);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Load hot key collection error is " + e.Message);
                }
            });
        }

        /// <summary>
        /// 添加到数据列表
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="scripts"></param>
        /// <returns></returns>
        private void Add2Collection(ObservableCollection<GameHotKeyRowView> collection, HotKeyTypes hotKeyTypes, JArray scripts, bool isSwitch = true)
        {
            DevMainWnd.Dispatcher.Invoke(() =>
            {
                collection.Clear();
            });
            for (int i = 0; i < scripts.Count; i++)
            {
                // JObject.FromObject copies each entry, and the copy is then deserialized into a
                // GameHotKeyRowModel through its JSON text.
                JObject script = JObject.FromObject(scripts[i]);
                if (script == null || !script.HasValues)
                {
                    continue;
                }
                GameHotKeyRowModel model = JsonConvert.DeserializeObject<GameHotKeyRowModel>(script.ToString());
                if (model != null)
                {
                    DevMainWnd.Dispatcher.Invoke(() =>
                    {
                        GameHotKeyRowView view = new GameHotKeyRowView();
                        // The row is added only when the new view's DataContext is a
                        // GameHotKeyRowViewModel; otherwise that row is silently dropped.
                        if (view.DataContext is GameHotKeyRowViewModel viewModel)
                        {
                            // The script text is parsed into key/value pairs before Init, so the
                            // row view model receives a filled HotKey table.
                            model.HotKey = AssembleOfficalHotKey(model.script);
                            viewModel.Init(model, this, hotKeyTypes);
                            collection.Add(view);
                        }
                    });
                }
            }
            // isSwitch false only refreshes the cached collection and leaves the list bound to
            // whatever it shows.
            if (isSwitch)
            {
                DevMainWnd.Dispatcher.Invoke(() =>
                {
                    GameHotKeyListVM.HotKeyRowViewCollection = collection;
                });
            }
        }

        /// <summary>
        /// Adds one new row at insertNum, binds the list to this collection and makes the row the
        /// current selection. The extra true passed to Init is what separates this path from
        /// Add2Collection.
        /// </summary>
        private void Insert2Collection(ObservableCollection<GameHotKeyRowView> collection, HotKeyTypes hotKeyTypes, GameHotKeyRowModel model, int insertNum)
        {
            DevMainWnd.Dispatcher.Invoke(() =>
            {
                GameHotKeyRowView view = new GameHotKeyRowView();
                if (view.DataContext is GameHotKeyRowViewModel viewModel)
                {
                    model.HotKey = AssembleOfficalHotKey(model.script);
                    viewModel.Init(model, this, hotKeyTypes, true);
                    collection.Insert(insertNum, view);
                    GameHotKeyListVM.HotKeyRowViewCollection = collection;
                    GameHotKeyListVM.HotKeyRowView = view;
                }
            });
        }

        /// <summary>
        /// Turns script text into key/value pairs, one 'key=value' per line. Example: "a=1\nb=2"
        /// gives {a:"1", b:"2"}. Text with no '\n' at all logs a warning and returns null, while
        /// null or empty text returns an empty table.
        /// </summary>
        private ConcurrentDictionary<string, object> AssembleOfficalHotKey(string script)
        {
            ConcurrentDictionary<string, object> hotKey = new ConcurrentDictionary<string, object>();
            if (!string.IsNullOrEmpty(script))
            {
                try
                {
                    string[] scriptContents = null;
                    string[] keyValue = null;
                    // "\r\n" is checked first, so Windows line ends are split whole and no '\r' is
                    // left at the end of a value.
                    if (script.Contains("\r\n"))
                    {
                        scriptContents = System.Text.RegularExpressions.Regex.Split(script.Trim(), "\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    else if (script.Contains("\n"))
                    {
                        scriptContents = System.Text.RegularExpressions.Regex.Split(script.Trim(), "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Ass offical hot key warning not has r or n...");
                    }
                    if (scriptContents == null)
                        return null;
                    foreach (string item in scriptContents)
                    {
                        string tmp = item;
                        // "=#&" is rewritten to "&#61#&" so that this '=' is no longer a split
                        // point. Example: "b=#&x" becomes "b&#61#&x", which has no '=' left and is
                        // stored as key "b&#61#&x" with an empty value.
                        if (tmp.Contains("=#&"))
                        {
                            tmp = item.Replace("=#&", Constants.ESCAPE_CHARACTER_EQUAL_T);
                        }
                        // Lines that split into more than two pieces match neither branch below
                        // and are dropped, e.g. "a=1=2" gives three pieces and is not stored.
                        keyValue = tmp.Split('=');
                        if (keyValue != null && keyValue.Length > 0)
                        {
                            // Lines that start with '#' are comments, and lines with an empty key
                            // such as "=5" are skipped as well.
                            if (String.IsNullOrEmpty(keyValue[0]) || tmp.StartsWith("#"))
                            {
                                continue;
                            }
                            if (keyValue.Length == 1)
                            {
                                Constants.addDataToTable(hotKey, keyValue[0], "");
                            }
                            else if (keyValue.Length == 2)
                            {
                                Constants.addDataToTable(hotKey, keyValue[0], keyValue[1]);
                            }
                        }
                    }
                    scriptContents = null;
                    keyValue = null;
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Ass offical hot key err..." + e.Message);
                }
            }
            return hotKey;
        }

        /// <summary>
        /// Resets the main dialog's script flags, title, description, explanation and id, then lets
        /// doClearWork clear the rest. Nothing happens before Init has set GameHotKeyMainWnd.
        /// </summary>
        private async Task ClearHotKey()
        {
            if (GameHotKeyMainWnd != null)
            {
                await DevMainWnd.Dispatcher.InvokeAsync(() =>
                {
                    GameHotKeyMainWnd.OfficialKey = false;
                    GameHotKeyMainWnd.PrivateKey = false;
                    GameHotKeyMainWnd.Title = "";
                    GameHotKeyMainWnd.ScriptDescription = "";
                    GameHotKeyMainWnd.ScriptExplain = "";
                    GameHotKeyMainWnd.ScriptId = "";
                    GameHotKeyMainWnd.doClearWork();
                });
            }
        }

        /// <summary>
        /// Replaces any open share window so that only one exists, then opens a new one with the
        /// JSON text built by ShareHotKey.
        /// </summary>
        private void ShowShareKeyWnd(string param)
        {
            if (_shareKeyWnd != null)
            {
                _shareKeyWnd.CloseWnd();
                _shareKeyWnd = null;
            }
            _shareKeyWnd = new ShareKeyWnd(GameHotKeyMainWnd, param);
            _shareKeyWnd.Show();
        }

        /// <summary>
        /// 处理官方分享的脚本数据
        /// </summary>
        /// <param name="json"></param>
        private JArray ProcessOfficialHotKeyData(JObject json)
        {
            if (json != null && json.Count > 0)
            {
                try
                {
                    if (!json.ContainsKey("status") || !json.ContainsKey("result"))
                        return null;
                    // The 0 given to ParseInt is its fallback for a status that can't be parsed.
                    int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                    JObject result = JObject.FromObject(json.GetValue("result"));
                    if (result == null || !result.HasValues)
                        return null;
                    if (!result.ContainsKey("scriptText"))
                        return null;
                    JToken scriptTextJtoken = result.GetValue("scriptText");
                    if (scriptTextJtoken == null || !scriptTextJtoken.HasValues)
                        return null;
                    // Only status 0, 1001, 1002 and 1003 yield scripts; every other status gives
                    // null.
                    switch (status)
                    {
                        case 0:
                        case 1001:
                        case 1002:
                        case 1003:
                            JArray jArray = JArray.FromObject(scriptTextJtoken);
                            if (scriptTextJtoken == null || !scriptTextJtoken.HasValues)
                                return null;
                            return jArray;
                        default:
                            return null;
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Process official hot key data err..." + e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// 处理云端脚本数据
        /// </summary>
        /// <param name="json"></param>
        private JArray ProcessCloudHotKeyData(JObject json)
        {
            if (json != null && json.Count > 0)
            {
                try
                {
                    if (!json.ContainsKey("status") || !json.ContainsKey("result"))
                        return null;
                    int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                    if (status != 0)
                        return null;
                    JArray result = JArray.FromObject(json.GetValue("result"));
                    if (result != null && result.HasValues)
                        return result;
                    JObject resultStr = JObject.FromObject(json.GetValue("result"));
                    if (resultStr == null || !resultStr.HasValues)
                        return null;
                    if (!resultStr.ContainsKey("script"))
                        return null;
                    string scriptText = resultStr.GetValue("script").ToString();
                    return JArray.FromObject(scriptText);
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Process cloud hot key data err..." + e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// 热键文件拷贝
        /// </summary>
        /// <param name="path"></param>
        /// <param name="floder"></param>
        /// <param name="bts"></param>
        /// <returns></returns>
        private string doHotkeysCopy(string path, string floder, string fileName, byte[] bts = null)
        {
            if (String.IsNullOrEmpty(path))
            {
                Log.SystemWarning("", GetType().Name, "", "hotkey file is null.");
                return null;
            }
            // The suffix check runs even when bts is given, so byte-only imports still need a path
            // that ends in HOTKEY_FILE_SUFFIX.
            if (!(path.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX)))
            {
                Log.SystemWarning("", GetType().Name, "", "hotkey file is invalid. file: " + path);
                return null;
            }
            // Either the source file exists or the caller has already read its bytes into bts; the
            // paste and import paths pass bts.
            if (File.Exists(path) || null != bts)
            {
                try
                {
                    if (!Directory.Exists(floder))
                    {
                        Directory.CreateDirectory(floder);
                    }
                    if (null != bts)
                    {
                        // The bts branch skips the rename check, so callers that pass bts run
                        // checkSameFileNameAndModify themselves before calling.
                        FileHelper.BinaryWrite(bts, floder, fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                    }
                    else
                    {
                        //智能自动脚本检测同名修正只能在文件拷贝时使用，剪贴粘贴是属于子编
                        if (DevMainWnd.MobileSettingValue.isOnKeyAutoMode())
                        {
                            DevMainWnd.getGameHotKeyDragDlg().checkSameFileNameAndModify(floder, fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX, fileName);
                        }
                        // FileHelper.BinaryWrite receives the folder and the full file name; in
                        // auto mode an existing file of that name has been handed to
                        // checkSameFileNameAndModify first.
                        FileHelper.BinaryWrite(FileHelper.BinaryRead(path), floder, fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                    }
                    return fileName;
                }
                catch (Exception e)
                {
                    Log.SystemErr("", GetType().Name, "", "hotkey file: " + path);
                    Log.SystemErr("", GetType().Name, "", "hotkey file past error. " + e.ToString());
                }
            }
            return null;
        }

        /// <summary>
        /// 删除本地（加速器）热键文件
        /// </summary>
        /// <param name="isDelAll"></param>
        /// <param name="view"></param>
        private async void DeleteLocalHotKey(bool isDelAll, GameHotKeyRowView view = null)
        {
            if (isDelAll)
            {
                List<string> excludeNames = new List<string>();
                excludeNames.Add(SelectCloudName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                FileOperate.DeleteFolder(GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), PackageName, excludeNames);
                GameHotKeyListVM.RemoveAllView();
            }
            else
            {
                // The row's DataContext is read through the application dispatcher, since the view
                // belongs to the UI thread and this method may be reached from a callback.
                GameHotKeyRowViewModel vm = await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    return view.DataContext as GameHotKeyRowViewModel;
                });
                GameHotKeyMainWnd.SavedFileObject.deleteCurFile(vm.GameHotKeyRowModel.fileName, vm.GameHotKeyRowModel.folder);
                if (view.Equals(GameHotKeyListVM.HotKeyRowView))
                {
                    // The selection moves to the row before the deleted one, or stays at 0.
                    // Example: deleting the selected row at index 3 selects index 2; deleting
                    // index 0 selects the row that moves into index 0.
                    int index = GameHotKeyListVM.HotKeyRowViewCollection.IndexOf(GameHotKeyListVM.HotKeyRowView);
                    if (index > 0)
                    {
                        index -= 1;
                    }
                    GameHotKeyListVM.RemoveView(view);
                    GameHotKeyListVM.SelectByIndex(index);
                }
                else
                {
                    GameHotKeyListVM.RemoveView(view);
                }
            }
            // Runs after both branches, so deleting the last row, one at a time or all at once,
            // ends on the no-data page.
            if (GameHotKeyListVM == null || !(GameHotKeyListVM.HotKeyRowViewCollection.Count > 0))
            {
                await ClearHotKey();
                ChangeHotKeyPages(HotKeyMsgTypes.NO_DATA);
                return;
            }
        }
        /// <summary>
        /// 删除下载热键文件
        /// </summary>
        /// <param name="isDelAll"></param>
        /// <param name="view"></param>
        private async void DeleteDownloadHotKey(bool isDelAll, GameHotKeyRowView view = null)
        {
            if (isDelAll)
            {
                // The entire download folder is deleted with no exclusions, which takes every file
                // the All list shows.
                FileOperate.DeleteFolder(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER);

                List<string> excludeNames = new List<string>();
                excludeNames.Add(SelectCloudName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                FileOperate.DeleteFolder(GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), PackageName, excludeNames);
                GameHotKeyListVM.RemoveAllView();
            }
            else
            {
                GameHotKeyRowViewModel vm = await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    return view.DataContext as GameHotKeyRowViewModel;
                });
                GameHotKeyMainWnd.SavedFileObject.deleteCurFile(vm.GameHotKeyRowModel.fileName, vm.GameHotKeyRowModel.folder);
                if (view.Equals(GameHotKeyListVM.HotKeyRowView))
                {
                    int index = GameHotKeyListVM.HotKeyRowViewCollection.IndexOf(GameHotKeyListVM.HotKeyRowView);
                    if (index > 0)
                    {
                        index -= 1;
                    }
                    GameHotKeyListVM.RemoveView(view);
                    GameHotKeyListVM.SelectByIndex(index);
                }
                else
                {
                    GameHotKeyListVM.RemoveView(view);
                }
            }
            if (GameHotKeyListVM == null || !(GameHotKeyListVM.HotKeyRowViewCollection.Count > 0))
            {
                await ClearHotKey();
                ChangeHotKeyPages(HotKeyMsgTypes.NO_DATA);
                return;
            }
        }

        /// <summary>
        /// Deletes one cloud script through the server and removes its row only if the reply parses
        /// and has status 0. An empty reply, bad JSON or a non-zero status returns silently and
        /// keeps the row; exceptions are logged.
        /// </summary>
        private async Task DeleteColudHotKey(GameHotKeyRowView view = null)
        {
            try
            {
                GameHotKeyRowViewModel vm = await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    return view.DataContext as GameHotKeyRowViewModel;
                });

                string language = LanguageUtil.getCurrentLanguage();
                string url = AppCenterConstant.tgKeymapUploadUserUrl;
                string account = TGWebUserHandler.Instance.getAccount();
                // The body is built by concatenation from the row's id and name, the account, the
                // hashed package name, the UI language and the client version, with method
                // "delete".
                string param = "{\"script_id\":\"" + vm.GameHotKeyRowModel.id.ToString() + "\", \"scripte_name\":\"" + vm.HotKeyName + "\", "
                    + "\"user_phone\":\"" + account + "\", \"app_pack_name\":\"" + DevMainWnd.getAppPackNameHash() + "\", "
                    + "\"language\":\"" + language + "\", \"method\":\"delete\", "
                    + "\"version\":\"" + AppCenterConstant.getTGVersion() + "\"}";
                string ret = await HttpHelper.HttpPostAsync(url, param, 5000);
                if (string.IsNullOrEmpty(ret))
                    return;
                JObject json = (JObject)JsonConvert.DeserializeObject(ret);
                if (json == null || !json.HasValues)
                    return;
                if (!json.ContainsKey("status"))
                    return;
                int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                if (status != 0)
                    return;

                // The selection moves one row up after removal, as in DeleteLocalHotKey, then the
                // success tip is shown.
                if (view.Equals(GameHotKeyListVM.HotKeyRowView))
                {
                    int index = GameHotKeyListVM.HotKeyRowViewCollection.IndexOf(GameHotKeyListVM.HotKeyRowView);
                    if (index > 0)
                    {
                        index -= 1;
                    }
                    GameHotKeyListVM.RemoveView(view);
                    GameHotKeyListVM.SelectByIndex(index);
                }
                else
                {
                    GameHotKeyListVM.RemoveView(view);
                }
                ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.6"));
                if (GameHotKeyListVM == null || !(GameHotKeyListVM.HotKeyRowViewCollection.Count > 0))
                {
                    await ClearHotKey();
                    ChangeHotKeyPages(HotKeyMsgTypes.NO_DATA);
                    return;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Delete clound hot key err..." + e.Message);
            }
        }

        /// <summary>
        /// Sends one delete request per cached cloud row, in list order. The first empty,
        /// unparsable or non-zero reply returns at once, and the list is left unchanged even for
        /// rows the server already deleted; rows are removed only after every request succeeds.
        /// </summary>
        private async Task DeleteAllColudHotKey()
        {
            try
            {
                if (_cloudCollection != null && _cloudCollection.Count > 0)
                {
                    // Enumerates _cloudCollection across awaits. Each DataContext is read through
                    // the dispatcher, but the loop itself runs on the thread that started it.
                    foreach (GameHotKeyRowView item in _cloudCollection)
                    {
                        GameHotKeyRowViewModel vm = await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            return item.DataContext as GameHotKeyRowViewModel;
                        });

                        string language = LanguageUtil.getCurrentLanguage();
                        string url = AppCenterConstant.tgKeymapUploadUserUrl;
                        string account = TGWebUserHandler.Instance.getAccount();
                        string param = "{\"script_id\":\"" + vm.GameHotKeyRowModel.id.ToString() + "\", \"scripte_name\":\"" + vm.HotKeyName + "\", "
                            + "\"user_phone\":\"" + account + "\", \"app_pack_name\":\"" + DevMainWnd.getAppPackNameHash() + "\", "
                            + "\"language\":\"" + language + "\", \"method\":\"delete\", "
                            + "\"version\":\"" + AppCenterConstant.getTGVersion() + "\"}";
                        string ret = await HttpHelper.HttpPostAsync(url, param, 5000);
                        if (string.IsNullOrEmpty(ret))
                            return;
                        JObject json = (JObject)JsonConvert.DeserializeObject(ret);
                        if (json == null || !json.HasValues)
                            return;
                        if (!json.ContainsKey("status"))
                            return;
                        int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                        if (status != 0)
                            return;
                    }
                }
                GameHotKeyListVM.RemoveAllView();
                ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.6"));
                if (GameHotKeyListVM == null || !(GameHotKeyListVM.HotKeyRowViewCollection.Count > 0))
                {
                    await ClearHotKey();
                    ChangeHotKeyPages(HotKeyMsgTypes.NO_DATA);
                    return;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Delete clound hot key err..." + e.Message);
            }
        }

        /// <summary>
        /// 切换加速器所有热键
        /// </summary>
        public void SwitchToAllHotKeyMode()
        {
            DevMainWnd.MobileSettingValue.saveGameKeyMode(2);
            this.HotKeyTypes = HotKeyTypes.Local;
            IsShowCurAppHotKeys = false;
            ExecuteHotKeyTypeChangedCommand(false);
        }

        /// <summary>
        /// Returns newName, or the first "newName(n)" with n counting from 1 that no row's
        /// HotKeyName uses. Example: with "Macro" and "Macro(1)" taken it returns "Macro(2)". Names
        /// are collected on the dispatcher, and rows without a row view model count as an empty
        /// name.
        /// </summary>
        public async Task<string> CheckSameHotKeyName(ObservableCollection<GameHotKeyRowView> collection, string newName)
        {
            if (collection == null || collection.Count == 0)
            {
                return newName;
            }

            HashSet<string> existingNames = await Application.Current.Dispatcher.InvokeAsync(() =>
                new HashSet<string>(collection.Select(p => (p.DataContext as GameHotKeyRowViewModel)?.HotKeyName ?? string.Empty))
            );

            string tempName = newName;
            int count = 1;
            while (existingNames.Contains(tempName))
            {
                tempName = $"{newName}({count})";
                count++;
            }
            return tempName;
        }

        /// <summary>
        /// Returns fileName without suffix, or "fileName(n)" with n counting from 1, so that
        /// fileName plus suffix is unused in folder. Example: with "k.txt" and "k(1).txt" present
        /// and suffix ".txt" it returns "k(2)". A missing or empty folder returns the input as is;
        /// an exception returns whatever name was reached so far.
        /// </summary>
        public string CheckSameFileNameAndRevise(string folder, string fileName, string suffix)
        {
            string newFileName = fileName;
            string fullName = fileName + suffix;
            try
            {
                if (!Directory.Exists(folder))
                {
                    return newFileName;
                }
                FileInfo[] files = new DirectoryInfo(folder).GetFiles();
                if (files == null || files.Length == 0)
                {
                    return newFileName;
                }
                HashSet<string> existingNames = new HashSet<string>(files.Select(f => f.Name));

                int count = 1;
                while (existingNames.Contains(fullName))
                {
                    newFileName = $"{fileName}({count})";
                    fullName = newFileName + suffix;
                    count++;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Check same file name and revise err..." + e.Message);
            }
            return newFileName;
        }

        public void SelectDefault()
        {
            GameHotKeyListVM?.SelectDefault();
        }

        /// <summary>
        /// Maps a load result to the visible page. FAIL, ERROR, WARNING and NO_DATA all use the
        /// message view with a localized text; WARNING shows the NO_DATA message. NONE and other
        /// values leave PageContent unchanged.
        /// </summary>
        public void ChangeHotKeyPages(HotKeyMsgTypes hotKeyMsgTypes)
        {
            switch (hotKeyMsgTypes)
            {
                case HotKeyMsgTypes.LOADING:
                    PageContent = GameHotKeyListLoadingView;
                    break;
                case HotKeyMsgTypes.SUCCESS:
                    PageContent = GameHotKeyListView;
                    break;
                case HotKeyMsgTypes.FAIL:
                    PageContent = GameHotKeyListMsgView;
                    GameHotKeyListMsgVM.ShowMsgByType(HotKeyMsgTypes.FAIL, CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.16"));
                    break;
                case HotKeyMsgTypes.ERROR:
                    PageContent = GameHotKeyListMsgView;
                    GameHotKeyListMsgVM.ShowMsgByType(HotKeyMsgTypes.ERROR, CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.17"));
                    break;
                case HotKeyMsgTypes.WARNING:
                case HotKeyMsgTypes.NO_DATA:
                    PageContent = GameHotKeyListMsgView;
                    GameHotKeyListMsgVM.ShowMsgByType(HotKeyMsgTypes.NO_DATA, CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.18"));
                    break;
            }
        }

        /// <summary>
        /// Shows a tip and styles it by type: FAIL and WARNING get their own brush and icon, while
        /// SUCCESS, ERROR and anything else get the success style. The lock makes concurrent calls
        /// from pool threads and the UI run one at a time.
        /// </summary>
        public void ShowPopupTip(string msg, HotKeyMsgTypes hotKeyMsgTypes = HotKeyMsgTypes.SUCCESS)
        {
            lock (this)
            {
                PopupTipText = msg;
                PopupTipVis = Visibility.Visible;
                switch (hotKeyMsgTypes)
                {
                    case HotKeyMsgTypes.FAIL:
                        TipBgd = (Brush)Application.Current.FindResource("TIP_FAIL");
                        TipGeo = (Geometry)Application.Current.FindResource("TG_TIP_FAIL_SVG");
                        break;
                    case HotKeyMsgTypes.WARNING:
                        TipBgd = (Brush)Application.Current.FindResource("TIP_WARNING");
                        TipGeo = (Geometry)Application.Current.FindResource("TG_TIP_WARNING_SVG");
                        break;
                    case HotKeyMsgTypes.SUCCESS:
                    case HotKeyMsgTypes.ERROR:
                    default:
                        TipBgd = (Brush)Application.Current.FindResource("TIP_SUCCES");
                        TipGeo = (Geometry)Application.Current.FindResource("TG_TIP_SUCCESS_SVG");
                        break;
                }
                if (_hidePopupTipTimer == null)
                {
                    // The 3000 ms timer is built once; its Elapsed handler runs on a pool thread,
                    // hides the tip and disables itself, so it fires once per showing.
                    _hidePopupTipTimer = new System.Timers.Timer(3000) { Enabled = true };
                    _hidePopupTipTimer.Elapsed += (sender, e) =>
                    {
                        PopupTipVis = Visibility.Collapsed;
                        _hidePopupTipTimer.Enabled = false;
                    };
                }
                // System.Timers.Timer ignores Enabled = true and Start while it is already
                // running, so a tip shown within 3000 ms of the last start hides when the earlier
                // countdown ends.
                _hidePopupTipTimer.Enabled = true;
                _hidePopupTipTimer.Start();
            }
        }

        /// <summary>
        /// Stores a generated file under the current time in milliseconds in the download folder,
        /// switches to the All view, forces a Download reload and selects the new file by that
        /// name.
        /// </summary>
        public async void LoadGenerateHotKey(string path)
        {
            string name = Constants.getCurrentTimeMillis().ToString();
            doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, name);

            //切换到全部脚本，不然文件已存储了但是看不到
            SwitchToAllHotKeyMode();

            // This forced reload runs whether or not SwitchToAllHotKeyMode already began a load,
            // so the new file is in the collection before the selection.
            await LoadCollectionAndHandleMsg(HotKeyTypes.Download, true);
            await GameHotKeyListVM.SelectByFileName(name);
        }

        /// <summary>
        /// Copies the chosen row's file into a folder the user picks, starting on the Desktop, as
        /// "TG_Export_" plus a timestamp down to ten-thousandths of a second. The copy runs on the
        /// thread pool; a bad folder or a missing model shows the failure tip.
        /// </summary>
        public async Task ExportHotKey(GameHotKeyRowViewModel viewModel)
        {
            using (System.Windows.Forms.FolderBrowserDialog sysDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                sysDialog.Description = CommonHelper.GetLanguageStr("tg.setting.scan.folder");
                sysDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (sysDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    await Task.Run(() =>
                    {
                        if (string.IsNullOrEmpty(sysDialog.SelectedPath))
                        {
                            ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.11"), HotKeyMsgTypes.FAIL);
                            return;
                        }
                        string exportFolder = sysDialog.SelectedPath + Path.DirectorySeparatorChar;
                        if (!Directory.Exists(exportFolder))
                        {
                            ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.11"), HotKeyMsgTypes.FAIL);
                            return;
                        }
                        GameHotKeyRowModel model = viewModel.GameHotKeyRowModel;
                        if (model == null)
                        {
                            ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.11"), HotKeyMsgTypes.FAIL);
                            return;
                        }
                        // Only the Local tab copies a file; the source folder is the device user
                        // folder for current-app rows and for rows whose folder equals
                        // USE_DOWNLOAD_KEY_FOLDER_USER, and the download folder otherwise.
                        if (_hotKeyTypes == HotKeyTypes.Local)
                        {
                            string sourceFolder;
                            if (IsShowCurAppHotKeys)
                            {
                                // Here the serial is used without the connection check that the
                                // other paths make.
                                sourceFolder = GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_"));
                            }
                            else if (GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER_USER.Equals(model.folder))
                            {
                                sourceFolder = GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_"));
                            }
                            else
                            {
                                sourceFolder = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
                            }
                            string source = sourceFolder + Path.DirectorySeparatorChar + model.fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                            FileHelper.BinaryWrite(FileHelper.BinaryRead(source), exportFolder, "TG_Export_" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                        }
                        ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.10"));
                    });
                }
            }
        }

        /// <summary>
        /// Imports hotkey files picked in a multi-select dialog into the Local tab's current
        /// folder, then reloads and reselects. Files without the hotkey suffix are skipped
        /// silently. Exceptions are logged, and the success tip follows any completed dialog.
        /// </summary>
        public async Task ImportHotKey()
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    dialog.Title = CommonHelper.GetLanguageStr("tg.hotkey.setting.import.key.select.title");
                    dialog.Filter = "Text Files|*.properties|All Files|*.*";
                    dialog.Multiselect = true;
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (dialog.FileNames.Length == 0)
                        {
                            ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.9"), HotKeyMsgTypes.FAIL);
                            return;
                        }
                        switch (this.HotKeyTypes)
                        {
                            case HotKeyTypes.Local:
                                // In the current-app view each imported file is written under the
                                // PackageName name, and checkSameFileNameAndModify is called on
                                // that name before each write.
                                if (IsShowCurAppHotKeys)
                                {
                                    byte[] bts = null;
                                    foreach (string path in dialog.FileNames)
                                    {
                                        if (string.IsNullOrEmpty(path))
                                        {
                                            continue;
                                        }
                                        if (path.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX))
                                        {
                                            bts = FileHelper.BinaryRead(path);
                                            GameHotKeyMainWnd.checkSameFileNameAndModify(GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), PackageName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX, PackageName);
                                            doHotkeysCopy(path, GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), PackageName, bts);
                                        }
                                    }
                                    bts = null;
                                    // A forced reload with isSwitch true clears details, rebuilds
                                    // _localCollection and then selects the package file.
                                    await LoadCollectionAndHandleMsg(HotKeyTypes.Local, true, true);
                                    await GameHotKeyListVM.SelectByFileName(PackageName);
                                    //切换到用户自定义下要把下载的清空掉，不然智能导出的文件都看不到了
                                    await DevMainWnd.Dispatcher.InvokeAsync(() =>
                                    {
                                        // Emptying the Download cache makes the next visit to the
                                        // All view reload it.
                                        _downloadCollection.Clear();
                                    });
                                }
                                else
                                {
                                    string fileName = null;
                                    foreach (string path in dialog.FileNames)
                                    {
                                        if (string.IsNullOrEmpty(path))
                                        {
                                            continue;
                                        }
                                        if (path.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX))
                                        {
                                            // The millisecond stamp is raised past the last one
                                            // given, so files imported within one clock tick keep
                                            // their own names.
                                            if (String.IsNullOrEmpty(fileName))
                                                fileName = doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, "TG_Import_" + GameHotKeyDragDlg.NextDownloadHotkeyName());
                                            else
                                            {
                                                doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, "TG_Import_" + GameHotKeyDragDlg.NextDownloadHotkeyName());
                                            }
                                        }
                                    }
                                    // Reloads Download and reselects the file saved in settings,
                                    // not one of the imported files.
                                    await LoadCollectionAndHandleMsg(HotKeyTypes.Download, true, true);
                                    string saveName = DevMainWnd.MobileSettingValue.getUseDownloadKeyFile();
                                    await GameHotKeyListVM.SelectByFileName(saveName);
                                }
                                break;
                        }
                        ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.8"));
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Import hot key err..." + e.Message);
            }
        }

        /// <summary>
        /// Forces a reload of the current tab's collection (isRefresh true) and then reselects with
        /// the same rule as a tab switch; unlike the switch, it doesn't save the mode or unlock.
        /// </summary>
        public async Task RefreshHotKey()
        {
            ChangeHotKeyPages(HotKeyMsgTypes.LOADING);
            switch (this.HotKeyTypes)
            {
                case HotKeyTypes.Official:
                    await LoadCollectionAndHandleMsg(HotKeyTypes.Official, true);
                    await GameHotKeyListVM.Select(GameHotkeyConstant.KEYS_FLAG.USER, SelectOfficialName);
                    break;
                case HotKeyTypes.Local:
                default:
                    if (IsShowCurAppHotKeys)
                    {
                        await LoadCollectionAndHandleMsg(HotKeyTypes.Local, true);
                        await GameHotKeyListVM.SelectByFileName(PackageName);
                    }
                    else
                    {
                        await LoadCollectionAndHandleMsg(HotKeyTypes.Download, true);
                        string saveName = DevMainWnd.MobileSettingValue.getUseDownloadKeyFile();
                        await GameHotKeyListVM.SelectByFileName(saveName);
                    }
                    break;
                case HotKeyTypes.Cloud:
                    await LoadCollectionAndHandleMsg(HotKeyTypes.Cloud, true);
                    await GameHotKeyListVM.Select(GameHotkeyConstant.KEYS_FLAG.USER, SelectCloudName);
                    break;
            }
        }

        /// <summary>
        /// Adds an unsaved row at the top of the current view and selects it. The default display
        /// name is made unique against that view's rows. The current-app view uses the package file
        /// name with SCRIPT_NEW_SUFFIX in folder "user"; the All view uses a timestamp file name in
        /// folder "download". No file is written here.
        /// </summary>
        public async Task AddNewHotKey()
        {
            await Task.Run(async () =>
            {
                //清空当前页数据，加载动画
                await DevMainWnd.Dispatcher.InvokeAsync(async () =>
                {
                    await ClearHotKey();
                });

                string hotKeyName = string.Empty;
                string fileName = string.Empty;
                string folder = string.Empty;
                if (IsShowCurAppHotKeys)
                {
                    fileName = PackageName + GameHotkeyConstant.SCRIPT_NEW_SUFFIX;
                    hotKeyName = await CheckSameHotKeyName(_localCollection, CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.defname"));
                    folder = "user";
                }
                else
                {
                    fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    hotKeyName = await CheckSameHotKeyName(_downloadCollection, CommonHelper.GetLanguageStr("tg.hotkey.setting.download.global.defname"));
                    folder = "download";
                }
                // id 0 and isNewOrUpdate 1 are passed to the row model along with the generated
                // names; Insert2Collection then puts the row at index 0.
                GameHotKeyRowModel model = new GameHotKeyRowModel { scriptDescription = hotKeyName, fileName = fileName, id = 0, isVip = -1, folder = folder, isNewOrUpdate = 1 };
                if (IsShowCurAppHotKeys)
                {
                    Insert2Collection(_localCollection, HotKeyTypes.Local, model, 0);
                }
                else
                {
                    Insert2Collection(_downloadCollection, HotKeyTypes.Download, model, 0);
                }
            });
        }

        /// <summary>
        /// Asks for confirmation in a 350-wide popup owned by the main dialog; only OK deletes. The
        /// Official tab has no delete case, and the cloud delete runs on the thread pool without
        /// being awaited.
        /// </summary>
        public void DeleteHotKey(GameHotKeyRowView view)
        {
            PopupWindowBase popupWindowBase = new PopupWindowBase(350, GameHotKeyMainWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
            new List<LinkMsg>(){
                    new LinkMsg(){
                        Type=LinkMsgType.Str,
                        Message=CommonHelper.GetLanguageStr("tg.hotkey.setting.delete.tip")
                    }
            }
            , PopupType.Normal, PopupButtonShowType.OK_CANCEL);

            popupWindowBase.OkEventHandler += (sender, e) =>
            {
                switch (this.HotKeyTypes)
                {
                    case HotKeyTypes.Local:
                        if (IsShowCurAppHotKeys)
                        {
                            DeleteLocalHotKey(false, view);
                        }
                        else
                        {
                            DeleteDownloadHotKey(false, view);
                        }
                        break;
                    case HotKeyTypes.Cloud:
                        Task.Run(async () =>
                        {
                            await DeleteColudHotKey(view);
                        });
                        break;
                }
            };

            popupWindowBase.ShowCenterOfOwner();
        }

        /// <summary>
        /// Confirmed form of delete-all that routes the same way as the menu's DELETEALL: local or
        /// download folder wipe by view, or server-side deletion of every cloud row.
        /// </summary>
        public void DeleteAllHotKey()
        {
            PopupWindowBase popupWindowBase = new PopupWindowBase(350, GameHotKeyMainWnd, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
            new List<LinkMsg>(){
                    new LinkMsg(){
                        Type=LinkMsgType.Str,
                        Message=CommonHelper.GetLanguageStr("tg.keys.file.deleteall.tip")
                    }
            }
            , PopupType.Normal, PopupButtonShowType.OK_CANCEL);

            popupWindowBase.OkEventHandler += (sender, e) =>
            {
                switch (this.HotKeyTypes)
                {
                    case HotKeyTypes.Local:
                        if (IsShowCurAppHotKeys)
                        {
                            DeleteLocalHotKey(true);
                        }
                        else
                        {
                            DeleteDownloadHotKey(true);
                        }
                        break;
                    case HotKeyTypes.Cloud:
                        Task.Run(async () =>
                        {
                            await DeleteAllColudHotKey();
                        });
                        break;
                }
            };
            popupWindowBase.ShowCenterOfOwner();
        }

        /// <summary>
        /// Uploads one script to the user's cloud storage; non-VIP users return silently. Status 0
        /// shows the success tip and refreshes the cloud cache in the background; -2200 shows a
        /// warning tip; any other status shows the failure tip.
        /// </summary>
        public async Task UploadHotKey(GameHotKeyRowViewModel viewModel)
        {
            try
            {
                if (!TGWebUserHandler.Instance.isVip())
                {
                    return;
                }
                string url = AppCenterConstant.tgKeymapUploadUserUrl;
                var data = new
                {
                    script_id = viewModel.GameHotKeyRowModel.id,
                    scripte_name = viewModel.HotKeyName,
                    user_phone = TGWebUserHandler.Instance.getAccount(),
                    app_pack_name = DevMainWnd.getAppPackNameHash(),
                    language = LanguageUtil.getCurrentLanguage(),
                    method = "add",
                    script = viewModel.GameHotKeyRowModel.script.Replace("\\n", "\\\\n"),
                    version = AppCenterConstant.getTGVersion()
                };
                string param = JsonConvert.SerializeObject(data);
                string reslutStr = await HttpHelper.HttpPostAsync(url, param, 5000);
                if (string.IsNullOrEmpty(reslutStr))
                    return;
                JObject json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                if (json == null)
                    return;
                if (!json.ContainsKey("status"))
                    return;
                int status = StringHelper.ParseInt(json.GetValue("status").ToString(), 0);
                if (status == 0)
                {
                    ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.4"));
                    // isSwitch false refreshes _cloudCollection without clearing details or
                    // replacing the visible list.
                    await LoadCloudAsync(true, false);
                }
                else if (-2200 == status)
                {
                    ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.1"), HotKeyMsgTypes.WARNING);
                }
                else
                {
                    ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.5"), HotKeyMsgTypes.FAIL);
                    if (json.ContainsKey("message"))
                    {
                        // A non-empty server message replaces the failure tip's text and, because
                        // of the default type, resets the tip to the success style.
                        string msg = json.GetValue("message").ToString();
                        if (!string.IsNullOrEmpty(msg))
                        {
                            ShowPopupTip(msg);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Upload hot key err..." + e.Message);
            }
        }

        /// <summary>
        /// Builds the share payload from the current request message plus title, description,
        /// account, nickname, session id, app name, script and device model, then opens the share
        /// window. A missing device, account or game control mode stops it quietly or with a
        /// warning tip. When Constants.International is false, a mobile number is also required.
        /// </summary>
        public void ShareHotKey(GameHotKeyRowViewModel viewModel)
        {
            try
            {
                if (!DevMainWnd.IsDeviceConnected())
                    return;
                string account = TGWebUserHandler.Instance.getAccount();
                if (string.IsNullOrEmpty(account))
                {
                    ShowPopupTip(CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"), HotKeyMsgTypes.WARNING);
                    return;
                }
                if (!Constants.International && string.IsNullOrEmpty(TGWebUserHandler.Instance.Mobile))
                {
                    ShowPopupTip(CommonHelper.GetLanguageStr("tg.about.new.year.error.confirm.dialog.title"), HotKeyMsgTypes.WARNING);
                    return;
                }
                if (GameControlMode == null)
                    return;
                GameControlMode.reloadRequestHotkeyMsg();
                RequestHotkeyMsg requestHotkeyMsg = GameControlMode.getCurrentRequestHotkeyMsg();
                if (requestHotkeyMsg == null)
                    return;
                requestHotkeyMsg.appPackName = DevMainWnd.getAppPackNameHash();
                JObject shareData = JObject.FromObject(requestHotkeyMsg);
                // JObject.Add throws on a key that already exists, so a request message that
                // already has one of these keys ends in the catch; "model" is the only key checked
                // first.
                shareData.Add("fullversion", (JToken)AppCenterConstant.getTGVersion());
                shareData.Add("title", (JToken)viewModel.HotKeyName);
                shareData.Add("desc", (JToken)viewModel.GameHotKeyRowModel.scriptDescription);
                shareData.Add("account", (JToken)account);
                shareData.Add("nickName", (JToken)TGWebUserHandler.Instance.getNickName());
                shareData.Add("sessionid", (JToken)TGWebUserHandler.Instance.SessionClientId);
                shareData.Add("appName", (JToken)DevMainWnd.KeysLock.getAppName(GameHotKeyMainWnd.CurrentAppObject.getPackName()));
                shareData.Add("script", (JToken)viewModel.GameHotKeyRowModel.script.Replace("\\n", "\\\\n"));
                // Both casings of the script-version key are removed, since JObject property names
                // are case-sensitive.
                shareData.Remove("AppKeyScriptVersion");
                shareData.Remove("appKeyScriptVersion");
                if (shareData.ContainsKey("model"))
                {
                    shareData["model"] = (JToken)DevMainWnd?.DevViewModel?.DevModel?.DevProductName;
                }
                else
                {
                    shareData.Add("model", (JToken)DevMainWnd?.DevViewModel?.DevModel?.DevProductName);
                }
                ShowShareKeyWnd(shareData.ToString());
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Share hot key err..." + e.Message);
            }
        }

        /// <summary>
        /// Pastes files listed on the clipboard into the current Local view, using the same naming
        /// rules as ImportHotKey. An empty clipboard shows the failure tip. Non-Local tabs do
        /// nothing and show no tip.
        /// </summary>
        public async Task PasteHotKey()
        {
            List<string> paths = ClipboardHelper.GetClipboardList();
            if (paths == null || paths.Count == 0)
            {
                ShowPopupTip(CommonHelper.GetLanguageStr("tg.file.drop.error.2"), HotKeyMsgTypes.FAIL);
                return;
            }
            switch (this.HotKeyTypes)
            {
                case HotKeyTypes.Local:
                    if (IsShowCurAppHotKeys)
                    {
                        byte[] bts = null;
                        foreach (string path in paths)
                        {
                            // Each path is read in full before the copy, and doHotkeysCopy still
                            // drops files that don't end in the hotkey suffix.
                            bts = FileHelper.BinaryRead(path);
                            GameHotKeyMainWnd.checkSameFileNameAndModify(GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), GameHotKeyMainWnd.CurrentAppObject.getPackName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX, PackageName);
                            doHotkeysCopy(path, GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), PackageName, bts);
                        }
                        bts = null;
                        await LoadCollectionAndHandleMsg(HotKeyTypes.Local, true, true);
                        await GameHotKeyListVM.SelectByFileName(PackageName);
                        //切换到用户自定义下要把下载的清空掉，不然智能导出的文件都看不到了
                        await DevMainWnd.Dispatcher.InvokeAsync(() =>
                        {
                            _downloadCollection.Clear();
                        });
                    }
                    else
                    {
                        string fileName = null;
                        foreach (string path in paths)
                        {
                            if (String.IsNullOrEmpty(fileName))
                                fileName = doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, GameHotKeyDragDlg.NextDownloadHotkeyName());
                            else
                            {
                                doHotkeysCopy(path, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, GameHotKeyDragDlg.NextDownloadHotkeyName());
                            }
                        }
                        await LoadCollectionAndHandleMsg(HotKeyTypes.Download, true, true);
                        string saveName = DevMainWnd.MobileSettingValue.getUseDownloadKeyFile();
                        await GameHotKeyListVM.SelectByFileName(saveName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts the row's file path on the clipboard as a file. The folder follows the export rule:
        /// the device user folder for current-app rows or rows marked USE_DOWNLOAD_KEY_FOLDER_USER,
        /// the download folder otherwise.
        /// </summary>
        public void CopyHotKey(GameHotKeyRowViewModel viewModel)
        {
            try
            {
                string path = string.Empty;
                switch (this.HotKeyTypes)
                {
                    case HotKeyTypes.Local:
                        if (IsShowCurAppHotKeys)
                        {
                            path = GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "");
                        }
                        else
                        {
                            if (GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER_USER.Equals(viewModel.GameHotKeyRowModel.folder))
                            {
                                path = GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "");
                            }
                            else
                            {
                                path = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
                            }
                        }
                        break;
                }
                // On tabs other than Local the path stays empty, so the copied entry is only "\"
                // plus the file name.
                ClipboardHelper.CopyFile(path + @"\" + viewModel.GameHotKeyRowModel.fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
            }
            catch (Exception e)
            {
                Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Copy hot key err..." + e.Message);
            }
        }

        public void RenameHotKey(GameHotKeyRowViewModel viewModel)
        {
            viewModel.ReNameHotKey();
        }

        /// <summary>
        /// Opens the row's key image, stored by name in the download folder; a missing file gives a
        /// warning tip, and rows without an image do nothing.
        /// </summary>
        public void ViewHotKey(GameHotKeyRowViewModel viewModel)
        {
            if (!string.IsNullOrEmpty(viewModel.GameHotKeyRowModel.keyImage))
            {
                string path = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + @"\" + viewModel.GameHotKeyRowModel.keyImage;
                if (!File.Exists(path))
                {
                    ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.warn.key.image.not.found"), HotKeyMsgTypes.WARNING);
                }
                else
                    ImageHelper.ViewOrignalImage(path);
            }
        }

        /// <summary>
        /// Passes the row's full file path to Process.Start on the thread pool. The folder follows
        /// the same rule as CopyHotKey, and any exception is only logged.
        /// </summary>
        public async Task OpenFileHotKey(GameHotKeyRowViewModel viewModel)
        {
            await Task.Run(() =>
            {
                try
                {
                    string path = string.Empty;
                    switch (this.HotKeyTypes)
                    {
                        case HotKeyTypes.Local:
                            if (IsShowCurAppHotKeys)
                            {
                                path = GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "");
                            }
                            else
                            {
                                if (GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER_USER.Equals(viewModel.GameHotKeyRowModel.folder))
                                {
                                    path = GameHotkeyConstant.GetKeysPath(DevMainWnd.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, (DevMainWnd.IsDeviceConnected() && !string.IsNullOrEmpty(DevMainWnd?.DevViewModel?.DevModel?.DevSerial)) ? DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "");
                                }
                                else
                                {
                                    path = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
                                }
                            }
                            break;
                    }
                    System.Diagnostics.Process.Start(path + @"\" + viewModel.GameHotKeyRowModel.fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Open file hot key err..." + e.Message);
                }
            });
        }

        public void SettingHotKey()
        {
            GameHotKeyMainWnd?.AdvSettingCallBack();
        }

        /// <summary>
        /// Clears the main dialog's details, then empties all four caches and the list's rows on
        /// the UI thread. Because it is async void, callers can't wait for it to finish.
        /// </summary>
        public async void Dispose()
        {
            await ClearHotKey();
            Application.Current.Dispatcher.Invoke(() =>
            {
                _officalCollection.Clear();
                _localCollection.Clear();
                _downloadCollection.Clear();
                _cloudCollection.Clear();
                GameHotKeyListVM.RemoveAllView();
            });
        }
    }
}
