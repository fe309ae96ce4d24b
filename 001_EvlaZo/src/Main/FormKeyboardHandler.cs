/*
 * Turns native keyboard events into hotkey, paging and clipboard actions for the main device
 * window. doHandlerKeyBoard is the entry point. While the window is visible, focused and not in
 * game core mode, it normalizes the key status and code, updates the modifier flags and checks for
 * a Ctrl+V file paste. It then offers the key to the game hotkey handler, falling back to
 * Shift+arrow paging. The modifier flags, paste latch and isDoClear latch persist between calls,
 * so events must arrive in order; the first unfocused event clears the modifiers and resets the
 * game control state once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using EvlaZo.Common;
using EvlaZo.Main.FileTransfer;

namespace EvlaZo.Main
{
    public class FormKeyboardHandler
    {
        private DevicesMainWindow mainForm = null;
        private Boolean isShiftDown = false;
        private Boolean isCtrlDown = false;
        private Boolean isAltDown = false;
        /// <summary>
        /// Cleared when a Windows key (91 or 92) is pressed and set when one is released; callers
        /// can also set it through setWindowKeyActivation.
        /// </summary>
        private Boolean isWindowKeyActivation = false;
        /// <summary>
        /// Latch that lets the out-of-focus cleanup run only once: a focused event re-arms it, and
        /// the first unfocused event clears it.
        /// </summary>
        private Boolean isDoClear = true;
        /// <summary>
        /// True once a Ctrl+V has been handled, so repeated or released V events with Ctrl still
        /// held do not paste the clipboard again.
        /// </summary>
        private Boolean _TriggerEvent = false;
        public FormKeyboardHandler(DevicesMainWindow mainForm)
        {
            this.mainForm = mainForm;
        }

        /// <summary>
        /// Returns false while the settings window or the hotkey drag dialog is visible, so keys
        /// typed there are not treated as hotkeys.
        /// </summary>
        private bool isNeedContinue()
        {
            if (mainForm.getSettingWin() != null && mainForm.getSettingWin().IsVisible)
            {
                return false;
            }
            if ((null != mainForm.getGameHotKeyDragDlg()) && (mainForm.getGameHotKeyDragDlg().IsVisible))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Aim operation in the game control mode counts as focus even when the application is
        /// inactive; otherwise WindowHook must report the application active and the window must be
        /// focusable or focused.
        /// </summary>
        private bool IsHaveFocus()
        {
            if (mainForm.getGameControlMode() != null && mainForm.getGameControlMode().IsOperAim())
            {
                return true;
            }
            if (WindowHook.ApplicationIsActivated())
            {
                return (mainForm != null && mainForm.Focusable) ||
                   (mainForm != null && mainForm.IsFocused);
            }
            return false;
        }

        /// <summary>
        /// status is one of the GameHotkeyConstant native key states and keyCode a Windows
        /// virtual-key code; all results are side effects on the window, the hotkey handler and
        /// this object's flags.
        /// </summary>
        public void doHandlerKeyBoard(int keyCode, int status)
        {
            if (mainForm != null && mainForm.IsVisible)
            {
                if (IsHaveFocus() && !mainForm.IsGameCore())
                {
                    // Special pressed and released states are folded into the plain ones, so every
                    // later check compares only against NATIVE_KEY_PRESSED and
                    // NATIVE_KEY_RELEASED.
                    if (status == GameHotkeyConstant.NATIVE_KEY_SPECIAL_PRESSED)
                    {
                        status = GameHotkeyConstant.NATIVE_KEY_PRESSED;
                    }
                    else if (status == GameHotkeyConstant.NATIVE_KEY_SPECIAL_RELEASED)
                    {
                        status = GameHotkeyConstant.NATIVE_KEY_RELEASED;
                    }
                    // While the hotkey drag dialog is open, keys only maintain the pressed-key set
                    // used to record a combination. The Contains checks keep auto-repeat from
                    // adding duplicates, and nothing else runs.
                    if ((mainForm.getGameHotKeyDragDlg() != null) && (mainForm.getGameHotKeyDragDlg().IsVisible))
                    {
                        if (status == GameHotkeyConstant.NATIVE_KEY_PRESSED && !mainForm.getGameControlMode().getGameHotKeyHandler().GameHotKeySetPressed().Contains(keyCode))
                        {
                            mainForm.getGameControlMode().getGameHotKeyHandler().GameHotKeySetPressed().Add(keyCode);
                        }
                        if (status == GameHotkeyConstant.NATIVE_KEY_RELEASED && mainForm.getGameControlMode().getGameHotKeyHandler().GameHotKeySetPressed().Contains(keyCode))
                        {
                            mainForm.getGameControlMode().getGameHotKeyHandler().GameHotKeySetPressed().Remove(keyCode);
                        }
                        return;
                    }
                    if (!isNeedContinue())
                    {
                        return;
                    }
                    // Without a connected device nothing below runs, including modifier tracking,
                    // so the flags keep whatever state they had before.
                    if (!mainForm.IsDeviceConnected())
                    {
                        return;
                    }
                    // Special insert, delete and enter codes are remapped to the standard
                    // virtual-key codes 45, 46 and 13, so the handlers below see one code per key.
                    if (GameHotkeyConstant.NATIVE_KEY_SPECIAL_VK_INSERT == keyCode)
                    {
                        keyCode = 45;

                    }
                    else if (GameHotkeyConstant.NATIVE_KEY_SPECIAL_VK_DELETE == keyCode)
                    {
                        keyCode = 46;
                    }
                    else if (GameHotkeyConstant.NATIVE_KEY_SPECIAL_VK_ENTER == keyCode)
                    {
                        keyCode = 13;
                    }
                    // Modifier state must be updated first, because the clipboard check and the
                    // Ctrl+Alt tests below read it for this same event.
                    doHandleSpecKeyStatus(keyCode, status);
                    CheckClipboardData(keyCode);
                    // Hotkeys are skipped while Ctrl and Alt are both held, unless the key is Ctrl
                    // or Alt itself. For example, Ctrl down then Alt down still passes (key 18),
                    // but a following A with both held does not.
                    if (!IsAltDown() || !IsCtrlDown() || 17 == keyCode || 18 == keyCode)
                    {
                        // Keys also go unhandled while the sigma input box is showing, so text
                        // typed into it is not read as hotkeys.
                        if (!mainForm.isStartSigmaInput() || !mainForm.getGameHotKeyShowWnd().SigmaInputBoxForms.IsVisible)
                        {
                            // Shortcut paging runs only when the game hotkey handler reports that
                            // it did not consume the key.
                            if (!mainForm.getGameControlMode().getGameHotKeyHandler().handlerHotKey(status, keyCode))
                            {
                                doShortcutKeyHandler(status, keyCode);
                            }
                        }
                    }
                    bool isUp = (status == GameHotkeyConstant.NATIVE_KEY_RELEASED);
                    // A press with Ctrl and Alt both held tells the handler to trigger hotkey
                    // clearing. A lone Shift, Ctrl or Alt press without that combination resets
                    // the flag, while releases leave it alone.
                    if (!isUp && IsAltDown() && IsCtrlDown())
                    {
                        mainForm.getGameControlMode().getGameHotKeyHandler().setTriggerClearHotkey(true);
                    }
                    else if (!isUp)
                    {
                        if (keyCode == 16 ||
                            keyCode == 18 ||
                            keyCode == 17)
                        {
                            mainForm.getGameControlMode().getGameHotKeyHandler().setTriggerClearHotkey(false);
                        }
                    }
                    isDoClear = true;
                }
                else
                {
                    // Out of focus, the first event drops every modifier flag, because their
                    // release events may never arrive here, and turns off observe, macro-eye and
                    // mouse-lock modes. Later unfocused events skip this until a focused event
                    // re-arms the latch.
                    if (isDoClear)
                    {
                        isDoClear = false;
                        isShiftDown = false;
                        isCtrlDown = false;
                        isAltDown = false;
                        isWindowKeyActivation = false;
                        try
                        {
                            mainForm.getGameControlMode().getGameHotKeyHandler().cleanAbnormalKeys();
                            mainForm.getGameControlMode().getSpecialHandleForGame().setOpenObserveModel(false);
                            mainForm.getGameControlMode().setMacroEyeMode(false);
                            mainForm.getGameControlMode().mouseUnLockInWin(true);
                        }
                        catch (Exception ex)
                        {
                            Log.UserErr("doHandlerKeyBoard - Out of focus, handle abnormal data. " + ex.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Escape and Enter releases return at once. Only the release of an arrow key with Shift
        /// held pages the device screen, and presses are ignored, so one keystroke pages once.
        /// Rotation 0 or 2 passes false as the third argument and 1 or 3 passes true; any other
        /// rotation sends nothing.
        /// </summary>
        private void doShortcutKeyHandler(int type, int keyCode)
        {
            if (keyCode == 27 && type == GameHotkeyConstant.NATIVE_KEY_RELEASED)
            {
                return;
            }
            if (keyCode == 13 && type == GameHotkeyConstant.NATIVE_KEY_RELEASED)
            {
                return;
            }
            // The show window's size is truncated to int and passed to every paging call.
            int sw = (int)mainForm.getGameHotKeyShowWnd().Width;
            int sh = (int)mainForm.getGameHotKeyShowWnd().Height;

            if (isShiftDown)
            {
                if (type == GameHotkeyConstant.NATIVE_KEY_PRESSED)
                {
                    return;
                }
                if (keyCode == 37)
                {
                    if (mainForm.getRotateType() == 0
                        || mainForm.getRotateType() == 2)
                    {
                        MouseMoveHandler.sendPageLeft(mainForm, true, false, sw, sh);
                    }
                    else if (mainForm.getRotateType() == 1
                        || mainForm.getRotateType() == 3)
                    {
                        MouseMoveHandler.sendPageLeft(mainForm, true, true, sw, sh);
                    }
                    return;
                }

                if (keyCode == 39)
                {
                    if (mainForm.getRotateType() == 0
                        || mainForm.getRotateType() == 2)
                    {
                        MouseMoveHandler.sendPageRight(mainForm, true, false, sw, sh);
                    }
                    else if (mainForm.getRotateType() == 1
                        || mainForm.getRotateType() == 3)
                    {
                        MouseMoveHandler.sendPageRight(mainForm, true, true, sw, sh);
                    }
                    return;
                }

                if (keyCode == 38)
                {
                    if (mainForm.getRotateType() == 0
                        || mainForm.getRotateType() == 2)
                    {
                        MouseMoveHandler.sendPageDown(mainForm, true, false, sw, sh);
                    }
                    else if (mainForm.getRotateType() == 1
                        || mainForm.getRotateType() == 3)
                    {
                        MouseMoveHandler.sendPageDown(mainForm, true, true, sw, sh);
                    }
                    return;
                }

                if (keyCode == 40)
                {
                    if (mainForm.getRotateType() == 0
                        || mainForm.getRotateType() == 2)
                    {
                        MouseMoveHandler.sendPageUp(mainForm, true, false, sw, sh);
                    }
                    else if (mainForm.getRotateType() == 1
                        || mainForm.getRotateType() == 3)
                    {
                        MouseMoveHandler.sendPageUp(mainForm, true, true, sw, sh);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Tracks Shift (16), Ctrl (17), Alt (18) and the Windows keys (91, 92). Any status other
        /// than pressed counts as released, and other key codes leave the flags unchanged.
        /// </summary>
        private void doHandleSpecKeyStatus(int keyCode, int status)
        {
            switch (keyCode)
            {
                case 16:
                    if (status == GameHotkeyConstant.NATIVE_KEY_PRESSED)
                    {
                        isShiftDown = true;
                    }
                    else
                    {
                        isShiftDown = false;
                    }
                    break;
                case 17:
                    if (status == GameHotkeyConstant.NATIVE_KEY_PRESSED)
                    {
                        isCtrlDown = true;
                    }
                    else
                    {
                        isCtrlDown = false;
                    }
                    break;
                case 18:
                    if (status == GameHotkeyConstant.NATIVE_KEY_PRESSED)
                    {
                        isAltDown = true;
                    }
                    else
                    {
                        isAltDown = false;
                    }
                    break;
                case 91:
                case 92:
                    if (status == GameHotkeyConstant.NATIVE_KEY_PRESSED)
                    {
                        isWindowKeyActivation = false;
                    }
                    else
                    {
                        isWindowKeyActivation = true;
                    }
                    break;
            }
        }

        public bool IsShiftDown()
        {
            return isShiftDown;
        }

        public bool IsCtrlDown()
        {
            return isCtrlDown;
        }

        public bool IsAltDown()
        {
            return isAltDown;
        }

        public bool IsWindowKeyActivation()
        {
            return isWindowKeyActivation;
        }

        public void setWindowKeyActivation(bool isWindowKeyActivation)
        {
            this.isWindowKeyActivation = isWindowKeyActivation;
        }
        /// <summary>
        /// Runs for every status, so the latch limits Ctrl+V to its first matching event. A later
        /// event that is not Ctrl+V re-arms it, for example the Ctrl release, since IsCtrlDown is
        /// then false.
        /// </summary>
        private void CheckClipboardData(int keyCode)
        {
            if (IsCtrlDown() && 86 == keyCode)
            {
                if (_TriggerEvent == true)
                {
                    return;
                }
                else if (_TriggerEvent == false)
                {
                    _TriggerEvent = true;
                }
                // Only a file drop list starts a transfer, and only after the VIP check passes;
                // other clipboard content is ignored but the latch stays set.
                if (Clipboard.ContainsFileDropList())
                {
                    if (!AppCenterConstant.checkIsVip(mainForm))
                    {
                        return;
                    }
                    StringCollection fileList = Clipboard.GetFileDropList();
                    WindowFileTransferHelper.Device_File_Clipboard(fileList, mainForm);
                }
            }
            else
            {
                _TriggerEvent = false;
            }

        }
    }
}
