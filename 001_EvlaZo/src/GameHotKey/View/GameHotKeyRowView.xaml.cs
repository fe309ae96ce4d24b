using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.View
{
    /// <summary>
    /// GameHotKeyRowView.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyRowView : UserControl
    {
        public GameHotKeyRowView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Acts only when the box becomes visible, so typing starts at once with the caret after
        /// the current text.
        /// </summary>
        private void PART_RenameTb_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (PART_RenameTb.IsVisible)
            {
                PART_RenameTb.Focus();//选中输入框
                //光标定位到文字最后
                PART_RenameTb.CaretIndex = PART_RenameTb.Text.Length;
            }
        }
    }
}
