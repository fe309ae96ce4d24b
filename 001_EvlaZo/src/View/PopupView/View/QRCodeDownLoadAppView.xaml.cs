/*
 * Code-behind for a UserControl whose constructor only loads its XAML, with no logic of its own.
 */
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// QRCodeDownLoadAppView.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodeDownLoadAppView : UserControl
    {
        public QRCodeDownLoadAppView()
        {
            InitializeComponent();
        }
    }
}
