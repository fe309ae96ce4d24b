/*
 * Runs one command line through a hidden cmd.exe and returns everything it wrote to standard
 * output.
 */
using System;
using System.Diagnostics;

namespace EvlaZo.Common
{
    internal class PublicAPI
    {
        public static void RunCMDCommand(string command, out string outPut)
        {
            Process p = new Process();
            // Appending '&exit' closes cmd after the command so ReadToEnd can finish; a trailing
            // '&' is trimmed first so the result is not '&&exit'.
            command = command.Trim().TrimEnd('&') + "&exit";
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.BeginErrorReadLine();
            p.StandardInput.WriteLine(command);
            p.StandardInput.AutoFlush = true;
            outPut = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();
        }

    }
}
