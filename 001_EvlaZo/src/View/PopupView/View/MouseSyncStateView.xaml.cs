/*
 * Code-behind for a UserControl that does nothing beyond loading its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    public partial class MouseSyncStateView : UserControl
    {
        public MouseSyncStateView()
        {
            InitializeComponent();
        }
    }
}
