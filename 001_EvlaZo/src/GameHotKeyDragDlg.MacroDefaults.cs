using HandyControl.Controls;
using HandyControl.Data;
using OpenCvSharp;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using CheckBox = System.Windows.Controls.CheckBox;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : Window
    {
        #region 模块级变量声明
        /// <summary>
        /// Default values for a new action, kept as text; the delay is in milliseconds.
        /// </summary>
        private static string DELAY_DEFVALUE = "50";
        /// <summary>
        /// A new action runs once.
        /// </summary>
        private static string LOOP_DEFVALUE = "1";
        /// <summary>
        /// Zero means a new action does not wait on a long press.
        /// </summary>
        private static string LONGPRESS_WAIT_DEFVALUE = "0";
        #endregion
    }
}
