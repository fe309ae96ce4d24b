/*
 * Backs a settings page for proxy, screenshot saving, file transfer, language, and config import
 * and export. Most bindable properties have no backing field: they read and write
 * GlobalConfigHelper.Instance.SettingsModel directly, so a setter changes the in-memory settings
 * at once, and the matching command later persists the value through SaveInGlobalFile. Import and
 * export both move data through the shared temporary folder Constants.TG_TEMP_EXPORT_PATH, using
 * "hotkey" and "js" subfolders on each side. InitSelect must run before the language combo box has
 * items or a selection. InitProxy reads the current proxy values and writes them back into the
 * saved settings.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.Setting;
using EvlaZo.Util;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;

namespace EvlaZo.View.SettingView
{
    /// <summary>
    /// Implements IHandleViewModel through InitData and RefreshData. The edited settings live in
    /// the GlobalConfigHelper singleton, so anything else reading that instance sees a change as
    /// soon as a setter runs.
    /// </summary>
    public class OtherSettingsViewModel : ViewModelBase, IHandleViewModel
    {
        /// <summary>
        /// Selected language entry. Its Key is copied into LanguageSelected only when
        /// LanguageChangedCommand runs.
        /// </summary>
        private ComboBoxInfoModel _languageCombboxItem;
        /// <summary>
        /// Language choices built by InitSelect; it stays null until that call.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _languageCombboxList;
        /// <summary>
        /// 传输文件
        /// </summary>
        public bool IsOpenTransferringFiles
        {
            // The getter reads the shared settings model on each call, so it reflects changes made
            // through that model elsewhere.
            get { return GlobalConfigHelper.Instance.SettingsModel.IsOpenTransferringFiles; }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.IsOpenTransferringFiles = value;
                // Passes null instead of the property name, as every setter in this class does.
                OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// 开启代理
        /// </summary>
        public bool IsOpenAgentMode
        {
            // Changing this only updates the model; ExecuteOpenAgentModeCommand applies the state
            // and persists it.
            get { return  GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIsOpen; }
            set {
                GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIsOpen = value;
                OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// 设置IP地址
        /// </summary>
        public string IpAdress

        {
            // Stored as free text. CheckIsIP checks it only when SaveAgentCommand runs, so any
            // string can sit in the settings model until then.
            get { return  GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpAdress; }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpAdress = value;
                OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// 设置IP端口
        /// </summary>
        public string IpPort
        {
            // The port is kept as a string; CheckIsPort parses it only when saving.
            get { return  GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpPort; }
            set 
            {
                GlobalConfigHelper.Instance.SettingsModel.ProxySettingsIpPort = value;
                OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// 截图保存路径
        /// </summary>        
        public string SavePath
        {
            // Folder for screenshots. ExecuteChangeSavePathCommand sets it with a trailing
            // backslash.
            get{ return  GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath;}
            set {
                GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath = value;
                OnPropertyChanged(null); 
            }
        }
       
        /// <summary>
        /// 截图保存类型
        /// </summary>
        public int SaveMode
        {
            // Numeric code stored as given; this class attaches no meaning to its values.
            get{ return  GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveMode;}
            set {
                GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveMode = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// 截图保存为文件类型
        /// </summary>
        public int SaveFileType
        {
            get{return  GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveFileType; }

            set {
                GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveFileType = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// 保存文件质量
        /// </summary>
        public int SaveFileQuality
        {
            get{ return  GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveFileQuality; }
            set {
                GlobalConfigHelper.Instance.SettingsModel.ScreenShotSaveFileQuality = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// 语言
        /// </summary>
        public string LanguageSelected
        {
            get {  return GlobalConfigHelper.Instance.SettingsModel.LanguageSelected; }
            set {
                GlobalConfigHelper.Instance.SettingsModel.LanguageSelected = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Error text for the address field. ExecuteSaveAgentCommand sets it to empty on success
        /// and to a localized message on failure.
        /// </summary>
        private string _ipAdressTip;
        public string IpAdressTip
        {
            get { return _ipAdressTip; }
            set
            {
                _ipAdressTip = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Error text for the port field, set the same way as IpAdressTip.
        /// </summary>
        private string _ipPortTip;
        public string IpPortTip
        {
            get { return _ipPortTip; }
            set
            {
                _ipPortTip = value;
                OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// True while an import is in progress. It is set back to false when the dialog is
        /// cancelled, when no file is returned, and after the background work ends.
        /// </summary>
        private bool _isImport = false;
        public bool IsImport
        {
            get { return _isImport; }
            set
            {
                _isImport = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// True while an export is in progress. It is cleared on the same paths as IsImport.
        /// </summary>
        private bool _isExport = false;
        public bool IsExport
        {
            get { return _isExport; }
            set
            {
                _isExport = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Setting this does not switch the language by itself; LanguageChangedCommand reads it
        /// later.
        /// </summary>
        public ComboBoxInfoModel LanguageCombboxItem
        {
            get { return _languageCombboxItem; }
            set { _languageCombboxItem = value; OnPropertyChanged(null); }
        }


        /// <summary>
        /// Replacing the list through this setter raises the notification. InitSelect writes the
        /// field instead and relies on the LanguageCombboxItem setter to notify.
        /// </summary>
        public ObservableCollection<ComboBoxInfoModel> LanguageCombboxList
        {
            get { return _languageCombboxList; }
            set { _languageCombboxList = value; OnPropertyChanged(null); }
        }
        /// <summary>
        /// 切换语言设置
        /// </summary>
        public RelayCommand LanguageChangedCommand => new RelayCommand(ExecuteLanguageChangedCommand);
        /// <summary>
        /// 保存代理地址
        /// </summary>
        public RelayCommand SaveAgentCommand => new RelayCommand(ExecuteSaveAgentCommand);
        /// <summary>
        /// 修改保存路径
        /// </summary>
        public RelayCommand ChangeSavePathCommand=>new RelayCommand(ExecuteChangeSavePathCommand);
        /// <summary>
        /// 开启代理模式
        /// </summary>
        public RelayCommand OpenAgentModeCommand=>new RelayCommand(ExecuteOpenAgentModeCommand);

        #region 截图设置
        /// <summary>
        /// 开启保存截图方式
        /// </summary>
        public RelayCommand RecordSaveModeCommand => new RelayCommand(ExecuteRecordSaveModeCommand);
        /// <summary>
        /// 保存截图为文件格式
        /// </summary>
        public RelayCommand RecordSaveFileTypeCommand=>new RelayCommand(ExecuteRecordSaveFileTypeCommand);
        /// <summary>
        /// 设置保存质量
        /// </summary>
        public RelayCommand  SaveFileQualityCommand=>new RelayCommand(ExecuteSaveFileQualityCommand);
        /// <summary>
        /// 是否开启文件传输
        /// </summary>
        public RelayCommand IsOpenTransferringFilesCommand=>new RelayCommand(ExecuteIsOpenTransferringFilesCommand);
        #endregion

        /// <summary>
        /// 导入配置
        /// </summary>
        public AsyncRelayCommand ImportCommand => new AsyncRelayCommand(ExecuteImportCommandAsync, null);

        /// <summary>
        /// 导出配置
        /// </summary>
        public AsyncRelayCommand ExportCommand => new AsyncRelayCommand(ExecuteExportCommandAsync, null);

        /// <summary>
        /// 导入配置
        /// </summary>
        /// <returns></returns>
        private async Task ExecuteImportCommandAsync()
        {
            // Set before the dialog opens, so the flag stays true while the user picks a file as
            // well as during the copy.
            IsImport = true;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.config.select.import.title");
                dialog.Filter = "ZIP Files (*.zip)|*.zip";
                dialog.Multiselect = false;
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (dialog.FileNames.Length == 0)
                    {
                        IsImport = false;
                        return;
                    }
                    // File work runs on a worker thread. The dialog is still usable because the
                    // await happens inside its using block.
                    await Task.Run(() =>
                    {
                        try
                        {
                            // Empties the shared temporary folder first, so files left by an
                            // earlier import or export are not mixed into this one.
                            if (Directory.Exists(Constants.TG_TEMP_EXPORT_PATH))
                            {
                                FileHelper.DeleteFiles(Constants.TG_TEMP_EXPORT_PATH,true);
                                Directory.Delete(Constants.TG_TEMP_EXPORT_PATH, true);
                            }
                            Directory.CreateDirectory(Constants.TG_TEMP_EXPORT_PATH);
                            var fileName = dialog.FileName;
                            // Extracts the archive into the temporary folder. The expected layout
                            // is what ExecuteExportCommandAsync writes: a hotkey folder and a js
                            // folder at the archive root.
                            CompressHelper.UnZip(fileName, Constants.TG_TEMP_EXPORT_PATH, null, true);
                            var hotKeyTmpPath = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "hotkey");
                            // A missing hotkey folder is skipped silently, while a missing js
                            // folder is logged as an error below.
                            if (Directory.Exists(hotKeyTmpPath))
                            {
                                FileHelper.CopyFolder(hotKeyTmpPath, Constants.TG_TEMP_RESOURCE_PATH, true);
                            }
                            var jsConfigTmpPath = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "js");
                            if (Directory.Exists(jsConfigTmpPath))
                            {
                                var jsConfigPath = GlobalConfigHelper.Instance.SettingsModel.JsSavePath;
                                // If the root of the saved script path no longer exists, for
                                // example a drive letter that is not present, the path is reset to
                                // SettingConstant.JS_MODULE_SAVED_FOLDER. That default is
                                // persisted before any copying.
                                var getPathRoot = Path.GetPathRoot(jsConfigPath);
                                if (!Directory.Exists(getPathRoot))
                                {
                                    Log.UserWarning("",this.GetType().Name,"",$"Import hot key config js path root not exists do reset path to def...{getPathRoot}");
                                    GlobalConfigHelper.Instance.SettingsModel.JsSavePath = SettingConstant.JS_MODULE_SAVED_FOLDER;
                                    GlobalConfigHelper.Instance.SaveByAttribute(nameof(GlobalConfigHelper.Instance.SettingsModel.JsSavePath), SettingConstant.JS_MODULE_SAVED_FOLDER);
                                    jsConfigPath = GlobalConfigHelper.Instance.SettingsModel.JsSavePath;
                                }

                                // The root exists at this point, but the folder itself may not, so
                                // it is created before the copy.
                                if(!Directory.Exists(jsConfigPath)) Directory.CreateDirectory(jsConfigPath);

                                FileHelper.CopyFolder(jsConfigTmpPath, GlobalConfigHelper.Instance.SettingsModel.JsSavePath, true);
                            }
                            else
                            {
                                Log.UserErr("",this.GetType().Name, "",$"Import hot key config js tmp path root not exists...{jsConfigTmpPath}" );
                            }

                           
                        }
                        catch (Exception e)
                        {
                            // Errors are logged and not rethrown, so the awaited task completes
                            // without faulting.
                            IsImport = false;
                            Log.UserErr("",this.GetType().Name, "",$"Import config err...{e.Message}" );
                        }

                    });
                }
            }
            // Reached after a cancelled dialog as well as after the background work, so the busy
            // flag is cleared in both cases.
            IsImport = false;
        }

        /// <summary>
        /// Stages the hotkey resources and the script folder in the temporary folder. It then zips
        /// that folder into a directory the user picks.
        /// </summary>
        private async Task ExecuteExportCommandAsync()
        {
            IsExport = true;
            using (var sysDialog = new FolderBrowserDialog())
            {
                sysDialog.Description = CommonHelper.GetLanguageStr("tg.dev.connect.manager.setting.config.select.export.title");
                sysDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (sysDialog.ShowDialog() == DialogResult.OK)
                {
                    if (string.IsNullOrEmpty(sysDialog.SelectedPath))
                    {
                        IsExport = false;
                        return;
                    }
                    await Task.Run(()=>
                    {
                        try
                        {
                            // The temporary folder is shared with import, so it is recreated empty
                            // before staging.
                            if (Directory.Exists(Constants.TG_TEMP_EXPORT_PATH))
                            {
                                Directory.Delete(Constants.TG_TEMP_EXPORT_PATH, true);
                            }
                            Directory.CreateDirectory(Constants.TG_TEMP_EXPORT_PATH);
                            // Each source is copied only if it exists. If neither exists, the
                            // folder being zipped is left empty.
                            if (Directory.Exists(Constants.TG_TEMP_RESOURCE_PATH))
                            {
                                // These subfolder names must match the ones
                                // ExecuteImportCommandAsync looks for, or a later import skips the
                                // content.
                                var hotKeyTmpPath = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "hotkey");
                                FileHelper.CopyFolder(Constants.TG_TEMP_RESOURCE_PATH, hotKeyTmpPath, true);
                            }
                            if (Directory.Exists(GlobalConfigHelper.Instance.SettingsModel.JsSavePath))
                            {
                                var jsTmpPath = Path.Combine(Constants.TG_TEMP_EXPORT_PATH, "js");
                                FileHelper.CopyFolder(GlobalConfigHelper.Instance.SettingsModel.JsSavePath, jsTmpPath, true);
                            }
                            // The file name uses UTC time to the second, for example
                            // "EvlaZoConfig-2024-01-02-03-04-05.zip". Two exports in the same
                            // second target the same file name.
                            var zipFileName = $"EvlaZoConfig-{DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm-ss")}.zip";
                            // The zip is written directly into the selected folder, next to any
                            // existing files there.
                            var finalExportPath=Path.Combine(sysDialog.SelectedPath , zipFileName);
                            CompressHelper.ZipFileDirectory(Constants.TG_TEMP_EXPORT_PATH,finalExportPath);
                        }
                        catch (Exception e)
                        {
                            IsExport = false;
                            Log.SystemErr("", GetType().Name, "ExecuteExportCommandAsync",$"export config err...{e.Message}");
                        }
                    });
                    
                }
            }
            IsExport = false;
        }

        /// <summary>
        /// 是否开启文件传输
        /// </summary>
        private void ExecuteIsOpenTransferringFilesCommand(object obj)
        {
            // The setter has already changed the in-memory value; this call only persists it.
            SaveInGlobalFile(nameof(IsOpenTransferringFiles), IsOpenTransferringFiles);
        }
        /// <summary>
        /// 保存文件质量
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteSaveFileQualityCommand(object obj)
        {
            SaveInGlobalFile(nameof(SaveFileQuality), SaveFileQuality);
        }
        /// <summary>
        /// 保存截屏文件方式
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteRecordSaveFileTypeCommand(object obj)
        {
            SaveInGlobalFile(nameof(SaveFileType), SaveFileType);
        }
        /// <summary>
        /// 保存截屏输出方式
        /// </summary>
        private void ExecuteRecordSaveModeCommand(object objt)
        {
            SaveInGlobalFile(nameof(SaveMode), SaveMode);
        }
        /// <summary>
        /// 开启代理模式
        /// </summary>
        private void ExecuteOpenAgentModeCommand(object obj)
        {
            // Applies the on/off state first. It then sets the address only when turning on, and
            // finally persists the flag. Address and port are persisted by SaveAgentCommand, not
            // here.
            IEProxyConfigue.enableProxy(IsOpenAgentMode);
            if (IsOpenAgentMode)
            {
                IEProxyConfigue.setProxy(IpAdress, IpPort);
            }
            SaveInGlobalFile(nameof(IsOpenAgentMode), IsOpenAgentMode);
        }
        /// <summary>
        /// 修改截屏保存路径
        /// </summary>
        private void ExecuteChangeSavePathCommand(object obj)
        {
            // Opens at the current save path.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = CommonHelper.GetLanguageStr("tg.setting.scan.folder");
            dialog.SelectedPath = SavePath;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return;
                }
               // Appends a trailing backslash: choosing C:\Shots gives C:\Shots\.
               string path=@"{0}\";
               var shortPath=string.Format(path, dialog.SelectedPath);
                // The new path is stored and saved only if the folder exists; otherwise nothing
                // changes.
                if (Directory.Exists(shortPath))
                {
                    SavePath = shortPath;//这里修改后界面显示
                    SaveInGlobalFile(nameof(SavePath), SavePath);
                }
            }
        }
        /// <summary>
        /// Validates the address, then the port. The first failure sets its tip and returns, so
        /// nothing is applied or saved unless both pass. A failing address also leaves the port tip
        /// as it was.
        /// </summary>
        private void ExecuteSaveAgentCommand( object obj)
        {
            bool bFlag = CheckIsIP(IpAdress);
            if (bFlag)
            {
                IpAdressTip = "";
            }
            else
            {
                IpAdressTip = CommonHelper.GetLanguageStr("tg.device.setting.main.dialog.address.agent.error");
                return;
            }
            bool pFlag = CheckIsPort(IpPort);
            if (pFlag)
            {
                IpPortTip = "";
            }
            else
            {
               
                IpPortTip = CommonHelper.GetLanguageStr("tg.device.setting.main.dialog.port.agent.error");
                return;
            }
            if (bFlag & pFlag)
            {
               IEProxyConfigue.setProxy(IpAdress, IpPort);
            }
            // Both values are persisted after the proxy has been applied.
            SaveInGlobalFile(nameof(IpAdress), IpAdress);
            SaveInGlobalFile(nameof(IpPort), IpPort);
        }
        /// <summary>
        /// 语言切换，
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteLanguageChangedCommand( object obj)
        {
            // Copies the chosen item's key, for example "en". It then applies and persists that
            // key, in that order.
            LanguageSelected = LanguageCombboxItem.Key;
            LangAndSkinHelper.UpdateLanguage(LanguageSelected);
            SaveInGlobalFile(nameof(LanguageSelected), LanguageSelected);
        }

        /// <summary>
        /// 检查是否ip
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool CheckIsIP(string  str)
        {
            // Null or empty input is rejected before the regex runs.
            if (string.IsNullOrEmpty(str))
                return false;
            var parten = @"[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}";
            return Regex.Match(str, parten).Success;
        }
        /// <summary>
        /// 检查是ipport
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool CheckIsPort(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            // Keeps -1 when parsing fails, so the range test below returns false.
            int port = -1;
            try
            {
                port = int.Parse(str);
            }
            catch (Exception e)
            {
                Log.SystemErr("",typeof(OtherSettingsViewModel).Name,"",$"string to int fail.{e.Message}");
            }
            // Accepts 1 through 65534. "8080" gives true; "0", "70000" and "abc" give false.
            if (port > 0 && port < 65535)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 初始化下拉选框选中值
        /// </summary>
        #region 初始化下拉选框元素
        private ComboBoxInfoModel GetItemByKey(string key, ObservableCollection<ComboBoxInfoModel> list)
        {
            // Returns null for a null or empty list, an empty key, or a key with no match.
            if (list == null || list.Count < 1)
                return null;
            if (string.IsNullOrEmpty(key))
                return null;
            // Compares with string.Equals, so the match is case-sensitive: "EN" does not match
            // "en".
            return list.FirstOrDefault(x => x.Key.Equals(key));
        }
        public void InitSelect()//本地化部分
        {
            // When Constants.International is set, there are thirteen choices; otherwise there are
            // only auto, zh and en.
            if (Constants.International)
            {
                // Writes the field directly, so no notification is raised for the list until the
                // selection is assigned at the end.
                _languageCombboxList = new ObservableCollection<ComboBoxInfoModel>
                {
                    new ComboBoxInfoModel{ Key = "auto", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.auto")},
                    new ComboBoxInfoModel{ Key = "zh", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.zh")},
                    new ComboBoxInfoModel{ Key = "zh_tw", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.zh_tw")},
                    new ComboBoxInfoModel{ Key = "en", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.en")},
                    new ComboBoxInfoModel{ Key = "ko", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ko")},
                    new ComboBoxInfoModel{ Key = "ja", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ja")},
                    new ComboBoxInfoModel{ Key = "pt", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.pt")},
                    new ComboBoxInfoModel{ Key = "de", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.de")},
                    new ComboBoxInfoModel{ Key = "ar", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ar")},
                    new ComboBoxInfoModel{ Key = "es", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.es")},
                    new ComboBoxInfoModel{ Key = "ru", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.ru")},
                    new ComboBoxInfoModel{ Key = "fr", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.fr")},
                    new ComboBoxInfoModel{ Key = "tr", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.tu")},
                };
            }
            else
            {
                _languageCombboxList = new ObservableCollection<ComboBoxInfoModel>
                {
                    new ComboBoxInfoModel{ Key = "auto", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.auto")},
                    new ComboBoxInfoModel{ Key = "zh", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.zh")},
                    new ComboBoxInfoModel{ Key = "en", Text = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set.en")}
                };
            }
            // The list must be filled first. A saved language that is not in the current list
            // leaves the selection null.
            LanguageCombboxItem = GetItemByKey(LanguageSelected, LanguageCombboxList);
        }
        #endregion
        /// <summary>
        /// Copies the proxy host, port and enabled state reported by IEProxyConfigue into this view
        /// model and the saved settings.
        /// </summary>
        public void InitProxy()//初始化代理
        {
            try
            {
                var proxy = IEProxyConfigue.getProxyHostAndPort();
                if (!string.IsNullOrEmpty(proxy))
                {
                    var host = proxy.Split(new char[] { ':' });
                    if (host.Length >= 2)
                    {
                        IpAdress = host[0];
                        IpPort = host[1];
                    }
                    SaveInGlobalFile(nameof(IpAdress),IpAdress);
                    SaveInGlobalFile(nameof(IpPort),IpPort);
                    Log.SystemInfo("",typeof(OtherSettingsViewModel).Name,"",$"Set init porxy and  host and port is {proxy}");
                }
                // The enabled state is read and saved even when no host and port were returned.
                this.IsOpenAgentMode = IEProxyConfigue.isOpenProxy();
                SaveInGlobalFile(nameof(IsOpenAgentMode),IsOpenAgentMode);
            }
            catch (Exception ex)
            {
                // A failure is logged, and the steps after it are skipped.
                Log.SystemErr("",this.GetType().Name,"",$"Other settings init proxy err...{ex.Message}");
            }
        }
        /// <summary>
        /// The key is the view model property name taken from nameof, so renaming a property
        /// changes the key passed to SaveByAttribute.
        /// </summary>
        private void SaveInGlobalFile(string parName,object parVal)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }

        
        /// <summary>
        /// Only builds the language list and selection; the argument is not used.
        /// </summary>
        public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
            InitSelect();
        }

        /// <summary>
        /// Has an empty body, so refresh requests leave this view model as it is.
        /// </summary>
        public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
        {
        }
    }
}
