/*
 * Code-behind for the device list page; ConnectPagesManager reads and initializes its data
 * context.
 */
using System.Windows.Controls;

namespace EvlaZo.Pages.ConncetPages
{
    /// <summary>
    /// ConnectListPage.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectListPage : Page
    {
        public ConnectListPage()
        {
            InitializeComponent();
        }

    }
}
