/*
 * Code-behind for a user control whose _sampling toggle enables the _frameRate, _resolution and
 * _bitRate controls when checked and disables them when unchecked.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.Resources.Style
{
    public partial class RightBarButtonMorePopup : UserControl
    {
        public RightBarButtonMorePopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These handlers run only when the check state changes.
        /// </summary>
        private void _sampling_Checked(object sender, RoutedEventArgs e)
        {
            _frameRate.IsEnabled = true;
            _resolution.IsEnabled = true;
            _bitRate.IsEnabled = true;
        }
        private void _sampling_Unchecked(object sender, RoutedEventArgs e)
        {
            _frameRate.IsEnabled = false;
            _resolution.IsEnabled = false;
            _bitRate.IsEnabled = false;
        }
    }
}
