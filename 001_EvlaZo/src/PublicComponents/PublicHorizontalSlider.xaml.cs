/*
 * Code-behind for a user control that only loads its XAML layout and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Common;

namespace EvlaZo.PublicComponents
{
    /// <summary>
    /// PublicHorizontalSlider.xaml 的交互逻辑
    /// </summary>
    public partial class PublicHorizontalSlider : UserControl
    {


        public PublicHorizontalSlider()
        {
            InitializeComponent();
        }
    }
}
