/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace EvlaZo.Resources.Style
{
    public partial class RightBarButtonNormol : UserControl
    {
        public RightBarButtonNormol()
        {
            InitializeComponent();
        }
    }
}
