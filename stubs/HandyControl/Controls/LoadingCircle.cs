// Stand-in for HandyControl, written from the program's uses: a busy sign, a ring of dots that
// turns while it is shown. Its look is in Themes/Generic.xaml.
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class LoadingCircle : Control
    {
        static LoadingCircle()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingCircle), new FrameworkPropertyMetadata(typeof(LoadingCircle)));
        }
    }
}
