/*
 * Code-behind that only loads the control's XAML markup and has no handlers.
 */
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    public partial class RemindMsgListView : UserControl
    {
        public RemindMsgListView()
        {
            InitializeComponent();
        }
    }
}
