using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.View
{
    /// <summary>
    /// GameHotKeySelectView.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeySelectView : UserControl
    {
        /// <summary>
        /// The XAML gives the view its GameHotKeySelectViewModel, which the key editor reads back.
        /// </summary>
        public GameHotKeySelectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Files dropped on the pane go to the view model's GridDropCommand with the drop data.
        /// </summary>
        private void Grid_Drop(object sender, DragEventArgs e)
        {
            (DataContext as GameHotKeySelectViewModel).GridDropCommand.Execute(e);
        }
    }
}
