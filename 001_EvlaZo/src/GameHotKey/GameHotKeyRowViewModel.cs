/*
 * Backs one row in a WPF list of hotkey entries. Init links the row to its GameHotKeyRowModel and
 * the shared GameHotKeySelectViewModel. It then picks which context-menu items are visible for the
 * list type, derives a landscape or portrait icon from the script's RESOLUTION entry, and sets the
 * NEW and VIP badges. Context-menu clicks arrive through MenuClickCommand and are forwarded,
 * mostly with this row, to the select view model. Renaming swaps the name label for an editor;
 * saving writes the trimmed name to a local file or a web service, chosen by the select view
 * model's list type. Init must run before the menu or save handlers, which read the two references
 * it assigns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.View;
using EvlaZo.Helper;
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// Event data that carries a single object in Item.
    /// </summary>
    public class ScrollIntoViewEventArgs : EventArgs
    {
        public object Item { get; set; }
    }

    /// <summary>
    /// Row view model. Its state is filled by Init rather than the constructor, and it reaches
    /// shared operations through GameHotKeySelectVM.
    /// </summary>
    public class GameHotKeyRowViewModel : ViewModelBase
    {
        /// <summary>
        /// Timestamp of the previous mouse event seen by the double-click handler. It starts at 0
        /// and is overwritten on every event, so each click becomes the baseline for the next.
        /// </summary>
        private int _clickTime = 0;
        /// <summary>
        /// Set while an Enter-triggered save is being awaited, so a repeated Enter press during
        /// that wait does not start a second save.
        /// </summary>
        private Boolean _isEnterKeyHandling = false;//是否正在处理回车键 
        private Visibility _newHotKeyTipRedDotVis = Visibility.Collapsed;//键位NEW红点图标是否显示默认不显示
        private Visibility _vipIconVis = Visibility.Collapsed;//键位VIP会员标识默认不显示
        private String _screenDirectionToolTip;//方向提示
        private String _hotKeyName;
        private String _editHotKeyName;
        private Visibility _hotKeyNameVis = Visibility.Visible;//键位名称显示
        private Visibility _editHotKeyNameVis = Visibility.Collapsed;//键位输入显示
        /// <summary>
        /// The menu visibility fields start Visible, except ZipAll. ChangeMenuBtnVisible overwrites
        /// all thirteen for the four list types it handles; any other type keeps these defaults.
        /// </summary>
        private Visibility _menuDeleteVis = Visibility.Visible;
        private Visibility _menuRefreshVis = Visibility.Visible;
        private Visibility _menuUpLoadVis = Visibility.Visible;
        private Visibility _menuShareVis = Visibility.Visible;
        private Visibility _menuCopyVis = Visibility.Visible;
        private Visibility _menuPasteVis = Visibility.Visible;
        private Visibility _menuImportVis = Visibility.Visible;
        private Visibility _menuExportVis = Visibility.Visible;
        private Visibility _menuRenameVis = Visibility.Visible;
        private Visibility _menuViewVis = Visibility.Visible;
        private Visibility _menuOpenFileVis = Visibility.Visible;
        private Visibility _menuDeleteAllVis = Visibility.Visible;
        private Visibility _menuZipAllVis = Visibility.Collapsed;
        private ScreenDirectionTypes _screenDCNType; 
        private Geometry _screenDirectionIcon;//键位图标
        /// <summary>
        /// Each property from here through MenuZipAllVis stores the value and then raises
        /// OnPropertyChanged, so bound row controls refresh on every assignment.
        /// </summary>
        public String ScreenDirectionToolTip
        {
            get { return _screenDirectionToolTip; }
            set
            {
                _screenDirectionToolTip = value;
                OnPropertyChanged();
            }
        }
        public String HotKeyName
        {
            get { return _hotKeyName; }
            set
            {
                _hotKeyName = value;
                OnPropertyChanged();
            }
        }
        public String EditHotKeyName
        {
            get { return _editHotKeyName; }
            set
            {
                _editHotKeyName = value;
                OnPropertyChanged();
            }
        }
        public Geometry ScreenDirectionIcon
        {
            get { return _screenDirectionIcon; }
            set
            {
                _screenDirectionIcon = value;
                OnPropertyChanged();
            }
        }

        public Visibility NewHotKeyTipRedDotVis
        {
            get { return _newHotKeyTipRedDotVis; }
            set
            {
                _newHotKeyTipRedDotVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility VipIconVis
        {
            get { return _vipIconVis; }
            set
            {
                _vipIconVis = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// HotKeyNameVis and EditHotKeyNameVis are always set as an opposite pair by
        /// ChangeEditNameView, so exactly one of label and editor is visible.
        /// </summary>
        public Visibility HotKeyNameVis
        {
            get { return _hotKeyNameVis; }
            set
            {
                _hotKeyNameVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility EditHotKeyNameVis
        {
            get { return _editHotKeyNameVis; }
            set
            {
                _editHotKeyNameVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuDeleteVis
        {
            get { return _menuDeleteVis; }
            set
            {
                _menuDeleteVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuRefreshVis
        {
            get { return _menuRefreshVis; }
            set
            {
                _menuRefreshVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuUpLoadVis
        {
            get { return _menuUpLoadVis; }
            set
            {
                _menuUpLoadVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuShareVis
        {
            get { return _menuShareVis; }
            set
            {
                _menuShareVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuCopyVis
        {
            get { return _menuCopyVis; }
            set
            {
                _menuCopyVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuPasteVis
        {
            get { return _menuPasteVis; }
            set
            {
                _menuPasteVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuImportVis
        {
            get { return _menuImportVis; }
            set
            {
                _menuImportVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuExportVis
        {
            get { return _menuExportVis; }
            set
            {
                _menuExportVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuRenameVis
        {
            get { return _menuRenameVis; }
            set
            {
                _menuRenameVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuViewVis
        {
            get { return _menuViewVis; }
            set
            {
                _menuViewVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuOpenFileVis
        {
            get { return _menuOpenFileVis; }
            set
            {
                _menuOpenFileVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuDeleteAllVis
        {
            get { return _menuDeleteAllVis; }
            set
            {
                _menuDeleteAllVis = value;
                OnPropertyChanged();
            }
        }
        public Visibility MenuZipAllVis
        {
            get { return _menuZipAllVis; }
            set
            {
                _menuZipAllVis = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 屏幕方向
        /// </summary>
        public ScreenDirectionTypes ScreenDCNType
        {
            // Unlike the properties above, this one raises no change notification;
            // ChangeScreenDirectionIcon also writes the backing field directly.
            get
            {
                return _screenDCNType;
            }
            set
            {
                _screenDCNType = value;
            }
        }

        /// <summary>
        /// Both references are assigned in Init. The command handlers and CheckShowViewImg
        /// dereference them without null checks.
        /// </summary>
        public GameHotKeySelectViewModel GameHotKeySelectVM { get; set; }
        public GameHotKeyRowModel GameHotKeyRowModel { get; set; }
        /// <summary>
        /// These are expression-bodied, so each read of a command property builds a new
        /// RelayCommand around the same handler.
        /// </summary>
        public RelayCommand DoubleClickHotKeyNameCommand => new RelayCommand(obj => ExecuteDoubleClickHotKeyNameCommand(obj));
        public RelayCommand KeyDownHandleCommand => new RelayCommand(obj => ExecuteKeyDownHandleCommand(obj));
        public RelayCommand SaveEditNameCommand => new RelayCommand(obj => ExecuteSaveEditNameCommand(obj));
        public RelayCommand MenuClickCommand => new RelayCommand(obj => ExecuteMenuClickCommand(obj));
        public GameHotKeyRowViewModel()
        {
        }

        /// <summary>
        /// Execute the context menu command
        /// </summary>
        /// <param name="obj"></param>
        private async void ExecuteMenuClickCommand(object obj)
        {
            // The command parameter must be a boxed HotKeyCmdClickTypes; any other object makes
            // this unboxing cast throw.
            HotKeyCmdClickTypes clickTypes = (HotKeyCmdClickTypes)obj;
            switch (clickTypes)
            {
                // Each case either delegates to the select view model, most of them passing this
                // row, or, for RENAME, opens the local editor. Awaited cases resume on the
                // caller's context because the method is async void.
                case HotKeyCmdClickTypes.REFRESH:
                    await GameHotKeySelectVM.RefreshHotKey();
                    break;
                case HotKeyCmdClickTypes.DELETE:
                    // Delete works on the row view rather than the view model. It searches the
                    // list view collection for the element whose DataContext is this instance, and
                    // returns quietly if the collection or the match is missing.
                    var coll = GameHotKeySelectVM.GameHotKeyListVM.HotKeyRowViewCollection;
                    if (coll == null) return;
                    var view = coll.FirstOrDefault(x => (x.DataContext as GameHotKeyRowViewModel).Equals(this));
                    if (view == null) return;
                    GameHotKeySelectVM.DeleteHotKey(view);
                    break;
                case HotKeyCmdClickTypes.UPLOAD:
                    await GameHotKeySelectVM.UploadHotKey(this);
                    break;
                case HotKeyCmdClickTypes.SHARE:
                    GameHotKeySelectVM.ShareHotKey(this);
                    break;
                case HotKeyCmdClickTypes.COPY:
                    GameHotKeySelectVM.CopyHotKey(this);
                    break;
                case HotKeyCmdClickTypes.PASTE:
                    await GameHotKeySelectVM.PasteHotKey();
                    break;
                case HotKeyCmdClickTypes.IMPORT:
                    await GameHotKeySelectVM.ImportHotKey();
                    break;
                case HotKeyCmdClickTypes.EXPORT:
                    await GameHotKeySelectVM.ExportHotKey(this);
                    break;
                case HotKeyCmdClickTypes.RENAME:
                    ReNameHotKey();
                    break;
                case HotKeyCmdClickTypes.VIEW:
                    GameHotKeySelectVM.ViewHotKey(this);
                    break;
                case HotKeyCmdClickTypes.OPENFILE:
                    await GameHotKeySelectVM.OpenFileHotKey(this);
                    break;
                case HotKeyCmdClickTypes.DELETEALL:
                    GameHotKeySelectVM.DeleteAllHotKey();
                    break;
                case HotKeyCmdClickTypes.ZIPALL:
                    break;
            }
        }

        /// <summary>
        /// Execute cancel and confirm the save of the edited name
        /// </summary>
        /// <param name="obj"></param>
        private async void ExecuteSaveEditNameCommand(object obj)
        {
            // The editor is hidden before the save runs. If the trimmed text is empty, the row
            // therefore falls back to showing the unchanged name.
            ChangeEditNameView(false);
            await SaveEditName();
        }

        /// <summary>
        /// Execute the keyboard action
        /// </summary>
        private async void ExecuteKeyDownHandleCommand(object obj)
        {
            // Only KeyEventArgs is processed; any other parameter is ignored.
            if (!(obj is KeyEventArgs)) return;
            KeyEventArgs e = obj as KeyEventArgs;
            // Escape is only marked handled here; it neither saves nor switches back to the label.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Return && !_isEnterKeyHandling)
            {
                // The flag is raised before the first await and cleared only after SaveEditName
                // completes, so Enter presses during that wait fall through both branches.
                _isEnterKeyHandling = true;
                ChangeEditNameView(false);
                await SaveEditName();
                e.Handled = false;
                _isEnterKeyHandling = false;
            }
        }


        /// <summary>
        /// Execute the hotkey name double-click change controller
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteDoubleClickHotKeyNameCommand(object obj)
        {
            // Double clicks are detected with two checks. The gap since the previous event must be
            // at most 250 (Timestamp counts milliseconds), and WPF must report ClickCount 2. For
            // example, clicks at 10000 and 10180 give a gap of 180 and open the editor; a gap of
            // 300 returns early. The first click after construction compares against 0 and
            // normally exceeds the limit.
            if (!(obj is MouseButtonEventArgs)) return;
            MouseButtonEventArgs e = obj as MouseButtonEventArgs;
            int currentTime = e.Timestamp;
            int timeDiff = currentTime - _clickTime;
            _clickTime = currentTime;
            if (timeDiff > 250)
            {
                return;//超时
            }
            else if (e.ClickCount == 2)
            {
                e.Handled = true;
                // The editor is seeded with the current name before it becomes visible.
                EditHotKeyName = HotKeyName;
                ChangeEditNameView(true);
            }
        }

        /// <summary>
        /// Save the modified name
        /// </summary>
        private async Task SaveEditName()
        {
            Boolean isSuccess = false;
            // Surrounding whitespace is dropped before the check, so a name of only spaces is
            // rejected and HotKeyName stays as it was.
            EditHotKeyName = EditHotKeyName.Trim();
            if (String.IsNullOrEmpty(EditHotKeyName)) return;
            HotKeyName = EditHotKeyName;
            // The list title is updated right away with the new name, and with the VIP flag when
            // the model's isVip equals 1. This happens before any persistence is attempted.
            GameHotKeySelectVM.GameHotKeyListVM.ChangeTitleContent(GameHotKeyRowModel.isVip == 1, HotKeyName);
            // Which store is written depends on the select view model's current HotKeyTypes, not
            // on the type passed to Init. Official and Download lists persist nothing here.
            switch (GameHotKeySelectVM.HotKeyTypes)
            {
                case HotKeyTypes.Local:
                    SaveHotKeyName();
                    break;
                case HotKeyTypes.Cloud:
                    isSuccess = await SaveCloudHotKeyName();
                    break;
            }
            // The main window's script description is set to the new name whatever the save path
            // returned.
            GameHotKeySelectVM.GameHotKeyMainWnd.ScriptDescription = HotKeyName;
        }

        private void SaveHotKeyName()
        {
            try
            {
                // The row's fileName selects the file. The name is written under
                // SCRIPT_DESCRIPTION, the same key Init reads back as scriptDescription. The using
                // block disposes the GameHotkeyValue even when the write fails.
                using (GameHotkeyValue gameHotkeyValue = new GameHotkeyValue(GameHotKeySelectVM.DevMainWnd, GameHotKeyRowModel.fileName, false))
                {
                    gameHotkeyValue.SaveKeyValueToFile("SCRIPT_DESCRIPTION", HotKeyName);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown. The null-conditional chain lets the
                // log call proceed with a null serial when the device objects are missing.
                Log.SystemErr(GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Save hot key name err..." + ex.Message);
            }
        }

        private async Task<bool> SaveCloudHotKeyName()
        {
            try
            {
                String language = LanguageUtil.getCurrentLanguage();
                String url = AppCenterConstant.tgKeymapUploadUserUrl;
                String account = TGWebUserHandler.Instance.getAccount();
                // The request JSON is built by concatenation. Only the name goes through
                // JsonConvert.ToString, which adds the quotes and escapes it: He said "hi" becomes
                // "He said \"hi\"". The id, account, package hash, language and version are
                // inserted between literal quotes as they are.
                String param = "{\"script_id\":\"" + GameHotKeyRowModel.id.ToString() + "\", \"scripte_name\":" + Newtonsoft.Json.JsonConvert.ToString(HotKeyName) + ", \"user_phone\":\"" + account + "\", \"app_pack_name\":\"" + GameHotKeySelectVM.DevMainWnd.getAppPackNameHash() + "\", \"language\":\"" + language + "\", \"method\":\"change\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\"}";
                // The POST goes to the keymap upload URL with 5000 passed as the timeout.
                String result = await HttpHelper.HttpPostAsync(url, param, 5000);
                // An empty response, a response that parses to nothing, or one without a status
                // field yields false without showing a tip.
                if (StringHelper.IsNullOrEmpty(result)) return false;
                // The cast assumes the body is a JSON object; any other JSON shape throws, which
                // the catch below logs.
                Newtonsoft.Json.Linq.JObject check_info = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                if (StringHelper.IsNullOrEmpty(check_info)) return false;
                if (!check_info.ContainsKey("status")) return false;
                int status = StringHelper.ParseInt(check_info.GetValue("status").ToString(), 0);
                // Status 0 shows the success tip and returns true. Status -2200 shows the warning
                // tip and returns false. Any other status shows the failure tip.
                if (status == 0)
                {
                    GameHotKeySelectVM.ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.2"), HotKeyMsgTypes.SUCCESS);
                    return true;
                }
                else if (-2200 == status)
                {
                    GameHotKeySelectVM.ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.1"), HotKeyMsgTypes.WARNING);
                    return false;
                }
                else
                {
                    GameHotKeySelectVM.ShowPopupTip(CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.3"), HotKeyMsgTypes.FAIL);
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr(GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Save cloud hot key name err..." + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Change screen orientation
        /// </summary>
        /// <param name="screenDirectionTypes"></param>
        /// <param name="msg"></param>
        private void ChangeScreenDirectionIcon(ScreenDirectionTypes screenDirectionTypes, String msg)
        {
            // The raw orientation is kept in the backing field so ScreenDCNType reports it without
            // raising a notification.
            _screenDCNType = screenDirectionTypes;
            // Each case sets the icon and the tooltip together. NONE and any unlisted value clear
            // both, so no stale icon remains.
            switch (screenDirectionTypes)
            {
                case ScreenDirectionTypes.NONE:
                    ScreenDirectionIcon = null;
                    ScreenDirectionToolTip = String.Empty;
                    break;
                case ScreenDirectionTypes.HORIZONTAL_SCREEN:
                    //横屏
                    ScreenDirectionIcon = (Geometry)(Application.Current.FindResource("TG_HORSCREEN_SVG"));
                    ScreenDirectionToolTip = msg;
                    break;
                case ScreenDirectionTypes.VERTICAL_SCREEN:
                    //竖屏
                    ScreenDirectionIcon = (Geometry)(Application.Current.FindResource("TG_VERSCREEN_SVG"));
                    ScreenDirectionToolTip = msg;
                    break;
                        
                default:
                    ScreenDirectionIcon = null;
                    ScreenDirectionToolTip = String.Empty;
                    break;
            }

        }

        /// <summary>
        /// Switch between the name display and the name editor
        /// </summary>
        /// <param name="isEdit"></param>
        private void ChangeEditNameView(Boolean isEdit)
        {
            if (isEdit)
            {
                HotKeyNameVis = Visibility.Collapsed;
                EditHotKeyNameVis = Visibility.Visible;
            }
            else
            {
                HotKeyNameVis = Visibility.Visible;
                EditHotKeyNameVis = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Modify the key name
        /// </summary>
        public void ReNameHotKey()
        {
            EditHotKeyName = HotKeyName;
            ChangeEditNameView(true);
        }

        /// <summary>
        /// Divide the display of buttons according to the key menu type
        /// </summary>
        /// <param name="hotKeyTypes"></param>
        private void ChangeMenuBtnVisible(HotKeyTypes hotKeyTypes,Boolean isAddHotKey = false)
        {
            // Official rows keep only Refresh and, when an image exists, View. Local and Download
            // rows get identical settings. When isAddHotKey is true, those rows hide Upload,
            // Share, Copy, Export and OpenFile. Cloud rows keep Delete, Refresh, Rename, DeleteAll
            // and possibly View. ZipAll is collapsed in every case.
            switch (hotKeyTypes)
            {
                case HotKeyTypes.Official:
                    MenuDeleteVis = Visibility.Collapsed;
                    MenuRefreshVis = Visibility.Visible;
                    MenuUpLoadVis = Visibility.Collapsed;
                    MenuShareVis = Visibility.Collapsed;
                    MenuCopyVis = Visibility.Collapsed;
                    MenuPasteVis = Visibility.Collapsed;
                    MenuImportVis = Visibility.Collapsed;
                    MenuExportVis = Visibility.Collapsed;
                    MenuRenameVis = Visibility.Collapsed;
                    MenuViewVis = CheckShowViewImg() ? Visibility.Visible : Visibility.Collapsed;
                    MenuOpenFileVis = Visibility.Collapsed;
                    MenuDeleteAllVis = Visibility.Collapsed;
                    MenuZipAllVis = Visibility.Collapsed;
                    break;
                case HotKeyTypes.Local:
                    MenuDeleteVis = Visibility.Visible;
                    MenuRefreshVis = Visibility.Visible;
                    MenuUpLoadVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuShareVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuCopyVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuPasteVis = Visibility.Visible;
                    MenuImportVis = Visibility.Visible;
                    MenuExportVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuRenameVis = Visibility.Visible;
                    MenuViewVis = CheckShowViewImg() ? Visibility.Visible : Visibility.Collapsed;
                    MenuOpenFileVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuDeleteAllVis = Visibility.Visible;
                    MenuZipAllVis = Visibility.Collapsed;
                    break;
                case HotKeyTypes.Download:
                    MenuDeleteVis = Visibility.Visible;
                    MenuRefreshVis = Visibility.Visible;
                    MenuUpLoadVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuShareVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuCopyVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuPasteVis = Visibility.Visible;
                    MenuImportVis = Visibility.Visible;
                    MenuExportVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuRenameVis = Visibility.Visible;
                    MenuViewVis = CheckShowViewImg() ? Visibility.Visible : Visibility.Collapsed;
                    MenuOpenFileVis = isAddHotKey ? Visibility.Collapsed : Visibility.Visible;
                    MenuDeleteAllVis = Visibility.Visible;
                    MenuZipAllVis = Visibility.Collapsed;
                    break;
                case HotKeyTypes.Cloud:
                    MenuDeleteVis = Visibility.Visible;
                    MenuRefreshVis = Visibility.Visible;
                    MenuUpLoadVis = Visibility.Collapsed;
                    MenuShareVis = Visibility.Collapsed;
                    MenuCopyVis = Visibility.Collapsed;
                    MenuPasteVis = Visibility.Collapsed;
                    MenuImportVis = Visibility.Collapsed;
                    MenuExportVis = Visibility.Collapsed;
                    MenuRenameVis = Visibility.Visible;
                    MenuViewVis = CheckShowViewImg() ? Visibility.Visible : Visibility.Collapsed;
                    MenuOpenFileVis = Visibility.Collapsed;
                    MenuDeleteAllVis = Visibility.Visible;
                    MenuZipAllVis = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the model names a keyImage and a file with that name exists
        /// directly in the download hotkey folder. For example, keyImage "a.png" is looked up as
        /// that folder plus the separator plus "a.png". An empty name returns false without
        /// touching the disk.
        /// </summary>
        private Boolean CheckShowViewImg()
        {
            if(!StringHelper.IsNullOrEmpty(GameHotKeyRowModel.keyImage))
            {
                String viewImgPath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + GameHotKeyRowModel.keyImage;
                return File.Exists(viewImgPath);
            }
            return false;
        }

        /// <summary>
        /// Key initialization
        /// </summary>
        /// <param name="gameHotKeyRowModel"></param>
        public void Init(GameHotKeyRowModel gameHotKeyRowModel, GameHotKeySelectViewModel gameHotKeySelectViewModel,HotKeyTypes hotKeyTypes,Boolean isAddHotKey = false)
        {
            // These references must be assigned first: ChangeMenuBtnVisible calls
            // CheckShowViewImg, which reads GameHotKeyRowModel.
            GameHotKeyRowModel = gameHotKeyRowModel;
            GameHotKeySelectVM = gameHotKeySelectViewModel;
            ChangeMenuBtnVisible(hotKeyTypes, isAddHotKey);
            // A missing description shows the fixed fallback label. The hash table below still
            // receives the model's original description, not the fallback.
            if (!String.IsNullOrEmpty(GameHotKeyRowModel.scriptDescription))
            {
                HotKeyName = GameHotKeyRowModel.scriptDescription;
            }
            else
            {
                HotKeyName = "Defualt Hot Key";
            }
            // The script text is parsed into key/value properties and only RESOLUTION is read. The
            // parser is disposed when the block ends.
            using (PropertyOperByData propertyOperByData = new PropertyOperByData(GameHotKeyRowModel.script))
            {
                if (propertyOperByData.ContainsKey("RESOLUTION"))
                {
                    Object obj = propertyOperByData["RESOLUTION"];
                    // RESOLUTION must split on commas into exactly two parts, or no icon is set
                    // and the default stays null. "1920,1080" gives 1920 > 1080, so a horizontal
                    // icon with tooltip "Horizontal screen [ 1920, 1080 ]". "720,1280" and equal
                    // sizes give the vertical icon.
                    String[] nums = obj.ToString().Split(',');
                    if (nums != null && nums.Length == 2)
                    {
                        if (StringHelper.ParseInt(nums[0], 0) > StringHelper.ParseInt(nums[1], 0))
                        {
                            ChangeScreenDirectionIcon(ScreenDirectionTypes.HORIZONTAL_SCREEN, "Horizontal screen [ " + nums[0] + ", " + nums[1] + " ]");
                        }
                        else
                        {
                            ChangeScreenDirectionIcon(ScreenDirectionTypes.VERTICAL_SCREEN, "Vertical screen [ " + nums[0] + ", " + nums[1] + " ]");
                        }
                    }
                }
            }

            // The NEW red dot appears only when isNewOrUpdate is 0 or 1001; null or any other
            // value hides it.
            if (GameHotKeyRowModel.isNewOrUpdate != null && (GameHotKeyRowModel.isNewOrUpdate == 0 || GameHotKeyRowModel.isNewOrUpdate == 1001))
            {
                NewHotKeyTipRedDotVis = Visibility.Visible;
            }
            else
            {
                NewHotKeyTipRedDotVis = Visibility.Collapsed;
            }

            // isVip stays false when the model carries no VIP value. Otherwise the user handler
            // decides from that value.
            Boolean isVip = false;
            if (GameHotKeyRowModel.isVip != null)
            {
                isVip = TGWebUserHandler.Instance.isVipCheck((int)GameHotKeyRowModel.isVip);

            }
            // The row view binds before Init runs, so this goes through the notifying property.
            VipIconVis = isVip ? Visibility.Visible : Visibility.Collapsed;
            //Add mapping information to the hash table
            Constants.addDataToTable(GameHotKeyRowModel.HotKey, "SCRIPT_V", isVip.ToString().ToLower());
            // Four entries are recorded under the row's HotKey: SCRIPT_V as lowercase "true" or
            // "false", then the id, the original description and the explanation. Each Init call
            // writes them again for that key.
            Constants.addDataToTable(GameHotKeyRowModel.HotKey, "ID", GameHotKeyRowModel.id);
            Constants.addDataToTable(GameHotKeyRowModel.HotKey, "SCRIPT_DESCRIPTION", GameHotKeyRowModel.scriptDescription);
            Constants.addDataToTable(GameHotKeyRowModel.HotKey, "SCRIPT_EXPLAIN", GameHotKeyRowModel.scriptExplain);
        }

    }
}
