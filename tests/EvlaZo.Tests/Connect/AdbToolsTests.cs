/*
 * Drives AdbTools against a shell script written to a temporary adb folder and made executable, so
 * a Unix-like host with sh and chmod is needed. ToolsWithFakeAdb writes the script and points a
 * new AdbTools at it. Each test then checks how device listing, the TCP/IP switch, failing
 * commands, timeouts and the no-build case come back as an AdbResult and an output string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using EvlaZo.Helper;
using Xunit;

namespace EvlaZo.Tests.Connect
{
    /// <summary>
    /// AdbTools runs the adb build it is pointed at; here that is a small shell script standing in
    /// for adb and the phones behind it.
    /// </summary>
    [Collection("Log")]
    public class AdbToolsTests
    {
        /// <summary>
        /// "devices" lists SER1 and emulator-5554 as "device" and SER2 as "offline". "-s" drops
        /// itself and the serial with shift 2, so the serial is never checked. "shell" echoes
        /// "out:" and its arguments, after sleeping 5 s for "sleep". "tcpip" prints the port. Any
        /// other command writes to stderr and exits 1.
        /// </summary>
        private const string FakeAdb = @"#!/bin/sh
case ""$1"" in
  devices) printf 'List of devices attached\nSER1\tdevice\nSER2\toffline\nemulator-5554\tdevice\n' ;;
  -s) shift 2
      case ""$1"" in
        shell) shift; [ ""$1"" = ""sleep"" ] && sleep 5; echo ""out:$*"" ;;
        tcpip) echo ""restarting in TCP mode port: $2"" ;;
        *) echo ""error: unknown command"" >&2; exit 1 ;;
      esac ;;
  *) echo ""error: bad"" >&2; exit 1 ;;
esac
";

        private static AdbTools ToolsWithFakeAdb()
        {
            string dir = Path.Combine(Path.GetTempPath(), "evlazo-adb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "adb"));
            string adb = Path.Combine(dir, "adb", "adb-1-0-41-platform-29-0-6.exe");
            // CRLF line ends would break the shebang line and the case syntax under sh, so they
            // become LF.
            File.WriteAllText(adb, FakeAdb.Replace("\r\n", "\n"));
            Process.Start("chmod", "+x \"" + adb + "\"").WaitForExit();

            var tools = new AdbTools();
            string cwd = Environment.CurrentDirectory;
            try
            {
                // The configured build is looked up under the program's adb folder.
                Environment.CurrentDirectory = dir;
                tools.SetAdbPath("./adb/adb-1-0-41-platform-29-0-6.exe");
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            return tools;
        }

        [Fact]
        public void OnlyDevicesInTheReadyStateAreListed()
        {
            var tools = ToolsWithFakeAdb();

            // Only lines in the "device" state are returned, in output order; the header and the
            // offline SER2 are left out.
            Assert.Equal(new[] { "SER1", "emulator-5554" }, tools.GetDevices());
            Assert.True(tools.IsDeviceConnected("SER1"));
            Assert.False(tools.IsDeviceConnected("SER2"));
        }

        [Fact]
        public async Task TcpIpIsSwitchedOnlyForAConnectedDevice()
        {
            LogStandIn.Use();
            var tools = ToolsWithFakeAdb();

            var (result, output) = await tools.SetTcpIpAsync("SER1", 5555, 30000);
            Assert.Equal(AdbResult.Success, result);
            Assert.Equal("restarting in TCP mode port: 5555", output);

            // SER2 is offline, so the switch is refused with an exception instead of a Failure
            // result.
            await Assert.ThrowsAsync<Exception>(() => tools.SetTcpIpAsync("SER2", 5555, 30000));
        }

        [Fact]
        public async Task AFailingCommandReportsItsErrorOutput()
        {
            LogStandIn.Use();
            var tools = ToolsWithFakeAdb();

            // "bogus" reaches the script's error branch, so the result comes from the nonzero
            // exit, and the output is stderr with its newline trimmed.
            var (result, output) = await tools.ExecuteCommand("SER1", "bogus", 30000);

            Assert.Equal(AdbResult.Failure, result);
            Assert.Equal("error: unknown command", output);
        }

        [Fact]
        public async Task ACommandThatRunsTooLongIsStoppedAsTimedOut()
        {
            LogStandIn.Use();
            var tools = ToolsWithFakeAdb();
            var watch = Stopwatch.StartNew();

            // The 300 timeout is far shorter than the script's 5 s sleep; finishing in under 4000
            // ms shows the command is abandoned and not waited for to the end.
            var (result, output) = await tools.ExecuteShellCommandAsync("SER1", "sleep", 300);

            Assert.Equal(AdbResult.Timeout, result);
            Assert.Equal(AdbTools.FWD_TIME_OUT_FLAG, output);
            Assert.True(watch.ElapsedMilliseconds < 4000);
        }

        [Fact]
        public async Task WithoutAnAdbBuildNothingRuns()
        {
            // SetAdbPath is never called, so no process starts and the error flag comes back as
            // output.
            var (result, output) = await new AdbTools().DeviceAsync(1000);

            Assert.Equal(AdbResult.Failure, result);
            Assert.Equal(AdbTools.FWD_ERROR_FLAG, output);
        }
    }
}
