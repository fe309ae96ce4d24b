/*
 * Code-behind for a device selection user control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViews
{
    /// <summary>
    /// DevSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class DevSelectView : UserControl
    {
        public DevSelectView()
        {
            InitializeComponent();
        }


    }
}
