using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Controller;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Receiver;
using EvlaZo.GameHotKey.Sender;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using EvlaZo.Model.DataSync;
using EvlaZo.Statistics.Model;
using Newtonsoft.Json;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// The key mapping at play for one device window: it loads the mapping of the app in front,
    /// holds the finger table and the touches queued per finger, sends them to the phone through
    /// the window's connection, and hands each key and mouse event to the control that owns it.
    /// </summary>
    public partial class GameControlMode : IDisposable
    {
        /// <summary>Finger of the aim (mouse view) touch.</summary>
        private const string VIRTUAL_CODE_AIM = "#aim";
        /// <summary>Finger of plain mouse clicks on the mirror while keys are on.</summary>
        private const string VIRTUAL_CODE_MOUSE_LEFT = "#mouseleft";

        private readonly DevicesMainWindow _mainFrame;
        private readonly GameFingerNumTools _fingerNumTools = new GameFingerNumTools();
        private readonly ConcurrentDictionary<int, ConcurrentBag<XYPoint>> _sendPoints = new ConcurrentDictionary<int, ConcurrentBag<XYPoint>>();
        private readonly ConcurrentDictionary<string, ConcurrentBag<XYPoint>> _globalKeyPoints = new ConcurrentDictionary<string, ConcurrentBag<XYPoint>>();
        private ConcurrentBag<string> _operInput = new ConcurrentBag<string>();
        private readonly object _sendLock = new object();
        /// <summary>The touch each finger last sent, so a held finger goes on as a move and a lifted one drops out.</summary>
        private readonly ConcurrentDictionary<int, XYPoint> _lastSent = new ConcurrentDictionary<int, XYPoint>();

        private CurrentAppObject _currentAppObject;
        private string _packName;
        private bool _keyEnabled;
        private GameHotkeyValue _gameHotkeyValue;
        private ConcurrentDictionary<string, object> _hotkeys = new ConcurrentDictionary<string, object>();
        private RequestHotkeyMsg _requestHotkeyMsg;

        private int _storageResolutionW;
        private int _storageResolutionH;
        private int _storagePanelW;
        private int _storagePanelH;

        private bool _isOpenAim;
        private bool _isOperAim;
        private bool _isOperFire;
        private int _mouseAimMode;
        private bool _boundaryPointerBack;
        private bool _macroEyeMode;
        private bool _isManualOpenMouseLock;
        private int _aimX = 1;
        private int _aimY = 1;
        private Point _aimPoint = Point.Empty;
        private Point _firePoint = Point.Empty;
        private Rectangle _aimAreaRange = Rectangle.Empty;
        private readonly Random _random = new Random();

        private readonly GameHotKeyHandler _gameHotKeyHandler;
        private readonly GameControlMacro _controlMacro;
        private readonly GameMouseLockedOperation _lockedOperation;
        private readonly GameMouseLockedStaticCheck _lockedStaticCheck;
        private readonly GameControlMouseRightMove _rightMouseWalk;
        private readonly GameControlViewingAngle _viewingAngle;
        private readonly GameControlMouseIncremental _mouseIncremental;
        private readonly GameControlSmartCasting _smartCasting;
        private readonly SpecialHandleForGame _specialHandleForGame;
        private readonly RequestNewVersionHotKey _requestNewVersionHotKey;
        private readonly GameControlContinuousClick _continuousClick;
        private readonly GameControlCustomSlide _customSlide;
        private readonly GameSlideController _slideController;
        private readonly Game3DSlideController _slide3DController;
        private readonly GameSlideAttackController _slideAttackController;
        private readonly GamePinckZoomController _pinchZoomController;
        private readonly GameFireController _fireController;
        private readonly GameAimController _aimController;

        public GamePointReceiver GamePointReceiver { get; private set; }
        public GameAimReceiver GameAimReceiver { get; private set; }
        public GameMobaCastReceiver GameMobaCastReceiver { get; private set; }
        public GameMobaMoveReceiver GameMobaMoveReceiver { get; private set; }
        public GameDirectionController GameDirectionController { get; private set; }
        public GameSmartKeyController GameSmartKeyController { get; private set; }
        public GameConnectorController ConnectorController { get; private set; }
        public GameControlSmartWheel GSGameControlSmartWheel { get; private set; }
        public GameRouletteSelectionReceiver GameRouletteSelectionReceiver { get; private set; }
        public WildernessBrawlCenterPosImageSeek WildernessBrawlCenterPosImageSeekEle { get; private set; }
        public GameBoundConversion GetBoundConversion { get; private set; }
        public ScreenInfoHandleTools ScreenInfoHandleTools { get; private set; }
        public SmartKeyHandleTools SmartKeyHandleTools { get; private set; } = new SmartKeyHandleTools();
        public DirectionRockModeDataAssembly GetSetDirectionRockModeDataAssembly { get; private set; }

        /// <summary>Per key: the tool types it is bound to, each with its record, and its orientation.</summary>
        public ConcurrentDictionary<string, ConcurrentDictionary<string, object>> HotKeyInputCache { get; } = new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();
        public ConcurrentDictionary<string, Point> Slide3DCacheData { get; } = new ConcurrentDictionary<string, Point>();
        public GameDirectionData DCNDataModel { get; set; } = new GameDirectionData();
        public GameHotKeyForTargetDataModel TargetDataModel { get; set; } = new GameHotKeyForTargetDataModel();
        public SmartCastAdjDataModel GlobalSmartCastAdjDataModel { get; set; } = new SmartCastAdjDataModel();

        public int GetSetOffSetRandom { get; set; }
        public int GlobalMouseCorrectVal { get; set; }
        public int GlobalCharterCenterHorOffset { get; set; }
        public int GlobalCharterCenterVerOffset { get; set; }
        public int MobaControlCenterVerticalPointOffset { get; set; }
        public int MobaControlMouseCorrectParOffset { get; set; }
        public bool IsStartDirectionControlMode { get; set; }
        public string TempPackageName { get; set; } = string.Empty;

        public int MobileWidth => _mainFrame?.DevViewModel?.DevModel?.DevWidth ?? 0;
        public int MobileHeight => _mainFrame?.DevViewModel?.DevModel?.DevHeight ?? 0;
        public int MirrorWidth => _mainFrame?.DevViewModel?.DevModel?.PicWidth ?? 0;
        public int MirrorHeight => _mainFrame?.DevViewModel?.DevModel?.PicHeight ?? 0;

        public ConcurrentDictionary<string, string> GetSetBearingDictionary
            => GetSetDirectionRockModeDataAssembly?.GetSetBearingDictionary ?? new ConcurrentDictionary<string, string>();

        public GameControlMode(DevicesMainWindow devicesMainWindow)
        {
            _mainFrame = devicesMainWindow;
            ScreenInfoHandleTools = new ScreenInfoHandleTools(devicesMainWindow);
            _gameHotkeyValue = new GameHotkeyValue(devicesMainWindow, string.Empty);
            GetBoundConversion = new GameBoundConversion(this, _gameHotkeyValue);
            GetSetDirectionRockModeDataAssembly = new DirectionRockModeDataAssembly(this, _gameHotkeyValue);
            GamePointReceiver = new GamePointReceiver(this);
            GameAimReceiver = new GameAimReceiver(this);
            GameMobaCastReceiver = new GameMobaCastReceiver(this);
            GameMobaMoveReceiver = new GameMobaMoveReceiver(this);
            GameDirectionController = new GameDirectionController(this);
            GameRouletteSelectionReceiver = new GameRouletteSelectionReceiver(this);
            ConnectorController = new GameConnectorController(this);
            GSGameControlSmartWheel = new GameControlSmartWheel(this);
            WildernessBrawlCenterPosImageSeekEle = new WildernessBrawlCenterPosImageSeek(this);
            _gameHotKeyHandler = new GameHotKeyHandler(this);
            _controlMacro = new GameControlMacro(this);
            _lockedOperation = new GameMouseLockedOperation(this);
            _lockedStaticCheck = new GameMouseLockedStaticCheck(this);
            _rightMouseWalk = new GameControlMouseRightMove(this);
            _viewingAngle = new GameControlViewingAngle(this);
            _mouseIncremental = new GameControlMouseIncremental(this);
            _smartCasting = new GameControlSmartCasting(this);
            _specialHandleForGame = new SpecialHandleForGame(this);
            _requestNewVersionHotKey = new RequestNewVersionHotKey(this);
            _continuousClick = new GameControlContinuousClick(this);
            _customSlide = new GameControlCustomSlide(this);
            _slideController = new GameSlideController(this);
            _slide3DController = new Game3DSlideController(this);
            _slideAttackController = new GameSlideAttackController(this);
            _pinchZoomController = new GamePinckZoomController(this);
            _fireController = new GameFireController(this);
            _aimController = new GameAimController(this);
            StartGameSmartKeyController();
        }

        #region the window and its parts
        public DevicesMainWindow getMainFrame() => _mainFrame;
        public GameHotKeyHandler getGameHotKeyHandler() => _gameHotKeyHandler;
        public GameControlMacro getControlMacro() => _controlMacro;
        public GameMouseLockedOperation getLockedOperation() => _lockedOperation;
        public GameMouseLockedStaticCheck geteLockedStaticCheck() => _lockedStaticCheck;
        public GameControlMouseRightMove getRightMouseWalk() => _rightMouseWalk;
        public GameControlViewingAngle getViewingAngle() => _viewingAngle;
        public GameControlMouseIncremental getMouseIncremental() => _mouseIncremental;
        public GameControlSmartCasting getSmartCasting() => _smartCasting;
        public SpecialHandleForGame getSpecialHandleForGame() => _specialHandleForGame;
        public RequestNewVersionHotKey getRequestNewVersionHotKey() => _requestNewVersionHotKey;
        public GameHotkeyValue getGameHotkeyValue() => _gameHotkeyValue;
        #endregion

        #region app and mapping
        public CurrentAppObject getCurrentAppObject() => _currentAppObject;
        public string getPackName() => _packName;
        public void setPackName(string packName) => _packName = packName;
        public bool getKeyEnabled() => _keyEnabled;
        public void setKeyEnabled(bool enabled) => _keyEnabled = enabled;

        /// <summary>
        /// The app in front changed: its mapping is loaded and put in force, and the newest
        /// version is asked for when the caller wants it.
        /// </summary>
        public void setCurrentAppObject(CurrentAppObject appObject, bool isRequestHotkeys)
        {
            _currentAppObject = appObject;
            _packName = appObject?.getPackName();
            checkAppObject();
            _keyEnabled = _packName != null;
            // The handler's timer hands the held mouse and keyboard keys on while the mapping runs.
            _gameHotKeyHandler.init();
            if (isRequestHotkeys && _packName != null)
            {
                _requestNewVersionHotKey.doStart();
            }
        }

        /// <summary>
        /// Reads the mapping of the current app again and rebuilds what is in force from it.
        /// </summary>
        public void checkAppObject()
        {
            _gameHotkeyValue?.Dispose();
            _gameHotkeyValue = new GameHotkeyValue(_mainFrame, checkWhetherOfficialOrPrivateBeingUsed(_packName));
            _hotkeys = _gameHotkeyValue.getAllHotkeys() ?? new ConcurrentDictionary<string, object>();
            rereadSavedResolution();
            LoadHotkeys(_hotkeys);
            reloadRequestHotkeyMsg();
        }

        /// <summary>
        /// The name of the mapping file in use for a package, by the key mode the editor's tabs
        /// saved: the downloaded file picked, the cloud or the package's official active file, or
        /// else the package name with the in-use suffix.
        /// </summary>
        public string checkWhetherOfficialOrPrivateBeingUsed(string packName)
        {
            MobileSettingValue setting = _mainFrame?.MobileSettingValue;
            if (StringHelper.IsNullOrEmpty(packName))
            {
                return string.Empty;
            }
            if (setting != null && setting.isOnKeyDownloadMode())
            {
                return setting.getUseDownloadKeyFile();
            }
            if (setting != null && setting.isOnKeyCloudMode())
            {
                return GameHotkeyConstant.USER_CLOUD_USE_KEYFILE_NAME_PREFIX + GameHotkeyConstant.SCRIPT_PRIVATE_ACTIVE;
            }
            if (setting != null && setting.isOnKeyOfficalMode())
            {
                return packName + GameHotkeyConstant.SCRIPT_OFFICIAL_ACTIVE;
            }
            return packName + GameHotkeyConstant.SCRIPT_CURRENT_USE_SUFFIX;
        }

        public void rereadSavedResolution()
        {
            _storageResolutionW = _storageResolutionH = _storagePanelW = _storagePanelH = 0;
            ReadSize(GameHotkeyConstant.RESOLUTION, ref _storageResolutionW, ref _storageResolutionH);
            ReadSize(GameHotkeyConstant.HOTKEY_PANEL_SIZE, ref _storagePanelW, ref _storagePanelH);
        }

        private void ReadSize(string key, ref int w, ref int h)
        {
            if (_hotkeys != null && _hotkeys.TryGetValue(key, out object value) && value != null)
            {
                string[] size = value.ToString().Split(',');
                if (size.Length == 2)
                {
                    w = StringHelper.ConvertToInt(size[0]);
                    h = StringHelper.ConvertToInt(size[1]);
                }
            }
        }

        /// <summary>
        /// Puts a mapping in force: every record "code,KEY,x,y,left,top,width,height[,data]" of
        /// every tool becomes the key's input entry and its touch points on the phone (the fire
        /// record, keyless, gives the fire point; the crosshair and aim-area records, keyless too, file none).
        /// </summary>
        private void LoadHotkeys(ConcurrentDictionary<string, object> hotkeys)
        {
            HotKeyInputCache.Clear();
            _globalKeyPoints.Clear();
            _firePoint = _aimPoint = Point.Empty;
            _isOpenAim = false;
            string aimKeyCode = null;
            Point aimSaved = Point.Empty;
            GetBoundConversion = new GameBoundConversion(this, _gameHotkeyValue);
            foreach (GameHotkeyConstant.ToolboxType type in System.Enum.GetValues(typeof(GameHotkeyConstant.ToolboxType)))
            {
                string tool = type.ToString();
                if (!hotkeys.TryGetValue(tool, out object value) || StringHelper.IsNullOrEmpty(value))
                {
                    continue;
                }
                foreach (string record in value.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] fields = record.Split(',');
                    if (fields.Length < 4 || StringHelper.IsNullOrEmpty(fields[0]))
                    {
                        continue;
                    }
                    if (type == GameHotkeyConstant.ToolboxType.FIRE)
                    {
                        // The editor saves the fire point keyless, "x,y,left,top,width,height": the left click fires it.
                        _firePoint = new Point(switchMobilePointX(StringHelper.ConvertToInt(fields[0])), switchMobilePointY(StringHelper.ConvertToInt(fields[1])));
                        continue;
                    }
                    if (type == GameHotkeyConstant.ToolboxType.VIRAIM || type == GameHotkeyConstant.ToolboxType.AREARANGE)
                    {
                        // The crosshair and the aim's area are keyless too ("x,y,..."): no key takes them.
                        continue;
                    }
                    string keyCode = fields[0].EndsWith(GameHotkeyConstant.SEPARATOR) ? fields[0] : fields[0] + GameHotkeyConstant.SEPARATOR;
                    var entry = HotKeyInputCache.GetOrAdd(keyCode, k => new ConcurrentDictionary<string, object>());
                    int x = switchMobilePointX(StringHelper.ConvertToInt(fields[2]));
                    int y = switchMobilePointY(StringHelper.ConvertToInt(fields[3]));
                    // The touch builder (GameBoundConversion.hotkeysInitPoint) reads the key's point under the
                    // tool's name: a direction point as saved (it scales it itself), the others on the phone.
                    entry[tool] = type == GameHotkeyConstant.ToolboxType.DIRECTION ? new Point(StringHelper.ConvertToInt(fields[2]), StringHelper.ConvertToInt(fields[3])) : new Point(x, y);
                    entry[GameHotkeyConstant.ORIENTATION_FIELD] = fields[1];
                    _globalKeyPoints.GetOrAdd(keyCode, k => new ConcurrentBag<XYPoint>()).Add(new XYPoint(2, x, y, GameBoundConversion.DELAY_TIME));
                    if (type == GameHotkeyConstant.ToolboxType.DIRECTION && fields.Length > 8)
                    {
                        DCNDataModel = ParseJson(string.Join(",", fields.Skip(8)), DCNDataModel);
                    }
                    if (type == GameHotkeyConstant.ToolboxType.AIM && fields.Length > 8)
                    {
                        TargetDataModel = ParseJson(string.Join(",", fields.Skip(8)), TargetDataModel);
                    }
                    if (type == GameHotkeyConstant.ToolboxType.AIM)
                    {
                        _aimPoint = new Point(x, y);
                        _isOpenAim = true;
                        aimKeyCode = keyCode;
                        aimSaved = new Point(StringHelper.ConvertToInt(fields[2]), StringHelper.ConvertToInt(fields[3]));
                    }
                }
            }
            // Taps, the direction pad's moves and centre, the slides and their diagonals replace the keys' single points.
            foreach (var built in GetBoundConversion.hotkeysInitPoint(HotKeyInputCache).Where(kv => !kv.Value.IsEmpty))
            {
                _globalKeyPoints[built.Key] = built.Value;
            }
            // The 3D view slide's offset per held key (and pair of keys), a step of the saved sensitivity;
            // the table is built only for a pad bound on all four sides.
            Slide3DCacheData.Clear();
            var slideSides = HotKeyInputCache.Values.Where(v => v.ContainsKey(GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.ToString())).Select(v => v[GameHotkeyConstant.ORIENTATION_FIELD]?.ToString()).ToList();
            if (new[] { GameHotkeyConstant.KEY.UP, GameHotkeyConstant.KEY.DOWN, GameHotkeyConstant.KEY.LEFT, GameHotkeyConstant.KEY.RIGHT }.All(side => slideSides.Contains(side.ToString())))
            {
                foreach (var offset in GameControlSlideHander.getInstance().initSlideCenterPoint(HotKeyInputCache, FlagInt(GameHotkeyConstant.SIDE_PERSPECTIVEL_SENSITIVITY, GameHotkeyConstant.SIDE_PERSPECTIVE_DEFAULT)))
                {
                    Slide3DCacheData[offset.Key] = offset.Value;
                }
            }
            if (hotkeys.TryGetValue("GAME_HOT_KEY_SMART_CAST_GLOBAL_PARM_FLAG", out object smartCast) && smartCast != null)
            {
                GlobalSmartCastAdjDataModel = ParseJson(smartCast.ToString(), GlobalSmartCastAdjDataModel);
            }
            GlobalMouseCorrectVal = FlagInt("GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS", GlobalMouseCorrectVal);
            GlobalCharterCenterVerOffset = FlagInt("GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS", GlobalCharterCenterVerOffset);
            GlobalCharterCenterHorOffset = FlagInt("GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR", GlobalCharterCenterHorOffset);
            GetSetOffSetRandom = FlagInt(GameHotkeyConstant.GAME_CONTROL_RANDOM_THRESHOLD, GetSetOffSetRandom);
            _controlMacro.MarcoStr = Raw(GameHotkeyConstant.ToolboxType.MACRO)?.ToString();
            _controlMacro.Init();
            _continuousClick.parseContinuousClick(Raw(GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK));
            _customSlide.CustomSlideAssemblyKeyCodeAndList(Raw(GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE));
            _smartCasting.parseSmartCasting(Raw(GameHotkeyConstant.ToolboxType.SMART_CASTING));
            _smartCasting.parseCancelSmartCasting(Raw(GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING));
            // The editor saves the smart casts as one packed JSON block: the cast sender takes it.
            GameMobaCastReceiver.StartReceiver(GameMobaCastTypes.MOBA_CAST_CLEAR);
            GameMobaCastReceiver.StartReceiver(GameMobaCastTypes.MOBA_CANCEL_CAST_CLEAR);
            string smartCasts = Unpack(GameHotkeyConstant.SMART_CASTING);
            if (smartCasts != null)
            {
                GameMobaCastReceiver.StartReceiver(GameMobaCastTypes.MOBA_CAST_INIT, smartCasts);
                GameMobaCastReceiver.StartReceiver(GameMobaCastTypes.MOBA_CANCEL_CAST_INIT, Raw(GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING)?.ToString());
            }
            _rightMouseWalk.parseMouseClickMoveObj(Raw(GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE));
            // The right-click move runs in the move sender, which reads the editor's record (after the centre offsets above).
            GameMobaMoveReceiver.StartReceiver(GameMobaMoveTypes.MOBA_MOVE_CLEAR);
            string rightMove = Raw(GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE)?.ToString();
            if (rightMove != null)
            {
                GameMobaMoveReceiver.StartReceiver(GameMobaMoveTypes.MOBA_MOVE_INIT, rightMove);
            }
            _viewingAngle.Init(Raw(GameHotkeyConstant.ToolboxType.VIEWING_ANGLE));
            _mouseIncremental.Init(Raw(GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL));
            _fireController.Init(_firePoint);
            // A mapping without the block hands on an empty text (no keys), as JSON can't be read from null.
            _slideAttackController.Init(Unpack(GameHotkeyConstant.SLIDE_ATTACK) ?? string.Empty);
            _pinchZoomController.Init(Unpack(GameHotkeyConstant.GAME_HOTKEY_PINCH_ZOOM) ?? string.Empty);
            GameRouletteSelectionReceiver.Init(Unpack("ROULETTE_SELECTION"));
            _aimX = Math.Max(1, StringHelper.ConvertToInt(getValueFromObject(GameHotkeyConstant.ToolboxType.AIM_X.ToString(), 1)?.ToString()));
            _aimY = Math.Max(1, StringHelper.ConvertToInt(getValueFromObject(GameHotkeyConstant.ToolboxType.AIM_Y.ToString(), 1)?.ToString()));
            // The aim's area, saved by the editor as "x,y,width,height" at the saved resolution.
            string[] area = getValueFromObject(GameHotkeyConstant.AREARANGE, string.Empty).ToString().Split(',');
            _aimAreaRange = area.Length < 4 ? Rectangle.Empty : new Rectangle(switchMobilePointX(StringHelper.ConvertToInt(area[0])), switchMobilePointY(StringHelper.ConvertToInt(area[1])),
                switchMobilePointX(StringHelper.ConvertToInt(area[2])), switchMobilePointY(StringHelper.ConvertToInt(area[3])));
            // The aim key switches the mouse lock; the aim sender starts from the saved aim point.
            _aimController.Init(aimKeyCode);
            GameAimReceiver.StartReceiver(_isOpenAim ? GameAimTypes.AIM_INIT : GameAimTypes.AIM_CLEAR_ALL, aimSaved.X, aimSaved.Y, false);
            GetSetDirectionRockModeDataAssembly = new DirectionRockModeDataAssembly(this, _gameHotkeyValue);
            if (HotKeyInputCache.Count > 0)
            {
                GetSetDirectionRockModeDataAssembly.StartDirectionRockModeDataAssembly(HotKeyInputCache);
            }
            // The direction pad takes its radii and ranges from the mapping just loaded.
            if (HotKeyInputCache.Values.Any(v => v.ContainsKey(GameHotkeyConstant.ToolboxType.DIRECTION.ToString())))
            {
                GameDirectionController.Refresh();
            }
        }

        private object Raw(GameHotkeyConstant.ToolboxType type) => getValueFromObject(type.ToString(), null);

        private int FlagInt(string key, int defaultValue) => StringHelper.ParseInt(getValueFromObject(key, defaultValue)?.ToString(), defaultValue);

        private bool FlagBool(string key, bool defaultValue) => StringHelper.ParseBool(getValueFromObject(key, defaultValue)?.ToString(), defaultValue);

        /// <summary>A block the editor saves as JSON, compressed and Base64-coded; null when absent.</summary>
        private string Unpack(string key)
        {
            object value = getValueFromObject(key, null);
            byte[] data = value == null ? null : HotKeyDataCompressTools.SafeFromBase64String(value.ToString());
            return data == null ? null : HotKeyDataCompressTools.DecompressString(data);
        }

        private static T ParseJson<T>(string json, T fallback)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json) ?? fallback;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>
        /// A value of the mapping in force, or the default when the mapping has none.
        /// </summary>
        public object getValueFromObject(string key, object defaultValue)
        {
            if (_hotkeys != null && key != null && _hotkeys.TryGetValue(key, out object value) && !StringHelper.IsNullOrEmpty(value))
            {
                return value;
            }
            return defaultValue;
        }

        public ConcurrentBag<XYPoint> getGlobalKeyPoints(string keyCode) => _globalKeyPoints.TryGetValue(keyCode, out var bag) ? bag : null;
        public ConcurrentDictionary<string, ConcurrentBag<XYPoint>> getGlobalKeyPoints() => _globalKeyPoints;

        /// <summary>Where the key touches the phone, or an empty point when it is not mapped.</summary>
        public Point GetKeyPointByName(string keyCode)
        {
            if (keyCode != null && _globalKeyPoints.TryGetValue(keyCode, out var bag) && bag.TryPeek(out XYPoint p))
            {
                return new Point(p.X, p.Y);
            }
            return Point.Empty;
        }

        /// <summary>Whether a key code (as sent by the key receiver, "87&") is mapped: alone, in a saved
        /// combination ("17 + 87&"), in a packed block, or as the left click while a fire point is set.</summary>
        public bool DetectIsConfigHotKey(string keyCode)
        {
            return keyCode != null && (HotKeyInputCache.ContainsKey(keyCode) || _globalKeyPoints.ContainsKey(keyCode)
                || HotKeyInputCache.Keys.Any(k => k.Split('+').Any(part => part.Trim().TrimEnd(GameHotkeyConstant.SEPARATOR_CHAR) + GameHotkeyConstant.SEPARATOR == keyCode))
                || _pinchZoomController.HasKey(keyCode) || _slideAttackController.HasKey(keyCode) || GameRouletteSelectionReceiver.HasKey(keyCode)
                || GameMobaCastReceiver.MobaCastSender.DataCacheMap?.ContainsKey(keyCode) == true
                || (_firePoint != Point.Empty && keyCode == GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT + GameHotkeyConstant.SEPARATOR));
        }

        public bool isOnGameMode(int keyCode) => DetectIsConfigHotKey(keyCode + GameHotkeyConstant.SEPARATOR);

        public bool CheckMouseClickMove() => HotKeyInputCache.Values.Any(v => v.ContainsKey(GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString()));

        public bool isOnGameAimModeHotkey(int keyCode)
        {
            string code = keyCode + GameHotkeyConstant.SEPARATOR;
            return HotKeyInputCache.TryGetValue(code, out var entry) && entry.ContainsKey(GameHotkeyConstant.ToolboxType.AIM.ToString());
        }

        public string GetPackageNameAndMobileResolution()
        {
            if (StringHelper.IsNullOrEmpty(_packName))
            {
                return string.Empty;
            }
            return _packName + "_" + Math.Max(MobileWidth, MobileHeight) + "x" + Math.Min(MobileWidth, MobileHeight);
        }

        public string GetCurApkSmartKeyLocalFilePath(string fileName)
        {
            return GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + GetPackageNameAndMobileResolution() + Path.DirectorySeparatorChar + fileName;
        }

        /// <summary>
        /// The request for the mapping in force: its package in the hashed form the server answers
        /// with, its version and the phone; null while no app is mapped. The new-version check
        /// sends the same message.
        /// </summary>
        public void reloadRequestHotkeyMsg()
        {
            var dev = _mainFrame?.DevViewModel?.DevModel;
            _requestHotkeyMsg = StringHelper.IsNullOrEmpty(_packName) ? null
                : new RequestHotkeyMsg(_mainFrame.getAppPackNameHash(), _gameHotkeyValue?.getHotkeyVersion() ?? GameHotkeyValue.INVALID_VERSION)
                {
                    resolution = MobileWidth + "x" + MobileHeight, pid = dev?.DevPid, vid = dev?.DevVid, sdkVersion = dev?.DevSDKVersion,
                    kernelVersion = dev?.DevKernelVersion, brand = dev?.DevBrand, model = dev?.DevModel, manufacturer = dev?.DevManufacturer
                };
            _requestNewVersionHotKey.CurrentRequestHotkeyMsg = _requestHotkeyMsg;
        }

        public RequestHotkeyMsg getCurrentRequestHotkeyMsg()
        {
            if (_requestHotkeyMsg == null)
            {
                reloadRequestHotkeyMsg();
            }
            return _requestHotkeyMsg;
        }

        public void removeMapApk(string serial)
        {
            HotKeyInputCache.Clear();
            _globalKeyPoints.Clear();
            _currentAppObject = null;
        }

        public void startDownSmartKey(bool forceRefresh)
        {
            new SmartKeyAndMaterialDownload(this, forceRefresh).doStart();
        }

        /// <summary>(Re)creates the AI controller on the speed setting's processor (GPU or CPU).</summary>
        public void StartGameSmartKeyController()
        {
            var old = GameSmartKeyController;
            GameSmartKeyController = new GameSmartKeyController(this, GlobalConfigHelper.Instance.SettingsModel.SmartKeySpeedMode == EvlaZo.Setting.SettingConstans.SMART_KEY_SPEED_MODE_GPU);
            old?.Dispose();
        }
        #endregion

        #region resolutions
        public int getScreenResolutionW() => MobileWidth;
        public int getScreenResolutionH() => MobileHeight;
        public int getMobileWidth() => MobileWidth;
        public int getMobileHight() => MobileHeight;
        public int getStorageFileResolutionW() => _storageResolutionW > 0 ? _storageResolutionW : MobileWidth;
        public int getStorageFileResolutionH() => _storageResolutionH > 0 ? _storageResolutionH : MobileHeight;
        public int getStorageFilePanelW() => _storagePanelW > 0 ? _storagePanelW : MirrorWidth;
        public int getStorageFilePanelH() => _storagePanelH > 0 ? _storagePanelH : MirrorHeight;

        /// <summary>A length measured on a source of srcSize, on a target of dstSize (the target comes
        /// first, as the editor and the macros pass them).</summary>
        public int SwitchToMobileSize(int val, int dstSize, int srcSize)
        {
            return srcSize <= 0 ? val : (int)Math.Round(val * (double)dstSize / srcSize);
        }

        /// <summary>A saved x (at the saved resolution) on the phone now.</summary>
        public int switchMobilePointX(int x) => SwitchToMobileSize(x, MobileWidth, getStorageFileResolutionW());

        public int switchMobilePointY(int y) => SwitchToMobileSize(y, MobileHeight, getStorageFileResolutionH());

        /// <summary>A radius measured on the saved key panel, in phone pixels.</summary>
        public int switchCircleToMobileCircle(int circle)
        {
            int panel = Math.Min(getStorageFilePanelW(), getStorageFilePanelH());
            int mobile = Math.Min(MobileWidth, MobileHeight);
            return panel <= 0 || mobile <= 0 ? circle : SwitchToMobileSize(circle, mobile, panel);
        }

        /// <summary>
        /// The mapping's saved resolution must match the phone's orientation; when it doesn't,
        /// the saved sizes are read again.
        /// </summary>
        public void checkValidResolution()
        {
            if ((getStorageFileResolutionW() > getStorageFileResolutionH()) != (MobileWidth > MobileHeight))
            {
                rereadSavedResolution();
            }
        }

        public bool IsOnlyTwoPointDevice()
        {
            return _mainFrame?.DevViewModel?.DevModel != null && !_mainFrame.DevViewModel.DevModel.DevSupportMultiTouch;
        }

        public int CalRandom(int max, int min)
        {
            if (max < min)
            {
                int t = max; max = min; min = t;
            }
            return _random.Next(min, max + 1);
        }
        #endregion

        #region finger table and touches
        public ConcurrentDictionary<int, ConcurrentBag<XYPoint>> getSendPoints() => _sendPoints;
        public ConcurrentBag<string> getOperInput() => _operInput;

        public void setOperInput(string keyCode)
        {
            if (!Constants.ContainKeyInTag(_operInput, keyCode))
            {
                _operInput.Add(keyCode);
            }
        }

        /// <summary>The finger of a key: its own while it holds one, else the lowest free one.</summary>
        public int getNewKeyNumber(string keyCode) => _fingerNumTools.GetFingerNum(keyCode) ?? GameHotkeyConstant.FLAG_FOR_NUMBER_MAX;

        public int getExistingKeyNumber(string keyCode) => _fingerNumTools.GetFingerNumByKeyCode(keyCode) ?? -1;

        /// <summary>The key lets its finger go: its queued touches are dropped and the finger is free.</summary>
        public void removeKeyNumMapsByCode(string keyCode)
        {
            int? num = _fingerNumTools.GetFingerNumByKeyCode(keyCode);
            if (num.HasValue)
            {
                _sendPoints.TryRemove(num.Value, out _);
                _lastSent.TryRemove(num.Value, out _);
            }
            _fingerNumTools.RemoveFingerByKey(keyCode);
        }

        public int getActionCodeForNoAction() => -1;

        public int getAimHand() => getNewKeyNumber(VIRTUAL_CODE_AIM);

        public ConcurrentBag<XYPoint> deepCopy(ConcurrentBag<XYPoint> points)
        {
            return new ConcurrentBag<XYPoint>((points ?? new ConcurrentBag<XYPoint>()).Select(p => new XYPoint(p.EventType, p.X, p.Y, p.Delay)));
        }

        /// <summary>
        /// Sends the touches queued on one finger, in the order they were queued; an action code
        /// of 0 or more goes along with them.
        /// </summary>
        public void sendToMobile(int actionCode, int keyNum, string keyCode)
        {
            if (!_sendPoints.TryGetValue(keyNum, out var bag))
            {
                return;
            }
            foreach (XYPoint p in bag.Reverse())
            {
                SendTouches(actionCode < 0 ? 0 : actionCode, new[] { keyNum }, new[] { p });
            }
        }

        /// <summary>
        /// Sends every finger's latest queued touch to the phone as one multi-touch event: a touch
        /// already sent goes again as a move of its finger, a lift already sent not at all.
        /// </summary>
        public void doSendCoordinates()
        {
            var nums = new List<int>();
            var points = new List<XYPoint>();
            foreach (var kv in _sendPoints.OrderBy(k => k.Key))
            {
                if (kv.Value != null && kv.Value.TryPeek(out XYPoint p))
                {
                    if (_lastSent.TryGetValue(kv.Key, out XYPoint sent) && ReferenceEquals(sent, p))
                    {
                        if (p.EventType == 1)
                        {
                            continue;
                        }
                        p = new XYPoint(0, p.X, p.Y, p.Delay);
                    }
                    nums.Add(kv.Key);
                    points.Add(p);
                }
            }
            if (nums.Count > 0)
            {
                SendTouches(0, nums.ToArray(), points.ToArray());
            }
        }

        private void SendTouches(int reserved, int[] nums, XYPoint[] points)
        {
            var api = _mainFrame?.ConnectControlManager?.ConnectAPI;
            if (api == null)
            {
                return;
            }
            // (finger, x, y, state) per touch and the count of numbers: the layout of the phone's
            // multi-touch array, which ConnectManagerWindow.KeyboardSync reads back too (the fixed
            // ten-finger event struct can't take fewer fingers).
            int[] touches = new int[nums.Length * 4];
            lock (_sendLock)
            {
                for (int i = 0; i < nums.Length; i++)
                {
                    if (_sendPoints.TryGetValue(nums[i], out var bag) && bag.TryPeek(out XYPoint queued)
                        && queued.X == points[i].X && queued.Y == points[i].Y)
                    {
                        _lastSent[nums[i]] = queued;
                    }
                    touches[i * 4] = nums[i];
                    touches[i * 4 + 1] = Constants.doHandlerNegativeCoordinates(points[i].X, MobileWidth);
                    touches[i * 4 + 2] = Constants.doHandlerNegativeCoordinates(points[i].Y, MobileHeight);
                    touches[i * 4 + 3] = points[i].EventType;
                }
                api.ctr_mulit_touch_array(reserved, touches, touches.Length);
            }
            SyncTouches(touches);
        }

        /// <summary>
        /// While this device's mouse/key sync is started (MouseSync, the picker's on switch), the
        /// touches of its own keys and mouse go to the devices ticked in the picker
        /// (ConnectManagerWindow.KeyboardSync) as (finger, x, y, state), with
        /// the states that side reads: 2 down, 0 move, 1 up. Touches another device sent here
        /// (keys "id$Multiple") are not sent back.
        /// </summary>
        private void SyncTouches(int[] touches)
        {
            var call = _mainFrame?.ConnectMain?.KeyboardSyncCall;
            if (call == null || _mainFrame.MouseSync != Constants.MOUSE_SYNC_STATE.STARTED)
            {
                return;
            }
            var model = new KeyboardSyncModel(MobileWidth, MobileHeight) { MainControlWnd = _mainFrame };
            int length = 0;
            for (int i = 0; i < touches.Length && length + 4 <= model.SendPosList.Length; i += 4)
            {
                if (_fingerNumTools.GetKeyCodeByFingerNum(touches[i])?.EndsWith("$Multiple") == true)
                {
                    continue;
                }
                Array.Copy(touches, i, model.SendPosList, length, 4);
                length += 4;
            }
            if (length > 0)
            {
                model.SendPosListLength = length;
                call.EnqueueTask(model);
            }
        }

        /// <summary>One touch step of the mouse finger: queued and sent at once.</summary>
        public void sendMouseEventToMobile(int eventType, int x, int y, int delay)
        {
            int num = getNewKeyNumber(VIRTUAL_CODE_MOUSE_LEFT);
            _sendPoints[num] = new ConcurrentBag<XYPoint> { new XYPoint(eventType, x, y, delay) };
            doSendCoordinates();
            if (eventType == 1)
            {
                removeKeyNumMapsByCode(VIRTUAL_CODE_MOUSE_LEFT);
            }
        }

        public void sendMouseLeftClick(int x, int y, int eventType)
        {
            GamePointReceiver.StartReceiver(VIRTUAL_CODE_MOUSE_LEFT, x, y,
                eventType == 2 ? PointStateTypes.Down : eventType == 1 ? PointStateTypes.Up : PointStateTypes.Move);
        }

        public void SetMousePointOnShowWnd(int x, int y)
        {
            _lockedOperation.setNeedSendMousePoint(true);
            GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE, x, y, GameAimSendTypes.ORIGINAL);
        }

        /// <summary>Every finger up and every key state reset, e.g. when the app changes.</summary>
        public void resetMobileClickState(string from)
        {
            foreach (var kv in _sendPoints.ToArray())
            {
                if (kv.Value != null && kv.Value.TryPeek(out XYPoint p) && p.EventType != 1)
                {
                    SendTouches(0, new[] { kv.Key }, new[] { new XYPoint(1, p.X, p.Y, 0) });
                }
            }
            _sendPoints.Clear();
            _lastSent.Clear();
            _fingerNumTools.Clear();
            _operInput = new ConcurrentBag<string>();
            _gameHotKeyHandler.resetKeys();
            Log.UserInfo("resetMobileClickState from " + from);
        }

        public void oneKeyRecovery()
        {
            resetMobileClickState("oneKeyRecovery");
            GameDirectionController?.Reset(1);
        }
        #endregion

        #region keys
        /// <summary>
        /// A mapped key pressed: the control that owns the key takes it; a plain key touches its
        /// point with its own finger until it is released.
        /// </summary>
        public void hotkeyAdd(int index, string keyCode)
        {
            if (!_keyEnabled || keyCode == null)
            {
                return;
            }
            if (_aimController.Press(keyCode) || GameRouletteSelectionReceiver.Press(keyCode) || GameDirectionController.Press(keyCode) || _slideController.Press(keyCode) || _slide3DController.Press(keyCode)
                || _slideAttackController.Press(keyCode) || _pinchZoomController.Press(keyCode) || _fireController.Press(keyCode)
                || _continuousClick.PressContinuousClick(keyCode) || _customSlide.StartAndCheckCustomSlide(keyCode) || _controlMacro.sendMacroPressKey(keyCode)
                || _mouseIncremental.PressToStartMouseIncrementalControl(keyCode) || _viewingAngle.PressKey(keyCode)
                || _smartCasting.pressSmartCasting(keyCode) || _smartCasting.CancelSmartCastingPress(keyCode) || MobaCastPress(keyCode)
                || MobaMovePress(keyCode) || _rightMouseWalk.pressMouseClickMove(keyCode) || ConnectorController.Press(keyCode))
            {
                return;
            }
            // What no control took is a plain key: it touches its point while it is held.
            if (Constants.ContainKeyInTag(_operInput, keyCode) || !_globalKeyPoints.TryGetValue(keyCode, out var points)
                || !HotKeyInputCache.TryGetValue(keyCode, out var entry) || !entry.ContainsKey(GameHotkeyConstant.ToolboxType.DEFAULT.ToString()))
            {
                return;
            }
            setOperInput(keyCode);
            int num = getNewKeyNumber(keyCode);
            XYPoint p = points.First();
            int r = GetSetOffSetRandom;
            _sendPoints[num] = new ConcurrentBag<XYPoint> { new XYPoint(2, p.X + CalRandom(r, -r), p.Y + CalRandom(r, -r), p.Delay) };
            sendToMobile(getActionCodeForNoAction(), num, keyCode);
        }

        public void hotkeyRemove(int index, string keyCode)
        {
            if (keyCode == null)
            {
                return;
            }
            if (_aimController.Release(keyCode) || GameRouletteSelectionReceiver.Release(keyCode) || GameDirectionController.Release(keyCode) || _slideController.Release(keyCode) || _slide3DController.Release(keyCode)
                || _slideAttackController.Release(keyCode) || _pinchZoomController.Release(keyCode) || _fireController.Release(keyCode)
                || _continuousClick.ReleaseContinuousClick(keyCode) || _customSlide.StopAndCheckCustomSlide(keyCode) || _controlMacro.sendMacroReleaseKey(keyCode)
                || _mouseIncremental.ReleaseToEndMouseIncrementalControl(keyCode) || _viewingAngle.ReleaseKey(keyCode)
                || _smartCasting.releaseSmartCasting(keyCode) || _smartCasting.CancelSmartCastingRelease(keyCode) || MobaCastRelease(keyCode)
                || MobaMoveRelease(keyCode) || _rightMouseWalk.releaseMouseClickMove(keyCode) || ConnectorController.Release(keyCode))
            {
                return;
            }
            releaseKeyCode(keyCode);
        }

        /// <summary>
        /// A key of the packed smart casts (or their cancel key) goes to the cast sender, once per
        /// hold and for members only, as the other smart casts.
        /// </summary>
        private bool MobaCastPress(string keyCode)
        {
            var sender = GameMobaCastReceiver.MobaCastSender;
            bool cast = sender.DataCacheMap.TryGetValue(keyCode, out GameMobaCastData data);
            if ((!cast && keyCode != sender.DataCacheCancel.KeyCode) || !_mainFrame.getWebUserHandler().isVipOne())
            {
                return false;
            }
            if (!Constants.ContainKeyInTag(_operInput, keyCode))
            {
                setOperInput(keyCode);
                GameMobaCastReceiver.StartReceiver(cast ? GameMobaCastTypes.MOBA_CAST_PRESS : GameMobaCastTypes.MOBA_CANCEL_CAST, data);
            }
            return true;
        }

        private bool MobaCastRelease(string keyCode)
        {
            var sender = GameMobaCastReceiver.MobaCastSender;
            if (!sender.DataCacheMap.ContainsKey(keyCode) && keyCode != sender.DataCacheCancel.KeyCode)
            {
                return false;
            }
            Constants.RemoveKeyFromBag(_operInput, keyCode);
            if (sender.DataCacheMap.ContainsKey(keyCode))
            {
                GameMobaCastReceiver.StartReceiver(GameMobaCastTypes.MOBA_CAST_RELEASE, keyCode);
            }
            return true;
        }

        /// <summary>
        /// The right-click move's keys go to the move sender, once per hold and for members only, as
        /// the right-move's keys: the right button holds the move stick, the record's stop key stops it
        /// while held and its keep key locks it (or unlocks and lifts it).
        /// </summary>
        private bool MobaMovePress(string keyCode)
        {
            var data = GameMobaMoveReceiver.MobaMoveSender.CacheData;
            GameMobaMoveTypes? type = keyCode == data.ConfigMobaMoveKeyCode ? GameMobaMoveTypes.MOBA_MOVE_PRESS
                : keyCode == data.ConfigStopMoveKeyCode ? GameMobaMoveTypes.MOBA_MOVE_STOP
                : keyCode == data.ConfigLockMoveKeyCode ? GameMobaMoveTypes.MOBA_MOVE_LOCK : (GameMobaMoveTypes?)null;
            if (type == null || !_mainFrame.getWebUserHandler().isVipOne())
            {
                return false;
            }
            if (!Constants.ContainKeyInTag(_operInput, keyCode))
            {
                setOperInput(keyCode);
                GameMobaMoveReceiver.StartReceiver(type.Value, true);
            }
            return true;
        }

        private bool MobaMoveRelease(string keyCode)
        {
            var data = GameMobaMoveReceiver.MobaMoveSender.CacheData;
            if (!Constants.ContainKeyInTag(_operInput, keyCode)
                || (keyCode != data.ConfigMobaMoveKeyCode && keyCode != data.ConfigStopMoveKeyCode && keyCode != data.ConfigLockMoveKeyCode))
            {
                return false;
            }
            Constants.RemoveKeyFromBag(_operInput, keyCode);
            if (keyCode == data.ConfigMobaMoveKeyCode)
            {
                GameMobaMoveReceiver.StartReceiver(GameMobaMoveTypes.MOBA_MOVE_RELEASE);
            }
            else if (keyCode == data.ConfigStopMoveKeyCode)
            {
                GameMobaMoveReceiver.StartReceiver(GameMobaMoveTypes.MOBA_MOVE_STOP, false);
            }
            return true;
        }

        /// <summary>The key's finger lifts where it last was and is freed.</summary>
        public void releaseKeyCode(string keyCode)
        {
            Constants.RemoveKeyFromBag(_operInput, keyCode);
            int num = getExistingKeyNumber(keyCode);
            if (num < 0)
            {
                return;
            }
            if (_sendPoints.TryGetValue(num, out var bag) && bag.TryPeek(out XYPoint last))
            {
                _sendPoints[num] = new ConcurrentBag<XYPoint> { new XYPoint(1, last.X, last.Y, 0) };
                sendToMobile(getActionCodeForNoAction(), num, keyCode);
            }
            removeKeyNumMapsByCode(keyCode);
        }

        public void sendHotkey(int index)
        {
            doSendCoordinates();
        }

        public void KeyBoardHotKeyHandlerPressed(int keyCode) => hotkeyAdd(-1, keyCode + GameHotkeyConstant.SEPARATOR);

        public void KeyBoardHotKeyHandlerReleased(int keyCode) => hotkeyRemove(-1, keyCode + GameHotkeyConstant.SEPARATOR);

        /// <summary>The editor saves DIRECTION_MODE as "not the rock (wheel) mode".</summary>
        public bool IsDirectionTraditionalMode() => FlagBool("DIRECTION_MODE", true);

        /// <summary>The run/walk tab chosen on the direction pad (0: bound to shift).</summary>
        public int DicRockModeRunWalkSelected() => FlagInt("DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED", 0);

        /// <summary>What shift does on the direction pad: "DEFRUN" or "DEFWALK".</summary>
        public string DicRockModeRunWalkMode() => getValueFromObject("DIRECTION_ROCK_MODE_WLAK_RUN_MODE", string.Empty)?.ToString();

        public void CheckShiftPressRun(string keyCode) => GameDirectionController.RunHandle(true);

        public void CheckShiftPressWalk(string keyCode) => GameDirectionController.WalkHandle(true);

        public void CheckShiftRelease(string keyCode)
        {
            GameDirectionController.RunHandle(false);
            GameDirectionController.WalkHandle(false);
        }

        public GameDLRTypes GetWasdDirection(string dirStatus)
        {
            if (dirStatus == null) return GameDLRTypes.NONE;
            if (dirStatus.Contains("LEFT")) return GameDLRTypes.LEFT;
            if (dirStatus.Contains("RIGHT")) return GameDLRTypes.RIGHT;
            return GameDLRTypes.NONE;
        }

        public void macroResetDirectionMode(int delay, bool isOpen)
        {
            GameDirectionController.Reset(delay);
            IsStartDirectionControlMode = isOpen;
        }

        public void doMacroDirectionSwitch(bool isOpen) => GameDirectionController.Pause(!isOpen, 1);

        public void ReleaseSmartCastingToRePressDirecion() => GameDirectionController.Move();

        /// <summary>
        /// The direction auto set: the game's preset and random threshold go in force here, before
        /// GameHotkeyValue.ChangeDirectionAndRandomParms writes them into the mapping.
        /// </summary>
        public void ChangeGameDirectionAndRandomVal()
        {
            DCNDataModel = GameDirectionData.ForPackage(_packName, out int randomThreshold);
            GetSetOffSetRandom = randomThreshold;
            GameDirectionController.Refresh();
        }

        public bool IsOpenDpadAimReset() => IsOpenAim() && FlagBool("MOUSEAIM_DPAD_RESET", false);

        public bool IsOpenSmartFunc() => HotKeyInputCache.Values.Any(v => v.ContainsKey(GameHotkeyConstant.ToolboxType.SMART_CASTING.ToString()));

        public void showUserHelp()
        {
            _mainFrame?.ControlShowGameHotKeyDragWindow();
        }

        public void MoveWnds()
        {
            _requestNewVersionHotKey.moveHotkeyDownloadFailedDialog();
            _requestNewVersionHotKey.moveHotkeySideBuyVipDialog();
        }
        #endregion

        #region aim and mouse
        public bool IsOpenAim() => _isOpenAim;
        public bool IsOperAim() => _isOperAim;
        public bool isOperFire() => _isOperFire;
        public bool IsMacroEyeMode() => _macroEyeMode;
        public void setMacroEyeMode(bool on) => _macroEyeMode = on;
        public bool IsManualOpenMouseLock() => _isManualOpenMouseLock;
        public int getMouseAimMode() => _mouseAimMode;
        public void setMouseAimMode(int mode) => _mouseAimMode = mode;
        public bool getBoundaryPointerBack() => _boundaryPointerBack;
        public void setBoundaryPointerBack(bool back) => _boundaryPointerBack = back;
        public int getAimX() => _aimX;
        public int getAimY() => _aimY;
        public Point getFirePoint() => _firePoint;
        public Rectangle getAimAreaRangeRectangle() => _aimAreaRange;
        public long getMouseSpeedVal() => Math.Max(1, (_aimX + _aimY) / 2);
        public bool IsNeedAimStaticReset() => FlagBool("AIM_STATIC_RESETAIM", false);
        public bool IsOpenSinglePonitFireAim() => _isOpenAim && FlagBool("SINGLE_POINT_FIREAIM", false);

        public void setAimPoint(int x, int y) => _aimPoint = new Point(x, y);

        /// <summary>The aim finger goes down (or moves) on the aim point.</summary>
        public void pressAimPoint(bool isMove)
        {
            int num = getAimHand();
            _sendPoints[num] = new ConcurrentBag<XYPoint> { new XYPoint(isMove ? 0 : 2, _aimPoint.X, _aimPoint.Y, 0) };
            _isOperAim = true;
            sendToMobile(getActionCodeForNoAction(), num, VIRTUAL_CODE_AIM);
        }

        public void releaseAimPoint()
        {
            _isOperAim = false;
            releaseKeyCode(VIRTUAL_CODE_AIM);
        }

        public void resetAimMode(bool isPress)
        {
            releaseAimPoint();
            if (isPress)
            {
                pressAimPoint(false);
            }
        }

        /// <summary>The aim key toggles the view mouse: the aim finger goes down or lifts.</summary>
        public void mouseEventForAim()
        {
            if (!_isOpenAim)
            {
                return;
            }
            if (_isOperAim)
            {
                releaseAimPoint();
                _lockedOperation.setNeedSendMousePoint(false);
            }
            else
            {
                pressAimPoint(false);
                _lockedOperation.setNeedSendMousePoint(true);
            }
        }

        /// <summary>The aim finger follows the mouse to a phone point.</summary>
        public void mouseEventForMove(Point point)
        {
            if (!_isOperAim)
            {
                return;
            }
            int num = getAimHand();
            _sendPoints[num] = new ConcurrentBag<XYPoint> { new XYPoint(0, point.X, point.Y, 0) };
            sendToMobile(getActionCodeForNoAction(), num, VIRTUAL_CODE_AIM);
        }

        public void mousePressedEventForFire()
        {
            _isOperFire = true;
            hotkeyAdd(-1, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT + GameHotkeyConstant.SEPARATOR);
        }

        public void mouseReleasedEventForFire()
        {
            _isOperFire = false;
            hotkeyRemove(-1, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT + GameHotkeyConstant.SEPARATOR);
        }

        public void mouseLockInWinHandler() => _isManualOpenMouseLock = true;

        public void mouseUnLockInWinHandler() => _isManualOpenMouseLock = false;

        public void mouseUnLockInWin(bool unlock)
        {
            if (unlock)
            {
                mouseUnLockInWinHandler();
                GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOUSE_AREA_UNLOCK_LEVEL_1, false);
            }
        }

        public void startMouseStaticReset() => _lockedStaticCheck.startCheck();

        public void stopMouseStaticReset() => _lockedStaticCheck.stopCheck();

        /// <summary>A wheel notch on the mirror: a short slide up or down on the phone.</summary>
        public void WheelUp(MouseWheelEventArgs e, IInputElement relativeTo) => SendWheel(e, relativeTo, -1);

        public void WheelDown(MouseWheelEventArgs e, IInputElement relativeTo) => SendWheel(e, relativeTo, 1);

        private void SendWheel(MouseWheelEventArgs e, IInputElement relativeTo, int direction)
        {
            System.Windows.Point pos = e.GetPosition(relativeTo);
            var element = relativeTo as FrameworkElement;
            int w = element == null || element.ActualWidth <= 0 ? 1 : (int)element.ActualWidth;
            int h = element == null || element.ActualHeight <= 0 ? 1 : (int)element.ActualHeight;
            SendWheelPoint(direction, new XYPoint(2, SwitchToMobileSize((int)pos.X, MobileWidth, w), SwitchToMobileSize((int)pos.Y, MobileHeight, h), 0));
        }

        /// <summary>
        /// Slides the wheel finger from the point (phone pixels) a tenth of the screen up (direction
        /// below 0) or down; the mouse sync of other devices hands on the same.
        /// </summary>
        public void SendWheelPoint(int direction, XYPoint p)
        {
            int step = Math.Max(1, MobileHeight / 10) * Math.Sign(direction);
            GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, p.X, p.Y, PointStateTypes.Down);
            GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, p.X, p.Y + step / 2, PointStateTypes.Move);
            GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, p.X, p.Y + step, PointStateTypes.Move);
            GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_WHEEL, PointStateTypes.Release);
        }
        #endregion

        public void Dispose()
        {
            resetMobileClickState("Dispose");
            _gameHotKeyHandler.closeTimer();
            GameDirectionController?.Dispose();
            ConnectorController?.Dispose();
            _pinchZoomController.Dispose();
            _slideAttackController.Dispose();
            _gameHotkeyValue?.Dispose();
            _fingerNumTools.Dispose();
            GameSmartKeyController?.Dispose();
        }
    }
}
