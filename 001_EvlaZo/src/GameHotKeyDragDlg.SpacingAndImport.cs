/*
 * Lets the key-layout dialog shift every placed key widget, and the tap and slide coordinates
 * inside their macros, by editing four offset boxes whose wheel and button steps come from the
 * spacing slider. It also imports key files by drag-and-drop or clipboard paste, unpacks smart-key
 * zip archives, switches between the save-image panels, lists preset key maps read from properties
 * files, and nudges the margin slider. An offset starts as a text change in a box and is turned
 * into the difference from the value stored for that box. OffsetStorageControls then moves the
 * widgets and rewrites each macro row through OffsetStorageMacroCommand. Imports go through
 * doHotkeysCopy, and download copies are named by NextDownloadHotkeyName, whose static counter is
 * shared by every dialog in the process.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Macro;
using static OpenCvSharp.FileStorage;
using Grid = System.Windows.Controls.Grid;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using TextBox = System.Windows.Controls.TextBox;
using Thickness = System.Windows.Thickness;
using ICSharpCode.SharpZipLib.Zip;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using static OpenCvSharp.LineIterator;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : Window
    {
        // 调整数值滑块
        private void _spacingValSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Every change of the slider, whether dragged, wheeled or set by the step handlers
            // below, is saved straight to the settings under this key as the double's text.
            this.getMainForm().MobileSettingValue.saveSettingValue("KEYS_ADJUST_SPACING_VAL", e.NewValue.ToString());
        }

        private void _spacingValSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                int delIndex = e.Delta;
                double spacingValue = _spacingValSlider.Value;
                // One wheel notch moves the slider by exactly 1, whatever the size of Delta. Going
                // up stops at the slider's Maximum. Example: a value 0.5 below Maximum goes past
                // it after the increment and is clamped back to Maximum.
                if (e.Delta > 0) // 鼠标滚轮上滑
                {
                    if (spacingValue < _spacingValSlider.Maximum)
                    {
                        spacingValue++;
                        if (spacingValue > _spacingValSlider.Maximum)
                        {
                            spacingValue = _spacingValSlider.Maximum;
                        }
                        _spacingValSlider.Value = spacingValue;
                    }
                }
                else // 下滑
                {
                    // Going down, the floor is 0 rather than the slider's Minimum, and a value
                    // already at 0 ignores the notch.
                    if (spacingValue > 0)
                    {
                        spacingValue--;
                        if (spacingValue < 0)
                        {
                            spacingValue = 0;
                        }
                        _spacingValSlider.Value = spacingValue;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        // 调整数值value
        private void _subSpacingText_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                int delIndex = e.Delta;
                // On a minus box, wheel-up lowers the value by one slider step and wheel-down
                // raises it, the reverse of the plus boxes. Through the TextChanged handler,
                // wheeling up therefore pushes widgets further left or up. Text that is not a
                // number is read as 0. Example: "10" with step 4 and wheel-up becomes "6".
                if (e.Delta > 0) // 鼠标滚轮上滑
                {
                    tb.Text = (StringHelper.ParseInt(tb.Text, 0) - _spacingValSlider.Value) + "";
                }
                else
                {
                    tb.Text = (StringHelper.ParseInt(tb.Text, 0) + _spacingValSlider.Value) + "";
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void _addSpacingText_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                int delIndex = e.Delta;
                // On a plus box, wheel-up raises the value by one slider step, which moves widgets
                // right or down through the TextChanged handler. Example: "10" with step 4 and
                // wheel-down becomes "6".
                if (e.Delta > 0) // 鼠标滚轮上滑
                {
                    tb.Text = (StringHelper.ParseInt(tb.Text, 0) + _spacingValSlider.Value) + "";
                }
                else
                {
                    tb.Text = (StringHelper.ParseInt(tb.Text, 0) - _spacingValSlider.Value) + "";
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void SubSpacingBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // The top box is the default target, and the left box is used only when the sender is
            // named _subSpacingBtn_Left. The chosen box is lowered by one slider step, and its
            // TextChanged handler applies the move.
            TextBox tb = _subSpacingText_Top;
            if (btn.Name.Equals("_subSpacingBtn_Left"))
            {
                tb = _subSpacingText_Left;
            }
            int val = 0;
            try
            {
                val = StringHelper.ParseInt(tb.Text, 0);
                tb.Text = (val - _spacingValSlider.Value) + "";
            }
            catch (Exception ex)
            {

            }
        }

        private void AddSpacingBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // The right box is the default target, and the bottom box is picked only when the
            // sender's name equals the one tested here. The chosen box is raised by one slider
            // step.
            TextBox tb = _addSpacingText_Right;
            if (btn.Name.Equals("_subSpacingBtn_Bottom"))
            {
                tb = _addSpacingText_Bottom;
            }
            int val = 0;
            try
            {
                val = StringHelper.ParseInt(tb.Text, 0);
                tb.Text = (val + _spacingValSlider.Value) + "";
            }
            catch (Exception ex)
            {

            }
        }

        private void _addSpacingText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each box keeps its last applied value in its own adjust_offset_ field, so only
                // the change since the previous edit is passed on. Example: adjust_offset_add_x
                // holds 5 and the right box becomes "8", so xVal is 3, the field becomes 8 and
                // widgets move by 3 horizontally. Empty text counts as 0. Text that int.Parse
                // rejects leaves the field unchanged, because the error is caught before the field
                // is written.
                TextBox tb = (TextBox)sender;
                int xVal = 0;
                int yVal = 0;
                if (tb.Name.Equals("_addSpacingText_Right"))
                {
                    // The delta has to be taken before the stored value is overwritten on the next
                    // line.
                    xVal = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text) - adjust_offset_add_x;
                    adjust_offset_add_x = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text);
                }
                if (tb.Name.Equals("_addSpacingText_Bottom"))
                {
                    yVal = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text) - adjust_offset_add_y;
                    adjust_offset_add_y = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text);
                }
                OffsetStorageControls(xVal, yVal);
            }
            catch (Exception ex)
            {

            }
        }

        private void _subSpacingText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // This is the same bookkeeping as for the plus boxes, but for the left (x) and top
                // (y) boxes. The raw difference is passed on, so lowering the left box from 0 to
                // -4 gives x = -4 and moves widgets 4 units to the left.
                TextBox tb = (TextBox)sender;
                int xVal = 0;
                int yVal = 0;
                if (tb.Name.Equals("_subSpacingText_Left"))
                {
                    xVal = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text) - adjust_offset_sub_x;
                    adjust_offset_sub_x = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text);
                }
                if (tb.Name.Equals("_subSpacingText_Top"))
                {
                    yVal = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text) - adjust_offset_sub_y;
                    adjust_offset_sub_y = int.Parse(StringHelper.IsNullOrEmpty(tb.Text) ? "0" : tb.Text);
                }
                OffsetStorageControls(xVal, yVal);
            }
            catch (Exception ex)
            {

            }
        }

        private void OffsetStorageControls(int x, int y)
        {
            // Nothing happens when no widgets are stored or both offsets are 0, so an edit that
            // changes nothing also leaves the state-changed flag alone.
            if (StorageImgs.Values.Count == 0 || (x == 0 && y == 0))
            {
                return;
            }
            foreach (List<GameHotKeyGridWidget> vals in StorageImgs.Values)
            {
                foreach (GameHotKeyGridWidget wj in vals)
                {
                    // Each widget in every list of StorageImgs is placed at its WidgetRect
                    // position plus the offset.
                    Canvas.SetLeft(wj, wj.WidgetRect.Left + x);
                    Canvas.SetTop(wj, wj.WidgetRect.Top + y);
                    if (wj is GameHotKeyForMacro)
                    {
                        GameHotKeyForMacro gm = wj as GameHotKeyForMacro;
                        if (StringHelper.IsNullOrEmpty(gm.MacroSaveStr))
                        {
                            continue;
                        }
                        // Macro rows are separated by the two characters backslash and n, not by a
                        // newline, because "\\n" is an escaped backslash followed by n. Rows are
                        // offset one by one, empty rows are dropped, and the rest are joined with
                        // that same pair. Example: rows "Click 100 200" and "Slide 10 20 30 40
                        // 500" with x=5, y=5 become "Click 105 205" and "Slide 15 25 35 45 500".
                        string[] passRowList = gm.MacroSaveStr.Split(new string[] { "\\n" }, StringSplitOptions.RemoveEmptyEntries);
                        string passRowText = "";
                        if (passRowList.Length > 0) // 转为缓存文本
                        {
                            foreach (string rowText in passRowList)
                            {
                                if (!StringHelper.IsNullOrEmpty(rowText))
                                {
                                    if (StringHelper.IsNullOrEmpty(passRowText))
                                    {
                                        passRowText += OffsetStorageMacroCommand(rowText, x, y);
                                    }
                                    else
                                    {
                                        passRowText = passRowText + "\\n" + OffsetStorageMacroCommand(rowText, x, y);
                                    }
                                }
                            }
                        }
                        // The whole macro text is replaced, and a macro whose rows were all empty
                        // ends up as an empty string.
                        gm.MacroSaveStr = passRowText;
                    }
                }
            }
            // The dialog is marked as changed only here, after some non-zero offset was applied,
            // and only if it is not flagged already.
            if (!isStateChanged) { setStateChanged(); }
        }

        private string OffsetStorageMacroCommand(string store, int x, int y)
        {
            try
            {
                // Rows that MacroConstant.checkValidCmd cannot match are logged as a user warning
                // and returned unchanged. In a match, group 1 holds the command word and group 2
                // its arguments.
                Match match = MacroConstant.checkValidCmd(store);
                if (match == null)
                {
                    Log.UserWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Offset macro command can not matcher...");
                    return store;
                }
                string command = match.Groups[1].ToString();
                if (string.Empty != command && "" != command)
                {
                    // Tap, long-press and press-down commands in their Chinese or English forms
                    // carry one point; the English words are compared ignoring case. Argument 0
                    // gets x, argument 1 gets y, and any later arguments are copied as they are.
                    if (("点击".Equals(command) || "Click".Equals(command, StringComparison.InvariantCultureIgnoreCase)
                    || "长按".Equals(command) || "LongPress".Equals(command, StringComparison.InvariantCultureIgnoreCase) || "按住".Equals(command))
                    || command.Equals("PressDown", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string[] datas = match.Groups[2]?.ToString()?.Trim()?.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray());
                        // With fewer than two arguments the row is returned unchanged. Otherwise
                        // it is rebuilt from the command word, joined with single spaces. Example:
                        // "Click 100 200 50" with x=3, y=-2 gives "Click 103 198 50".
                        if (datas.Length > 1)
                        {
                            store = match.Groups[1].ToString();
                            for (int i = 0; i < datas.Length; i++)
                            {
                                if (StringHelper.IsNullOrEmpty(datas[i]))
                                {
                                    continue;
                                }
                                else if (i == 0)
                                {
                                    store = store + " " + (StringHelper.ConvertToInt(datas[i].Trim()) + x);
                                }
                                else if (i == 1)
                                {
                                    store = store + " " + (StringHelper.ConvertToInt(datas[i].Trim()) + y);
                                }
                                else
                                {
                                    store = store + " " + datas[i].Trim();
                                }
                            }
                        }
                    }
                    else if (("滑动".Equals(command) || "Slide".Equals(command, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // Slide commands carry two points: arguments 0 and 2 get x, and arguments
                        // 1 and 3 get y. With fewer than four arguments the row is returned
                        // unchanged. Example: "Slide 10 20 30 40 500" with x=5, y=5 gives "Slide
                        // 15 25 35 45 500", and the trailing value is kept as it is.
                        string[] datas = match.Groups[2]?.ToString()?.Trim()?.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray());
                        if (datas.Length > 3)
                        {
                            store = match.Groups[1].ToString();
                            for (int i = 0; i < datas.Length; i++)
                            {
                                if (StringHelper.IsNullOrEmpty(datas[i]))
                                {
                                    continue;
                                }
                                else if (i == 0 || i == 2)
                                {
                                    store = store + " " + (StringHelper.ConvertToInt(datas[i].Trim()) + x);
                                }
                                else if (i == 1 || i == 3)
                                {
                                    store = store + " " + (StringHelper.ConvertToInt(datas[i].Trim()) + y);
                                }
                                else
                                {
                                    store = store + " " + datas[i].Trim();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the text held in store at that moment is returned.
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "User select macro edit row err..." + ex.Message);
            }
            return store;
        }

        private void KeysAdaptTextboxClear()
        {
            // Setting the four boxes to "0" fires their TextChanged handlers. Those handlers
            // record 0 in each adjust_offset_ field, so later edits are measured from zero.
            _addSpacingText_Right.Text = "0";
            _addSpacingText_Bottom.Text = "0";
            _subSpacingText_Left.Text = "0";
            _subSpacingText_Top.Text = "0";
        }

        private void Hotkeys_Download_Paste_Click(object sender, RoutedEventArgs e)
        {
            // The download branch of doHotkeysPaste copies each clipboard file into the download
            // folder under a fresh time-based name.
            doHotkeysPaste(false, true);
        }

        private void Hotkeys_Local_Paste_Click(object sender, RoutedEventArgs e)
        {
            // The local branch of doHotkeysPaste writes clipboard files over the current package's
            // key file in the user keys folder.
            doHotkeysPaste(true, false);
        }

        /// <summary>
        /// Each dropped key file is copied into the download folder under a name taken from the
        /// current time in milliseconds, raised when needed so that every file gets its own name.
        /// </summary>
        private void Hotkeys_File_Downloaded_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Files are handled one at a time in drop order. doHotkeysCopy skips a file
                // without the key suffix, with a warning, and skips a file that no longer exists
                // without logging.
                string[] fileNames = ((System.Array)e.Data.GetData(DataFormats.FileDrop)) as string[];
                if (fileNames.Length > 0)
                {
                    string result = "";
                    foreach (string file in fileNames)
                    {
                        if (StringHelper.IsNullOrEmpty(result))
                        {
                            result += doHotkeysCopy(file, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, NextDownloadHotkeyName());
                        }
                        else
                        {
                            doHotkeysCopy(file, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, NextDownloadHotkeyName());
                        }
                    }
                }
            }
        }

        private void Hotkeys_File_Local_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] fileNames = ((System.Array)e.Data.GetData(DataFormats.FileDrop)) as string[];
                if (fileNames.Length > 0)
                {
                    foreach (string file in fileNames)
                    {
                        // The target is the user keys folder for the connected device, whose
                        // serial has '.' and ':' replaced by '_', so "ab.cd:12" becomes
                        // "ab_cd_12"; with no device connected an empty string is passed instead.
                        // checkSameFileNameAndModify gets that folder and the package file name
                        // before the copy writes <package><suffix> there. Every dropped file
                        // targets that same name.
                        checkSameFileNameAndModify(
                            GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, DevicesMainWindow.IsDeviceConnected() ? DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), 
                            CurrentAppObject.getPackName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX, CurrentAppObject.getPackName(), null);
                        doHotkeysCopy(file, GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, DevicesMainWindow.IsDeviceConnected() ? DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), CurrentAppObject.getPackName());
                    }
                }
            }
        }

        public void doHotkeysPaste(bool isLocal, bool isDownload)
        {
            // A null or empty clipboard list does nothing. When both flags are true, only the
            // download branch runs.
            List<string> pastFiles = ClipboardHelper.GetClipboardList();
            if (pastFiles!= null && pastFiles.Count > 0)
            {
                if (isDownload)
                {
                    string result = "";
                    foreach (string file in pastFiles)
                    {
                        if (StringHelper.IsNullOrEmpty(result))
                        {
                            result += doHotkeysCopy(file, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, NextDownloadHotkeyName());
                        }
                        else
                        {
                            doHotkeysCopy(file, GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER, NextDownloadHotkeyName());
                        }
                    }
                }
                else if (isLocal)
                {
                    byte[] pastFileBytes = null;
                    foreach (string file in pastFiles)
                    {
                        // Each file's bytes are read before checkSameFileNameAndModify runs. They
                        // are then handed to doHotkeysCopy, which writes those bytes instead of
                        // reading the path again.
                        pastFileBytes = EvlaZo.Helper.FileHelper.BinaryRead(file);
                        checkSameFileNameAndModify(
                            GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, DevicesMainWindow.IsDeviceConnected() ? DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), 
                            CurrentAppObject.getPackName() + GameHotkeyConstant.HOTKEY_FILE_SUFFIX, CurrentAppObject.getPackName(), null);
                        doHotkeysCopy(file, GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, DevicesMainWindow.IsDeviceConnected() ? DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : ""), CurrentAppObject.getPackName(), pastFileBytes);
                    }
                    pastFileBytes = null;
                }
            }
        }

        /// <summary>
        /// Holds the last name handed out, in milliseconds, and stays 0 until the first call. Being
        /// static, it spans every instance of the dialog.
        /// </summary>
        private static long lastDownloadHotkeyMillis = 0;

        internal static string NextDownloadHotkeyName()
        {
            long now = Constants.getCurrentTimeMillis();
            // Example: the last name was 1000 and the clock still reads 1000, so the result is
            // 1001. A further call while the clock reads 1000 gives 1002, and names keep
            // increasing.
            if (now <= lastDownloadHotkeyMillis) { now = lastDownloadHotkeyMillis + 1; }
            lastDownloadHotkeyMillis = now;
            return now + "";
        }

        private string doHotkeysCopy(string path, string floder, string fileName, byte[] bts = null)
        {
            // Returns the file name without suffix on success and null otherwise. Null comes back
            // for an empty path, a path not ending in the hotkey suffix (logged), a missing file
            // when no bytes were given, or a failed write (logged). The suffix check applies to
            // the source path even when bts is supplied.
            if (StringHelper.IsNullOrEmpty(path))
            {
                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "hotkey file is null.");
                return null;
            }
            if (!(path.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX)))
            {
                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "hotkey file is invalid. file: " + path);
                return null;
            }
            // When bts is supplied, the source file need not exist. The data is written as
            // <fileName><suffix> into floder, which is created first if absent.
            if (File.Exists(path) || bts != null)
            {
                try
                {
                    if (!Directory.Exists(floder))
                    { Directory.CreateDirectory(floder); }
                    if (bts != null)
                    {
                        EvlaZo.Helper.FileHelper.BinaryWrite(bts, floder, fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                    }
                    else
                    {
                        EvlaZo.Helper.FileHelper.BinaryWrite(EvlaZo.Helper.FileHelper.BinaryRead(path), floder, fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                    }
                    return fileName;
                }
                catch (Exception ex)
                {
                    Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "hotkey file: " + path);
                    Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "hotkey file past error. " + ex.ToString());
                }
            }
            return null;
        }

        public void Hotkeys_Downloaded_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            ShowHotkeysDeleteAllTip();
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes through toolForClose and marks the key as handled, so it is not
                // processed further.
                this.toolForClose();
                e.Handled = true;
            }
        }

        private void DoSmartHotkeyZipImport()
        {
            try
            {
                // Several files can be picked, starting on the desktop. Any type can be chosen,
                // but only names ending in ".zip" are processed.
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Title = CommonHelper.GetLanguageStr("tg.hotkey.setting.import.key.select.title");
                ofd.Filter = "All Files|*.*";
                ofd.Multiselect = true;
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (ofd.FileNames.Length > 0)
                    {
                        foreach (var item in ofd.FileNames)
                        {
                            if (StringHelper.IsNullOrEmpty(item))
                            {
                                continue;
                            }
                            if (item.EndsWith(".zip"))
                            {
                                // Each archive first goes through CheckSpecialSmartZipAndUnpack,
                                // which writes only entries under the flag folder. When that
                                // reports none, SharpZip.UnpackFiles unpacks the whole archive as
                                // it is into the smart hotkey folder.
                                var result = CheckSpecialSmartZipAndUnpack(item);
                                Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Check SpecialSmartZip result: " + result);
                                if (!result)
                                {
                                    Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Extract directly to the directory.");
                                    SharpZip.UnpackFiles(item, GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining selected archives and is logged.
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Import SmartHotkey zip error. " + ex.ToString());
            }
        }

        private bool CheckSpecialSmartZipAndUnpack(string file)
        {
            bool rs = false;
            try
            {
                // Entries are streamed in archive order. The result becomes true once any entry
                // sits below the flag folder, even if that entry is then skipped, and stays false
                // when none does. Entries at the archive root, and entries in any other folder,
                // are passed over.
                ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(file));
                ZipEntry theEntry;
                string filename = string.Empty;
                while ((theEntry = zipInputStream.GetNextEntry()) != null)
                {
                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    filename = Path.GetFileName(theEntry.Name);
                    // create folder
                    if (directoryName != string.Empty)
                    {
                        // The flag folder prefix is stripped and the rest of the path is rebuilt
                        // under the smart hotkey folder. Example: "<flag>\sub\a.png" is written to
                        // "<smart folder>\sub\a.png".
                        if (directoryName.StartsWith(GameHotkeyConstant.GAME_SET_IMPORT_SMART_FILE_FLAG + Path.DirectorySeparatorChar))
                        {
                            rs = true;
                            directoryName = directoryName.Replace(GameHotkeyConstant.GAME_SET_IMPORT_SMART_FILE_FLAG + Path.DirectorySeparatorChar, "");
                            string folderName = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + directoryName;
                            // Both the resolved folder and the resolved file path must lie inside
                            // the smart hotkey folder. Otherwise the entry is logged and skipped,
                            // and the loop reads the next entry.
                            if (!IsPathInsideFolder(GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER, folderName)
                                || (filename != string.Empty && !IsPathInsideFolder(GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER, folderName + Path.DirectorySeparatorChar + filename)))
                            {
                                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Skip zip entry outside target folder: " + theEntry.Name);
                                continue;
                            }
                            if (!Directory.Exists(folderName))
                            {
                                Directory.CreateDirectory(folderName);
                            }
                            if (filename != string.Empty)
                            {
                                FileStream streamWriter = File.Create(folderName + Path.DirectorySeparatorChar + filename);
                                // The entry's data is copied in 2048-byte chunks until Read
                                // returns 0, which marks the end of the current entry.
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = zipInputStream.Read(data, 0, data.Length);
                                    if (size > 0) { streamWriter.Write(data, 0, size); }
                                    else { break; }
                                }
                                streamWriter.Close();
                            }
                        }
                        else { }
                    }
                    else { }
                }
                zipInputStream.Close();
            }
            catch (Exception ex)
            {
                // After logging, the flag reached so far is returned. The caller runs its full
                // unpack only when that value is false.
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "CheckSpecialSmartZip and Unpack error. " + ex.ToString());
            }
            return rs;
        }

        private static bool IsPathInsideFolder(string baseFolder, string target)
        {
            // Both paths are made absolute, stripped of trailing separators and given exactly one.
            // A sibling is therefore not taken as inside: "C:\keys2\" does not start with
            // "C:\keys\". The folder itself counts as inside, and case is ignored.
            string baseFull = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string targetFull = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void SmartKey_Import_Click(object sender, RoutedEventArgs e)
        {
            DoSmartHotkeyZipImport();
        }

        private void SmartKey_Refresh_Click(object sender, RoutedEventArgs e)
        {
            if (getMainForm().getGameControlMode() != null)
            {
                // Starts the smart key download through the game control mode, passing true.
                // Nothing happens when no mode is set.
                getMainForm().getGameControlMode().startDownSmartKey(true);
            }
        }

        public void Hotkeys_Local_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            ShowHotkeysDeleteAllTip();
        }

        private void ShowHotkeysDeleteAllTip()
        {
            // An open tip is closed and dropped before the new one is shown, so this dialog keeps
            // at most one delete-all tip.
            if (deleteAllTip != null)
            {
                deleteAllTip.CloseWnd();
                deleteAllTip = null;
            }
            deleteAllTip = new GameHotkeysDeleteAllTip(this);
            deleteAllTip.ShowWnd();
        }

        private void _closeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Four grids act as states of the save-image flow: name entry, empty name, same name,
            // and success. Each handler below that switches state shows one grid and collapses the
            // other three. Closing also hides the cut-image mask and returns to name entry.
            _cutImageMaskGrid.Visibility = Visibility.Collapsed;
            _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
            _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
            _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
            _saveImageGrid.Visibility = Visibility.Visible;
        }

        private void _okBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty name shows the empty-name grid, and a name that CheckImageNameTip rejects
            // shows the same-name grid. Otherwise the image is saved. The success grid appears
            // only if StartCutImageSeekImageSave returns true; if not, the grids stay as they
            // were.
            if (string.Empty != _nameTextBox.Text && _nameTextBox.Text != "")
            {
                if (CheckImageNameTip(_nameTextBox.Text))
                {
                    var isSaved = StartCutImageSeekImageSave(_nameTextBox.Text);
                    if (isSaved == true)
                    {
                        _saveImageGrid.Visibility = Visibility.Collapsed;
                        _saveSuccusEndGrid.Visibility = Visibility.Visible;
                        _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
                        _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    _saveImageGrid.Visibility = Visibility.Collapsed;
                    _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
                    _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
                    _savaImageSameNameGrid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                _saveImageGrid.Visibility = Visibility.Collapsed;
                _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
                _saveImageEmptyGrid.Visibility = Visibility.Visible;
                _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void _tipOkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.Empty != _nameTextBox.Text && _nameTextBox.Text != "")
            {
                // Unlike _okBtn_Click, the name is saved without first going through
                // CheckImageNameTip. An empty name still shows the empty-name grid.
                var isSaved = StartCutImageSeekImageSave(_nameTextBox.Text);
                if (isSaved)
                {
                    _saveImageGrid.Visibility = Visibility.Collapsed;
                    _saveSuccusEndGrid.Visibility = Visibility.Visible;
                    _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
                    _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                _saveImageGrid.Visibility = Visibility.Collapsed;
                _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
                _saveImageEmptyGrid.Visibility = Visibility.Visible;
                _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void _tipCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Returns to name entry only while the same-name grid is showing; otherwise the click
            // does nothing.
            if (_savaImageSameNameGrid.IsVisible)
            {
                _saveImageGrid.Visibility = Visibility.Visible;
                _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
                _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
                _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void _emptyOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Returns to name entry only while the empty-name grid is showing.
            if (_saveImageEmptyGrid.IsVisible)
            {
                _saveImageGrid.Visibility = Visibility.Visible;
                _saveSuccusEndGrid.Visibility = Visibility.Collapsed;
                _saveImageEmptyGrid.Visibility = Visibility.Collapsed;
                _savaImageSameNameGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void KeyBuildTools_Click(object sender, RoutedEventArgs e)
        {
            ChangeMarginSettingViewVisibiByFlag(true);
        }

        #region 更多设置项

        private void InitHotKeySyncType()
        {
            // The folder is found from the process's current working directory, not from the
            // executable's location. A missing folder and a folder with no properties files both
            // log the same warning.
            string path = System.IO.Directory.GetCurrentDirectory() + "\\resource\\key";
            if (Directory.Exists(path))
            {
                List<string> propertiesFiles = new List<string>();
                GetMaterialFiles(path, propertiesFiles);
                if (propertiesFiles != null && propertiesFiles.Count > 0)
                {
                    InitAddHotKeySyncType(propertiesFiles);
                }
                else
                    Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "init hot key sync type warning. key path not exists...");
            }
            else
            {
                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "init hot key sync type warning. key path not exists...");
            }
        }

        public static void GetMaterialFiles(string directory, List<string> propertiesFiles)
        {
            // 获取当前目录下的所有 .properties 文件
            string[] propertiesFilesInCurrentDirectory = Directory.GetFiles(directory, "*.properties");
            // Collects .properties files depth-first, so a folder's own files come before those of
            // its subfolders. The list is only appended to, and the caller here passes a new one.
            propertiesFiles.AddRange(propertiesFilesInCurrentDirectory);

            // 递归搜索子目录
            string[] subdirectories = Directory.GetDirectories(directory);
            foreach (string subdirectory in subdirectories)
            {
                GetMaterialFiles(subdirectory, propertiesFiles);
            }
        }

        private void InitAddHotKeySyncType(List<string> files)
        {
            foreach (string file in files)
            {
                // CheckKeyMapTypesIsExistsVal returns true only when this path is not yet listed,
                // so running the init again adds no duplicates.
                if (CheckKeyMapTypesIsExistsVal(file))
                {
                    using (PropertyOper po = new PropertyOper(file))
                    {
                        // Only files that define SCRIPT_V become entries. An empty SCRIPT_V means
                        // not VIP; any other value must be text bool.Parse accepts, since a
                        // FormatException is not caught here. TAG names the material subfolder and
                        // defaults to "none". The display name is the file name without extension.
                        if (po.Contains("SCRIPT_V"))
                        {
                            string val = po.getProperty("SCRIPT_V");
                            if (string.IsNullOrEmpty(val))
                            {
                                val = "false";
                            }
                            bool isVip = bool.Parse(val);
                            string floder = po.getProperty("TAG");
                            if (string.IsNullOrEmpty(floder))
                            {
                                floder = "none";
                            }
                            string name = Path.GetFileNameWithoutExtension(file);
                            this._keyMapTypes.Items.Add(new Model.HotKeySyncType { IsVipHotKey = isVip, KeyTypeName = name, Path = file, FileName = floder });
                        }
                    }
                }
            }
        }

        private bool CheckKeyMapTypesIsExistsVal(string val)
        {
            // Paths are compared exactly and case-sensitively, and every item is cast to
            // HotKeySyncType.
            if (_keyMapTypes.Items != null && _keyMapTypes.Items.Count > 0)
            {
                foreach (var item in _keyMapTypes.Items)
                {
                    if ((item as Model.HotKeySyncType).Path.Equals(val))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void _vipKeyAdd_Click(object sender, RoutedEventArgs e)
        {
            // The whole add runs under _addHotKeyLock, so it cannot overlap any other code holding
            // that lock.
            lock (_addHotKeyLock)
            {
                if (this._keyMapTypes.SelectedItem is Model.HotKeySyncType)
                {
                    Model.HotKeySyncType tp = this._keyMapTypes.SelectedItem as Model.HotKeySyncType;
                    // A VIP preset stops here when AppCenterConstant.checkIsVip returns false;
                    // other presets skip the check.
                    if (tp.IsVipHotKey && !EvlaZo.Common.AppCenterConstant.checkIsVip(this))
                    {
                        return;
                    }
                    if (this.getMainForm().getGameControlMode() != null)
                    {
                        // The image folder is the smart-match image source joined with the current
                        // package name and resolution. It is created if absent.
                        string floder = GameHotKey.Smartkeys.SmartMatchConstant.SMART_MATCH_FIND_IMAGE_SOURCE + this.getMainForm().getGameControlMode().GetPackageNameAndMobileResolution();
                        if (!System.IO.Directory.Exists(floder)) { System.IO.Directory.CreateDirectory(floder); }
                        // The preset's images are copied from resource\key\material\<TAG> into the
                        // current package-and-resolution image folder, where the macros' image seeks
                        // read them, before the preset is loaded.
                        string path = System.IO.Directory.GetCurrentDirectory() + "\\resource\\key\\material\\" + tp.FileName;
                        if (Directory.Exists(path))
                        {
                            // copy file
                            EvlaZo.Common.FileOperate.CopyDir(path, floder);
                        }
                        else
                            Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "improt hot key image warning. image path not exists...");
                        // A missing material folder only logs a warning and loading still goes on.
                        // The preset is loaded only if its properties file still exists.
                        if (File.Exists(tp.Path))
                        {
                            GameHotKeySelectVM.LoadGenerateHotKey(tp.Path);
                        }
                    }
                }
            }
        }
        #endregion

        private void Decrease_Click(object sender, RoutedEventArgs e)
        {
            HotKeyMagrinBeSmall();
        }

        private void Increase_Click(object sender, RoutedEventArgs e)
        {
            HotKeyMagrinBeBig();
        }

        private void HotKeyMagrinBeSmall()
        {
            // Lowers the margin by 1 down to a floor of 0, fixed here rather than read from the
            // slider. At 0 a decrease does nothing.
            if (_hotKeyMarginSlider.Value != 0)
            {
                _hotKeyMarginSlider.Value -= 1;
            }
        }

        private void HotKeyMagrinBeBig()
        {
            // Raises the margin by 1 up to 50, a bound fixed here rather than taken from the
            // slider's Maximum. Example: 49 becomes 50, and a further click does nothing.
            if (_hotKeyMarginSlider.Value < 50)
            {
                _hotKeyMarginSlider.Value += 1;
            }
        }
    }
}
