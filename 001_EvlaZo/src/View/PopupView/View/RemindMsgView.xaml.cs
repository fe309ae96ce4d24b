/*
 * Code-behind for a UserControl whose constructor only loads its XAML markup and adds no
 * behaviour.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EvlaZo.View.PopupView.View
{
    public partial class RemindMsgView : UserControl
    {
        public RemindMsgView()
        {
            InitializeComponent();
        }
    }
}
