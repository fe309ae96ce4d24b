/*
 * Code-behind for a device user control with no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViews
{
    /// <summary>
    /// DevListView.xaml 的交互逻辑
    /// </summary>
    public partial class DevView : UserControl
    {

        public DevView()
        {
            InitializeComponent();
        }
    }
}
