/*
 * Runs the adb executable as a child process and turns each call into a result code plus text.
 * SetAdbPath must be called first: until it picks one of the three bundled executables, every
 * async call returns Failure with FWD_ERROR. The async wrappers only build argument strings ("-s
 * <serial>" selects a device) and pass them with a timeout to ExecuteAdbCommandAsync, which
 * gathers stdout and stderr together. A separate synchronous path, ExecuteCommand(string), backs
 * GetDevices and IsDeviceConnected, and SetTcpIpAsync uses it to check the device before switching
 * it to TCP mode. Callers share one instance through Instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using EvlaZo.Common;

namespace EvlaZo.Helper
{
    public class AdbTools
    {
        /// <summary>
        /// Created on the first read of Instance; the second null check, made under LockHelper,
        /// keeps two threads from each building an instance.
        /// </summary>
        private static AdbTools _instance = null;

        private static readonly object LockHelper = new object();

        /// <summary>
        /// Stays empty until SetAdbPath matches a known file name; both the async and the
        /// synchronous command paths start this file.
        /// </summary>
        private string _adbPath = String.Empty;
        public AdbTools()
        {
        }
        public static AdbTools Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                lock (LockHelper)
                {
                    _instance = _instance ?? new AdbTools();
                }
                return _instance;
            }
        }


        public const string FWD_IS_START_FLAG = "FWD_IS_START";
        /// <summary>
        /// These three flags stand in for adb's output in the returned text: FWD_ERROR when no path
        /// is set, FWD_TIME_OUT on timeout, FWD_FAILED when starting or waiting throws.
        /// </summary>
        public const string FWD_TIME_OUT_FLAG = "FWD_TIME_OUT";
        public const string FWD_FAILED_FLAG = "FWD_FAILED";
        public const string FWD_ERROR_FLAG = "FWD_ERROR";

        /// <summary>
        /// Only the file name inside path matters, and the result is always under
        /// CurrentDirectory\adb. For example, D:\x\adb-1-0-40-platform-28-0-2.exe becomes
        /// &lt;current dir&gt;\adb\adb-1-0-40-platform-28-0-2.exe. A path with none of the three
        /// names leaves the previous value in place.
        /// </summary>
        public void SetAdbPath(string path)
        {
            if (path.Contains("adb-1-0-32-platform-23-0-1.exe"))
            {
                _adbPath = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "adb" + Path.DirectorySeparatorChar + "adb-1-0-32-platform-23-0-1.exe";
            }
            else if (path.Contains("adb-1-0-40-platform-28-0-2.exe"))
            {
                _adbPath = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "adb" + Path.DirectorySeparatorChar + "adb-1-0-40-platform-28-0-2.exe";
            }
            else if (path.Contains("adb-1-0-41-platform-29-0-6.exe"))
            {
                _adbPath = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "adb" + Path.DirectorySeparatorChar + "adb-1-0-41-platform-29-0-6.exe";
            }
        }
        /// <summary>
        /// Starts adb and waits for whichever comes first, the process exit or the timeout. Exit
        /// code 0 gives Success with the trimmed output. A nonzero code gives Failure with the
        /// output and a log entry. The timeout gives Timeout with FWD_TIME_OUT after killing the
        /// process. Any exception gives Failure with FWD_FAILED.
        /// </summary>
        private async Task<(AdbResult result, string output)> ExecuteAdbCommandAsync(string arguments, int timeoutMilliseconds)
        {
            if (string.IsNullOrEmpty(_adbPath))
                return (AdbResult.Failure, FWD_ERROR_FLAG);

            using (var process = new Process())
            {
                process.StartInfo.FileName = _adbPath;
                process.StartInfo.Arguments = arguments;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.StandardOutputEncoding = Encoding.UTF8;
                process.StartInfo.StandardErrorEncoding = Encoding.UTF8;

                // Both handlers append here, so stdout and stderr lines end up mixed in one buffer
                // in arrival order.
                StringBuilder output = new StringBuilder();

                // 必须在WaitForExit之前设置数据接收事件
                process.OutputDataReceived += (sender, args) =>
                {
                    // A null Data marks the end of that stream and is not added.
                    if (args.Data != null)
                    {
                        output.AppendLine(args.Data);
                    }
                };
                process.ErrorDataReceived += (sender, args) =>
                {
                    if (args.Data != null)
                    {
                        output.AppendLine(args.Data);
                    }
                };

                try
                {
                    // Completed by the Exited event, so the exit can be awaited alongside
                    // Task.Delay without blocking a thread.
                    var tcs = new TaskCompletionSource<bool>();
                    // 添加事件处理程序来监视进程退出 (before the start, so a quick exit is not missed)
                    process.EnableRaisingEvents = true;
                    process.Exited += (sender, args) => tcs.TrySetResult(true);

                    process.Start();
                    // Reading can only begin after Start. Both streams are read asynchronously, so
                    // neither pipe fills up and stalls adb.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    var exitedTask = tcs.Task;
                    var delayTask = Task.Delay(timeoutMilliseconds);

                    // ConfigureAwait(false) means the code after this await does not return to the
                    // caller's synchronization context.
                    var completedTask = await Task.WhenAny(exitedTask, delayTask).ConfigureAwait(false);

                    // Example: with timeoutMilliseconds 500 and adb still running at 500 ms, the
                    // delay wins. The call reports Timeout even if some output was already read.
                    if (completedTask != exitedTask)
                    {
                        // Timeout
                        if (!process.HasExited)
                        {
                            try
                            {
                                process.Kill();
                                // 使用 Task.Run 包装 WaitForExit 来实现异步等待
                                await Task.Run(() => process.WaitForExit(1000));
                            }
                            catch (InvalidOperationException)
                            {
                                // 进程可能已经退出，忽略异常
                            }
                        }

                        // The finally block still runs after this return and kills the process
                        // again if it survived.
                        return (AdbResult.Timeout, FWD_TIME_OUT_FLAG);
                    }

                    // Exited can come before the last output lines: the wait without a timeout
                    // returns once both redirected streams are drained.
                    process.WaitForExit();
                    // Only exit code 0 counts as success; adb's text is returned either way.
                    var exitCode = process.ExitCode;
                    string resultOutput = output.ToString().Trim();

                    if (exitCode != 0)
                        Log.SystemErr("", "", "", $"Execute adb command process error...exit code = [{exitCode}], command = [{arguments}]");

                    return (exitCode == 0 ? AdbResult.Success : AdbResult.Failure, resultOutput);
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", "", "", $"Execute adb command exception: {ex.Message}");
                    // Reached, for example, when Start throws because the file at _adbPath cannot
                    // be run; any output collected is dropped.
                    return (AdbResult.Failure, FWD_FAILED_FLAG);
                }
                finally
                {
                    // Runs on every path. HasExited throws InvalidOperationException when the
                    // process never started, and the catch absorbs it.
                    try
                    {
                        if (!process.HasExited)
                        {
                            process.Kill();
                            process.WaitForExit(1000);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // 进程可能已经退出或未启动，忽略异常
                    }
                }
            }
        }


        public async Task<(AdbResult result, string output)> Init()
        {
            // Starts the adb server, allowing 5 seconds.
            return await ExecuteAdbCommandAsync("start-server", 5000);
        }

        public async Task<(AdbResult result, string output)> SetTcpIpAsync(string serial, int port = 5555, int timeoutMilliseconds = 500)
        {
            // Checks the serial against GetDevices synchronously, so this call can block. It
            // throws rather than returning a Failure result when the device is absent. The 500 ms
            // default covers only the tcpip command.
            if (!IsDeviceConnected(serial))
            {
                throw new Exception($"Device {serial} is not connected.");
            }

            return await ExecuteAdbCommandAsync($"-s {serial} tcpip {port}", timeoutMilliseconds);
        }

        public async Task<(AdbResult result, string output)> ConnectAsync(string ipAddress, int port, int timeoutMilliseconds = 500)
        {
            return await ExecuteAdbCommandAsync($"connect {ipAddress}:{port}", timeoutMilliseconds);
        }
        public async Task<(AdbResult result, string output)> DisconnectAsync(string ipAddress, int port, int timeoutMilliseconds = 500)
        {
            return await ExecuteAdbCommandAsync($"disconnect {ipAddress}:{port}", timeoutMilliseconds);
        }

        public async Task<(AdbResult result, string output)> ExecuteShellCommandAsync(string serial, string command, int timeoutMilliseconds = 500)
        {
            // The command is appended unquoted after "shell", so spaces in it split it into
            // separate adb arguments.
            return await ExecuteAdbCommandAsync($"-s {serial} shell {command}", timeoutMilliseconds);
        }

        public async Task<(AdbResult result, string output)> WaitForDeviceAsync(string serial, int timeoutMilliseconds = 10000)
        {
            return await ExecuteAdbCommandAsync($"-s {serial} wait-for-device", timeoutMilliseconds);
        }

        public async Task<(AdbResult result, string output)> DeviceAsync(int timeoutMilliseconds = 10000)
        {
            return await ExecuteAdbCommandAsync($"devices", timeoutMilliseconds);
        }

        public async Task<(AdbResult result, string output)> CheckPackageInstallAsync(string serial, string packageName, int timeoutMilliseconds = 10000)
        {
            // No local shell starts the process, so the pipe and grep reach adb as part of the
            // shell command's arguments rather than running on this machine.
            return await ExecuteAdbCommandAsync($"-s {serial} shell pm list packages | grep {packageName}", timeoutMilliseconds);
        }
        public async Task<(AdbResult result, string output)> CheckPackageVersionAsync(string serial, string packageName, int timeoutMilliseconds = 10000)
        {
            return await ExecuteAdbCommandAsync($"-s {serial} shell dumpsys package {packageName} | grep versionName", timeoutMilliseconds);
        }

        public async Task<(AdbResult result, string output)> InstallAsync(string serial, string path, string opt = "", int timeoutMilliseconds = 10000)
        {
            // A non-empty opt gains a trailing space and the path is quoted. For example, opt -r
            // with path C:\a b.apk gives: -s <serial> install -r "C:\a b.apk".
            if (!string.IsNullOrEmpty(opt)) { opt += " "; }
            return await ExecuteAdbCommandAsync($"-s {serial} install {opt}\"{path}\"", timeoutMilliseconds);
        }
        public async Task<(AdbResult result, string output)> TcpIpAsync(string serial, string port = "", int timeoutMilliseconds = 10000)
        {
            // With the default empty port, the argument string ends in "tcpip " with no port.
            return await ExecuteAdbCommandAsync($"-s {serial} tcpip {port}", timeoutMilliseconds);
        }

        /// <summary>
        /// Async overload with a serial. The overload below, taking only arguments, is synchronous
        /// and throws instead of returning a result code.
        /// </summary>
        public async Task<(AdbResult result, string output)> ExecuteCommand(string serial, string arguments, int timeoutMilliseconds = 2000)
        {
            return await ExecuteAdbCommandAsync($"-s {serial} {arguments}", timeoutMilliseconds);
        }

        /// <summary>
        /// Blocks until adb exits and returns the trimmed stdout, with no timeout. Any stderr text,
        /// even with exit code 0, becomes an exception. That and every other failure, such as an
        /// unset path, is rethrown wrapped as "Failed to execute ADB command."
        /// </summary>
        public string ExecuteCommand(string arguments)
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = _adbPath;
                    process.StartInfo.Arguments = arguments;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;

                    process.Start();
                    // Stderr is read asynchronously while stdout is read to the end, so a full
                    // stderr pipe cannot block adb while this thread waits on stdout.
                    var errorRead = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    string error = errorRead.Result;
                    process.WaitForExit();

                    if (!string.IsNullOrEmpty(error))
                    {
                        throw new Exception("ADB Error: " + error);
                    }

                    return output.Trim();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to execute ADB command.", ex);
            }
        }

        public List<string> GetDevices()
        {
            string result = ExecuteCommand("devices");
            // Example: "List of devices attached", "emulator-5554<tab>device",
            // "abc<tab>unauthorized" gives ["emulator-5554"]. The header is skipped, and the
            // unauthorized line does not contain "device".
            string[] lines = result.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            return lines.Skip(1) // Skip the first line (List of devices attached)
                        .Where(line => line.Contains("device")) // Filter lines containing 'device'
                        .Select(line => line.Split('\t')[0].Trim()) // Get device ID
                        .ToList();
        }

        /// <summary>
        /// Exact, case-sensitive match against GetDevices; throws if the synchronous adb call
        /// fails.
        /// </summary>
        public bool IsDeviceConnected(string serial)
        {
            var devices = GetDevices();
            return devices.Contains(serial);
        }
    }
}
