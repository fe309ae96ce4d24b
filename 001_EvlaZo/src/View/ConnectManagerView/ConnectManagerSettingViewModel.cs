/*
 * View model for the connection-manager settings page. It covers language, close-window mode, ADB
 * build, the APK install flag, the system proxy, and import and export of hotkey and JS
 * configuration. Setting properties read and write GlobalConfigHelper.Instance.SettingsModel
 * directly, and commands then persist the named value through SaveByAttribute. The constructor
 * builds the combo-box lists, selects the items that match the stored settings, and then loads the
 * current system proxy through IEProxyConfigue and saves it. Import and export share the
 * TG_TEMP_EXPORT_PATH staging folder; its "hotkey" and "js" subfolders form the zip layout that
 * export writes and import reads.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Util;
using EvlaZo.View.SettingView;
using EvlaZo.ViewModel;
using EvlaZo.Windows;
using EvlaZo.View.ConnectManagerView.Enum;
using Constants = EvlaZo.Common.Constants;

namespace EvlaZo.View.ConnectManagerView
{
    public class ConnectManagerSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Selected language item; ExecuteLanguageChangedCommand reads its Key, so it must be
        /// non-null when that command runs.
        /// </summary>
        private ComboBoxInfoModel _languageCombboxItem;

        public ComboBoxInfoModel LanguageCombboxItem
        {
            get => _languageCombboxItem;
            set
            {
                _languageCombboxItem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selected close-mode item; its Key is a CloseWndTypes name that is parsed back when the
        /// command runs.
        /// </summary>
        private ComboBoxInfoModel _closeWndModeCombboxItem;

        public ComboBoxInfoModel CloseWndModeCombboxItem
        {
            get => _closeWndModeCombboxItem;
            set
            {
                _closeWndModeCombboxItem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selected ADB item; its Key is either "auto" or a relative path to a bundled adb
        /// executable.
        /// </summary>
        private ComboBoxInfoModel _adbCombboxItem;

        public ComboBoxInfoModel AdbCombboxItem
        {
            get => _adbCombboxItem;
            set
            {
                _adbCombboxItem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Language choices built in InitSelect; which languages appear depends on
        /// Constants.International.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _languageCombboxList;

        public ObservableCollection<ComboBoxInfoModel> LanguageCombboxList
        {
            get => _languageCombboxList;
            set
            {
                _languageCombboxList = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ComboBoxInfoModel> _coseWndModeCombboxList;

        public ObservableCollection<ComboBoxInfoModel> CloseWndModeCombboxList
        {
            get => _coseWndModeCombboxList;
            set
            {
                _coseWndModeCombboxList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// ADB choices. InitSelect assigns them to this field directly, so no change notice is
        /// raised for the list.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _adbCombboxList;

        public ObservableCollection<ComboBoxInfoModel> AdbCombboxList
        {
            get => _adbCombboxList;
            set
            {
                _adbCombboxList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Error text for the proxy address; it is set to empty when the last address check passed.
        /// </summary>
        private string _ipAdressTip;

        public string IpAdressTip
        {
            get => _ipAdressTip;
            set
            {
                _ipAdressTip = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Error text for the proxy port. It is left unchanged when the address check fails,
        /// because the save method returns before checking the port.
        /// </summary>
        private string _ipPortTip;

        public string IpPortTip
        {
            get => _ipPortTip;
            set
            {
                _ipPortTip = value;
                OnPropertyChanged();
            }
        }

        private string _showImportMsg;

        public string ShowImportMsg
        {
            get => _showImportMsg;
            set
            {
                _showImportMsg = value;
                OnPropertyChanged();
            }
        }

        private string _showExportMsg;

        public string ShowExportMsg
        {
            get => _showExportMsg;
            set
            {
                _showExportMsg = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True while an import is running; ExecuteImportCommandAsync resets it on every path.
        /// </summary>
        private bool _isImport = false;
        public bool IsImport
        {
            get => _isImport;
            set
            {
                _isImport = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True while an export is running; ExecuteExportCommandAsync resets it on every path.
        /// </summary>
        private bool _isExport = false;
        public bool IsExport
        {
            get => _isExport;
            set
            {
                _isExport = value;
                OnPropertyChanged();
            }
        }

        private bool _isShowImportMsg = false;
        public bool IsShowImportMsg
        {
            get => _isShowImportMsg;
            set
            {
                _isShowImportMsg = value;
                OnPropertyChanged();
            }
        }

        private bool _isShowExportMsg = false;
        public bool IsShowExportMsg
        {
            get => _isShowExportMsg;
            set
            {
                _isShowExportMsg = value;
                OnPropertyChanged();
            }
        }


        #region 设置
        /// <summary>
        /// None of these properties holds state of its own. Each passes through to the shared
        /// SettingsModel and raises a change notice, but none writes to the config file; the
        /// commands and InitProxy do that.
        /// </summary>
        public bool IsOpenAgentMode
        {
            get => GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIsOpen;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIsOpen = value;
                OnPropertyChanged();
            }
        }

        public bool IsNeedInstallApk
        {
            get => GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = value;
                OnPropertyChanged();
            }
        }

        public string IpAdress
        {
            get => GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpAdress;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpAdress = value;
                OnPropertyChanged();
            }
        }

        public string IpPort
        {
            get => GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpPort;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpPort = value;
                OnPropertyChanged();
            }
        }

        public string SavePath
        {
            get => GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath = value;
                OnPropertyChanged();
            }
        }

        public string LanguageSelected
        {
            get => GlobalConfigHelper.Instance.SettingsModel.LanguageSelected;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.LanguageSelected = value;
                OnPropertyChanged();
            }
        }

        public CloseWndTypes CloseWndModeSelecet
        {
            get => GlobalConfigHelper.Instance.SettingsModel.CloseWndModeSelecet;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.CloseWndModeSelecet = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Either "auto" or the path of the adb executable chosen from AdbCombboxList.
        /// </summary>
        public string SelectAdbMode
        {
            get => GlobalConfigHelper.Instance.SettingsModel.SelectAdbMode;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.SelectAdbMode = value;
                OnPropertyChanged();
            }
        }
        #endregion


        /// <summary>
        /// Updates the install flag on the connect window when one is attached, then persists the
        /// current IsNeedInstallApk value. Like the other command getters here, each read creates a
        /// new command instance.
        /// </summary>
        public RelayCommand IsNeedInstallApkCommand
        {
            get => new RelayCommand((obj) =>
            {
                ConnectPagesManager?.ConnectManagerWnd?.SetApkInstallFlag();
                GlobalConfigHelper.Instance.SaveByAttribute("IsNeedInstallApk", IsNeedInstallApk);
            });
        }

        /// <summary>
        /// These three commands handle combo-box selection changes; each copies the matching item's
        /// Key into the shared settings and then persists it.
        /// </summary>
        public RelayCommand LanguageChangedCommand { get => new RelayCommand(ExecuteLanguageChangedCommand); }
        public RelayCommand CloseWndModeChangedCommand { get => new RelayCommand(ExecuteCloseWndModeChangedCommand); }
        public RelayCommand AdbSelectedCommand { get => new RelayCommand(ExecuteAdbSelectedCommand); }
        public RelayCommand OpenAgentModeCommand { get => new RelayCommand(ExecuteOpenAgentModeCommand); }
        public RelayCommand SaveAgentCommand { get => new RelayCommand(ExecuteSaveAgentCommand); }
        /// <summary>
        /// Async file commands; their methods keep IsImport or IsExport true while they run.
        /// </summary>
        public AsyncRelayCommand ImportCommand { get => new AsyncRelayCommand(ExecuteImportCommandAsync); }
        public AsyncRelayCommand ExportCommand { get => new AsyncRelayCommand(ExecuteExportCommandAsync); }
        /// <summary>
        /// Owner window for the ADB notice popup.
        /// </summary>
        public System.Windows.Window ParWindow { get; set; }

        /// <summary>
        /// 页面管理对象
        /// </summary>
        public ConnectPagesManager ConnectPagesManager { get; set; }

        /// <summary>
        /// InitSelect runs before InitProxy. Both read the shared SettingsModel, and InitProxy then
        /// overwrites the stored proxy values with what the system proxy reports.
        /// </summary>
        public ConnectManagerSettingViewModel()
        {
            InitSelect();
            InitProxy();
        }

        /// <summary>
        /// 选择ADB
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteAdbSelectedCommand(object obj)
        {
            // Stores the chosen key, shows a notice with only an OK button that carries the
            // ADB-switch text, then persists the key.
            SelectAdbMode = AdbCombboxItem.Key;
            var tip = new PopupWindowBase(350, ParWindow, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("tg.input.dialog.konw"),
                CommonHelper.GetLanguageStr("tg.app.btn.cancel"), new List<LinkMsg>()
                {
                    new LinkMsg()
                    {
                        Type = LinkMsgType.Str,
                        Message = CommonHelper.GetLanguageStr("tg.device.setting.adb.switch.tip")
                    }
                }, PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Close);
            tip.ShowCenterOfOwner();
            SaveInGlobalFile("SelectAdbMode", SelectAdbMode);
        }

        /// <summary>
        /// 嵌入页关闭方式改变执行此方法
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteCloseWndModeChangedCommand(object obj)
        {
            // If the key does not parse, result holds the enum's zero value, and that value is
            // still stored and saved.
            System.Enum.TryParse(CloseWndModeCombboxItem.Key, out CloseWndTypes result);
            CloseWndModeSelecet = result;
            SaveInGlobalFile("CloseWndModeSelecet", CloseWndModeSelecet);
        }

        /// <summary>
        /// 设置代理
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteSaveAgentCommand(object obj)
        {
            // The address is checked first. If it fails, the port is not checked and nothing is
            // applied or saved.
            bool ipRes = CheckIsIP(IpAdress);
            if (ipRes)
            {
                IpAdressTip = "";
            }
            else
            {
                IpAdressTip = CommonHelper.GetLanguageStr("tg.device.setting.main.dialog.address.agent.error");
                return;
            }

            bool portRes = CheckIsPort(IpPort);
            if (portRes)
            {
                IpPortTip = "";
            }
            else
            {
                IpPortTip = CommonHelper.GetLanguageStr("tg.device.setting.main.dialog.port.agent.error");
                return;
            }

            // Reached only after both checks pass: the proxy is applied, then the address and port
            // are persisted.
            if (ipRes & portRes)
            {
                IEProxyConfigue.setProxy(IpAdress, IpPort);
            }

            SaveInGlobalFile("IpAdress", IpAdress);
            SaveInGlobalFile("IpPort", IpPort);
        }

        /// <summary>
        /// 打开代理开关
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteOpenAgentModeCommand(object obj)
        {
            // Turns the system proxy on or off to match the switch. When it is on, the stored
            // address and port are applied as well, and then the switch state is persisted.
            IEProxyConfigue.enableProxy(IsOpenAgentMode);
            if (IsOpenAgentMode)
            {
                IEProxyConfigue.setProxy(IpAdress, IpPort);
            }

            SaveInGlobalFile("IsOpenAgentMode", IsOpenAgentMode);
        }

        /// <summary>
        ///  语言选择
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteLanguageChangedCommand(object obj)
        {
            // Applies the chosen language to the UI and persists it. If the app-center browser
            // exists, its environment parameters are re-initialized before its page is reloaded.
            this.LanguageSelected = LanguageCombboxItem.Key;
            LangAndSkinHelper.UpdateLanguage(this.LanguageSelected);
            SaveInGlobalFile("LanguageSelected", this.LanguageSelected);
            if (AppCenterWebBrowser.Instance != null)
            {
                EvlaZo.ViewModel.InitialLoadModel.initEnvParam();
                AppCenterWebBrowser.Instance.ReloadPage();
            }
        }

        /// <summary>
        /// 导入
        /// </summary>
        private async Task ExecuteImportCommandAsync()
        {
            // The busy flag is set before the dialog opens; the final assignment clears it after a
            // cancel, a failure or a finished import.
            IsImport = true;
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                dialog.Title = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.config.select.import.title");
                dialog.Filter = "ZIP Files (*.zip)|*.zip";   //文件扩展名选项，只选择zip 文件  
                dialog.Multiselect = false;   //无法多选，故获取数组时 始终是一个文件  
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Only a confirmed selection of one zip file goes on. The unzip and copies run on
                // a pool thread, so the UI thread is not blocked by the file work.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // With Multiselect off, a confirmed dialog normally holds one file; this guard
                    // covers the empty case.
                    if (dialog.FileNames.Length == 0)
                    {
                        IsImport = false;
                        return;
                    }
                    await Task.Run(() =>
                    {
                        try
                        {
                            // The staging folder is emptied and recreated, so leftovers from an
                            // earlier import or export do not mix with the new archive.
                            if (Directory.Exists(Constants.TG_TEMP_EXPORT_PATH))
                            {
                                Helper.FileHelper.DeleteFiles(Constants.TG_TEMP_EXPORT_PATH, true);
                                Directory.Delete(Constants.TG_TEMP_EXPORT_PATH, true);
                            }
                            Directory.CreateDirectory(Constants.TG_TEMP_EXPORT_PATH);
                            //解压文件到当前路径
                            EvlaZo.Common.CompressHelper.UnZip(dialog.FileName, Constants.TG_TEMP_EXPORT_PATH, null, true);
                            //新的RHK目录
                            string tempRHK = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "hotkey");
                            //存在热键RHK文件夹
                            if (Directory.Exists(tempRHK))
                            {
                                // Archive hotkey files go into TG_TEMP_RESOURCE_PATH, the same
                                // folder that export packs as "hotkey".
                                Helper.FileHelper.CopyFolder(tempRHK, Constants.TG_TEMP_RESOURCE_PATH, true);
                            }
                            //新的JS目录
                            string tempJS = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "js");
                            //存在JS文件夹
                            if (Directory.Exists(tempJS))
                            {
                                // Archive JS files go into the configured JsSavePath, the same
                                // folder that export packs as "js".
                                Helper.FileHelper.CopyFolder(tempJS, GlobalConfigHelper.Instance.SettingsModel.JsSavePath, true);
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors are only logged; files copied before the failure stay in
                            // their target folders.
                            IsImport = false;
                            Log.SystemErr("", this.GetType().Name, "", "Import config err..." + e.Message);
                        }
                    });
                }
            }
            // Runs after the awaited work finishes, because the await resumes here once the task
            // completes.
            IsImport = false;
        }


        /// <summary>
        /// 导出
        /// </summary>
        private async Task ExecuteExportCommandAsync()
        {
            // Same busy-flag pattern as import: set before the dialog, cleared at the end on every
            // path.
            IsExport = true;
            using (System.Windows.Forms.FolderBrowserDialog sysDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                sysDialog.Description = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.config.select.export.title");
                sysDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (sysDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Guards against a confirmed dialog that returns no folder.
                    if (String.IsNullOrEmpty(sysDialog.SelectedPath))
                    {
                        IsExport = false;
                        return;
                    }
                    await Task.Run(() =>
                    {
                        try
                        {
                            // Staging is rebuilt from empty. The resource folder is then copied in
                            // as "hotkey" and JsSavePath as "js", the layout that import expects.
                            if (Directory.Exists(Constants.TG_TEMP_EXPORT_PATH))
                            {
                                Helper.FileHelper.DeleteFiles(Constants.TG_TEMP_EXPORT_PATH, true);
                                Directory.Delete(Constants.TG_TEMP_EXPORT_PATH, true);
                            }
                            Directory.CreateDirectory(Constants.TG_TEMP_EXPORT_PATH);
                            //Copy资源要打包的文件到 专门打包文件夹里
                            string destRHKDir = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "hotkey");
                            Helper.FileHelper.CopyFolder(Constants.TG_TEMP_RESOURCE_PATH, destRHKDir, true);
                            string destJSDir = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "js");
                            Helper.FileHelper.CopyFolder(GlobalConfigHelper.Instance.SettingsModel.JsSavePath, destJSDir, true);
                            //压缩文件到指定路径
                            var fileName = "EvlaZoConfig-" + DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm-ss") + ".zip";
                            // The archive name uses the UTC time to the second in
                            // yyyy-MM-dd-HH-mm-ss form, after the "EvlaZoConfig-" prefix and
                            // before ".zip".
                            var targetPath = Path.Combine(sysDialog.SelectedPath, fileName);
                            // Zips the whole staging folder into the folder the user chose.
                            EvlaZo.Common.CompressHelper.ZipFileDirectory(Constants.TG_TEMP_EXPORT_PATH, targetPath);    //压缩到哪个位置
                        }
                        catch (Exception e)
                        {
                            // Errors are only logged; no message is raised to the user from here.
                            IsExport = false;
                            Log.SystemErr("", this.GetType().Name, "ExecuteExportCommandAsync", "export config err..." + e.Message);
                        }
                    });
                }
            }
            IsExport = false;
        }

        /// <summary>
        /// Persists one named setting through the global config helper. Every command in this class
        /// uses this wrapper except IsNeedInstallApkCommand, which calls SaveByAttribute directly.
        /// </summary>
        private void SaveInGlobalFile(string parName, object parVal)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }

        public bool CheckIsIP(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            string pattern = @"[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}";
            Regex regex = new Regex(pattern);
            return regex.Match(str).Success;
        }

        public bool CheckIsPort(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            // Stays -1 when parsing throws (non-numeric text or int overflow), so the range check
            // below rejects it.
            int port = -1;
            try
            {
                port = int.Parse(str);
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(OtherSettingsViewModel).Name, "", "string to int fail." + e.Message);
            }
            // Accepts 1 through 65534: "8080" passes, while "0", "65535" and "-1" fail.
            if (port > 0 && port < 65535)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns null for a null or empty list or key. A key found in the list returns its item;
        /// a key not found returns the item whose Key is "auto", and First throws if the list has
        /// no such item.
        /// </summary>
        private ComboBoxInfoModel GetItemByKey(string key, ObservableCollection<ComboBoxInfoModel> list)
        {
            if (list == null || list.Count < 1)
                return null;
            if (string.IsNullOrEmpty(key))
                return null;
            if (!list.Any((obj) => obj.Key.Equals(key)))
            {
                return list.First((x) => x.Key.Equals("auto"));
            }
            return list.First((x) => x.Key.Equals(key));
        }

        /// <summary>
        /// Builds the three option lists and selects the item that matches each stored setting
        /// through GetItemByKey.
        /// </summary>
        public void InitSelect()
        {
            // International builds offer 13 choices (auto plus 12 languages); other builds offer
            // only auto, zh and en.
            if (Constants.International)
            {
                _languageCombboxList = new ObservableCollection<ComboBoxInfoModel>()
            {
                new ComboBoxInfoModel() { Key = "auto", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.auto") },
                new ComboBoxInfoModel() { Key = "zh", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.zh") },
                new ComboBoxInfoModel() { Key = "zh_tw", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.zh_tw") },
                new ComboBoxInfoModel() { Key = "en", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.en") },
                new ComboBoxInfoModel() { Key = "ko", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ko") },
                new ComboBoxInfoModel() { Key = "ja", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ja") },
                new ComboBoxInfoModel() { Key = "pt", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.pt") },
                new ComboBoxInfoModel() { Key = "de", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.de") },
                new ComboBoxInfoModel() { Key = "ar", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ar") },
                new ComboBoxInfoModel() { Key = "es", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.es") },
                new ComboBoxInfoModel() { Key = "ru", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ru") },
                new ComboBoxInfoModel() { Key = "fr", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.fr") },
                new ComboBoxInfoModel() { Key = "tr", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.tu") },
            };
            }
            else
            {
                _languageCombboxList = new ObservableCollection<ComboBoxInfoModel>()
            {
                new ComboBoxInfoModel() { Key = "auto", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.auto") },
                new ComboBoxInfoModel() { Key = "zh", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.zh") },
                new ComboBoxInfoModel() { Key = "en", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.en") },
            };
            }

            // A stored language that is not in the list falls back to the "auto" entry.
            LanguageCombboxItem = GetItemByKey(LanguageSelected, LanguageCombboxList);

            // Keys are CloseWndTypes names, so ExecuteCloseWndModeChangedCommand can parse them
            // back to the enum.
            CloseWndModeCombboxList = new ObservableCollection<ComboBoxInfoModel> {
                new ComboBoxInfoModel() { Key = Enum.CloseWndTypes.DEFAULT.ToString(), Text = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.close.select.default") },
                new ComboBoxInfoModel() { Key = Enum.CloseWndTypes.CLOSE_ALL.ToString(), Text = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.close.select.close") },
                new ComboBoxInfoModel() { Key = Enum.CloseWndTypes.HIDE_IN.ToString(), Text = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.close.select.hide") },
            };
            CloseWndModeCombboxItem = GetItemByKey(CloseWndModeSelecet.ToString(), CloseWndModeCombboxList);

            // Keys other than "auto" are relative paths to bundled adb executables, and
            // SelectAdbMode stores the key as it is.
            _adbCombboxList = new ObservableCollection<ComboBoxInfoModel>()
            {
                new ComboBoxInfoModel(){ Key = "auto", Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.auto"),VIP=false},
                new ComboBoxInfoModel(){ Key = "./adb/adb-1-0-41-platform-29-0-6.exe", Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.highspeed"),VIP=false},
                new ComboBoxInfoModel(){ Key = "./adb/adb-1-0-40-platform-28-0-2.exe", Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.normalspeed"),VIP=false},
                new ComboBoxInfoModel(){ Key = "./adb/adb-1-0-32-platform-23-0-1.exe", Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.lowspeed"),VIP=false},
            };
            AdbCombboxItem = GetItemByKey(SelectAdbMode, AdbCombboxList);
        }

        /// <summary>
        /// Re-selects the three combo items from the current settings without rebuilding the lists.
        /// </summary>
        public void Updata()
        {
            LanguageCombboxItem = GetItemByKey(LanguageSelected, LanguageCombboxList);
            CloseWndModeCombboxItem = GetItemByKey(CloseWndModeSelecet.ToString(), CloseWndModeCombboxList);
            AdbCombboxItem = GetItemByKey(SelectAdbMode, AdbCombboxList);
        }

        public void InitProxy()
        {
            try
            {
                string hostAndPort = IEProxyConfigue.getProxyHostAndPort();
                if (!string.IsNullOrEmpty(hostAndPort))
                {
                    string[] hostPort = hostAndPort.Split(':');
                    // With fewer than two parts the current settings are kept, but they are still
                    // saved below.
                    if (hostPort.Length >= 2)
                    {
                        IpAdress = hostPort[0];
                        IpPort = hostPort[1];
                    }
                    SaveInGlobalFile("IpAdress", IpAdress);
                    SaveInGlobalFile("IpPort", IpPort);
                    Log.SystemInfo("", typeof(OtherSettingsViewModel).Name, "", "Set init porxy and  host and port is " + hostAndPort);
                }
                // The switch state is taken from the system proxy and saved, replacing whatever
                // value was stored before.
                IsOpenAgentMode = IEProxyConfigue.isOpenProxy();
                SaveInGlobalFile("IsOpenAgentMode", IsOpenAgentMode);
            }
            catch (Exception e)
            {
                // Failures are only logged; settings already changed earlier in this method
                // remain.
                Log.SystemErr("", this.GetType().Name, "", "Other settings init proxy err..." + e.Message);
            }
        }
    }
}
