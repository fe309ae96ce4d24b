/*
 * Filters native keyboard events and forwards them as key-press or key-release events to a
 * GameKeyBoardReceiver that the handler builds and owns. StartHandleKeyBoard is the single entry
 * point. It normalizes the status code, tracks whether Ctrl is down, and drops the event unless
 * the device window can take input. It then maps special key codes to standard virtual keys and
 * runs the clipboard paste check before forwarding. Reset and Dispose clear the Ctrl state and the
 * receiver.
 */
using System;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Receiver;
using EvlaZo.Helper;
using EvlaZo.Main.FileTransfer;

namespace EvlaZo.GameHotKey.Handler
{
    public class GameKeyBoardHandler: IDisposable
    {
        /// <summary>
        /// Built in the constructor with a reference back to this handler, so it exists for the
        /// handler's whole life.
        /// </summary>
        public GameKeyBoardReceiver GameHotKeyReceiver { set; get; }
        public DevicesMainWindow DevMainWnd { set; get; }
        /// <summary>
        /// Set and cleared only through CheckSpecKeyStatus, and read by the Ctrl+V check in
        /// CheckClipboardData.
        /// </summary>
        private bool _isCtrlDown = false;

        public GameKeyBoardHandler( DevicesMainWindow devMainWnd )
        {
            DevMainWnd = devMainWnd;
            GameHotKeyReceiver = new GameKeyBoardReceiver( this );
        }

        /// <summary>
        /// Returns false when the main window is null, hidden, or inactive, or the device is
        /// disconnected. It also returns false while the hotkey drag dialog is visible, or while
        /// input mode is on and its input box is shown.
        /// </summary>
        private bool CheckIsNeedHandle()
        {
            // If DevMainWnd is null, the left side is already true, so the short-circuit `||`
            // never calls IsDeviceConnected on null.
            if (!(DevMainWnd != null && DevMainWnd.IsVisible && DevMainWnd.IsActive) || !DevMainWnd.IsDeviceConnected())
            {
                return false;
            }
            if (DevMainWnd.getGameHotKeyDragDlg() != null && DevMainWnd.getGameHotKeyDragDlg().IsVisible)
            {
                return false;
            }

            if (DevMainWnd.isStartSigmaInput() && DevMainWnd.PART_SigmaInputBox.IsVisible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only VK_CONTROL changes state here. Any status other than NATIVE_KEY_PRESSED, including
        /// an unknown value, counts as Ctrl released.
        /// </summary>
        private void CheckSpecKeyStatus( int keyCode, int status )
        {
            switch (keyCode)
            {
                case (int)WinVirtualKey.VK_CONTROL:
                    _isCtrlDown = status == GameHotkeyConstant.NATIVE_KEY_PRESSED;
                    break;
            }
        }

        /// <summary>
        /// Rewrites only the three special Insert, Delete and Enter codes. Every other code passes
        /// through unchanged.
        /// </summary>
        private void CoverterKeyValue(ref int keyCode)
        {
            if (GameHotkeyConstant.NATIVE_KEY_SPECIAL_VK_INSERT == keyCode)
            {
                keyCode = (int)WinVirtualKey.VK_INSERT;
            }
            else if (GameHotkeyConstant.NATIVE_KEY_SPECIAL_VK_DELETE == keyCode)
            {
                keyCode = (int)WinVirtualKey.VK_DELETE;
            }
            else if (GameHotkeyConstant.NATIVE_KEY_SPECIAL_VK_ENTER == keyCode)
            {
                keyCode = (int)WinVirtualKey.VK_RETURN;
            }
        }

        /// <summary>
        /// Folds the special pressed and released status values into the ordinary ones, so later
        /// checks compare against only NATIVE_KEY_PRESSED.
        /// </summary>
        private void CoverterKeyStatu(ref int status)
        {
            if (status == GameHotkeyConstant.NATIVE_KEY_SPECIAL_PRESSED)
            {
                status = GameHotkeyConstant.NATIVE_KEY_PRESSED;
            }
            else if (status == GameHotkeyConstant.NATIVE_KEY_SPECIAL_RELEASED)
            {
                status = GameHotkeyConstant.NATIVE_KEY_RELEASED;
            }
        }

        private void CheckClipboardData(int keyCode, int status)
        {
            // When file transfer is switched off in the settings, no paste handling happens at
            // all.
            if(!GlobalConfigHelper.Instance.SettingsModel.IsOpenTransferringFiles)  return;
            
            switch (keyCode)
            {
                case (int)WinVirtualKey.VK_V:
                    // Copies files to the device only on Ctrl+V (the press, not the release) when the
                    // clipboard holds a file list; international builds log instead.
                    if (_isCtrlDown && status == GameHotkeyConstant.NATIVE_KEY_PRESSED && System.Windows.Forms.Clipboard.ContainsFileDropList())
                    {
                        // Domestic builds hand the clipboard file list and the main window to the
                        // transfer helper.
                        if(!Constants.International)
                        {
                            WindowFileTransferHelper.Device_File_Clipboard(System.Windows.Forms.Clipboard.GetFileDropList(), DevMainWnd);
                        }
                        else
                        {
                            Log.SystemWarning(DevMainWnd?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name,
                                "", $"Prevent pasting files.");
                        }
                    }
                    break;
            }            
        }

        /// <summary>
        /// The order matters. The status must be normalized before the Ctrl state is read from it.
        /// </summary>
        public void StartHandleKeyBoard(int keyCode, int status)
        {
            CoverterKeyStatu(ref status);
            // Ctrl is tracked before the handling gate. A Ctrl press or release that arrives while
            // the window is inactive still updates the flag, so a later Ctrl+V sees the correct
            // state.
            CheckSpecKeyStatus(keyCode, status);

            if (!CheckIsNeedHandle()) return;

            //映射最终按键值
            CoverterKeyValue(ref keyCode);
            //检查其它业务场景
            CheckClipboardData(keyCode, status);

            // Any status that is not NATIVE_KEY_PRESSED after normalization is forwarded as
            // Released.
            GameHotKeyReceiver.StartReceiver((status == GameHotkeyConstant.NATIVE_KEY_PRESSED ? GameHotKeyReceiverTypes.Pressed
                : GameHotKeyReceiverTypes.Released), keyCode);
        }

        public void Dispose()
        {
            Reset();
        }
        
        /// <summary>
        /// Uses `?.` so that a receiver set to null through the public setter is skipped rather
        /// than dereferenced.
        /// </summary>
        public void Reset()
        {
            _isCtrlDown = false;
            GameHotKeyReceiver?.Reset();
        }
    }
}
