/*
 * Code-behind for the download file view; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// DownLoadFileView.xaml 的交互逻辑
    /// </summary>
    public partial class DownLoadFileView : UserControl
    {
        public DownLoadFileView()
        {
            InitializeComponent();
        }
    }
}
