/*
 * Puts text, images and file lists on the Windows clipboard and reads text and file lists back,
 * through two routes: WPF's Clipboard class and direct user32 calls. The native routes open the
 * clipboard, empty or read it, then close it. File copies also store a drop effect that tells a
 * paste target whether to copy or move. SetImage clears the clipboard through both routes and then
 * sets the image. If that throws, it reports the process holding the clipboard open, or retries
 * once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using EvlaZo.Common;

namespace EvlaZo.Helper
{
    public class ClipboardHelper
    {
        /// <summary>
        /// 打开剪贴板
        /// </summary>
        /// <param name="hWndNewOwner">将与已打开剪贴板的 Windows 关联的窗口.如果应用程序在WM_CREATE消息期间调用OpenClipboard，HWND必须为NULL</param>
        /// <returns></returns>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenClipboard(IntPtr hWndNewOwner);

        /// <summary>
        /// 关闭剪贴板
        /// </summary>
        /// <returns></returns>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall)]
        public static extern bool CloseClipboard();

        /// <summary>
        /// 清空剪贴板
        /// </summary>
        /// <returns>非零表示成功。零表示失败</returns>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall)]
        public static extern bool EmptyClipboard();

        /// <summary>
        /// 判断剪贴板格式，是否是指定的格式
        /// </summary>
        /// <param name="format">要检查的标准剪贴板格式或已注册的剪贴板格式之一</param>
        /// <returns>非零值表示剪贴板位于指定格式</returns>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall)]
        public static extern bool IsClipboardFormatAvailable(int format);

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="uFormat">指定的标准或已注册的剪贴板格式</param>
        /// <returns>0表示失败，可调用GetLastError来获取扩展的错误的信息</returns>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetClipboardData(int uFormat);



        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="uFormat">指定的标准或已注册的剪贴板格式</param>
        /// <param name="hMem">具有指定格式的数据的句柄。此参数可以为空,并且指示Windows提供了一个'解压'格式,在每个剪贴板格式(或那些所有剪贴板格式)</param>
        /// <returns>如果函数成功，则返回值是数据的句柄。如果函数失败，则返回值为NULL。</returns>
        [DllImport("User32", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern IntPtr SetClipboardData(int uFormat, IntPtr hMem);



        /// <summary>
        /// Returns the window that currently has the clipboard open; GetProcessLockingClipboard
        /// maps it to a process.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        //检索当前打开剪贴板的窗口的句柄
        private static extern IntPtr GetOpenClipboardWindow();

        [DllImport("user32.dll", SetLastError = true)]
        //获取创建指定窗口的线程ID和进程ID
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
        #region Text

        /// <summary>
        /// WPF route; a null text makes SetText throw ArgumentNullException.
        /// </summary>
        public static void CopyText(string text)
        {
            System.Windows.Clipboard.SetText(text);
        }

        #endregion

        #region FileList

        /// <summary>
        /// 从文件设置剪贴板中的内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void SetFileDrop(string filePath)
        {
            // A null path is ignored rather than passed on.
            if (filePath == null)
                return;
            SetFileDropList(new string[] { filePath });
        }

        public static void SetFileDropList(string[] files)
        {
            // Clears the clipboard, then copies the paths into the StringCollection that
            // SetFileDropList requires.
            System.Windows.Clipboard.Clear();
            var filesc = new System.Collections.Specialized.StringCollection();
            foreach (var i in files)
            {
                filesc.Add(i);
            }
            System.Windows.Clipboard.SetFileDropList(filesc);
        }





        public static void CopyFile(string filePath, bool cut = false)
        {
            if (filePath == null)
                return;
            CopyFileList(new string[] { filePath }, cut);
        }

        public static void CopyFileList(string[] files, bool cut = false)
        {
            if (files == null)
                return;
            // Unlike SetFileDropList, this keeps the file list and the drop effect in one data
            // object, so both reach the clipboard together.
            IDataObject data = new DataObject(DataFormats.FileDrop, files);
            var stream = new MemoryStream(4);
            byte[] bytes;
            // PreferredDropEffect is a 4-byte little-endian value. Only the first byte is set
            // because the effect values fit in it: Move is 2 for a cut, and Copy | Link is 1 | 4 =
            // 5 otherwise.
            if (cut)
                bytes = new byte[] { (byte)DragDropEffects.Move, 0, 0, 0 };
            else
                bytes = new byte[] { (byte)(DragDropEffects.Copy | DragDropEffects.Link), 0, 0, 0 };

            stream.Write(bytes, 0, bytes.Length);
            data.SetData("PreferredDropEffect", stream);
            // false: the data is not kept on the clipboard after this application exits.
            System.Windows.Clipboard.SetDataObject(data, false);
        }

        public static List<String> GetClipboardList()
        {
            var arrayList = new List<String>();
            // Only the file drop format is read; its paths are copied into a new list in clipboard
            // order.
            System.Collections.Specialized.StringCollection files = System.Windows.Clipboard.GetFileDropList();

            foreach (String file in files)
            {
                arrayList.Add(file);
            }

            return arrayList;
        }
        #endregion

        #region Text

        public static void SetText32(string text)
        {
            // If another window holds the clipboard open, nothing is changed.
            if (!OpenClipboard(IntPtr.Zero))
            {
                return;
            }
            EmptyClipboard();
            // StringToHGlobalUni allocates a global block holding the text in UTF-16 with a
            // terminating null. Format 13 is one that GetText32 reads back as UTF-16.
            SetClipboardData(13, Marshal.StringToHGlobalUni(text));
            CloseClipboard();
        }
        #endregion

        #region Image

        public static void SetImage32(Bitmap bitmap)
        {
            if (!OpenClipboard(IntPtr.Zero))
            {
                return;
            }
            EmptyClipboard();
            // GetHbitmap creates a new GDI bitmap from the Bitmap, and its handle is passed
            // straight to the clipboard.
            var result = ClipboardHelper.SetClipboardData(2, bitmap.GetHbitmap());
            CloseClipboard();
        }

        #endregion

        #region GetText
        /// <summary>
        /// 获取文本
        /// </summary>
        /// <param name="format">13或1</param>
        public static string GetText32(int format)
        {
            // The same format is used for the availability check and the read, and the data is
            // read as ANSI text for format 1 and as UTF-16 text otherwise. Returns an empty string
            // when the format is absent.
            string txt = string.Empty;
            OpenClipboard(IntPtr.Zero);
            if (IsClipboardFormatAvailable(format))
            {
                IntPtr result = GetClipboardData(format);
                if (result != IntPtr.Zero)
                {
                    txt = format == 1 ? Marshal.PtrToStringAnsi(result) : Marshal.PtrToStringUni(result);
                }
            }
            CloseClipboard();
            return txt;
        }
        #endregion
        //会被占用
        public static string SetImage(System.Windows.Media.Imaging.BitmapSource image)
        {
            // Returns null when the image was set, or when the retry also failed. When the first
            // attempt threw and an owning process was found, it returns "<id>、<name>" of that
            // process. Every exception is swallowed.
            try
            {
                SetImageMethod(image);
            }
            catch (Exception ex1)
            {
                try
                {
                    // Any error here, such as no process existing for the found id, falls to the
                    // empty catch, and the method returns null.
                    Process process = GetProcessLockingClipboard();
                    // 检查是否有进程锁定剪贴板
                    if (process != null)
                    {
                        // 有进程锁定剪贴板
                        Log.SystemErr("", typeof(ClipboardHelper).Name, "", String.Format("The process that occupies the clipboard：{0}、{1}", process.Id, process.ProcessName));
                        return String.Format("{0}、{1}", process.Id, process.ProcessName);
                    }
                    else
                    {
                        // A single retry, made only when no owning process was found.
                        SetImageMethod(image);
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return null;
        }

        private static Process GetProcessLockingClipboard()
        {
            // The thread id is ignored; only the process id from the out parameter is used.
            int threadId = GetWindowThreadProcessId(GetOpenClipboardWindow(), out int processId);
            // GetProcessById throws ArgumentException when no process has that id; SetImage
            // catches it.
            Process ownerProcess = Process.GetProcessById(processId);
            return ownerProcess;
        }
        private static void ClearClipboard()
        {
            // Tries CloseClipboardMethod twice, swallowing errors both times.
            try
            {
                CloseClipboardMethod();
            }
            catch (Exception ex)
            {
                try
                {
                    CloseClipboardMethod();
                }
                catch (Exception ex1)
                {

                }
            }
        }

        private static void CloseClipboardMethod()
        {
            // Releases the native clipboard if this thread still has it open, before WPF's Clear
            // opens it itself.
            CloseClipboard();
            System.Windows.Clipboard.Clear();
        }

        private static void SetImageMethod(System.Windows.Media.Imaging.BitmapSource image)
        {
            // Clearing goes through ClearClipboard, whose retries and swallowed errors never stop
            // the set that follows.
            ClearClipboard();
            System.Windows.Clipboard.SetImage(image);
        }
    }
}
