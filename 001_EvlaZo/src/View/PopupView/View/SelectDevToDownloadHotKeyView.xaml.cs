/*
 * Code-behind for a UserControl that adds no behaviour of its own, since its constructor only
 * loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// SelectDevToDownloadHotKeyView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDevToDownloadHotKeyView : UserControl
    {
        public SelectDevToDownloadHotKeyView()
        {
            InitializeComponent();
        }
    }
}
