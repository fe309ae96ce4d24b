/*
 * Border-based tip that keeps the list view model passed to its constructor and, when its close
 * handler runs, asks that model to close the tip, doing nothing if the model is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// RemindTipForXiaoMiDebug.xaml 的交互逻辑
    /// </summary>
    public partial class RemindTipForXiaoMiDebug : Border
    {
        private RemindMsgListViewModel _listVM;
        public RemindTipForXiaoMiDebug(RemindMsgListViewModel listVM)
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
