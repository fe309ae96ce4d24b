/*
 * Hosts one mirrored device inside a native-window host control and routes keyboard and mouse
 * input from the PC toward the game-control receivers. The constructor builds the host, the
 * message handler and the managers in a fixed order, and the view model is made only after Init
 * has stored the device view model. Once the native handle exists, a window hook persists the
 * window position after moves and resizes, and turns a close request into a confirmation window
 * until IsCloseWnd is set. Mouse deltas go through a speed mode that decides whether they are
 * forwarded, throttled or summed. On load, browser cache is pruned and the hotkey window is
 * attached as an owned window.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using static EvlaZo.Common.Constants;
using System.Windows;
using System.Windows.Controls;
using HandyControl.Data;
using System.Windows.Media.Animation;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.View.PopupView.Contoller;
using EvlaZo.View.SettingView.Controller;
using EvlaZo.Helper;
using EvlaZo.PublicComponents;
using EvlaZo.Interface;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Windows.Interop;
using EvlaZo.DeviceManagerLogic;
using EvlaZo.Connect;
using Drawing = System.Drawing;
using EvlaZo.Connect.ConnectManager;
using System.Drawing;
using HandyControl.Tools;
using HandyControl.Tools.Interop;
using HandyControl.Controls;
using HandyControl.Properties.Langs;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using Image = System.Windows.Controls.Image;
using EvlaZo.Model;
using Newtonsoft.Json;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.View;

namespace EvlaZo
{
	public partial class DevicesMainWindow : GlowWindow, IDevMainWndProvider, EvlaZo.AppCenter.Event.ITGWebUserVipForShowMouseOnMoblie
	{
		//顶部tab页签切换时右侧面板的ip地址
		private string TabChangeAdressTemp { get; set; } = string.Empty;
		public bool IsShowHotkeyAutoLoadFlag { get; set; } = false;

		/// <summary>
		/// Zero until OnSourceInitialized reads the handle from the HwndSource; Main_Loaded later
		/// makes this handle the owner of the hotkey window.
		/// </summary>
		public IntPtr MainHandle { get; set; } = IntPtr.Zero;
		private bool wifiPage = false;
		public bool WifiPage { get => wifiPage; set => wifiPage = value; }
		private bool isScreenLocked = false;
		public bool IsScreenLocked { get => isScreenLocked; set => isScreenLocked = value; }
		private EvlaZo.GameHotKey.Control.GameControlMode controlMode = null;
		private EvlaZo.GameHotKey.Lock.GameKeysLock keysLock = null;
		public EvlaZo.GameHotKey.Lock.GameKeysLock KeysLock { get => keysLock; set => keysLock = value; }
		private EvlaZo.Dialog.Prompt.DialogForUserHelp m_userHelp = null;
		private EvlaZo.Main.ScreenStop.ScreenStopTip screenStopTip = null;
		private EvlaZo.Main.FullScreenESCTip escTip = null;
		public KeyPopShow ShortcutConflictShow { get => shortcutConflictShow; set => shortcutConflictShow = value; }
		private PublicMessageBoxEx m_notNetTipDialog = null;

		public ConnectManagerWindow ConnectMain { get; set; }
		public EvlaZo.ViewModel.DevicesMainWindowViewModel DevicesMainWindowVM { get; set; }
		public SettingsController SettingsController { get; set; }
		public EvlaZo.View.PopupView.PopupDevWndManager PopupDevWndManager { get; set; }
		public EvlaZo.View.PopupView.Contoller.RemindMsgController RemindMsgController { get; set; }
		public EvlaZo.Hwnd.WindowHostControl WindowHostControl { get; private set; }

		private int WindowSizeW { get; set; } = 2;
		private int WindowSizeH { get; set; } = 3;
		public string ClientSettingPath { get; set; } = EvlaZo.Common.Constants.TG_TEMP_CONFIG_CLIENT_PATH;
		private string GPU = "";
		private bool IsSupportAVC = true;
		private bool startSigmaInput = false;
		public bool OpenKeyboardEvent { get; set; } = false;
		public string GPU_TYPE { get => GPU; }
		public bool SupportAVC { get => IsSupportAVC; }
		private bool PauseState = false;
		private bool isGameCore = false;
		private bool mousePointerIsSendPoint = false;
		private bool isForceFilterSameName = false;
		public int SoundModel = -1;
		private bool PlaySound = false;
		private bool isShowCursor = true;
		//清理浏览器缓存时保留的文件
		private List<string> FilterDelCache = new List<string>() { "Cookies" };
		private long ClickVipTime = 0;
		private double Ratio = 1.8;
		public List<Main.NotificationWnd> _notify_dialogs = new List<Main.NotificationWnd>();
		private TaskFactory taskTransferMobileMananger = null;

		/// <summary>
		/// Millisecond time of the last forwarded mouse move. The aggregating and original speed
		/// modes both read and write it, so a mode switch starts from the last send time of the
		/// other mode.
		/// </summary>
		private long sendtime = 0;
		/// <summary>
		/// While false, GetTimeStamp called with its default argument returns 0 instead of a real
		/// time.
		/// </summary>
		private bool g_debug = false;
		public IntPtr mainHwnd = IntPtr.Zero;
		public Main.Tips.SimulatedClickConfirmWnd SimulatedClick = null;
		public Main.Tips.NativeNotAvailableTip nativeNotAvailableTip = null;
		public SwitchUSBConnectionTips usbAllowTip = null;
		private VideoRecorder videoRecorder = null;
		private bool isRestart = false;
		/// <summary>
		/// A restart asked for in this window is carried out by the connect window, which this window's exit closes.
		/// </summary>
		public bool IsRestart { get => isRestart; set { isRestart = value; if (ConnectMain != null) ConnectMain.IsRestart = value; } }

		private string deviceSerial = null;
		private string saveDeviceSerial = null;
		private string saveDeviceVid = null;
		private string saveDevicePid = null;
		private string saveDeviceModel = null;

		private bool ThbTransmission = false;
		private bool ThcTransmission = false;
		private string tmpProductName = null;
		private long g_time = 0;
		private bool seekImageStatus = false;
		private bool OpenMic = false;
		private bool OpenSpk = false;
		/// <summary>
		/// Starts in the stopped state and is read and written only through MouseSync here.
		/// </summary>
		MOUSE_SYNC_STATE mouse_sync = MOUSE_SYNC_STATE.STOPPED;
		public MOUSE_SYNC_STATE MouseSync { get => mouse_sync; set => mouse_sync = value; }
		private bool appExit = false;

		private Main.Tips.SoundTransmissionSettings soundTransmissionSettings = null;
		private Main.Tips.SoundTransmissionSettingsInternational soundTransmissionSettingsInternational = null;
		private int RecorderModel = 2;
		public MenuItem DevMenuItem { get; set; } = null;
		/// <summary>
		/// Path markup in WPF geometry syntax; the field names pair this string and the next with
		/// the top-most state.
		/// </summary>
		private string topMost = "M 12.3599,10.8485L 8.6252,7.11385C 9.0612,6.82853 9.57054,6.66988 10.0945,6.67521C 11.5879,6.6912 12.7945,7.89921 12.8105,9.39254C 12.8159,9.91386 12.6425,10.4125 12.3599,10.8485 Z M 10.1372,12.0659C 8.64254,12.0499 7.43719,10.8432 7.41986,9.34985C 7.41453,8.8112 7.58254,8.29122 7.8812,7.84721L 11.6385,11.6045C 11.1959,11.9045 10.6745,12.0712 10.1372,12.0659 Z M 10.0985,5.64453C 9.11853,5.63387 8.17586,6.01786 7.48387,6.70988C 6.79053,7.4032 6.40653,8.34586 6.4172,9.32588C 6.43986,11.3819 8.1012,13.0432 10.1559,13.0645C 11.1359,13.0752 12.0785,12.6912 12.7719,11.9979C 13.4639,11.3059 13.8479,10.3632 13.8372,9.38322C 13.8132,7.32853 12.1532,5.66854 10.0985,5.64453 Z M 8.73413,2.70268L 8.73413,1.54667L 12.0781,4.89066L 11.4021,4.89066C 12.0768,5.06665 12.6848,5.39066 13.2048,5.82532L 13.6235,5.40535C 13.9088,5.12134 13.9088,4.65865 13.6235,4.37467L 9.25014,-9.53674e-007C 8.9648,-0.284019 8.50348,-0.284019 8.21814,-9.53674e-007L 7.48881,0.729327C 7.3528,0.866656 7.27547,1.052 7.27547,1.24532L 7.27547,2.40132L 5.51546,4.16133L 1.44346,4.16133C 0.794128,4.16133 0.468811,4.94665 0.928813,5.40535L 2.86879,7.34668C 3.15281,7.632 3.61548,7.632 3.9008,7.34668C 4.18479,7.06266 4.18479,6.60001 3.9008,6.31465L 3.20347,5.61999L 5.81814,5.61999C 6.01147,5.61999 6.1968,5.54268 6.3328,5.40535L 8.52079,3.21867C 8.6568,3.08134 8.73413,2.896 8.73413,2.70268 Z M 5.604,8.02038C 5.32001,7.73641 4.85734,7.73641 4.57334,8.02038L 0.198669,12.3951C 0.00933838,12.5777 -0.0666704,12.8484 0,13.1044C 0.0666704,13.3577 0.266663,13.5577 0.52,13.6244C 0.776001,13.6911 1.04667,13.6151 1.22933,13.4257L 5.08933,9.56706L 5.63466,10.1124C 5.59733,9.87374 5.56134,9.63375 5.56134,9.38306C 5.56134,8.95772 5.63733,8.55241 5.744,8.1604L 5.604,8.02038 Z ";
		private string notTopMost = "M 13.624,5.40536L 12.8947,6.1347C 12.7587,6.27072 12.572,6.34805 12.3787,6.34805L 11.2227,6.34805L 9.46268,8.10806L 9.46268,12.1814C 9.46268,12.8294 8.67868,13.1547 8.21866,12.6961L 5.08934,9.56671L 1.22932,13.4254C 1.04668,13.6147 0.774658,13.6907 0.520004,13.6241C 0.265335,13.5574 0.0666656,13.3587 0,13.1027C -0.0666656,12.8494 0.00933838,12.5774 0.198669,12.3947L 4.57335,8.02005C 4.85735,7.73605 5.31866,7.73605 5.604,8.02005L 8.00534,10.4214L 8.00534,7.80673C 8.00534,7.61337 8.08133,7.42804 8.21866,7.29071L 10.4053,5.10272C 10.5427,4.96674 10.728,4.88937 10.9213,4.88937L 12.0773,4.88937L 8.73465,1.54672L 8.73465,2.70273C 8.73465,2.89606 8.65732,3.08139 8.51999,3.21872L 6.33334,5.40536C 6.196,5.54269 6.01067,5.61871 5.81734,5.61871L 3.20399,5.61871L 3.90001,6.31607C 4.18535,6.60007 4.18535,7.06271 3.90001,7.34674C 3.61601,7.63205 3.15334,7.63205 2.868,7.34674L 0.927994,5.40536C 0.468002,4.94672 0.793335,4.16006 1.44267,4.16006L 5.51599,4.16006L 7.276,2.4014L 7.276,1.24405C 7.276,1.05072 7.35202,0.865387 7.48935,0.729401L 8.21866,3.05176e-005C 8.50266,-0.285309 8.96402,-0.285309 9.24933,3.05176e-005L 13.624,4.37473C 13.908,4.65872 13.908,5.1214 13.624,5.40536 Z ";
		private bool _isTopMostFlag = false;
		private System.Threading.Timer ChangeSkinTimer = null;
		/// <summary>
		/// Geometry markup strings as well; the names tie them to the show and hide states.
		/// </summary>
		private string ShowIcon = "M 6.39816,3.84131L 3.23947,0.682648C 3.13681,0.579987 3.13681,0.414673 3.23947,0.312012L 3.55283,0C 3.65414,-0.102661 3.8208,-0.102661 3.92346,0L 7.50748,3.58398C 7.57813,3.65466 7.58215,3.75198 7.55411,3.84131C 7.58215,3.93066 7.57813,4.02798 7.50748,4.09866L 3.92346,7.68399C 3.8208,7.78531 3.65414,7.78531 3.55283,7.68399L 3.23947,7.37064C 3.13681,7.26797 3.13681,7.10266 3.23947,7.00134L 6.39816,3.84131 Z M 3.15866,3.84131L 0,0.682648C -0.102661,0.579987 -0.102661,0.414673 0,0.312012L 0.313354,0C 0.414673,-0.102661 0.581329,-0.102661 0.68399,0L 4.26797,3.58398C 4.33865,3.65466 4.34265,3.75198 4.31467,3.84131C 4.34265,3.93066 4.33865,4.02798 4.26797,4.09866L 0.68399,7.68399C 0.581329,7.78531 0.414673,7.78531 0.313354,7.68399L 0,7.37064C -0.102661,7.26797 -0.102661,7.10266 0,7.00134L 3.15866,3.84131 Z ";
		private string HideIcon = "M 1.15594,3.84259L 4.31464,0.68399C 4.4173,0.581299 4.4173,0.415924 4.31464,0.313293L 4.00128,0C 3.89996,-0.10141 3.73331,-0.10141 3.63065,0L 0.0466309,3.58527C -0.0240173,3.65601 -0.0280457,3.75333 0,3.84259C -0.0280457,3.93195 -0.0240173,4.0293 0.0466309,4.09991L 3.63065,7.6853C 3.73331,7.78662 3.89996,7.78662 4.00128,7.6853L 4.31464,7.37198C 4.4173,7.26929 4.4173,7.104 4.31464,7.00128L 1.15594,3.84259 Z M 4.39557,3.84259L 7.55423,0.68399C 7.65689,0.581299 7.65689,0.415924 7.55423,0.313293L 7.24091,0C 7.13956,-0.10141 6.97424,-0.10141 6.87024,0L 3.28625,3.58527C 3.21558,3.65601 3.21158,3.75333 3.23956,3.84259C 3.21158,3.93195 3.21558,4.0293 3.28625,4.09991L 6.87024,7.6853C 6.97424,7.78662 7.13956,7.78662 7.24091,7.6853L 7.55423,7.37198C 7.65689,7.26929 7.65689,7.104 7.55423,7.00128L 4.39557,3.84259 Z ";

		private ControlAndKeyShowWindow _controlAndKeyShowWindow = null;
		private HwndSource _hwndSource = null;
		private object _lockObj = new object();
		public bool IsResizing { get; set; } = false;
		public bool IsCloseWnd { get; set; } = false;

		public HotKeyFileInfoModel HotKeyFileInfo = new HotKeyFileInfoModel();
		/// <summary>
		/// Declared volatile, so a write on one thread is seen by reads on other threads without
		/// caching.
		/// </summary>
		private volatile int _isCapturingMat = 0;

		#region 按键处理
		/// <summary>
		/// Sets only the flag; the code that reads OpenKeyboardEvent decides whether key messages
		/// are passed on.
		/// </summary>
		public void ListenKeyboardEvent(bool open)
		{
			OpenKeyboardEvent = open;
		}

		public bool isStartSigmaInput()
		{
			return startSigmaInput;
		}

		public void setStartSigmaInput(bool flag)
		{
			startSigmaInput = flag;
		}

		/// <summary>
		/// GameKeyBoardHandler is created in Init, so calls made before Init runs are dropped by
		/// the null-conditional call.
		/// </summary>
		public void KeyBoardEventManager(int VKey, int Message)
		{
			GameKeyBoardHandler?.StartHandleKeyBoard(VKey, Message);
		}
		#endregion

		#region 窗口控制
		//最大化显示
		private string MaxIcon = "M 7.87598,7.08798L 0.789307,7.08798L 0.789307,1.57596L 7.87598,1.57596M 0,7.87598L 8.66263,7.87598L 8.66263,0L 0,0L 0,7.87598 Z ";
		//还原显示
		private string NormolIcon = "M 7.57065,6.36401L 7.57065,2.48001L 2.952,2.48001L 2.952,1.388L 9.44531,1.388L 9.44531,6.36401M 6.88266,8.67468L 0.687988,8.67468L 0.687988,3.85733L 6.88266,3.85733L 6.88266,6.36401L 6.88266,7.04266M 10.1333,0L 2.26401,0L 2.26401,1.388L 2.26401,2.48001L 0,2.48001L 0,9.36267L 7.57065,9.36267L 7.57065,7.04266L 9.44531,7.04266L 10.1333,7.04266L 10.1333,0 Z ";
		/// <summary>
		/// InitializeComponent must come first, because the named XAML elements used below are null
		/// until it runs. ConnectMain must also be assigned before Init, since Init reads its
		/// SettingsManager.
		/// </summary>
		public DevicesMainWindow(ConnectManagerWindow connectMain, EvlaZo.Pages.DevViewModel devViewModel)
		{
			InitializeComponent();
			//初始化窗口hwnd管理对象
			WindowHostControl = new EvlaZo.Hwnd.WindowHostControl(this);
			//将hwnd控件，添加到窗口中
			_deviceShowPanelContainer.Children.Add(WindowHostControl);
			//初始化message处理对象
			MessageHandler = new EvlaZo.Connect.MessageHandler(this);
			new EvlaZo.BaseWindow.DragMoveControl.DragMoveWindow(this, _TopBarPanel);
			new EvlaZo.BaseWindow.DragMoveControl.DragMoveWindow(this, _rightBarPanel);
			ConnectMain = connectMain;
			// Stores the HwndSource once the native window exists; OnSourceInitialized reads the
			// same source to get MainHandle and install the hook.
			this.SourceInitialized += delegate (object sender, EventArgs e)
			{
				this._hwndSource = PresentationSource.FromVisual((Visual)sender) as HwndSource;
			};
			// Major version 6 and above is Windows Vista or later, where the process can declare
			// itself DPI aware.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				NativeMethods.SetProcessDPIAware();
			}
			// International builds turn off drag and drop onto the center grid.
			if (Constants.International)
			{
				this._centerGrid.AllowDrop = false;
			}
			Init(devViewModel);
			// The right bar reads this device's settings (MobileSettingValue, kept once made), so the view
			// model is made after Init has set DevViewModel.
			DevicesMainWindowVM = new EvlaZo.ViewModel.DevicesMainWindowViewModel(this);
			DataContext = DevicesMainWindowVM;
			// Registers this window through the VIP show-mouse interface the class implements, so
			// the user handler can call back into it.
			EvlaZo.AppCenter.TGWebUserHandler.Instance.setVipForShowMouse(this);
		}

		/// <summary>
		/// Every manager made here receives this window. SettingsManager is shared with the connect
		/// window rather than newly made, so settings changes are seen by both.
		/// </summary>
		private void Init(EvlaZo.Pages.DevViewModel devViewModel)
		{
			DevViewModel = devViewModel;
			SettingsManager = ConnectMain.SettingsManager;
			PopupDevWndManager = new EvlaZo.View.PopupView.PopupDevWndManager(this);
			ConnectControlManager = new EvlaZo.Connect.ConnectManager.ConnectControlManager(this);
			RemindMsgController = new EvlaZo.View.PopupView.Contoller.RemindMsgController(this);
			GameKeyBoardHandler = new EvlaZo.GameHotKey.Handler.GameKeyBoardHandler(this);
		}

		/// <summary>
		/// 修改顶部栏显示的设备名称及窗口标题
		/// </summary>
		public void ChangeTopBarTabDeviceShowName(string name)
		{
			// Invoke runs on the UI thread and blocks the caller until the label and title are
			// set, so this can be called from worker threads.
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				_deviceTopBarShowName.Content = name;
				this.Title = name;
			}));
		}

		/// <summary>
		/// The handle exists only after base.OnSourceInitialized, so the hook and the DWM attribute
		/// must be set after that call.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			//获取设备题目栏Handle
			base.OnSourceInitialized(e);
			HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
			if (hwndSource != null)
			{
				MainHandle = hwndSource.Handle;
				//标题栏消息处理
				hwndSource.AddHook(this.WndProc);
				int enableInterval = 1;
				// 1 is passed as TRUE for the non-client paint attribute; the size argument tells
				// DWM the value is a 4-byte int.
				Helper.DWMHelper.DwmSetWindowAttribute(MainHandle, (int)EvlaZo.Helper.DWMWINDOWATTRIBUTE.DWMWA_ALLOW_NCPAINT, ref enableInterval, sizeof(int));
				SetDragMoveMaxWnd(true);
				new FullScreenDialog(this).Hide();
			}
		}

		/// <summary>
		/// 标题栏消息处理
		/// </summary>
		IntPtr WndProc(IntPtr hwnd,  int msg,  IntPtr wParam,  IntPtr lParam, ref bool handled)
		{

			// Only three messages get handling here; for every other message handled stays false,
			// so WPF continues its normal processing.
			switch (msg)
			{
				case 0x0231://WM_ENTERSIZEMOVE
					break;
				// Runs when a move or resize drag ends. In maximized or full-screen display
				// nothing is saved, so only normal-state bounds persist. The resize check runs
				// only if a border press set IsResizing first.
				case 0x0232://WM_EXITSIZEMOVE
					if (!IsMaxDispaly && !IsFullDisplay)
					{
						if (IsResizing)
						{
							IsResizing = false;
							ResizeDragCompletedCheckSize();
						}
						SaveLoction();
					}
					break;
				// wParam holds the hit-test code of the pressed non-client spot; codes from
				// Constants.HTLEFT through 18 count as a resize border here.
				case 0x00A1://WM_NCLBUTTONDOWN 窗口大小调整
					if (wParam.ToInt32() >= Constants.HTLEFT &&
						wParam.ToInt32() <= 18)
					{
						if (!IsMaxDispaly && !IsFullDisplay)
						{
							IsResizing = true;
							ResizeDragStartedCheckSize();
						}
					}
					break;
				case 0x0201://WM_LBUTTONDOWN
					break;
				// Until IsCloseWnd is true, the close is marked handled and the close window is
				// shown instead. Once it is true, handled stays false and the default close
				// proceeds.
				case 0x0010://WM_CLOSE
					if (!IsCloseWnd)
					{
						ShowSoftwareCloseWnd();
						handled = true;
					}
					return IntPtr.Zero;
				default:
					break;
			}
			return IntPtr.Zero;
		}


		/// <summary>
		//处理 鼠标按键移动事件
		/// </summary>
		///  
		public void MouseEventManager(int lLastX, int lLastY)
		{
			if (getGameControlMode() != null)
			{
				switch (EvlaZo.Helper.GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode)
				{
					// Any mode value that matches no case also lands here, so unknown settings
					// behave like the simulator mode.
					case (int)EvlaZo.Common.Constants.MOUSE_SPEED_MODE.SIMULATOR://模拟器模式
					default:
						{
							if (getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
							{
								getGameControlMode().GameAimReceiver.StartReceiver(EvlaZo.GameHotKey.Enum.GameAimTypes.AIM_MOVE, lLastX, lLastY, GameAimSendTypes.SIMULATOR);
							}
							//多人竞技瞄准点控件传值
							if (getGameControlMode().getMouseIncremental() != null)
							{
								getGameControlMode().getMouseIncremental().MouseMoveIncrementalControl(lLastX, lLastY);
							}
							//扇形选择控件传值
							if (getGameControlMode().GameRouletteSelectionReceiver != null)
							{
								getGameControlMode().GameRouletteSelectionReceiver.Move(GameAimSendTypes.SIMULATOR, lLastX, lLastY);
							}
							break;
						}
					case (int)EvlaZo.Common.Constants.MOUSE_SPEED_MODE.DEFULT://默认模式
						{
							if (getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
							{
								getGameControlMode().GameAimReceiver.StartReceiver(EvlaZo.GameHotKey.Enum.GameAimTypes.AIM_MOVE, lLastX, lLastY, GameAimSendTypes.DEFAULT);
							}
							//多人竞技瞄准点控件传值
							if (getGameControlMode().getMouseIncremental() != null)
							{
								getGameControlMode().getMouseIncremental().MouseMoveIncrementalControl(lLastX, lLastY);
							}
							//扇形选择控件传值
							if (getGameControlMode().GameRouletteSelectionReceiver != null)
							{
								getGameControlMode().GameRouletteSelectionReceiver.Move(GameAimSendTypes.DEFAULT, lLastX, lLastY);
							}
							break;
						}
					// Sums deltas and sends at most once every 8 ms. A sign flip first clears the
					// running total. Example: last send at t=100; +3 at t=103 gives 3, +4 at t=106
					// gives 7, +2 at t=109 gives 9 and is sent, then both totals return to 0. If
					// -2 arrives while totalX is 7, the total becomes -2.
					case (int)EvlaZo.Common.Constants.MOUSE_SPEED_MODE.MUTI_SPEED_INC://多向聚集
						{
							if ((lLastX < 0 && totalX > 0) || (lLastX > 0 && totalX < 0)) totalX = 0;
							if ((lLastY < 0 && totalY > 0) || (lLastY > 0 && totalY < 0)) totalY = 0;
							totalX += lLastX;
							totalY += lLastY;
							long currentTime = EvlaZo.Common.Constants.getCurrentTimeMillis();
							// Inside the 8 ms window the deltas stay in totalX and totalY and go
							// out with the next send.
							if ((currentTime - sendtime) < 8)
								return;
							sendtime = EvlaZo.Common.Constants.getCurrentTimeMillis();
							if (getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
							{
								getGameControlMode().GameAimReceiver.StartReceiver(EvlaZo.GameHotKey.Enum.GameAimTypes.AIM_MOVE, totalX, totalY, GameAimSendTypes.DEFAULT);
							}
							//多人竞技瞄准点控件传值
							if (getGameControlMode().getMouseIncremental() != null)
							{
								getGameControlMode().getMouseIncremental().MouseMoveIncrementalControl(totalX, totalY);
							}
							//扇形选择控件传值
							if (getGameControlMode().GameRouletteSelectionReceiver != null)
							{
								getGameControlMode().GameRouletteSelectionReceiver.Move(GameAimSendTypes.DEFAULT, totalX, totalY);
							}
							totalX = 0;
							totalY = 0;
							break;
						}
					// Sends raw deltas, throttled by an interval in milliseconds. A pressed
					// viewing-angle control sets the interval first; otherwise the incremental aim
					// element does, and failing both the general mouse speed value is used. This
					// branch reads the controlMode field directly rather than calling
					// getGameControlMode().
					case (int)EvlaZo.Common.Constants.MOUSE_SPEED_MODE.ORIGINAL://原始数据
						{
							long currentTime = EvlaZo.Common.Constants.getCurrentTimeMillis();
							long SendFrequencyValue = controlMode.getMouseSpeedVal();
							//视角控件传值
							if (controlMode.getViewingAngle() != null && controlMode.getViewingAngle().IsPressed)
							{
								SendFrequencyValue = controlMode.getViewingAngle().SpeedVal;
							}
							//多人竞技瞄准点控件传值
							else if (controlMode.getMouseIncremental() != null && controlMode.getMouseIncremental().MouseIncrementalEle != null)
							{
								SendFrequencyValue = controlMode.getMouseIncremental().MouseIncrementalEle.MouseSpeed;
							}
							// Unlike the aggregating mode, deltas arriving inside the interval are
							// discarded. Example: interval 16 and last send at 100; a move at 110
							// is lost, and a move at 116 is sent.
							if ((currentTime - sendtime) < SendFrequencyValue)
								return;
							sendtime = EvlaZo.Common.Constants.getCurrentTimeMillis();
							if (getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
							{
								getGameControlMode().GameAimReceiver.StartReceiver(EvlaZo.GameHotKey.Enum.GameAimTypes.AIM_MOVE, lLastX, lLastY, GameAimSendTypes.ORIGINAL);
							}
							//多人竞技瞄准点控件传值
							if (getGameControlMode().getMouseIncremental() != null)
							{
								controlMode.getMouseIncremental().MouseMoveIncrementalControl(lLastX, lLastY);
							}
							//扇形选择控件传值
							if (getGameControlMode().GameRouletteSelectionReceiver != null)
							{
								getGameControlMode().GameRouletteSelectionReceiver.Move(GameAimSendTypes.ORIGINAL, lLastX, lLastY);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Applies the saved cursor style name through ChangeMouseStyle, which may save it again.
		/// </summary>
		public void InitMouseStyle()
		{
			ChangeMouseStyle(Common.GlobalSettingValue.getInstance().GetMouseStyleStr());
		}

		/// <summary>
		/// 改变鼠标样式
		/// </summary>
		/// <param name="sname"></param>
		public void ChangeMouseStyle(string sname)
		{
			bool isSave = true;
			if (!EvlaZo.AppCenter.TGWebUserHandler.Instance.isVipOne())
			{
				switch (sname)
				{
					case "CURSOR_DEFUALT":
					case "CURSOR_CRYSTAL_PURPLE":
						break;
					default:
						sname = Common.GlobalSettingValue.getInstance().GetMouseStyleStr();
						switch (sname)
						{
							case "CURSOR_DEFUALT":
							case "CURSOR_CRYSTAL_PURPLE":
								break;
							default:
								isSave = false;
								sname = "CURSOR_DEFUALT";
								break;
						}
						break;
				}
			}
			// Each case sets both the normal and the right-click cursor in process-wide static
			// constants, so every reader of those constants sees the change. An unmatched name
			// leaves both unchanged.
			switch (sname)
			{
				case "CURSOR_DEFUALT":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_DEFUALT;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_DEFUALT_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_CRYSTAL_BLUE":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_CRYSTAL_BLUE;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_CRYSTAL_BLUE_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_CRYSTAL_GOLD":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_CRYSTAL_GOLD;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_CRYSTAL_GOLD_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_CRYSTAL_PURPLE":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_CRYSTAL_PURPLE;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_CRYSTAL_PURPLE_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_IRONWARE_STONE":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_IRONWARE_STONE;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_IRONWARE_STONE_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_IRONWARE_SWORD":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_IRONWARE_SWORD;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_IRONWARE_SWORD_RIGHT_MOUSE_CLICK;
					break;


				case "CURSOR_STEEL_BLUE":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_STEEL_BLUE;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_STEEL_BLUE_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_STEEL_GOLD":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_STEEL_GOLD;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_STEEL_GOLD_RIGHT_MOUSE_CLICK;
					break;
				case "CURSOR_STEEL_RED":
					Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_STEEL_RED;
					Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_STEEL_RED_RIGHT_MOUSE_CLICK;
					break;
				default: break;
			}
			// The name is saved even when no case matched it, so an unknown name can be persisted
			// while the cursor stays as it was.
			if (isSave)
			{
				Common.GlobalSettingValue.getInstance().SaveMouseStyleByName(sname);
			}
		}
		#endregion

		/// <summary>
		/// The cache is pruned before InitializeEvlaZo. The hotkey window getGameHotKeyShowWnd
		/// returns is used only after that call.
		/// </summary>
		private void Main_Loaded(object sender, RoutedEventArgs e)
		{
			DelInvalidBrowserCache(EvlaZo.Common.Constants.TG_APPCENTER_CACHE_PATH);
			InitializeEvlaZo();
			// The hotkey window, made by InitializeEvlaZo, is shown once so it gets a native handle,
			// which can then be owned by this window, and is hidden afterwards.
			getGameHotKeyShowWnd().Show();
			Common.Win32Api.ChangeOwner(getGameHotKeyShowWnd().Handle, MainHandle);
			getGameHotKeyShowWnd().Visibility = Visibility.Hidden;
			//垃圾回收
			Common.SysCleaner.StartGC("main win init");
			// Activate and Focus come last, so the window takes focus after the hotkey window has
			// been shown and hidden.
			this.Activate();
			this.Focus();
		}

		/// <summary>
		/// 清理浏览器缓存，保留过滤列表中的文件及根目录
		/// </summary>
		private void DelInvalidBrowserCache(string dir)
		{
			try
			{
				if (Directory.Exists(dir))
				{
					foreach (string entry in Directory.GetFileSystemEntries(dir))
					{
						// Kept files also reach the else branch; recursing on a file path does
						// nothing, because Directory.Exists is false for it.
						if (File.Exists(entry) && !FilterDelCache.Contains(System.IO.Path.GetFileNameWithoutExtension(entry)))
							File.Delete(entry);
						else
							DelInvalidBrowserCache(entry);
					}
					// The root is recognized by exact string equality with the constant, so it
					// survives only when passed in that same spelling.
					if (!EvlaZo.Common.Constants.TG_APPCENTER_CACHE_PATH.Equals(dir))
					{
						Directory.Delete(dir, true);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 获取毫秒时间戳，非调试模式下par为0时返回0
		/// </summary>
		public long GetTimeStamp(int par = 0)
		{
			if (par == 0)
			{
				if (!g_debug) return 0;
			}
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			return Convert.ToInt64(ts.TotalMilliseconds);
		}

		/// <summary>
		/// 获取调用处的代码行号
		/// </summary>
		public static int GetLineNum()
		{
			StackTrace st = new StackTrace(1, true);
			return st.GetFrame(0).GetFileLineNumber();
		}
	}
}
