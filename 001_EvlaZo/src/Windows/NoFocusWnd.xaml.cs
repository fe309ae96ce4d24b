/*
 * A window whose constructor passes the given Window to SimpleBaseWindow before loading its XAML.
 */
using EvlaZo.BaseWindow;
using System.Windows;

namespace EvlaZo.Windows
{
    /// <summary>
    /// NoFocusWnd.xaml 的交互逻辑
    /// </summary>
    public partial class NoFocusWnd : SimpleBaseWindow
    {
        public NoFocusWnd(Window wnd) : base(wnd)
        {
            InitializeComponent();
        }
    }
}
