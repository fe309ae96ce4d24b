/*
 * Loads template images from the current package's smart-key script and runs a background thread
 * that keeps capturing the screen and searching it for those templates.
 * ControlImageSeekInitClearStop hands stop, pause/resume and restart requests to a task.
 * InitWildernessBrawlImageSeek builds the two element lists and the pause event, LoadImageToMat
 * fills the first list from find-image lines, and InitImageSeekThread starts ImageSeekFunc. The
 * worker first matches script templates and crops a region of the live frame around each hit into
 * the second list, then switches to matching those crops. The control task and the worker share
 * the flags, the event and both lists, and hits are scaled to device coordinates by
 * switchToMobileLoc.
 */
using OpenCvSharp;
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Macro;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Smartkeys
{
    public class WildernessBrawlCenterPosImageSeek
    {
        /// <summary>
        /// The three values ControlImageSeekInitClearStop accepts as its flag; any other string
        /// matches no case and does nothing.
        /// </summary>
        public const string WildernessBrawl_CLEARANDSTOP = "CLEARANDSTOP";
        public const string WildernessBrawl_PAUSE = "PAUSE";
        public const string WildernessBrawl_CLEARANDINIT = "CLEARANDINIT";

        /// <summary>
        /// Supplies the package name, screen capture, matching tools and device resolution;
        /// InitWildernessBrawlImageSeek dereferences it without a null check.
        /// </summary>
        GameControlMode _controlMode = null;
        /// <summary>
        /// When true, the worker blocks on _pauseLock at the top of its next loop pass; a resume
        /// request or a teardown sets it back to false.
        /// </summary>
        bool _pauseFlag = false;
        /// <summary>
        /// Created non-signaled by init; each Set releases one WaitOne and then resets itself, so a
        /// stop request calls Set to get a paused worker past its wait.
        /// </summary>
        AutoResetEvent _pauseLock = null;
        /// <summary>
        /// Raised by a stop request and cleared by the worker as it returns; the control task's
        /// wait loop watches for that clear.
        /// </summary>
        bool _stopFlag = false;
        /// <summary>
        /// Templates parsed from the script; the worker only reads it, matching it in the first
        /// phase and as the fallback in the second.
        /// </summary>
        Concurrent.ConcurrentList<SmartMatcheElement> _dstMatList = null;  //找图匹配元素集合
        Thread _imageSeekThread = null;
        /// <summary>
        /// Crops cut from live frames around first-phase hits; the worker never removes entries, so
        /// once one is added the second phase runs until teardown.
        /// </summary>
        Concurrent.ConcurrentList<SmartMatcheElement> _dstMatListTemp = null;  //找图匹配元素集合
        /// <summary>
        /// Reused by every match call and rewritten before each one: it starts 150 px in and
        /// reaches the right and bottom edges, e.g. on a 1280x720 frame x spans 150..1280 and y
        /// 150..720.
        /// </summary>
        private Rect _recognitionRect = new Rect();

        public WildernessBrawlCenterPosImageSeek(GameControlMode controlMode)
        {
            _controlMode = controlMode;
        }

        /// <summary>
        /// 清除并停止或者清除并初始化或暂停链接线程
        /// </summary>
        /// <param name="flag"></param>
        public void ControlImageSeekInitClearStop(string flag, bool pauseFlag = false)
        {
            // The work runs on a new task so the caller does not block while it waits for the
            // worker to exit; the task is not returned, so a rethrown error stays on that task.
            Task task = new Task(delegate ()
            {
                try
                {
                    switch (flag)
                    {
                        case WildernessBrawl_CLEARANDSTOP:
                            //清除并停止
                            if (_imageSeekThread != null)
                            {
                                if (_imageSeekThread.IsAlive)
                                {
                                    // Raise the stop flag, Set the event so a paused worker wakes
                                    // and sees it, then poll every 10 ms until the worker clears
                                    // the flag or its thread ends.
                                    _stopFlag = true;
                                    _pauseLock.Set();
                                    while (_stopFlag && _imageSeekThread.IsAlive)
                                    {
                                        Thread.Sleep(10);
                                    }
                                }
                                // Once the worker is gone, the thread, both lists and the event
                                // are dropped and both flags are reset, so a later init starts
                                // from an empty state.
                                _imageSeekThread.Abort();
                                _imageSeekThread = null;
                                if (_dstMatList != null)
                                {
                                    _dstMatList.Clear();
                                    _dstMatList = null;
                                }
                                if (_dstMatListTemp != null)
                                {
                                    _dstMatListTemp.Clear();
                                    _dstMatListTemp = null;
                                }
                                _pauseLock.Close();
                                _pauseLock = null;
                                _pauseFlag = false;
                                _stopFlag = false;
                                // Logged only when a thread existed; with no thread this case does
                                // nothing.
                                Log.SystemInfo("", this.GetType().Name, "", "Stop smart wilderness braw key init...");
                            }
                            break;
                        // Acts only on a live thread. A pause takes effect at the worker's next
                        // loop check, and a resume clears the flag and Sets the event to release a
                        // waiting worker.
                        case WildernessBrawl_PAUSE:
                            if (_imageSeekThread != null)
                            {
                                if (_imageSeekThread.IsAlive)
                                {
                                    if (pauseFlag)
                                    {
                                        _pauseFlag = true;
                                    }
                                    else
                                    {
                                        _pauseFlag = false;
                                        // If the worker is not waiting at this moment, the event
                                        // stays signaled, so the next pause's WaitOne returns once
                                        // without blocking.
                                        _pauseLock.Set();
                                    }
                                }
                            }
                            break;
                        // Same teardown as CLEARANDSTOP followed by a fresh init; with no thread
                        // held it only runs init.
                        case WildernessBrawl_CLEARANDINIT:
                            //清除并且初始化Key
                            if (_imageSeekThread != null)
                            {
                                if (_imageSeekThread.IsAlive)
                                {
                                    _stopFlag = true;
                                    _pauseLock.Set();
                                    while (_stopFlag && _imageSeekThread.IsAlive)
                                    {
                                        Thread.Sleep(10);
                                    }
                                }
                                _imageSeekThread.Abort();
                                _imageSeekThread = null;
                                if (_dstMatList != null)
                                {
                                    _dstMatList.Clear();
                                    _dstMatList = null;
                                }
                                if (_dstMatListTemp != null)
                                {
                                    _dstMatListTemp.Clear();
                                    _dstMatListTemp = null;
                                }
                                _pauseLock.Close();
                                _pauseLock = null;
                                _pauseFlag = false;
                                _stopFlag = false;
                                InitWildernessBrawlImageSeek();
                            }
                            else
                            {
                                InitWildernessBrawlImageSeek();
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            });
            task.Start();
        }

        public void InitWildernessBrawlImageSeek()
        {
            // Returns at once unless the package name is non-empty and contains one of two fixed
            // package identifiers.
            if(_controlMode.getPackName() == null || string.IsNullOrEmpty(_controlMode.getPackName()) || (!_controlMode.getPackName().Contains("com.youzu.bs") && !_controlMode.getPackName().Contains("com.supercell.brawlstars"))) return;

            // Also requires the smart function to be on and the user check to pass; otherwise
            // nothing is created and no thread starts.
            if (_controlMode.IsOpenSmartFunc() && TGWebUserHandler.Instance.isVipOne())
            {
                _dstMatList = new Concurrent.ConcurrentList<SmartMatcheElement>();
                _dstMatListTemp = new Concurrent.ConcurrentList<SmartMatcheElement>();
                // The lists must exist before InitImagePic because LoadImageToMat adds to
                // _dstMatList; the flags are cleared before the worker first reads them.
                _pauseLock = new AutoResetEvent(false);  //默认线程暂停
                _pauseFlag = false;  
                _stopFlag = false;
                InitImagePic();
                //开启连接线程服务
                InitImageSeekThread();
                Log.SystemInfo("", this.GetType().Name, "", "Start smart wilderness braw key init...");
            }
        }

        public void InitImageSeekThread()
        {
            // Does nothing while a thread is already held, so only one worker runs per instance.
            if (_imageSeekThread == null)
            {
                _imageSeekThread = new Thread(new ThreadStart(ImageSeekFunc));
                // A background thread does not keep the process alive at exit.
                _imageSeekThread.IsBackground = true;
                _imageSeekThread.Start();
            }
        }

        private void InitImagePic()
        {
            try
            {
                if (_controlMode != null)
                {
                    string script = string.Empty;
                    // Path of the smart-key file for the current package; a missing path or empty
                    // content logs a warning and leaves _dstMatList empty.
                    string file = _controlMode.GetCurApkSmartKeyLocalFilePath(SmartMatchConstant.keyFileNmae);
                    if (string.IsNullOrEmpty(file))
                    {
                        Log.SystemWarning("", this.GetType().Name, "", "init image pic file not find...");
                        return;
                    }
                    script = EvlaZo.Common.FileOperate.ReadFile(file);
                    if (string.IsNullOrEmpty(script))
                    {
                        Log.UserWarning("", this.GetType().Name, "", "Wilderness Brawl Init Image Pic Warning => Script Is Empty <=");
                        return;
                    }
                    // The whole script text goes into the user log.
                    Log.UserInfo("", this.GetType().Name, "", "Wilderness Brawl Init Image Pic => Script:{ " + script + " } <=");

                    LoadImageToMat(script, file);
                }
            }
            catch (Exception ex)
            {
                // Any load error is logged and swallowed, so init still goes on to start the
                // worker.
                Log.SystemErr("", this.GetType().Name, "", "Wilderness Brawl Init Image Pic Err =>[" + ex.Message + "]<=");
            }
           
        }


        /// <summary>
        /// 加载图片信息到Mat
        /// </summary>
        /// <param name="script"></param>
        /// <param name="file"></param>
        private void LoadImageToMat(string script, string file)
        {
            // Turns literal backslash-n pairs into real newlines, then splits on the macro
            // line-break pattern into one command per entry.
            script = script.Replace("\\n", "\n");
            string[] subMacroCmds = Regex.Split(script, MacroConstant.MACRO_COMMAND_LINE_BREAK, RegexOptions.IgnoreCase);
            foreach (String subMacroCmd in subMacroCmds)
            {
                if (subMacroCmd.IsNullOrEmpty())
                {
                    continue;
                }
                // Returns null for lines that are not commands; group 1 holds the command name and
                // group 2 its argument text.
                Match cmdM = MacroConstant.checkValidCmd(subMacroCmd);
                if (null != cmdM)
                {
                    string cmdName = cmdM.Groups[1].Value.Trim();
                    // Only find-image commands, under either name and ignoring case, produce
                    // templates; other commands are skipped.
                    if (cmdName.EqualsIgnoreCase("找图") || cmdName.EqualsIgnoreCase("FindImage"))
                    {
                        string cmdContext = cmdM.Groups[2].Value.Trim();
                        cmdContext = cmdContext?.Trim();
                        string[] args = cmdContext == null ? new string[0] : Regex.Split(cmdContext, MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE, RegexOptions.IgnoreCase);
                        // At least 17 space-separated arguments are needed and extras are ignored;
                        // shorter lines log their count and are skipped.
                        if (args.Length >= 17)
                        {
                            try
                            {
                                // Positions map in order to 0 picName, 1 sim, 2-3 offsetX/Y, 4-7
                                // screenshot rectangle, 8-13 tarLow/tarUp HSV bounds, 14 tarSim,
                                // 15-16 tarOffsetX/Y. An empty argument keeps the default, e.g. an
                                // empty args[1] leaves sim at 0.75.
                                string picName = string.Empty;
                                float sim = 0.75f;
                                int offsetX = 0;
                                int offsetY = 0;
                                int screenshoffsetX = 0;
                                int screenshotOffsetY = 0;
                                int screenshotOffsetWidth = 0;
                                int screenshotOffsetHeight = 255;
                                int tarLowH = 255;
                                int tarLowS = 255;
                                int tarLowV = 255;
                                int tarUpH = 0;
                                int tarUpS = 0;
                                int tarUpV = 0;
                                int tarOffsetX = 0;
                                int tarOffsetY = 0;
                                float tarSim = 0.75f;
                                if (!string.IsNullOrEmpty(args[0])) { picName = args[0]; }
                                if (!string.IsNullOrEmpty(args[1])) { sim = args[1].ObjectToFloat(); }
                                if (!string.IsNullOrEmpty(args[2])) { offsetX = args[2].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[3])) { offsetY = args[3].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[4])) { screenshoffsetX = args[4].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[5])) { screenshotOffsetY = args[5].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[6])) { screenshotOffsetWidth = args[6].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[7])) { screenshotOffsetHeight = args[7].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[8])) { tarLowH = args[8].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[9])) { tarLowS = args[9].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[10])) { tarLowV = args[10].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[11])) { tarUpH = args[11].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[12])) { tarUpS = args[12].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[13])) { tarUpV = args[13].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[14])) { tarSim = args[14].ObjectToFloat(); }
                                if (!string.IsNullOrEmpty(args[15])) { tarOffsetX = args[15].ParseInt(0); }
                                if (!string.IsNullOrEmpty(args[16])) { tarOffsetY = args[16].ParseInt(0); }
                                //从宏控制模式下的宏命令处理器类 初始化
                                Mat matEle = _controlMode.getControlMacro().InitMacroControlForImageSeek(picName);
                                // A picture the macro handler cannot load skips this line only.
                                if (matEle == null)
                                {
                                    Log.SystemWarning("", this.GetType().Name, "", "Wilderness Brawl Load Image To Mat Load To Mat Fail Warning =>[" + picName + "]<= ");
                                    continue;
                                }
                                SmartMatcheElement en = new SmartMatcheElement(matEle, sim, offsetX, offsetY, screenshoffsetX, screenshotOffsetY, screenshotOffsetWidth, screenshotOffsetHeight, tarLowH, tarLowS, tarLowV, tarUpH, tarUpS, tarUpV, tarSim, tarOffsetX, tarOffsetY);
                                // Duplicates are kept out by whatever equality SmartMatcheElement
                                // defines.
                                if (!_dstMatList.Contains(en)) _dstMatList.Add(en);
                            }
                            catch (Exception ex)
                            {
                                // A parse or load error skips just this command; later lines still
                                // load.
                                Log.SystemErr("", this.GetType().Name, "", "Wilderness Brawl Load Image To Mat Err =>[" + ex.Message + "]<=");
                                continue;
                            }
                        }
                        else
                        {
                            Log.SystemWarning("", this.GetType().Name, "", "Wilderness Brawl Load Image To Mat Handle Image Seek Macro Length Warning =>[Len = " + args.Length + "]<= ");
                        }
                    }
                }

            }
        }

        public void ImageSeekFunc()
        {
            // Holds the latest match result; each match call overwrites it.
            Point retPos = Point.Empty;
            try
            {
                while (true)
                {
                    //控制线程暂停
                    if (_pauseFlag)
                    {
                        // Blocks until a resume or stop request Sets the event.
                        _pauseLock.WaitOne();
                    }
                    // Checked after the pause wait, so a stop sent to a paused worker exits at
                    // once; clearing the flag is what the control task waits for.
                    if (_stopFlag)
                    {
                        _stopFlag = false;
                        return;
                    }
                    // An unknown device resolution ends the thread without touching the flags;
                    // running again takes a CLEARANDINIT.
                    if (_controlMode.MobileHeight <= 0 || _controlMode.MobileWidth <= 0)
                    {
                        Log.SystemWarning("", this.GetType().Name, "", "Wilderness Brawl Image Seek Thread Func Warning. Resolution is 0.");
                        return;
                    }
                    // Phase choice: if any crop exists, the crops are matched after a 50 ms sleep;
                    // otherwise the script templates are matched after a 500 ms sleep.
                    if (_dstMatListTemp != null && _dstMatList != null)
                    {
                        if (_dstMatListTemp.Count > 0)
                        {
                            Thread.Sleep(50);
                            foreach (SmartMatcheElement en in _dstMatListTemp)
                            {
                                // A fresh capture is taken for each element, and a null capture
                                // skips that element.
                                Mat srcMat = _controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                                if (srcMat == null)
                                {
                                }
                                else
                                {
                                    _recognitionRect.X = 150;
                                    _recognitionRect.Y = 150;
                                    _recognitionRect.Width = srcMat.Width - 150;
                                    _recognitionRect.Height = srcMat.Height - 150;
                                    // On a hit, the top-left point is moved to the crop's centre,
                                    // scaled to the device and then shifted by the element's
                                    // offset. For example, hit (400,300) with a 60x40 crop gives
                                    // (430,320), and 1920x1080 to 1280x720 gives (287,213).
                                    retPos = _controlMode.SmartKeyHandleTools.StartImageSeek(srcMat, en.ScrMat, _recognitionRect, true, 12, en.getSim(), SmartMatchConstant.SMART_MATCH_METHOD, false, en.LowerHSV, en.UpperHSV);
                                    if (Point.Empty != retPos)
                                    {
                                        retPos.Offset(en.ScrMat.Width / 2, en.ScrMat.Height / 2);
                                        retPos = switchToMobileLoc(retPos);
                                        retPos.Offset(en.OffsetX, en.OffsetY);
                                    }
                                    else
                                    {
                                        // If the crop is not found, every script template is
                                        // matched against a new capture; here the offset is added
                                        // before scaling and there is no centre shift.
                                        if (_dstMatList.Count > 0)
                                        {
                                            foreach (SmartMatcheElement en2 in _dstMatList)
                                            {
                                                Mat srcMat2 = _controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                                                if (srcMat2 == null)
                                                {
                                                }
                                                else
                                                {
                                                    _recognitionRect.X = 150;
                                                    _recognitionRect.Y = 150;
                                                    _recognitionRect.Width = srcMat.Width - 150;
                                                    _recognitionRect.Height = srcMat.Height - 150;
                                                    ///查找图片位置信息
                                                    string retImageName = string.Empty;
                                                    retPos = _controlMode.SmartKeyHandleTools.StartImageSeek(srcMat2, en2.ScrMat, _recognitionRect, true, 8, en2.getSim(), SmartMatchConstant.SMART_MATCH_METHOD, false, ref retImageName, "");
                                                    ///查找到图片后相关操作
                                                    if (Point.Empty != retPos)
                                                    {
                                                        ///计算图标点击位置
                                                        retPos.Offset(en2.OffsetX, en2.OffsetY);
                                                        retPos = switchToMobileLoc(retPos);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // First phase: runs only while no crop has been collected yet.
                            if (_dstMatList.Count > 0)
                            {
                                Thread.Sleep(500);
                                foreach (SmartMatcheElement en in _dstMatList)
                                {
                                    Mat srcMat = _controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                                    if (srcMat == null)
                                    {
                                    }
                                    else
                                    {
                                        _recognitionRect.X = 150;
                                        _recognitionRect.Y = 150;
                                        _recognitionRect.Width = srcMat.Width - 150;
                                        _recognitionRect.Height = srcMat.Height - 150;
                                        ///查找图片位置信息
                                        string retImageName = string.Empty;
                                        retPos = _controlMode.SmartKeyHandleTools.StartImageSeek(srcMat, en.ScrMat, _recognitionRect, true, 8, en.getSim(), SmartMatchConstant.SMART_MATCH_METHOD, false, ref retImageName, "");
                                        ///查找到图片后相关操作
                                        if (Point.Empty != retPos)
                                        {
                                            {
                                                // The crop starts at the hit plus the screenshot
                                                // offsets and is skipped if its origin or far edge
                                                // leaves the frame. For example, hit (500,200),
                                                // offset (-20,-10) and size 80x60 give rect
                                                // (480,190,80,60) on a 1280x720 frame.
                                                int screenshotX = retPos.X + en.ScreenshotOffsetX;
                                                int screenshotY = retPos.Y + en.ScreenshotOffsetY;
                                                if (screenshotX < 0 || screenshotY < 0 || screenshotX > srcMat.Width || screenshotY > srcMat.Height) continue;
                                                if (screenshotX + en.ScreenshotWidth > srcMat.Width || screenshotY + en.ScreenshotHeight > srcMat.Height) continue;
                                                Rect rect = new Rect(screenshotX, screenshotY, en.ScreenshotWidth, en.ScreenshotHeight);
                                                // Clone gives the crop its own pixels, apart from
                                                // the capture that SubMat views.
                                                Mat TarScrMat = srcMat.SubMat(rect).Clone();
                                                // The crop element takes the target similarity, the
                                                // target offsets and the same HSV bounds as its
                                                // source template.
                                                SmartMatcheElement tar_en = new SmartMatcheElement(TarScrMat, en.TarSim, en.TarOffsetX, en.TarOffsetY, en.LowerHSV, en.UpperHSV);
                                                // After the first crop is added, the next loop pass
                                                // runs the second phase.
                                                if (!_dstMatListTemp.Contains(tar_en)) _dstMatListTemp.Add(tar_en);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the thread after logging and leaves the flags as they are; a
                // later stop request then waits only until IsAlive is false.
                Log.SystemErr("", this.GetType().Name, "", "Wilderness Brawl Image Seek Thread Func Err. " + ex.Message);
            }
        }

        /// <summary>
        /// Scales a capture pixel to device resolution separately on each axis with decimal math,
        /// rounding to the nearest integer with midpoint values going to even.
        /// </summary>
        private Point switchToMobileLoc(Point srcPos)
        {
            var targetHeight = _controlMode.MobileHeight;
            var targetWidth = _controlMode.MobileWidth;

            var physicalHeight = _controlMode.ScreenInfoHandleTools.ScreenH;
            var physicalWidth = _controlMode.ScreenInfoHandleTools.ScreenW;
            ///点击坐标
            var posX = srcPos.X;
            var posY = srcPos.Y;
            // For example, x 430 with device width 1280 and capture width 1920 gives 430*1280/1920
            // = 286.67, which rounds to 287; a capture size of zero throws on division.
            posX = Convert.ToInt32(Math.Round(Convert.ToDecimal(targetWidth) * Convert.ToDecimal(srcPos.X) / Convert.ToDecimal(physicalWidth)));
            posY = Convert.ToInt32(Math.Round(Convert.ToDecimal(targetHeight) * Convert.ToDecimal(srcPos.Y) / Convert.ToDecimal(physicalHeight)));
            return new Point(posX, posY);
        }

    }
}
