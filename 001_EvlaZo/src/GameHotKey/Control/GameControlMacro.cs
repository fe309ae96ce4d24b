/*
 * Turns the macro text in MarcoStr into runnable handlers and serves them while the game runs.
 * Each ';'-separated entry's command becomes one of two things: a Jint script engine in
 * JSEngineDict, or a GameControlMacroHandleThread holding press and release command lists in the
 * macro key list. Entries that mention smart keys are also queued for image-seek matchers. Init
 * rebuilds all of this on a background thread under _lock after InitClear. sendMacroPressKey and
 * sendMacroReleaseKey then look a key up in those tables in a fixed order. The class also loads
 * reference images as OpenCV Mats shared with the parsed commands, runs image, colour and OCR
 * searches on screen frames, and drives background tasks that move the aim while a pressure-gun
 * mode is held, gated by reset events. A timer fires every two to four minutes and, if a macro key
 * was used since the last tick, sends a touch-type message.
 */
using Jint;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenCvSharp;
using OpenCvSharp.WpfExtensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Macro.CommandElement;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.Helper;
using EvlaZo.Helper.Encrypt;
using Point = System.Drawing.Point;
using Size = OpenCvSharp.Size;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// Dispose clears the macro handlers and smart-key tools and disposes GameGunPressController.
    /// The pressure-gun tasks started in the constructor are stopped separately, through
    /// ClearCustomPressureGun.
    /// </summary>
    public class GameControlMacro : IDisposable
    {
        /// <summary>
        /// Source of the screen frames, point and aim receivers, device size and stored-layout
        /// resolution that both parsing and searching read. Most members use it without a null
        /// check, so it must be set before Init or any search runs.
        /// </summary>
        private GameControlMode controlMode;
        /// <summary>
        /// Entry key (key name plus separator) to the line-macro handler built by ParseCmd.
        /// ClearAndCloseForMacroHandleThread stops every handler before clearing the table.
        /// </summary>
        private ConcurrentDictionary<string, GameControlMacroHandleThread> macroKeyList;

        /// <summary>
        /// One script engine per entry key. ParseCmd adds engines, GetJSEngineDictByKeyCode reads
        /// them under _lockForJSEngine, and ClearJSEngineDict cancels them before clearing.
        /// </summary>
        public ConcurrentDictionary<string, GameControlJSEngine> JSEngineDict { get; private set; }
        /// <summary>
        /// Object-keyed store shared by all script engines through the Get and Set methods below.
        /// It is emptied together with the engines, so values scripts put here do not survive a
        /// re-parse.
        /// </summary>
        public ConcurrentDictionary<object, object> JSEngineGlobalDict { get; private set; }
        /// <summary>
        /// Module specifier to decrypted script source. InitModuleCache fills it from the script
        /// folder and ReadJsModuleToEngine copies it into each new engine.
        /// </summary>
        public ConcurrentDictionary<string, string> JSEngineModuleCache { get; private set; }

        /// <summary>
        /// Lowercased image name to its resized reference Mat, filled while image commands are
        /// parsed. InitClear disposes every Mat before clearing, so commands from an earlier parse
        /// must be gone by then.
        /// </summary>
        private ConcurrentDictionary<string, Mat> imgNameMatDictionary = null;

        /// <summary>
        /// Entry key to the smart-key image matcher built by startMacroSmartImageSeek. It is
        /// created lazily by getSmartKeyList.
        /// </summary>
        private ConcurrentDictionary<string, MacroSmartImageSeek> smartKeyList;

        private string pluginFailedTipApp = "";

        /// <summary>
        /// Its interval is a random 120000–240000 ms, drawn again after each message DoTypeFix
        /// sends.
        /// </summary>
        private System.Timers.Timer _timer;


        /// <summary>
        /// Set to true while parsing as soon as any entry contains a HostLeftMouse command;
        /// InitClear sets it back to false.
        /// </summary>
        public bool HostMouseLeftControl { get; set; } = false;
        private Point _macroTwoPointLatest = Point.Empty;
        private ConcurrentBag<XYPoint> _macroDeepCopyCBList = null;
        private XYPoint _macroDeepCopyXYPoint = null;

        /// <summary>
        /// StartMacroTwoPointSlide checks this before each point. Setting it true stops a running
        /// slide at the next point, and the final release is still sent unless the slide was
        /// started with releaseByKey.
        /// </summary>
        public bool StopSendPointSlide
        {
            get { return _stopSendPointSlide; }
            set { this._stopSendPointSlide = value; }
        }

        private bool _stopSendPointSlide = false;

        /// <summary>
        /// Serialises Init's rebuild against MacroClearAndClose. InitClear calls MacroClearAndClose
        /// while Init already holds this lock. That works because a C# lock can be re-entered by
        /// the thread that holds it.
        /// </summary>
        private object _lock = new object();


        /// <summary>
        /// Smart-key settings read from the current app's smart-key file by
        /// InitJsonForMacroSmartKeys. The short FindImage form looks image settings up in it by
        /// name; while it is null, that form yields no command.
        /// </summary>
        private JObject _macroSmartKeysJson = null;

        /// <summary>
        /// Running count over the whole parse, raised by every PressDown and every Key command.
        /// Each PressDown takes the current value as its touch id, which addCmdToList copies into
        /// the matching ReleaseUp. Init logs once it reaches 5.
        /// </summary>
        private int _pressDownFlag = 0;

        /// <summary>
        /// Each FindImage command takes the current value as its HandNum and raises it.
        /// ImageSeekPointHandle appends that number to the handle name, so press-downs from
        /// different commands use different touch keys, e.g. "pressdown0" and "pressdown1".
        /// </summary>
        private int _imageSeekHandNum = 0;
        private ConcurrentBag<string> _pressedMacroKeys = null;
        public ConcurrentBag<string> PressedMacroKeys
        {
            get
            {
                return _pressedMacroKeys;
            }
        }

        public string getisNeedReleaseNearby
        {
            get { return pluginFailedTipApp; }
        }

        public ConcurrentDictionary<string, Mat> ImgNameMatDictionary
        {
            get { return imgNameMatDictionary; }
        }

        /// <summary>
        /// Backing field of the lazily created GlobalVariableManager. It holds GlobalVar names with
        /// their bool start values and is cleared by InitClear. Only globals declared earlier in
        /// the same parse are known to later entries.
        /// </summary>
        public ConcurrentDictionary<string, object> _globalVariableManager = null;

        public ConcurrentDictionary<string, object> GlobalVariableManager
        {
            get
            {
                if (_globalVariableManager == null)
                {
                    _globalVariableManager = new ConcurrentDictionary<string, object>();
                }
                return _globalVariableManager;
            }
        }

        #region MacroStr Properties
        private string _marcoStr = string.Empty;
        /// <summary>
        /// Raw macro text that Init splits into entries. Init returns right after clearing when
        /// this is empty, which leaves no macro keys at all.
        /// </summary>
        public string MarcoStr
        {
            get
            {
                return this._marcoStr;
            }
            set
            {
                // Null or empty values are stored as given. Otherwise every escape token for '='
                // is turned back into '=' before storing, so commands that split on '=' (Click,
                // If, Var and others) see real '=' signs.
                if (!StringHelper.IsNullOrEmpty(value))
                {
                    if (value.Contains(Constants.ESCAPE_CHARACTER_EQUAL_T))
                    {
                        value = value.Replace(Constants.ESCAPE_CHARACTER_EQUAL_T, "=");
                    }
                }
                this._marcoStr = value;
            }
        }

        #endregion


        /// <summary>
        /// Both gun-press objects are built with this instance in the constructor and cleared at
        /// the start of every InitClear. UserPauseCustomPressureGun forwards pause changes to both.
        /// </summary>
        public EvlaZo.Control.GameHotKey.Control.GameControlGunPress GunPressControl { get; set; } = null;
        public EvlaZo.GameHotKey.Controller.GameGunPressController GameGunPressController { get; set; } = null;
        /// <summary>
        /// Set to true while parsing when a smart key, image search or colour search command is
        /// met, and reset by InitClear, so it reflects only the current macro text.
        /// </summary>
        public bool IsConfigImageSeekOrColor = false;

        public GameControlMacro(GameControlMode controlMode)
        {
            // GunPressControl and GameGunPressController are created before InitCustomPressureGun
            // runs. InitCustomPressureGun reads saved aim values through
            // controlMode.getMainFrame(), so the main frame must already exist when this
            // constructor runs.
            this.controlMode = controlMode;
            this.macroKeyList = new ConcurrentDictionary<string, GameControlMacroHandleThread>();
            this.JSEngineDict = new ConcurrentDictionary<string, GameControlJSEngine>();
            this.JSEngineGlobalDict = new ConcurrentDictionary<object, object>();
            this.JSEngineModuleCache = new ConcurrentDictionary<string, string>();
            this._macroDeepCopyCBList = new ConcurrentBag<XYPoint>();
            this._macroDeepCopyXYPoint = new XYPoint(0, 0, 0, 0);
            imgNameMatDictionary = new ConcurrentDictionary<string, Mat>();
            this._pressedMacroKeys = new ConcurrentBag<string>();
            GunPressControl = new EvlaZo.Control.GameHotKey.Control.GameControlGunPress(this);
            GameGunPressController = new EvlaZo.GameHotKey.Controller.GameGunPressController(this);
            InitCustomPressureGun();

            // The first interval is also random, e.g. 185000 ms. DoTypeFix then draws a new value
            // each time it sends, so the message does not arrive on a fixed beat.
            _timer = new System.Timers.Timer(RandomTool.Instance.RandomInt(120000, 240000).Value);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so DoTypeFix runs
            // alongside the key handlers.
            _timer.Elapsed += new ElapsedEventHandler(DoTypeFix);
            _timer.AutoReset = true; // 设置为定时循环执行  
            _timer.Start();
        }

        /// <summary>
        /// Set by sendMacroPressKey whenever a handler starts and cleared when DoTypeFix sends its
        /// message. At most one message goes out per timer tick, and only after some macro key was
        /// used.
        /// </summary>
        public bool _isNeedFixed = false;

        #region mac for Module cache

        /// <summary>
        /// Resolves the script folder from the settings, falls back to the default folder when the
        /// path is unusable, and loads every script found into JSEngineModuleCache. Any exception
        /// is logged and leaves the cache as far as it got.
        /// </summary>
        public void InitModuleCache()
        {
            try
            {
                string jsModulePath = GlobalConfigHelper.Instance.SettingsModel.JsSavePath;
                if (string.IsNullOrEmpty(jsModulePath))
                {
                    Log.SystemErr(string.Empty, GetType().Name, "", "init js file to module file path is empty...");
                    return;
                }

                // Trailing separators are trimmed so that DirectoryInfo judges the folder itself.
                // "C:\js\" then has parent "C:\" rather than being treated as a child of "C:\js".
                DirectoryInfo directoryInfo = new DirectoryInfo(jsModulePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                // A path with no parent, such as a drive root, is replaced by the default folder
                // and the change is saved. Without this, LoadFilesFromFolder would recurse through
                // every folder on the drive.
                if (!string.IsNullOrEmpty(jsModulePath) && directoryInfo.Parent == null)
                {
                    Log.SystemErr(string.Empty, GetType().Name, "", "init js file to module file path is root...");
                    GlobalConfigHelper.Instance.SettingsModel.JsSavePath = Setting.SettingConstant.JS_MODULE_SAVED_FOLDER;
                    GlobalConfigHelper.Instance.SaveByAttribute("JsSavePath", Setting.SettingConstant.JS_MODULE_SAVED_FOLDER);
                    jsModulePath = GlobalConfigHelper.Instance.SettingsModel.JsSavePath;
                }

                directoryInfo = null;
                string root = Path.GetPathRoot(jsModulePath);
                // If the drive or root of the path is not present, for example a removed disk, the
                // setting is reset to the default folder and saved before the existence check
                // below.
                if (!Directory.Exists(root))
                {
                    Log.UserWarning(string.Empty, GetType().Name, "", "init js path root not exists do reset path to def..." + root);
                    GlobalConfigHelper.Instance.SettingsModel.JsSavePath = Setting.SettingConstant.JS_MODULE_SAVED_FOLDER;
                    GlobalConfigHelper.Instance.SaveByAttribute("JsSavePath", Setting.SettingConstant.JS_MODULE_SAVED_FOLDER);
                    jsModulePath = GlobalConfigHelper.Instance.SettingsModel.JsSavePath;
                }

                // If even the chosen folder does not exist, no modules are loaded. The cache stays
                // empty because InitClear already cleared it.
                if (!Directory.Exists(jsModulePath))
                {
                    Log.SystemErr(string.Empty, GetType().Name, "", "init js file to module file path is not exists...");
                    return;
                }

                LoadFilesFromFolder(this.JSEngineModuleCache, jsModulePath);
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "init js mudule to engine error..." + "msg = " + e.Message);
            }
        }

        /// <summary>
        /// Registers every cached module with the given engine under its cache key, so a script
        /// imports a module by that relative name. An exception stops registration of the remaining
        /// modules and is logged.
        /// </summary>
        public void ReadJsModuleToEngine(Jint.Engine engine)
        {
            try
            {
                if (JSEngineModuleCache == null) return;
                foreach (var item in JSEngineModuleCache)
                {
                    engine.Modules.Add(item.Key, item.Value);
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "read Js mudule to engine error..." + "msg = " + e.Message);
            }
        }

        ///获取目录及子目录下文件
        private void LoadFilesFromFolder(ConcurrentDictionary<string, string> cache, string filePath, string parentFolderName = "")
        {
            string[] files = Directory.GetFiles(filePath);
            string[] directorys = Directory.GetDirectories(filePath);
            if (files != null && files.Length > 0)
            {
                foreach (string item in files)
                {
                    FileInfo m = new FileInfo(item);
                    if (m.Extension == ".js")
                    {
                        MemoryStream msFile = new MemoryStream();
                        try
                        {
                            // Decrypt hands back the stream holding the plain bytes, which are
                            // decoded as UTF-8. The finally block disposes that stream whether or
                            // not decoding succeeds.
                            FileEncryptTools.Decrypt(m.FullName, out msFile);
                            byte[] msArr = msFile.ToArray();
                            string msOF = Encoding.UTF8.GetString(msArr);
                            string key = (string.IsNullOrEmpty(parentFolderName) ? "" : parentFolderName + "/") + m.Name.Remove(m.Name.LastIndexOf("."));
                            if (!string.IsNullOrEmpty(msOF)
                                && !cache.ContainsKey(key))
                            {
                                cache.TryAdd(key, msOF);
                            }
                        }
                        finally
                        {
                            if (msFile != null)
                                msFile.Dispose();
                        }
                    }
                }
            }
            if (directorys != null && directorys.Length > 0)
            {
                foreach (string item in directorys)
                {
                    // The relative part is cut from the full subfolder path by replacing
                    // JsSavePath, so a nested folder passes its whole relative path (e.g. "a/b")
                    // down as the prefix. The prefix never piles up from one level to the next.
                    string parentFileName = item.Replace(GlobalConfigHelper.Instance.SettingsModel.JsSavePath, "").Replace("\\", "/");
                    LoadFilesFromFolder(cache, item, parentFileName);
                }
            }
        }

        #endregion

        #region js api 
        /// <summary>
        /// Exposes to the script an object named "mapi", bound to this controller, the entry key
        /// and its screen position, plus five logging functions. Each engine gets its own mapi, so
        /// script calls act on the key that owns the engine.
        /// </summary>
        public void InitJsApi(Engine engine, string keyCode, Point keyPos)
        {
            if (engine != null)
            {
                MacroJSApi itemApi = new MacroJSApi(this, keyCode, keyPos);
                engine.SetValue("mapi", itemApi);
                engine.SetValue("loginfo", new Action<string>(LogMacro.Information));
                engine.SetValue("logwarning", new Action<string>(LogMacro.Warning));
                engine.SetValue("logerror", new Action<string>(LogMacro.Error));
                engine.SetValue("logdebug", new Action<string>(LogMacro.Debug));
                engine.SetValue("logfatal", new Action<string>(LogMacro.Fatal));
            }
        }

        #endregion

        #region 解析宏命令步骤

        /// <summary>
        /// Rebuilds all macro state on a background thread. Under _lock it clears old state, loads
        /// script modules and the smart-key JSON, parses each entry, and finally starts the
        /// smart-key image seeks. The JSON must be loaded before parsing, because the short
        /// FindImage form reads it. Callers return at once and cannot tell when the rebuild has
        /// finished.
        /// </summary>
        public void Init()
        {
            Thread motherBoard = new Thread(delegate ()
            {
                lock (_lock)
                {
                    this.InitClear();
                    if (string.IsNullOrEmpty(this.MarcoStr))
                        return;

                    InitModuleCache();
                    InitJsonForMacroSmartKeys();

                    // Entries are separated by ';' and fields by ','. Field 0 is the key, fields 2
                    // and 3 are the key position and field 8 is the command. Entries with fewer
                    // than 9 fields are skipped without a log. Because of these splits, the editor
                    // saves a command's ';' and ',' as tokens, which are turned back once it is cut
                    // out: line macros and smart keys take arguments after a comma ("Loop,3",
                    // "SmartKey,img,key") and tips may hold either.
                    string[] arr = this.MarcoStr.Split(';');
                    if (arr.Length > 0)
                    {
                        foreach (string item in arr)
                        {
                            string[] temps = item.Split(',');
                            if (temps.Length > 7)
                            {
                                try
                                {
                                    // The key name plus GameHotkeyConstant.SEPARATOR is the key in
                                    // every table this entry fills, so sendMacroPressKey and
                                    // sendMacroReleaseKey must be called with the same suffixed
                                    // form.
                                    string keyCode = temps[0] + GameHotkeyConstant.SEPARATOR;
                                    // Unparsable positions become 0. The position is handed only
                                    // to script engines, which expose it through mapi.
                                    int x = StringHelper.ParseInt(temps[2], 0);
                                    int y = StringHelper.ParseInt(temps[3], 0);
                                    string cmd = temps[8].Replace(MacroConstant.JS_CODE_REPALCE_SEMICOLON_FLAG, MacroConstant.JS_CODE_REPALCE_SEMICOLON_DEFUALT)
                                        .Replace(MacroConstant.JS_CODE_REPALCE_COMMA_FLAG, MacroConstant.JS_CODE_REPALCE_COMMA_DEFUALT);
                                    if (!StringHelper.IsNullOrEmpty(cmd))
                                    {
                                        ParseCmd(cmd, keyCode, new Point(x, y));
                                        // Smart-key entries are parsed by ParseCmd like any other,
                                        // so they also get a handle thread or engine. Their whole
                                        // command text is kept as well, for
                                        // startMacroSmartImageSeek. The test matches the words
                                        // anywhere in the text, including inside a script.
                                        if (cmd.Contains("智能按键") || cmd.Contains("SmartKey"))
                                        {
                                            Constants.addDataToTable(MacroSmartImageSeekDictionary, keyCode, cmd);
                                            if (!IsConfigImageSeekOrColor)
                                                IsConfigImageSeekOrColor = true;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing entry is logged and skipped, and the remaining
                                    // entries are still parsed.
                                    Log.UserErr(string.Empty, GetType().Name, "", "parseMacros - parse occur exception. " + ex.ToString());
                                }
                            }
                        }
                        // The count also includes Key commands, since they raise the same counter.
                        // Crossing 5 only writes a log line; nothing is rejected.
                        if (this._pressDownFlag >= 5)
                        {
                            Log.UserErr(string.Empty, GetType().Name, "", string.Format("use hold press or key command number is {0}", this._pressDownFlag));
                        }
                        // The smart keys stored above get their image seeks once the parse is done.
                        startMacroSmartImageSeek();
                    }
                }
            });
            // A background thread does not keep the process alive if the application exits during
            // a parse.
            motherBoard.IsBackground = true;
            motherBoard.Start();
        }

        /// <summary>
        /// Stops every line-macro handler before emptying the table, then cancels and removes the
        /// script engines, so no handler from the old parse keeps sending input.
        /// </summary>
        private void ClearAndCloseForMacroHandleThread()
        {
            if (macroKeyList != null && macroKeyList.Count > 0)
            {
                foreach (GameControlMacroHandleThread item in macroKeyList.Values)
                {
                    item.Stop();
                }
                macroKeyList.Clear();
            }

            ClearJSEngineDict();
        }

        /// <summary>
        /// Guards the engine tables against being cleared while the lookups below run. ParseCmd
        /// adds engines without taking it.
        /// </summary>
        private object _lockForJSEngine = new object();

        /// <summary>
        /// Cancels each engine before removing it and empties the shared script store as well, so
        /// scripts start with no shared values after each re-parse.
        /// </summary>
        private void ClearJSEngineDict()
        {
            lock (_lockForJSEngine)
            {
                if (JSEngineDict != null && JSEngineDict.Count > 0)
                {
                    foreach (GameControlJSEngine item in JSEngineDict.Values)
                    {
                        item.Cancel();
                    }
                    JSEngineDict.Clear();
                }

                if (JSEngineGlobalDict != null && JSEngineGlobalDict.Count > 0)
                {
                    JSEngineGlobalDict.Clear();
                }
            }
        }

        /// <summary>
        /// Returns null for an empty key or one with no engine. The key must include the separator
        /// suffix used when the engine was added.
        /// </summary>
        public GameControlJSEngine GetJSEngineDictByKeyCode(string keyCode)
        {
            lock (_lockForJSEngine)
            {
                if (!string.IsNullOrEmpty(keyCode) && JSEngineDict != null)
                {
                    if (JSEngineDict.ContainsKey(keyCode)) { return JSEngineDict[keyCode]; }
                }

                return null;
            }
        }

        /// <summary>
        /// Looks up the shared script store with a string key. Keys are compared with
        /// object.Equals, which string overrides, so a value stored under an equal string is found.
        /// </summary>
        public object GetJSEngineGlobalDictByKeyCode(string keyCode)
        {
            lock (_lockForJSEngine)
            {
                if (!string.IsNullOrEmpty(keyCode) && JSEngineGlobalDict != null)
                {
                    if (JSEngineGlobalDict.ContainsKey(keyCode)) { return JSEngineGlobalDict[keyCode]; }
                }

                return null;
            }
        }

        /// <summary>
        /// Inserts or overwrites the value under the engine lock, so a concurrent ClearJSEngineDict
        /// cannot interleave with the update.
        /// </summary>
        public void SetJSEngineGlobalDictByKeyCode(object key, object val)
        {
            lock (_lockForJSEngine)
            {
                if (JSEngineGlobalDict != null)
                {
                    if (JSEngineGlobalDict.ContainsKey(key)) { JSEngineGlobalDict[key] = val; }
                    else { JSEngineGlobalDict.TryAdd(key, val); }
                }
            }
        }

        /// <summary>
        /// Takes _lock, so a call from outside waits for a running Init to finish. Inside Init, the
        /// same thread re-enters the lock through InitClear.
        /// </summary>
        public void MacroClearAndClose()
        {
            lock (_lock)
            {
                ClearAndCloseForMacroHandleThread();
                ClearSmartKeyHandleToolsAndScreenInfoHandle();
            }
        }

        /// <summary>
        /// Releases the smart-key tools owned by controlMode. The smart-key matchers themselves are
        /// cleared separately by stopMacroSmartImageSeek.
        /// </summary>
        public void ClearSmartKeyHandleToolsAndScreenInfoHandle()
        {
            if (controlMode != null)
            {
                if (controlMode.SmartKeyHandleTools != null)
                {
                    controlMode.SmartKeyHandleTools.ClearAndClose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Resets every piece of parse state so that Init starts from nothing. Clearing SectionFlag
        /// makes the next ChangeSectionPressureGun call rebuild its steps even for the same name.
        /// Zeroing the counters makes touch ids and HandNum numbering restart at 0.
        /// </summary>
        public void InitClear()
        {
            this.SectionFlag = null;
            GunPressControl.Clear();
            GameGunPressController.Clear();
            JSEngineModuleCache?.Clear();
            this.MacroClearAndClose();
            MacroSmartImageSeekDictionary.Clear();
            GlobalVariableManager.Clear();
            this.stopMacroSmartImageSeek();
            this.HostMouseLeftControl = false;
            this.IsConfigImageSeekOrColor = false;
            this._pressDownFlag = 0;
            this._imageSeekHandNum = 0;

            // Reference Mats hold native memory, so each one is disposed before the table is
            // cleared. The handlers that used them were already stopped by MacroClearAndClose
            // above.
            if (imgNameMatDictionary != null && imgNameMatDictionary.Count > 0)
            {
                foreach (var item in imgNameMatDictionary.Values)
                {
                    if (item == null) { continue; }
                    Mat mat = item as Mat;
                    mat.Dispose();
                    mat.Release();
                    mat = null;
                }
                imgNameMatDictionary.Clear();
            }

            if (_macroSmartKeysJson != null)
                _macroSmartKeysJson = null;
        }

        /// <summary>
        /// Decides how an entry runs. A command containing any of the three script markers
        /// (case-insensitive) becomes a GameControlJSEngine for the key. Anything else is split
        /// into lines and parsed into a line-macro handler with press and release lists.
        /// </summary>
        private void ParseCmd(string cmd, string keyCode, Point keyPos)
        {
            if (StringHelper.IsNullOrEmpty(cmd))
            {
                return;
            }

            if (StringHelper.Contains(cmd, MacroConstant.JS_CODE_FLAG_0, StringComparison.OrdinalIgnoreCase) ||
                StringHelper.Contains(cmd, MacroConstant.JS_CODE_FLAG_1, StringComparison.OrdinalIgnoreCase) ||
                StringHelper.Contains(cmd, MacroConstant.JS_CODE_FLAG_2, StringComparison.OrdinalIgnoreCase))
            {
                // Init has already turned the ';' and ',' tokens back; turning them back again
                // here changes nothing.
                if (cmd.Contains(MacroConstant.JS_CODE_REPALCE_SEMICOLON_FLAG))
                {
                    cmd = cmd.Replace(MacroConstant.JS_CODE_REPALCE_SEMICOLON_FLAG, MacroConstant.JS_CODE_REPALCE_SEMICOLON_DEFUALT);
                }
                if (cmd.Contains(MacroConstant.JS_CODE_REPALCE_COMMA_FLAG))
                {
                    cmd = cmd.Replace(MacroConstant.JS_CODE_REPALCE_COMMA_FLAG, MacroConstant.JS_CODE_REPALCE_COMMA_DEFUALT);
                }
                // The editor saves the script's breaks and tabs as the two-character escapes, which
                // the engine refuses outside a string; they are turned back as the editor reloads them.
                cmd = cmd.Replace("\\r", "\r").Replace("\\t", "\t").Replace("\\n", "\n");
                Constants.addDataToTable(this.JSEngineDict, keyCode, new GameControlJSEngine(this, cmd, keyCode, keyPos));
            }
            else
            {
                // The press list runs when the key goes down and the release list when it goes up.
                // addCmdToList also puts automatic counterparts into the release list, e.g. a
                // ReleaseUp for each PressDown. Variables declared with Var live in
                // variableManager, which is created on first use and belongs to this entry only.
                List<object> pressCommand = new List<object>();
                List<object> releaseCommand = new List<object>();
                ConcurrentDictionary<string, object> variableManager = null;
                // Starts at 1 and is raised by each Loop line; the final count is settled after
                // all lines are read.
                int circleNum = 1;
                bool repetitionFlag = false;
                bool isPressed = false;
                bool isReleased = false;
                // The stored text keeps line breaks as the two-character escape "\n". They become
                // real newlines before the text is split by MACRO_COMMAND_LINE_BREAK.
                string cmdShield = cmd;
                if (cmd.Contains("\\n"))
                {
                    cmdShield = cmd.Replace("\\n", "\n");
                }

                // Parse command line
                string[] commands = System.Text.RegularExpressions.Regex.Split(cmdShield, MacroConstant.MACRO_COMMAND_LINE_BREAK, RegexOptions.IgnoreCase);
                foreach (var line in commands)
                {
                    if (StringHelper.IsNullOrEmpty(line))
                    {
                        continue; // skip this line if blank
                    }
                    // checkValidCmd gives group 1 as the command name and group 2 as its parameter
                    // text. Lines that do not match are logged, unless they contain "//", as
                    // invalidCommand shows.
                    var match = MacroConstant.checkValidCmd(line);
                    if (match != null)
                    {
                        var command = match.Groups[1].Value.Trim();
                        var param = match.Groups[2].Value.Trim();

                        /*   Macro Command Start   */
                        #region Macro Command
                        if (StringHelper.EqualsIgnoreCase(command, "按下键盘按键")
                            || StringHelper.EqualsIgnoreCase(command, "PressKeyboard"))
                        {
                            isPressed = true;
                            isReleased = false;
                        }
                        else if (StringHelper.EqualsIgnoreCase(command, "松开键盘按键")
                            || StringHelper.EqualsIgnoreCase(command, "ReleaseKeyboard"))
                        {
                            isPressed = false;
                            isReleased = true;
                        }
                        else if (StringHelper.EqualsIgnoreCase(command, "循环")
                            || StringHelper.EqualsIgnoreCase(command, "Loop"))
                        {
                            // Loop takes exactly one argument, which is made non-negative and
                            // added to circleNum. "Loop,3" gives 1+3=4, later reduced to 3 runs,
                            // and "Loop,-3" counts the same. "Loop,0" sets repetitionFlag instead.
                            // Several Loop lines add up: "Loop,2" and "Loop,3" give 6, then 5.
                            // Text that does not match regExeNum adds nothing and leaves the flag
                            // unset.
                            if (param != null)
                            {
                                param = param.Trim();
                            }
                            string[] tmp = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                            if (tmp.Length != 1)
                            {
                                invalidArguments(line);
                            }
                            else
                            {
                                try
                                {
                                    int num = 0;
                                    if (!StringHelper.IsNullOrEmpty(tmp[0]))
                                    {
                                        Match m = Regex.Match(tmp[0], MacroConstant.regExeNum);
                                        if (m.Success)
                                        {
                                            num = Math.Abs(StringHelper.ParseInt(tmp[0].Trim(), 0));
                                            if (num == 0) { repetitionFlag = true; }
                                        }
                                    }
                                    circleNum += num;
                                }
                                catch (Exception)
                                {
                                    formatExpForCommand(command, tmp[0]);
                                }
                            }
                        }
                        else
                        {
                            // All other commands are built by ParseCmdTriggerInit. A null result
                            // (an unknown command, bad arguments, or a Var declaration that only
                            // registers a name) adds nothing to either list.
                            var tmpCommand = ParseCmdTriggerInit(command, param, line, ref variableManager);
                            if (tmpCommand != null)
                            {
                                addCmdToList(pressCommand, releaseCommand, isPressed, isReleased, tmpCommand);
                            }
                        }
                        #endregion
                        /*   Macro Command End   */
                    }
                    else
                    {
                        invalidCommand(line);
                    }
                }

                // Undoes the starting 1 once a Loop added to it: no Loop leaves 1 run, "Loop,1"
                // gives 2 and then 1, and "Loop,5" gives 6 and then 5.
                if (circleNum > 1)
                { circleNum--; }
                // The handler gets the variables declared while this entry was parsed, so Var
                // values are shared by its press and release lists.
                Constants.addDataToTable(this.getMacroKeyList(), keyCode, new GameControlMacroHandleThread(this, keyCode, pressCommand, releaseCommand, circleNum, repetitionFlag)
                {
                    VariableManager = variableManager,
                });
            }
        }

        /// <summary>
        /// Maps one command name, Chinese or English and compared without case, to a command
        /// object. A trailing "//" comment is removed from the parameter first. Null is returned
        /// for unknown names, bad arguments, declarations that only register a variable, and any
        /// exception, which is logged.
        /// </summary>
        private object ParseCmdTriggerInit(string command, string param, string line, ref ConcurrentDictionary<string, object> variableManager)
        {
            try
            {
                // Everything from the first "//" on is dropped: "100 // wait" becomes "100".
                if (param.Contains("//"))
                {
                    var index = param.IndexOf("//");
                    var annotationStr = param.Substring(index);
                    param = param.Replace(annotationStr, "").Trim();
                }
                // Click has three forms. "name=value" sets TargetCommand and TargetParm,
                // lowercased. A single argument sets TargetParm as written. Two or more arguments
                // give a screen point: "Click,100,200" taps (100,200). Unparsable coordinates
                // become 0.
                if (StringHelper.EqualsIgnoreCase(command, "点击")
                    || StringHelper.EqualsIgnoreCase(command, "Click"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);

                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (param.Contains("="))
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;

                            string[] clickParam = arr[0].Split('=');
                            string targetCommand = string.Empty, targetParm = string.Empty;

                            if (!StringHelper.IsNullOrEmpty(clickParam[0])) { targetCommand = clickParam[0].Trim().ToLower(); }
                            if (!StringHelper.IsNullOrEmpty(clickParam[1])) { targetParm = clickParam[1].Trim().ToLower(); }

                            return new CommandForClick()
                            {
                                TargetCommand = targetCommand,
                                TargetParm = targetParm
                            };
                        }
                        else if (arr.Length == 1)
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;

                            return new CommandForClick()
                            {
                                TargetParm = arr[0]
                            };
                        }

                        int x = 0, y = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { x = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[1])) { y = StringHelper.ParseInt(arr[1].Trim(), 0); }

                        var clickTmp = new CommandForClick(new Point(x, y));
                        return clickTmp;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "进入射击模式")
                    || StringHelper.EqualsIgnoreCase(command, "EnterShotMode"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (StringHelper.IsNullOrEmpty(param) || "null".Equals(param))
                    {
                        return new CommandForEnterShotMode("ENTERSHOTMODE", Point.Empty, -1);
                    }
                    if (arr.Length < 2)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        int x = 0, y = 0, clothesRackType = -1;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { x = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[1])) { y = StringHelper.ParseInt(arr[1].Trim(), 0); }
                        if (arr.Length != 2)
                        {
                            if (!StringHelper.IsNullOrEmpty(arr[2])) { clothesRackType = StringHelper.ParseInt(arr[2].Trim(), 0); }
                        }
                        return new CommandForEnterShotMode("ENTERSHOTMODE", new Point(x, y), clothesRackType);
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "退出射击模式")
                    || StringHelper.EqualsIgnoreCase(command, "ExitShotMode"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        return new CommandForExitShotMode("EXITSHOTMODE", 0);
                    }
                    int clothesRackType = 0;
                    if (!StringHelper.IsNullOrEmpty(arr[0])) { clothesRackType = StringHelper.ParseInt(arr[0].Trim(), 0); }
                    return new CommandForExitShotMode("EXITSHOTMODE", clothesRackType);
                }
                else if (StringHelper.EqualsIgnoreCase(command, "延时")
                    || StringHelper.EqualsIgnoreCase(command, "Delay"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        int intger = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { intger = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        return new CommandForDelay(intger);
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "准心重置")
                    || StringHelper.EqualsIgnoreCase(command, "Aimreset"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        int type = -1;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { type = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        return new CommandForAimReset(type);
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "方向键重置")
                    || StringHelper.EqualsIgnoreCase(command, "DirectionReset"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (!StringHelper.IsNullOrEmpty(arr[0]))
                    {
                        if (!arr[0].Trim().StartsWith("//"))
                        {
                            Match m = Regex.Match(arr[0].Trim(), MacroConstant.regExeNum, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return new CommandForDirectionRePress()
                                {
                                    DirectionType = DirectionType.RePressMode,
                                    ParResultOne = StringHelper.ParseInt(m.Value, 0)
                                };
                            }
                            else
                            {
                                if (StringHelper.EqualsIgnoreCase(arr[0].Trim(), "true") || StringHelper.EqualsIgnoreCase(arr[0].Trim(), "false"))
                                {
                                    return new CommandForDirectionRePress()
                                    {
                                        DirectionType = DirectionType.SwitchMode,
                                        ParResultOne = StringHelper.ParseBool(arr[0].Trim(), false)
                                    };
                                }
                            }
                        }
                    }
                    else
                    {
                        return new CommandForDirectionRePress();
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "射击模式开关")
                    || StringHelper.EqualsIgnoreCase(command, "ShotModeSwitch"))
                {
                    return new CommandForShotModeSwitch("SHOT_MODE_SWITCH");
                }
                else if (StringHelper.EqualsIgnoreCase(command, "长按")
                    || StringHelper.EqualsIgnoreCase(command, "LongPress"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);

                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (param.Contains("="))
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;

                            string[] longpressParam = arr[0].Split('=');
                            string targetCommand = string.Empty, targetParm = string.Empty;
                            int longPressDelay = 50;
                            if (longpressParam.Length >= 3)
                            {
                                if (!StringHelper.IsNullOrEmpty(longpressParam[0])) { targetCommand = longpressParam[0].Trim().ToLower(); }
                                if (!StringHelper.IsNullOrEmpty(longpressParam[1])) { targetParm = longpressParam[1].Trim().ToLower(); }
                                if (!StringHelper.IsNullOrEmpty(longpressParam[2])) { longPressDelay = StringHelper.ParseInt(longpressParam[2].Trim().ToLower(), 0); }
                            }

                            return new CommandForLongPress()
                            {
                                TargetCommand = targetCommand,
                                TargetParm = targetParm,
                                LongPressDelay = longPressDelay

                            };
                        }
                        else if (arr.Length == 1)
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;

                            return new CommandForLongPress()
                            {
                                TargetParm = arr[0],
                                LongPressDelay = 50,
                            };
                        }

                        int x = 0, y = 0, longPressDelayNum = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { x = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[1])) { y = StringHelper.ParseInt(arr[1].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[2])) { longPressDelayNum = StringHelper.ParseInt(arr[2].Trim(), 0); }
                        var longPressTmp = new CommandForLongPress()
                        {
                            LongPressPoint = new Point(x, y),
                            LongPressDelay = longPressDelayNum
                        };

                        return longPressTmp;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "滑动")
                    || StringHelper.EqualsIgnoreCase(command, "Slide"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 6)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        int startX = 0, startY = 0, targetX = 0, targetY = 0, times = 0;
                        int delay = 2;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { startX = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[1])) { startY = StringHelper.ParseInt(arr[1].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[2])) { targetX = StringHelper.ParseInt(arr[2].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[3])) { targetY = StringHelper.ParseInt(arr[3].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[4])) { times = Math.Abs(StringHelper.ParseInt(arr[4].Trim(), 0)); }
                        if (!StringHelper.IsNullOrEmpty(arr[5])) { delay = Math.Abs(StringHelper.ParseInt(arr[5].Trim(), 0)); }
                        var slideTmp = new CommandForSlide(startX, startY, targetX, targetY, times, delay);
                        return slideTmp;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "找图")
                    || StringHelper.EqualsIgnoreCase(command, "FindImage"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 2)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (arr.Length >= 2 && arr.Length < 9)
                        {
                            if (_macroSmartKeysJson != null)
                            {
                                string imgName = string.Empty;
                                bool? isContinue = null;
                                string pointHandle = string.Empty;
                                string handle = "click";
                                int rectX = 0, rectY = 0, rectW = 0, rectH = 0, offsetX = 0, offsetY = 0;
                                float sim = 0.75f;

                                if (!StringHelper.IsNullOrEmpty(arr[0])) { imgName = arr[0].Trim(); }
                                if (!StringHelper.IsNullOrEmpty(arr[1])) { isContinue = StringHelper.ParseBoolEmpty(arr[1].Trim()); }
                                // Without an image name there is nothing to load, so no command is
                                // made.
                                if (string.Empty == imgName)
                                {
                                    return null;
                                }

                                // A name missing from the JSON, or a JSON that was never loaded,
                                // falls through to the final null, so the line is dropped without
                                // a log.
                                if (_macroSmartKeysJson.ContainsKey(imgName) && !StringHelper.IsNullOrEmpty(_macroSmartKeysJson.GetValue(imgName)))
                                {
                                    // The entry is serialised and parsed again so it can be read
                                    // as a JObject whatever token type it was stored as. A missing
                                    // field makes ToString throw, which the outer handler turns
                                    // into a dropped command.
                                    JObject tmpJObject = JObject.Parse(JsonConvert.SerializeObject(this._macroSmartKeysJson[imgName]));
                                    imgName = tmpJObject.GetValue("imageName").ToString().ToLower();
                                    handle = tmpJObject.GetValue("handle").ToString().ToLower();
                                    rectX = StringHelper.ParseInt(tmpJObject.GetValue("rectX").ToString(), 0);
                                    rectY = StringHelper.ParseInt(tmpJObject.GetValue("rectY").ToString(), 0);
                                    rectW = StringHelper.ParseInt(tmpJObject.GetValue("rectW").ToString(), 0);
                                    rectH = StringHelper.ParseInt(tmpJObject.GetValue("rectH").ToString(), 0);
                                    offsetX = StringHelper.ParseInt(tmpJObject.GetValue("offsetX").ToString(), 0);
                                    offsetY = StringHelper.ParseInt(tmpJObject.GetValue("offsetY").ToString(), 0);
                                    if (tmpJObject.ContainsKey("sim"))
                                    {
                                        sim = StringHelper.ObjectToFloat(tmpJObject.GetValue("sim"));
                                    }

                                    // The reference image must exist for the current app;
                                    // otherwise the command is dropped.
                                    Mat findMat = InitMacroControlForImageSeek(imgName);
                                    if (findMat == null)
                                    {
                                        return null;
                                    }
                                    // The Mat is shared through imgNameMatDictionary under the
                                    // lowercased name, where the run-time search finds it.
                                    Constants.addDataToTable(imgNameMatDictionary, imgName, findMat);
                                    CommandForImageSeek tmpClass = null;
                                    // When the JSON entry has grid and gridPosition, the command
                                    // carries a grid instead of a rectangle. StartMacroImageSeek
                                    // builds its search area with CalGridImageSeekRect from these
                                    // two values.
                                    if (tmpJObject.ContainsKey("grid") && tmpJObject.ContainsKey("gridPosition"))
                                    {
                                        string grid = tmpJObject.GetValue("grid").ToString().ToLower();
                                        string gridPos = tmpJObject.GetValue("gridPosition").ToString().ToLower();
                                        tmpClass = new CommandForImageSeek()
                                        {
                                            HandNum = _imageSeekHandNum,
                                            TargetImageName = imgName,
                                            IsContinue = isContinue,
                                            PointHandle = handle,
                                            TargetPointOffset = new Point(offsetX, offsetY),
                                            FindSim = sim,
                                            CommandName = command,
                                        };
                                        tmpClass.SrcImageGrid = tmpClass.InitImageGrid(grid);
                                        tmpClass.SrcImageGridPosition = tmpClass.InitImageGridPosition(gridPos);
                                    }
                                    else
                                    {
                                        tmpClass = new CommandForImageSeek()
                                        {
                                            HandNum = _imageSeekHandNum,
                                            TargetImageName = imgName,
                                            IsContinue = isContinue,
                                            PointHandle = handle,
                                            TargetFindRect = new Rect(rectX, rectY, rectW, rectH),
                                            TargetPointOffset = new Point(offsetX, offsetY),
                                            FindSim = sim,
                                            CommandName = command,
                                        };
                                    }

                                    // The next image command gets the next number, so touch keys
                                    // built from HandNum stay distinct within one parse.
                                    _imageSeekHandNum++;
                                    IsConfigImageSeekOrColor = true;
                                    return tmpClass;
                                }
                            }
                        }
                        else if (arr.Length >= 9)
                        {
                            string imgName = string.Empty;
                            bool? isContinue = null;
                            string pointHandle = "click";
                            int rectX = 0, rectY = 0, rectW = 0, rectH = 0, offsetX = 0, offsetY = 0;

                            // Inline form: name, continue flag, action, rect x, y, width, height,
                            // offset x, y, then optional similarity, grid and grid position.
                            // "FindImage,btn,true,click,0,0,640,360,5,5,0.8" searches for "btn" at
                            // similarity 0.8 and taps 5 px right of and below the match. Rect y,
                            // width and height are made non-negative; rect x is not.
                            if (!StringHelper.IsNullOrEmpty(arr[0])) { imgName = arr[0].Trim().ToLower(); }
                            if (!StringHelper.IsNullOrEmpty(arr[1])) { isContinue = StringHelper.ParseBoolEmpty(arr[1].Trim().ToLower()); }
                            if (!StringHelper.IsNullOrEmpty(arr[2])) { pointHandle = arr[2].Trim().ToLower(); }
                            if (!StringHelper.IsNullOrEmpty(arr[3])) { rectX = StringHelper.ParseInt(arr[3].Trim().ToLower(), 0); }
                            if (!StringHelper.IsNullOrEmpty(arr[4])) { rectY = Math.Abs(StringHelper.ParseInt(arr[4].Trim().ToLower(), 0)); }
                            if (!StringHelper.IsNullOrEmpty(arr[5])) { rectW = Math.Abs(StringHelper.ParseInt(arr[5].Trim().ToLower(), 0)); }
                            if (!StringHelper.IsNullOrEmpty(arr[6])) { rectH = Math.Abs(StringHelper.ParseInt(arr[6].Trim().ToLower(), 0)); }
                            if (!StringHelper.IsNullOrEmpty(arr[7])) { offsetX = StringHelper.ParseInt(arr[7].Trim().ToLower(), 0); }
                            if (!StringHelper.IsNullOrEmpty(arr[8])) { offsetY = StringHelper.ParseInt(arr[8].Trim().ToLower(), 0); }
                            float sim = 0.75f;
                            if (arr.Length >= 10)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[9]))
                                {
                                    // float.Parse uses the current culture, so the decimal
                                    // separator must match it. A format error is caught by the
                                    // outer handler and drops the command.
                                    sim = float.Parse(arr[9].ToLower());
                                }
                            }
                            string srcImageGrid = "0";
                            if (arr.Length >= 11)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[10]))
                                {
                                    srcImageGrid = arr[10].ToLower();
                                }
                            }
                            string srcImageGridPosition = "0";
                            if (arr.Length >= 12)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[11]))
                                {
                                    srcImageGridPosition = arr[11].ToLower();
                                }
                            }

                            Mat findMat = InitMacroControlForImageSeek(imgName);
                            if (findMat == null)
                            {
                                return null;
                            }
                            Constants.addDataToTable(imgNameMatDictionary, imgName, findMat);
                            CommandForImageSeek tmpClass = new CommandForImageSeek()
                            {
                                HandNum = _imageSeekHandNum,
                                TargetImageName = imgName,
                                IsContinue = isContinue,
                                PointHandle = pointHandle,
                                TargetFindRect = new Rect(rectX, rectY, rectW, rectH),
                                TargetPointOffset = new Point(offsetX, offsetY),
                                FindSim = sim,
                                CommandName = command,
                            };
                            tmpClass.SrcImageGrid = tmpClass.InitImageGrid(srcImageGrid);
                            tmpClass.SrcImageGridPosition = tmpClass.InitImageGridPosition(srcImageGridPosition);
                            _imageSeekHandNum++;
                            IsConfigImageSeekOrColor = true;
                            return tmpClass;
                        }
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "简单找图")
                    || StringHelper.EqualsIgnoreCase(command, "SimpleFI"))
                {
                    //找图,checkball5.png,1,0.75,0-0
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    // SimpleFI needs exactly four arguments: image, similarity, grid as
                    // "cols*rows" and cell as "col-row". "SimpleFI,door,0.8,3*3,2-2" searches the
                    // centre cell of a 3×3 grid for "door" at 0.8. Any empty argument drops the
                    // command.
                    if (arr.Length != 4)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        string imgName = string.Empty;
                        float sim = 0.75f;
                        string size = "0";
                        string loc = "0";
                        if (string.IsNullOrEmpty(arr[0])) return null;
                        if (string.IsNullOrEmpty(arr[1])) return null;
                        if (string.IsNullOrEmpty(arr[2])) return null;
                        if (string.IsNullOrEmpty(arr[3])) return null;

                        imgName = arr[0].Trim().ToLower();
                        sim = StringHelper.ObjectToFloat(arr[1].Trim().ToLower());
                        size = arr[2].Trim().ToLower();
                        loc = arr[3].Trim().ToLower();

                        Mat findMat = InitMacroControlForImageSeek(imgName);
                        if (findMat == null)
                        {
                            return null;
                        }
                        Constants.addDataToTable(imgNameMatDictionary, imgName, findMat);
                        IsConfigImageSeekOrColor = true;
                        return new CommandForSimpleFindImage()
                        {
                            ImageName = imgName,
                            Sim = sim,
                            GirdSize = GridSizeConverter(size),
                            GridLoc = GridLocConverter(loc),
                            CommandName = command,
                        };
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "多点找色")
                    || StringHelper.EqualsIgnoreCase(command, "MultiplePointsFC"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(arr[0])
                            || string.IsNullOrEmpty(arr[1]))
                        {
                            return null;
                        }
                        string[] mainColorStr = arr[0].Trim().ToLower().Split(':');
                        if (!(mainColorStr.Length == 4
                            && !string.IsNullOrEmpty(mainColorStr[0])
                            && !string.IsNullOrEmpty(mainColorStr[1])
                            && !string.IsNullOrEmpty(mainColorStr[2])
                            && !string.IsNullOrEmpty(mainColorStr[3])))
                        {
                            return null;
                        }

                        string[] multiplePointsArr = arr[1].Trim().ToLower().Split('+');
                        if (multiplePointsArr.Length == 0)
                        {
                            return null;
                        }
                        //720
                        int sw = controlMode.getStorageFileResolutionW();
                        int sh = controlMode.getStorageFileResolutionH();
                        int mw = controlMode.MobileWidth;
                        int mh = controlMode.MobileHeight;
                        // When one resolution is portrait and the other landscape, the offsets
                        // cannot be mapped and no command is made. Square resolutions pass this
                        // test.
                        if ((sw < sh && mw > mh) || (sw > sh && mw < mh))
                        {
                            return null;
                        }
                        int sg = sw;
                        if (sw > sh)
                        {
                            sg = sh;
                        }
                        //计算其他分辨率转720的缩放比例
                        sw = sw * 720 / sg;
                        // With a stored layout of 1920×1080 the short side is 1080, so sw becomes
                        // 1280 and sh 720.
                        sh = sh * 720 / sg;

                        //执行分辨率
                        int mg = mw;
                        if (mw > mh)
                        {
                            mg = mh;
                        }
                        mw = mw * 720 / mg;
                        // With a 2400×1080 device, mw becomes 1600 and mh 720. mswBcz is then
                        // 1600/1280 = 1.25 and mshBcz is 1.
                        mh = mh * 720 / mg;

                        //计算执行分辨率到720分辨率的比例值
                        double mswBcz = 1;
                        double mshBcz = 1;
                        if (!(sw == mw && sh == mh))
                        {
                            mswBcz = mw * 1d / (sw * 1d);
                            mshBcz = mh * 1d / (sh * 1d);
                        }

                        int mappingW = mw;
                        int mappingH = mh;

                        // In that example targetW = 1600*480/720 = 1066 and targetH = 480.
                        int targetW = mw * 480 / 720;
                        int targetH = mh * 480 / 720;

                        var tmpClass = new CommandForFindMultiplePointsColor()
                        {
                            ColorStr = arr[0],
                            CommandName = command,
                        };
                        // Each channel must be a decimal 0–255. Convert.ToByte throws otherwise,
                        // and the outer handler drops the command.
                        tmpClass.ColorArgb.A = Convert.ToByte(mainColorStr[0]);
                        tmpClass.ColorArgb.R = Convert.ToByte(mainColorStr[1]);
                        tmpClass.ColorArgb.G = Convert.ToByte(mainColorStr[2]);
                        tmpClass.ColorArgb.B = Convert.ToByte(mainColorStr[3]);
                        foreach (string multiplePointStr in multiplePointsArr)
                        {
                            // Pieces without exactly one ':' are skipped, and the rest are still
                            // used.
                            string[] multiplePointOffsetXY = multiplePointStr.Trim().Split(':');
                            if (multiplePointOffsetXY.Length != 2)
                            {
                                continue;
                            }

                            double offsetX = StringHelper.ConvertToInt(multiplePointOffsetXY[0]) * mswBcz;
                            double offsetY = StringHelper.ConvertToInt(multiplePointOffsetXY[1]) * mshBcz;

                            // Continuing the example, offset "40:20" becomes 40*1.25 = 50 and then
                            // 50*1066/1600 ≈ 33.3. The y value becomes 20*480/720 ≈ 13.3. The
                            // casts below truncate these to (33,13).
                            offsetX = offsetX * targetW * 1d / mappingW * 1d;
                            offsetY = offsetY * targetH * 1d / mappingH * 1d;


                            // Each offset is stored three times, shifted 0, −2 and −3 px in x:
                            // (33,13), (31,13) and (30,13).
                            tmpClass.MultiplePoints.Add(new Point((int)offsetX, (int)offsetY));
                            tmpClass.MultiplePoints.Add(new Point((int)offsetX - 2, (int)offsetY));
                            tmpClass.MultiplePoints.Add(new Point((int)offsetX - 3, (int)offsetY));
                        }

                        IsConfigImageSeekOrColor = true;
                        return tmpClass;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "按住")
                    || StringHelper.EqualsIgnoreCase(command, "PressDown"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (param.Contains("="))
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;

                            string[] pressDownParam = arr[0].Split('=');
                            string targetCommand = string.Empty, targetParm = string.Empty;

                            if (pressDownParam.Length >= 2)
                            {
                                if (!StringHelper.IsNullOrEmpty(pressDownParam[0])) { targetCommand = pressDownParam[0].Trim().ToLower(); }
                                if (!StringHelper.IsNullOrEmpty(pressDownParam[1])) { targetParm = pressDownParam[1].Trim().ToLower(); }
                            }

                            var pressDownTmp = new CommandForPressDown()
                            {
                                TargetCommand = targetCommand,
                                TargetParm = targetParm,
                                PressDownNumFlag = _pressDownFlag
                            };

                            _pressDownFlag++;

                            return pressDownTmp;
                        }
                        else if (arr.Length == 1)
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;

                            var pressDownTmp = new CommandForPressDown()
                            {
                                TargetParm = arr[0],
                                PressDownNumFlag = _pressDownFlag
                            };

                            _pressDownFlag++;

                            return pressDownTmp;
                        }

                        int x = 0, y = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[0])) { x = StringHelper.ParseInt(arr[0].Trim(), 0); }
                        if (!StringHelper.IsNullOrEmpty(arr[1])) { y = StringHelper.ParseInt(arr[1].Trim(), 0); }
                        var pressDown = new CommandForPressDown()
                        {
                            PressDownPoint = new Point(x, y),
                            PressDownNumFlag = _pressDownFlag
                        };

                        _pressDownFlag++;
                        return pressDown;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "按键")
                    || StringHelper.EqualsIgnoreCase(command, "Key"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (!StringHelper.IsNullOrEmpty(arr[0]))
                        {
                            string keyStr = arr[0];
                            string keyCode = string.Empty;
                            if (keyStr.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
                            {
                                string[] tmp = keyStr.Split('+');
                                if (tmp.Length == 2 && !StringHelper.IsNullOrEmpty(tmp[0]) && !StringHelper.IsNullOrEmpty(tmp[1]))
                                {
                                    string keyOne = FirstCharToUpper(tmp[0]);
                                    string keyTwo = FirstCharToUpper(tmp[1]);
                                    int tmpOne = KeyCodeMap.getKeyCode(keyOne);
                                    int tmpTwo = KeyCodeMap.getKeyCode(keyTwo);
                                    if (-1 == tmpOne)
                                    {
                                        Log.UserWarning(string.Empty, GetType().Name, "", "Macro command keyCode not exist. codeOne = " + tmpOne.ToString());
                                        return null;
                                    }
                                    if (-1 == tmpTwo)
                                    {
                                        Log.UserWarning(string.Empty, GetType().Name, "", "Macro command keyCode not exist. codeTwo = " + tmpTwo.ToString());
                                        return null;
                                    }
                                    keyCode = tmpOne.ToString() + " + " + tmpTwo.ToString();
                                }
                            }
                            else
                            {
                                string keyOne = FirstCharToUpper(keyStr);
                                int tmpOne = KeyCodeMap.getKeyCode(keyOne);
                                if (-1 == tmpOne)
                                {
                                    Log.UserWarning(string.Empty, GetType().Name, "", "Macro command keyCode not exist. codeSingle = " + tmpOne.ToString());
                                    return null;
                                }
                                keyCode = tmpOne.ToString() ?? "";
                            }

                            if (keyCode == string.Empty)
                            {
                                Log.UserWarning(string.Empty, GetType().Name, "", "Macro command keyCode not exist. keyCode = " + keyCode);
                                return null;
                            }

                            var press = new CommandForPressKeyCode(keyCode);

                            // Key commands raise the same counter as PressDown, although the
                            // command itself does not carry the id.
                            _pressDownFlag++;

                            return press;
                        }
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "按键刷新")
                    || StringHelper.EqualsIgnoreCase(command, "KeyRefresh"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 3)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (arr.Length == 3)
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                                return null;
                            if (StringHelper.IsNullOrEmpty(arr[1]))
                                return null;
                            if (StringHelper.IsNullOrEmpty(arr[2]))
                                return null;

                            string keyName = arr[0].ToUpper().Trim();

                            object keyPoint = arr[1].ToLower().Trim();

                            object offsetPoint = Point.Empty;

                            if (arr[1].Contains('.'))
                            {
                                string[] tmpArray = arr[1].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpArray != null && tmpArray.Length == 2)
                                {
                                    Match m = Regex.Match(tmpArray[0], MacroConstant.regExeNum);
                                    Match m2 = Regex.Match(tmpArray[1], MacroConstant.regExeNum);
                                    if (m.Success && m2.Success)
                                    {
                                        keyPoint = new Point(StringHelper.ParseInt(m.Value, 0), StringHelper.ParseInt(m2.Value, 0));
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }

                            if (arr[2].Contains('.'))
                            {
                                string[] tmpArray = arr[2].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                if (tmpArray != null && tmpArray.Length == 2)
                                {
                                    Match m = Regex.Match(tmpArray[0], MacroConstant.regExeNum);
                                    Match m2 = Regex.Match(tmpArray[1], MacroConstant.regExeNum);
                                    if (m.Success && m2.Success)
                                    {
                                        offsetPoint = new Point(StringHelper.ParseInt(m.Value, 0), StringHelper.ParseInt(m2.Value, 0));
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }

                            return new CommandForKeyRefresh()
                            {
                                KeyName = keyName,
                                KeyPoint = keyPoint,
                                KeyOffsetPoint = offsetPoint
                            };
                        }
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "鼠标左键切换开关")
                    || StringHelper.EqualsIgnoreCase(command, "LeftMouseSwitch"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        return new CommandForMouseLeftSwitch()
                        {
                        };
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "进入鼠标左键控制")
                    || StringHelper.EqualsIgnoreCase(command, "EnterLeftMouseControl"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        return new CommandForMouseLeftEnter()
                        {
                        };
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "退出鼠标左键控制")
                    || StringHelper.EqualsIgnoreCase(command, "ExitLeftMouseControl"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        return new CommandForMouseLeftExit()
                        {
                        };
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "托管鼠标左键")
                    || StringHelper.EqualsIgnoreCase(command, "HostLeftMouse"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        // Set at parse time, so the flag holds from Init onward whether or not the
                        // command ever runs.
                        HostMouseLeftControl = true;
                        return new CommandForHostLeftMouseControl()
                        {
                        };
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "键盘行走快跑")
                    || StringHelper.EqualsIgnoreCase(command, "DirectionRun"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        float multipleNum = 1f;
                        if (!StringHelper.IsNullOrEmpty(arr[0]))
                        {
                            multipleNum = StringHelper.ObjectToFloat(arr[0].Trim());
                        }
                        if (controlMode.getGameHotkeyValue() == null)
                        {
                            Log.SystemErr(string.Empty, GetType().Name, "", "init macro command for direction run fast err. get game hot key value is null");
                        }
                        int radiusSizeOfJoystick = controlMode.getGameHotkeyValue().getDirectionCircle();
                        int radiusSizeOfJoystickMax = controlMode.switchCircleToMobileCircle(radiusSizeOfJoystick);

                        if (multipleNum < 1f) multipleNum = 1f;
                        if (multipleNum > 10) multipleNum = 10f;
                        float directionLastPos = multipleNum * 10f + 100f;
                        return new CommandForDirectionRunFast(directionLastPos);
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "键盘行走静步")
                    || StringHelper.EqualsIgnoreCase(command, "DirectionWalk"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        float multipleNum = 1f;
                        if (!StringHelper.IsNullOrEmpty(arr[0]))
                        {
                            multipleNum = StringHelper.ObjectToFloat(arr[0].Trim());
                        }
                        if (controlMode.getGameHotkeyValue() == null)
                        {
                            Log.SystemErr(string.Empty, GetType().Name, "", "init macro command for direction walk slowly err. get game hot key value is null");
                        }
                        int radiusSizeOfJoystick = controlMode.getGameHotkeyValue().getDirectionCircle();
                        int radiusSizeOfJoystickMax = controlMode.switchCircleToMobileCircle(radiusSizeOfJoystick);

                        if (multipleNum < 1f) multipleNum = 1f;
                        if (multipleNum > 10) multipleNum = 10f;
                        float directionLastPos = multipleNum * 10f;
                        return new CommandForDirectionWalkSlowly(directionLastPos);

                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "准心自动调节")
                    || StringHelper.EqualsIgnoreCase(command, "AimAutoAdjust"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        int x = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[0]))
                        {
                            x = StringHelper.ConvertToInt(arr[0].Trim());
                        }

                        int y = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[1]))
                        {
                            y = StringHelper.ConvertToInt(arr[1].Trim());
                        }

                        int delay = 0;
                        if (!StringHelper.IsNullOrEmpty(arr[2]))
                        {
                            delay = StringHelper.ConvertToInt(arr[2].Trim());
                        }

                        var aimTmp = new CommandForAimAutoAdjust()
                        {
                            Speed_X = x,
                            Speed_Y = y,
                            Delay = delay
                        };

                        return aimTmp;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "获取准心动态参数")
                    || StringHelper.EqualsIgnoreCase(command, "GetAimDynamicAdjustParm"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        var gAimSetTmp = new CommandForGetAimDynamicAdjustParm();
                        return gAimSetTmp;
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "设置准心动态参数")
                    || StringHelper.EqualsIgnoreCase(command, "SetAimDynamicAdjustParm"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                    }
                    else
                    {
                        if (arr.Length == 1)
                        {
                            bool isPause = false;
                            if (!StringHelper.IsNullOrEmpty(arr[0]))
                            {
                                isPause = StringHelper.ParseBool(arr[0].Trim(), false);
                            }
                            var gAimSetTmp = new CommandForSetAimDynamicAdjustParm()
                            {
                                IsPause = isPause,
                                Mode = 0
                            };

                            return gAimSetTmp;
                        }
                        else
                        {
                            int x = 0;
                            if (arr.Length >= 1)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[0]))
                                {
                                    x = StringHelper.ConvertToInt(arr[0].Trim());
                                }
                            }

                            int y = 0;
                            if (arr.Length >= 2)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[1]))
                                {
                                    y = StringHelper.ConvertToInt(arr[1].Trim());
                                }
                            }

                            int delay = 0;
                            if (arr.Length >= 3)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[2]))
                                {
                                    delay = StringHelper.ConvertToInt(arr[2].Trim());
                                }
                            }

                            int cycles = 10000;
                            if (arr.Length >= 4)
                            {
                                if (!StringHelper.IsNullOrEmpty(arr[3]))
                                {
                                    cycles = StringHelper.ConvertToInt(arr[3].Trim());
                                }
                            }

                            var aimTmp = new CommandForSetAimDynamicAdjustParm()
                            {
                                Speed_X = x,
                                Speed_Y = y,
                                Delay = delay,
                                Cycles = cycles,
                            };

                            return aimTmp;
                        }
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "如果")
                    || StringHelper.EqualsIgnoreCase(command, "if"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                        return null;
                    }
                    if (StringHelper.IsNullOrEmpty(arr[0]))
                    {
                        return null;
                    }
                    if (arr[0].Contains("&"))
                    {
                        string[] xxStrArray = arr[0].Split(new char[] { '&' });
                        if (xxStrArray != null && xxStrArray.Length > 0)
                        {
                            var xif = new CommandForIf();
                            foreach (var item in xxStrArray)
                            {
                                if (item.Contains('='))
                                {
                                    string[] xfromStrArray = item.Split(new char[] { '=' });
                                    if (StringHelper.IsNullOrEmpty(xfromStrArray[0]))
                                    {
                                        return null;
                                    }
                                    if (StringHelper.IsNullOrEmpty(xfromStrArray[1]))
                                    {
                                        return null;
                                    }
                                    if (StringHelper.IsNullOrEmpty(xfromStrArray[2]))
                                    {
                                        return null;
                                    }

                                    xif.IfStatements.Add(new StatementModel()
                                    {
                                        CommandName = xfromStrArray[0].ToLower().Trim(),
                                        CommandParm = xfromStrArray[1].ToLower().Trim(),
                                        CommandResult = StringHelper.ParseBool(xfromStrArray[2].ToLower().Trim(), false),
                                    });
                                }
                                else
                                {
                                    if (StringHelper.IsNullOrEmpty(item))
                                    {
                                        return null;
                                    }

                                    if (item.ToLower().Contains("GlobalVar".ToLower()) ||
                                        item.ToLower().Contains("全局变量".ToLower()))
                                    {
                                        string[] xarr = item.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                        // A global clause that does not split into exactly two '.'
                                        // parts adds no statement, and the other clauses are still
                                        // kept.
                                        if (xarr != null && xarr.Length == 2)
                                        {
                                            string globalvarStr = xarr[1].ToLower().Trim();
                                            if (xarr[0].Contains('!') && xarr[0].First().Equals('!'))
                                            {
                                                globalvarStr = "!" + globalvarStr;
                                            }
                                            // CmdVariable records one mode per command, so when
                                            // clauses mix globals and other names, the last bare
                                            // clause decides it.
                                            xif.CmdVariable = (int)CommandForIfVarMode.AssGlobal;
                                            xif.IfStatements.Add(new StatementModel()
                                            {
                                                CommandName = globalvarStr,
                                            });
                                        }
                                    }
                                    else
                                    {
                                        xif.CmdVariable = (int)CommandForIfVarMode.AssVarOrSysCmd;
                                        xif.IfStatements.Add(new StatementModel()
                                        {
                                            CommandName = item.ToLower().Trim(),
                                        });
                                    }
                                }
                            }
                            return xif;
                        }
                    }
                    else
                    {
                        if (arr[0].Contains('='))
                        {
                            string[] xfromStrArray = arr[0].Split(new char[] { '=' });
                            if (StringHelper.IsNullOrEmpty(xfromStrArray[0]))
                            {
                                return null;
                            }
                            if (StringHelper.IsNullOrEmpty(xfromStrArray[1]))
                            {
                                return null;
                            }
                            if (StringHelper.IsNullOrEmpty(xfromStrArray[2]))
                            {
                                return null;
                            }

                            var xif = new CommandForIf();
                            xif.IfStatements.Add(new StatementModel()
                            {
                                CommandName = xfromStrArray[0].ToLower().Trim(),
                                CommandParm = xfromStrArray[1].ToLower().Trim(),
                                CommandResult = StringHelper.ParseBool(xfromStrArray[2].ToLower().Trim(), false),
                            });
                            return xif;
                        }
                        else
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                            {
                                return null;
                            }

                            if (arr[0].ToLower().Contains("GlobalVar".ToLower()) ||
                                arr[0].ToLower().Contains("全局变量".ToLower()))
                            {
                                string[] xarr = arr[0].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                if (xarr != null && xarr.Length == 2)
                                {
                                    string globalvarStr = xarr[1].ToLower().Trim();
                                    if (xarr[0].Contains('!') && xarr[0].First().Equals('!'))
                                    {
                                        globalvarStr = "!" + globalvarStr;
                                    }
                                    var xif = new CommandForIf();
                                    xif.CmdVariable = (int)CommandForIfVarMode.AssGlobal;
                                    xif.IfStatements.Add(new StatementModel()
                                    {
                                        CommandName = globalvarStr,
                                    });
                                    return xif;
                                }
                            }
                            else
                            {
                                var xif = new CommandForIf();
                                xif.CmdVariable = (int)CommandForIfVarMode.AssVarOrSysCmd;
                                xif.IfStatements.Add(new StatementModel()
                                {
                                    CommandName = arr[0].ToLower().Trim(),
                                });
                                return xif;
                            }

                        }
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "否则如果")
                    || StringHelper.EqualsIgnoreCase(command, "elseif"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                        return null;
                    }
                    if (StringHelper.IsNullOrEmpty(arr[0]))
                    {
                        return null;
                    }
                    if (arr[0].Contains("&"))
                    {
                        string[] xxStrArray = arr[0].Split(new char[] { '&' });
                        if (xxStrArray != null && xxStrArray.Length > 0)
                        {
                            var xif = new CommandForElseIf();
                            foreach (var item in xxStrArray)
                            {
                                if (item.Contains('='))
                                {
                                    string[] xfromStrArray = item.Split(new char[] { '=' });
                                    if (StringHelper.IsNullOrEmpty(xfromStrArray[0]))
                                    {
                                        return null;
                                    }
                                    if (StringHelper.IsNullOrEmpty(xfromStrArray[1]))
                                    {
                                        return null;
                                    }
                                    if (StringHelper.IsNullOrEmpty(xfromStrArray[2]))
                                    {
                                        return null;
                                    }

                                    xif.IfStatements.Add(new StatementModel()
                                    {
                                        CommandName = xfromStrArray[0].ToLower().Trim(),
                                        CommandParm = xfromStrArray[1].ToLower().Trim(),
                                        CommandResult = StringHelper.ParseBool(xfromStrArray[2].ToLower().Trim(), false),
                                    });
                                }
                                else
                                {
                                    if (StringHelper.IsNullOrEmpty(item))
                                    {
                                        return null;
                                    }

                                    if (item.ToLower().Contains("GlobalVar".ToLower()) ||
                                        item.ToLower().Contains("全局变量".ToLower()))
                                    {
                                        string[] xarr = item.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                        if (xarr != null && xarr.Length == 2)
                                        {
                                            string globalvarStr = xarr[1].ToLower().Trim();
                                            if (xarr[0].Contains('!') && xarr[0].First().Equals('!'))
                                            {
                                                globalvarStr = "!" + globalvarStr;
                                            }
                                            xif.CmdVariable = (int)CommandForIfVarMode.AssGlobal;
                                            xif.IfStatements.Add(new StatementModel()
                                            {
                                                CommandName = globalvarStr,
                                            });
                                        }
                                    }
                                    else
                                    {
                                        xif.CmdVariable = (int)CommandForIfVarMode.AssVarOrSysCmd;
                                        xif.IfStatements.Add(new StatementModel()
                                        {
                                            CommandName = item.ToLower().Trim(),
                                        });
                                    }
                                }
                            }
                            return xif;
                        }
                    }
                    else
                    {
                        if (arr[0].Contains('='))
                        {
                            string[] xfromStrArray = arr[0].Split(new char[] { '=' });
                            if (StringHelper.IsNullOrEmpty(xfromStrArray[0]))
                            {
                                return null;
                            }
                            if (StringHelper.IsNullOrEmpty(xfromStrArray[1]))
                            {
                                return null;
                            }
                            if (StringHelper.IsNullOrEmpty(xfromStrArray[2]))
                            {
                                return null;
                            }

                            var xif = new CommandForElseIf();
                            xif.IfStatements.Add(new StatementModel()
                            {
                                CommandName = xfromStrArray[0].ToLower().Trim(),
                                CommandParm = xfromStrArray[1].ToLower().Trim(),
                                CommandResult = StringHelper.ParseBool(xfromStrArray[2].ToLower().Trim(), false),
                            });
                            return xif;
                        }
                        else
                        {
                            if (StringHelper.IsNullOrEmpty(arr[0]))
                            {
                                return null;
                            }

                            if (arr[0].ToLower().Contains("GlobalVar".ToLower()) ||
                                arr[0].ToLower().Contains("全局变量".ToLower()))
                            {
                                string[] xarr = arr[0].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                if (xarr != null && xarr.Length == 2)
                                {
                                    string globalvarStr = xarr[1].ToLower().Trim();
                                    if (xarr[0].Contains('!') && xarr[0].First().Equals('!'))
                                    {
                                        globalvarStr = "!" + globalvarStr;
                                    }
                                    var xif = new CommandForElseIf();
                                    xif.CmdVariable = (int)CommandForIfVarMode.AssGlobal;
                                    xif.IfStatements.Add(new StatementModel()
                                    {
                                        CommandName = globalvarStr,
                                    });
                                    return xif;
                                }
                            }
                            else
                            {
                                var xif = new CommandForElseIf();
                                xif.CmdVariable = (int)CommandForIfVarMode.AssVarOrSysCmd;
                                xif.IfStatements.Add(new StatementModel()
                                {
                                    CommandName = arr[0].ToLower().Trim(),
                                });
                                return xif;
                            }

                        }

                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "否则")
                    || StringHelper.EqualsIgnoreCase(command, "else"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                        return null;
                    }

                    return new CommandForElse();
                }
                else if (StringHelper.EqualsIgnoreCase(command, "结束如果")
                    || StringHelper.EqualsIgnoreCase(command, "endif"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                        return null;
                    }

                    return new CommandForEndIf();
                }
                else if (StringHelper.EqualsIgnoreCase(command, "提示")
                    || StringHelper.EqualsIgnoreCase(command, "Tip"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        invalidArguments(line);
                        return null;
                    }

                    if (arr.Length >= 1 && StringHelper.IsNullOrEmpty(arr[0]))
                    {
                        return null;
                    }

                    string strContent = arr[0].Trim();
                    int countdown = 3;
                    if (arr.Length >= 2 && !StringHelper.IsNullOrEmpty(arr[1]))
                    {
                        countdown = StringHelper.ConvertToInt(arr[1].Trim());
                        if (countdown < 1) { countdown = 1; }
                        else if (countdown > 10) { countdown = 10; }
                    }

                    CommandForTip commandTip = new CommandForTip()
                    {
                        ShowText = strContent,
                        Countdown = countdown
                    };

                    return commandTip;
                }
                else if (StringHelper.EqualsIgnoreCase(command, "{"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        Log.UserErr(string.Empty, GetType().Name, "", string.Format("Macro write error {0} command is {1}", '{', arr[0].Trim()));
                        return null;
                    }

                    return new CommandForRightBrackets() { };
                }
                else if (StringHelper.EqualsIgnoreCase(command, "}"))
                {
                    string[] arr = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                    if (arr.Length < 1)
                    {
                        Log.UserErr(string.Empty, GetType().Name, "", string.Format("Macro write error {0} command is {1}", '}', arr[0].Trim()));
                        return null;
                    }

                    return new CommandForLeftBrackets() { };
                }
                else if (StringHelper.EqualsIgnoreCase(command, "变量")
                    || StringHelper.EqualsIgnoreCase(command, "Var"))
                {
                    if (string.IsNullOrEmpty(param))
                        return null;
                    int sub_cmd_count = SubstringCount(param, "=");
                    // 判断 “变量” 命令是否存在 “=”
                    if (sub_cmd_count == 0)
                    {
                        //不存在
                        if (!VariableManagerAdd(ref variableManager, param))
                            return null;
                    }
                    else
                    {
                        //存在
                        string[] varCmd = param.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        if (varCmd != null && varCmd.Length > 0)
                        {
                            bool valueResult = false;
                            if (varCmd.Length == 2)
                            {
                                string[] varVarCmd = varCmd[1].Split(new string[] { MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE }, StringSplitOptions.RemoveEmptyEntries);
                                if (varVarCmd != null && varVarCmd.Length > 1)
                                {
                                    object cmdInitObject = InitBoolCommand(varVarCmd);
                                    if (cmdInitObject != null)
                                    {
                                        if (!VariableManagerAdd(ref variableManager, varCmd[0]))
                                            return null;
                                        return new CommandForVar(VarModeEnum.Find, false)
                                        {
                                            Variable = varCmd[0].ToLower().Trim(),
                                            FindVal = cmdInitObject,
                                        };
                                    }
                                }
                                else if (varVarCmd != null && varVarCmd.Length == 1)
                                {
                                    //看看可不可以分析出.全局变量
                                    int subGlobal_cmd_count = SubstringCount(varCmd[1], ".");
                                    if (subGlobal_cmd_count == 1)
                                    {
                                        if (varCmd[1].ToLower().Contains("GlobalVar".ToLower()) ||
                                            varCmd[1].ToLower().Contains("全局变量".ToLower()))
                                        {
                                            varVarCmd = varCmd[1].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                            if (varVarCmd != null && varVarCmd.Length == 2)
                                            {
                                                if (!VariableManagerAdd(ref variableManager, varCmd[0]))
                                                    return null;
                                                return new CommandForVar(VarModeEnum.GloBal, false)
                                                {
                                                    Variable = varCmd[0].ToLower().Trim(),
                                                    GlobalVal = varVarCmd[1].ToLower().Trim()
                                                };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A variable can be assigned from another only if that one
                                        // was declared on an earlier line of the same entry,
                                        // because the check runs during the parse.
                                        if (variableManager != null && variableManager.ContainsKey(varVarCmd[0].ToLower().Trim()))
                                        {
                                            if (!VariableManagerAdd(ref variableManager, varCmd[0]))
                                                return null;
                                            return new CommandForVar(VarModeEnum.AssVar, false)
                                            {
                                                Variable = varCmd[0].ToLower().Trim(),
                                                AssVarVal = varVarCmd[0].ToLower().Trim(),
                                            };
                                        }
                                        else if (GlobalVariableManager != null && GlobalVariableManager.ContainsKey(varVarCmd[0].ToLower().Trim()))
                                        {
                                            if (!VariableManagerAdd(ref variableManager, varCmd[0]))
                                                return null;
                                            return new CommandForVar(VarModeEnum.AssGloVar, false)
                                            {
                                                Variable = varCmd[0].ToLower().Trim(),
                                                AssGloVarVal = varVarCmd[0].ToLower().Trim(),
                                            };
                                        }
                                        else
                                            valueResult = StringHelper.ParseBool(varVarCmd[0], false);
                                    }
                                }
                            }
                            // A plain value ends here: the variable is registered with the parsed
                            // bool and no run-time command is made. A value with more than one '='
                            // part also ends here, registered as false.
                            if (!VariableManagerAdd(ref variableManager, varCmd[0], valueResult))
                                return null;
                        }
                    }
                }
                else if (StringHelper.EqualsIgnoreCase(command, "全局变量")
                    || StringHelper.EqualsIgnoreCase(command, "GlobalVar"))
                {
                    if (string.IsNullOrEmpty(param))
                        return null;
                    int sub_cmd_count = SubstringCount(param, "=");
                    // 判断 “变量” 命令是否存在 “=”
                    if (sub_cmd_count == 0)
                    {
                        //不存在
                        if (!GlobalVariableManagerAdd(GlobalVariableManager, param))
                            return null;
                    }
                    else
                    {
                        //存在
                        string[] varCmd = param.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        if (varCmd != null && varCmd.Length > 0)
                        {
                            bool valueResult = false;
                            if (varCmd.Length == 2)
                            {
                                string[] varVarCmd = varCmd[1].Split(new string[] { MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE }, StringSplitOptions.RemoveEmptyEntries);
                                if (varVarCmd != null && varVarCmd.Length > 1)
                                {
                                    object cmdInitObject = InitBoolCommand(varVarCmd);
                                    if (cmdInitObject != null)
                                    {
                                        if (varCmd[0].First().Equals('.'))
                                        {
                                            string globalvar = varCmd[0].Replace(".", "").ToLower().Trim();
                                            if (!string.IsNullOrEmpty(globalvar))
                                            {
                                                return new CommandForVar(VarModeEnum.Find, true)
                                                {
                                                    Variable = globalvar,
                                                    FindVal = cmdInitObject,
                                                };
                                            }
                                            return null;
                                        }

                                        if (!GlobalVariableManagerAdd(GlobalVariableManager, varCmd[0]))
                                            return null;
                                        return new CommandForVar(VarModeEnum.Find, true)
                                        {
                                            Variable = varCmd[0].ToLower().Trim(),
                                            FindVal = cmdInitObject,
                                        };
                                    }
                                }
                                else if (varVarCmd != null && varVarCmd.Length == 1)
                                {
                                    //看看可不可以分析出.全局变量
                                    int subGlobal_cmd_count = SubstringCount(varCmd[1], ".");
                                    if (subGlobal_cmd_count == 1)
                                    {
                                        if (varCmd[1].ToLower().Contains("GlobalVar".ToLower()) ||
                                            varCmd[1].ToLower().Contains("全局变量".ToLower()))
                                        {
                                            varVarCmd = varCmd[1].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                            if (varVarCmd != null && varVarCmd.Length == 2)
                                            {
                                                if (varCmd[0].First().Equals('.'))
                                                {
                                                    string globalvar = varCmd[0].Replace(".", "").ToLower().Trim();
                                                    if (!string.IsNullOrEmpty(globalvar))
                                                    {
                                                        return new CommandForVar(VarModeEnum.GloBal, true)
                                                        {
                                                            Variable = globalvar,
                                                            GlobalVal = varVarCmd[1].ToLower().Trim()
                                                        };
                                                    }
                                                    return null;
                                                }
                                                if (!GlobalVariableManagerAdd(GlobalVariableManager, varCmd[0], valueResult))
                                                    return null;
                                                return new CommandForVar(VarModeEnum.GloBal, true)
                                                {
                                                    Variable = varCmd[0].ToLower().Trim(),
                                                    GlobalVal = varVarCmd[1].ToLower().Trim()
                                                };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (varCmd[0].First().Equals('.'))
                                        {
                                            string globalvar = varCmd[0].Replace(".", "").ToLower().Trim();
                                            if (!string.IsNullOrEmpty(globalvar))
                                            {
                                                // In the dotted form a plain value is kept as
                                                // lowercased text in DefualtVal, whereas other paths
                                                // store a parsed bool.
                                                return new CommandForVar(VarModeEnum.Defualt, true)
                                                {
                                                    Variable = globalvar,
                                                    DefualtVal = varVarCmd[0].ToLower().Trim(),
                                                };
                                            }
                                            return null;
                                        }
                                        if (variableManager != null && variableManager.ContainsKey(varVarCmd[0].ToLower().Trim()))
                                        {
                                            if (!GlobalVariableManagerAdd(GlobalVariableManager, varCmd[0], valueResult))
                                                return null;
                                            return new CommandForVar(VarModeEnum.AssVar, true)
                                            {
                                                Variable = varCmd[0].ToLower().Trim(),
                                                AssVarVal = varVarCmd[0].ToLower().Trim(),
                                            };
                                        }
                                        else if (GlobalVariableManager != null && GlobalVariableManager.ContainsKey(varVarCmd[0].ToLower().Trim()))
                                        {
                                            if (!GlobalVariableManagerAdd(GlobalVariableManager, varCmd[0], valueResult))
                                                return null;
                                            return new CommandForVar(VarModeEnum.AssGloVar, true)
                                            {
                                                Variable = varCmd[0].ToLower().Trim(),
                                                AssGloVarVal = varVarCmd[0].ToLower().Trim(),
                                            };
                                        }
                                        else
                                            valueResult = StringHelper.ParseBool(varVarCmd[0], false);
                                    }
                                }
                            }
                            if (!GlobalVariableManagerAdd(GlobalVariableManager, varCmd[0], valueResult))
                                return null;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(param))
                {
                    bool isValue = false;
                    bool isGlobal = false;
                    if (variableManager != null && variableManager.ContainsKey(command.ToLower().Trim()))
                    {
                        isValue = true;
                    }
                    if (GlobalVariableManager != null && GlobalVariableManager.ContainsKey(command.ToLower()))
                    {
                        isGlobal = true;
                    }

                    if (isValue | isGlobal)
                    {
                        int sub_cmd_count = SubstringCount(param, "=");
                        if (sub_cmd_count > 0)
                        {
                            string[] varCmd = param.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                            if (varCmd != null && varCmd.Length == 1)
                            {
                                string[] varVarCmd = varCmd[0].Split(new string[] { MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE }, StringSplitOptions.RemoveEmptyEntries);
                                if (varVarCmd != null && varVarCmd.Length > 1)
                                {
                                    object cmdInitObject = InitBoolCommand(varVarCmd);
                                    if (cmdInitObject != null)
                                    {
                                        return new CommandForVar(VarModeEnum.Find, isGlobal)
                                        {
                                            Variable = command.ToLower().Trim(),
                                            FindVal = cmdInitObject,
                                        };
                                    }
                                }
                                else if (varVarCmd != null && varVarCmd.Length == 1)
                                {
                                    //看看可不可以分析出.全局变量
                                    int subGlobal_cmd_count = SubstringCount(varCmd[0], ".");
                                    if (subGlobal_cmd_count == 1)
                                    {
                                        if (varCmd[0].ToLower().Contains("GlobalVar".ToLower()) ||
                                            varCmd[0].ToLower().Contains("全局变量".ToLower()))
                                        {
                                            varVarCmd = varCmd[0].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                                            if (varVarCmd != null && varVarCmd.Length == 2)
                                            {
                                                string globalvarStr = varVarCmd[1].ToLower().Trim();
                                                return new CommandForVar(VarModeEnum.GloBal, isGlobal)
                                                {
                                                    Variable = command.ToLower().Trim(),
                                                    GlobalVal = globalvarStr
                                                };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (variableManager != null && variableManager.ContainsKey(varVarCmd[0].ToLower().Trim()))
                                        {
                                            return new CommandForVar(VarModeEnum.AssVar, isGlobal)
                                            {
                                                Variable = command.ToLower().Trim(),
                                                AssVarVal = varVarCmd[0].ToLower().Trim(),
                                            };
                                        }
                                        else if (GlobalVariableManager != null && GlobalVariableManager.ContainsKey(varVarCmd[0].ToLower().Trim()))
                                        {
                                            return new CommandForVar(VarModeEnum.AssGloVar, isGlobal)
                                            {
                                                Variable = command.ToLower().Trim(),
                                                AssGloVarVal = varVarCmd[0].ToLower().Trim(),
                                            };
                                        }
                                        else
                                        {
                                            bool valueResult = StringHelper.ParseBool(varVarCmd[0], false);
                                            return new CommandForVar(VarModeEnum.Defualt, isGlobal)
                                            {
                                                Variable = command.ToLower().Trim(),
                                                DefualtVal = valueResult
                                            };
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A known variable name without '=' in its parameter is logged as a
                            // write error and no command is made.
                            Log.UserErr(string.Empty, GetType().Name, "", string.Format("Macro write error {0} command is {1}", '}', param.Trim()));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "Parse Commadn Trigger Init Err:" + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Creates the entry's variable table on first use; the ref parameter gives the new table
        /// to the caller. The name is stored lowercased and trimmed with the given start value. The
        /// presence check uses param as passed, and a hit returns false after a warning.
        /// </summary>
        private bool VariableManagerAdd(ref ConcurrentDictionary<string, object> variableManager, string param, bool result = false)
        {
            if (variableManager == null)
            {
                variableManager = new ConcurrentDictionary<string, object>();
            }
            if (!variableManager.ContainsKey(param))
            {
                variableManager.TryAdd(param.ToLower().Trim(), result);
            }
            else
            {
                Log.UserWarning(string.Empty, GetType().Name, "", "Parse command warning: contains same variable = [ " + param + " ]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as VariableManagerAdd for globals. Callers pass GlobalVariableManager, whose getter
        /// never returns null.
        /// </summary>
        private bool GlobalVariableManagerAdd(ConcurrentDictionary<string, object> variableManager, string param, bool result = false)
        {
            if (variableManager == null)
            {
                variableManager = new ConcurrentDictionary<string, object>();
            }
            if (!variableManager.ContainsKey(param))
            {
                variableManager.TryAdd(param.ToLower().Trim(), result);
            }
            else
            {
                Log.UserWarning(string.Empty, GetType().Name, "", "Parse command warning: contains same global variable = [ " + param + " ]");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts non-overlapping occurrences from the length lost when they are removed: "a=b=c"
        /// with "=" gives (5-3)/1 = 2. Zero means the substring is absent.
        /// </summary>
        private int SubstringCount(string str, string substring)
        {
            if (str.Contains(substring))
            {
                string replaceString = str.Replace(substring, "");
                return (str.Length - replaceString.Length) / substring.Length;
            }
            return 0;
        }

        // 简单找图,checkball5.png,1,0.75,0-0
        private object InitBoolCommand(string[] pars)
        {
            // Builds a search command from a value split into parts, where the first part names
            // the search. SimpleFI needs parts 1–4 in the same order as the SimpleFI line command.
            // MultiplePointsFC needs parts 1–2 and scales its offsets the same way as the
            // MultiplePointsFC line. Any other name returns null. Missing parts make the indexing
            // throw, and ParseCmdTriggerInit then drops the whole command.
            string command = pars[0];
            if (StringHelper.EqualsIgnoreCase(command, "简单找图")
                    || StringHelper.EqualsIgnoreCase(command, "SimpleFI"))
            {
                string imgName = string.Empty;
                float sim = 0.75f;
                string size = "0";
                string loc = "0";
                if (string.IsNullOrEmpty(pars[1])) return null; else { imgName = pars[1].Trim().ToLower(); }
                if (string.IsNullOrEmpty(pars[2])) return null; else { sim = StringHelper.ObjectToFloat(pars[2].Trim().ToLower()); }
                if (string.IsNullOrEmpty(pars[3])) return null; else { size = pars[3].Trim().ToLower(); }
                if (string.IsNullOrEmpty(pars[4])) return null; else { loc = pars[4].Trim().ToLower(); }
                Mat findMat = InitMacroControlForImageSeek(imgName);
                if (findMat == null) { return null; }
                Constants.addDataToTable(imgNameMatDictionary, imgName, findMat);
                IsConfigImageSeekOrColor = true;
                return new CommandForSimpleFindImage()
                {
                    ImageName = imgName,
                    Sim = sim,
                    GirdSize = GridSizeConverter(size),
                    GridLoc = GridLocConverter(loc),
                    CommandName = command,
                };
            }
            else if (StringHelper.EqualsIgnoreCase(command, "多点找色")
                    || StringHelper.EqualsIgnoreCase(command, "MultiplePointsFC"))
            {
                if (string.IsNullOrEmpty(pars[1])
                            || string.IsNullOrEmpty(pars[2]))
                {
                    return null;
                }
                string[] mainColorStr = pars[1].Trim().ToLower().Split(':');
                if (!(mainColorStr.Length == 4
                    && !string.IsNullOrEmpty(mainColorStr[0])
                    && !string.IsNullOrEmpty(mainColorStr[1])
                    && !string.IsNullOrEmpty(mainColorStr[2])
                    && !string.IsNullOrEmpty(mainColorStr[3])))
                {
                    return null;
                }

                string[] multiplePointsArr = pars[2].Trim().ToLower().Split('+');
                if (multiplePointsArr.Length == 0)
                {
                    return null;
                }
                //720
                int sw = controlMode.getStorageFileResolutionW();
                int sh = controlMode.getStorageFileResolutionH();
                int mw = controlMode.MobileWidth;
                int mh = controlMode.MobileHeight;
                if ((sw < sh && mw > mh) || (sw > sh && mw < mh))
                {
                    return null;
                }
                int sg = sw;
                if (sw > sh)
                {
                    sg = sh;
                }
                //计算其他分辨率转720的缩放比例
                sw = sw * 720 / sg;
                sh = sh * 720 / sg;

                //执行分辨率
                int mg = mw;
                if (mw > mh)
                {
                    mg = mh;
                }
                mw = mw * 720 / mg;
                mh = mh * 720 / mg;

                //计算执行分辨率到720分辨率的比例值
                double mswBcz = 1;
                double mshBcz = 1;
                if (!(sw == mw && sh == mh))
                {
                    mswBcz = mw * 1d / (sw * 1d);
                    mshBcz = mh * 1d / (sh * 1d);
                }

                int mappingW = mw;
                int mappingH = mh;

                int targetW = mw * 480 / 720;
                int targetH = mh * 480 / 720;

                var tmpClass = new CommandForFindMultiplePointsColor()
                {
                    ColorStr = pars[1],
                    CommandName = command,
                };
                tmpClass.ColorArgb.A = Convert.ToByte(mainColorStr[0]);
                tmpClass.ColorArgb.R = Convert.ToByte(mainColorStr[1]);
                tmpClass.ColorArgb.G = Convert.ToByte(mainColorStr[2]);
                tmpClass.ColorArgb.B = Convert.ToByte(mainColorStr[3]);
                foreach (string multiplePointStr in multiplePointsArr)
                {
                    string[] multiplePointOffsetXY = multiplePointStr.Trim().Split(':');
                    if (multiplePointOffsetXY.Length != 2)
                    {
                        continue;
                    }

                    double offsetX = StringHelper.ConvertToInt(multiplePointOffsetXY[0]) * mswBcz;
                    double offsetY = StringHelper.ConvertToInt(multiplePointOffsetXY[1]) * mshBcz;

                    offsetX = offsetX * targetW * 1d / mappingW * 1d;
                    offsetY = offsetY * targetH * 1d / mappingH * 1d;

                    tmpClass.MultiplePoints.Add(new Point((int)offsetX, (int)offsetY));
                    tmpClass.MultiplePoints.Add(new Point((int)offsetX - 2, (int)offsetY));
                    tmpClass.MultiplePoints.Add(new Point((int)offsetX - 3, (int)offsetY));
                }

                IsConfigImageSeekOrColor = true;
                return tmpClass;
            }
            else return null;
        }

        // 获取按键 KeyCode
        public string GetKeyCodeByName(string name)
        {
            // Turns a key name from a script into a KeyCodeMap code string. "a+b" yields "code1 +
            // code2". Five fixed Chinese mouse and side-button names map to their KeyCodeMap
            // names, and any other name is capitalised by FirstCharToUpper first. An unknown name,
            // or a combination that is not exactly two non-empty parts, gives an empty string.
            StringBuilder sbTemp = new StringBuilder();
            if (name.Contains(GameHotkeyConstant.COMBINATION_SYMBOL))
            {
                string[] tmp = name.Split('+');
                if (tmp.Length == 2 && !StringHelper.IsNullOrEmpty(tmp[0]) && !StringHelper.IsNullOrEmpty(tmp[1]))
                {
                    string keyOne = FirstCharToUpper(tmp[0]);
                    string keyTwo = FirstCharToUpper(tmp[1]);
                    int tmpOne = KeyCodeMap.getKeyCode(keyOne);
                    int tmpTwo = KeyCodeMap.getKeyCode(keyTwo);
                    if (-1 == tmpOne)
                    {
                        sbTemp.Append("js key keyCode not exist. codeOne = ");
                        sbTemp.Append(tmpOne);
                        Log.UserWarning(string.Empty, GetType().Name, "", sbTemp.ToString());
                        sbTemp.Clear();
                        return string.Empty;
                    }
                    if (-1 == tmpTwo)
                    {
                        sbTemp.Append("js key keyCode not exist. codeTwo = ");
                        sbTemp.Append(tmpTwo);
                        Log.UserWarning(string.Empty, GetType().Name, "", sbTemp.ToString());
                        sbTemp.Clear();
                        return string.Empty;
                    }
                    sbTemp.Append(tmpOne);
                    sbTemp.Append(" + ");
                    sbTemp.Append(tmpTwo);
                    return sbTemp.ToString();
                }
            }
            else
            {
                string keyStr = string.Empty;
                if ("鼠标中键".Equals(name))
                {
                    keyStr = "M&m";
                }
                else if ("鼠标右键".Equals(name))
                {
                    keyStr = "R&m";
                }
                else if ("鼠标左键".Equals(name))
                {
                    keyStr = "L&m";
                }
                else if ("侧键前".Equals(name))
                {
                    keyStr = "Side2";
                }
                else if ("侧键后".Equals(name))
                {
                    keyStr = "Side1";
                }
                else
                {
                    keyStr = FirstCharToUpper(name);
                }
                int tmpOne = KeyCodeMap.getKeyCode(keyStr);
                if (-1 == tmpOne)
                {
                    sbTemp.Append("js key keyCode not exist. codeSingle = ");
                    sbTemp.Append(tmpOne);
                    Log.UserWarning(string.Empty, GetType().Name, "", sbTemp.ToString());
                    sbTemp.Clear();
                    return string.Empty;
                }
                sbTemp.Append(tmpOne);
                return sbTemp.ToString();
            }
            return string.Empty;
        }

        public static string FirstCharToUpper(string input)
        {
            // Upper-cases the first character and lower-cases the rest: "ctrl" becomes "Ctrl",
            // "SPACE" becomes "Space", "a" becomes "A". The input must be non-empty, since First()
            // throws on an empty string.
            string result = input;
            if (input.Length > 1)
            {
                result = input.First().ToString().ToUpper() + input.Substring(1).ToLower();
            }
            else
            {
                result = input.First().ToString().ToUpper();
            }
            return result;
        }

        private void InitJsonForMacroSmartKeys()
        {
            // Loads the current app's smart-key JSON into _macroSmartKeysJson. A missing or empty
            // file, or a parse error, leaves it null, because InitClear set it null before Init
            // called this. The short FindImage form then yields no commands.
            try
            {
                string staticFilePath = controlMode.GetCurApkSmartKeyLocalFilePath(SmartMatchConstant.macroSmartKeys);
                if (string.IsNullOrEmpty(staticFilePath))
                {
                    Log.SystemWarning(string.Empty, GetType().Name, "", "init json for macro smart key file not find...");
                    return;
                }
                string jsonCfg = File.ReadAllText(staticFilePath);
                if (string.IsNullOrEmpty(jsonCfg))
                {
                    Log.SystemWarning(string.Empty, GetType().Name, "", "init json for macro smart key jsonCfg is empty...");
                    return;
                }
                _macroSmartKeysJson = JsonConvert.DeserializeObject<JObject>(jsonCfg);
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "init json for macro smart key error..." + e.Message);
            }
        }

        public float GetDirectionPolygonLocation(float multiple, bool isRunFast)
        {
            // Same clamp and mapping as DirectionRun and DirectionWalk: multiple 3 gives 130 when
            // running and 30 when walking; 0.5 is raised to 1 and 15 is cut to 10.
            if (multiple < 1f) multiple = 1f;
            if (multiple > 10) multiple = 10f;

            return isRunFast ? multiple * 10 + 100f : multiple * 10f;
        }

        public bool sendMacroPressKey(string keyCode)
        {
            // Acts only when the key is not yet recorded in the control mode's operInput, so
            // repeated key-down events while a key is held do not start it again. Smart keys are
            // checked first, then line macros, then script engines. Each requires isVipOne and
            // otherwise returns false without recording the key. The key is recorded before its
            // handler starts, which lets sendMacroReleaseKey find it.
            if (!Constants.ContainKeyInTag(getControlMode().getOperInput(), keyCode))
            {
                if (getSmartKeyList().ContainsKey(keyCode))
                {
                    if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    getControlMode().setOperInput(keyCode);
                    if (getSmartKeyList().ContainsKey(keyCode))
                    {
                        getSmartKeyList()[keyCode].startImageSeek();
                        // Marks that a macro ran, so the next DoTypeFix tick sends its message.
                        _isNeedFixed = true;
                    }
                    return true;
                }
                else if (getMacroKeyList().ContainsKey(keyCode))
                {
                    if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    getControlMode().setOperInput(keyCode);
                    var item = getMacroKeyList()[keyCode];
                    if (item != null)
                    {
                        item.Press();
                        _isNeedFixed = true;
                        return true;
                    }
                }
                else if (JSEngineDict.ContainsKey(keyCode))
                {
                    if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    getControlMode().setOperInput(keyCode);
                    var item = JSEngineDict[keyCode];
                    if (item != null)
                    {
                        item.Press();
                        _isNeedFixed = true;
                        return true;
                    }
                }
            }

            return false;
        }

        public void DoTypeFix(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer thread and sends "#Macro" only when the connection manager exists
            // and a macro key was used since the last send. Setting Interval on a running
            // System.Timers.Timer restarts the countdown, so the next tick comes a fresh 120–240 s
            // later.
            if (controlMode.getMainFrame() != null && controlMode.getMainFrame().ConnectControlManager != null && _isNeedFixed)
            {
                controlMode.getMainFrame().ConnectControlManager.SendMulitTouchType("#Macro");
                _timer.Interval = RandomTool.Instance.RandomInt(120000, 240000).Value;
                _isNeedFixed = false;
            }
        }


        public bool sendMacroReleaseKey(string keyCode)
        {
            // Acts only for keys recorded by sendMacroPressKey. The key is removed from operInput
            // before the release runs, so the next key-down can start it again. Only line macros
            // and script engines are released here; smart-key entries are not handled by this
            // method.
            if (Constants.ContainKeyInTag(getControlMode().getOperInput(), keyCode))
            {
                if (getMacroKeyList().ContainsKey(keyCode))
                {
                    if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    Constants.RemoveKeyFromBag(getControlMode().getOperInput(), keyCode);
                    var item = getMacroKeyList()[keyCode];
                    if (item != null)
                    {
                        item.Relaease();
                        return true;
                    }
                }
                else if (JSEngineDict.ContainsKey(keyCode))
                {
                    if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    Constants.RemoveKeyFromBag(getControlMode().getOperInput(), keyCode);
                    var item = JSEngineDict[keyCode];
                    if (item != null)
                    {
                        item.Release();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears each smart-key matcher, then empties the table. It also stops the WildernessBrawl
        /// centre image seek, if the control mode has one.
        /// </summary>
        public void stopMacroSmartImageSeek()
        {
            if (getSmartKeyList() != null && getSmartKeyList().Count > 0)
            {
                foreach (var item in getSmartKeyList().Values)
                {
                    item.clearAll();
                }
                getSmartKeyList().Clear();
            }
            if (controlMode.WildernessBrawlCenterPosImageSeekEle != null)
            {
                controlMode.WildernessBrawlCenterPosImageSeekEle.ControlImageSeekInitClearStop("CLEARANDSTOP");
            }
        }

        /// <summary>
        /// Builds one image matcher per stored smart-key entry. Init calls this after parsing, so
        /// MacroSmartImageSeekDictionary is complete by then.
        /// </summary>
        public void startMacroSmartImageSeek()
        {
            if (MacroSmartImageSeekDictionary.Count > 0)
            {
                foreach (var item in MacroSmartImageSeekDictionary)
                {
                    Constants.addDataToTable(getSmartKeyList(), item.Key, distributeImageSeekCommand(item.Key, item.Value));
                }
            }
        }

        /// <summary>
        /// Reads the stored entry text again and uses only its SmartKey lines. Each line gives an
        /// image name and an optional key name, which defaults to the entry key: "SmartKey,door,F"
        /// matches image "door" to key "F". Lines with more than two arguments are skipped, and
        /// unrecognised lines are logged again here. The matcher starts seeking only when at least
        /// one match was set up, i.e. KeyMatches is not null.
        /// </summary>
        private MacroSmartImageSeek distributeImageSeekCommand(string keyCode, string cmd)
        {
            MacroSmartImageSeek macroSmartImageSeek = new MacroSmartImageSeek(getControlMode());
            if (StringHelper.IsNullOrEmpty(cmd))
            {
                return macroSmartImageSeek;
            }
            string cmdShield = cmd;
            if (cmd.Contains("\\n")) cmdShield = cmd.Replace("\\n", "\n");
            string[] commands = System.Text.RegularExpressions.Regex.Split(cmdShield, MacroConstant.MACRO_COMMAND_LINE_BREAK, RegexOptions.IgnoreCase);
            foreach (var line in commands)
            {
                if (StringHelper.IsNullOrEmpty(line))
                {
                    continue; // skip this line if blank
                }
                var match = MacroConstant.checkValidCmd(line);
                if (match != null)
                {
                    var command = match.Groups[1].Value.Trim();
                    if (StringHelper.EqualsIgnoreCase(command, "智能按键")
                        || StringHelper.EqualsIgnoreCase(command, "SmartKey"))
                    {
                        var param = match.Groups[2].Value.Trim();
                        if (param != null)
                        {
                            param = param.Trim();
                        }
                        string[] tmp = (param == null) ? new string[0] : System.Text.RegularExpressions.Regex.Split(param, MacroConstant.MACRO_COMMAND_SEPARATOR, RegexOptions.IgnoreCase);
                        if (tmp.Length <= 2)
                        {
                            try
                            {
                                string imgName = null;
                                string keyName = keyCode;
                                if (!StringHelper.IsNullOrEmpty(tmp[0])) { imgName = tmp[0].Trim(); }
                                if (tmp.Length != 2) { keyName = keyCode; }
                                else
                                {
                                    if (!StringHelper.IsNullOrEmpty(tmp[1])) { keyName = tmp[1].Trim(); }
                                }
                                macroSmartImageSeek.initSmartMatcheElement(imgName, keyName);
                            }
                            catch (Exception)
                            {
                                formatExpForCommand(command, tmp[0] + "," + tmp[1]);
                            }
                        }
                    }
                }
                else
                {
                    invalidCommand(line);
                }
            }
            if (macroSmartImageSeek.KeyMatches != null)
            {
                macroSmartImageSeek.initMacroImageSeek();
            }
            return macroSmartImageSeek;
        }

        private object _smartKeyInitLock = new object();

        public void doSmartKeyInit()
        {
            lock (_smartKeyInitLock)
            {
            }
        }

        private void addCmdToList(List<object> press, List<object> release, bool isPressed, bool isReleased, object commands)
        {
            // Files a parsed command and its automatic counterpart. PressDown with id 0 goes to
            // press, with ReleaseUp(0) added to release. Key goes to press, with a ReleaseKeyCode
            // for the same code string. Direction run or walk adds DirectionRelease. AimAutoAdjust
            // and GetAimDynamicAdjustParm add AimAutoAdjustRelease. Paired commands ignore the
            // PressKeyboard and ReleaseKeyboard mode.
            if (commands is CommandForPressDown)
            {
                var item = commands as CommandForPressDown;
                if (item != null)
                {
                    press.Add(commands);
                    release.Add(new CommandForReleaseUp("ReleaseUp", item.PressDownNumFlag));
                }
            }
            else if (commands is CommandForPressKeyCode)
            {
                var item = commands as CommandForPressKeyCode;
                if (item != null)
                {
                    press.Add(commands);
                    release.Add(new CommandForReleaseKeyCode(item.KeyCodeStr));
                }
            }
            else if (commands is CommandForDirectionRunFast ||
               commands is CommandForDirectionWalkSlowly)
            {
                press.Add(commands);
                release.Add(new CommandForDirectionRelease());
            }
            else if (commands is CommandForAimAutoAdjust ||
               commands is CommandForGetAimDynamicAdjustParm)
            {
                press.Add(commands);
                release.Add(new CommandForAimAutoAdjustRelease());
            }
            else
            {
                // Unpaired commands go to the press list unless only the ReleaseKeyboard mode is
                // on. ParseCmd always sets the two flags in opposite pairs or leaves both false.
                if ((isPressed && !isReleased) || !isPressed && !isReleased)
                {
                    press.Add(commands);
                }
                else if (!isPressed & isReleased)
                {
                    release.Add(commands);
                }
            }
        }

        public Mat InitMacroControlForImageSeek(string imgName)
        {
            // The image file name is the name plus SMART_MATCH_FIND_IMAGE_SUFFIX, resolved in the
            // current app's smart-key folder. A missing file gives null, and callers then drop
            // their command.
            string targetFile = imgName + SmartMatchConstant.SMART_MATCH_FIND_IMAGE_SUFFIX;
            string staticFilePath = controlMode.GetCurApkSmartKeyLocalFilePath(targetFile);
            if (string.IsNullOrEmpty(staticFilePath))
            {
                Log.UserDebug(string.Empty, GetType().Name, "", "init macro control for image seek 【" + imgName + "】 not find...");
                return null;
            }

            return handleCNPathDecryptImage(staticFilePath);
        }

        public Mat handleCNPathImage(string imagePath)
        {
            // Reads the whole file through a FileStream and decodes it with System.Drawing, so
            // OpenCV never opens the path itself and the file is closed before decoding.
            FileStream fs1 = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
            int byteLength = (int)fs1.Length;
            byte[] fileBytes = new byte[byteLength];
            try
            {
                fs1.Read(fileBytes, 0, byteLength);
            }
            finally
            {
                fs1.Dispose();
                fs1.Close();
                fs1 = null;
            }
            MemoryStream msImage = new MemoryStream(fileBytes);
            System.Drawing.Image img = System.Drawing.Image.FromStream(msImage);
            // An Image decoded from a stream needs that stream kept open, so a Bitmap copy is
            // taken before the stream is disposed.
            var bitmap = new Bitmap(img);
            msImage.Dispose();
            System.Array.Clear(fileBytes, 0, byteLength);
            fileBytes = null;
            Mat mat = BitmapSourceConverter.ToMat(BitmapSourceConverter.ToBitmapSource(bitmap));

            // Shrinks the image to 480/720 of its size with integer maths: 300×150 becomes
            // 200×100, and 100×50 becomes 66×33.
            Size sizeTmp = new Size();
            sizeTmp.Width = mat.Width * 480 / 720;
            sizeTmp.Height = mat.Height * 480 / 720;
            Cv2.Resize(mat, mat, sizeTmp);

            bitmap.Dispose();
            img.Dispose();

            return mat;
        }

        public Mat handleCNPathDecryptImage(string imagePath)
        {
            MemoryStream ms1 = null;
            // Decrypts the file into memory, decodes it, and copies it into a Bitmap before the
            // stream is closed, as an Image built from a stream needs.
            // InitMacroControlForImageSeek uses this for every reference image, so all of them are
            // shrunk by 480/720 below.
            EvlaZo.Helper.Encrypt.FileEncryptTools.Decrypt(imagePath, out ms1);
            System.Drawing.Image img = System.Drawing.Image.FromStream(ms1);

            var bitmap = new Bitmap(img);
            ms1.Dispose();
            ms1.Close();
            // ToMat gives CV_8UC3 for 24-bit files and CV_8UC4 otherwise, so the channel count of
            // a reference Mat follows its file format.
            Mat mat = ToMat(bitmap);

            Size sizeTmp = new Size();
            sizeTmp.Width = mat.Width * 480 / 720;
            sizeTmp.Height = mat.Height * 480 / 720;
            Cv2.Resize(mat, mat, sizeTmp);

            bitmap.Dispose();
            img.Dispose();

            return mat;
        }

        public static unsafe Mat ToMat(Bitmap bitmap)
        {
            // Copies the pixels row by row into a new Mat. The types are CV_8UC3 for 24-bit RGB
            // and CV_8UC4 for 32-bit ARGB, and GDI+ byte order (BGR or BGRA) matches OpenCV's
            // default.
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));

            // When the input is already 24-bit RGB or 32-bit ARGB, ConvertToSupportedFormat
            // returns it unchanged, so this using block disposes the caller's bitmap. Callers must
            // not use that bitmap afterwards.
            using (var formatted = ConvertToSupportedFormat(bitmap))
            {
                var rect = new Rectangle(0, 0, formatted.Width, formatted.Height);
                var data = formatted.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, formatted.PixelFormat);
                try
                {
                    MatType type;
                    int channels;
                    switch (formatted.PixelFormat)
                    {
                        case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                            type = MatType.CV_8UC3;
                            channels = 3;
                            break;
                        case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                        case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                            type = MatType.CV_8UC4;
                            channels = 4;
                            break;
                        default:
                            throw new NotSupportedException("仅支持 24bppRGB 或 32bppARGB 格式");
                    }

                    Mat mat = new Mat(formatted.Height, formatted.Width, type);
                    // GDI+ pads each row to a multiple of 4 bytes while a new Mat row is exactly
                    // width*channels. A 101 px wide 24-bit image has source stride 304 but Mat
                    // rows of 303 bytes, so a single block copy would skew the image.
                    int srcStride = data.Stride;
                    int dstStride = mat.Width * channels;

                    byte* srcPtr = (byte*)data.Scan0.ToPointer();
                    byte* dstPtr = (byte*)mat.Data.ToPointer();

                    for (int y = 0; y < mat.Height; y++)
                    {
                        Buffer.MemoryCopy(
                            source: srcPtr + y * srcStride,
                            destination: dstPtr + y * dstStride,
                            destinationSizeInBytes: dstStride,
                            sourceBytesToCopy: dstStride);
                    }

                    return mat;
                }
                finally
                {
                    formatted.UnlockBits(data);
                }
            }
        }

        private static Bitmap ConvertToSupportedFormat(Bitmap original)
        {
            // Other formats, such as 8-bit indexed or 48-bit images, are drawn onto a new 32-bit
            // ARGB canvas, so ToMat only ever sees the formats it handles.
            if (original.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb ||
                original.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                return original;
            }

            Bitmap converted = new Bitmap(original.Width, original.Height,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(converted))
            {
                g.DrawImage(original, 0, 0);
            }
            return converted;
        }

        /// <summary>
        /// A tap: touch down at pos and then release under the same key, with no delay between
        /// them.
        /// </summary>
        public void StartMacroClickPoint(Point pos, string keyCode)
        {
            controlMode.GamePointReceiver.StartReceiver(keyCode, pos.X, pos.Y, PointStateTypes.Down);
            controlMode.GamePointReceiver.StartReceiver(keyCode, PointStateTypes.Release);
        }

        /// <summary>
        /// Holds the touch for delay milliseconds, with a minimum of 10, and blocks the calling
        /// thread for that time.
        /// </summary>
        public void StartMacroLongPress(Point pos, int delay, string keyCode)
        {
            if (delay < 10)
            {
                delay = 10;
            }
            controlMode.GamePointReceiver.StartReceiver(keyCode, pos.X, pos.Y, PointStateTypes.Down);
            Constants.Sleep(delay);
            controlMode.GamePointReceiver.StartReceiver(keyCode, PointStateTypes.Release);
        }

        /// <summary>
        /// The first point goes down and every further point is a move, each followed by that
        /// point's Delay. The method returns the last point sent, or Point.Empty when the list is
        /// empty or the slide was stopped before the first point. With releaseByKey the touch stays
        /// down for a later release; otherwise it is released even after a stop.
        /// </summary>
        public Point StartMacroTwoPointSlide(List<XYPoint> list, string keyCode, bool releaseByKey = false)
        {
            Point deepPoints = Point.Empty;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (StopSendPointSlide) { break; };
                    if (i == 0)
                    {
                        controlMode.GamePointReceiver.StartReceiver(keyCode, list[i].X, list[i].Y, PointStateTypes.Down);
                    }
                    else
                    {
                        controlMode.GamePointReceiver.StartReceiver(keyCode, list[i].X, list[i].Y, PointStateTypes.Move);
                    }
                    deepPoints.X = list[i].X;
                    deepPoints.Y = list[i].Y;
                    Constants.Sleep(list[i].Delay);
                }
                if (!releaseByKey)
                {
                    controlMode.GamePointReceiver.StartReceiver(keyCode, PointStateTypes.Release);
                }
            }
            return deepPoints;
        }

        #region 优化

        /// <summary>
        /// Name of the section profile currently loaded. ChangeSectionPressureGun skips a rebuild
        /// while the same name comes in again; InitClear and CloseCustomPressureGun clear it.
        /// </summary>
        public string SectionFlag { get; set; }

        /// <summary>
        /// Guards SectionList_PART between ChangeSectionPressureGun, which rebuilds the steps, and
        /// the section task, which walks them.
        /// </summary>
        public object SectionLock { get; set; }

        public Task AimCustomTask { get; private set; }

        public Task AimSectionTask { get; private set; }

        /// <summary>
        /// Cancelling this token ends both aim tasks and, through its registration, runs
        /// CloseCustomPressureGun.
        /// </summary>
        public CancellationTokenSource AimCustomCancelTokenSource { get; private set; }

        /// <summary>
        /// Gate for the continuous aim task. It is open while CheckPressureGunStatus finds every
        /// condition met, and the task closes it itself when aim is off.
        /// </summary>
        public ManualResetEvent CustomManualResetEvent { get; private set; }

        /// <summary>
        /// Each Set lets the section task make exactly one pass over the steps.
        /// </summary>
        public AutoResetEvent CustomAutoResetEvent { get; private set; }

        /// <summary>
        /// Section steps: the aim offset and per-move delay to use, and how long the step lasts
        /// (Delay). They are built by ChangeSectionPressureGun.
        /// </summary>
        public List<SectionGunPressMode> SectionList_PART { get; private set; }

        /// <summary>
        /// The aim task moves by (AimDynamicX, AimDynamicY) every AimDynamicDelay ms, by default 0
        /// right and 1 down every 30 ms. InitCustomPressureGun replaces these with saved values,
        /// and the section task overwrites them step by step.
        /// </summary>
        public int AimDynamicX { get; set; } = 0;

        public int AimDynamicY { get; set; } = 1;

        public int AimDynamicDelay { get; set; } = 30;

        public int AimDynamicCycles { get; set; } = 10000;

        public bool IsPauseGetAimDynamic { get; set; } = false;

        public bool IsPressureGun { get; set; } = false;

        public bool IsPressMouseLeft { get; set; } = false;

        public bool IsSectionPressMouseLeft { get; set; } = false;

        /// <summary>
        /// False while the section task is in a pass. CheckeSectionPressureGunStatus signals a new
        /// pass only when this is true, so presses during a pass do not queue another.
        /// </summary>
        public bool SectionRunComplete { get; set; } = true;

        /// <summary>
        /// Set when the section conditions stop holding; the section task checks it before every
        /// step and ends its pass.
        /// </summary>
        public bool SectionBreak { get; set; } = false;

        /// <summary>
        /// Makes both aim tasks return the next time they wake; only ClearCustomPressureGun sets
        /// it.
        /// </summary>
        public bool StopAllTask { get; set; } = false;

        public int BulletsNum { get; set; } = 30;

        /// <summary>
        /// Each task has its own stopwatch, so the two precise sleeps cannot reset each other's
        /// timing.
        /// </summary>
        private Stopwatch AimSectionSleepStopWatch = new Stopwatch();

        private Stopwatch AimCustomSleepStopWatch = new Stopwatch();

        /// <summary>
        /// Reused by CalGridImageSeekRect and returned by value (Rect is a struct), so each caller
        /// gets its own copy.
        /// </summary>
        private OpenCvSharp.Rect _gridRect;

        public void InitCustomPressureGun()
        {
            #region 
            // Saved values are read under the keys "0", "1", "30" and "10000" and parsed with
            // int.Parse. Saved text that is not a number throws here, inside the constructor.
            string d0 = controlMode.getMainFrame().MobileSettingValue.getSettingValue("0");
            if (!string.IsNullOrEmpty(d0))
            {
                AimDynamicX = int.Parse(d0);
            }
            string d1 = controlMode.getMainFrame().MobileSettingValue.getSettingValue("1");
            if (!string.IsNullOrEmpty(d1))
            {
                AimDynamicY = int.Parse(d1);
            }
            string d2 = controlMode.getMainFrame().MobileSettingValue.getSettingValue("30");
            if (!string.IsNullOrEmpty(d2))
            {
                AimDynamicDelay = int.Parse(d2);
            }
            string d3 = controlMode.getMainFrame().MobileSettingValue.getSettingValue("10000");
            if (!string.IsNullOrEmpty(d3))
            {
                AimDynamicCycles = int.Parse(d3);
            }
            #endregion
            StopAllTask = false;
            SectionBreak = false;
            SectionRunComplete = true;

            if (SectionLock == null) SectionLock = new object();
            SectionList_PART = new List<SectionGunPressMode>();
            AimCustomCancelTokenSource = new CancellationTokenSource();
            CustomManualResetEvent = new ManualResetEvent(false);
            CustomAutoResetEvent = new AutoResetEvent(false);
            // The callback runs synchronously inside Cancel, on the thread that cancels.
            AimCustomCancelTokenSource.Token.Register(CloseCustomPressureGun);
            // Continuous aim loop. It waits on the gate, then sends one aim move and sleeps
            // AimDynamicDelay. With the defaults that is about 33 moves per second of 1 px down.
            // While a section press is held it uses the precise AimCustomSleep, otherwise
            // Thread.Sleep. When aim is not open it closes its own gate and waits again.
            AimCustomTask = Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        if (AimCustomCancelTokenSource.IsCancellationRequested) { return; }

                        CustomManualResetEvent.WaitOne();

                        if (StopAllTask) { return; }

                        if (getControlMode().IsOpenAim())
                        {
                            getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE, AimDynamicX, AimDynamicY, GameAimSendTypes.ORIGINAL);
                            if (IsSectionPressMouseLeft)
                            {
                                AimCustomSleep(AimDynamicDelay);
                            }
                            else
                            {
                                Thread.Sleep(AimDynamicDelay);
                            }
                        }
                        else
                        {
                            CustomManualResetEvent.Reset();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr(string.Empty, GetType().Name, "", string.Format("Custom aim pressure gun exc err... info:[{0}]", ex));
                }

            }, AimCustomCancelTokenSource.Token);

            // Section loop. Each signal runs one pass over SectionList_PART under SectionLock.
            // Every step copies its offset and move delay into the AimDynamic values, which the
            // continuous task uses on its next move, and then holds for the step's Delay. The pass
            // stops early when the section press ends or SectionBreak is set.
            AimSectionTask = Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        if (AimCustomCancelTokenSource.IsCancellationRequested) { return; }

                        CustomAutoResetEvent.WaitOne();

                        SectionRunComplete = false;

                        SectionBreak = false;

                        if (StopAllTask) { return; }


                        // The lock is held for the whole pass, so ChangeSectionPressureGun waits
                        // until the pass ends before replacing the steps.
                        lock (SectionLock)
                        {
                            if (SectionList_PART != null && SectionList_PART.Count > 0)
                            {
                                for (int i = 0; i < SectionList_PART.Count; i++)
                                {
                                    var item = SectionList_PART[i];

                                    if (!IsSectionPressMouseLeft) { break; }

                                    if (SectionBreak) { break; }

                                    AimDynamicDelay = item.AimOffsetDelay;

                                    AimDynamicX = item.AimOffsetX;

                                    AimDynamicY = item.AimOffsetY;

                                    AimSectionSleep(item.Delay);
                                }
                            }
                        }

                        SectionRunComplete = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr(string.Empty, GetType().Name, "", string.Format("Custom aim pressure gun exc err... info:[{0}]", ex));
                }

            }, AimCustomCancelTokenSource.Token);
        }

        /// <summary>
        /// Sleeps milliseconds−16 with Thread.Sleep, whose resolution on Windows is about 15.6 ms
        /// by default, then yields until the stopwatch reaches the full time. For 50 ms that is a
        /// 34 ms sleep followed by yielding to 50 ms; times of 16 ms or less only yield.
        /// </summary>
        public void AimSectionSleep(int milliseconds)
        {
            if (AimSectionSleepStopWatch != null)
            {
                AimSectionSleepStopWatch.Reset();
                AimSectionSleepStopWatch.Start();
                int timeoutThreshold = milliseconds - 16;
                if (timeoutThreshold > 0)
                {
                    Thread.Sleep(timeoutThreshold);
                }
                while (AimSectionSleepStopWatch.ElapsedMilliseconds < milliseconds)
                {
                    Thread.Sleep(0);
                }
                AimSectionSleepStopWatch.Stop();
            }
        }

        /// <summary>
        /// Same hybrid sleep as AimSectionSleep, for the continuous aim task.
        /// </summary>
        public void AimCustomSleep(int milliseconds)
        {
            if (AimCustomSleepStopWatch != null)
            {
                AimCustomSleepStopWatch.Reset();
                AimCustomSleepStopWatch.Start();
                int timeoutThreshold = milliseconds - 16;
                if (timeoutThreshold > 0)
                {
                    Thread.Sleep(timeoutThreshold);
                }
                while (AimCustomSleepStopWatch.ElapsedMilliseconds < milliseconds)
                {
                    Thread.Sleep(0);
                }
                AimCustomSleepStopWatch.Stop();
            }
        }

        /// <summary>
        /// Stores the new offset, delay and cycle values, saves them under the same keys
        /// InitCustomPressureGun reads, and re-checks the gate. Setting x and y both to 0, or a
        /// delay of 0, closes the gate.
        /// </summary>
        public void ChangeCustomPressureGun(int x, int y, int d, int c)
        {
            AimDynamicX = x;
            AimDynamicY = y;
            AimDynamicDelay = d;
            AimDynamicCycles = c;
            //每次设置后都需要保存下来
            controlMode.getMainFrame().MobileSettingValue.saveSettingValue("0", AimDynamicX);
            controlMode.getMainFrame().MobileSettingValue.saveSettingValue("1", AimDynamicY);
            controlMode.getMainFrame().MobileSettingValue.saveSettingValue("30", AimDynamicDelay);
            controlMode.getMainFrame().MobileSettingValue.saveSettingValue("10000", AimDynamicCycles);
            CheckPressureGunStatus();
        }

        public void ChangeSectionPressureGun(string name, int totalTime, string parm, int offset = 1, bool mode = true)
        {
            // Rebuilds the section steps only for a non-empty name and parameter whose name
            // differs from SectionFlag. The name is recorded before building, so a build that
            // fails part-way still counts as loaded for that name.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(parm) && (string.IsNullOrEmpty(SectionFlag) || !StringHelper.EqualsIgnoreCase(name, SectionFlag)))
            {
                SectionFlag = name;

                lock (SectionLock)
                {
                    //totalTime = 30000ms = 30(s)
                    try
                    {
                        // totalTime is in milliseconds and is raised to at least 1000. Each
                        // comma-separated pixel value becomes one step of length ceil(totalTime /
                        // count).
                        if (totalTime < 1000) { totalTime = 1000; }

                        SectionList_PART.Clear();

                        string[] pixelArray = parm.Split(',');

                        int pixelArrayCount = pixelArray.Length;
                        //如果为空，或者分段小与1则返回
                        if (pixelArray == null || pixelArrayCount == 0) { return; }

                        int averageTotalTime = (int)Math.Ceiling(totalTime * 1d / pixelArrayCount * 1d);

                        for (int i = 0; i < pixelArrayCount; i++)
                        {
                            // A value of 0, or text that does not parse, stops the build with a
                            // log. Steps added before it remain.
                            int parPixel = StringHelper.ParseInt(pixelArray[i], 0);
                            if (parPixel == 0)
                            {
                                Log.SystemErr(string.Empty, GetType().Name, "", string.Format("Change section press aim pixel illegal...[pixel = {0}]", parPixel));
                                return;
                            }

                            int tempOffset = offset;

                            int tempPixel = parPixel;

                            // With mode on, a step spreads its pixels over its length. totalTime
                            // 3000 and "10,20,40" give 1000 ms steps with 1 px moves every 100, 50
                            // and 25 ms. When pixels exceed the step length, the y offset grows
                            // until the delay is positive: 1000 ms and "2000" give 1000/2000 = 0,
                            // then offset 2 gives 1000/1000 = 1, i.e. 2 px every 1 ms. With mode
                            // off, the value itself is the per-move delay.
                            if (mode)
                            {
                                tempPixel = averageTotalTime / parPixel;

                                while (tempPixel <= 0)
                                {
                                    tempOffset++;
                                    int a2 = parPixel / tempOffset;
                                    tempPixel = averageTotalTime / a2;
                                }
                            }

                            SectionList_PART.Add(new SectionGunPressMode()
                            {
                                AimOffsetX = 0,
                                AimOffsetY = tempOffset,
                                AimOffsetDelay = tempPixel,
                                Delay = averageTotalTime
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr(string.Empty, GetType().Name, "", "Change section press aim err..." + ex.Message);
                    }

                }
            }
        }

        public void ClearCustomPressureGun()
        {
            // Stops both aim tasks for good. Setting the events first wakes any task blocked in
            // WaitOne so it can see StopAllTask. Cancel then runs CloseCustomPressureGun on this
            // thread. InitCustomPressureGun has to run again to restart the tasks.
            if (AimCustomCancelTokenSource != null)
            {
                StopAllTask = true;
                CustomManualResetEvent.Set();
                CustomAutoResetEvent.Set();
                AimCustomCancelTokenSource.Cancel();
            }
        }

        public void CloseCustomPressureGun()
        {
            // Runs as the cancellation callback. It disposes the token source and both events and
            // drops the task references. Afterwards both Check methods return at once, because
            // CustomManualResetEvent is null.
            if (AimCustomCancelTokenSource != null)
            {
                AimCustomCancelTokenSource.Dispose();
                AimCustomCancelTokenSource = null;
            }
            if (CustomManualResetEvent != null)
            {
                CustomManualResetEvent.Close();
                CustomManualResetEvent.Dispose();
                CustomManualResetEvent = null;
            }
            if (CustomAutoResetEvent != null)
            {
                CustomAutoResetEvent.Close();
                CustomAutoResetEvent.Dispose();
                CustomAutoResetEvent = null;
            }
            if (SectionList_PART != null)
            {
                SectionList_PART.Clear();
                SectionList_PART = null;
            }
            SectionFlag = null;
            if (AimSectionTask != null)
            {
                AimSectionTask = null;
            }
            if (AimCustomTask != null)
            {
                AimCustomTask = null;
            }
        }

        /// <summary>
        /// Applies the user's pause to this class and to both gun-press objects, then re-checks
        /// both gates. Pausing closes the continuous gate and breaks any running section pass.
        /// </summary>
        public void UserPauseCustomPressureGun(bool isPause)
        {
            IsPauseGetAimDynamic = isPause;
            GunPressControl.AutoControlByFlag(isPause);
            if (GameGunPressController != null)
            {
                GameGunPressController.Pause(isPause);
            }
            CheckPressureGunStatus();
            CheckeSectionPressureGunStatus();
        }

        public void PressOrReleaseCustomPressureGun(bool isPause)
        {
            // The argument is stored as IsPressMouseLeft, and the gate is re-checked right away.
            IsPressMouseLeft = isPause;

            CheckPressureGunStatus();
        }

        public void PressOrReleaseSectionPressureGun(bool isPause)
        {
            // A section press also turns on the continuous press, because the continuous task
            // makes the moves while the section task only changes their parameters.
            IsSectionPressMouseLeft = isPause;
            PressOrReleaseCustomPressureGun(isPause);
            CheckeSectionPressureGunStatus();
        }

        private void CheckPressureGunStatus()
        {
            if (CustomManualResetEvent == null) return;
            // The gate opens only when the press is held, the user has not paused, aim is open,
            // the offset is not (0,0) and the delay is not 0. Anything else closes it.
            if (IsPressMouseLeft && !IsPauseGetAimDynamic
                && getControlMode().IsOpenAim()
                && ((AimDynamicX != 0 || AimDynamicY != 0) && AimDynamicDelay != 0))
            {
                CustomManualResetEvent.Set();
            }
            else
            {
                CustomManualResetEvent.Reset();
            }
        }

        private void CheckeSectionPressureGunStatus()
        {
            if (CustomManualResetEvent == null) return;
            // Under the same conditions a new section pass is signalled, but only when no pass is
            // running. When they fail, SectionBreak is set instead, which ends the current pass.
            if (IsSectionPressMouseLeft && !IsPauseGetAimDynamic
                && getControlMode().IsOpenAim()
                && ((AimDynamicX != 0 || AimDynamicY != 0) && AimDynamicDelay != 0))
            {
                if (SectionRunComplete)
                {
                    CustomAutoResetEvent.Set();
                }
            }
            else
            {
                SectionBreak = true;
            }
        }

        public void StartPressureGun(int x, int y, int delay)
        {
            // Starts a separate loop that sleeps delay milliseconds and then sends one aim move,
            // until IsPressureGun turns false. The flag is shared, so several calls start several
            // loops and one StopPressureGun ends them all. An offset of (0,0), or aim not open,
            // starts nothing.
            if (x == 0 && y == 0) { return; }
            if (getControlMode().IsOpenAim())
            {
                IsPressureGun = true;

                Task.Factory.StartNew(() =>
                {
                    do
                    {
                        Thread.Sleep(delay);
                        getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE, x, y, GameAimSendTypes.ORIGINAL);
                    } while (IsPressureGun);

                    return "stop pressure gun...";
                });
            }
        }

        public void StopPressureGun()
        {
            // Also releases both pressure-gun press states, so the custom gate closes and any
            // section pass breaks.
            IsPressureGun = false;
            PressOrReleaseCustomPressureGun(false);
            PressOrReleaseSectionPressureGun(false);
        }

        #endregion

        #region image seek

        public bool StartMacroImageSeek(CommandForImageSeek commEle, Mat target, string keyCode, ConcurrentDictionary<Point, string> releaseListPos)
        {
            bool ret = false;
            Point pos = Point.Empty;
            Mat srcMat = null;
            Rect findRect = commEle.TargetFindRect;
            try
            {
                // The frame is taken first: it sets the ScreenW/ScreenH the grid is laid on.
                srcMat = controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                if (srcMat == null)
                {
                    Log.SystemDebug(string.Empty, GetType().Name, "", "start macro image seek the screen mat is null");
                }

                #region 计算需要找图的区域

                // The search area always comes from the command's grid through
                // CalGridImageSeekRect; a command without a grid gets the emptied rectangle.
                findRect = CalGridImageSeekRect(commEle.SrcImageGrid, commEle.SrcImageGridPosition);

                #endregion
                int mw = controlMode.MobileWidth;
                int mh = controlMode.MobileHeight;
                int sw = controlMode.getStorageFileResolutionW();
                int sh = controlMode.getStorageFileResolutionH();
                // When the stored layout and the device differ in orientation, the rectangle is
                // emptied through OpenCvTools.EmptyRect.
                if ((sw < sh && mw > mh) || (sw > sh && mw < mh))
                {
                    OpenCvTools.EmptyRect(ref findRect);
                }
                string imgSeekInfo = string.Empty;
                pos = controlMode.SmartKeyHandleTools.StartImageSeek(srcMat, target, findRect, true, 8, commEle.FindSim, SmartMatchConstant.SMART_MATCH_METHOD, false, ref imgSeekInfo);
                // A match is converted from frame pixels to device coordinates and shifted by the
                // command's offset. PointHandle then acts on it: a tap, a held touch recorded in
                // releaseListPos, or nothing. The method returns true only when a match was found.
                if (Point.Empty != pos)
                {
                    pos.X = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileWidth, controlMode.ScreenInfoHandleTools.ScreenW, pos.X) + commEle.TargetPointOffset.X;
                    pos.Y = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileHeight, controlMode.ScreenInfoHandleTools.ScreenH, pos.Y) + commEle.TargetPointOffset.Y;

                    ImageSeekPointHandle(commEle.PointHandle, pos, releaseListPos, keyCode, commEle.HandNum);

                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "start macro image seek err. " + e.Message);
            }
            return ret;

        }

        public bool StartMacroSimpleImageSeek(CommandForSimpleFindImage commEle, Mat target)
        {
            bool ret = false;
            try
            {
                Mat srcMat = controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                // Same grid and orientation handling as StartMacroImageSeek, but nothing is
                // touched. On a match, the device-space point is stored in ResultPos for the
                // command to use.
                Rect _gridRect = CalGridImageSeekRect(commEle.GirdSize, commEle.GridLoc);
                if (srcMat == null)
                {
                    Log.SystemDebug(string.Empty, GetType().Name, "", "Start macro simple image seek err...the screen not found!");
                }
                int mw = controlMode.MobileWidth;
                int mh = controlMode.MobileHeight;
                int sw = controlMode.getStorageFileResolutionW();
                int sh = controlMode.getStorageFileResolutionH();
                if ((sw < sh && mw > mh) || (sw > sh && mw < mh))
                {
                    OpenCvTools.EmptyRect(ref _gridRect);
                }
                string info = string.Empty;
                var sp = controlMode.SmartKeyHandleTools.StartImageSeek(srcMat, target, _gridRect,
                                                        true, 8, commEle.Sim, SmartMatchConstant.SMART_MATCH_METHOD,
                                                        false, ref info, commEle.ImageName);
                // In developer mode, the search details are appended to the main window's log.
                // Dispatcher.Invoke blocks this thread until the UI thread has done so.
                if (getControlMode().getMainFrame() != null && Constants.DeveloperModeFlag)
                {
                    getControlMode().getMainFrame().Dispatcher.Invoke(() =>
                   {
                       getControlMode().getMainFrame().ImageSeekInfo.Text += info + "\n\r";
                       getControlMode().getMainFrame().ImageSeekInfoScroll.ScrollToVerticalOffset(getControlMode().getMainFrame().ImageSeekInfo.ActualHeight);
                   });
                }

                if (Point.Empty != sp)
                {
                    sp.X = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileWidth, controlMode.ScreenInfoHandleTools.ScreenW, sp.X);
                    sp.Y = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileHeight, controlMode.ScreenInfoHandleTools.ScreenH, sp.Y);
                    commEle.ResultPos = sp;
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "Start macro simple image seek err...[" + e.Message + "]");
            }
            return ret;
        }

        public bool StartMacroRectImageSeek(CommandForRectFindImage commEle)
        {
            bool ret = false;
            try
            {
                Mat srcMat = controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                if (srcMat == null)
                {
                    Log.SystemDebug(string.Empty, GetType().Name, "", "Start macro rect image seek err...the screen not found!");
                }

                // The command's rectangle is given in stored-layout pixels and is scaled to frame
                // pixels axis by axis. If no frame was captured, reading its width throws, and the
                // method ends in the catch and returns false.
                int x = controlMode.SwitchToMobileSize(commEle.FindRect.X, srcMat.Width, controlMode.getStorageFileResolutionW());
                int y = controlMode.SwitchToMobileSize(commEle.FindRect.Y, srcMat.Height, controlMode.getStorageFileResolutionH());
                int w = controlMode.SwitchToMobileSize(commEle.FindRect.Width, srcMat.Width, controlMode.getStorageFileResolutionW());
                int h = controlMode.SwitchToMobileSize(commEle.FindRect.Height, srcMat.Height, controlMode.getStorageFileResolutionH());

                Rect _rect = new Rect();
                _rect.X = x;
                _rect.Y = y;
                _rect.Width = w;
                _rect.Height = h;

                string info = string.Empty;
                var sp = controlMode.SmartKeyHandleTools.StartImageSeek(srcMat, commEle.ImgMat, _rect,
                                                        true, 8, commEle.FindSim, SmartMatchConstant.SMART_MATCH_METHOD,
                                                        false, ref info, commEle.ImgName);
                if (getControlMode().getMainFrame() != null && Constants.DeveloperModeFlag)
                {
                    getControlMode().getMainFrame().Dispatcher.Invoke(() =>
                    {
                        getControlMode().getMainFrame().ImageSeekInfo.Text += info + "\n\r";
                        getControlMode().getMainFrame().ImageSeekInfoScroll.ScrollToVerticalOffset(getControlMode().getMainFrame().ImageSeekInfo.ActualHeight);
                    });
                }

                if (Point.Empty != sp)
                {
                    sp.X = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileWidth, controlMode.ScreenInfoHandleTools.ScreenW, sp.X);
                    sp.Y = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileHeight, controlMode.ScreenInfoHandleTools.ScreenH, sp.Y);
                    commEle.ResultPos = sp;
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "Start macro rect image seek err...[" + e.Message + "]");
            }
            return ret;
        }

        /// <summary>
        /// Matches the main colour plus the prepared offset points with a tolerance of 30. A hit is
        /// converted to device coordinates and stored in ResultPos.
        /// </summary>
        public bool StartFindMultiplePointsColor(CommandForFindMultiplePointsColor commColorEle)
        {
            bool ret = false;
            try
            {
                Mat srcMat = controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                if (srcMat == null)
                {
                    Log.SystemDebug(string.Empty, GetType().Name, "", "Start Find Multiple Points Color Screen Not Found...");
                }

                var pos = controlMode.SmartKeyHandleTools.StartMultiplePointsFindColor(srcMat, commColorEle.ColorArgb, commColorEle.MultiplePoints, 30);
                if (Point.Empty != pos)
                {
                    pos.X = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileWidth, controlMode.ScreenInfoHandleTools.ScreenW, pos.X);
                    pos.Y = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileHeight, controlMode.ScreenInfoHandleTools.ScreenH, pos.Y);
                    commColorEle.ResultPos = pos;
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.SystemDebug(string.Empty, GetType().Name, "", "Start Find Multiple Points Color Err... " + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Searches for the colour inside the command's ColorRect, allowing ColroOffset of
        /// difference, and stores a hit in ResultPos in device coordinates.
        /// </summary>
        public bool StartFindPointsColorWithRect(CommandForFindMultiplePointsColor commColorEle)
        {
            bool ret = false;
            try
            {
                Mat srcMat = controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                if (srcMat == null)
                {
                    Log.SystemDebug(string.Empty, GetType().Name, "", "Start Find Points Color With Rect Screen Not Found...");
                }

                var pos = controlMode.SmartKeyHandleTools.StartFindColorWithRectRange(srcMat, commColorEle.ColorRect, commColorEle.ColorArgb, commColorEle.ColroOffset);
                if (Point.Empty != pos)
                {
                    pos.X = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileWidth, controlMode.ScreenInfoHandleTools.ScreenW, pos.X);
                    pos.Y = GameHotkeyConstant.SwitchImageToMobileLocation(controlMode.MobileHeight, controlMode.ScreenInfoHandleTools.ScreenH, pos.Y);
                    commColorEle.ResultPos = pos;
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.SystemDebug(string.Empty, GetType().Name, "", "Start Find Points Color With Rect Screen  Err... " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// Scales the stored-layout rectangle to frame pixels and runs Tesseract OCR on it with the
        /// given zoom. It returns the text found, or an empty string on no frame, no text or an
        /// error; it never returns null.
        /// </summary>
        public string StartMacroSimpleOcr(CommandForOCR ocrEle, int zoomSize, bool isEnhanced = false)
        {
            try
            {
                Mat srcMat = controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                if (srcMat == null)
                {
                    Log.SystemDebug(string.Empty, GetType().Name, "", "Start macro simple ocr err...the mobile screen not loaded!");
                    return string.Empty;
                }
                Rect rect = new Rect();
                var x = controlMode.SwitchToMobileSize(ocrEle.OriginalRect.X, srcMat.Width, controlMode.getStorageFileResolutionW());
                var y = controlMode.SwitchToMobileSize(ocrEle.OriginalRect.Y, srcMat.Height, controlMode.getStorageFileResolutionH());
                var w = controlMode.SwitchToMobileSize(ocrEle.OriginalRect.Width, srcMat.Width, controlMode.getStorageFileResolutionW());
                var h = controlMode.SwitchToMobileSize(ocrEle.OriginalRect.Height, srcMat.Height, controlMode.getStorageFileResolutionH());
                rect.X = x;
                rect.Y = y;
                rect.Width = w;
                rect.Height = h;
                var res = controlMode.SmartKeyHandleTools.StartTesseractOcr(srcMat, rect, zoomSize, isEnhanced);
                if (!string.IsNullOrEmpty(res))
                {
                    return res;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                Log.SystemDebug(string.Empty, GetType().Name, "", "Start macro simple ocr err...[ " + e.Message + " ]");
                return string.Empty;
            }
        }

        public OpenCvSharp.Rect CalGridImageSeekRect(Point grid, Point gridPos)
        {
            // Turns a grid (columns, rows) and cell (column, row) into a frame rectangle. Columns
            // must be 1–4 and rows 1–4, otherwise the grid becomes 1×1. The cell is clamped into
            // the grid. Either value being Point.Empty gives an empty rectangle.
            if (grid != Point.Empty && gridPos != Point.Empty)
            {
                if (!(grid.X <= 4 && grid.X >= 1 && grid.Y <= 4) || grid.Y < 1)
                {
                    grid.X = 1;
                    grid.Y = 1;
                }
                if (grid.X == 1 && grid.Y == 1)
                {
                    gridPos.X = 1;
                    gridPos.Y = 1;
                }
                else
                {
                    if (gridPos.X > grid.X) { gridPos.X = grid.X; }
                    else if (gridPos.X < 1) { gridPos.X = 1; }
                    if (gridPos.Y > grid.Y) { gridPos.Y = grid.Y; }
                    else if (gridPos.Y < 1) { gridPos.Y = 1; }
                }
                int offset = 1;
                // Cells are (ScreenW−1)/columns wide and (ScreenH−1)/rows high. On a 1280×720
                // frame, grid (2,2) and cell (2,1) give width 639 and height 359, at x 639 and y
                // 1, since a 0 start becomes 1. Grid (3,3) and cell (2,2) give a 426×239 cell at
                // (426,239). When a cell would be 0 wide or high, the previous rectangle is
                // returned unchanged.
                int gridWidth = (controlMode.ScreenInfoHandleTools.ScreenW - offset) / grid.X;
                int girdHeight = (controlMode.ScreenInfoHandleTools.ScreenH - offset) / grid.Y;
                if (!(gridWidth == 0 || girdHeight == 0))
                {
                    int startWidth = gridWidth * (gridPos.X - 1);
                    if (startWidth == 0) { startWidth = offset; }
                    int startHeight = girdHeight * (gridPos.Y - 1);
                    if (startHeight == 0) { startHeight = offset; }
                    _gridRect.X = startWidth;
                    _gridRect.Y = startHeight;
                    _gridRect.Width = gridWidth;
                    _gridRect.Height = girdHeight;
                }
                return _gridRect;
            }
            else
            {
                OpenCvTools.EmptyRect(ref _gridRect);
                return _gridRect;
            }
        }

        private void ImageSeekPointHandle(string handle, Point pos, ConcurrentDictionary<Point, string> releasePostList, string keyCode, int pressHand)
        {
            // "click" taps the point. "pressdown" holds a touch under the handle name plus the
            // command's HandNum, e.g. "pressdown3", and records point and key in releasePostList
            // so the touch can be lifted later. TryAdd leaves an existing entry for the same point
            // in place. Other handles do nothing.
            switch (handle)
            {
                case "click":
                case "点击":
                    StartMacroClickPoint(pos, keyCode);
                    pos = Point.Empty;
                    break;
                case "pressdown":
                case "按住":
                    keyCode = handle + pressHand.ToString();
                    StartPressDownHandle(ref pos, keyCode);
                    if (releasePostList != null)
                    {
                        releasePostList.TryAdd(pos, keyCode);
                    }
                    break;
                case "None":
                default:
                    break;
            }
        }

        /// <summary>
        /// Only puts the touch down; pos is passed by reference but not changed.
        /// </summary>
        public void StartPressDownHandle(ref Point pos, string keyCode)
        {
            controlMode.GamePointReceiver.StartReceiver(keyCode, pos.X, pos.Y, PointStateTypes.Down);
        }

        /// <summary>
        /// The touch is released by key, so pos is not used.
        /// </summary>
        public void StartReleaseUpHandle(Point pos, string keyCode)
        {
            controlMode.GamePointReceiver.StartReceiver(keyCode, PointStateTypes.Release);
        }

        #endregion

        /// <summary>
        /// Flips the mouse-left control flag on the window's GameMouseKeyManager; the overload
        /// below sets it to a given value.
        /// </summary>
        public void LeftMouseSwitchControl()
        {
            if (controlMode != null && controlMode.getMainFrame() != null && controlMode.getMainFrame().WindowHostControl.GameMouseKeyManager != null)
            {
                controlMode.getMainFrame().WindowHostControl.GameMouseKeyManager.MouseLeftCtlFlag = !controlMode.getMainFrame().WindowHostControl.GameMouseKeyManager.MouseLeftCtlFlag;
            }
        }

        public void LeftMouseSwitchControl(bool isOpen)
        {
            if (controlMode != null && controlMode.getMainFrame() != null && controlMode.getMainFrame().WindowHostControl.GameMouseKeyManager != null)
            {
                controlMode.getMainFrame().WindowHostControl.GameMouseKeyManager.MouseLeftCtlFlag = isOpen;
            }
        }

        public void formatExpForCommand(string command, string pars)
        {
            Log.UserErr(string.Empty, GetType().Name, "", "Format exception foreach '" + command + "' and pars={" + pars + "}");
        }

        /// <summary>
        /// Lines containing "//" are treated as comments and not logged.
        /// </summary>
        public void invalidCommand(string command)
        {
            if (!command.Contains("//"))
            {
                Log.UserErr(string.Empty, GetType().Name, "", "Illegal command foreach '" + command + "'");
            }
        }

        public void invalidArguments(string command)
        {
            Log.UserErr(string.Empty, GetType().Name, "", "invalid arguments foreach '" + command + "'");
        }

        // 查询宏处理Dictionary
        public GameControlMode getControlMode()
        {
            return controlMode;
        }

        public ConcurrentDictionary<string, GameControlMacroHandleThread> getMacroKeyList()
        {
            return this.macroKeyList;
        }

        /// <summary>
        /// Created on first use, so callers never receive null.
        /// </summary>
        public ConcurrentDictionary<string, MacroSmartImageSeek> getSmartKeyList()
        {
            if (smartKeyList == null)
            {
                smartKeyList = new ConcurrentDictionary<string, MacroSmartImageSeek>();
            }
            return this.smartKeyList;
        }

        /// <summary>
        /// Entry key to the full command text of every entry that mentions a smart key. Filled by
        /// Init and read by startMacroSmartImageSeek.
        /// </summary>
        private ConcurrentDictionary<string, string> m_macroSmartImageSeekDictionary = null;

        public ConcurrentDictionary<string, string> MacroSmartImageSeekDictionary
        {
            get
            {
                if (this.m_macroSmartImageSeekDictionary == null)
                {
                    this.m_macroSmartImageSeekDictionary = new ConcurrentDictionary<string, string>();
                }
                return this.m_macroSmartImageSeekDictionary;
            }
        }

        /// <summary>
        /// "3*3" gives (3,3). Text without exactly one '*', including the default "0", gives
        /// Point.Empty, which CalGridImageSeekRect treats as no grid.
        /// </summary>
        public Point GridSizeConverter(string gridSize)
        {
            try
            {
                if (gridSize.Contains("*"))
                {
                    string[] gridArray = gridSize.Split('*');
                    if (gridArray != null && gridArray.Length == 2)
                    {
                        return new Point(StringHelper.ParseInt(gridArray[0], 0), StringHelper.ParseInt(gridArray[1], 0));
                    }
                }
            }
            catch (Exception)
            {

            }
            return Point.Empty;
        }

        /// <summary>
        /// "2-1" gives (2,1). Text that does not split into exactly two parts on '-', e.g. "-1-2",
        /// gives Point.Empty.
        /// </summary>
        public Point GridLocConverter(string gridLoc)
        {
            try
            {
                if (gridLoc.Contains("-"))
                {
                    string[] gridArray = gridLoc.Split('-');
                    if (gridArray != null && gridArray.Length == 2)
                    {
                        return new Point(StringHelper.ParseInt(gridArray[0], 0), StringHelper.ParseInt(gridArray[1], 0));
                    }
                }
            }
            catch (Exception)
            {

            }
            return Point.Empty;
        }

        public void Dispose()
        {
            // Clears the macro handlers and smart-key tools under _lock, then disposes the
            // gun-press controller.
            this.MacroClearAndClose();
            GameGunPressController?.Dispose();
        }

        public static string OPER_PRESS_KEYCODE = "#press";

        public static string OPER_RELEASE_KEYCODE = "#release";

    }
}
