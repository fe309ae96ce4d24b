/*
 * Code-behind for a device multi-select user control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace EvlaZo.Pages.ConncetPages.ConncetPagesViews
{
    /// <summary>
    /// DevSelectMultipleView.xaml 的交互逻辑
    /// </summary>
    public partial class DevSelectMultipleView : UserControl
    {
        public DevSelectMultipleView()
        {
            InitializeComponent();

        }


    }
}
