/*
 * Runs commands through cmd.exe with redirected standard streams and returns what they print to
 * standard output, either as one string or as a list of lines. Each method builds its own Process
 * and attaches asynchronous handlers that collect output lines. It then starts the process, hands
 * over the command text, waits up to the timeout and kills the process in the finally block if it
 * is still running. The handlers must be attached before reading begins, and Start must come
 * before BeginErrorReadLine and BeginOutputReadLine. With filter on, empty lines, lines containing
 * "Microsoft" and lines that echo the command are left out.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace EvlaZo.Util
{
    public class RunCommand
    {
        /// <summary>
        /// 执行cmd命令
        /// </summary>
        /// <param name="command"></param>
        /// <param name="timeout">执行超时时间：单位毫秒</param>
        /// <returns></returns>
        public static string RunCmdCommand(string command, int timeout, Boolean filter)
        {
            // Writes one command line to an interactive cmd.exe over standard input and returns
            // the collected output, one AppendLine per received line. With filter false every line
            // is kept, including the null that marks the end of the stream, which AppendLine
            // writes as an empty line.
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            System.Text.StringBuilder resultError = new System.Text.StringBuilder();

            System.Diagnostics.Process currProcess = new System.Diagnostics.Process();

            try
            {
                // Trailing '&' characters are removed before "&exit" is added, so "dir&" and "dir"
                // both become "dir&exit" and never "dir&&exit", where exit would run only if dir
                // succeeded. The filter lambda captures this reassigned value, so it drops lines
                // containing "dir&exit", such as the echoed prompt line "C:\>dir&exit".
                command = command.Trim().TrimEnd(new char[] { '&' }) + "&exit";

                currProcess.StartInfo.FileName = "cmd.exe";
                currProcess.StartInfo.CreateNoWindow = true;
                currProcess.StartInfo.RedirectStandardError = true;
                currProcess.StartInfo.RedirectStandardInput = true;
                currProcess.StartInfo.RedirectStandardOutput = true;
                currProcess.StartInfo.UseShellExecute = false;

                currProcess.ErrorDataReceived += ((object sender, DataReceivedEventArgs e) => resultError.AppendLine(e.Data));

                // 注册一个处理程序，该处理程序捕获从该进程中写入此行的标准输出到文本读取器的所有输出
                currProcess.OutputDataReceived += (object sender, DataReceivedEventArgs e) => {
                    String dataTemp = e.Data;

                    //filter
                    if (filter)
                    {
                        // A line survives only if it is non-null, non-empty, free of "Microsoft"
                        // and does not contain the full command text including "&exit".
                        if (filter && dataTemp != null && dataTemp.Equals("") == false && dataTemp.Contains("Microsoft") == false
                            && dataTemp.Contains(command) == false)
                        {
                            result.AppendLine(dataTemp);
                        }
                    }
                    else
                    {
                        result.AppendLine(dataTemp);
                    }

                };

                currProcess.Start();
                currProcess.BeginErrorReadLine();
                currProcess.BeginOutputReadLine();
                // AutoFlush sends the command to cmd as soon as it is written, and closing input
                // afterwards gives cmd end-of-file, so it cannot wait for more input.
                currProcess.StandardInput.AutoFlush = true;
                currProcess.StandardInput.WriteLine(command);
                currProcess.StandardInput.Close();

                //不会死掉
                if (currProcess.WaitForExit(timeout))
                {
                    currProcess.WaitForExit();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                if (currProcess != null)
                {
                    // After a timeout cmd can still be running, so it is killed before Close and
                    // Dispose. The same cleanup runs when an exception is thrown after Start.
                    if (currProcess.HasExited == false)
                    {
                        currProcess.Kill();
                    }

                    currProcess.Close();
                    currProcess.Dispose();
                }
            }

            // After a normal exit the remaining asynchronous output is drained before returning. When
            // the wait timed out, the returned text may still be incomplete.
            return result.ToString();
        }


        /// <summary>
        /// Writes each command on its own line to one cmd.exe session, in array order, so later
        /// commands run in the same shell as earlier ones. exit is written last and input is
        /// closed. Unlike the single-string overload, commands are not joined with '&amp;', and
        /// hideWindow decides whether a console window is created.
        /// </summary>
        public static string RunCmdCommand(string[] commands, int timeout, Boolean hideWindow, Boolean filter)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            System.Text.StringBuilder resultError = new System.Text.StringBuilder();

            System.Diagnostics.Process currProcess = new System.Diagnostics.Process();

            try
            {
                currProcess.StartInfo.FileName = "cmd.exe";
                currProcess.StartInfo.CreateNoWindow = hideWindow;
                currProcess.StartInfo.RedirectStandardError = true;
                currProcess.StartInfo.RedirectStandardInput = true;
                currProcess.StartInfo.RedirectStandardOutput = true;
                currProcess.StartInfo.UseShellExecute = false;

                currProcess.ErrorDataReceived += ((object sender, DataReceivedEventArgs e) => resultError.AppendLine(e.Data));

                // 注册一个处理程序，该处理程序捕获从该进程中写入此行的标准输出到文本读取器的所有输出
                currProcess.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
                {

                    String dataTemp = e.Data;

                    if (filter)
                    {
                        // A line is dropped if it contains any command. A prompt echo such as
                        // "C:\>dir" is therefore dropped when the command was "dir".
                        if (dataTemp != null && dataTemp.Equals("") == false && dataTemp.Contains("Microsoft") == false 
                            && commands.Any(c => string.IsNullOrEmpty(c) == false && dataTemp.Contains(c)) == false)
                        {
                            result.AppendLine(dataTemp);
                        }
                    }
                    else
                    {
                        result.AppendLine(dataTemp);
                    }

                };

                currProcess.Start();
                currProcess.BeginErrorReadLine();
                currProcess.BeginOutputReadLine();
                currProcess.StandardInput.AutoFlush = true;

                // 发送多个命令
                foreach (string command in commands)
                {
                    // A null entry is written as an empty line, and an empty array sends only
                    // exit.
                    currProcess.StandardInput.WriteLine(command);
                }

                // 发送一个退出命令
                currProcess.StandardInput.Write("exit", Environment.NewLine);

                currProcess.StandardInput.Close();

                //不会死掉
                if (currProcess.WaitForExit(timeout))
                {
                    currProcess.WaitForExit();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                if (currProcess != null)
                {
                    if (currProcess.HasExited == false)
                    {
                        currProcess.Kill();
                    }

                    currProcess.Close();
                    currProcess.Dispose();
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// 执行cmd命令
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="timeout">执行超时时间：单位毫秒</param>
        /// <returns></returns>
        public static List<string> RunCmdCommand2(string cmd, int timeout, Boolean filter)
        {
            // Follows the same flow as the single-string RunCmdCommand but returns the lines as a
            // list in arrival order. After the timed wait there is no second, parameterless
            // WaitForExit. With filter false the end-of-stream null is added too, so callers have
            // to skip null entries.
            Process process = new Process();
            StringBuilder resultError = new StringBuilder();
            List<string> result = new List<string>();

            try
            {
                cmd = cmd.Trim().TrimEnd(new char[] { '&' }) + "&exit";

                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;

                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;

                process.ErrorDataReceived += ((object sender, DataReceivedEventArgs e) => resultError.AppendLine(e.Data));

                // 注册一个处理程序，该处理程序捕获从该进程中写入此行的标准输出到文本读取器的所有输出
                process.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
                {
                    String dataTemp = e.Data;
                    if (filter)
                    {
                        if (dataTemp != null && dataTemp.Equals("") == false && dataTemp.Contains("Microsoft") == false 
                                && dataTemp.Contains(cmd) == false)
                        {
                            result.Add(dataTemp);
                        }
                    }
                    else
                    {
                        result.Add(dataTemp);
                    }

                };

                process.Start();
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                process.StandardInput.AutoFlush = true;

                process.StandardInput.WriteLine(cmd);

                process.StandardInput.Close();


                //不会死掉
                process.WaitForExit(timeout);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                if (process != null)
                {
                    if (process.HasExited == false)
                    {
                        process.Kill();
                    }

                    process.Close();
                    process.Dispose();
                }


            }

            return result;

        }

        
        /// <summary>
        /// Joins the commands with '&amp;' and runs adbCmd once through cmd.exe /c, with the joined
        /// commands as one quoted argument after it. Example: adbCmd "adb -s X shell" and cmd {"a",
        /// "b"} give the arguments /c "adb -s X shell "a&amp;b"". With filter on, lines containing
        /// "a&amp;b" are dropped.
        /// </summary>
        public static List<string> RunAndroidCommand(string adbCmd, string[] cmd, int timeout, Boolean filter)
        {
            Process process = new Process();
            StringBuilder resultError = new StringBuilder();
            List<string> result = new List<string>();

            try
            {
                process.StartInfo.FileName = "cmd.exe";
                string command = "";
                for (int i = 0; i < cmd.Count(); i++)
                {
                    // The last element gets no trailing '&'. A one-element array yields that
                    // element unchanged, and an empty array yields an empty string.
                    if (i == cmd.Count() - 1)
                    {
                        command = command + cmd[i];
                    }
                    else
                    {
                        command = command + cmd[i] + "&";
                    }

                }
                process.StartInfo.Arguments = "/c " + "\"" + adbCmd + " \"" + command + "\"\"";

                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;

                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;

                process.ErrorDataReceived += ((object sender, DataReceivedEventArgs e) => resultError.AppendLine(e.Data));

                // 注册一个处理程序，该处理程序捕获从该进程中写入此行的标准输出到文本读取器的所有输出
                process.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
                {
                    String dataTemp = e.Data;
                    if (filter)
                    {
                        // With an empty cmd array, command is "" and Contains("") is true for
                        // every line, so filtering drops all output.
                        if (dataTemp != null && dataTemp.Equals("") == false && dataTemp.Contains("Microsoft") == false 
                            && dataTemp.Contains(command) == false)
                        {
                            result.Add(dataTemp);
                        }
                    }
                    else
                    {
                        result.Add(dataTemp);
                    }

                };

                process.Start();
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                process.StandardInput.AutoFlush = true;


                // Input is closed without writing anything, because the commands travel in
                // Arguments and cmd /c ends after running them.
                process.StandardInput.Close();

                //不会死掉
                if (process.WaitForExit(timeout))
                {
                    process.WaitForExit();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                if (process != null)
                {
                    if (process.HasExited == false)
                    {
                        process.Kill();
                    }

                    process.Close();
                    process.Dispose();
                }


            }

            return result;
        }
    }
}
