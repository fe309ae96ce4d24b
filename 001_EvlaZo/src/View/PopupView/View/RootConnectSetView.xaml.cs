/*
 * Code-behind for a UserControl whose constructor only loads its XAML markup, with no event
 * handlers or state.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// RootConnectSetView.xaml 的交互逻辑
    /// </summary>
    public partial class RootConnectSetView : UserControl
    {
        public RootConnectSetView()
        {
            InitializeComponent();
        }
    }
}
