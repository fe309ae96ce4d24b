using System.Windows;
using System.Windows.Controls;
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
    }
}
