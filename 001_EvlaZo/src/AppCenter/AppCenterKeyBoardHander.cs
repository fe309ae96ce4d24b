/*
 * Keyboard handler for the embedded Chromium browser. When a key is released, F5 reloads the app
 * center page, and F12 opens the developer tools if debug mode is on in the settings.
 */
using CefSharp;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.AppCenter
{
    class AppCenterKeyBoardHander : IKeyboardHandler
    {
        /// <summary>
        /// Windows virtual-key codes for F5 and F12, compared with windowsKeyCode.
        /// </summary>
        private const int VK_F5 = 0x74;
        private const int VK_F12 = 0x7B;

        public AppCenterKeyBoardHander()
        {
        }

        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            return false;
        }

        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            if (type == KeyType.KeyUp)
            {
                switch (windowsKeyCode)
                {

                    case VK_F5:
                        {
                            AppCenterWebBrowser.Instance.LoadPage(false);
                        }
                        break;

                    case VK_F12:
                        if (GlobalConfigHelper.Instance.SettingsModel.IsOpenDebugMode)
                        {
                            browser.ShowDevTools();
                        }
                        break;
                }
            }
            // Returning false leaves every key unhandled here, so Chromium processes it as well.
            return false;
        }

    }
}
