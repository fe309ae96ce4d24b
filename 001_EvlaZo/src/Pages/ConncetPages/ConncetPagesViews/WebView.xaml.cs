/*
 * Code-behind for the user control that ConnectPagesManager places in the connect-help popup; it
 * only loads its XAML.
 */
using System.Windows.Controls;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViews
{
    /// <summary>
    /// WebView.xaml 的交互逻辑
    /// </summary>
    public partial class WebView : UserControl
    {
        public WebView()
        {
            InitializeComponent();

        }
    }
}
