using System.Windows.Controls;

namespace EvlaZo.Resources.Style
{
    /// <summary>
    /// A right-bar button with a second, smaller button that opens a popup with two more buttons
    /// (the sound button: volume down and up).
    /// </summary>
    public partial class RightBarButtonMoreTwoPopup : UserControl
    {
        public RightBarButtonMoreTwoPopup()
        {
            InitializeComponent();
        }
    }
}
