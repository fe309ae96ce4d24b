/*
 * Keeps the hotkey designer's canvas widgets, the loaded hotkey layout and the image-seek picture
 * folder in step with one another. initOperation loads the layout for the current app into
 * StorageFileHotkeys, reads the saved panel size and phone resolution from it, and fills the image
 * combo boxes from the per-package folder. Widgets enter through addWidgetOnPanel and leave
 * through removeWidget, which keep the canvas, the StorageImgs groups and the hotkey list aligned.
 * Screen captures are cut from the screenshot by mapping the cut widget's canvas rectangle into
 * screenshot pixels, then saved into the same folder the combo boxes list. Macro edits rewrite the
 * coordinates of the command on the caret's line in the macro editor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HandyControl.Controls;
using ICSharpCode.AvalonEdit;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using OpenCvSharp;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Macro.MacroTools;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.Helper;
using EvlaZo.Properties;
using EvlaZo.ViewModel.Public;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        /// <summary>
        /// Rewrites the first two parameters of the macro command on the caret's line with the new
        /// start point, leaving the command word and any later parameters as they were. Nothing
        /// happens unless the current row is flagged as a two-point row.
        /// </summary>
        private void changeRowSlideLineStartPoint(int x, int y)
        {
            try
            {
                if (isSelectedTwoPointRow)
                {
                    // The whole caret line is read through its document offsets, so the result
                    // does not depend on where the caret sits inside the line.
                    int lineOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
                    int length = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset - lineOffset;
                    string str = macroAvalonEdit.Document.GetText(lineOffset, length);
                    if (!string.IsNullOrEmpty(str))
                    {
                        // A null match means the line is not a recognised command, and the text is
                        // left untouched.
                        Match match = MacroConstant.checkValidCmd(str);
                        if (match != null)
                        {
                            string parms = match.Groups[2].ToString()?.Trim();
                            // Group 2 holds the parameter text. For example, parameters "1 2 3 4"
                            // with x=5 and y=6 become 5, 6, 3, 4. Repeated separators produce
                            // empty entries, which keep their positions and are written back.
                            string[] parmsArray = parms?.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()) ?? new string[0];
                            // At least two parameters are needed before the start coordinates can
                            // be overwritten in place.
                            if(parmsArray.Length > 1)
                            {
                                parmsArray[0] = x.ToString() ?? "";
                                parmsArray[1] = y.ToString() ?? "";
                                // The line is rebuilt from group 1, and a separator is written
                                // before every parameter, so the separator follows the command
                                // word and comes before each value.
                                string newLineStr = match.Groups[1].ToString();
                                foreach (string v in parmsArray)
                                {
                                    newLineStr = newLineStr + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE + v;
                                }
                                // The editor text is rebuilt as everything before the line, then
                                // the new line, then everything after it. This replaces exactly
                                // one line and leaves its line break in the suffix.
                                int startOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
                                int endOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset;
                                string preString = macroAvalonEdit.Text.Substring(0, startOffset);
                                string suffixString = macroAvalonEdit.Text.Substring(endOffset);
                                string finalString = preString + newLineStr + suffixString;
                                macroAvalonEdit.Text = finalString;
                                // Assigning Text replaces the whole document, so the selection
                                // start is put back at the beginning of the edited line.
                                macroAvalonEdit.SelectionStart = startOffset;
                            }
                        }

                    }
                }

            }
            catch (Exception er)
            {
                // Any exception while editing the line is only logged as a warning, and the editor
                // keeps whatever text it had at that point.
                Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Macrt Change Slide Line Start Row Point Err " + er.Message);
            }
        }
        /// <summary>
        /// Works the same way as changeRowSlideLineStartPoint, but writes the end point into the
        /// third and fourth parameters of the caret's command line.
        /// </summary>
        private void changeRowSlideLineEndPoint(int x, int y)
        {
            try
            {
                if (isSelectedTwoPointRow)
                {
                    int lineOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
                    int length = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset - lineOffset;
                    string str = macroAvalonEdit.Document.GetText(lineOffset, length);
                    if (!string.IsNullOrEmpty(str))
                    {
                        Match match = MacroConstant.checkValidCmd(str);
                        if (match != null)
                        {
                            string parms = match.Groups[2].ToString()?.Trim();
                            string[] parmsArray = parms?.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()) ?? new string[0];
                            if (parmsArray.Length > 1)
                            {
                                // Indices 2 and 3 hold the end point, so with parameters "1 2 3 4"
                                // and x=7, y=8 the line gets 1, 2, 7, 8.
                                parmsArray[2] = x.ToString() ?? "";
                                parmsArray[3] = y.ToString() ?? "";
                                string newLineStr = match.Groups[1].ToString();
                                foreach (string v in parmsArray)
                                {
                                    newLineStr = newLineStr + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE + v;
                                }
                                int startOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
                                int endOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset;
                                string preString = macroAvalonEdit.Text.Substring(0, startOffset);
                                string suffixString = macroAvalonEdit.Text.Substring(endOffset);
                                string finalString = preString + newLineStr + suffixString;
                                macroAvalonEdit.Text = finalString;
                                macroAvalonEdit.SelectionStart = startOffset;
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
                Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Macrt Change Slide Line End Row Point Err " + er.Message);
            }
        }

        /// <summary>
        /// Refills both image-seek combo boxes with the names of the PNG files in the
        /// package-and-resolution folder plus the given subpath, and selects the newest file in
        /// each box. It returns early, after logging, when there is no package name, no game
        /// control mode or no folder.
        /// </summary>
        private void InitImageSeekCommboxItemPicName(string path)
        {
            DevicesMainWindow MainWindow = getMainForm();
            if (CurrentAppObject.getPackName() == null)
            {
                Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init Image Seek Commbox Item Pic Name Package Name = " + CurrentAppObject.getPackName());
                return ;
            }
            if (MainWindow.getGameControlMode() == null)
            {
                Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init Image Seek Commbox get game control mode = " + MainWindow.getGameControlMode()?.ToString());
                return ;
            }

            // The folder name is the image source root plus GetPackageNameAndMobileResolution plus
            // path. StartCutImageSeekImageSave writes to the same folder when path is empty.
            string tempFileNameConutainsPath = SmartMatchConstant.SMART_MATCH_FIND_IMAGE_SOURCE + MainWindow.getGameControlMode().GetPackageNameAndMobileResolution() + path;
            if(!Directory.Exists(tempFileNameConutainsPath))
            {
                Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init Image Seek Commbox Item, Image File Not Exists.");
                return;
            }
            try
            {
                // The file list is read once and used for both combo boxes, so the two boxes
                // always show the same names.
                string[] files = Directory.GetFiles(tempFileNameConutainsPath);

                if (c_ImageSeek_ImageName_Combobox != null)
                {
                    if (c_ImageSeek_ImageName_Combobox.Items != null && c_ImageSeek_ImageName_Combobox.Items.Count > 0)
                    {
                        // Old entries are removed first, so a refill never leaves duplicates
                        // behind.
                        c_ImageSeek_ImageName_Combobox.Items.Clear();
                    }
                    DateTime latestTime = DateTime.MinValue;
                    string latestFileName = string.Empty;
                    if (files != null && files.Length > 0)
                    {
                        foreach (var file in files)
                        {
                            FileInfo f1 = new FileInfo(file);
                            // The comparison is exact and case-sensitive, so only files ending in
                            // ".png" are listed; other files in the folder are skipped.
                            if (f1.Extension == ".png")
                            {
                                // Removes everything from the last dot onward, so "jump.png" is
                                // listed as "jump".
                                string fileNameNoExt = f1.Name.Remove(f1.Name.LastIndexOf("."));
                                c_ImageSeek_ImageName_Combobox.Items.Add(fileNameNoExt);
                                // The comparison is strictly greater than, so when two files share
                                // the newest time, the one met first in the listing stays
                                // selected.
                                int i = f1.LastWriteTime.CompareTo(latestTime);
                                if (i > 0)
                                {
                                    latestTime = f1.LastWriteTime;
                                    latestFileName = fileNameNoExt;
                                }
                            }
                    
                        }
                        // If no PNG was found, latestFileName is still empty, IndexOf returns -1
                        // and the box is left with no selection. When the folder has no files at
                        // all, the box is cleared and SelectedIndex is not touched.
                        c_ImageSeek_ImageName_Combobox.SelectedIndex = c_ImageSeek_ImageName_Combobox.Items.IndexOf(latestFileName);
                    }
                }
                // The simple image-seek box is filled by the same procedure as the first box.
                if (c_SimpleImageSeek_ImageName_Combobox != null)
                {
                    if (c_SimpleImageSeek_ImageName_Combobox.Items != null && c_SimpleImageSeek_ImageName_Combobox.Items.Count > 0)
                    {
                        c_SimpleImageSeek_ImageName_Combobox.Items.Clear();
                    }
                    DateTime latestTime = DateTime.MinValue;
                    string latestFileName = string.Empty;
                    if (files != null && files.Length > 0)
                    {
                        foreach (var file in files)
                        {
                            FileInfo f1 = new FileInfo(file);
                            if (f1.Extension == ".png")
                            {
                                string fileNameNoExt = f1.Name.Remove(f1.Name.LastIndexOf("."));
                                c_SimpleImageSeek_ImageName_Combobox.Items.Add(fileNameNoExt);
                                int i = f1.LastWriteTime.CompareTo(latestTime);
                                if (i > 0)
                                {
                                    latestTime = f1.LastWriteTime;
                                    latestFileName = fileNameNoExt;
                                }
                            }

                        }
                        c_SimpleImageSeek_ImageName_Combobox.SelectedIndex = c_SimpleImageSeek_ImageName_Combobox.Items.IndexOf(latestFileName);
                    }
                }
            }
            catch (Exception er)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Init Image Seek Commbox Item Err. " + er.Message);
            }
        }


        public void ChangeCutImageRect(double x, double y, double w, double h)
        {
        }

        /// <summary>
        /// Returns true when imageName is not yet in the image-seek list, that is, when it would be
        /// a new name. It returns false when the name exists or the list has no item collection.
        /// </summary>
        public bool CheckImageNameTip(string imageName)
        {
            if (c_ImageSeek_ImageName_Combobox.Items != null )
            {
                // An empty list can never contain the name, so the Count test adds no extra case
                // beyond Contains.
                if(!c_ImageSeek_ImageName_Combobox.Items.Contains(imageName) || c_ImageSeek_ImageName_Combobox.Items.Count == 0) 
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Cuts the area under the cut widget out of the current screenshot, saves it as an image
        /// named imageName in the package's image folder and refreshes the image lists. Returns
        /// true only when the file was written; a missing game control mode, cut widget or package
        /// name, a disposed screenshot or an out-of-range area all give false.
        /// </summary>
        public bool StartCutImageSeekImageSave(string imageName)
        {
            try
            {
                DevicesMainWindow MainWindow = getMainForm();
                if (MainWindow.getGameControlMode() != null && _imageSeekCutAreaWidget != null)
                {
                    if (string.IsNullOrEmpty(CurrentAppObject.getPackName()))
                    {
                        Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Developer mode ::: ======== ::: curreent app packname = " + CurrentAppObject.getPackName());
                        return false;
                    }
                    // The folder is created on demand, so the first capture for a package and
                    // resolution also creates its folder.
                    string tempFileNameConutainsPath = SmartMatchConstant.SMART_MATCH_FIND_IMAGE_SOURCE + MainWindow.getGameControlMode().GetPackageNameAndMobileResolution();
                    if (!Directory.Exists(tempFileNameConutainsPath))
                    {
                        Directory.CreateDirectory(tempFileNameConutainsPath);
                    }
                       
                    bool isResult = false;
                    if (ScreenShotInfo != null && !ScreenShotInfo.IsDisposed)
                    {
                        OpenCvSharp.Rect userRect = new OpenCvSharp.Rect();
                        // Canvas positions are scaled into screenshot pixels by passing the
                        // screenshot size, the canvas value and the panel size to
                        // switchPanelToMobile, one axis at a time.
                        userRect.X = switchPanelToMobile(ScreenShotInfo.Width, (int)Canvas.GetLeft(_imageSeekCutAreaWidget), (int)HotKeySetPanel.Width);
                        userRect.Y = switchPanelToMobile(ScreenShotInfo.Height, (int)Canvas.GetTop(_imageSeekCutAreaWidget), (int)HotKeySetPanel.Height);

                        // Two units are taken off the widget's width and height before scaling.
                        userRect.Width = switchPanelToMobile(ScreenShotInfo.Width, (int)_imageSeekCutAreaWidget.Width - 2, (int)HotKeySetPanel.Width);
                        userRect.Height = switchPanelToMobile(ScreenShotInfo.Height, (int)_imageSeekCutAreaWidget.Height - 2, (int)HotKeySetPanel.Height);
                        // The top-left corner must lie inside the screenshot, and then the
                        // bottom-right corner too. Any part outside skips the save and leaves
                        // isResult false.
                        if(userRect.X >= 0 && userRect.X <= ScreenShotInfo.Width
                            && userRect.Y >= 0 && userRect.Y <= ScreenShotInfo.Height)
                        {
                            if (userRect.Width + userRect.X >= 0 && userRect.Width + userRect.X <= ScreenShotInfo.Width && userRect.Height + userRect.Y >= 0 && userRect.Height + userRect.Y <= ScreenShotInfo.Height)
                            {
                                // The sub-image is cut from a clone, so the stored screenshot
                                // stays as it was.
                                Mat matForClone = ScreenShotInfo.Clone();
                                matForClone = matForClone.SubMat(userRect);
                                // The file is the folder plus a backslash plus imageName plus the
                                // image suffix constant; a file with the same name is overwritten.
                                Cv2.ImWrite(tempFileNameConutainsPath + "\\" + imageName + SmartMatchConstant.SMART_MATCH_FIND_IMAGE_SUFFIX, matForClone);
                                // The lists are refilled from the folder just written. The new
                                // file normally has the newest write time, so it becomes the
                                // selected item.
                                InitImageSeekCommboxItemPicName("");
                                isResult = true;
                                matForClone.Release();
                                matForClone = null;
                            }
                           
                        }
                    
                    }
                    Log.SystemInfo(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Developer mode ::: ======== ::: start cut image end...status = " + isResult);
                    return isResult;
                }
            }
            catch (Exception er)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Developer mode ::: ======== ::: start cut image err. " + er.Message);
            }
            // Reached after an exception, or when the game control mode or cut widget is missing;
            // in that second case nothing is logged.
            return false;
        }

        /// <summary>
        /// Opens the package-and-resolution image folder, creating it first if it does not exist
        /// yet. Errors are logged rather than thrown.
        /// </summary>
        public void StarOpenImageSeekIconFileAndSelect()
        {
            try
            {
                DevicesMainWindow MainWindow = getMainForm();
                if (CurrentAppObject.getPackName() == null)
                {
                    Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Star Open Image Seek Icon File And Select, Package Name = " + CurrentAppObject.getPackName());
                    return;
                }
                if (MainWindow.getGameControlMode() == null)
                {
                    Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Star Open Image Seek Icon File And Select, get game control mode = " + CurrentAppObject.getPackName());
                    return;
                }
                string fileNameConutainsPath = SmartMatchConstant.SMART_MATCH_FIND_IMAGE_SOURCE + MainWindow.getGameControlMode().GetPackageNameAndMobileResolution();
                if (!Directory.Exists(fileNameConutainsPath))
                {
                    Directory.CreateDirectory(fileNameConutainsPath);
                }
                // A directory path given to Process.Start is handed to the shell, which shows the
                // folder.
                System.Diagnostics.Process.Start(fileNameConutainsPath);
            }
            catch (Exception er)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Star Open Image Seek Icon File And Select Err. " + er.Message);
            }

        }

        /// <summary>
        /// The view-file button opens the image folder.
        /// </summary>
        private void _viewFileBtn_Click(object sender, RoutedEventArgs e)
        {
            StarOpenImageSeekIconFileAndSelect();
        }


        public GameHotKeyGridWidget MacroWidget
        {
            get { return m_macroWidget; }
        }
        public int StorageFilePanelWidth
        {
            get { return storageFilePanelW; }
            set { storageFilePanelW = value; }
        }
        public int StorageFilePanelHeight
        {
            get { return storageFilePanelH; }
            set { storageFilePanelH = value; }
        }
        public int StorageFileMobileWidth
        {
            get;set;
        }

        public int StorageFileMobileHeight
        {
            get;set;
        }
        /// <summary>
        /// Loads the designer panel size and the phone resolution that the layout was saved with.
        /// Both come from "width,height" entries in StorageFileHotkeys, so initOperation must load
        /// the table first.
        /// </summary>
        private void readStoredFileSize()
        {
            /* Game hotkey panel, size */
            if (StorageFileHotkeys.ContainsKey("HOTKEY_PANEL_SIZE"))
            {
                object temp = StorageFileHotkeys["HOTKEY_PANEL_SIZE"];
                if (temp != null)
                {
                    string[] arrStr = temp.ToString().Split(',');
                    // Only an entry with exactly two parts is used. "1280,720" gives width 1280
                    // and height 720, while "1280" or "1,2,3" leaves the previous values in place
                    // without falling back to the window size.
                    if (arrStr != null && arrStr.Length == 2)
                    {
                        storageFilePanelW = StringHelper.ConvertToInt(arrStr[0]);
                        storageFilePanelH = StringHelper.ConvertToInt(arrStr[1]);
                    }
                }
            }
            else
            {
               // With no saved panel size, the size of the hotkey show window is used. If that
               // window is missing too, the earlier values stay.
               if(this.DevicesMainWindow.getGameHotKeyShowWnd() != null)
                {
                    storageFilePanelW = (int)this.DevicesMainWindow.getGameHotKeyShowWnd().Width;
                    storageFilePanelH = (int)this.DevicesMainWindow.getGameHotKeyShowWnd().Height;
                }
            }

            /* Game hotkey panel, cell phone resolution */
            if (StorageFileHotkeys.ContainsKey("RESOLUTION"))
            {
                object temp = StorageFileHotkeys["RESOLUTION"];
                if (temp != null)
                {
                    // The resolution entry follows the same rule: exactly two comma-separated
                    // parts, converted by StringHelper.ConvertToInt.
                    string[] arrStr = temp.ToString().Split(',');
                    if (arrStr != null && arrStr.Length == 2)
                    {
                        StorageFileMobileWidth = StringHelper.ConvertToInt(arrStr[0]);
                        StorageFileMobileHeight = StringHelper.ConvertToInt(arrStr[1]);
                    }
                }
            }
            else if (getMainForm().getGameControlMode() != null)
            {
                // A layout with no saved resolution takes the phone resolution of the current game
                // control mode; with no game control mode the earlier values stay.
                DevicesMainWindow MainWindow = getMainForm();
                StorageFileMobileWidth = MainWindow.getGameControlMode().MobileWidth;
                StorageFileMobileHeight = MainWindow.getGameControlMode().MobileHeight;
            }
        }


        /// <summary>
        /// Created on first read, so callers never get null. Assigning null only resets it, because
        /// the next read creates a new empty table.
        /// </summary>
        public ConcurrentDictionary<string, object> StorageFileHotkeys
        {
            get { 
                if (storageFileHotkeys == null)
                {
                    storageFileHotkeys = new ConcurrentDictionary<string, object>();
                }
                return storageFileHotkeys;
            }
            set { storageFileHotkeys = value; }
        }

        /// <summary>
        /// Loads the hotkey layout for the current app and device and brings the window state into
        /// line with it. The steps depend on each other: first the file name, then the value
        /// object, then its hotkey table, and only then the readers that use that table.
        /// </summary>
        private void initOperation()
        {
            DevicesMainWindow MainWindow = getMainForm();
            if (CurrentAppObject != null && MainWindow.ConnectControlManager != null)
            {
                string DevSerial = MainWindow.DevViewModel?.DevModel?.DevSerial;
                string packageName = CurrentAppObject.getPackName();
                // The smart-function flag is looked up under a key built as constant|device
                // serial|package name, so it is kept per device and per app.
                IsOpenSmartFunc = MainWindow.MobileSettingValue.getOpenSmartFunc(GameHotkeyConstant.OPEN_SMART_FUNC_SAVE_VALUE + "|" + DevSerial + "|" + packageName);
            }
            
            if (!StringHelper.IsNullOrEmpty(CurrentAppObject.getPackName()) && MainWindow.getGameControlMode()!=null)
            {
                // The game control mode decides which layout file name is used for this package.
                SavedFileName = MainWindow.getGameControlMode().checkWhetherOfficialOrPrivateBeingUsed(CurrentAppObject.getPackName());
               
            }
            // The previous layout object is disposed before it is replaced, so at most one remains
            // held.
            SavedFileObject?.Dispose();
            // Reading SavedFileName can run checkAppObject when no layout object exists yet.
            SavedFileObject = new GameHotkeyValue(MainWindow, SavedFileName, false);
            StorageFileHotkeys = SavedFileObject.getAllHotkeys();
            
            // The live phone resolution is read before the stored size and resolution from the
            // file.
            readCurrentResolution();
            readStoredFileSize();
            RefreshAdvanceSettingIsChecked();
            InitImageSeekCommboxItemPicName("");
        }
        public GameHotkeyValue SavedFileObject
        {
            get { return savedFileObject; }
            set { savedFileObject = value; }
        }
        /// <summary>
        /// Reading the name creates the app state through checkAppObject when no layout object
        /// exists. Setting it also passes the name plus the hotkey file suffix to the current
        /// layout object.
        /// </summary>
        public string SavedFileName
        {
            get
            {
                if (SavedFileObject == null)
                {
                    checkAppObject();
                }
                return savedFileName;
            }
            set
            {
                savedFileName = value;
                if (SavedFileObject != null)
                {
                    SavedFileObject.setKeyboardFileName(savedFileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
                }
            }
        }

        /// <summary>
        /// Runs only when no app object is set. With no app object or package name, the existing
        /// hotkey table is emptied in place rather than replaced.
        /// </summary>
        private void checkAppObject()
        {
            if (currentAppObject == null)
            {
                currentAppObject = CurrentAppObject;
                if (CurrentAppObject != null && CurrentAppObject.getPackName() != null)
                {
                    SavedFileName = CurrentAppObject?.getPackName();
                    SavedFileObject?.Dispose();
                    SavedFileObject = new GameHotkeyValue(getMainForm(), SavedFileName, false);
                    StorageFileHotkeys = SavedFileObject.getAllHotkeys();
                }
                else
                {
                    StorageFileHotkeys.Clear();
                }
            }
        }
       


        public CurrentAppObject CurrentAppObject
        {
            get { return currentAppObject; }
            set { currentAppObject = value; }
        }
        private void readCurrentResolution()
        {
            if (this.DevicesMainWindow.getGameControlMode() != null)
            {
                calResolution(this.DevicesMainWindow.getGameControlMode().MobileWidth, this.DevicesMainWindow.getGameControlMode().MobileHeight);
            }
        }
        /// <summary>
        /// Stores the phone resolution used by the designer and logs it.
        /// </summary>
        private void calResolution(int sWidth, int sHeight)
        {
            screenResolutionW = sWidth;
            screenResolutionH = sHeight;
            Log.SystemInfo(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Game hotkey setting - read the screen resolution: width=" + screenResolutionW + ", height=" + screenResolutionH);
        }
        /* Delete the custom single-click text button without any input */
        public void delEmptySingleInputText(string toolKey)
        {
            // Removes at most one widget per call: the first default or custom-slide widget whose
            // input text is exactly empty. Widgets whose text is null are not removed.
            if (StorageImgs != null && StorageImgs.Count > 0 && StorageImgs.ContainsKey(toolKey))
            {
                if (toolKey.Equals(Common.GameHotkeyConstant.ToolboxType.DEFAULT.ToString()))
                {
                    // Deletion only applies to user-added custom components
                    List<GameHotKeyGridWidget> listImg = StorageImgs[Common.GameHotkeyConstant.ToolboxType.DEFAULT.ToString()];
                    if (listImg != null && listImg.Count > 0)
                    {
                        foreach (GameHotKeyGridWidget h in listImg)
                        {
                            if (h is GameHotKeyForDefault)
                            {
                                GameHotKeyForDefault gk = h as GameHotKeyForDefault;
                                if (gk.getInputText() == string.Empty && gk.getInputText() == "")
                                {
                                    removeWidget(gk);
                                    // removeWidget changes this same list, so the loop must stop
                                    // at once; going on with the foreach after the list changed
                                    // would throw.
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (toolKey.Equals(Common.GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString()))
                {
                    // Deletion only applies to user-added custom components
                    List<GameHotKeyGridWidget> listImg = StorageImgs[Common.GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString()];
                    if (listImg != null && listImg.Count > 0)
                    {
                        foreach (GameHotKeyGridWidget h in listImg)
                        {
                            if (h is GameHotKeyForCustomSlideLine)
                            {
                                GameHotKeyForCustomSlideLine gk = h as GameHotKeyForCustomSlideLine;
                                if (gk.getInputText() == string.Empty && gk.getInputText() == "")
                                {
                                    removeWidget(gk);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        /*
		 * Add a toolbox control to the designer canvas
		 */
        public void addWidgetOnPanel(GameHotKeyGridWidget imageWidget, System.Windows.Rect rect)
        {
            // Invoke runs the body on the window's UI thread and waits for it, so the widget is on
            // the canvas and registered once this call returns.
            this.Dispatcher.Invoke(new Action(() => {
                // Only a ScaleTransform is changed: both axes take the global hotkey scale. Other
                // transforms are left as they are.
                if (imageWidget.RenderTransform != null && imageWidget.RenderTransform is ScaleTransform st)
                {
                    st.ScaleX = GlobalConfigHelper.Instance.SettingsModel.HotKeyScaleVal;
                    st.ScaleY = GlobalConfigHelper.Instance.SettingsModel.HotKeyScaleVal;
                }
                imageWidget.Width = rect.Width;
                imageWidget.Height = rect.Height;
                HotKeySetPanel.Children.Add(imageWidget);
                Canvas.SetLeft(imageWidget, rect.Left);
                Canvas.SetTop(imageWidget, rect.Top);
                // Only the first input box found in the new widget gets the keyboard focus.
                List<PublicHotKeyForInputWidget> fywList = this.GetChildObjects<PublicHotKeyForInputWidget>(imageWidget);
                if (fywList != null && fywList.Count > 0)
                {
                    foreach (PublicHotKeyForInputWidget fyw in fywList)
                    {
                        fyw.GetSetInputTextBox.Focus();
                        break;
                    }
                }
                setSelectedWidgetOnTop(imageWidget, HotKeySetPanel);
                // The widget's Name is the group key. These are the same toolbox type strings that
                // delEmptySingleInputText looks up, and a group is created the first time its name
                // appears.
                if (!StorageImgs.ContainsKey(imageWidget.Name))
                {
                    StorageImgs.Add(imageWidget.Name, new List<GameHotKeyGridWidget>());
                }

                // Each widget is recorded in its group and in the hotkey list, and removeWidget
                // undoes both of these entries.
                StorageImgs[imageWidget.Name].Add(imageWidget);

                // Refresh the widget
                HotKeySetPanel.InvalidateVisual();

                // Add a key bind to hotKeyList
                _hotKeyList.Items.Add(new Model.HotKeySync { HotKeyWidget = imageWidget, IsSync = imageWidget.IsSync, HotKeyCode = RefreshHotKeyName(imageWidget, imageWidget.KeyCodeStr) });
            }));
        }

        /// <summary>
        /// Raises the widget above all other canvas children by giving it one more than their
        /// highest ZIndex. With other children at 0, 3 and 1 it gets 4; a widget already at 5 with
        /// the others at most 4 stays at 5. A lone child is left unchanged.
        /// </summary>
        public void setSelectedWidgetOnTop(UIElement selectedWidget, Canvas canvas)
        {
            if (selectedWidget == null)
                return;
            if (canvas == null)
                return;
            if (canvas.Children == null && !(canvas.Children.Count > 1))
                return;

            // Find all Widget items except yourself
            var allWidgetsExceptUs = canvas.Children.OfType<UIElement>().Where(x => x != selectedWidget);

            // Are there any ZIndex values other than the currently selected Widget
            if (allWidgetsExceptUs.Count() > 0)
            {
                // Find the highest value of the remaining controls
                int highestIndex = allWidgetsExceptUs.Max(x => Panel.GetZIndex(x));
                // Update the ZIndex value of the selected Widget
                Panel.SetZIndex(selectedWidget, highestIndex + 1);
            }
        }

        /// <summary>
        /// Groups of placed widgets keyed by widget Name, created empty on first read.
        /// </summary>
        public Dictionary<string, List<GameHotKeyGridWidget>> StorageImgs
        {
            get
            {
                if (storageImgs == null)
                {
                    storageImgs = new Dictionary<string, List<GameHotKeyGridWidget>>();
                }
                return storageImgs;
            }
            set { storageImgs = value; }
        }

        /// <summary>
        /// Precondition: the widget's Name must already be a key in StorageImgs, otherwise the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public void removeWidget(GameHotKeyGridWidget widget)
        {
            List<GameHotKeyGridWidget> lw = StorageImgs[widget.Name];
            if (lw != null && lw.Count > 0)
            {
                if (lw.Contains(widget))
                {
                    // Clears the widget's saved text and hotkey-list entry before removing it from
                    // its group and the canvas, then marks the layout as changed and hands the
                    // widget back to the cache pool under its Name.
                    removeSavedInputTextByWidget(widget);
                    RemovehotKeyListBySync(widget);
                    lw.Remove(widget);
                    HotKeySetPanel.Children.Remove(widget);
                    setStateChanged();
                    GameHotKeyCachePools.ReturnToCachePool(widget.Name, widget);
                }
                // An empty group is dropped, so a later addWidgetOnPanel with the same Name
                // creates a new group.
                if (lw.Count == 0)
                {
                    StorageImgs.Remove(widget.Name);
                }
            }
            Log.SystemDebug(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Game hotkey setting - the list of saved components after removal is：" + StorageImgs?.ToString());
        }

        /* Sets the save control flag to a change */
        public void setStateChanged()
        {
            // Marks the layout as having unsaved changes and enables Save. Any pending forced
            // close is cancelled, so the next close deals with the unsaved work.
            isStateChanged = true;
            NeedForceClose = false;
            if (SaveBtn != null && !SaveBtn.IsEnabled)
            {
                SaveBtn.IsEnabled = true;
            }
        }
        /* Sets the save control flag to an unchanged */
        public void setStateNoChanged()
        {
            // Marks the layout as saved and disables Save; NeedForceClose is left as it is.
            isStateChanged = false;
            if (SaveBtn != null && SaveBtn.IsEnabled)
            {
                SaveBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// setStateChanged clears this flag whenever the layout is edited.
        /// </summary>
        public bool NeedForceClose
        {
            get { return isNeedForceClose; }
            set { isNeedForceClose = value; }
        }
    }
}
