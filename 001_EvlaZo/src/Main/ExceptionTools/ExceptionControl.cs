/*
 * Installs process-wide handlers that show any unhandled exception in a message box, whether it
 * comes from the WinForms UI thread or from any other thread. Both handlers use GetExceptionMsg to
 * build the text. ExceptionControlFun must run before the first control is created, because
 * Application.SetUnhandledExceptionMode throws once one exists.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace EvlaZo.Main.ExceptionTools
{
    /// <summary>
    /// 异常捕获
    /// </summary>
    public static class ExceptionControl
    {
        public static void ExceptionControlFun()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) =>
            {
                string Msg = GetExceptionMsg(e.Exception, e.ToString());
                MessageBox.Show(Msg);
            };
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                // ExceptionObject may not be an Exception; the cast then yields null, and the
                // event args' own string is shown instead.
                string Msg = GetExceptionMsg(e.ExceptionObject as Exception, e.ToString());
                MessageBox.Show(Msg);
            };
        }

        /// <summary>
        /// 生成自定义异常消息
        /// </summary>
        /// <param name="ex">异常对象</param>
        /// <param name="backStr">备用异常消息：当ex为null时有效</param>
        /// <returns>异常字符串文本</returns>
        static string GetExceptionMsg(Exception ex, string backStr)
        {
            StringBuilder sb = new StringBuilder();
            if (ex == null)
            {
                sb.AppendLine("【errmsg】：" + backStr);
            }
            else
            {
                // Only a type whose simple name is Exception (in any case) gets its bare Message;
                // derived types get the time, type name, message and stack trace.
                if (ex.GetType().Name.ToLower() == "exception")
                {
                    return ex.Message;
                }
                sb.AppendLine("【MsgTime】：" + DateTime.Now.ToString());
                sb.AppendLine("【MsgType】：" + ex.GetType().Name);
                sb.AppendLine("【CallStack】：" + ex.Message);
                sb.AppendLine("【Untreated】：" + ex.StackTrace);
            }
            return sb.ToString();
        }

    }
}
