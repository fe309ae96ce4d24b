using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.Statistics.Model;


namespace EvlaZo.GameHotKey.View
{
    /// <summary>
    /// GameHotKeyListMsgView.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyListMsgView : UserControl
    {
        /// <summary>
        /// Only loads its XAML, which has no child elements, so the control shows nothing.
        /// </summary>
        public GameHotKeyListMsgView()
        {
            InitializeComponent();
        }
    }
}
