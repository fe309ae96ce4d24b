/*
 * Code-behind for the about view; the constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace EvlaZo.View.ConnectManagerView.View
{
    /// <summary>
    /// ConnectManagerMenuAboutView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectManagerMenuAboutView : UserControl
    {
        public ConnectManagerMenuAboutView()
        {
            InitializeComponent();
        }
    }
}
