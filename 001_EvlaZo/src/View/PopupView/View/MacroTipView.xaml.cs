/*
 * Code-behind for the macro tip view; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// MacroTipView.xaml 的交互逻辑
    /// </summary>
    public partial class MacroTipView : UserControl
    {
        public MacroTipView()
        {
            InitializeComponent();
        }
    }
}
