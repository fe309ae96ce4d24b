using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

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

        /// <summary>
        /// These pass the name's and the rename box's events on to the row view model's commands,
        /// with the event data. Losing focus saves only while the box is still open.
        /// </summary>
        private void HotKeyName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as GameHotKeyRowViewModel).DoubleClickHotKeyNameCommand.Execute(e);
        }

        private void PART_RenameTb_KeyDown(object sender, KeyEventArgs e)
        {
            (DataContext as GameHotKeyRowViewModel).KeyDownHandleCommand.Execute(e);
        }

        private void PART_RenameTb_LostFocus(object sender, RoutedEventArgs e)
        {
            if (PART_RenameTb.IsVisible)
                (DataContext as GameHotKeyRowViewModel).SaveEditNameCommand.Execute(e);
        }
    }
}
