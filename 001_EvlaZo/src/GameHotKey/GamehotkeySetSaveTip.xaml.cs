/*
 * A modal save-as prompt. ShowWnd fills in the message and the name field, then blocks in
 * ShowDialog until one of the buttons closes the window. The message names the kind of key set
 * (official, private or local). It switches to the overwrite wording when isNeedCover is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Model;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// GamehotkeySetSaveTip.xaml 的交互逻辑
    /// </summary>
    public partial class GamehotkeySetSaveTip : SimpleBaseWindow
    {
        public GamehotkeySetSaveTip(Window parentWnd):base(parentWnd)
        {
            InitializeComponent();

            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        public void ShowWnd(bool isOfficialKey,bool isPrivateKey,string saveName, bool isNeedCover)
        {
            if(label1 != null)
            {
                // Local is the default kind. Official wins when both flags are true, so
                // isOfficialKey and isPrivateKey both true still give the official name.
                String type = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.defname");
                if (isOfficialKey)
                {
                    type = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.defname");
                }
                else if (isPrivateKey)
                {
                    type = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.defname");
                }

                // The chosen kind fills the localized template's {0} placeholder. The cover
                // template replaces this text when overwriting is needed.
                String languageKey = String.Format(CommonHelper.GetLanguageStr("tg.hotkey.setting.saveas.tip"), type);
               
                if(isNeedCover)
                {
                    languageKey = String.Format(CommonHelper.GetLanguageStr("tg.hotkey.setting.saveas.cover.tip"), type);
                }
               
                label1.Text = languageKey;
            }

            // Selecting the preset name and focusing the box lets the user type a new name
            // straight over it.
            if (inputField != null)
            {
                inputField.Text = saveName;
                inputField.SelectAll();
                inputField.Focus();
            }
            // ShowDialog blocks until the window closes, so ShowWnd returns only after OK, Cancel
            // or the close button is used.
            this.ShowDialog();
        }

        private void KeyDescShow_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
