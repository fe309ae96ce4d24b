/*
 * Border-based tip whose only behaviour is to pass its close event to the list view model given at
 * construction, skipped when that model is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    public partial class RemindTipForFinger : Border
    {
        private RemindMsgListViewModel _listVM;
        public RemindTipForFinger(RemindMsgListViewModel listVM)
        {
            InitializeComponent();
            _listVM = listVM;
        }

        private void PART_Close(object sender, RoutedEventArgs e)
        {
            _listVM?.CloseTip();
        }
    }
}
