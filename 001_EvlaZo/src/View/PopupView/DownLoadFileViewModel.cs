/*
 * Drives a popup that lets the user pick a driver package, downloads its zip over HTTP into the
 * temp bin folder with resume support, unpacks it and runs the setup it contains, either as an
 * executable or as an inf passed to pnputil. StartDownload builds the URL and the install path,
 * then works on a background task. CheckFileLegal decides whether a finished file or a partial
 * .temp file can be reused. The response callback appends to the .temp file and renames it when
 * complete, and InstallFile unpacks it and hands off to InstallExe or InstallInf. All steps share
 * private fields for byte counts, flags and the install path, and _isInstallEnd works as a busy
 * guard so Init and StartDownload do nothing while a run is under way. ChangeUI maps each
 * DownOrInsStatus to the bound visibility, text, icon and brush values the view shows.
 */
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Converter;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using EvlaZo;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View;
using EvlaZo.View.PopupView;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    public class DownLoadFileViewModel : ViewModelBase
    {
        /// <summary>
        /// 进度大小
        /// </summary>
        private double _progressVal = 0;

        /// <summary>
        /// Whole-number percentage from 0 to 100 shown by the progress bar, written from the
        /// download callback thread; for example 51200 of 204800 bytes gives 25.
        /// </summary>
        public double ProgressVal
        {
            get { return _progressVal; }
            set { _progressVal = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 是否继续下载
        /// </summary>
        private bool _isDownload = true;

        /// <summary>
        /// 是否下载完成
        /// </summary>
        private bool _isCompleted = false;

        /// <summary>
        /// 下载字节长度
        /// </summary>
        private long _totalBytes = 0;

        /// <summary>
        /// 已下载字节长度
        /// </summary>
        private long _downLoadBtyes = 0;

        /// <summary>
        /// 安装地址
        /// </summary>
        private string _installPath = string.Empty;

        /// <summary>
        /// 是否安装结束
        /// </summary>
        private bool _isInstallEnd = true;

        /// <summary>
        /// Starting text only; every state passed to ChangeUI except Select replaces it.
        /// </summary>
        private string _showText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.download");
        /// <summary>
        /// 显示文本  通过转圈显示
        /// </summary>
        public string ShowText
        {
            get { return _showText; }
            set { _showText = value; OnPropertyChanged(); }
        }

        private Visibility _loadingVis = Visibility.Collapsed;

        /// <summary>
        /// 加载动画是否显示
        /// </summary>
        public Visibility LoadingVis
        {
            get { return _loadingVis; }
            set { _loadingVis = value; OnPropertyChanged(); }
        }


        private Visibility _progressVis = Visibility.Visible;

        /// <summary>
        /// 进度条是否显示
        /// </summary>
        public Visibility ProgressVis
        {
            get { return _progressVis; }
            set { _progressVis = value; OnPropertyChanged(); }
        }

        private Visibility _dlInsPanelVis = Visibility.Collapsed;

        /// <summary>
        /// 下载安装面板显示
        /// </summary>
        public Visibility DlInsPanelVis
        {
            get { return _dlInsPanelVis; }
            set { _dlInsPanelVis = value; OnPropertyChanged(); }
        }

        private Visibility _selectPanelVis = Visibility.Visible;

        /// <summary>
        /// 选择面板显示
        /// </summary>
        public Visibility SelectPanelVis
        {
            get { return _selectPanelVis; }
            set { _selectPanelVis = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// Both default resources are looked up when the view model is constructed, so
        /// Application.Current must exist and hold these keys, or FindResource throws.
        /// </summary>
        private Geometry _iconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_INFO");

        public Geometry IconData
        {
            get { return _iconData; }
            set { _iconData = value; OnPropertyChanged(); }
        }

        private Brush _iconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_INFO");

        public Brush IconBrush
        {
            get { return _iconBrush; }
            set { _iconBrush = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 分步读取，用于后续功能拓展
        /// </summary>
        private int _readBytesSize = 102400;

        /// <summary>
        /// 命令
        /// </summary>
        public RelayCommand SelectCmd => new RelayCommand(ExSelectCmd);

        /// <summary>
        /// Maps the command parameter to a package: the two recognised strings each pass a fixed
        /// four-character code that is appended to the URL, and any other non-empty string
        /// downloads the generic package. A null or empty parameter is ignored.
        /// </summary>
        private void ExSelectCmd(object obj)
        {
            if (obj == null) return;
            string driveverType = obj.ToString();
            if (string.IsNullOrEmpty(driveverType)) return;
            switch (driveverType)
            {
                case "Huawei":
                    StartDownload("12D1");
                    break;
                case "Honor":
                    StartDownload("339B");
                    break;
                default:
                    StartDownload();
                    break;
            }
        }

        /// <summary>
        /// Resets counters and the install path and returns to the selection panel, but only when
        /// no run is in progress. It also sets _isDownload back to true, which a cancelled download
        /// needs before StartDownload can read data again.
        /// </summary>
        public void Init()
        {
            if (!_isInstallEnd) return;
            ProgressVal = 0;
            _isDownload = true;
            _isCompleted = false;
            _totalBytes = 0;
            _downLoadBtyes = 0;
            _installPath = string.Empty;
            ChangeUI(DownOrInsStatus.Select);
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        public void StartDownload(string vid = "")
        {
            // The guard is cleared before Task.Run, so a second call made while the task is still
            // starting returns at once; every exit path below sets it back to true.
            if (!_isInstallEnd)
                return;
            _isInstallEnd = false;
            Task.Run(async () =>
            {
                //检测
                ChangeUI(DownOrInsStatus.Check);
                StringBuilder sbStr = new StringBuilder();
                // Picks one of two base URLs by Constants.International; the package file name is
                // appended to it.
                if (Constants.International)
                {
                    sbStr.Append(Constants.SIGMA_DOWNLOAD_INTERNATION_URL);
                }
                else
                {
                    sbStr.Append(Constants.SIGMA_DOWNLOAD_LOACL_URL);
                }
                // 下载文件Vid为12D1,或者339B
                if (!string.IsNullOrEmpty(vid) && (vid.Contains("12D1") || vid.Contains("339B")))
                {
                    // 系统为64位
                    if (Environment.Is64BitOperatingSystem)
                    {
                        // 选择在X64位系统安装方式
                        sbStr.Append(vid);
                        // The URL ends in code + "x64.zip", and the install path points into a
                        // folder with the same name as the zip minus its extension, which
                        // InstallFile expects unpacking to create; for example code "12D1" on a
                        // 64-bit system gives "12D1x64.zip" and the folder "12D1x64".
                        sbStr.Append("x64");
                        sbStr.Append(".zip");
                        _installPath = Constants.TG_TEMP_BIN_PATH + Path.DirectorySeparatorChar +
                                                         vid + "x64" + Path.DirectorySeparatorChar +
                                                         Constants.SPE_DRIVER_SETUP;
                    }
                    else
                    {
                        // 选择在X86位系统安装方式
                        sbStr.Append(vid);
                        // Same layout as the 64-bit branch, with "x86" in both the zip name and
                        // the folder name.
                        sbStr.Append("x86");
                        sbStr.Append(".zip");
                        _installPath = Constants.TG_TEMP_BIN_PATH + Path.DirectorySeparatorChar +
                                                         vid + "x86" + Path.DirectorySeparatorChar +
                                                         Constants.SPE_DRIVER_SETUP;
                    }
                }
                else
                {
                    // Generic package "usb_driver.zip", unpacked to the folder "usb_driver".
                    sbStr.Append("usb_driver.zip");
                    // 修正Windows 10版本的OS, 存在下载全套驱动并且安装的界面
                    Version osVersion = Environment.OSVersion.Version;
                    // A reported OS version of exactly 10.0 selects GEN_DRIVER_SETUP_ORG as the
                    // setup file; any other version selects GEN_DRIVER_SETUP.
                    if (osVersion.Major == 10 && osVersion.Minor == 0)
                    {
                        _installPath = Constants.TG_TEMP_BIN_PATH + Path.DirectorySeparatorChar +
                                                         "usb_driver" + Path.DirectorySeparatorChar +
                                                         Constants.GEN_DRIVER_SETUP_ORG;
                    }
                    else
                    {
                        _installPath = Constants.TG_TEMP_BIN_PATH + Path.DirectorySeparatorChar +
                                                         "usb_driver" + Path.DirectorySeparatorChar +
                                                         Constants.GEN_DRIVER_SETUP;
                    }
                }

                string url = sbStr.ToString();
                // 文件保存目录路径
                string savePath = Constants.TG_TEMP_BIN_PATH;
                // The file names come from the last segment of the URL, e.g. "usb_driver.zip" and
                // "usb_driver". Only when both are empty is the run abandoned with a message and
                // the guard released.
                string fileName = Path.GetFileName(url);
                string fileNameWithOutEx = Path.GetFileNameWithoutExtension(url);
                if (string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(fileNameWithOutEx))
                {
                    Log.SystemErr("", this.GetType().Name, "", "Donwload failed...the down file name not exits...");
                    ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.3"));
                    _isInstallEnd = true;
                    return;
                }
                // The finished file and its partial download share a base name, e.g.
                // "usb_driver.zip" and "usb_driver.temp", both in the temp bin folder.
                string filePath = savePath + Path.DirectorySeparatorChar + fileName;
                string filePathTemp = savePath + Path.DirectorySeparatorChar + fileNameWithOutEx + ".temp";
                // This request is used only for the size probe in CheckFileLegal and is aborted
                // afterwards. The transfer builds a fresh request, because an HttpWebRequest
                // cannot be sent a second time.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                bool isNeedReDownload;
                try
                {
                    // Besides its return value, CheckFileLegal sets _totalBytes and may set
                    // _downLoadBtyes to the size of an existing .temp file; the transfer below
                    // relies on both.
                    isNeedReDownload = await CheckFileLegal(request, filePathTemp, filePath);
                }
                catch (Exception ex)
                {
                    request.Abort();
                    Log.SystemErr("", this.GetType().Name, "", "Check err..." + ex.Message);
                    ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.0"));
                    _isInstallEnd = true;
                    return;
                }
                request.Abort();

                // 需要重新下载
                if (isNeedReDownload)
                {
                    // 请求
                    try
                    {
                        ChangeUI(DownOrInsStatus.Download);
                        request = (HttpWebRequest)WebRequest.Create(url);
                        // A fresh download creates or overwrites the .temp file from the start.
                        // When a partial file exists, the Range header asks only for the missing
                        // tail, which is appended: a .temp of 300000 bytes sends "bytes=300000-".
                        FileMode fileMode = FileMode.OpenOrCreate;
                        // 需要续传
                        if (_downLoadBtyes > 0)
                        {
                            fileMode = FileMode.Append;
                            request.AddRange(_downLoadBtyes);
                        }

                        // The callback runs on a thread-pool thread after the outer task has
                        // already finished, so from here on only the callback's own paths release
                        // _isInstallEnd.
                        IAsyncResult ret = request.BeginGetResponse(async (ar) =>
                        {
                            try
                            {
                                var response = request.EndGetResponse(ar);
                                // Normally already set by the probe. With a Range request
                                // ContentLength is only the remainder, so adding the offset gives
                                // the full size again: 700000 remaining plus 300000 already held
                                // gives 1000000.
                                if (_totalBytes == 0)
                                    _totalBytes = response.ContentLength + _downLoadBtyes;

                                using (FileStream writer = new FileStream(filePathTemp, fileMode))
                                {
                                    using (Stream stream = response.GetResponseStream())
                                    {
                                        // Reads chunks of up to _readBytesSize bytes while
                                        // _isDownload is true. Cancel clears it, which ends the
                                        // loop after the current chunk and leaves the .temp file
                                        // in place for a later resume.
                                        while (_isDownload)
                                        {
                                            Byte[] data = new byte[_readBytesSize];
                                            int readBytes = stream.Read(data, 0, data.Length);
                                            //读到字节
                                            if (readBytes > 0)
                                            {
                                                writer.Write(data, 0, readBytes);
                                                _downLoadBtyes += readBytes;
                                                ProgressVal = (int)(((_downLoadBtyes * 1.0) / _totalBytes) * 1.0 * 100.0);
                                            }
                                            else if (_downLoadBtyes < _totalBytes)
                                            {
                                                // The stream ended before the expected size;
                                                // _isCompleted stays false, so the partial file is
                                                // kept and the guard is released below.
                                                break;
                                            }

                                            // Reaching the total ends the loop by clearing
                                            // _isDownload, which is why Init must reset that flag
                                            // before the next run.
                                            if (_downLoadBtyes >= _totalBytes)
                                            {
                                                _isCompleted = true;
                                                _isDownload = false;
                                                ProgressVal = 100;
                                                ChangeUI(DownOrInsStatus.DownloadSuccuss);
                                            }
                                        }
                                    }
                                }
                                if (_isCompleted)
                                {
                                    // Renaming happens only after both using blocks have closed
                                    // the file. Any finished file of the wrong size was already
                                    // deleted by CheckFileLegal, so the target name is free.
                                    File.Move(filePathTemp, filePath);
                                    await InstallFile(filePath, fileNameWithOutEx);
                                }
                                //下载中断
                                else
                                {
                                    // Reached after Cancel or a stream that ended early; no
                                    // message is shown and the guard is released so the user can
                                    // try again.
                                    _isInstallEnd = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.SystemErr("", this.GetType().Name, "", "Download err..." + ex.Message);
                                ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.0"));
                                _isInstallEnd = true;
                            }
                        }, null);
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr("", this.GetType().Name, "", "Download err..." + e.Message);
                        ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.0"));
                        _isInstallEnd = true;
                    }
                }
                else
                {
                    // 安装 文件
                    await InstallFile(filePath, fileNameWithOutEx);
                }
            });
        }

        /// <summary>
        /// 检查是否
        /// </summary>
        /// <param name="request"></param>
        /// <param name="filePathTemp"></param>
        /// <param name="filePath"></param>
        /// <returns>true 重新下载， false 不需要重新下载</returns>
        private async Task<bool> CheckFileLegal(HttpWebRequest request, string filePathTemp, string filePath)
        {
            // Sends a full GET only to read ContentLength, then disposes the response. Final file
            // with the matching size means no download; a final file of any other size is deleted;
            // a .temp of matching size is renamed and also means no download; otherwise true is
            // returned. For example, with a total of 1000000 and a .temp of 400000, the offset
            // becomes 400000 and the download resumes from there.
            using (WebResponse response = await request.GetResponseAsync())
            {
                if (response != null)
                {
                    _totalBytes = response.ContentLength;
                    //文件合理
                    if (File.Exists(filePath))
                    {
                        FileInfo fileInfo = new FileInfo(filePath);
                        //文件合法
                        if (_totalBytes == fileInfo.Length)
                        {
                            return false;
                        }
                        else
                        {
                            File.Delete(filePath);
                        }
                    }
                    if (File.Exists(filePathTemp))
                    {
                        FileInfo fileInfoTemp = new FileInfo(filePathTemp);
                        _downLoadBtyes = fileInfoTemp.Length;
                        //文件合法
                        if (_totalBytes == _downLoadBtyes)
                        {
                            File.Move(filePathTemp, filePath);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 安装文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private async Task InstallFile(string filePath, string fileName)
        {
            try
            {
                // Keeps the download-success state on screen for 1.5 seconds before the view
                // switches to the install state; this path is also taken when no download was
                // needed.
                await Task.Delay(1500);
                ChangeUI(DownOrInsStatus.Install);
                if (!File.Exists(filePath))
                {
                    Log.SystemErr("", this.GetType().Name, "", "Install fail zip not exists...");
                    ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.2"));
                    _isInstallEnd = true;
                    return;
                }
                // Unpacks into the temp bin folder. The package must contain a top-level folder
                // named after the zip without its extension, which the next check verifies.
                SharpZip.UnpackFiles(filePath, Constants.TG_TEMP_BIN_PATH + Path.DirectorySeparatorChar);
                var zipFloder = Constants.TG_TEMP_BIN_PATH + Path.DirectorySeparatorChar + fileName;
                if (!Directory.Exists(zipFloder))
                {
                    Log.SystemErr("", this.GetType().Name, "", "Install fail floder not exists...");
                    ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.2"));
                    _isInstallEnd = true;
                    return;
                }

                // A missing setup file shows the install-fail state; the extension dispatch below
                // still runs afterwards.
                if (!File.Exists(_installPath))
                    ChangeUI(DownOrInsStatus.InstallFail);
                // The installer type is chosen by whether the path contains ".exe" or ".inf". The
                // inf route needs pnputil to exist, and _isInstallEnd is released on each branch.
                await Task.Run(() =>
                {
                    if (_installPath.Contains(".exe"))
                    {
                        InstallExe(_installPath);
                    }
                    else if (_installPath.Contains(".inf"))
                    {
                        var pnpPath = CheckPnputil();
                        if (string.IsNullOrEmpty(pnpPath))
                        {
                            _isInstallEnd = true;
                            return;
                        }
                        InstallInf(_installPath, pnpPath);
                    }
                    _isInstallEnd = true;
                });
            }
            catch (Exception e)
            {
                Log.SystemErr("", this.GetType().Name, "", "Install err..." + e.Message);
                ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.0"));
                _isInstallEnd = true;
            }
        }

        /// <summary>
        /// 安装Exe文件
        /// </summary>
        /// <param name="exeFilePath"></param>
        private void InstallExe(string exeFilePath)
        {
            // Starts the setup with a hidden window and the "runas" verb, then waits up to 30
            // seconds: exit code 0 shows success, any other code shows failure, and no exit in
            // time shows the timeout state. Disposing the Process only releases its handle and
            // leaves a running setup alive.
            using (Process process = new Process())
            {

                process.StartInfo.FileName = exeFilePath;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                // 设置需要管理员权限
                process.StartInfo.Verb = "runas";
                process.Start();
                // 带超时的等待，0.5分钟内若安装没有结束则采用超时判定
                bool exitResult = process.WaitForExit(30000);

                if (exitResult)
                {
                    if (process.ExitCode == 0)
                    {
                        ChangeUI(DownOrInsStatus.InstallSuccuss);
                    }
                    else
                    {
                        ChangeUI(DownOrInsStatus.InstallFail);
                    }
                }
                else
                {
                    //如果进程超时时间等待进程执行结束,进行安装的结果提示
                    ChangeUI(DownOrInsStatus.InstallTimeout);
                }
            }
        }

        /// <summary>
        /// 安装Inf文件
        /// </summary>
        /// <param name="infFilePath"></param>
        private void InstallInf(string infFilePath, string pnpPath)
        {
            using (Process process = new Process())
            {
                // "runas" only takes effect through the shell, which cannot redirect output, so the
                // elevated cmd writes pnputil's output to a file that is read after it exits.
                string outputPath = infFilePath + ".log";
                process.StartInfo.FileName = "cmd.exe";
                // Produces e.g. /C <pnputil path> -i -a "X.inf" > "X.inf.log". The inf path and
                // the log path are quoted, the pnputil path is not.
                process.StartInfo.Arguments = "/C " + pnpPath + " -i -a " + '\"' + infFilePath + '\"' + " > " + '\"' + outputPath + '\"';
                process.StartInfo.Verb = "runas";
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();

                // 带超时的等待，0.5分钟内若安装没有结束则采用超时判定
                bool exitResult = process.WaitForExit(30000);
                // The log is read only when cmd exited within the timeout and the file exists;
                // otherwise the output stays empty and the result is judged as failure or timeout.
                string outputMsg = exitResult && File.Exists(outputPath) ? File.ReadAllText(outputPath) : string.Empty;

                if (exitResult)
                {
                    if (!string.IsNullOrEmpty(outputMsg))
                    {
                        // Splits the log on CRLF and drops empty lines. Success is decided only by
                        // the last line containing the character "1"; everything else falls
                        // through to the fail state.
                        string[] msgSpiList = outputMsg.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        if (msgSpiList != null && msgSpiList.Length != 0)
                        {
                            var lastStr = msgSpiList.Last();
                            if (!string.IsNullOrEmpty(lastStr) && lastStr.Contains("1"))
                            {
                                ChangeUI(DownOrInsStatus.InstallSuccuss);
                                return;
                            }
                        }


                    }
                    ChangeUI(DownOrInsStatus.InstallFail);
                }
                else
                {
                    //如果进程超时时间等待进程执行结束,进行安装的结果提示
                    ChangeUI(DownOrInsStatus.InstallTimeout);
                    return;
                }
            }

        }

        /// <summary>
        /// 检查是否包含pnputil
        /// </summary>
        /// <returns></returns>
        private string CheckPnputil()
        {
            // Picks the pnputil path constant by OS bitness. When the file is missing, it shows a
            // message and returns an empty string, which InstallFile treats as a signal to stop
            // and release the guard.
            string pnpPath = string.Empty;
            if (Environment.Is64BitOperatingSystem)
            {
                pnpPath = Constants.SYSTEM64_PNOUTIL_PATH;
            }
            else
            {
                pnpPath = Constants.SYSTEM32_PNOUTIL_PATH;
            }

            if (!File.Exists(pnpPath))
            {
                Log.SystemErr("", this.GetType().Name, "", "Check pnputil is not exists...");
                ChangeUI(DownOrInsStatus.Msg, CommonHelper.GetLanguageStr("tg.dev.connect.diver.msg.1"));
                return string.Empty;
            }
            else
                return pnpPath;
        }

        /// <summary>
        /// 改变UI状态
        /// </summary>
        private void ChangeUI(DownOrInsStatus status, string msg = "")
        {
            // Select only swaps the two panels and leaves the loading, progress, text and icon
            // values as they were; every other state sets all six. Msg is the only state that
            // takes its text from the caller, and it pairs the info icon with the warning brush.
            // Callers include background threads, so the setters fire their change notifications
            // from those threads.
            switch (status)
            {
                case DownOrInsStatus.Msg:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Collapsed;
                    ShowText = msg;
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_INFO");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_WARNING");
                    break;
                case DownOrInsStatus.Select:
                    DlInsPanelVis = Visibility.Collapsed;
                    SelectPanelVis = Visibility.Visible;
                    break;
                case DownOrInsStatus.Check:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Visible;
                    ProgressVis = Visibility.Collapsed;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.check");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_INFO");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_INFO");
                    break;
                case DownOrInsStatus.Download:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Visible;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.download");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_INFO");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_INFO");
                    break;
                case DownOrInsStatus.DownloadFail:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Visible;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.download.fail");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_FAIL");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_ERROR");
                    break;
                case DownOrInsStatus.DownloadSuccuss:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Visible;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.download.succuss");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_SUCCESS");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_SUCCES");
                    break;
                case DownOrInsStatus.DownloadTimeout:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Visible;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.download.timeout");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_TIMEOUT");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_WARNING");
                    break;
                case DownOrInsStatus.Install:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Visible;
                    ProgressVis = Visibility.Collapsed;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.install");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_INFO");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_INFO");
                    break;
                case DownOrInsStatus.InstallFail:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Collapsed;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.install.fail");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_FAIL");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_ERROR");
                    break;
                case DownOrInsStatus.InstallSuccuss:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Collapsed;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.install.succuss");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_SUCCESS");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_SUCCES");
                    break;
                case DownOrInsStatus.InstallTimeout:
                    DlInsPanelVis = Visibility.Visible;
                    SelectPanelVis = Visibility.Collapsed;
                    LoadingVis = Visibility.Collapsed;
                    ProgressVis = Visibility.Collapsed;
                    ShowText = CommonHelper.GetLanguageStr("tg.dev.connect.diver.install.timeout");
                    IconData = (Geometry)System.Windows.Application.Current.FindResource("TG_ROUND_TIMEOUT");
                    IconBrush = (Brush)System.Windows.Application.Current.FindResource("GLOBAL_WARNING");
                    break;
            }
        }

        /// <summary>
        /// 取消下载
        /// </summary>
        public void Cancel()
        {
            // Only clears the read-loop flag, so it has an effect only while data is being read;
            // the size probe, unpacking and install are not interrupted. StartDownload does not
            // set the flag again, so Init must run before another download can read data.
            _isDownload = false;
        }
    }
}
