/*
 * Code-behind for the page that ConnectPagesManager shows for the home, pay, hot-key, support and
 * user sections; it only loads its XAML.
 */
using System.Windows.Controls;
using EvlaZo.AppCenter;
namespace EvlaZo.Pages.ConncetPages
{
    /// <summary>
    /// ConectWebHomePage.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectWebHomePage : Page
    {
        public ConnectWebHomePage()
        {
            InitializeComponent();

        }

    }
}
