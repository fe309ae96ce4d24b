/*
 * Wraps a native device-manager library that watches USB and ADB devices and reports each step
 * through one callback, and turns those events into messages for the main window. The constructor
 * picks an adb executable from the INI setting, starts the native manager with it through
 * StartADB, and then scans for competing processes on a background thread. DeviceManagerMessage is
 * the callback: it decodes message, wParam and lParam, reads device fields through the native
 * getters, and forwards results through the private SendMessage filter to mainPtr.SendMessage.
 * DeviceHashTable holds the serial of the one admitted device, and Mre blocks the callback thread
 * while the user answers a prompt in the UI.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Management;
using HandyControl.Tools.Converter;
using static EvlaZo.DeviceInterface.DeviceAPI;
using static EvlaZo.DeviceListInterface.DeviceListAPI;
using static EvlaZo.DeviceManagerInterface.DeviceManagerAPI;
using static EvlaZo.Common.Constants;

using EvlaZo.Main.IniConfig;
using EvlaZo.Helper;
using EvlaZo.DeviceManagerInterface;
using System.Collections;
using System.Threading;
using System.Windows;

namespace EvlaZo.DeviceManagerLogic
{
    public partial class DeviceManager
    {
        /// <summary>
        /// Instance wrapper around the native manager; StartADB stops, recreates, configures and
        /// starts it on every call.
        /// </summary>
        public DeviceManagerAPI deviceManagerAPI;
        /// <summary>
        /// The delegate is kept in a field so it stays reachable while native code holds it; the
        /// garbage collector cannot see references held by unmanaged code, and a collected delegate
        /// would break the callback.
        /// </summary>
        private DeviceManagerAPI.DeviceManagerCallback deviceManagerCallback;
        private Hashtable deviceHashTable;
        /// <summary>
        /// Raw INI value for the adb setting, which may be null. Only the exact value "auto" turns
        /// on the fallback chain in the UM_ADB_START_STATUS branch.
        /// </summary>
        private string currentSetADBMode;
        /// <summary>
        /// Handed unchanged to the native manager through SetDaemonStartCmdline. The trailing
        /// ampersand makes a shell run the command in the background.
        /// </summary>
        const string startMaCmd = "/data/local/tmp/tcg/mobileagent -o 6 -a -s -t -r 720x1280 -z com.valbetec.tcg &";

        private DevicesMainWindow mainPtr;
        /// <summary>
        /// Starts unsignaled. Prompt branches in the callback Reset it, send a UI message and then
        /// WaitOne, so the callback thread stays blocked until Set is called. A device removal
        /// calls Set here, which releases a pending wait.
        /// </summary>
        public ManualResetEvent Mre;

		/// <summary>
		/// Set to true when an APK install completes. GetInstallApkStatus reads it and clears it.
		/// </summary>
		private bool isInstallApk;
        /// <summary>
        /// Keys are device serials with the value 1. An entry is added only while the table is
        /// empty, so it never holds more than one serial. It is cleared when a scan finds no ready
        /// device or when the user accepts a new device, and the SendMessage filter checks against
        /// it.
        /// </summary>
        private Hashtable DeviceHashTable;

		/// <summary>
		/// Process names polled by ProccessConflictCheck; each one has a matching case in
		/// ProcessSoftware that supplies its display text.
		/// </summary>
		private string[] processName = { "tadb.exe","service.exe","kadb.exe","360MobileLink.exe","adb.exe", "nox_adb.exe", "uu.exe", "DolphinQ.exe"};
		/// <summary>
		/// Current adb executable, relative to the working directory. StartADB overwrites it on
		/// every call, so it always names the last path tried.
		/// </summary>
		private string defaultADBPath = "./adb/adb-1-0-41-platform-29-0-6.exe";

        /// <summary>
        /// Window handle copied from the main window in the constructor and passed to the native
        /// Start call for both of its handle arguments.
        /// </summary>
        private IntPtr displayhWnd = IntPtr.Zero;

        /// <summary>
        /// Maps a process file name to a localized description for the conflict dialog.
        /// "service.exe" and "kadb.exe" share one language key, and any name with no case is
        /// returned unchanged.
        /// </summary>
        private string ProcessSoftware(string process)
        {
            string ans = process;

            switch (process)
            {
                case "tadb.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.yingyongbao.diannaoguanjia");
                    break;
                case "service.exe":
                case "kadb.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.kugou");
                    break;
                case "360MobileLink.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.360");
                    break;
                case "PPAdbServer.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.wandoujia.ppzhushou");
                    break;
                case "adb.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.91.vivo.moniqi");
                    break;
                case "nox_adb.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.yeshenmoniqi");
                    break;
                case "uu.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.uujiasuqi");
                    break;
                case "DolphinQ.exe":
                    ans = CommonHelper.GetLanguageStr("tg.process.haitunjiasuqi");
                    break;
            }

            return ans;
        }
        /// <summary>
        /// One-shot read: returns true once after an install completes, then false until the next
        /// completion sets the flag again.
        /// </summary>
        public bool GetInstallApkStatus()
        {
            bool tempStatus = isInstallApk;
            isInstallApk = false;
            return tempStatus;
        }
        /// <summary>
        /// The fields used by StartADB and by the callback (log path, API instance, callback
        /// delegate, window handle, Mre, DeviceHashTable) are all set before StartADB runs, because
        /// the native manager starts there and may call DeviceManagerMessage.
        /// </summary>
        public DeviceManager(string configPath, DevicesMainWindow mainPtr)
        {
			isInstallApk = false;
			this.mainPtr = mainPtr;
            this.displayhWnd = mainPtr.mainHwnd;
            deviceHashTable = new Hashtable();
            DeviceManagerAPI.DeviceManagerSetLogFilePath(TG_LOG_PATH + "DeviceManager.log");
            deviceManagerAPI = new DeviceManagerAPI();
            deviceManagerCallback = new DeviceManagerAPI.DeviceManagerCallback(DeviceManagerMessage);

            // A null or empty setting keeps the default path, "auto" sets the default explicitly,
            // and any other value is used as the path itself; for example
            // "./adb/adb-1-0-40-platform-28-0-2.exe" starts that executable.
            string adbVersion = IniConfig.ReadIni("CLIENT_SETTINGS", "adb", configPath);
            Mre = new ManualResetEvent(false);

            DeviceHashTable = new Hashtable();

            if ((adbVersion != null) && (adbVersion != string.Empty))
            {
                if (adbVersion == "auto")
                {
                    defaultADBPath = "./adb/adb-1-0-41-platform-29-0-6.exe";
                }
                else
                    defaultADBPath = adbVersion;
            }

            // Stored as read, even when null, so only a literal "auto" enables automatic fallback
            // later.
            currentSetADBMode = adbVersion;
            StartADB(defaultADBPath);
            // Runs after the manager has started. The check itself runs on a background thread, so
            // the constructor does not wait for it.
            ProccessConflictCheck();
        }
        /// <summary>
        /// Returns the path last given to StartADB. The start-status branch uses it for log text
        /// and to pick the next fallback executable.
        /// </summary>
        public string GetCurrentSetADB()
        {
            return defaultADBPath;
        }

        /// <summary>
        /// Records the path before anything else, so status messages and the fallback chain see the
        /// path being tried even when Create fails. Calling Stop first lets this method be called
        /// again to replace a running manager. If Create returns a negative value the method
        /// returns early, and the manager is left stopped and unconfigured.
        /// </summary>
        public void StartADB(string path)
        {
            Log.UserInfo("Start ADB: " + path);
			defaultADBPath = path;
            Log.UserInfo("Stop device manager ...");

            deviceManagerAPI.Stop();
            Log.UserInfo("Stop device manager success");
            int retval = deviceManagerAPI.Create();
            if (retval < 0)
            {
                Log.UserErr("Create device manager failed!");
                return;
            }

            // Directory that holds the ignore list and the USB allow and deny lists. The
            // connection branch also reads connectlist.ini from this directory.
            string temp_path = TG_TEMP_PATH + @"\resource\config\";

            // All settings are applied before Start, so the manager begins with the chosen adb
            // path and list files already set.
            deviceManagerAPI.SetDaemonStartCmdline(startMaCmd);
            deviceManagerAPI.SetADBPath(path);
            deviceManagerAPI.SetDaemonLocalDir("./apk/assets");
            deviceManagerAPI.SetServiceLocalDir("./apk");
            deviceManagerAPI.SetIgnoreListPath(temp_path + "ignore_list.txt");
            deviceManagerAPI.SetUSBWhiteListPath(temp_path + "usb_white_list.txt");
            deviceManagerAPI.SetUSBBlackListPath(temp_path + "usb_black_list.txt");
            // Start takes the callback, which then receives every event handled by
            // DeviceManagerMessage.
            deviceManagerAPI.Start(deviceManagerCallback, displayhWnd, displayhWnd);
        }

        /// <summary>
        /// Static pass-through to the native log level setter; the native return value is returned
        /// unchanged.
        /// </summary>
        public int SetLogLevel(int level)
        {
            return DeviceManagerAPI.DeviceManagerSetLogLevel(level);
        }

        
        /// <summary>
        /// Asks the native manager for its current path and reduces it to one of three known file
        /// names by case-sensitive substring match. For example
        /// "./adb/adb-1-0-40-platform-28-0-2.exe" gives "adb-1-0-40-platform-28-0-2.exe", and a
        /// custom path matching none of them gives an empty string.
        /// </summary>
        public string GetADBPath()
        {
            string tmp_path = deviceManagerAPI.GetADBPath();
			string ADBSelected = "";
			if (tmp_path.Contains("adb-1-0-32-platform-23-0-1.exe"))
			{
				ADBSelected = "adb-1-0-32-platform-23-0-1.exe";
            }else if (tmp_path.Contains("adb-1-0-40-platform-28-0-2.exe"))
            {
                ADBSelected = "adb-1-0-40-platform-28-0-2.exe";
            }
            else if (tmp_path.Contains("adb-1-0-41-platform-29-0-6.exe"))
            {
                ADBSelected = "adb-1-0-41-platform-29-0-6.exe";
            }
            return ADBSelected;
		}

        /// <summary>
        /// Returns false only when the native path contains the oldest of the three executable
        /// names; every other path, a custom one included, counts as high-speed.
        /// </summary>
        public bool CheckADBHighSpeedMode()
        {
            return deviceManagerAPI.GetADBPath().Contains("adb-1-0-32-platform-23-0-1") ? false : true;
        }

        /// <summary>
        /// Low 16 bits, reinterpreted as signed. For example 0x0001FFFF gives -1 here and 1 from
        /// HIshort.
        /// </summary>
        public static short LOshort(uint value)
        {
            return unchecked((short)(value & 0xffff));
        }
        /// <summary>
        /// Upper 16 bits, reinterpreted as signed. For example 0xFFFE0000 gives -2, which
        /// RetCodeToString turns into "invalid parameter".
        /// </summary>
        public static short HIshort(uint value)
        {
            return unchecked((short)(value >> 16));
        }

        /// <summary>
        /// Returns null for a zero pointer and for any exception, which is logged, so callers must
        /// handle null. Otherwise it reads an ANSI string up to the terminator, and if that read
        /// yields null it decodes a fixed 16 bytes as UTF-8 instead.
        /// </summary>
        private string GetStringFromIntPtr(IntPtr str)
        {
            try
            {
                if (str == IntPtr.Zero)
                {
                    return null;
                }

                int printNum = 16;
                string result = Marshal.PtrToStringAnsi(str);

                if (result == null)
                {
                    byte[] bytes = new byte[printNum];
                    Marshal.Copy(str, bytes, 0, printNum);
                    return Encoding.UTF8.GetString(bytes);
                }
                else
                    return result;
            }
            catch (Exception e)
            {
                Log.UserErr("String conversion error: " + e);
                return null;
            }
        }

        /// <summary>
        /// Turns the high-word return code of a status wParam into log text. Zero and positive
        /// values are progress states, negative values are errors, and any other value gives
        /// "Unknown".
        /// </summary>
        private string RetCodeToString(int retcode)
        {
            switch (retcode)
            {
                case 0: return "completed";
                case 1: return "running";
                case 2: return "timeout";
                case 3: return "teminated";

                case -1: return "error";
                case -2: return "invalid parameter";
                case -3: return "memory not enough";
                case -4: return "maximum limit";
                case -5: return "not found";
                case -6: return "not exist";
                case -7: return "already exist";
                case -8: return "unexpected input";
                case -9: return "unexpected output";
                case -10: return "process exception";
                case -11: return "abort";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// This getter and the ones below return null for a zero handle without calling native
        /// code. A uint lParam from the callback widens to UInt64 at the call.
        /// </summary>
        private string GetSerial(UInt64 lParam)
        {
            if (lParam == 0)
                return null;
            IntPtr intPtr = DeviceGetADBSerial(lParam);
            string serial = GetStringFromIntPtr(intPtr);
            return serial;
        }

        /// <summary>
        /// Formats the vendor id as four uppercase hex digits, for example 0x12AB to "12AB" and
        /// 0x2A to "002A". The ADB status branch compares this exact form.
        /// </summary>
        private string GetVid(UInt64 lParam)
        {
            if (lParam == 0)
                return null;
            UInt32 Vid = DeviceGetVid(lParam);
            return Vid.ToString("X4");
        }

        /// <summary>
        /// Same format as GetVid, for the product id.
        /// </summary>
        private string GetPid(UInt64 lParam)
        {
            if (lParam == 0)
                return null;
            UInt32 Pid = DeviceGetPid(lParam);
            return Pid.ToString("X4");
        }

        /// <summary>
        /// Product name as text, or null for a zero handle or a failed conversion.
        /// </summary>
        private string GetProductName(UInt64 lParam)
        {
            if (lParam == 0)
                return null;
            IntPtr intPtr = DeviceGetProductName(lParam);
            string productName = GetStringFromIntPtr(intPtr);
            return productName;
        }

        /// <summary>
        /// Manufacturer as text, or null for a zero handle or a failed conversion.
        /// </summary>
        private string GetProductManufacturer(UInt64 lParam)
        {
            if (lParam == 0)
                return null;

            IntPtr intPtr = DeviceGetProductManufacturer(lParam);
            string manufacturer = GetStringFromIntPtr(intPtr);
            return manufacturer;
        }
        /// <summary>
        /// Model as text, or null for a zero handle or a failed conversion.
        /// </summary>
        private string GetProductModel(UInt64 lParam)
        {
            if (lParam == 0)
                return null;
            IntPtr intPtr = DeviceGetProductModel(lParam);
            string model = GetStringFromIntPtr(intPtr);
            return model;
        }


		/// <summary>
		/// Filters messages before they reach the UI. Sub messages 2019 and 2025 always pass, so a
		/// new-device prompt or acceptance still shows while another device is admitted. Every
		/// other sub message except UM_USB_DEVICE_ARRIVAL is dropped with -1 when one serial is
		/// admitted and the message is for a different serial. A null serial at that point makes
		/// Hashtable.ContainsKey throw, and the catch turns it into a logged -1.
		/// </summary>
		private int SendMessage(int module_mes,  int sub_mes, object serial, object value1, object value2)
        {
			try
			{
				switch (sub_mes)
				{
					case 2019:
					case 2025:
						break;
					default:
						if (sub_mes != UM_USB_DEVICE_ARRIVAL && this.DeviceHashTable.Count == 1)
						{
							if (this.DeviceHashTable.ContainsKey(serial))
							{
								Log.UserInfo($"Effective message ... message: {sub_mes} device_id: " + serial);
							}
							else
							{
								Log.UserWarning($"Invalid message ... message: {sub_mes} device_id: " + serial);
								return -1;
							}
						}
						break;
				}
			}
			catch (Exception e)
			{
				Log.UserErr("Exception: " + e.ToString());
				return -1;
			}

			// UI exceptions are logged and swallowed, so the method still returns 0 and the native
			// callback continues.
			try
			{
                mainPtr.SendMessage(module_mes, sub_mes, serial, value1, value2);
			}
			catch (Exception ex)
			{
				Log.UserErr("DeviceManager call update UI exception " + ex.ToString());
			}
			return 0;
        }

        /// <summary>
        /// The prompt text is read on the calling thread, and the search runs on a background
        /// thread. Each listed process with an id above zero adds "name(ID:n)   " to tip1 and its
        /// description to tip2, and tip0 ends up holding the last one found. For example, if only
        /// adb.exe runs with id 1234, tip1 becomes "adb.exe(ID:1234)   " plus the check text;
        /// concatenating onto a null string starts from empty.
        /// </summary>
        private void ProccessConflictCheck() {
            string tip0 = null;
            string tip1 = null;
            string tip2 = CommonHelper.GetLanguageStr("tg.process.software.check");
            new Thread(new ThreadStart(() =>
            {
                for (int i = 0; i < processName.GetLength(0); i++)
                {
                    int id = DeviceManagerAPI.SystemGetProcessIdByName(processName[i]);
                    if (id > 0)
                    {
                        tip0 = processName[i];
                        tip1 += processName[i] + "(ID:" + id + ")" + "   ";
                        tip2 += ProcessSoftware(processName[i]);
                    }
                }
                // A dialog appears only if at least one process was found. It is built through
                // Dispatcher.Invoke because WPF windows must be created on the UI thread.
                if (tip0 != null) {
                    tip1 += CommonHelper.GetLanguageStr("tg.process.check");
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        ProcessConflictTips ProcessConflictTips = new ProcessConflictTips(mainPtr, tip0);

                        ProcessConflictTips.ShowLabel1.Text = tip1;
                        ProcessConflictTips.ShowLabel2.Text = tip2;
                        ProcessConflictTips.ShowWnd();

                    }));
                }
            })){ IsBackground = true }.Start();
		}

        /// <summary>
        /// The background thread moves straight to the dispatcher, so Invoke blocks that worker and
        /// not the native callback, which returns without waiting for the window.
        /// </summary>
        private void ThreeFingerScreenshortDisable(string serial)
        {
            new Thread(new ThreadStart(MyThreads)){ IsBackground = true }.Start();
            void MyThreads()
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ThreeFingerScreenshotTips ThreeFingerScreenshotTips = new ThreeFingerScreenshotTips(mainPtr, serial);

                    ThreeFingerScreenshotTips.ShowWnd();
                }));
            }
        }

        /// <summary>
        /// Runs on a background thread started by the fallback chain. It only posts 3018 on the
        /// 3017 channel, with the candidate adb path as value1 and a null serial.
        /// </summary>
        private void WorkThread(object setADB)
        {
            SendMessage(3017, 3018, null, setADB, "adb init failed.");
        }

        /// <summary>
        /// Native callback. message picks the event type, wParam carries the status (for several
        /// types the low word is the state and the high word a return code), and lParam is usually
        /// a device handle but holds packed counts for the scan and forward events. The return
        /// value goes back to native code: most branches return 0, and the ADB status branch
        /// returns 6 or 7 (logged as connect yes or no), 8 or 3. Blocking here, whether on Mre or
        /// on Sleep, delays that return.
        /// </summary>
        private unsafe int DeviceManagerMessage(IntPtr message_handle, uint message, uint wParam, uint lParam)
        {
			string Logtip = null;
			string UITip = null;
			string serial = null;
			string vid = null;
			string pid = null;

			switch (message)
            {
				case UM_DEVICE_STATUS:
					{
						LOshort(wParam);
						// The high word becomes readable text for the log and for the failure
						// message.
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);

						Log.UserInfo(tipstr);
						serial = GetSerial(lParam);

						// Any wParam that matches none of the named states goes to default, which
						// logs an init failure together with the decoded return code.
						switch (wParam)
						{
							case UM_DEVICE_STATUS_INITIALIZING:
								UITip = "device initializing...";
								// The display name falls back from product name to model to
								// serial; for example, an empty product name with model "X" gives
								// "X".
								string sname = GetStringFromIntPtr(DeviceGetProductName(lParam));
								string smodel = GetStringFromIntPtr(DeviceGetProductModel(lParam));
								if (string.IsNullOrEmpty(sname))
								{
									if (string.IsNullOrEmpty(smodel))
									{
										sname = serial;
									}
									else
									{
										sname = smodel;
									}
								}

								SendMessage(2017, 2022, serial, sname,
									"Device initialization running.");
                                Log.UserInfo(serial + " " + UITip);
								break;
							case UM_DEVICE_STATUS_TERMINATED:
								UITip = "terminated.";
                                Log.UserInfo(serial + " " + UITip);
								break;
							default:
								UITip = "Device Init failed, " + tipstr + "  device: " +
										serial;
								Log.UserInfo(serial + " " + UITip);
								break;
							// Only the first ready device is admitted: an empty table takes this
							// serial, and afterwards only a matching serial goes on to build
							// DeviceInfo. A second device with another serial is logged and
							// skipped with break. Adding a null serial throws, which the catch
							// logs before breaking.
							case UM_DEVICE_STATUS_READY:
								UITip = "Device ready. device: " + serial;
                                Log.UserInfo(serial + " " + UITip);
								try
								{
									if (DeviceHashTable.Count == 0)
									{
										Log.UserInfo("Add new device: " + serial);
										DeviceHashTable.Add(serial, 1);
                                        foreach (string key in DeviceHashTable.Keys)
                                        {
                                            Log.UserInfo(string.Format("key: {0}, value: {1}", key, DeviceHashTable[key]));
                                        }
                                    }

                                    if (DeviceHashTable.ContainsKey(serial) == true)
                                    {
                                        Log.UserNotice("No device is currently connected. New devices can be connected: " + serial);
                                    }
                                    else
                                    {
                                        Log.UserNotice("There is already a device connection. It is not allowed to connect the device: " + serial);
                                        break;
                                    }
                                }
                                catch (Exception e)
                                {
                                    Log.UserErr("Device HashTable Exception " + e.ToString());
                                    break;
                                }

                                {
									// Reads seven 16-bit values from the native port buffer, so
									// the buffer must hold at least seven shorts. The values are
									// widened into the int array sent to the UI.
									IntPtr Ports = DeviceGetForwardFromPorts(lParam);
									int num = 7;
									short[] longArray = new short[num];

									DeviceManager.DeviceInfo deviceInfo = new DeviceManager.DeviceInfo();
									Marshal.Copy(Ports, longArray, 0, num);
									Log.UserDebug("Get port num: " + num);
									deviceInfo.ForwardPort = new int[num];

									deviceInfo.ForwardPort[0] = longArray[0];
									deviceInfo.ForwardPort[1] = longArray[1];
									deviceInfo.ForwardPort[2] = longArray[2];
									deviceInfo.ForwardPort[3] = longArray[3];
									deviceInfo.ForwardPort[4] = longArray[4];
									deviceInfo.ForwardPort[5] = longArray[5];
									deviceInfo.ForwardPort[6] = longArray[6];
									deviceInfo.Model = GetStringFromIntPtr(DeviceGetProductModel(lParam));

									// The raw numeric vendor id is kept for the comparison below;
									// the hex strings come from GetVid and GetPid.
									UInt32 Vid = DeviceGetVid(lParam);
									UInt32 Pid = DeviceGetPid(lParam);
									deviceInfo.Vid = GetVid(lParam);
									deviceInfo.Pid = GetPid(lParam);
									deviceInfo.Serial = serial;

									IntPtr intPtr1 = DeviceGetProductManufacturer(lParam);
									deviceInfo.Manufacturer = GetStringFromIntPtr(intPtr1);
									IntPtr intPtr2 = DeviceGetProductBrand(lParam);
									deviceInfo.Brand = GetStringFromIntPtr(intPtr2);
									IntPtr intPtr3 = DeviceGetSDKVersion(lParam);
									deviceInfo.SDKVersion = GetStringFromIntPtr(intPtr3);

									IntPtr intPtr4 = DeviceGetProperties(lParam);
									deviceInfo.Properties = GetStringFromIntPtr(intPtr4);

									IntPtr intPtr5 = DeviceGetProductName(lParam);
									deviceInfo.ProductName = GetStringFromIntPtr(intPtr5);

									// The address is fixed to loopback and CastMode to 1 for every
									// device admitted here.
									deviceInfo.Ip = "127.0.0.1";
									deviceInfo.CastMode = 1;
									// An empty product name falls back to the model, so the UI
									// always has some name when the model is known.
									if (string.IsNullOrEmpty(deviceInfo.ProductName))
									{
										deviceInfo.ProductName = deviceInfo.Model;
									}

									Log.UserInfo("Device manager: " + serial + " " +
												 deviceInfo.ForwardPort[0] + " " +
												 deviceInfo.ForwardPort[1] + " " +
												 deviceInfo.ForwardPort[2] + " " +
												 deviceInfo.ForwardPort[3] + " " +
												 deviceInfo.ForwardPort[4] + " " +
												 deviceInfo.ForwardPort[5] + " " +
												 deviceInfo.ForwardPort[6] + " " +
												 deviceInfo.Vid + " " +
												 deviceInfo.Pid + " " +
												 deviceInfo.Manufacturer + " " +
												 deviceInfo.Brand + " " +
												 deviceInfo.SDKVersion + " " +
												 deviceInfo.Model + " " +
												 deviceInfo.KernelVersion + " " +
												 deviceInfo.ProductName + "\n"
									);
									// StartActive is called only for these two raw vendor ids,
									// compared as decimal numbers.
									if ((Vid == 10007 ||
										  Vid == 6353))
									{
										deviceManagerAPI.StartActive(deviceInfo.Serial);
									}
                                    try
                                    {
                                        Log.UserInfo("Device Model: " + deviceInfo.Model);
                                        // Round-trips the model through UTF-8 bytes. A null model
                                        // makes GetBytes throw, the catch logs it, and deviceInfo
                                        // is still sent.
                                        byte[] sourcebytes = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(deviceInfo.Model);
                                        deviceInfo.Model = System.Text.Encoding.UTF8.GetString(sourcebytes);
                                        Log.UserInfo("Device Model Convert UTF-8: " + deviceInfo.Model);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.UserErr("Model Convert UTF-8 failed." + e);
                                    }

                                    // The struct is boxed as value1, so the UI receives a copy;
                                    // the ForwardPort array is shared by reference.
                                    SendMessage(2017, 2018, serial, deviceInfo,
										"Device initialization completed.");
                                }
                                break;
						}
					}
					break;

				// Removes the serial from the admitted set; removing a key that is not there does
				// nothing, and a null key throws and is logged. Mre.Set releases any callback
				// thread blocked on a prompt. Both notifications then go through the filter, and
				// the three-second sleep holds this callback thread before it returns 0.
				case UM_DEVICE_REMOVE:
					{
						serial = GetSerial(lParam);
						Log.UserDebug("Device remove ..." + serial);
						try
						{
							DeviceHashTable.Remove(serial);
						}
						catch (Exception e)
						{
							Log.UserErr("Remove err: " + e);
						}

                        Mre.Set();
						SendMessage(2017, 2020, serial, 0, "Device remove ...");
						SendMessage(2017, UM_DEVICE_REMOVE, serial, 0, "Device remove ...");
                        Log.UserDebug("Device remove compeleted");

                        Thread.Sleep(3000);
                    }
                    break;
				// Reads every device field first so the log line and the messages below share
				// them. An empty product name falls back to the model, and the vendor string
				// "18D1" is replaced by "2717" before it is sent anywhere.
				case UM_ADB_STATUS_CHANGED:
					{
						string sname = null;
						string smodel = null;
						string smanufacturer = null;
						
						serial = GetSerial(lParam);
						vid = GetVid(lParam);
						pid = GetPid(lParam);
						sname= GetProductName(lParam);
						smanufacturer= GetProductManufacturer(lParam);
						smodel= GetProductModel(lParam);
						Log.UserInfo("Serial: " + serial + " Vid: " + vid + " Pid: " + pid + " ProductName: " + sname + " ProductManufacturer: " + smanufacturer + " ProductModel: " + smodel);
						
						if (string.IsNullOrEmpty(sname)) {
							sname = smodel;
						}

						if (vid == "18D1") {
							vid = "2717";
							Log.UserInfo("XIAOMI");
						}

						// The low word of wParam selects which ADB condition is being reported.
						short i = LOshort(wParam);
						// Looks up the process that owns port 5037, the default adb server port,
						// and sends its code and path to the UI. The buffer has a capacity of 256
						// and 255 is passed, which leaves room for a terminator. The thread then
						// blocks until Mre is set and returns 6 if SimulatedClick asks for a
						// retry, otherwise 7.
						if (i == ADBInfo.ADB_STATUS_UNAUTHORIZED)
						{
							var lpBuffer = new System.Text.StringBuilder(256);
							var lookupResult = DeviceManagerAPI.SystemGetProcessPathByPort(5037, lpBuffer, 255);

							string portOwnerInfo = lookupResult.ToString() + " " + lpBuffer;

							SendMessage(3017, 3020, serial, null,
								portOwnerInfo
							);
							Mre.Reset();

							Log.UserInfo("Wait for the user to click the adb collision button ...");
							Mre.WaitOne();

							if (mainPtr.SimulatedClick.GetisRetry())
							{
								return 6;
							}
							else {
								return 7;
							}
						}
                        else if (i == ADBInfo.ADB_STATUS_DEVICE_UNAUTHORIZED || i == ADBInfo.ADB_STATUS_DEVICE_REJECTED || i == 12)
                        {
                            if (i == ADBInfo.ADB_STATUS_DEVICE_REJECTED)
                            {
                                Log.UserInfo("ADB CONNECTION CONFIRM");
                            }
                            else if (i == ADBInfo.ADB_STATUS_DEVICE_UNAUTHORIZED)
                            {
                                Log.UserInfo("USB CONNECTION CONFIRM");
                                return 8;
                            }

                            string temppath = TG_TEMP_PATH + @"\resource\config\";
                            string isconnectlist = null;
                            isconnectlist = temppath + "connectlist.ini";
                            int isnotify = 0;
                            int isconnect = 0;
                            // Per-device choices are read from connectlist.ini, with the serial as
                            // the section name; a missing value leaves 0.
                            isnotify = IniConfig.ReadIni(serial, "NeverNotify", isnotify, isconnectlist);
                            isconnect = IniConfig.ReadIni(serial, "ConfirmConnect", isconnect, isconnectlist);
                            // With Wi-Fi connected the user is asked through sub message 10 and
                            // the thread waits on Mre. Allowing sends 2025 and returns 6, refusing
                            // returns 7, and usbAllowTip is cleared in both cases.
                            if (mainPtr.CheckWifiConnected())
                            {
                                UITip = vid + " " + pid;
                                Log.UserInfo("Wifi connected, send MSG_BOX_HOST_USB_CONNECTION_CONFIRM to main message.");
                                SendMessage(2017, 10, serial, smodel,
                                     "Detected usb device arrival when wifi is connected.");

                                Mre.Reset();

                                Mre.WaitOne();
                                Log.UserInfo("Wait for the user to click the connection confirm button to succeed");

                                int tempResult = 0;
                                if (mainPtr.usbAllowTip.GetAllowConnectValue())
                                {
                                    SendMessage(2017, 2025, serial, null, "Agree connect a new device.");
                                    tempResult = 6;
                                }
                                else
                                {
                                    tempResult = 7;
                                }
                                mainPtr.usbAllowTip = null;
                                return tempResult;
                            }
                            else if (isnotify == 0)
                            {
                                SendMessage(2017, 2019, serial, sname,
                                     "Found a new device.");

                                Log.UserInfo("Wait for the user to click the connection confirm button ...");
                                Mre.Reset();

                                Mre.WaitOne();
                                Log.UserInfo("Wait for the user to click the connection confirm button to succeed");

                                isconnect = 0;
                                if (mainPtr.ConnectConfirm != null)
                                {
                                    isconnect = mainPtr.ConnectConfirm.GetConfirmConnectValue();
                                }

                                // Writes 6 or 7 into the first two bytes of the uint. On
                                // little-endian Windows those bytes are the low word, so the
                                // return is 6 or 7 and HIshort logs 0.
                                uint tempResult = 0;
                                unsafe
                                {
                                    ushort* result = (ushort*)&tempResult;
                                    *result = Convert.ToUInt16(isconnect == 1 ? 6 : 7);

                                    Log.UserInfo("Remember my choice: " + HIshort(tempResult) + " Whether to connect: " + (LOshort(tempResult) == 6 ? "yes" : "no"));

                                    // A refusal sends 2023 on the 3017 channel. Acceptance clears
                                    // the admitted set, so this device can be admitted when its
                                    // READY status arrives, and then sends 2025.
                                    if (LOshort(tempResult) == 7)
                                    {
                                        Log.UserInfo(serial + " " + "Connection not allowed.");
                                        SendMessage(3017, 2023, serial, 0, "Connection refused.");
                                    }
                                    else if (LOshort(tempResult) == 6)
                                    {
                                        try
                                        {
                                            DeviceHashTable.Clear();
                                        }
                                        catch (Exception e)
                                        {
                                            Log.UserErr("\tHashTableADD: " + e.ToString());
                                        }
                                        SendMessage(2017, 2025, serial, sname, "Agree connect a new device.");
                                    }
                                    return (int)tempResult;
                                }
                            }
                            else if (isnotify == 1)
                            {
                                uint tempResult = 0;
                                unsafe
                                {
                                    ushort* result = (ushort*)&tempResult;
                                    *result = Convert.ToUInt16(isconnect == 1 ? 6 : 7);

                                    Log.UserInfo("Remember my choice: " + HIshort(tempResult) + " Whether to connect: " + (LOshort(tempResult) == 6 ? "yes" : "no"));
                                    return (int)tempResult;
                                }
                            }
                            // Any other NeverNotify value accepts the device without a prompt.
                            return 6;
                        }
                        else if (i == ADBInfo.ADB_STATUS_FIND_MORE_PACKAGE)
                        {
                            int retvalue = -1010;
                            SendMessage(3017, 3022, serial, retvalue, vid);
                            Log.UserInfo("ADB request authorization.");
                            Thread.Sleep(2000);
                            return 6;
                        }
                        else if( i == ADBInfo.ADB_STATUS_UNSIMULATED_CLICK)
                        {
                            int retvalue = -1012;
                            SendMessage(3017, 3023, serial, retvalue, vid);
                            Mre.Reset();
                            Log.UserInfo("Wait for the user to click the simulated confirm button ...");
                            Mre.WaitOne();
                            int IgnoreOrRetry = 0;
                            Log.UserInfo("Wait for the user to click the simulated confirm button to succeed" + ": IgnoreOrRetry = " + IgnoreOrRetry);
                            if (IgnoreOrRetry == 1)
                            {
                                return 6;
                            }
                            else
                            {
                                return 7;
                            }
                        }
                        else if (i == ADBInfo.ADB_STATUS_UNINSTALL_APK_PERMISSION)
                        {
                            int retvalue = -1019;
                            SendMessage(3017, 3024, serial, retvalue, vid);
                            Log.UserInfo(serial + " " + "Installation permission request.");
                            return 7;
                        }
                        else if (i == ADBInfo.ADB_STATUS_UNSET_USBDEGUB)
                        {
                            int retvalue = -1002;
                            SendMessage(3017, 3025, serial, retvalue, vid); 
                            Log.UserInfo(serial + " " + "USB debug request.");
                        }
                        else if (i == ADBInfo.ADB_STATUS_UNINSTALL_DRIVER)
                        {
                            int retvalue = -1014;
                            SendMessage(3017, 3026, serial, retvalue, vid);
                            Log.UserInfo(serial + " " + "Install driver request.");
                        }
                        else if (i == ADBInfo.ADB_STATUS_OFFLINE)
                        {
                            Log.UserErr(serial + "ADB_STATUS_OFFLINE");
                        }
                        else if (i == ADBInfo.ADB_STATUS_ABORT)
                        {
                            Log.UserErr("ADB init error, return ABORT");
                            return 3;
                        }
                        else if (i == ADBInfo.ADB_STATUS_THREE_FINGER_SCREENSHOT)
                        {
                            // Shows the notice asynchronously so this callback is not held by the
                            // window.
                            ThreeFingerScreenshortDisable(serial);
                        }
                        return 7;
                    }

				// Arrival events only log a zero handle; otherwise nothing is sent.
				case UM_USB_DEVICE_ARRIVAL:
					if (lParam == 0)
					{
						Log.UserErr("UM_USB_DEVICE_ARRIVAL ERR");
					}
					break;
				// Uses the USB serial, not the ADB serial. UITip joins the hex ids, for example
				// "12AB 000C".
				case UM_USB_DEVICE_REMOVE:
					if (lParam == 0)
					{
						Log.UserErr("UM_USB_DEVICE_REMOVE ERR");
						break;
					}
					// Reads the USB serial from the handle; the removal message below is keyed by
					// it and passes through the filter.
					serial = GetStringFromIntPtr(DeviceGetUSBSerial(lParam));
					vid = GetVid(lParam);
					pid = GetPid(lParam);
					UITip = vid + " " + pid;
					SendMessage(2017, UM_USB_DEVICE_REMOVE, serial, UITip, "Detected usb device removed.");
					Log.UserInfo("Detected USB device removed: " + UITip);
					break;
				// Log only. A wParam matching none of the three states leaves UITip null, and null
				// is what gets logged.
				case UM_USB_SCAN_STATUS:
					switch (wParam)
					{
						case UM_USB_SCAN_STATUS_SCANNING:
							UITip = "Scanning USB bus...";
							break;
						case UM_USB_SCAN_STATUS_COMPLETED:
							UITip = "Scanning USB bus..., completed.";
							break;
						case UM_USB_SCAN_STATUS_FAILED:
							UITip = "Scanning USB bus..., failed.";
							break;
					}

					Log.UserInfo(UITip);

					break;
				// Failed and unknown start states set isAlert. In "auto" mode the next candidate
				// follows the chain 41, 40, 32; for example, a failure on the 40 executable picks
				// the 32 one. A path outside the chain is passed on unchanged. After the 32
				// executable, or in any other mode, -1030 is reported and break leaves the outer
				// switch, which skips the success log.
				case UM_ADB_START_STATUS:
					{
						bool isAlert = false;
						switch (LOshort(wParam))
						{
							case UM_ADB_START_STATUS_STARTING:
								UITip = GetCurrentSetADB() + " initializing...";
								break;
							case UM_ADB_START_STATUS_COMPLETED:
								UITip = GetCurrentSetADB() + " initialized completed";
								break;
							case UM_ADB_START_STATUS_FAILED:
								isAlert = true;
								UITip = GetCurrentSetADB() + "  initialized failed";
								break;
							default:
								UITip = "ADB initialization failed, file not found.";
								isAlert = true;
								break;
						}
						if (isAlert)
						{
							Log.UserErr(UITip);
						}
						else
						{
							Log.UserInfo(UITip);
						}

						if (isAlert)
						{
							if (currentSetADBMode == "auto")
							{
								string currentRetryADB = GetCurrentSetADB();
								Log.UserErr(currentRetryADB + " init failed !!!");
                                if (currentRetryADB == "./adb/adb-1-0-41-platform-29-0-6.exe")
                                {
                                    currentRetryADB = "./adb/adb-1-0-40-platform-28-0-2.exe";
                                }
                                else if (currentRetryADB == "./adb/adb-1-0-40-platform-28-0-2.exe")
                                {
                                    currentRetryADB = "./adb/adb-1-0-32-platform-23-0-1.exe";
                                }
                                else if (currentRetryADB == "./adb/adb-1-0-32-platform-23-0-1.exe")
                                {
                                    int retvalue = -1030;
                                    SendMessage(3017, 4, null, retvalue,
                                        "Failed to automatically switch adb.");
                                    Log.UserErr("Failed to automatically switch adb.--1");
                                    break;
                                }

                                // The callback does not restart adb itself; WorkThread only posts
                                // the candidate path to the UI.
                                new Thread(new ParameterizedThreadStart(WorkThread)){ IsBackground = true }.Start(currentRetryADB);
                            }
                            else
                            {
                                int retvalue = -1030;
                                SendMessage(3017, 4, null, retvalue,
                                    "Failed to automatically switch adb.");
                                Log.UserErr("Failed to automatically switch adb.--2");
                                break;
                            }
						}
						Log.UserInfo("Automatically switch adb success.");
					}
					break;
				// On completion the low 16 bits of lParam count found devices and the high 16 bits
				// count ready ones; for example 0x00010002 means 2 found and 1 ready. With none
				// ready, the set is cleared before the "No device" message, so its null serial
				// passes the filter.
				case UM_ADB_SCAN_STATUS:
					{
						switch (wParam)
						{
							case UM_ADB_SCAN_STATUS_SCANNING:
								UITip = "Scanning ADB devices...";
								break;
							case UM_ADB_SCAN_STATUS_COMPLETED:
								UITip = $"Scanning ADB devices..., found {lParam & 0x0FFFF}, ready {(lParam >> 16) & 0xFFFF}.";
								if (((lParam >> 16) & 0xFFFF) == 0)
								{
                                    try
                                    {
                                        DeviceHashTable.Clear();
                                    }
                                    catch (Exception e)
                                    {
                                        Log.UserErr("\tHashTableADD: " + e.ToString());
                                    }
                                    SendMessage(2017, 2021, null, null, "No device.");
								}
								break;
							case UM_ADB_SCAN_STATUS_FAILED:
								UITip = "Scanning ADB devices..., failed.";
								break;
						}
						Log.UserInfo(UITip);
					}
					break;
				// The progress value is only logged on success. Only failure sends a message, and
				// it carries -1.
				case UM_ADB_FORWARD_STATUS:
					{
						int retvalue = -1;
						bool isAlert = false;
						switch (wParam)
						{
							case UM_ADB_FORWARD_STATUS_FORWARDING:
								retvalue = 2;
                                Log.UserInfo("Forwarding " + (lParam & 0x0FFFF) + " ADB devices...");
								break;
							case UM_ADB_FORWARD_STATUS_COMPLETED:
								retvalue = 5;
                                Log.UserInfo("Forwarding " + (lParam & 0x0FFFF) + " ADB devices..., done ." + ((lParam >> 16) & 0xFFFF));
								break;
							case UM_ADB_FORWARD_STATUS_FAILED:
							default:
                                Log.UserInfo("Forwarding " + (lParam & 0x0FFFF) + " ADB devices..., failed.");
								isAlert = true;
								break;
						}
						// Looks up the serial for the failure message; it is also logged in every
						// case.
						serial = GetSerial(lParam);
                        Log.UserDebug("ADB forward " + serial);
						if (isAlert)
						{
							SendMessage(3017, UM_ADB_FORWARD_STATUS, serial, retvalue,
								"Forwarding adb port failed.");
						}
					}
					break;
				// The progress value is 5 while running and 30 when completed, and -1 on failure.
				// Every outcome, failure included, goes to the 2017 channel with the localized
				// text.
				case UM_DEVICE_GET_PROPERTY_STATUS:
					{
						LOshort(wParam);
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);
						serial = GetSerial(lParam);
						int retvalue = -1;
						switch (wParam)
						{
							case UM_DEVICE_GET_PROPERTY_STATUS_RUNNING:
								retvalue = 5;
								Logtip = "Get properties...";
								UITip = CommonHelper.GetLanguageStr("tg.get.properties");
								break;
							case UM_DEVICE_GET_PROPERTY_STATUS_COMPLETED:
								retvalue = 30;
								Logtip = "Get properties completed";
								UITip = CommonHelper.GetLanguageStr("tg.get.properties.completed");
								break;
							case UM_DEVICE_GET_PROPERTY_STATUS_FAILED:
							default:
								Logtip = "Get properties failed, " + tipstr;
								UITip = CommonHelper.GetLanguageStr("tg.get.properties.failed");
								break;
						}

						Log.UserInfo(serial + " " + Logtip + " " + retvalue + "%");
						SendMessage(2017, UM_DEVICE_GET_DAEMON_VERSION_STATUS, serial, retvalue, UITip);
					}
					break;
				// A zero handle skips this event entirely. Starting sends -1005 and returns 1.
				// Completion sets isInstallApk, sends 20 and returns 0. Failure sends -1019 and
				// returns 3.
				case UM_DEVICE_INSTALL_APK_STATUS:
					{
						LOshort(wParam);
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);
						if (lParam != 0)
						{
							serial = GetSerial(lParam);
							string vidtemp = GetVid(lParam);

							bool isFail = false;
							int retvalue = -1;
							switch (wParam)
							{
								case UM_DEVICE_INSTALL_APK_STATUS_STARTING:
									Logtip = "Install apk service...";
									UITip = CommonHelper.GetLanguageStr("tg.install.apk");
									retvalue = -1005;
									SendMessage(3017, (int)wParam, serial, retvalue, vidtemp);
									return 1;
								case UM_DEVICE_INSTALL_APK_STATUS_COMPLETED:
									Logtip = "Install apk service completed";
									UITip = CommonHelper.GetLanguageStr("tg.install.apk.completed");
									isInstallApk = true;
									SendMessage(2017, UM_DEVICE_INSTALL_APK_STATUS_COMPLETED, serial, 20, UITip);

									break;
								case UM_DEVICE_INSTALL_APK_STATUS_FAILED:
								default:
									Logtip = "Install apk service failed, " + tipstr;
									isFail = true;
									UITip = CommonHelper.GetLanguageStr("tg.install.apk.failed");
									retvalue = -1019;
									SendMessage(3017, UM_DEVICE_INSTALL_APK_STATUS_FAILED, serial, retvalue, vidtemp);
									return 3;
							}
							Log.UserInfo(serial + " " + Logtip);
							if (isFail)
							{
								retvalue = -1006;
								SendMessage(3017, (int)wParam, serial, retvalue, vidtemp);
							}
						}
					}
					break;
				// Progress is 40 at start and 50 when done, sent on the 2017 channel; a failure
				// sends -1006 with the vendor string on the 3017 channel.
				case UM_DEVICE_INSTALL_DAEMON_STATUS:
					{
						LOshort(wParam);
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);
						serial = GetSerial(lParam);
						bool isFail = false;
						int retvalue = -1;
						switch (wParam)
						{
							case UM_DEVICE_INSTALL_DAEMON_STATUS_STARTING:
								Logtip = "Install ma daemon...";
								UITip = CommonHelper.GetLanguageStr("tg.install.daemon");
								retvalue = 40;
								break;
							case UM_DEVICE_INSTALL_DAEMON_STATUS_COMPLETED:
								Logtip = "Install ma daemon completed";
								UITip = CommonHelper.GetLanguageStr("tg.install.daemon.completed");
								retvalue = 50;
								break;
							case UM_DEVICE_INSTALL_DAEMON_STATUS_FAILED:
							default:
								Logtip = "Install ma daemon failed, " + tipstr;
								UITip = CommonHelper.GetLanguageStr("tg.install.daemon.failed");
								isFail = true;
								break;
						}

						Log.UserInfo(serial + " " + Logtip + (!isFail ? " " + retvalue + "%" : " "));
						if (isFail)
						{
							retvalue = -1006;
							string vidtemp = GetVid(lParam);
							SendMessage(3017, (int)wParam, serial, retvalue, vidtemp);
						}
						else
						{
							SendMessage(2017, (int)wParam, serial, retvalue, UITip);
						}
					}
					break;
				// Same pattern as the daemon install: 40 and 50 on success, -1008 with the vendor
				// string on failure.
				case UM_DEVICE_INSTALL_HOOK_STATUS:
					{
						LOshort(wParam);
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);
						serial = GetSerial(lParam);
						bool isFail = false;
						int retvalue = -1;
						switch (wParam)
						{
							case UM_DEVICE_INSTALL_HOOK_STATUS_STARTING:
								Logtip = "Start apk service ...";
								UITip = CommonHelper.GetLanguageStr("tg.start.apk");
								retvalue = 40;
								break;
							case UM_DEVICE_INSTALL_HOOK_STATUS_COMPLETED:
								Logtip = "Start apk service completed";
								UITip = CommonHelper.GetLanguageStr("tg.start.apk.completed");
								retvalue = 50;
								break;
							case UM_DEVICE_INSTALL_HOOK_STATUS_FAILED:
							default:
								isFail = true;
								Logtip = "Start apk service failed." + tipstr;
								UITip = CommonHelper.GetLanguageStr("tg.start.apk.failed");
								break;
						}

						Log.UserInfo(serial + " " + Logtip + (!isFail ? " " + retvalue + "%" : " "));
						if (isFail)
						{
							retvalue = -1008;
							string vidtemp = GetVid(lParam);
							SendMessage(3017, (int)wParam, serial, retvalue, vidtemp);
						}
						else
						{
							SendMessage(2017, (int)wParam, serial, retvalue, UITip);
						}
					}
					break;
				// Progress is 60 while checking and 70 when done. A failure sends -1 with fixed
				// text on the 3017 channel.
				case UM_DEVICE_GET_DAEMON_VERSION_STATUS:
					{
						LOshort(wParam);
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);
						serial = GetSerial(lParam);
						int retvalue = -1;
						bool isFail = false;
						switch (wParam)
						{
							case UM_DEVICE_GET_DAEMON_VERSION_STATUS_CHECKING:
								UITip = CommonHelper.GetLanguageStr("tg.check.daemon.version");
								Logtip = "Check daemon version...";
								retvalue = 60;
								break;
							case UM_DEVICE_GET_DAEMON_VERSION_STATUS_COMPLETED:
								Logtip = "Check daemon version completed";
								UITip = CommonHelper.GetLanguageStr("tg.check.daemon.version.completed");
								retvalue = 70;
								break;
							case UM_DEVICE_GET_DAEMON_VERSION_STATUS_FAILED:
							default:
								Logtip = "Check daemon version failed, " + tipstr;
								UITip = CommonHelper.GetLanguageStr("tg.check.daemon.version.failed");
								isFail = true;
								break;
						}
						Log.UserInfo(serial + " " + Logtip + (!isFail ? " " + retvalue + "%" : " "));
						if (isFail)
						{
							SendMessage(3017, UM_DEVICE_GET_DAEMON_VERSION_STATUS, serial, retvalue, "Check daemon version failed.");
						}
						else
						{
							SendMessage(2017, UM_DEVICE_GET_DAEMON_VERSION_STATUS, serial, retvalue, UITip);
						}
					}
					break;
				// A zero handle skips this event. Progress is 80 at start and 90 when done, and a
				// failure sends -1007 with the vendor string.
				case UM_DEVICE_CASTSCREEN_STATUS:
					{
						LOshort(wParam);
						short HIWORD = HIshort(wParam);
						string tipstr = RetCodeToString(HIWORD);
						if (lParam != 0)
						{
							serial = GetSerial(lParam);
							bool isFail = false;
							int retvalue = -1;
							switch (wParam)
							{
								case UM_DEVICE_CASTSCREEN_STATUS_STARTING:
									Logtip = "Start ma daemon...";
									UITip = CommonHelper.GetLanguageStr("tg.start.daemon");
									retvalue = 80;
									break;
								case UM_DEVICE_CASTSCREEN_STATUS_COMPLETED:
									Logtip = "Start ma daemon completed";
									UITip = CommonHelper.GetLanguageStr("tg.start.daemon.completed");
									retvalue = 90;
									break;
								case UM_DEVICE_CASTSCREEN_STATUS_FAILED:
								default:
									Logtip = "Start ma daemon failed, " + tipstr;
									UITip = CommonHelper.GetLanguageStr("tg.start.daemon.failed");
									isFail = true;
									break;
							}

							Log.UserInfo(serial + " " + Logtip + (!isFail ? " " + retvalue + "%" : " "));
							if (isFail)
							{
								retvalue = -1007;
								string vidtemp = GetVid(lParam);
								SendMessage(3017, (int)wParam, serial, retvalue, vidtemp);
							}
							else
							{
								SendMessage(2017, (int)wParam, serial, retvalue, UITip);
							}
						}
					}
					break;
				// Here lParam is a device-list handle. A negative length skips the loop, and zero
				// entries are ignored. This branch only logs and sends nothing to the UI.
				case UM_USB_DEVICE_CHANGED:
					if (lParam != 0)
					{
						int length = DeviceListLength(lParam);
						if (length >= 0)
						{
							for (int index = 0; index < length; index++)
							{
								uint device_handle = DeviceListGetByIndex(lParam, index);
								if (device_handle != 0)
								{
									serial = GetSerial(device_handle);
									Log.UserInfo(
										$"USB device changed, serial:{GetSerial(device_handle)}, vendor:{GetVid(device_handle)} {GetPid(device_handle)}, prodcut:{GetStringFromIntPtr(DeviceGetUSBProduct(device_handle))} {DeviceGetFlags(device_handle)}, flags:{(DeviceIsInterfaceEnabled(device_handle) ? "enabled" : "disabled")}, adb:{(DeviceIsDriverInstalled(device_handle) ? "installed" : "not installed")}, driver:{(DeviceIsDriverStarted(device_handle) ? "started" : (DeviceIsDriverInstalled(device_handle) ? "not started" : "not installed"))}, error:{DeviceGetError(device_handle)}");
									string usbSerial = GetStringFromIntPtr(DeviceGetUSBSerial(DeviceListGetByIndex(lParam, index)));
									string connectionType = GetStringFromIntPtr(DeviceGetConnectionTypeString(DeviceListGetByIndex(lParam, index)));
									// The first failing check decides the text: a disabled
									// interface, then a missing driver, then a driver that has not
									// started, else "Driver started".
									string driverState = !DeviceIsInterfaceEnabled(device_handle) ? "ADB disabled"
										: !DeviceIsDriverInstalled(device_handle) ? "Driver not installed"
										: !DeviceIsDriverStarted(device_handle) ? "Driver not started"
										: "Driver started";
                                    Log.UserInfo(usbSerial + " " + connectionType + " " + driverState);
								}
							}
						}
					}
					break;

				default:
					break;
			}
			// Branches that break instead of returning all report 0 to the native caller.
			return 0;
		}

		/// <summary>
		/// Value type filled in the READY branch and boxed into the UI message. Fields that branch
		/// does not assign (KernelVersion and the four size fields) keep their defaults of null or
		/// 0.
		/// </summary>
		public struct DeviceInfo
		{
			public int CastMode;
			public string Serial;
			public string Vid;
			public string Pid;
			public string Manufacturer;
			public string Brand;
			public string SDKVersion;
			public string Model;
			public string Properties;
			public string KernelVersion;
			public string ProductName;
			public int[] ForwardPort;
			public string Ip;
			public int DevWidth;
			public int DevHeight;
			public int PicWidth;
			public int PicHeight;
		}
    }
}
