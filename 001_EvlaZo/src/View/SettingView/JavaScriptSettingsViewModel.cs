/*
 * Backs the script settings page, whose main state is the global JsSavePath setting rather than
 * anything per device. The commands let the user pick and store the script folder, open that
 * folder, open the script log, and open the current device's encrypt/decrypt window. RefreshData
 * only stores the DevViewModel, which is used solely by the encrypt/decrypt command. InitData does
 * nothing.
 */
using System;
using System.IO;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;

namespace EvlaZo.View.SettingView
{
    public class JavaScriptSettingsViewModel : ViewModel.ViewModelBase, IHandleViewModel
    {
        #region 属性
        /// <summary>
        /// Reads and writes the global settings model directly. The setter changes memory only, and
        /// ExecuteSaveJsPathCommand persists the value afterwards.
        /// </summary>
        public string JsSavePath
        {
            get => GlobalConfigHelper.Instance.SettingsModel.JsSavePath;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.JsSavePath = value;
                this.OnPropertyChanged();
            }
        }

        public DevViewModel DevViewModel { get; set; }
        #endregion

        #region 命令

        /// <summary>
        /// 保存JS路径命令
        /// </summary>
        public RelayCommand SaveJsPathCommand => new RelayCommand(ExecuteSaveJsPathCommand);

        /// <summary>
        /// 打开文件夹命令
        /// </summary>
        public RelayCommand OpenFolderCommand => new RelayCommand(ExecuteOpenFolderCommand);

        /// <summary>
        /// 打开加解密命令
        /// </summary>
        public RelayCommand OpenEncryptionCommand => new RelayCommand(ExecuteOpenEncryptionCommand);

        /// <summary>
        /// 打开日志文件命令
        /// </summary>
        public RelayCommand OpenLogFileCommand => new RelayCommand(ExecuteOpenLogFileCommand);
      

        #endregion 命令

        #region 命令执行方法
        private void ExecuteOpenLogFileCommand(object obj)
        {
             // The log file name is appended directly to the constant, so TG_LOG_PATH needs a
             // trailing separator for the file to land inside that folder. A missing file makes
             // the command do nothing.
             string logPath=EvlaZo.Common.Constants.TG_LOG_PATH + "macro_javascript.log";
            if (File.Exists(logPath))
            {
                System.Diagnostics.Process.Start(logPath);
            }
        }
        private void ExecuteOpenEncryptionCommand(object obj)
        {
            if (DevViewModel != null)
            {
                DevViewModel.DevMainWnd?.ShowEncryptDecryptWnd();
            }
        }

        private void ExecuteOpenFolderCommand(object obj)
        {
            try
            {
                // An empty path is logged and the command stops. A missing folder is created
                // before it is opened, and any exception along the way is logged by its message
                // only.
                if (string.IsNullOrEmpty(JsSavePath))
                {
                    Log.SystemErr("", GetType().Name, "", "Js mudule file is empty...file = " + JsSavePath);
                    return;
                }

                if (!Directory.Exists(JsSavePath))
                {
                    Directory.CreateDirectory(JsSavePath);
                }

                System.Diagnostics.Process.Start(JsSavePath);
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, "", "Js mudule file open error...msg = " + e.Message);
            }
        }

        /// <summary>
        /// The dialog starts at the current path, and cancelling it leaves the setting unchanged.
        /// </summary>
        private void ExecuteSaveJsPathCommand(object obj)
        {
            //1.选择文件夹路径
            System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
            folder.Description = CommonHelper.GetLanguageStr("tg.setting.scan.folder");
            folder.SelectedPath = JsSavePath;

            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //2.校验选择的文件夹路径
                string currentPath = folder.SelectedPath;

                var directoryInfo = new DirectoryInfo(currentPath);
                // A drive root has no parent, so picking one is rejected with a warning and
                // nothing is saved.
                if (directoryInfo.Parent == null)
                {
                    System.Windows.Forms.MessageBox.Show(CommonHelper.GetLanguageStr("tg.setting.scan.folder.no.root"), CommonHelper.GetLanguageStr("tg.setting.scan.folder.invalid"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }

                string resultStr = System.IO.Path.Combine(currentPath, "");
                if (Directory.Exists(resultStr))
                {
                    // Stored with a trailing separator; for example, picking D:\Scripts stores
                    // D:\Scripts\ in JsSavePath.
                    this.JsSavePath = resultStr + System.IO.Path.DirectorySeparatorChar;
                    // Persisted to the global config file rather than a device file, so the one
                    // folder applies whichever device is shown.
                    SaveInGlobalFile("JsSavePath", JsSavePath);
                }
            }
        }
        #endregion 命令执行方法

        /// <summary>
        /// Nothing to prepare; this page does not use the settings main view model.
        /// </summary>
        public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
        }

        /// <summary>
        /// The mobile settings model is ignored because nothing on this page is per device.
        /// </summary>
        public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
        {
            DevViewModel = devViewModel;
        }



        /// <summary>
        /// 保存到文件
        /// </summary>
        private void SaveInGlobalFile(string parName, object parVal)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }
    }
}
