/*
 * Backs a connection diagnostics popup. It runs a USB scan tool through cmd, shows the captured
 * text, and can copy that text to the clipboard as a rendered image. StartScan uses _isEndCmdFlag
 * to stop scans from overlapping, switches LoadVisable and ShowVisable between a loading state and
 * a result state, and asks the view to scroll through the ViewRecvMsg callback. The other commands
 * zip the logs off the UI thread, open the log folder, and switch the device manager and app log
 * level between 6 and 7. CreateImage chains TextToBitmap and ConvertBitmapToBitmapSource to build
 * the clipboard image.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.DeviceManagerInterface;
using EvlaZo.Helper;
using EvlaZo.Util;
using EvlaZo.ViewModel;
using Clipboard = System.Windows.Clipboard;
using Point = System.Windows.Point;

namespace EvlaZo.View.PopupView
{
    public class ConnectionDiagnosticsViewModel : ViewModelBase
    {
        private string _showResult;
        /// <summary>
        /// Text shown in the result area. StartScan fills it with scan output or an error line, and
        /// the copy command renders it as an image.
        /// </summary>
        public string ShowResult
        {
            get => _showResult;
            set
            {
                _showResult = value ;
                OnPropertyChanged();
            }
        }
        //是否开启Debug模式
        public bool IsOpenDebugMode
        {
            // Reads and writes the shared settings object directly, with no local field. The
            // setter does not save to file; ExecuteDebugModeCommand does that through
            // SaveInGlobalFile.
            get => GlobalConfigHelper.Instance.SettingsModel.IsOpenDebugMode;
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.IsOpenDebugMode = value;
                OnPropertyChanged();
            }
        }

        //压缩按钮是否可用
        private bool _zipBtnEnable = true;
        /// <summary>
        /// Set to false while a log zip runs so a second zip cannot be started. It is set back to
        /// true on both success and failure.
        /// </summary>
        public bool ZipBtnEnable
        {
            get => _zipBtnEnable;
            set
            {
                _zipBtnEnable = value;
                OnPropertyChanged();   
            }
        }
        //加载是否显示
        private Visibility _loadVisable = Visibility.Visible;
        /// <summary>
        /// Starts Visible while ShowVisable starts Collapsed, so the loading state shows before the
        /// first scan; StartScan swaps the two.
        /// </summary>
        public Visibility LoadVisable
        {
            get => _loadVisable;
            set
            {
                _loadVisable = value;
                OnPropertyChanged();   
            }
        }
        //显示是否显示
        private Visibility _showVisable = Visibility.Collapsed;
        public Visibility ShowVisable
        {
            get => _showVisable;
            set
            {
                _showVisable = value;
                OnPropertyChanged();   
            }
        }
        
        /// <summary>
        /// 复制到剪贴板按钮
        /// </summary>
        public RelayCommand BtnClick_Copy => new RelayCommand(ExecuteCopyCommand);

        /// <summary>
        /// 扫描当前连接设备按钮
        /// </summary>
        public RelayCommand BtnClick_Scan => new RelayCommand(ExecuteScanCommand);
        
        /// <summary>
        /// Debug模式
        /// </summary>
        public RelayCommand BtnClick_DebugMode => new RelayCommand(ExecuteDebugModeCommand);
        
        /// <summary>
        /// 打开日志文件Log文件夹
        /// </summary>
        public RelayCommand BtnClick_OpenLog => new RelayCommand(ExecuteOpenLogCommand);
        
        /// <summary>
        /// 压缩日志Zip
        /// </summary>
        public RelayCommand BtnClick_ZipLog => new RelayCommand(ExecuteZipLogCommand);
        
        /// <summary>
        /// Callback through which this model sends messages to the view. The only message sent here
        /// is the string "ScrollToEnd", after a scan result is shown.
        /// </summary>
        public delegate void ViewRecvMsgDelegate(object obj);
        public ViewRecvMsgDelegate ViewRecvMsg { get; set; }
        
        /// <summary>
        /// 压缩日志
        /// </summary>
        /// <param name="obj"></param>
        private async void ExecuteZipLogCommand(object obj)
        {
            try
            {
                ZipBtnEnable = false;
                // The zip runs on a pool thread so the UI stays responsive. Because it is awaited
                // inside try, its exceptions reach the catch, which re-enables the button and logs
                // the error.
                await Task.Run(() =>
                {
                    ZipUtil.generateLogZip(false);
                });
                ZipBtnEnable = true;
            }
            catch (Exception err)
            {
                ZipBtnEnable = true;
                Log.SystemErr("", GetType().Name, "", "Zip log err..." + err.Message);
            }
        }
        
        /// <summary>
        /// 打开Log文件夹
        /// </summary>
        /// <param name="obj"></param>
        private async void ExecuteOpenLogCommand(object obj)
        {
            try
            {
                await Task.Run(() =>
                {
                    // The folder is created first so Process.Start is given a path that exists
                    // even before any log has been written.
                    FileOperate.FolderCreate(Constants.TG_LOG_PATH);
                    Process.Start(Constants.TG_LOG_PATH);
                });
            }
            catch (Exception err)
            {
                Log.SystemErr("", GetType().Name, "", "Open log path err..." + err.Message);
            }
        }
        
        /// <summary>
        /// 开启DebugMode
        /// </summary>
        /// <param name="obj"></param>
        private async void ExecuteDebugModeCommand(object obj)
        {
            try
            {
                // The level is 7 when debug mode is on and 6 otherwise. It is applied to both the
                // device manager and the app log, and then the flag is saved to the global config.
                int level = 6;
                if (IsOpenDebugMode)
                {
                    level = 7;
                }
                await Task.Run(() =>
                {
                    DeviceManagerAPI.DeviceManagerSetLogLevel(level);
                    Log.SetLevel(level);
                    SaveInGlobalFile("IsOpenDebugMode",IsOpenDebugMode);
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 点击复制到剪贴板
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteCopyCommand(object obj)
        {
            try
            {
                // Null or empty result text copies nothing.
                if (!string.IsNullOrEmpty(ShowResult))
                    CreateImage(ShowResult);
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 扫描当前连接的设备
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteScanCommand(object obj)
        {
            StartScan();
        }

        private string _usbScanInfo = string.Empty;
        /// <summary>
        /// True while no scan is running. StartScan clears it at the start and sets it back on both
        /// the success and the error paths, so a click during a scan does nothing.
        /// </summary>
        private bool _isEndCmdFlag = true;
        public async void StartScan()
        {
            if (_isEndCmdFlag)
            {
                _isEndCmdFlag = false;
                LoadVisable = Visibility.Visible;
                ShowVisable = Visibility.Collapsed;
                try
                {
                    string scan = System.Windows.Forms.Application.StartupPath + "\\usbscan.exe" + "\\";
                    // The scan runs through cmd only when File.Exists returns false for that path;
                    // otherwise _usbScanInfo keeps its earlier value.
                    if (!File.Exists(scan))
                    {
                        // With the default adb this sends "usbscan.exe
                        // adb\adb-1-0-41-platform-29-0-6.exe". cmd is then given up to 2000 ms to
                        // exit after its output ends.
                        _usbScanInfo = await RunCMDCommand($"usbscan.exe adb{ Path.DirectorySeparatorChar}{GetADBPath()}",2000);
                    }
                    // Empty output is replaced by the reconnect message rather than shown as a
                    // blank result.
                    if (string.IsNullOrEmpty(_usbScanInfo))
                    {
                        ShowResult = "usb scan error...can not scan please reconnect mobile...";
                    }
                    else
                    { 
                        ShowResult = _usbScanInfo;
                        ViewRecvMsg?.Invoke("ScrollToEnd");
                    }
                    LoadVisable = Visibility.Collapsed;
                    ShowVisable = Visibility.Visible;
                    _isEndCmdFlag = true;
                }
                catch (Exception err)
                {
                    LoadVisable = Visibility.Collapsed;
                    ShowVisable = Visibility.Visible;
                    ShowResult = "usb scan error...can not scan please reconnect mobile...";
                    _isEndCmdFlag = true;
                    Log.SystemErr("", GetType().Name, "", "Usb scan err..." + err.Message);
                }
                finally
                {
                    // Runs after either path and kills every running process named usbscan,
                    // whether or not this scan started it.
                    var processes = Process.GetProcessesByName("usbscan");
                    if (processes is { Length: > 0 })
                    {
                        foreach (var process in processes)
                        {
                            process.Kill();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Full path to cmd.exe in the system folder, used by RunCMDCommand.
        /// </summary>
        string CMDPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\cmd.exe";
        /// <summary>
        /// 获取adb适配更改
        /// </summary>
        /// <returns></returns>
        public string GetADBPath()
        {
            // Maps the saved adb mode to one of three executable names by substring. The 0-32 and
            // 0-40 names are checked first, and any other value, including an empty one, falls
            // back to the 0-41 name.
            string sel = GlobalConfigHelper.Instance.SettingsModel.SelectAdbMode;
            if (sel.Contains("adb-1-0-32-platform-23-0-1.exe"))
            {
                sel = "adb-1-0-32-platform-23-0-1.exe";
            }
            else if(sel.Contains("adb-1-0-40-platform-28-0-2.exe"))
            {
                sel = "adb-1-0-40-platform-28-0-2.exe";
            }
            else
            {
                sel = "adb-1-0-41-platform-29-0-6.exe";
            }
            
            return sel;
        }
        
        private async Task<string> RunCMDCommand(string command,int timeOut)
        {
            // The command is written to cmd's standard input, which is then closed, so cmd exits
            // after that one line. The result is all of cmd's standard output, not only the
            // tool's.
            using (Process pc = new Process())
            {
                //执行cmd命令的文件
                pc.StartInfo.FileName = this.CMDPath;
                //设定程序不显示窗口
                pc.StartInfo.CreateNoWindow = true;
                //把整个命令流的输入，输出和错误流进行重定向 (如果 UseShellExcute 为true，此项必须设为false)
                pc.StartInfo.RedirectStandardError = true;
                pc.StartInfo.RedirectStandardInput = true;
                pc.StartInfo.RedirectStandardOutput = true;
                pc.StartInfo.UseShellExecute = false;
                pc.Start();//启动cmd进程
                // Standard error is read asynchronously so its pipe cannot fill and stall the
                // process; its lines are not part of the returned text.
                pc.BeginErrorReadLine();
                pc.StandardInput.AutoFlush = true;
                pc.StandardInput.WriteLine(command);
                pc.StandardInput.Close();
                // ReadToEndAsync finishes only when cmd closes its output, so the WaitForExit
                // timeout applies after that point, not to the whole run.
                string ret = await pc.StandardOutput.ReadToEndAsync();
                pc.WaitForExit(timeOut);
                return ret;
            }
        }

        public BitmapSource ConvertBitmapToBitmapSource(Bitmap bitmap)
        {
            // 将 Bitmap 转换为 BitmapSource
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height)
                ,  System.Drawing.Imaging.ImageLockMode.ReadOnly
                ,  System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            BitmapSource imageSource = BitmapSource.Create(
                bitmapData.Width,
                bitmapData.Height,
                bitmap.HorizontalResolution,
                bitmap.VerticalResolution,
                PixelFormats.Bgra32,
                null,
                bitmapData.Scan0,
                bitmapData.Stride * bitmapData.Height,
                bitmapData.Stride);

            // Unlocking comes after Create, which reads from Scan0 while the lock still holds.
            bitmap.UnlockBits(bitmapData);
            return imageSource;
        }
        
        /// <summary>
        /// Renders the text bold at 15 points, white on black. Rectangle.Empty makes TextToBitmap
        /// size the image to fit the text, and the bitmap is disposed once it has been copied to
        /// the clipboard.
        /// </summary>
        public void CreateImage(string txt)
        {
            // 创建字体对象  
            Font font = new Font("微软雅黑", 15, System.Drawing.FontStyle.Bold);
           
            using (var bitmap = TextToBitmap(txt, font, Rectangle.Empty, System.Drawing.Brushes.White, System.Drawing.Color.Black))
            {
                Clipboard.SetImage(ConvertBitmapToBitmapSource(bitmap));
            }
        }
        
        private Bitmap TextToBitmap(string text,Font font, Rectangle rect, System.Drawing.Brush fontcolor, System.Drawing.Color backColor)
        {
            Graphics g;
            Bitmap b;

            StringFormat format = new StringFormat(StringFormatFlags.NoClip);
            // The text is measured on a 1×1 scratch bitmap, and one pixel is added before
            // truncation. A measurement of 120.4 × 27.8 gives w = 121 and h = 28. A non-empty rect
            // sets the size directly. The returned bitmap belongs to the caller.
            if (rect == Rectangle.Empty)
            {
                b = new Bitmap(1, 1);
                g = System.Drawing.Graphics.FromImage(b);
                SizeF strMSize = g.MeasureString(text, font, PointF.Empty, format);

                int w = (int)(strMSize.Width + 1);
                int h = (int)(strMSize.Height + 1);

                rect = new Rectangle(0, 0, w, h);

                b.Dispose();
                b = new Bitmap(w, h);
            }
            else
            {
                b = new Bitmap(rect.Width, rect.Height);
            }

            g = System.Drawing.Graphics.FromImage(b);

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // The background is filled first so the text is drawn over it. NoClip lets glyphs
            // extend past rect instead of being cut off.
            g.FillRectangle(new SolidBrush(backColor), rect);
            g.DrawString(text, font, fontcolor, rect, format);

            return b;
        }
        
        /// <summary>
        /// Writes one named setting through the global config helper; here it persists
        /// IsOpenDebugMode.
        /// </summary>
        private void SaveInGlobalFile(string parName, object parVal)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }
    }
}
