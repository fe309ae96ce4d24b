/*
 * Runs a shell command through cmd.exe with no window and returns what the command wrote to
 * standard output. If starting or reading fails, it logs the exception and returns null.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace EvlaZo.Common
{
    public class SysCleaner
    {
        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        public static void StartGC(string callObj)
        {
        }

        /// <summary>
        /// 执行cmd 命令
        /// </summary>
        public static string RunCmd(string command)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                // The /c switch makes cmd exit once the command finishes, so that ReadToEnd on
                // standard output can reach the end of the stream.
                p.StartInfo.Arguments = "/c " + command;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // Error output is drained asynchronously so the child cannot block on a full
                // stderr pipe while stdout is being read to the end.
                p.BeginErrorReadLine();
                return p.StandardOutput.ReadToEnd();
            }
            catch (Exception ex)
            {
                Log.SystemErr("", nameof(SysCleaner), "", "kill process cmd error. " + ex.ToString());
            }
            return null;
        }
    }
}
