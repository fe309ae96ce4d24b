using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EvlaZo.GameHotKey.View
{
    public partial class GameHotKeyListLoadingView : UserControl
    {
        /// <summary>
        /// The XAML declares no child elements, so this control shows nothing.
        /// </summary>
        public GameHotKeyListLoadingView()
        {
            InitializeComponent();
        }
    }
}
