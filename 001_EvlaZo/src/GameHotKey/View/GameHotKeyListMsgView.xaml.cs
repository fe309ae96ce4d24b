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
        /// The XAML gives the view its GameHotKeyListMsgViewModel, which the select view model reads
        /// back: the message text and, for an empty list, the add and jump buttons.
        /// </summary>
        public GameHotKeyListMsgView()
        {
            InitializeComponent();
        }
    }
}
