using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.View.SettingView;

namespace EvlaZo.Setting.View
{
    /// <summary>
    /// MirrorSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class MirrorSettingsView : UserControl
    {
        private MirrorSettingsViewModel ThisViewModel { get; set; }

        public MirrorSettingsView()
        {
            InitializeComponent();
            // DataContext is read right after InitializeComponent, so the view model must be set
            // in XAML; if it is not, this stays null and the drag handler does nothing.
            ThisViewModel = this.DataContext as MirrorSettingsViewModel;
        }

        /// <summary>
        /// The bitrate is applied only when the thumb drag ends, not on every value change while
        /// dragging.
        /// </summary>
        private void PART_BitRateSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.ThisViewModel?.BitRateDragCompletedChange();
        }

        private bool _runningUserChange;

        /// <summary>
        /// Runs the command a list or slider holds in Tag when the user changed its value: the
        /// drop-down is open, or the mouse is captured or the keyboard focus is inside it. A value
        /// the view model sets on a refresh runs nothing, nor does one the command itself sets
        /// back (a locked choice), so the command is not run twice.
        /// </summary>
        private void OnUserChange(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            bool byUser = element.IsMouseCaptureWithin || element.IsKeyboardFocusWithin || (element as ComboBox)?.IsDropDownOpen == true;
            if (_runningUserChange || !byUser || !(element.Tag is ICommand command))
                return;
            _runningUserChange = true;
            try
            {
                command.Execute(null);
            }
            finally
            {
                _runningUserChange = false;
            }
        }
    }
}
