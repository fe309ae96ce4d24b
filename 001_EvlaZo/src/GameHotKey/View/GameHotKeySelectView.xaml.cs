using System.Windows.Controls;

namespace EvlaZo.GameHotKey.View
{
    /// <summary>
    /// GameHotKeySelectView.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeySelectView : UserControl
    {
        /// <summary>
        /// This view only loads its XAML and holds no logic.
        /// </summary>
        public GameHotKeySelectView()
        {
            InitializeComponent();
        }
    }
}
