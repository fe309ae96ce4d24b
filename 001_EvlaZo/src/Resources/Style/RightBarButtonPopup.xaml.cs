/*
 * Code-behind for a user control that opens its _globalTip popup to show resource text.
 */
using System.Windows.Controls;

namespace EvlaZo.Resources.Style
{
    public partial class RightBarButtonPopup : UserControl
    {
        public RightBarButtonPopup()
        {
            InitializeComponent();
        }

        public void SetTipPopupTipShow(string strInfo)
        {
            // strInfo is a resource key, not display text.
            _globalTipText.SetResourceReference(TextBlock.TextProperty, strInfo);
            // Calling again while the popup is open updates the text and does not reopen it.
            if (_globalTip.IsOpen == true) return;
            _globalTip.IsOpen = true;
        }
    }
}
