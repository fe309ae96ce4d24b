/*
 * Scrolls the diagnostics view's scroll viewer to the end when its view model sends the
 * "ScrollToEnd" message through ViewRecvMsg.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.View.PopupView.Contoller;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// ConnectionDiagnosticsView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectionDiagnosticsView : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConnectionDiagnosticsView()
        {
            InitializeComponent();

            // The view model comes from the DataContext set during InitializeComponent; if it is
            // absent or of another type, no messages are received.
            var vm = DataContext as ConnectionDiagnosticsViewModel;
            if (vm != null)
            {
                vm.ViewRecvMsg += RecvMsg;
            }
        }

        /// <summary>
        /// 接受消息
        /// </summary>
        public void RecvMsg(object obj)
        {
            string recvMsg = obj.ToString();
            // Only the "ScrollToEnd" text is acted on; any other message is ignored, and a null
            // obj throws on ToString.
            switch (recvMsg)
            {
                case "ScrollToEnd":
                    PART_sv.ScrollToEnd();
                    break;

            }
        }

    }
}
