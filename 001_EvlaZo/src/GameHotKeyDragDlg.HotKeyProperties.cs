/*
 * Reads hotkey-file settings for the hotkey editing dialog, and manages the user key file's name
 * on disk. Each setting getter looks in StorageFileHotkeys first, then in the given
 * GameHotkeyValue's own dictionary through GetHotKeyPropVal, and otherwise keeps a
 * GameHotkeyConstant default; parse errors are logged and the default is kept.
 * doChangeFiletoUseState renames the saved key file to a name built from the current app's pack
 * name. Before that move it calls checkSameFileNameAndModify, which pushes any file already
 * holding the target name aside to a numbered "(n)" name. SwitchToMobileAreaRange scales a
 * rectangle drawn on HotKeySetPanel to the device screen resolution.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using MessageBox = System.Windows.MessageBox;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using CheckBox = System.Windows.Controls.CheckBox;
using ToolTip = System.Windows.Controls.ToolTip;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Model;
using System.Reflection.Emit;
using System.Windows.Interop;



using System.Drawing;
using Image = System.Drawing.Image;
using Encoder = System.Drawing.Imaging.Encoder;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

using System.Diagnostics.Eventing.Reader;
using System.Windows.Input.StylusPlugIns;
using System.Drawing.Text;
using System.Runtime.InteropServices;

/*
 *  这里是定义按键精灵的界面和相关功能
*/
namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        /// <summary>
        /// Returns the key file name the dialog should use. It may also rename files in the user
        /// keys folder and update SavedFileName. The name comes from CurrentAppObject's pack name,
        /// SavedFileObject's keyboard file name and the isNeedNew flag. In the early-return case
        /// the caller gets the name exactly as getKeyboardFileName stores it. In every later case
        /// it gets the base name without HOTKEY_FILE_SUFFIX.
        /// </summary>
        public string doChangeFiletoUseState(UserControl row)
        {

            // With no pack name there is nothing to build a new name from, so no file is touched
            // and SavedFileName stays as it is.
            if (string.IsNullOrEmpty(CurrentAppObject.getPackName())) 
            {
                return this.SavedFileObject.getKeyboardFileName();            
            }

            // With pack name P, the base name is P followed by SCRIPT_CURRENT_USE_SUFFIX, and the
            // on-disk name adds HOTKEY_FILE_SUFFIX after that.
            string keyFileName = this.CurrentAppObject.getPackName() + GameHotkeyConstant.SCRIPT_CURRENT_USE_SUFFIX;
            string keyFileNameWithExt = keyFileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            // Disk work only happens when a new file is requested or when the saved name differs,
            // ignoring case, from the target name. If the saved file already has the target name
            // and isNeedNew is false, the method just returns keyFileName and changes nothing.
            if (isNeedNew || !StringHelper.EqualsIgnoreCase(keyFileNameWithExt, this.SavedFileObject.getKeyboardFileName()))
            {
                //修改文件的名字,存在同名的文件，查找并修改名字
                checkSameFileNameAndModify(GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER , this.DevicesMainWindow.IsDeviceConnected()? this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_"):""), keyFileNameWithExt, keyFileName, row);

                // rename the key file
                if(!isNeedNew)
                {
                    // The source and destination sit in the same USER keys folder, so the move is
                    // a rename. The folder depends on whether a device is connected: the device
                    // serial, with '.' and ':' replaced by '_', becomes a sub-key, for example
                    // "a.b:c" becomes "a_b_c". With no device an empty string is passed. Any
                    // exception here is swallowed, so SavedFileName is still updated below even if
                    // the move did not happen.
                    try
                    {
                        // Destination: the new on-disk name. checkSameFileNameAndModify has just
                        // moved aside any file with this name. That matters because
                        // FileInfo.MoveTo throws when the destination already exists.
                        string keyFileDesc = GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER , this.DevicesMainWindow.IsDeviceConnected()? this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_"):"")  + Path.DirectorySeparatorChar + keyFileNameWithExt;
                        // Source: the file currently recorded in SavedFileObject, in the same
                        // folder as the destination.
                        string keyFileSrc = GameHotkeyConstant.GetKeysPath(getMainForm().ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER , this.DevicesMainWindow.IsDeviceConnected()? this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_"):"")  + Path.DirectorySeparatorChar + this.SavedFileObject.getKeyboardFileName();
                        new FileInfo(keyFileSrc).MoveTo(keyFileDesc);
                    }
                    catch(Exception)
                    {
                    }
                }
                // SavedFileName gets the base name without the file suffix. This happens both when
                // a new file is requested and after the rename attempt, whatever its outcome.
                this.SavedFileName = keyFileName;
            }

            return keyFileName;
        }

        /// <summary>
        /// Frees fileName in keyFolder by moving any file that matches it, ignoring case, to the
        /// first unused name of the form baseName(i) plus HOTKEY_FILE_SUFFIX, with i counting from
        /// 1. Example: if "X.ext" and "X(1).ext" exist, i=1 is taken, so the match moves to
        /// "X(2).ext". A missing folder means nothing to do. row is accepted for callers but is not
        /// read here.
        /// </summary>
        public void checkSameFileNameAndModify(string keyFolder, string fileName, string baseName, UserControl row = null)
        {
            if(Directory.Exists(keyFolder))
            {
                DirectoryInfo dir = new DirectoryInfo(keyFolder);
                // i is declared outside the file loop, so a second matching file would continue
                // numbering from where the first one stopped rather than restarting at 1.
                int i = 1;
                // GetFiles returns an array built before the loop starts, so moving a file during
                // the loop does not change what is iterated.
                foreach (FileInfo file in  dir.GetFiles())
                {
                    if (StringHelper.EqualsIgnoreCase(fileName, file.Name))
                    {
                        try
                        {
                            // The loop ends only when a free name is found and the move succeeds,
                            // or when an exception leaves it. Each pass increments i before
                            // checking the disk, so no candidate is tried twice.
                            while(true)
                            {
                                string newFileName = baseName + "(" + i.ToString() + ")" + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                                i++;
                                string destFileWhole = keyFolder + Path.DirectorySeparatorChar + newFileName;
                                if (File.Exists(destFileWhole)) 
                                { 
                                    continue; 
                                }
                                else
                                {
                                    // Moves the colliding file out of the way; its content is kept
                                    // under the numbered name.
                                    file.MoveTo(destFileWhole);
                                    break;
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            // Failures are logged to the user log and not rethrown. The caller
                            // then goes on and may fail its own move, which it also swallows.
                            Log.UserErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                    this.GetType().Name, "",
                                    $"checkSameFileNameAndModify - modify the name error.  " + e.ToString());
                        }
                    }
                  
                }
            }
        }

        /// <summary>
        /// Same search as checkSameFileNameAndModify, but nothing is moved: it returns the first
        /// free numbered base name, without the suffix, for a new file. Here fileName is passed
        /// without the suffix; the suffix is added only for comparison. Example: "K.ext" and
        /// "K(1).ext" exist, so it returns "K(2)". If the folder is missing, nothing matches, or an
        /// exception is logged, fileName is returned unchanged.
        /// </summary>
        public string GetLocalKeyNewFileName(string keyFolder, string fileName, string baseName)
        {
            if(Directory.Exists(keyFolder))
            {
                DirectoryInfo dir = new DirectoryInfo(keyFolder);
                int i = 1;
                foreach (FileInfo file in  dir.GetFiles())
                {
                    // Only an exact name match, ignoring case and including the suffix, triggers
                    // numbering. A name that is merely similar does not.
                    if (StringHelper.EqualsIgnoreCase(fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX , file.Name))
                    {
                        try
                        {
                            while(true)
                            {
                                // The candidate is built from baseName, not fileName, so callers
                                // can search for one name and number another.
                                string newFileName = baseName + "(" + i.ToString() + ")";
                                i++;
                                string destFileWhole = keyFolder + Path.DirectorySeparatorChar + newFileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                                if (File.Exists(destFileWhole)) 
                                { 
                                    continue; 
                                }
                                else
                                {
                                    // Returns at the first candidate that does not exist on disk;
                                    // i starts at 1 for the first match.
                                    return newFileName;
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            Log.UserErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                    this.GetType().Name,"",
                                    $"checkSameFileNameAndModify - modify the name error.  " + e.ToString()
                                    );
                        }
                    }
                  
                }
            }
            // Reached when no collision was found, or after an exception was logged; the requested
            // name is then used as-is.
            return fileName;
        }
        
        /// <summary>
        /// Returns the MOUSEAIM_BACK_MODE integer. A key present in StorageFileHotkeys wins, even
        /// if its value is null or blank; in that case the default is kept and hotKeyVal is not
        /// consulted. Otherwise the value comes from hotKeyVal's own dictionary. The outer try also
        /// catches a null hotKeyVal, so this method logs and returns the default rather than
        /// throwing.
        /// </summary>
        private int getMouseAimMode(GameHotkeyValue hotKeyVal)
        {
            // Starting value used whenever no stored value is found or conversion fails.
            int MouseAimMode = GameHotkeyConstant.MOUSEAIM_BACK_MODE_DEFAULT;
            try
            {
                // StorageFileHotkeys may be null; in that case, or when the key is absent, the
                // lookup falls through to the per-hotkey values.
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSEAIM_BACK_MODE"))
                {
                    try
                    {
                        object obj = this.StorageFileHotkeys["MOUSEAIM_BACK_MODE"];
                        if(obj != null)
                        {
                            // The storage value is trimmed before conversion, so " 2 " and "2"
                            // give the same result.
                            string tmp = obj.ToString().Trim();
                            if(!string.IsNullOrEmpty(tmp))
                            {
                                MouseAimMode = StringHelper.ConvertToInt(tmp);
                            }
                        }
                        
                    }
                    catch(Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                   $"Read the hotkeys and get the MouseAimMode error. " + e.ToString());
                    }
                }
                else
                {
                    // Fallback source: the hotkey value's own dictionary. GetHotKeyPropVal returns
                    // null when the key is missing, which leaves the default in place.
                    object MouseAimModeObj = GetHotKeyPropVal(hotKeyVal, "MOUSEAIM_BACK_MODE");
                    if (MouseAimModeObj != null)
                    {
                        try
                        {
                            // This branch does not trim; the raw ToString of the stored object
                            // goes to StringHelper.ConvertToInt.
                            MouseAimMode = StringHelper.ConvertToInt(MouseAimModeObj.ToString());
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                $"Read the hotkeys and get the MouseAimMode error. " + e.ToString());
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Catches anything not caught inside, such as a null hotKeyVal reaching
                // GetHotKeyPropVal, and the default is returned.
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        "getMouseAimMode Exception.  " + e.ToString());
            }
            return MouseAimMode;
        }

        /// <summary>
        /// Same precedence as getMouseAimMode for the MOUSEAIM_KEYBOARD_RESET flag: storage key
        /// first, then hotKeyVal, then the default. bool.Parse accepts "true" or "false" in any
        /// letter case, with surrounding whitespace. Text such as "1" or "yes" throws
        /// FormatException, which is logged, and the default is kept.
        /// </summary>
        private bool getMouseAimKeyboardReset(GameHotkeyValue hotKeyVal)
        {
            bool MouseAimKeyboardReset = GameHotkeyConstant.MOUSEAIM_KEYBOARD_RESET_DEFAULT;
             try
            {
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSEAIM_KEYBOARD_RESET"))
                {
                    try
                    {
                        object obj = this.StorageFileHotkeys["MOUSEAIM_KEYBOARD_RESET"];
                        if(obj != null)
                        {
                            string tmp = obj.ToString().Trim();
                            if(!string.IsNullOrEmpty(tmp))
                            {
                                MouseAimKeyboardReset = bool.Parse(tmp);
                            }
                        }
                        
                    }
                    catch(Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                           $"Read the hotkeys and get the MouseAimKeyboardReset error. " + e.ToString());
                    }
                }
                else
                {
                    object MouseAimKeyboardResetObj = GetHotKeyPropVal(hotKeyVal, "MOUSEAIM_KEYBOARD_RESET");
                    if (MouseAimKeyboardResetObj != null)
                    {
                        try
                        {
                            // No trim here, but bool.Parse itself ignores leading and trailing
                            // whitespace, so the result matches the trimmed storage branch.
                            MouseAimKeyboardReset = bool.Parse(MouseAimKeyboardResetObj.ToString());
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                $"Read the hotkeys and get the MouseAimKeyboardReset error. " + e.ToString());
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        "getMouseAimKeyboardReset Exception. " + e.ToString());
            }
            return MouseAimKeyboardReset;
        }

        /// <summary>
        /// Reads the AIM_GUN_PRESS_LR_RANDOM flag with the same order as the other getters: storage
        /// key, then hotKeyVal, then default. An outer try makes a null hotKeyVal log an error
        /// instead of throwing.
        /// </summary>
        private bool getAimRandomOffsetLR(GameHotkeyValue hotKeyVal)
        {
          bool AimRandomOffsetLR = GameHotkeyConstant.AIM_GUN_PRESS_LR_RANDOM_DEFAULT;
             try
            {
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("AIM_GUN_PRESS_LR_RANDOM"))
                {
                    try
                    {
                        object obj = this.StorageFileHotkeys["AIM_GUN_PRESS_LR_RANDOM"];
                        if(obj != null)
                        {
                            string tmp = obj.ToString().Trim();
                            if(!string.IsNullOrEmpty(tmp))
                            {
                                AimRandomOffsetLR = bool.Parse(tmp);
                            }
                        }
                        
                    }
                    catch(Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                           $"Read the hotkeys and get the AimRandomOffsetLR error. " + e.ToString());
                    }
                }
                else
                {
                    object AimRandomOffsetLRObj = GetHotKeyPropVal(hotKeyVal, "AIM_GUN_PRESS_LR_RANDOM");
                    if (AimRandomOffsetLRObj != null)
                    {
                        try
                        {
                            AimRandomOffsetLR = bool.Parse(AimRandomOffsetLRObj.ToString());
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                $"Read the hotkeys and get the AimRandomOffsetLR error. " + e.ToString());
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        "getAimRandomOffsetLR Exception. " + e.ToString());
            }
            return AimRandomOffsetLR;
        }

        /// <summary>
        /// Reads the MOUSEAIM_CUT_IN_OUT_M flag with the same storage, then hotkey, then default
        /// order. A stored blank value keeps the default and does not fall back to hotKeyVal.
        /// </summary>
        private bool getMouseAimCutInOutForM(GameHotkeyValue hotKeyVal)
        {
            bool cutInOutMode = GameHotkeyConstant.MOUSEAIM_CUT_IN_OUT_M_DEFAULT;
            try
            {
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSEAIM_CUT_IN_OUT_M"))
                {
                    try
                    {
                        object obj = this.StorageFileHotkeys["MOUSEAIM_CUT_IN_OUT_M"];
                        if(obj != null)
                        {
                            string tmp = obj.ToString().Trim();
                            if(!string.IsNullOrEmpty(tmp))
                            {
                                cutInOutMode = bool.Parse(tmp);
                            }
                        }
                        
                    }
                    catch(Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                  $"Read the hotkeys and get the MouseAimCutInOutForM error.  " + e.ToString());
                    }
                }
                else
                {       
                    object MouseAimCutInOutModeObj = GetHotKeyPropVal(hotKeyVal, "MOUSEAIM_CUT_IN_OUT_M");
                    if (MouseAimCutInOutModeObj != null)
                    {
                        try
                        {
                            cutInOutMode = bool.Parse(MouseAimCutInOutModeObj.ToString().Trim());
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                $"Read the hotkeys and get the MouseAimCutInOutForM error.  " + e.ToString());
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        "getMouseAimCutInOutForM Exception.  " + e.ToString());
            }
            return cutInOutMode;
        }

        /// <summary>
        /// Returns the ROTATETYPE setting as text, defaulting to the empty string. The key is the
        /// enum member's name, because ToString on an enum value yields its identifier. Nothing is
        /// parsed here, so there is no inner try; only the outer one logs failures.
        /// </summary>
        private string getSmartForRotatetype(GameHotkeyValue hotKeyVal)
        {
            string rotatetype = "";
            try
            {
                // The same enum-derived key string is used for both the storage lookup and the
                // fallback lookup, so both sources must store it under the identical name.
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey(GameHotkeyConstant.ToolboxType.ROTATETYPE.ToString()))
                {
                    object obj = this.StorageFileHotkeys[GameHotkeyConstant.ToolboxType.ROTATETYPE.ToString()];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            rotatetype = tmp;
                        }
                    }
                }
                else
                {
                    object rotatetypeObj = GetHotKeyPropVal(hotKeyVal, GameHotkeyConstant.ToolboxType.ROTATETYPE.ToString());
                    if (rotatetypeObj != null)
                    {
                        // The fallback value is trimmed but not checked for emptiness, so a blank
                        // per-hotkey value also yields "".
                        rotatetype = rotatetypeObj.ToString().Trim();
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        "getSmartForRotatetype Exception.  " + e.ToString());
            }
            return rotatetype;
        }

        /// <summary>
        /// Returns the raw MOUSE_WHEEL_DOWN_POINTS text, trimmed, or "" when neither source has it.
        /// Any point-list format is interpreted by the caller, not here.
        /// </summary>
        private string getWheelForDown(GameHotkeyValue hotKeyVal)
        {
            string pointStr = "";
            try
            {
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSE_WHEEL_DOWN_POINTS"))
                {
                    // A null or blank stored value leaves pointStr as "", the same result as a
                    // missing key, but without consulting hotKeyVal.
                    object obj = this.StorageFileHotkeys["MOUSE_WHEEL_DOWN_POINTS"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            pointStr = tmp;
                        }
                    }
                }
                else
                {
                    object rotatetypeObj = GetHotKeyPropVal(hotKeyVal, "MOUSE_WHEEL_DOWN_POINTS");
                    if (rotatetypeObj != null)
                    {
                        pointStr = rotatetypeObj.ToString().Trim();
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        $"getWheelForDown Exception. " + e.ToString() );
            }
            return pointStr;
        }

        /// <summary>
        /// Mirror of getWheelForDown for the MOUSE_WHEEL_UP_POINTS key, with the same empty-string
        /// default and trimming rules.
        /// </summary>
        private string getWheelForUp(GameHotkeyValue hotKeyVal)
        {
             string pointStr = "";
             try
            {
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSE_WHEEL_UP_POINTS"))
                {
                    object obj = this.StorageFileHotkeys["MOUSE_WHEEL_UP_POINTS"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            pointStr = tmp;
                        }
                    }
                }
                else
                {
                    object rotatetypeObj = GetHotKeyPropVal(hotKeyVal, "MOUSE_WHEEL_UP_POINTS");
                    if (rotatetypeObj != null)
                    {
                        pointStr = rotatetypeObj.ToString().Trim();
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        $"getWheelForUp Exception. " + e.ToString() );
            }
            return pointStr;
        }

        /// <summary>
        /// Reads the MOUSEAIM_CUT_IN_OUT_TAB flag with the same order: storage key first, then the
        /// hotkey's own value, then the default.
        /// </summary>
        private bool getMouseAimCutInOutForTAB(GameHotkeyValue hotKeyVal)
        {
            bool cutInOutMode = GameHotkeyConstant.MOUSEAIM_CUT_IN_OUT_TAB_DEFAULT;
            try
            {
                if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSEAIM_CUT_IN_OUT_TAB"))
                {
                    try
                    {
                        object obj = this.StorageFileHotkeys["MOUSEAIM_CUT_IN_OUT_TAB"];
                        if(obj != null)
                        {
                            string tmp = obj.ToString().Trim();
                            if(!string.IsNullOrEmpty(tmp))
                            {
                                cutInOutMode = bool.Parse(tmp);
                            }
                        }
                        
                    }
                    catch(Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                  $"Read the hotkeys and get the MouseAimCutInOutForTAB error.  " + e.ToString());
                    }
                }
                else
                {
                    object MouseAimCutInOutModeForTABObj = GetHotKeyPropVal(hotKeyVal, "MOUSEAIM_CUT_IN_OUT_TAB");
                    if (MouseAimCutInOutModeForTABObj != null)
                    {
                        try
                        {
                            cutInOutMode = bool.Parse(MouseAimCutInOutModeForTABObj.ToString().Trim());
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                                $"Read the hotkeys and get the MouseAimCutInOutForTAB error.  " + e.ToString());
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                        this.GetType().Name, "",
                        "getMouseAimCutInOutForTAB Exception. " + e.ToString());
            }
            return cutInOutMode;
        }
        

        /// <summary>
        /// Reads AIM_STATIC_RESETAIM with the usual order. Unlike the getters above there is no
        /// outer try. When the key is not in StorageFileHotkeys, hotKeyVal must be non-null, or
        /// GetHotKeyPropVal's exception reaches the caller.
        /// </summary>
        private bool getMouseAimStaticReset(GameHotkeyValue hotKeyVal)
        {
            bool mouseAimReset = GameHotkeyConstant.AIM_STATIC_RESETAIM_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("AIM_STATIC_RESETAIM"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["AIM_STATIC_RESETAIM"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            mouseAimReset = bool.Parse(tmp);
                        }
                    }
                    
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the aimstaticreset error.   " + e.ToString());
                }
            }
            else
            {
                object MouseAimStaticResetObj = GetHotKeyPropVal(hotKeyVal, "AIM_STATIC_RESETAIM");
                if (MouseAimStaticResetObj != null)
                {
                    try
                    {
                        mouseAimReset = bool.Parse(MouseAimStaticResetObj.ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                            $"Read the hotkeys and get the aimstaticreset error.   " + e.ToString());
                    }
                }
            }
            return mouseAimReset;
        }

        /// <summary>
        /// Reads SPECIAL_DEVICE_STUCK_POINT the same way. It has the same precondition of a
        /// non-null hotKeyVal whenever storage lacks the key, since only the parse steps are
        /// guarded.
        /// </summary>
        private bool getStuckPointOffOrOn(GameHotkeyValue hotKeyVal)
        {
            bool stuckPoint = GameHotkeyConstant.SPECIAL_DEVICE_STUCK_POINT_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("SPECIAL_DEVICE_STUCK_POINT"))
            {
                try
                {
                    object ojb = this.StorageFileHotkeys["SPECIAL_DEVICE_STUCK_POINT"];
                    if(ojb != null)
                    {
                        string tmp = ojb.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            stuckPoint = bool.Parse(tmp);
                        }
                    }
                    
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the StuckPoint error.   " + e.ToString());
                }
            }
            else
            {
                object StuckPointObj = GetHotKeyPropVal(hotKeyVal, "SPECIAL_DEVICE_STUCK_POINT");
                if (StuckPointObj != null)
                {
                    try
                    {
                        stuckPoint = bool.Parse(StuckPointObj.ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                            $"Read the hotkeys and get the StuckPoint error.   " + e.ToString());
                    }
                }
            }
            return stuckPoint;
        }

        /// <summary>
        /// Reads MOUSEAIM_DPAD_RESET with storage, hotkey, then default order. Only the parse steps
        /// are inside try blocks.
        /// </summary>
        private bool getMouseAimDpadReset(GameHotkeyValue hotKeyVal)
        {
            bool mouseAimReset = GameHotkeyConstant.MOUSEAIM_DPAD_RESET_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MOUSEAIM_DPAD_RESET"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["MOUSEAIM_DPAD_RESET"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            mouseAimReset = bool.Parse(tmp);
                        }
                    }
                    
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the MOUSEAIM_DPAD_RESET state error.  " + e.ToString());
                }
            }
            else
            {
                object MouseDpadResetObj = GetHotKeyPropVal(hotKeyVal, "MOUSEAIM_DPAD_RESET");
                if (MouseDpadResetObj != null)
                {
                    try
                    {
                        mouseAimReset = bool.Parse(MouseDpadResetObj.ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                            $"Read the hotkeys and get the MOUSEAIM_DPAD_RESET state error.  " + e.ToString());
                    }
                }
            }
            return mouseAimReset;
        }

        /// <summary>
        /// Reads SINGLE_POINT_FIREAIM with the same order and the same need for a non-null
        /// hotKeyVal when storage lacks the key.
        /// </summary>
        private bool getSingleFireAim(GameHotkeyValue hotKeyVal)
        {
            bool singleAim = GameHotkeyConstant.SINGLE_POINT_FIREAIM_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("SINGLE_POINT_FIREAIM"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["SINGLE_POINT_FIREAIM"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            singleAim = bool.Parse(tmp);
                        }
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the SINGLE_POINT_FIREAIM state error. " + e.ToString());
                }
            }
            else
            {
                object SinglePointFireAimObj = GetHotKeyPropVal(hotKeyVal, "SINGLE_POINT_FIREAIM");
                if (SinglePointFireAimObj != null)
                {
                    try
                    {
                        singleAim = bool.Parse(SinglePointFireAimObj.ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                            $"Read the hotkeys and get the SINGLE_POINT_FIREAIM state error. " + e.ToString());
                    }
                }
            }
            return singleAim;
        }

       
        /// <summary>
        /// General form of the flag getters: the caller passes the key and its default. Precedence
        /// is the same: a present storage key wins even when blank, otherwise hotKeyVal's value is
        /// used. Errors log only the exception message, not the full stack text. hotKeyVal must be
        /// non-null when the key is absent from storage.
        /// </summary>
        private bool GetBoolFlagVal(GameHotkeyValue hotKeyVal, string type, bool def)
        {
            bool result = def;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey(type))
            {
                try
                {
                    object obj = this.StorageFileHotkeys[type];
                    if (null != obj)
                    {
                        string tmp = obj.ToString().Trim();
                        if (!string.IsNullOrEmpty(tmp))
                        {
                            result = bool.Parse(tmp);
                        }
                    }

                }
                catch (Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the " + type + " state error. " + e.Message);
                }
            }
            else
            {
                // Fallback lookup; a null result, whether from a missing key or a null stored
                // value, keeps def.
                object obj = GetHotKeyPropVal(hotKeyVal, type);
                if (obj != null)
                {
                    try
                    {
                        result = bool.Parse(obj.ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                               $"Read the hotkeys and get the " + type + " state error. " + e.Message);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads DIRECTION_MODE only from StorageFileHotkeys; it takes no hotkey value and has no
        /// per-hotkey fallback. A missing, null, blank or unparsable entry yields
        /// DIRECTION_MODE_DEFAULT.
        /// </summary>
        public bool getDirectionModeVal()
        {
            bool direction = GameHotkeyConstant.DIRECTION_MODE_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("DIRECTION_MODE"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["DIRECTION_MODE"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            direction = bool.Parse(tmp);
                        }
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the DIRCTION_MODE state error. " + e.ToString());
                }  
            }
            return direction;
        }

        /// <summary>
        /// Storage-only flag for DIRECTION_ROCK_MODE_BIND_SHIFT, with the same missing, blank and
        /// parse-error handling as getDirectionModeVal.
        /// </summary>
        public bool getDirectionRockModeShiftBind()
        {
            bool DirectionRockModeShiftBind = GameHotkeyConstant.DIRECTION_ROCK_MODE_BIND_SHIFT_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("DIRECTION_ROCK_MODE_BIND_SHIFT"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["DIRECTION_ROCK_MODE_BIND_SHIFT"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            DirectionRockModeShiftBind = bool.Parse(tmp);
                        }
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the direction rock mode shift bind state error. " + e.ToString());
                }  
            }
            return DirectionRockModeShiftBind;
        }

        /// <summary>
        /// Storage-only text setting. It has no emptiness check, so a stored blank value replaces
        /// the default with an empty string; only a missing key or a null value keeps the default.
        /// </summary>
        public string getDirectionRockRunOrWalkMode()
        {
            string DirectionRockRunOrWalkMode = GameHotkeyConstant.DIRECTION_ROCK_MODE_WLAK_RUN_MODE_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("DIRECTION_ROCK_MODE_WLAK_RUN_MODE"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["DIRECTION_ROCK_MODE_WLAK_RUN_MODE"];
                    if(obj != null)
                    {
                        DirectionRockRunOrWalkMode = obj.ToString().Trim();
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the direction rock mode run or walk mode error. " + e.ToString());
                }  
            }
            return DirectionRockRunOrWalkMode;
        }
        /// <summary>
        /// Storage-only integer setting, converted with StringHelper.ParseInt and 0 as its second
        /// argument. A missing, null or blank entry keeps
        /// DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED_DEFAULT.
        /// </summary>
        public int getDirectionRockModeTabSelected()
        {
            int DirectionRockModeTabSelected = GameHotkeyConstant.DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED_DEFAULT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            DirectionRockModeTabSelected = StringHelper.ParseInt(tmp,0);
                        }
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the direction rock mode tab selected error. " + e.ToString());
                }  
            }
            return DirectionRockModeTabSelected;
        }

        /// <summary>
        /// Works out the threshold in three steps. It starts from the general default and switches
        /// to the _S default when the current app's pack name contains either of two marker
        /// substrings. A stored GAME_CONTROL_RANDOM_THRESHOLD value then overrides both. The app
        /// object here comes from the main form's game control mode, not from CurrentAppObject.
        /// </summary>
        public int getGameControlRandomThreshold()
        {
            int ret = GameHotkeyConstant.GAME_CONTROL_RANDOM_THRESHOLD_DEFAULT;
            // If the main form has no game control mode or no current app, the plain default is
            // returned at once. In that case a stored threshold is not read at all.
            if(this.getMainForm().getGameControlMode() == null) return ret;
            if(this.getMainForm().getGameControlMode().getCurrentAppObject() == null) return ret;
            if (!string.IsNullOrEmpty(this.getMainForm().getGameControlMode().getCurrentAppObject().getPackName()))
            {
                // string.Contains is an ordinal, case-sensitive match, so the markers must appear
                // with exactly this casing anywhere in the pack name.
                if (this.getMainForm().getGameControlMode().getCurrentAppObject().getPackName().Contains("lztg") || this.getMainForm().getGameControlMode().getCurrentAppObject().getPackName().Contains("Sausage"))
                {
                    ret = GameHotkeyConstant.GAME_CONTROL_RANDOM_THRESHOLD_DEFAULT_S;
                }
            }         
            
            // A stored value replaces whichever default was chosen above, including the
            // pack-name-specific one.
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("GAME_CONTROL_RANDOM_THRESHOLD"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["GAME_CONTROL_RANDOM_THRESHOLD"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            ret = StringHelper.ParseInt(tmp,0);
                        }
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                              $"Read the hotkeys and get the direction rock mode offset error. " + e.ToString());
                }  
            }
            return ret;
        }

        /// <summary>
        /// Reads MACRO_SHOW_OR_HIDE_COMMAND_TEXT with the same storage, hotkey, then default order.
        /// A null hotKeyVal is not caught when storage lacks the key.
        /// </summary>
        private bool getMacroCommandTextIsShow(GameHotkeyValue hotKeyVal)
        {

            bool isShowCommmand = GameHotkeyConstant.MACRO_SHOW_OR_HIDE_COMMAND_TEXT_DEFUALT;
            if (this.StorageFileHotkeys != null && this.StorageFileHotkeys.ContainsKey("MACRO_SHOW_OR_HIDE_COMMAND_TEXT"))
            {
                try
                {
                    object obj = this.StorageFileHotkeys["MACRO_SHOW_OR_HIDE_COMMAND_TEXT"];
                    if(obj != null)
                    {
                        string tmp = obj.ToString().Trim();
                        if(!string.IsNullOrEmpty(tmp))
                        {
                            isShowCommmand = bool.Parse(tmp);
                        }
                    }
                }
                catch(Exception e)
                {
                    Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                            this.GetType().Name, "",
                            $"Read the hotkeys and get the MACRO_SHOW_OR_HIDE_COMMAND_TEXT state error. " + e.ToString());
                }  
            }
            else
            {
                object obj = GetHotKeyPropVal(hotKeyVal, "MACRO_SHOW_OR_HIDE_COMMAND_TEXT");
                if (obj != null)
                {
                    try
                    {
                        isShowCommmand = bool.Parse(obj.ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial,
                                this.GetType().Name, "",
                            $"Read the hotkeys and get the MACRO_SHOW_OR_HIDE_COMMAND_TEXT state error. " + e.ToString());
                    }
                }
            }
            return isShowCommmand;
        }

        /// <summary>
        /// Looks up one property in the hotkey value's own dictionary. It returns null both when
        /// the key is absent and when the stored value is null; callers treat either case as "keep
        /// the default". hotKeyVal itself must not be null.
        /// </summary>
        private object GetHotKeyPropVal(GameHotkeyValue hotKeyVal, string prop)
        {
            // getAllHotkeys may return null, which is handled as "no such property".
            ConcurrentDictionary<string, object> tmp = hotKeyVal.getAllHotkeys();
            if (tmp != null && tmp.ContainsKey(prop))
            {
                //return the concrete value 
                return tmp[prop];
            }
            return null;
        }

        /// <summary>
        /// Converts a rectangle drawn on HotKeySetPanel into device screen pixels and returns it as
        /// "x,y,width,height". The horizontal ratio is screenResolutionW divided by the panel
        /// width, and the vertical ratio uses the heights. HotKeySetPanel needs a real, non-zero
        /// Width and Height: a zero width makes the decimal division throw, and a NaN width makes
        /// Convert.ToDecimal throw.
        /// </summary>
        public string SwitchToMobileAreaRange(Rect r)
        {
            decimal widScreen = Convert.ToDecimal(screenResolutionW);
            decimal heiScreen = Convert.ToDecimal(screenResolutionH);
            decimal widMonitor = Convert.ToDecimal(this.HotKeySetPanel.Width);
            decimal heiMonitor = Convert.ToDecimal(this.HotKeySetPanel.Height);
            // Ratios are rounded to four decimal places before use. Example: a 1280-wide screen on
            // a 900-wide panel gives 1.4222, so X=450 becomes 639.99, which rounds to 640.
            decimal disScreenRatioHor = Math.Round((widScreen / widMonitor), 4);
            decimal disScreenRatioVer = Math.Round((heiScreen / heiMonitor), 4);
            // Whatever the local names say, r.X and r.Width are scaled by the horizontal ratio,
            // and r.Y and r.Height by the vertical one.
            decimal height_monitor = Convert.ToDecimal(r.X);
            decimal width_monitor = Convert.ToDecimal(r.Y);
            decimal height_monitor2 = Convert.ToDecimal(r.Width);
            decimal width_monitor2 = Convert.ToDecimal(r.Height);
            // Math.Round on a decimal with no mode argument rounds halves to the nearest even
            // number, so 2.5 becomes 2 and 3.5 becomes 4.
            int heightScreen = (int)Math.Round((disScreenRatioHor * height_monitor));
            int widthScreen = (int)Math.Round((disScreenRatioVer * width_monitor));
            int heightScreen2 = (int)Math.Round((disScreenRatioHor * height_monitor2));
            int widthScreen2 = (int)Math.Round((disScreenRatioVer * width_monitor2));
            // Example: a 1920x1080 screen on a 960x540 panel gives ratios 2 and 2. The rectangle
            // (100,50,30,40) then produces "200,100,60,80", in X, Y, width, height order.
            return heightScreen.ToString() + "," + widthScreen.ToString() + "," + heightScreen2.ToString() + "," + widthScreen2.ToString();

        }

    }
}
