/*
 * Collects setup and performance reminders for the connected device and shows them in a list
 * popup. The constructor starts building one message model per RemindTypes value on a background
 * task, after which the list window and its view model are created. InitCheck runs the condition
 * checks, each of which adds its reminder to the list view model or removes it. ShowRemindMsgWnd
 * reruns the checks on a pool thread and then shows the popup on the UI thread. Two helpers run
 * PowerShell to read or set the scan CPU load factor, and a WMI query lists the video adapters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Connect.Enum;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.Enum;
using EvlaZo.View.PopupView.Model;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView.Model;
using EvlaZo.Windows;

namespace EvlaZo.View.PopupView.Contoller
{
    public class RemindMsgController : IDisposable
    {
        private DevicesMainWindow _devicesMainWindow;
        private int _countNum = 0;
        public int CountNum { get => _countNum; set => _countNum = value; }
        private Windows.PopupWindowBase _remindMsgWnd;

        private RemindMsgListViewModel _remindMsgListViewModel;
        public DevicesMainWindow DevMainWnd => _devicesMainWindow;
        /// <summary>
        /// Filled once by OnIniting; Dictionary.Add throws on a repeated key, so that method must
        /// run only once per instance.
        /// </summary>
        private Dictionary<RemindTypes, RemindMsgModel> _remindData = new Dictionary<RemindTypes, RemindMsgModel>();
        public RemindMsgController(DevicesMainWindow devicesMainWindow)
        {
            _devicesMainWindow = devicesMainWindow;
            OnIniting();
            InitCheck();
        }

        /// <summary>
        /// Looks the key up in the application's resources; a value that is not a string gives
        /// null.
        /// </summary>
        public string GreetingText(string str)
        {
            var ret = Application.Current.FindResource(str) as string;
            return ret;
        }

        /// <summary>
        /// async void, so the constructor returns before this finishes. InitRemindMsgWnd runs only
        /// after the background task completes. Until then _remindMsgListViewModel is null and
        /// every AddRemind/DelRemind call, including those from the constructor's InitCheck, does
        /// nothing.
        /// </summary>
        private async void OnIniting()
        {
            await Task.Run(() =>
            {
                _remindData.Add(RemindTypes.LOCK_APP_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.device.setting.swich.projection.notice"),
                    RemindUrl = $"http://www.vendor-site{LanguageUtil.getLangFlagForOfficialWeb()}.example/evlazo/qa/index.php?u=80&t=qa2",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });

                _remindData.Add(RemindTypes.BATTERY_SET_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.device.setting.connect.local.notice.tip.2"),
                    RemindUrl = $"http://support.vendor-site.example/help/connection{LanguageUtil.getLangFlagForSupportWeb()}/qa-19.html",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });

                _remindData.Add(RemindTypes.SIMULATE_CLICK_WARNING, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.1"),
                    RemindUrl = $"https://support.vendor-site.example/help/abnormal/tg/{LanguageUtil.getLangFlagForSupportWeb()}/1012.html",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_WARNING")
                });

                _remindData.Add(RemindTypes.ADB_MODE_WARNING, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.2"),
                    RemindUrl = $"https://support.vendor-site.example/help/abnormal/tg/{LanguageUtil.getLangFlagForSupportWeb()}/1041.html",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_WARNING")
                });
                _remindData.Add(RemindTypes.DECODE_MODE_WARNING, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.3"),
                    RemindUrl = $"https://support.vendor-site.example/help/abnormal/tg/{LanguageUtil.getLangFlagForSupportWeb()}/1042.html",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_WARNING")
                });
                _remindData.Add(RemindTypes.RENDER_MODE_WARNING, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.4"),
                    RemindUrl = $"https://support.vendor-site.example/help/abnormal/tg/{LanguageUtil.getLangFlagForSupportWeb()}/1043.html",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_WARNING")
                });
                _remindData.Add(RemindTypes.TWO_POINT_ERROR, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.6"),
                    RemindUrl = $"https://support.vendor-site.example/help/abnormal/tg/{LanguageUtil.getLangFlagForSupportWeb()}/3001.html",
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_ERROR")
                });

                _remindData.Add(RemindTypes.HIGH_FPS_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.8"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });

                _remindData.Add(RemindTypes.HUAWEI_MOBILE_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.9"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });

                _remindData.Add(RemindTypes.WND_DEF_WARNING, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.10"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_WARNING")
                });
                _remindData.Add(RemindTypes.XIAOMI_MOBILE_DEBUG_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.11"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });
                _remindData.Add(RemindTypes.MOBILE_FINGER_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.12"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });

                _remindData.Add(RemindTypes.CONNECT_MODE_WARNING, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.13"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_WARNING")
                });

                _remindData.Add(RemindTypes.NVIDIA_PANEL_INFO, new RemindMsgModel
                {
                    RemindMsg = GreetingText("tg.setting.optimize.condition.14"),
                    RemindUrl = string.Empty,
                    RemindBgColor = (Brush)Application.Current.FindResource("GLOBAL_INFO")
                });
            });
            InitRemindMsgWnd();
        }

        /// <summary>
        /// Returns null for a type with no model, and for any type before OnIniting has filled the
        /// dictionary.
        /// </summary>
        public RemindMsgModel GetModelByTypes(RemindTypes remind)
        {
            if (_remindData != null && _remindData.ContainsKey(remind))
            {
                var temp = _remindData.First(x => x.Key == remind);
                return temp.Value;
            }
            return null;
        }

        private void InitRemindMsgWnd()
        {
            var remindMsgList = new RemindMsgListView();
            _remindMsgListViewModel = remindMsgList.DataContext as RemindMsgListViewModel;
            _remindMsgListViewModel.RemindMsgController = this;
            // CloseType.Hide keeps this single instance alive when it is closed, so
            // ShowRemindMsgWnd can show it again.
            _remindMsgWnd = new Windows.PopupWindowBase
                (
                650,
                _devicesMainWindow,
               CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.succes.check"),
               CommonHelper.GetLanguageStr("tg.input.dialog.konw"),
               CommonHelper.GetLanguageStr("Cancel"),
               remindMsgList,
               PopupType.CustomContent,
                PopupButtonShowType.ShowClose,
               CloseType.Hide
                );
        }

        /// <summary>
        /// Each check adds or removes only its own reminder, and several leave the list unchanged
        /// in some states. CheckIsWndDefCpuUsed is async void and finishes after this method
        /// returns. The last three reminders are added unconditionally on every pass.
        /// </summary>
        public void InitCheck()
        {
            CheckSimulateClickIssue();
            CheckADBModeIssue();
            CheckDecodeIssue();
            CheckRenderModeIssue();
            CheckOnlyTwoPointsIssue();
            CheckIsWndDefCpuUsed();
            CheckIsOpenHighFPS();
            CheckIsHuawei();
            CheckIsXiaomiDebug();
            CheckConnectMode();
            CheckIsNvidiaGpu();


            AddRemind(RemindTypes.LOCK_APP_INFO);
            AddRemind(RemindTypes.BATTERY_SET_INFO);
            AddRemind(RemindTypes.MOBILE_FINGER_INFO);
        }

        /// <summary>
        /// Both helpers are no-ops while the list view model has not been created yet.
        /// </summary>
        private void AddRemind(RemindTypes remindTypes)
        {
            _remindMsgListViewModel?.AddRmind(remindTypes);
        }
        private void DelRemind(RemindTypes remindTypes)
        {
            _remindMsgListViewModel?.DelRmind(remindTypes);
        }

        /// <summary>
        /// The checks run on a pool thread because some start PowerShell or query WMI. Only the
        /// showing is marshalled to the UI thread. When wnd is null, the current owner is kept.
        /// </summary>
        public void ShowRemindMsgWnd(Window wnd = null)
        {
            Task.Run(() =>
            {
                InitCheck();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (wnd != null)
                    {
                        _remindMsgWnd.ChangeOwner(wnd);
                    }
                    _remindMsgWnd.ShowWnd(WindowStartupLocation.CenterOwner, wnd, false);
                });
            });
        }
        /// <summary>
        /// In special mode nothing is added or removed, so the reminder keeps its previous state.
        /// </summary>
        public void CheckSimulateClickIssue()
        {
            if (!_devicesMainWindow.IsSpecialMode())
            {
                if (!_devicesMainWindow.DevViewModel.DevModel.DevSupportMultiTouch)
                {
                    AddRemind(RemindTypes.SIMULATE_CLICK_WARNING);
                }
                else
                {
                    DelRemind(RemindTypes.SIMULATE_CLICK_WARNING);
                }
            }
        }
        public void CheckADBModeIssue()
        {
            if (!_devicesMainWindow.GetDeviceManagerObj().CheckADBHighSpeedMode())
            {
                AddRemind(RemindTypes.ADB_MODE_WARNING);
            }
            else
            {
                DelRemind(RemindTypes.ADB_MODE_WARNING);
            }
        }
        public void CheckDecodeIssue()
        {
            if (_devicesMainWindow.IsScreenDecoderSoftware())
            {
                AddRemind(RemindTypes.DECODE_MODE_WARNING);
            }
            else
            {
                DelRemind(RemindTypes.DECODE_MODE_WARNING);
            }
        }
        public void CheckRenderModeIssue()
        {
            if (_devicesMainWindow.IsRenderModeGDI())
            {
                AddRemind(RemindTypes.RENDER_MODE_WARNING);
            }
            else
            {
                DelRemind(RemindTypes.RENDER_MODE_WARNING);
            }
        }
        /// <summary>
        /// 只触摸两点
        /// </summary>
        public void CheckOnlyTwoPointsIssue()
        {
            if (_devicesMainWindow.IsDeviceConnected())
            {
                var devModel = _devicesMainWindow?.DevViewModel?.DevModel?.DevModel;
                if (!EvlaZo.Common.StringHelper.IsNullOrEmpty(devModel))
                {
                    switch (devModel)
                    {
                        case "pra-al00x":
                        case "pra-al00":
                        case "bln-al10":
                        case "lld-al10":
                        case "sht-w09":
                        case "vivo x7":
                        case "huawei nxt-al10":
                            AddRemind(RemindTypes.TWO_POINT_ERROR);
                            break;
                        default:
                            DelRemind(RemindTypes.TWO_POINT_ERROR);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the key through the 64-bit registry view whatever the process bitness. A missing
        /// value counts as enabled, and "1" removes the warning. Otherwise the scan load factor
        /// decides: 50 or more adds the warning, while lower values or -1 (query failed) remove it.
        /// With no key at all the list is left unchanged.
        /// </summary>
        private async void CheckIsWndDefCpuUsed()
        {
            try
            {
                var curPath = AppDomain.CurrentDomain.BaseDirectory;
                using (var key = RegistryKey
                    .OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .OpenSubKey(@"SOFTWARE\Microsoft\Windows Defender"))
                {
                    if (key != null)
                    {
                        var value = key.GetValue("DisableAntiSpyware");
                        var ret = value?.ToString() != "1";
                        if (ret)
                        {
                            var used = await GetScanAvgCPULoadFactor();
                            if (used == -1)
                            {
                                DelRemind(RemindTypes.WND_DEF_WARNING);
                            }
                            else
                            if (used >= 50)
                            {
                                AddRemind(RemindTypes.WND_DEF_WARNING);
                            }
                            else
                            {
                                DelRemind(RemindTypes.WND_DEF_WARNING);
                            }
                        }
                        else
                        {
                            DelRemind(RemindTypes.WND_DEF_WARNING);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.SystemErr("", "", "", $"red wnd def info err..." + exc.Message);
            }
        }
        private void CheckIsHuawei()
        {
            // A null main window gives a null result, which is treated as false and removes the
            // reminder.
            var res = _devicesMainWindow?.IsHuaWeiPhone();
            if (res.HasValue && res.Value)
            {
                AddRemind(RemindTypes.HUAWEI_MOBILE_INFO);
            }
            else
            {
                DelRemind(RemindTypes.HUAWEI_MOBILE_INFO);
            }
        }
        private void CheckIsOpenHighFPS()
        {
            // Non-VIP users never reach the check, so their reminder stays as it is.
            if (TGWebUserHandler.Instance.isVipOne())
            {
                var res = _devicesMainWindow?.DevViewModel?.MobileSettingsExModel?.MobileSettingsModel;
                var mode = res?.SelectedEncodeMode;
                var fps = res?.SelectFps;
                // Lifted comparisons on null are false. Mode 1 with 120 fps gives false and
                // removes the reminder; mode 1 with 60 fps adds it; any set mode other than 1 adds
                // it.
                var ret = (mode.HasValue && mode != 1) || (fps <= 60 && fps >= 0);
                if (ret)
                {
                    AddRemind(RemindTypes.HIGH_FPS_INFO);
                }
                else
                {
                    DelRemind(RemindTypes.HIGH_FPS_INFO);
                    _remindMsgListViewModel?.CloseTip();
                }
            }
        }

        private void CheckIsXiaomiDebug()
        {
            var res = _devicesMainWindow?.IsXiaoMiPhone();
            if (res.HasValue && res.Value)
            {
                AddRemind(RemindTypes.XIAOMI_MOBILE_DEBUG_INFO);
            }
            else
            {
                DelRemind(RemindTypes.XIAOMI_MOBILE_DEBUG_INFO);
            }
        }

        private void CheckConnectMode()
        {
            var res = _devicesMainWindow?.DevViewModel.DevModel;
            if (res != null)
            {
                // Adds the warning for the USB_SHARE and WIFI_CAST connection types.
                if (res.DevConnectTypesEnum == Connect.Enum.DevicesConnectTypesEnum.USB_SHARE || res.DevConnectTypesEnum == Connect.Enum.DevicesConnectTypesEnum.WIFI_CAST)
                {
                    AddRemind(RemindTypes.CONNECT_MODE_WARNING);
                }
            }
            else
            {
                DelRemind(RemindTypes.CONNECT_MODE_WARNING);
            }
        }
        /// <summary>
        /// Returns the first number printed by Get-MpPreference, or -1 when the output is empty or
        /// the process cannot run.
        /// </summary>
        private async Task<int> GetScanAvgCPULoadFactor()
        {
            string command = "Get-MpPreference | Select-Object ScanAvgCPULoadFactor";
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = "powershell.exe";
                process.StartInfo.Arguments = $"-Command \"{command}\"";
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;

                try
                {
                    process.Start();
                    // Standard output is read to the end before WaitForExit, so a full pipe cannot
                    // leave the child waiting on this process.
                    string output = await process.StandardOutput.ReadToEndAsync();
                    process.WaitForExit();
                    if (!string.IsNullOrWhiteSpace(output))
                    {
                        return ExtractNumber(output);
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", "", "", "Get wnd def cpu use avg err..." + ex.Message);
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds the reminder when any adapter name matches.
        /// </summary>
        private void CheckIsNvidiaGpu()
        {
            if (this.GetNvidiaGpu())
            {
                AddRemind(RemindTypes.NVIDIA_PANEL_INFO);
            }
        }

        /// <summary>
        /// Queries WMI for every video adapter and stops at the first name that matches. Any
        /// exception, including a null Name, yields false.
        /// </summary>
        private bool GetNvidiaGpu()
        {
            try
            {
                string gpuName = string.Empty;
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
                foreach (ManagementObject obj in searcher.Get())
                {
                    gpuName = obj["Name"].ToString();
                    if (IsNvidiaGpu(gpuName)) return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Case-insensitive substring test, so the text may appear anywhere in the adapter name in
        /// any casing.
        /// </summary>
        private bool IsNvidiaGpu(string gpuName)
        {
            if (gpuName.IndexOf("NVIDIA", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The size is interpolated straight into the PowerShell command, and exit code 0 is the
        /// only success. StartNew with an async lambda yields a Task&lt;Task&lt;bool&gt;&gt;.
        /// Awaiting it gives the inner task, and .Result then blocks until the process has exited.
        /// </summary>
        public async Task<bool> SetScanAvgCPULoadFactor(int size)
        {
            var ret = await Task.Factory.StartNew(async () =>
            {
                var command = $"Set-MpPreference -ScanAvgCPULoadFactor {size}";
                using (System.Diagnostics.Process process = new System.Diagnostics.Process())
                {
                    process.StartInfo.FileName = "powershell.exe";
                    process.StartInfo.Arguments = $"-Command \"{command}\"";
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;

                    try
                    {
                        process.Start();
                        process.WaitForExit();
                        if (process.ExitCode == 0)
                        {
                            Log.SystemInfo("", "", "", $"Set wnd def cpu use avg successed...");
                            await Task.CompletedTask;
                            return true;
                        }
                        else
                        {
                            Log.SystemInfo("", "", "", $"Set wnd def cpu use avg failed...");
                            await Task.CompletedTask;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr("", "", "", "Set wnd def cpu use avg err..." + ex.Message);
                        await Task.CompletedTask;
                        return false;
                    }
                }
            });
            return ret.Result;
        }
        /// <summary>
        /// Takes the first run of digits: "ScanAvgCPULoadFactor ---- 50" gives 50, and text without
        /// digits gives -1.
        /// </summary>
        private int ExtractNumber(string text)
        {
            var match = System.Text.RegularExpressions.Regex.Match(text, @"\d+");
            if (match.Success)
            {
                return int.Parse(match.Value);
            }
            return -1;
        }

        /// <summary>
        /// Re-evaluates the frame-rate reminder only while the popup is on screen.
        /// </summary>
        public void CheckFPSSetting()
        {
            if (_remindMsgWnd != null && _remindMsgWnd.IsVisible)
            {
                CheckIsOpenHighFPS();
            }
        }


        /// <summary>
        /// Only the popup window is released; the dictionary and the list view model are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            if (_remindMsgWnd != null)
                _remindMsgWnd.Dispose();
        }
    }
}
