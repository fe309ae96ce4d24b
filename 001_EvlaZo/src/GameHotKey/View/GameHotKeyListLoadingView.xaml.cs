using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EvlaZo.GameHotKey.View
{
    public partial class GameHotKeyListLoadingView : UserControl
    {
        /// <summary>
        /// Shows the loading text while a key mapping list loads.
        /// </summary>
        public GameHotKeyListLoadingView()
        {
            InitializeComponent();
        }
    }
}
