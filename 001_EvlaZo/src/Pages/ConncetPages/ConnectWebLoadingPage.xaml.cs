/*
 * Code-behind for the page shown for PageTypes.WebLoad; it only loads its XAML.
 */
using System.Windows.Controls;

namespace EvlaZo.Pages.ConncetPages
{
    /// <summary>
    /// ConnectWebLoadingPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectWebLoadingPage : Page
    {
        public ConnectWebLoadingPage()
        {
            InitializeComponent();
        }
    }
}
