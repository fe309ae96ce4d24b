/*
 * Code-behind for the result tip shown after automatic direction setting. The button clears the
 * text and then works on a pool thread: it waits one second, refreshes the game direction and
 * random values, and asks the hotkey data to change its direction parameters. The outcome is shown
 * on the UI thread by SetRetShowText, which swaps the text, icon and color and hides the button.
 * On success a one-key recovery runs first.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// DirectionSetRetTipView.xaml 的交互逻辑
    /// </summary>
    public partial class DirectionSetRetTipView : UserControl
    {
        private DevicesMainWindow mainWindow;
        
        public DirectionSetRetTipView(DevicesMainWindow devicesMainWindow)
        {
            InitializeComponent();
            mainWindow = devicesMainWindow;
        }
        
        
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            Part_Text.Text = String.Empty;
            // The work leaves the UI thread because of the blocking one-second wait, and UI
            // changes go back through the dispatcher. With no hotkey data nothing more happens and
            // the text stays empty.
            Task.Run(() =>
            {
                //等待1秒
                Task.Delay(1000).Wait();
                GameHotkeyValue gameHotkeyValue = mainWindow.getGameControlMode().getGameHotkeyValue();
                if (gameHotkeyValue != null)
                {
                    //刷新当前设备的角度
                    mainWindow.getGameControlMode().ChangeGameDirectionAndRandomVal();
                    bool isSucces = gameHotkeyValue.ChangeDirectionAndRandomParms();
                    if (isSucces)
                    {
                        // Recovery runs before the success text is set, and both happen on the UI
                        // thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            mainWindow.getGameControlMode().oneKeyRecovery();
                            SetRetShowText(true);
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            SetRetShowText(false);
                        });
                    }
                    
                }
            });
        }

        /// <summary>
        /// 设置文本的显示
        /// </summary>
        /// <param name="isSuccess"></param>
        public void SetRetShowText(bool isSuccess)
        {
            // Both results hide PART_Btn. The text is set by resource reference, so it follows
            // later resource changes such as a language switch.
            if (isSuccess)
            {
                //true 表示成功
                Part_Text.SetResourceReference(TextBlock.TextProperty, "tg.game.hot.key.setting.direction.auto.set.success");
                PART_Btn.Visibility = Visibility.Collapsed;
                PART_Title.Fill = (Brush)Application.Current.FindResource("TIP_SUCCES");
                PART_Title.Data = (Geometry)Application.Current.FindResource("TG_TIP_SUCCESS_SVG");
            }
            else
            {
                Part_Text.SetResourceReference(TextBlock.TextProperty, "tg.game.hot.key.setting.direction.auto.set.failed");
                PART_Btn.Visibility = Visibility.Collapsed;
                PART_Title.Fill = (Brush)Application.Current.FindResource("TIP_FAIL");
                PART_Title.Data = (Geometry)Application.Current.FindResource("TG_TIP_FAIL_SVG");
            }
        }
    }
}
