/*
 * A small notice window that stays out of the taskbar, starts centred on its owner and closes when
 * either its OK button or its hide button is clicked. Dragging on the grid moves it. Because it
 * closes rather than hides, each notice needs a new instance.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.Main.Tips
{
    /// <summary>
    /// Interaction logic for AppRepeatRun.xaml
    /// </summary>
    public partial class AppRepeatRun : SimpleBaseWindow
    {
        public AppRepeatRun(Window window): base(window)
        {
            this.ShowInTaskbar = false;
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void DownLoadTipWnd_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets a press on the grid move the whole window, standing in for a title
            // bar.
            this.DragMove();
        }
    }
}
