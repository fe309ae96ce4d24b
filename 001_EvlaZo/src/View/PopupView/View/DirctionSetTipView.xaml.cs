/*
 * Code-behind for a tip shown during direction setting. It keeps the main window so it can reach
 * the current game's hotkey data. Its checkbox stores or clears a "no longer tip" flag, its
 * hyperlink opens a guide page chosen by Constants.International, and Init resets the checkbox for
 * the next showing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// DirctionSetTipView.xaml 的交互逻辑
    /// </summary>
    public partial class DirctionSetTipView : UserControl
    {
        private DevicesMainWindow mainWindow;
        
        public DirctionSetTipView(DevicesMainWindow devicesMainWindow)
        {
            InitializeComponent();
            mainWindow = devicesMainWindow;
        }
        
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // When checked, the flag value is "<fixed package name>,<current time>"; when
            // unchecked, it is an empty string. Nothing is saved when there is no hotkey data.
            string packName = mainWindow.getGameControlMode().getCurrentAppObject().getPackName();
            GameHotkeyValue gameHotkeyValue = mainWindow.getGameControlMode().getGameHotkeyValue();
            string randomPackName = GlobalConfigHelper.Instance.ToFixed20String(packName);
            if(gameHotkeyValue!=null)
            {
                if (PART_NolongerTip.IsChecked.Value)
                {
                    gameHotkeyValue.SaveKeyValueToFile("GAME_HOT_KEY_RANDOM_SET_TIP_FLAG", string.Format("{0},{1}",randomPackName,DateTime.Now));
                }
                else
                {
                    gameHotkeyValue.SaveKeyValueToFile("GAME_HOT_KEY_RANDOM_SET_TIP_FLAG", string.Empty);
                }
            }
            
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Any error while opening the guide page is ignored, so a failed launch does not reach
            // the UI.
            try
            {
                if (Constants.International)
                {
                    System.Diagnostics.Process.Start("https://docs.example/doc/direction-guide-international");
                }
                else
                {
                    System.Diagnostics.Process.Start("https://docs.example/doc/direction-guide");
                }
            }
            catch (Exception)
            {
            }
        }

        public void Init()
        {
            // Setting IsChecked in code does not raise Click, so this resets the box without
            // saving anything.
            PART_NolongerTip.IsChecked = false;
        }
        
    }
}
