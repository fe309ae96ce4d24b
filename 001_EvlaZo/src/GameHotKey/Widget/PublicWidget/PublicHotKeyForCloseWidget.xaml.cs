using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Widget.PublicWidget
{
    /// <summary>
    /// The small close mark at a key widget's corner; the widget removes itself when it is clicked.
    /// </summary>
    public partial class PublicHotKeyForCloseWidget : Grid
    {
        public PublicHotKeyForCloseWidget()
        {
            InitializeComponent();
        }
    }
}
