/*
 * Wires up the save-path section of the settings window. The constructor subscribes handlers to
 * the window's controls and fills the screenshot, APK and JS module path boxes from stored
 * configuration. LoadInitShow hides the APK row in the international build. A path is stored
 * either when Return is pressed in its box or when a folder is chosen in a FolderBrowserDialog,
 * which adds a trailing separator before saving. The remaining buttons open the JS module folder,
 * creating it first if needed, open the JS log file, or ask the main window to show its
 * encrypt/decrypt window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.Helper;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows;


namespace EvlaZo.Setting
{
    public class SettingForSavePath
    {
        private SoftwareSetting formSetting;

        /// <summary>
        /// The window's named controls must already exist, because they are subscribed to and
        /// filled immediately.
        /// </summary>
        public SettingForSavePath(SoftwareSetting formSetting)
        {
            this.formSetting = formSetting;
            LoadEvents();

            initDatum();
        }

        private void initDatum()
        {
            // The screenshot path is read from the GlobalConfigHelper settings model, and the
            // other two come from Constants getters; all three are saved through
            // GlobalSettingValue.saveSettingValue.
            formSetting.ScreenSavePathBox.Text = GlobalConfigHelper.Instance.SettingsModel.ScreenShotSavePath;
            formSetting.ApkSavePathBox.Text = Constants.getApkSavePath();
            formSetting.JsModuleSavePathBox.Text = Constants.getJsModuleSavePath();
        }

        public void LoadInitShow()
        {
            // Only the row is collapsed; its handlers stay subscribed.
            if (Constants.International)
            {
                formSetting.ApkPathGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void LoadEvents()
        {
            formSetting.BrowseScreenFolder.MouseDown += BrowseScreenFolder_MouseDown;
            formSetting.BrowsesApkFolder.MouseDown += BrowsesApkFolder_MouseDown;
            formSetting.ScreenSavePathBox.KeyDown += ScreenSavePathBox_KeyDown;
            formSetting.ApkSavePathBox.KeyDown += ApkSavePathBox_KeyDown;
            formSetting.JsModuleSavePath.MouseDown += JsModuleSavePath_MouseDown;
            formSetting.JsModuleSavePathBtn.Click += JsModuleSavePathBtn_Click;
            formSetting.JsModuleEncryptBtn.Click += JsModuleEncryptBtn_Click;
            formSetting.JsModuleLogBtn.Click += JsModuleLogBtn_Click;

        }

        private void JsModuleLogBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The file name is appended directly, so TG_LOG_PATH has to end with a separator. If
            // the file is missing, the click does nothing.
            string error_path = Constants.TG_LOG_PATH + "macro_javascript.log";
            if (File.Exists(error_path))
            {
                // Starting a file path hands it to the program associated with that file type.
                System.Diagnostics.Process.Start(error_path);
            }
        }

        private void JsModuleEncryptBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (formSetting.MainWindow != null)
            {
                formSetting.MainWindow.ShowEncryptDecryptWnd();
            }
        }

        private void JsModuleSavePathBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                string moduleFolder = Constants.getJsModuleSavePath();
                // An empty path is logged and skipped before the Directory calls, which would
                // throw on it.
                if (String.IsNullOrEmpty(moduleFolder))
                {
                    Log.SystemErr("", GetType().Name, "", "Js mudule file is empty...file = " + moduleFolder);
                    return;
                }
                if (!Directory.Exists(moduleFolder))
                {
                    Directory.CreateDirectory(moduleFolder);
                }
                // Starting a folder path opens it in the shell's file browser. Any failure here or
                // in CreateDirectory is logged with its message only.
                Process.Start(moduleFolder);
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "", "Js mudule file open error...msg = " + ex.Message);
            }

        }

        private void ScreenSavePathBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The typed text is saved as is, without the trailing separator or the existence check
            // that the browse handlers apply; leaving the box without pressing Return stores
            // nothing.
            if (e.Key == Key.Return)
            {
                GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.SETTING_SCREEN_SHOT_AND_RECORD_PATH, formSetting.ScreenSavePathBox.Text);
            }
        }

        private void ApkSavePathBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.SETTING_APK_SAVED_PATH, formSetting.ApkSavePathBox.Text);
            }
        }

        private void BrowseScreenFolder_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = CommonHelper.GetLanguageStr("tg.setting.scan.folder");
            // Preselects the folder currently shown in the box, if it exists.
            dlg.SelectedPath = formSetting.ScreenSavePathBox.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // An OK result with an empty selection leaves the box and the stored value
                // unchanged.
                if (string.IsNullOrEmpty(dlg.SelectedPath))
                {
                    return;
                }
                // The @ is just the verbatim-identifier form of Path. For example, C:\Shots
                // becomes C:\Shots\ before it is checked and saved.
                var path = dlg.SelectedPath + @Path.DirectorySeparatorChar;
                // If the folder has gone missing, for example deleted after it was chosen, neither
                // the box nor the setting changes.
                if (Directory.Exists(path))
                {
                    formSetting.ScreenSavePathBox.Text = path;
                    GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.SETTING_SCREEN_SHOT_AND_RECORD_PATH, path);
                }
            }
        }

        private void BrowsesApkFolder_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Follows the same steps as the screenshot browse handler, but targets the APK box and
            // setting key.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = CommonHelper.GetLanguageStr("tg.setting.scan.folder");
            dlg.SelectedPath = formSetting.ApkSavePathBox.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(dlg.SelectedPath))
                {
                    return;
                }
                var path = dlg.SelectedPath + @Path.DirectorySeparatorChar;
                if (Directory.Exists(path))
                {
                    formSetting.ApkSavePathBox.Text = path;
                    GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.SETTING_APK_SAVED_PATH, path);
                }
            }
        }


        private void JsModuleSavePath_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Follows the same steps for the JS module folder, saving under its own setting key.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = CommonHelper.GetLanguageStr("tg.setting.scan.folder");
            dlg.SelectedPath = formSetting.JsModuleSavePathBox.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(dlg.SelectedPath))
                {
                    return;
                }
                var path = dlg.SelectedPath + @Path.DirectorySeparatorChar;
                if (Directory.Exists(path))
                {
                    formSetting.JsModuleSavePathBox.Text = path;
                    GlobalSettingValue.getInstance().saveSettingValue(SettingConstant.JS_MODULE_SAVED_SAVED_PATH, path);
                }
            }
        }
    }
}
