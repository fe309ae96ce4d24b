/*
 * Confirmation window that holds a JSON download result and saves it as a local hotkey setting
 * when OK is clicked. After the window closes, keyDownload rejects empty or "null" input, shows a
 * downloading window, and starts a background thread. That thread parses the JSON, requires both
 * "imageurl" and "script", optionally saves the image and points SCRIPT_IMAGE at it, and writes
 * the script to a time-named file in the download folder. It then swaps the downloading window for
 * the success window, or shows a failure window. The downloading, success and failure windows are
 * each held in one field, and those fields are only changed on the UI thread.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// DownloadKeyToLocalWnd.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadKeyToLocalWnd : SimpleBaseWindow
    {
        /// <summary>
        /// Raw JSON text for the key download; it is checked and parsed only when OK is clicked.
        /// </summary>
        private string result;
        private ConnectManagerWindow devWnd = null;
        public DownloadKeyToLocalWnd(ConnectManagerWindow devWnd, string result) : base(devWnd)
        {
            this.devWnd = devWnd;
            this.result = result;
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Owner = devWnd;
            // When the owner is hidden or minimized, the window is centered on the screen instead
            // of on the owner.
            if (!this.Owner.IsVisible || devWnd.WindowState == WindowState.Minimized)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }
        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window closes before the download starts. Its Dispatcher belongs to the UI
            // thread, so the later Dispatcher.Invoke calls still run.
            CloseWnd();
            keyDownload(result);
        }
        private void keyDownload(string result)
        {
            Log.UserInfo("", this.GetType().Name, "", "Tip KeyCenter: the received result is [ " + result + "]");
            // The literal text "null" is treated like empty input and goes straight to the failure
            // window.
            if (!"null".Equals(result) && !StringHelper.IsNullOrEmpty(result))
            {
                try
                {
                    
                    // keyDownload is called from the click handler on the UI thread, so this
                    // Invoke runs at once and leftover success or failure windows are closed
                    // before the downloading window appears.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CloseSuccessWnd();
                        CloseFailedWnd();
                        ShowKeyDownloadingWnd();
                    }));
                    // Parsing, image download and file writing run on a background thread so the
                    // UI keeps responding; being a background thread, it does not keep the process
                    // alive on exit.
                    Thread thread = new Thread(() =>
                    {
                        if (!StringHelper.IsNullOrEmpty(result) && !"null".Equals(result))
                        {
                            try
                            {

                                JObject script = (JObject)JsonConvert.DeserializeObject(result);
                                if (script != null)
                                {
                                    // Both imageurl and script must be present; otherwise the flow
                                    // falls through to the failure window.
                                    if (script.ContainsKey("imageurl") && script.ContainsKey("script"))
                                    {

                                        if (!Directory.Exists(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER))//创建目录
                                        {
                                            Directory.CreateDirectory(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER);
                                        }

                                        string scriptContent = script.GetValue("script").ToString();//获取全局设置内容
                                        // Without an imagename field, the image gets a generated
                                        // Base64 name built from the current time in milliseconds.
                                        string imageName = Base64Helper.Base64Encode("TG_KEY_IMAGE_" + Constants.getCurrentTimeMillis().ToString()); //获取图片名称
                                        if (script.ContainsKey("imagename"))
                                        {
                                            // Path.GetFileName drops any directory part of the
                                            // supplied name, and "." or ".." are cleared, so the
                                            // image file stays inside the download folder; an
                                            // empty name skips the image step.
                                            imageName = Path.GetFileName(script.GetValue("imagename").ToString());
                                            if (imageName == "." || imageName == "..")
                                            {
                                                imageName = "";
                                            }
                                        }
                                        string imageurl = script.GetValue("imageurl").ToString();//获取图片地址
                                        // The setting file is named by the current time down to a
                                        // ten-thousandth of a second, an 18-digit name, and
                                        // GetNewPathForDupes still guards against a clash.
                                        string time = DateTime.Now.ToString("yyyyMMddHHmmssffff"); //获取当前时间，保证文件名不重复
                                        string saveFilePath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + time + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;// 保存路径

                                        string saveFileImagePath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + imageName; // 保存路径
                                        // The image is fetched and SCRIPT_IMAGE is set only when
                                        // both the name and the URL are non-empty; otherwise the
                                        // script text is saved as received.
                                        if (!StringHelper.IsNullOrEmpty(imageName) && !StringHelper.IsNullOrEmpty(imageurl))
                                        {
                                            string sKEY = "SCRIPT_IMAGE=";
                                            if (scriptContent.Contains(sKEY))
                                            {
                                                // This rewrites every SCRIPT_IMAGE= value up to the
                                                // next newline, or up to the end of the text on the
                                                // last line.
                                                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"(?<=" + sKEY + ").*?(?=\n|$)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                                scriptContent = regex.Replace(scriptContent, imageName);
                                            }
                                            else
                                            {
                                                // Appending keeps one property per line: "A=1"
                                                // becomes "A=1\nSCRIPT_IMAGE=pic\n", and empty
                                                // content becomes "SCRIPT_IMAGE=pic\n".
                                                scriptContent = scriptContent + (scriptContent.Length > 0 && !scriptContent.EndsWith("\n") ? "\n" : "") + sKEY + imageName + "\n";
                                            }
                                            Log.UserDebug("", this.GetType().Name, "", "DownKey - imagename=" + imageName);
                                            Log.UserDebug("", this.GetType().Name, "", "imageurl - imageurl=" + imageurl);
                                            // The image is saved in the download folder under
                                            // imageName, the same name that was written into
                                            // SCRIPT_IMAGE.
                                            ImageHelper.SavePhotoFromUrl(saveFileImagePath, imageurl);
                                        }
                                        FileOperate.WriteFile(CustomCenterUtil.GetNewPathForDupes(saveFilePath), scriptContent);
                                        // A random pause of 0 to 1999 ms keeps the downloading
                                        // window visible before the success window replaces it.
                                        Thread.Sleep(getRandomTime());

                                        this.Dispatcher.Invoke(new Action(() =>
                                        {
                                            CloseKeyDownloadingWnd();
                                            ShowSuccessWnd();
                                        }));
                                        // Returning here skips the final Invoke below, because the
                                        // success path has already closed the downloading window.
                                        return;
                                    }
                                }
                                else
                                {
                                    Log.UserErr("", this.GetType().Name, "", "SaveKeyLocal - return json is null.");
                                }
                                // Reached when the JSON is null or lacks a required key; execution
                                // then continues to the Invoke that closes the downloading window.
                                ShowFailedWnd();
                            }
                            catch (Exception e)
                            {
                                Log.UserErr("", this.GetType().Name, "", "SaveKeyLocal error.  " + e.ToString());
                                ShowFailedWnd();
                            }
                        }
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            CloseKeyDownloadingWnd();
                        }));
                    });
                    thread.IsBackground = true;
                    thread.Start();
                }
                catch (Exception e)
                {
                    Log.UserErr("", this.GetType().Name, "", "KeyCenter: the exception.  " + e.ToString());
                    ShowFailedWnd();
                }
            }
            else
            {
                Log.UserErr("", this.GetType().Name, "", "KeyCenter: No valid data found.");
                ShowFailedWnd();
            }
        }

        /// <summary>
        /// Each notice window field is closed before a new window is made, so at most one window of
        /// each kind is open at a time.
        /// </summary>
        private DownloadingKeyWnd downloadingKeyWnd;
        private void ShowKeyDownloadingWnd()
        {
            CloseKeyDownloadingWnd();
            downloadingKeyWnd = new DownloadingKeyWnd(devWnd);
            downloadingKeyWnd.ShowWnd();
        }
        private void CloseKeyDownloadingWnd()
        {
            if (downloadingKeyWnd != null)
            {
                downloadingKeyWnd.CloseWnd();
                downloadingKeyWnd = null;
            }
        }

        private DownloadKeyToLocalSuccessWnd successWnd;
        private void ShowSuccessWnd()
        {
            CloseSuccessWnd();
            successWnd = new DownloadKeyToLocalSuccessWnd(devWnd);
            successWnd.ShowWnd();
        }
        private void CloseSuccessWnd()
        {
            if (successWnd != null)
            {
                successWnd.CloseWnd();
                successWnd = null;
            }
        }

        private ShareKeySuccessWnd failedWnd;
        private void ShowFailedWnd()
        {
            // ShowFailedWnd is called from both the UI thread and the worker thread, so it always
            // marshals through the Dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                CloseFailedWnd();
                // The failure notice is shown through ShareKeySuccessWnd's
                // ShowKeyDownloadFailedWnd.
                failedWnd = new ShareKeySuccessWnd(devWnd);
                failedWnd.ShowKeyDownloadFailedWnd();
            }));
        }
        private void CloseFailedWnd()
        {
            if (failedWnd != null)
            {
                failedWnd.CloseWnd();
                failedWnd = null;
            }
        }
        private System.Random _random = new Random();
        private int loadingTipInterval = 2000;
        private int getRandomTime()
        {
            if (_random != null)
            {
                // Random.Next(2000) returns a value from 0 to 1999.
                return _random.Next(loadingTipInterval);
            }
            else return loadingTipInterval;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing on the grid lets the user drag the window.
            this.DragMove();
        }
    }
}
