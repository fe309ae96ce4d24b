/*
 * Code-behind for a switch button user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace EvlaZo.PublicComponents
{
    /// <summary>
    /// PublicSwitchButton.xaml 的交互逻辑
    /// </summary>
    public partial class PublicSwitchButton : UserControl
    {
        public PublicSwitchButton()
        {
            InitializeComponent();
        }
    }
}
