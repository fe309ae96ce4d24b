/*
 * A WPF user control whose visual content comes from its XAML markup, carrying a ShowingHotKeyType
 * string preset to a fixed type key.
 */
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Show
{
    /// <summary>
    /// GameHotKeyShowForMiddleMouse.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyShowForMiddleMouse : UserControl
    {
        public string ShowingHotKeyType { get; set; } = "SHOWING_HOTKEY_TYPE_DEFUALT";

        public GameHotKeyShowForMiddleMouse()
        {
            InitializeComponent();
        }
    }
}
